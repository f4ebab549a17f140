// Stand-in for UnityEngine's Texture (the engine can't be had here): only its size, no pixels drawn.
namespace UnityEngine
{
  public class Texture : Object
  {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
  }
}
