// Stand-in for UnityEngine.SceneManagement (the engine can't be had here): src only names the namespace.
namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
  }
}
