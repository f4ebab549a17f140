/*
 * Builds the boot scene of the Unity player, with the persistent objects that later scenes rely
 * on. The Tuner gets its defaults first, and the developer's settings from Host.TunerSettings then
 * overwrite any of them by field name. Next come the data singletons, each given its TextAsset,
 * and then the other persistent roots. The last object is either the timed launcher or the splash
 * selection, depending on Host.Launch. Only after every root is created and wired is each one
 * passed to Fill, and only then is Wake called.
 */
using System;
using UnityEngine;

// The Unity player's first scene: the persistent objects every later scene expects, and SplashSelection, which moves on.
public static partial class Scenes
{
  public const string SplashEN = "SplashEN", SplashCHS = "SplashCHS";

  public static void BuildBoot()
  {
    // Unbuilt is cleared before anything else is made.
    Unbuilt = null;
    // Tuning values of the Tuner prefab that the jobs need.
    Tuner tuner = Root<Tuner>("Tuner");
    // These defaults must be set before the TunerSettings loop below, so that a setting with the
    // same name replaces its default rather than being replaced by it.
    SetAll(tuner,
      "internetTestMaxTime", 2f, "socialConnectMaxTime", 2f, "serverConnectMaxTime", 2f,
      "menuTransitionTime", 0.5f, "menuTransitionLength", 1000f, "menuShipTransitionTime", 0.5f,
      "shipTransitionX", 600f, "shipTransitionY", 400f, "menuPressTime", 0.1f, "menuPressScale", 0.9f,
      "menuShipNudgeX", 5f, "menuShipNudgeY", 5f, "menuShipStartX", 0f, "menuShipStartY", 0f, "menuShipStartZ", 50f,
      "menuShipScaleMultiplier", 1f, "popUpShipScaleMultiplier", 1f, "menuShipZoomTime", 0.5f,
      "menuShipLaunchRotationTime", 1f, "menuShipLaunchAfterburnTime", 0.5f, "menuShipLaunchMoveTime", 1f,
      "leaderboardAreaWidth", 600f, "leaderboardAreaHeight", 800f, "popUpAppearTime", 0.3f,
      "hudFadeTime", 0.5f, "distanceStayTime", 2f, "hudBackgroundAlpha", 0.5f, "backgroundFlashTime", 0.2f,
      "environmentBeatTime", 0.2f, "tunnelFlashTimeMin", 1f, "tunnelFlashTimeMax", 2f,
      "enemyPriorityOrder", new[] { EObstacleType.Train, EObstacleType.Interceptor, EObstacleType.Chaser, EObstacleType.Copter, EObstacleType.Car },
      "topDroneBulletDamage", 1, "playerExplosionTime", 1f, "boosterActivationTime", 1f, "shieldMusicSpeedTime", 1f,
      "riskyDodgeTime", 0.5f, "bigScoreKillTime", 0.5f, "overDriveSensitivity", 1f, "overDriveFlipTime", 0.5f,
      "bombActivationTime", 0.5f, "bombBlastTime", 1f, "gameOverWaitTime", 1f, "defaultLevelUpExp", 1000,
      "fireworksDepth", 100f, "fireworksDepthIngameLevel", 100f, "scoreCollectPickup", 100, "scoreDestroyFullTrain", 1000,
      "scoreFinishLevel", 1000, "scoreDestroyTrainMultiplier", 1.5f, "extremeSpeedStartLevel", 10,
      "tunnelSpeedMultiplier", 1f, "enemyExplosionMoveMultiplier", 1f, "introSpeedMultiplier", 1f,
      "tutorialSpeedMultiplier", 0.5f, "tutorialOrbMarginZ", 10f, "tutorialEndWaitTime", 2f, "levelStartPause", 1f,
      "levelWarpSelectTime", 5f, "resurrectSelectTime", 5f, "allowedResurrectCount", 1, "minOrbsToResurrect", 10,
      "missionsPerSession", 9, "missionWaitTimeMin", 5f, "missionWaitTimeMax", 10f, "missionDodgeMargin", 2f,
      "riskyDodgeMargin", 1f, "creditsTunnelSpeed", 1f, "creditsColorTimeMin", 2f, "creditsColorTimeMax", 4f,
      "creditsTextSpeed", 50f, "creditsTitleFadeInTime", 0.5f, "creditsTitleFadeOutTime", 0.5f, "creditsTitleShowTime", 2f,
      "promoColorTimeMin", 2f, "promoColorTimeMax", 4f, "promoMusicTimeMin", 10f, "promoMusicTimeMax", 20f,
      "enableAboutButton", true, "enableGarbageCollection", false, "targetFPS", 30);
    // The debug and cheat settings given at the start (what a developer set on the Tuner prefab), e.g. cheatOrbs=5000.
    foreach (var setting in Host.TunerSettings)
      Set(tuner, setting.Key, Convert.ChangeType(setting.Value, Field(typeof(Tuner), setting.Key).FieldType, System.Globalization.CultureInfo.InvariantCulture));

    // The data singletons, each with its file.
    Data<TextData>("xmlFile", "TextData.xml");
    // The second argument is the script's own field for its file, and that field name differs from
    // type to type, so each call names it.
    Data<VersionData>("m_XmlFile", "VersionData.xml");
    Data<AreaData>("xmlFile", "AreaData.xml");
    Data<ShipHullData>("xmlFile", "ShipHullData.xml");
    Data<ShipUpgradeData>("m_UpgradeFile", "ShipUpgradeData.xml");
    Data<ConsumableData>("m_DataFile", "ConsumableData.xml");
    Data<CrateData>("crateData", "CrateData.xml");
    Data<DifficultyData>("m_XmlFile", "DifficultyData.xml");
    Data<ColorData>("m_XmlFile", "ColorData.xml");
    Data<TextColorData>("xmlFile", "TextColorData.xml");
    // MenuFlowData is the only data object that takes two files: the global one through Data, the
    // private one set directly on the object that Data returns.
    MenuFlowData flow = Data<MenuFlowData>("m_GlobalMenus", "MenuFlowGlobal.xml");
    Set(flow, "m_GlobalPrivateMenus", Text("MenuFlowPrivate.xml"));
    Data<MissionData>("m_TextFile", "MissionData.xml");
    Data<WarpData>("m_TextFile", "WarpData.xml");
    Data<ResurrectData>("m_TextFile", "ResurrectData.xml");
    Data<PremiumData>("m_XmlFile", "PremiumData.xml");
    // BillingStore is placed among the data objects but is given no file.
    Root<BillingStore>("BillingStore");
    Data<CheatData>("xmlFile", "CheatData.xml");
    Data<EnemyData>("jsonData", "EnemyData.json");
    PocketData pockets = Root<PocketData>("PocketData");
    // The fields are area1 to area6, and each gets every text in the PocketData folder matching
    // its own pattern, e.g. area3 takes "area3_*.json".
    for (int area = 1; area <= 6; area++) Set(pockets, "area" + area, Texts("PocketData", "area" + area + "_*.json"));
    Set(Root<OrbFormationData>("OrbFormationData"), "m_SingleColorFile", Texts("OrbFormations", "*.txt"));
    HintData hints = Root<HintData>("HintData");
    // The hint range runs from 1 to the count of consecutive hints; with no hints found, the last
    // number is 0.
    Set(hints, "firstTidNumber", 1);
    Set(hints, "lastTidNumber", CountHints());

    // The other persistent objects.
    Root<TextVault>("TextVault");
    Root<IconUtils>("IconUtils");
    BuildTextStripeHelper();
    Root<MusicBeatData>("MusicBeatData");
    Root<InGameLoadingWriter>("InGameLoadingWriter");
    BuildFloaterCache();
    BuildMotionGuides();
    BuildLoadingScreen();
    Root<ConnectionTester>("ConnectionTester");
    Root<DailyRewardManager>("DailyRewardManager");
    Root<BlackScreenFader1>("BlackScreenFader1");
    Root<BlackScreenFader2>("BlackScreenFader2");
    Root<SaveManager>("SaveManager");
    Root<LifeTimeUpdater>("LifeTimeUpdater");
    Root<SocialNetworking>("SocialNetworking");
    Root<OctopusClient>("OctopusClient");

    // The boot scene's own camera (the faders place themselves by it) and what moves on: the splash selection, or in the
    // timed-launch build its launcher.
    Root<Camera>("CameraOrtho");
    // Any Launch value other than "timed", "promo" included, ends the boot scene with the splash
    // selection.
    if (Host.Launch == "timed")
    {
      TimedLaunchInGame timed = Root<TimedLaunchInGame>("TimedLaunchInGame");
      // The launcher's SceneLoader is created as its own child, not as a separate root.
      SetAll(timed, "waitTime", 2f, "showIntro", true, "sceneLoader", Child<SceneLoader>(timed, "SceneLoader"));
    }
    else
    {
      // The splash selection's root also carries DisplayMetricsAndroid.
      SplashSelection splash = Root("SplashSelection", typeof(DisplayMetricsAndroid), typeof(SplashSelection)).GetComponent<SplashSelection>();
      // These scene names are the same constants that Host.IsSplash compares the loaded scene
      // against.
      Set(splash, "splash_EN", SplashEN);
      Set(splash, "splash_CHS", SplashCHS);
    }

    // Fill runs only here, after the whole scene is wired, so it sees every value set above; Wake
    // comes after all roots are filled.
    foreach (GameObject root in s_Roots) Fill(root);
    Wake();
  }

  /// <summary>
  /// Creates a root named after the type, e.g. "TextData", and sets the text asset of that file on
  /// the given field; the object is returned so callers can wire more onto it.
  /// </summary>
  static T Data<T>(string field, string file) where T : Component
  {
    T data = Root<T>(typeof(T).Name);
    Set(data, field, Text(file));
    return data;
  }

  /// <summary>
  /// The pairs alternate field name and value, so their count must be even; a name left without a
  /// value fails at pairs[i + 1].
  /// </summary>
  static void SetAll(object target, params object[] pairs)
  {
    for (int i = 0; i < pairs.Length; i += 2) Set(target, (string)pairs[i], pairs[i + 1]);
  }

  // The hint texts TID_HINT_01.. that TextData holds in a row.
  static int CountHints()
  {
    // Hints are counted as long as they run unbroken: with TID_HINT_01, 02 and 04 present, the
    // count stops at 2. A missing TextData.xml gives 0.
    TextAsset text = Text("TextData.xml");
    int n = 0;
    while (text != null && text.text.Contains("<TID_HINT_" + (n + 1).ToString("00"))) n++;
    return n;
  }

  /// <summary>
  /// Each field name with its "prefab" prefix cut off gives the prefab's name, e.g.
  /// "prefabFloaterAdd" becomes "FloaterAdd".
  /// </summary>
  static void BuildFloaterCache()
  {
    FloaterCache cache = Root<FloaterCache>("FloaterCache");
    foreach (string name in new[] { "prefabFloaterAdd", "prefabFloaterRemove", "prefabFloaterCrate", "prefabFloaterBigScore" })
    {
      FloatingText floater = Prefab(name.Substring(6), typeof(FloatingText)).GetComponent<FloatingText>();
      Set(floater, "floatTime", 1f);
      Set(floater, "floatDistanceY", 50f);
      Set(floater, "textPrefab", Prefab("FloaterText", typeof(tk2dTextMesh)).GetComponent<tk2dTextMesh>());
      // Each floater is filled on its own because it is a prefab, not one of the roots handled at
      // the end of BuildBoot.
      Fill(floater.gameObject);
      Set(cache, name, floater.gameObject);
    }
    // The icon prefab's name is the field name without "Prefab", e.g. "iconOrbPrefab" becomes
    // "iconOrb".
    foreach (string name in new[] { "iconOrbPrefab", "iconCubePrefab", "iconLifePrefab", "iconScorePrefab" })
      Set(cache, name, Prefab(name.Replace("Prefab", ""), typeof(tk2dSprite)));
  }

  // The text stripes' parts: texts and stripes that scale in and out.
  static void BuildTextStripeHelper()
  {
    TextStripeHelper helper = Root<TextStripeHelper>("TextStripeHelper");
    // Stripping "Prefab" names the prefab, e.g. "textLargeMeshPrefab" becomes "textLargeMesh";
    // both texts and stripes also carry SpriteScale.
    foreach (string name in new[] { "textMeshPrefab", "textLargeMeshPrefab" })
      Set(helper, name, Prefab(name.Replace("Prefab", ""), typeof(tk2dTextMesh), typeof(SpriteScale)));
    foreach (string name in new[] { "stripeBluePrefab", "stripeWhitePrefab", "stripeHalfBluePrefab", "stripeSolidBluePrefab", "stripeEmptyPrefab" })
      Set(helper, name, Prefab(name.Replace("Prefab", ""), typeof(tk2dSprite), typeof(SpriteScale)));
  }

  static void BuildMotionGuides()
  {
    MotionGuides guides = Root<MotionGuides>("MotionGuides");
    // The six-letter prefix "prefab" is cut off, so "prefabTapGuide" becomes "TapGuide", each a
    // ParticleSystem prefab.
    foreach (string name in new[] { "prefabSwipeGuideUp", "prefabSwipeGuideDown", "prefabSwipeGuideLeft", "prefabSwipeGuideRight", "prefabTapGuide" })
      Set(guides, name, Prefab(name.Substring(6), typeof(ParticleSystem)));
  }

  static void BuildLoadingScreen()
  {
    LoadingScreen loading = Root<LoadingScreen>("LoadingScreen");
    GameObject go = loading.gameObject;
    // Cameras of its own (named apart from the scenes' "CameraOrtho", which GameObject.Find looks for).
    Set(loading, "cameraBackground", Child(go, "LoadingCameraBackground", typeof(Camera)));
    Set(loading, "cameraOrtho", Child(go, "LoadingCameraOrtho", typeof(Camera)));
    Set(loading, "cameraScene", Child(go, "LoadingCameraScene", typeof(Camera)));
    Set(loading, "lightSource", Child(go, "LoadingLight", typeof(Light)));
    // The counter text is first given its placeholder form, then the same child is looked up again
    // by name to store it in the field.
    Child<tk2dTextMesh>(go, "TextLifeCounter").text = "%U1/%U2";
    Set(loading, "textLifeCounter", go.transform.Find("TextLifeCounter").GetComponent<tk2dTextMesh>());
    GameObject bar = Child(go, "LoadingBar");
    Set(loading, "loadingBarParent", bar);
    tk2dClippedSprite barSprite = Child<tk2dClippedSprite>(bar, "LoadingBarSprite");
    // The clip rectangle starts out covering the whole sprite, from 0 to 1 on both axes.
    barSprite.ClipRect = new Rect(0f, 0f, 1f, 1f);
    Set(loading, "spriteLoadingBar", barSprite);
  }
}
