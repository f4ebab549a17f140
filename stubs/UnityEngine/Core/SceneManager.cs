// Stand-in for UnityEngine.SceneManagement (the engine can't be had here): src only names the namespace; LoadScene loads as Application.LoadLevel does.
namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
  }
}
