// Stand-in for UnityEngine's ParticleSystemRenderer (the engine can't be had here): a Renderer with its mode kept, nothing drawn.
namespace UnityEngine
{
  public class ParticleSystemRenderer : Renderer
  {
    public ParticleSystemRenderMode renderMode { get; set; }
    public float lengthScale { get; set; } = 2f;
  }
}
