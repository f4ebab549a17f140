// Stand-in for UnityEngine's Shader (the engine can't be had here): only its name.
namespace UnityEngine
{
  public class Shader : Object
  {
    // A shader with that name (every name is found: nothing is drawn).
    public static Shader Find(string name)
    {
      Shader shader = new Shader();
      shader.name = name;
      return shader;
    }
  }
}
