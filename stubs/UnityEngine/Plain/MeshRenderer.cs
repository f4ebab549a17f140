// Stand-in for UnityEngine's MeshRenderer (the engine can't be had here): a Renderer, nothing drawn.
namespace UnityEngine
{
  public class MeshRenderer : Renderer
  {
  }
}
