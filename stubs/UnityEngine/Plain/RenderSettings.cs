// Stand-in for UnityEngine's RenderSettings (the engine can't be had here): the scene's skybox material kept, nothing drawn.
namespace UnityEngine
{
  public static class RenderSettings
  {
    // A scene's own skybox: a blank material to start with.
    public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/6 Sided")) { name = "Skybox" };
  }
}
