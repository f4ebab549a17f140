// Stand-in for UnityEngine's Cubemap (the engine can't be had here): a texture, nothing drawn.
namespace UnityEngine
{
  public class Cubemap : Texture
  {
  }
}
