// Stand-in for UnityEngine's Time (the engine can't be had here): simulated time, a fixed step per frame, scaled by timeScale.
namespace UnityEngine
{
  public static class Time
  {
    static float s_DeltaTime, s_FixedDeltaTime = 0.02f, s_Accumulator;
    internal static bool s_InFixedStep;
    internal static int s_FixedStepCount;

    public static float time { get; private set; }
    public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
    public static float unscaledDeltaTime { get; private set; }
    public static float realtimeSinceStartup { get; private set; }
    public static int frameCount { get; private set; }
    public static float timeScale { get; set; } = 1f;
    public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Mathf.Max(value, 0.0001f); } }

    // The start of a frame: the clocks move on by one step of the host's frame time.
    internal static void BeginFrame(float step)
    {
      frameCount++;
      unscaledDeltaTime = step;
      realtimeSinceStartup += step;
      s_DeltaTime = Mathf.Min(step * timeScale, 1f / 3f);
      time += s_DeltaTime;
      s_Accumulator += s_DeltaTime;
    }

    // True while another fixed step is due in this frame; the step is then current.
    internal static bool NextFixedStep()
    {
      if (s_Accumulator < s_FixedDeltaTime - 1e-5f) { s_InFixedStep = false; return false; }
      s_Accumulator -= s_FixedDeltaTime;
      s_FixedStepCount++;
      s_InFixedStep = true;
      return true;
    }

    internal static void Reset()
    {
      time = s_DeltaTime = unscaledDeltaTime = realtimeSinceStartup = s_Accumulator = 0f;
      frameCount = s_FixedStepCount = 0;
      timeScale = 1f;
      s_FixedDeltaTime = 0.02f;
      s_InFixedStep = false;
    }
  }
}
