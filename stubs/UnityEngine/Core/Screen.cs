// Stand-in for UnityEngine's Screen (the engine can't be had here): a 640x960 portrait screen at 326 dpi (a retina phone;
// TouchKit designs for 320x480), the rest plain state.
namespace UnityEngine
{
  public static class Screen
  {
    public static int width { get { return 640; } }
    public static int height { get { return 960; } }
    public static float dpi { get { return 326f; } }
    public static int sleepTimeout { get; set; }
  }
}
