// Stand-in for UnityEngine's Application (the engine can't be had here): level loads handed to the host, platform facts of a desktop with no network.
namespace UnityEngine
{
  public static class Application
  {
    internal static string s_LoadedLevelName = "";

    public static string loadedLevelName { get { return s_LoadedLevelName; } }
    public static RuntimePlatform platform { get { return EngineHost.Platform; } }
    public static SystemLanguage systemLanguage { get { return EngineHost.Language; } }
    public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
    public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
    public static string dataPath { get { return EngineHost.PersistentDataPath; } }
    public static int targetFrameRate { get; set; } = -1;

    // No Unity Pro licence here.
    public static bool HasProLicense() { return false; }

    // The load happens at the end of the frame: the old scene goes, then EngineHost.SceneBuilder builds this one.
    public static void LoadLevel(string name)
    {
      World.s_PendingLevel = name;
      World.s_PendingOperation = null;
    }

    // Done once the scene is built; held at progress 0.9 while allowSceneActivation is false.
    public static AsyncOperation LoadLevelAsync(string name)
    {
      var op = new AsyncOperation();
      World.s_PendingLevel = name;
      World.s_PendingOperation = op;
      return op;
    }

    public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    // The player closes at the end of the frame (EngineHost.Quit()).
    public static void Quit() { World.s_QuitPending = true; }
  }

  public enum RuntimePlatform
  {
    OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
    LinuxPlayer = 13, LinuxEditor = 16, WP8Player = 20, MetroPlayerARM = 22
  }

  public enum SystemLanguage
  {
    Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
    Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
    Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
    Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
  }

  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
