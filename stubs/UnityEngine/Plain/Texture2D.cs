// Stand-in for UnityEngine's Texture2D (the engine can't be had here): a Texture with its size, no pixels.
namespace UnityEngine
{
  public class Texture2D : Texture
  {
    // For a blank placeholder asset.
    private Texture2D() { }

    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
    }
  }
}
