// Stand-in for UnityEngine's GUIStyle (the engine can't be had here): its settings kept, nothing drawn.
namespace UnityEngine
{
  public class GUIStyle
  {
    public GUIStyleState normal { get; set; } = new GUIStyleState();
  }

  public class GUIStyleState
  {
    public Texture2D background { get; set; }
  }
}
