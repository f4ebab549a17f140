// Stand-in for UnityEngine's Screen (the engine can't be had here): a size the host sets, the rest plain state.
namespace UnityEngine
{
  public static class Screen
  {
    public static int width { get; internal set; } = EngineHost.DefaultScreenWidth;
    public static int height { get; internal set; } = EngineHost.DefaultScreenHeight;
    public static float dpi { get; internal set; } = EngineHost.DefaultScreenDpi;
    public static int sleepTimeout { get; set; }
  }
}
