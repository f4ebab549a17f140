// Stand-in for UnityEngine's small enums and constants (the engine can't be had here): Space, WrapMode, TextAnchor, ScaleMode, FFTWindow, ParticleSystemRenderMode, SleepTimeout, the values used, with Unity's numbers.
namespace UnityEngine
{
  public enum Space { Self = 1 }

  public enum WrapMode { Once = 1, Loop = 2 }

  public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleCenter = 4 }

  public enum ScaleMode { ScaleToFit = 2 }

  public enum FFTWindow { Rectangular = 0 }

  public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1 }

  public static class SleepTimeout
  {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }
}
