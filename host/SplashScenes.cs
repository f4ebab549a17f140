using UnityEngine;

// The splash scenes: the logo splash SplashSelection loads (SimpleSplashScreen), then GameSplash, which hands the
// LoadingScreen its SceneLoader and loads "InGame" (the tutorial) or "Menus".
public static partial class Scenes
{
  static void BuildSimpleSplash()
  {
    Root<Camera>("CameraOrtho");
    SimpleSplashScreen splash = Root<SimpleSplashScreen>("SimpleSplashScreen");
    Set(splash, "waitTime", 1f);
    Set(splash, "nextScene", "GameSplash");
    Fill(splash.gameObject);
  }

  static void BuildGameSplash()
  {
    Root<Camera>("CameraOrtho");
    GameSplash splash = Root<GameSplash>("GameSplash");
    Set(splash, "showTime", 1f);
    Set(splash, "sceneLoader", Child<SceneLoader>(splash, "SceneLoader"));
    Fill(splash.gameObject);
  }
}
