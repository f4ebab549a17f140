// Stand-in for UnityEngine's TrailRenderer (the engine can't be had here): a Renderer with its trail time and widths kept, nothing drawn.
namespace UnityEngine
{
  public class TrailRenderer : Renderer
  {
    public float time { get; set; } = 5f;
    public float startWidth { get; set; } = 1f;
    public float endWidth { get; set; } = 1f;
  }
}
