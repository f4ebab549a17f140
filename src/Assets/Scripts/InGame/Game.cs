using UnityEngine;
using System.Collections;
using System;

public class Game : MonoBehaviour
{
  /// <summary>
  /// Start copies this material and then nulls the field, so after Start only the copy in
  /// m_SkyBoxMaterial is referenced.
  /// </summary>
  [SerializeField]
  private Material skyBoxMaterial;
  /// <summary>
  /// Per-scene copy assigned to RenderSettings.skybox in Start; GoToMainMenuTransition destroys it
  /// and clears the skybox.
  /// </summary>
  private Material m_SkyBoxMaterial = null;
  //Scene
  [SerializeField]
  private SceneLoader sceneLoader = null;
  [SerializeField]
  private SceneCameraScript sceneCameraScript = null;
  [SerializeField]
  private SharedAssets sharedAssets = null;
  //Hud elements
  [SerializeField]
  private TextStripe[] allStripes = null;
  [SerializeField]
  private TextStripe stripeCurrencyTop = null;
  [SerializeField]
  private TextStripe stripeCurrencyOrbs = null;
  [SerializeField]
  private TextStripe stripeCurrencyCubes = null;
  [SerializeField]
  private StripeIconLookup[] stripeIcons = null;
  [SerializeField]
  private CameraShake cameraShake = null;
  /// <summary>
  /// These intro and game camera variants are only handed out through static getters; nothing in
  /// this class switches between them.
  /// </summary>
  [SerializeField]
  private Camera m_BackgroundCameraIntroFront = null;
  [SerializeField]
  private Camera m_BackgroundCameraGame = null;
  [SerializeField]
  private Camera m_SceneCameraIntroFront = null;
  [SerializeField]
  private Camera m_SceneCameraIntroFrontLeft = null;
  [SerializeField]
  private Camera m_SceneCameraIntroFrontRight = null;
  [SerializeField]
  private Camera m_SceneCameraIntroBack = null;
  [SerializeField]
  private Camera m_SceneCameraGame = null;
  //References
  [SerializeField]
  private Camera cameraBackground = null;
  [SerializeField]
  private Camera cameraEffect = null;
  [SerializeField]
  private Camera cameraOrtho = null;
  /// <summary>
  /// In Start this camera and cameraOrtho are passed to FloaterCache; the scene, ortho, background
  /// and music-beat cameras have their culling masks swapped by EnableCameras and DisableCameras.
  /// </summary>
  [SerializeField]
  private Camera cameraScene = null;
  [SerializeField]
  private Camera cameraMusicBeat = null;
  [SerializeField]
  private Camera cameraSkybox = null;
  //Camera layers
  [SerializeField]
  private LayerMask emptyLayers = 0;
  /// <summary>
  /// DisableCameras gives the ortho camera this mask and gives the scene, background and music-beat
  /// cameras emptyLayers, so only the fade layers stay visible during transitions.
  /// </summary>
  [SerializeField]
  private LayerMask fadeLayers = 0;
  /// <summary>
  /// EnableCameras restores the four masks from here down.
  /// </summary>
  [SerializeField]
  private LayerMask orthoLayers = 0;
  [SerializeField]
  private LayerMask sceneLayers = 0;
  [SerializeField]
  private LayerMask backgroundLayers = 0;
  [SerializeField]
  private LayerMask musicBeatLayers = 0;
  //Input
  [SerializeField]
  private IngameTouchScript touchControlScript = null;
  //Pools
  [SerializeField]
  private PrefabCars prefabCars = null;
  [SerializeField]
  private PrefabCopters prefabCopters = null;
  [SerializeField]
  private PrefabChasers prefabChasers = null;
  [SerializeField]
  private PrefabInterceptors prefabInterceptors = null;
  [SerializeField]
  private PrefabTrains prefabTrains = null;
  [SerializeField]
  private PrefabPillars prefabPillars = null;
  [SerializeField]
  private PrefabKaiku prefabKaiku = null;
  [SerializeField]
  private PrefabShips prefabShips = null;
  [SerializeField]
  private PrefabWeapons prefabWeapons = null;
  [SerializeField]
  private PrefabPickups prefabPickups = null;
  [SerializeField]
  private PrefabTunnelPieces prefabTunnelPieces = null;
  [SerializeField]
  private PrefabStructures prefabStructures = null;
  [SerializeField]
  private PrefabBackgroundObjects prefabBackgroundObjects = null;
  [SerializeField]
  private PrefabParticles prefabParticles = null;
  [SerializeField]
  private PrefabTouchEffects prefabTouchEffects = null;
  //Managers
  [SerializeField]
  private SoundManager soundManager = null;
  [SerializeField]
  private EnemyManager enemyManager = null;
  [SerializeField]
  private OrbManager orbManager = null;
  [SerializeField]
  private PickupManager pickupManager = null;
  [SerializeField]
  private PlayerManager playerManager = null;
  [SerializeField]
  private StructureManager structureManager = null;
  [SerializeField]
  private KaikuManager kaikuManager = null;
  [SerializeField]
  private LaneWarningManager laneWarningManager = null;
  [SerializeField]
  private SideWarningManager sideWarningManager = null;
  [SerializeField]
  private ParticleManager particleManager = null;
  [SerializeField]
  private ScoreManager scoreManager = null;
  [SerializeField]
  private ShakeManager shakeManager = null;
  [SerializeField]
  private SpeedManager speedManager = null;
  [SerializeField]
  private PopupManager popUpManager = null;
  [SerializeField]
  private MissionManager missionManager = null;
  [SerializeField]
  private BombManager bombManager = null;
  [SerializeField]
  private CollisionManager collisionManager = null;
  //Materials
  [SerializeField]
  private MaterialScript backgroundMaterial = null;
  [SerializeField]
  private MaterialScript foregroundMaterial = null;
  [SerializeField]
  private MaterialScript structureMaterial = null;
  //General
  [SerializeField]
  private InGameBackground inGameBackground = null;
  [SerializeField]
  private TunnelSegments tunnelSegments = null;
  [SerializeField]
  private Tutorial tutorial = null;
  [SerializeField]
  private LineNova backgroundEffect = null;
  /// <summary>
  /// The four dust values are forwarded unchanged to LevelPhase.SetParticleAttributes in Init,
  /// before the level's own Init runs.
  /// </summary>
  [SerializeField]
  private float normalDustSize = 0.0f;
  [SerializeField]
  private float warpDustSize = 0.0f;
  [SerializeField]
  private float warpDustSpeedMultiplier = 0.0f;
  [SerializeField]
  private float overdriveDustSpeedMultiplier = 0.0f;
  //HUD
  [SerializeField]
  private GameObject hudCounterTextPrefab = null;
  [SerializeField]
  private GameObject stripeCounterTextPrefab = null;
  [SerializeField]
  private HudScore hudScore = null;
  [SerializeField]
  private HudOrbs hudOrbs = null;
  [SerializeField]
  private HudOrbAdder hudOrbAdder = null;
  [SerializeField]
  private HudConsumableAdder hudConsumableAdder = null;
  [SerializeField]
  private HudLevelReward hudLevelReward = null;
  [SerializeField]
  private HudDistanceGroup hudDistances = null;
  [SerializeField]
  private InGameFinalOrbs finalOrbsCounter = null;
  [SerializeField]
  private UnPauseMechanic unPauseMechanic = null;
  [SerializeField]
  private BlinkingText textBlinkerIntro = null;
  [SerializeField]
  private Fireworks fireworks = null;
  [SerializeField]
  private BoosterActivation boosterActivation = null;
  [SerializeField]
  private DebugControls debugControls = null;

  /// <summary>
  /// Only stored and exposed through the static LevelEndSpeedCurve and LevelWarpSpeedCurve getters.
  /// </summary>
  [SerializeField]
  private AnimationCurve levelEndSpeedCurve = null;
  [SerializeField]
  private AnimationCurve levelWarpSpeedCurve = null;

  /// <summary>
  /// Created by Init on a new "Level" GameObject during the first FadeToGame and reused by
  /// restarts. Entering and Exiting report true while it is still null.
  /// </summary>
  private LevelPhase m_Level = null;
  private Transform m_SceneCameraTransform;
  private Transform m_BackgroundCameraTransform;
  /// <summary>
  /// Set by UpdatePendingGameOver. Update counts it down by Time.deltaTime before any queued
  /// end-of-run popup is shown.
  /// </summary>
  private float m_GameEndTimer;
  /// <summary>
  /// These three flags queue the end-of-run popups. Update clears them one at a time as it shows
  /// each popup, in the order new record, level up, game over.
  /// </summary>
  private bool m_ShowNewRecord;
  private bool m_ShowLevelUp;
  private bool m_ShowGameOver;
  /// <summary>
  /// State moves from pending, set in ActivateGameOver, to setting, while UpdatePendingGameOver
  /// runs, to m_ShowGameOver and finally to m_GameOver once the game-over popup has been shown.
  /// </summary>
  private bool m_GameOverPending;
  private bool m_GameOverSetting;
  private bool m_GameOver;
  private bool m_Paused;
  /// <summary>
  /// When Update finds the exit confirmation visible and this flag true, it hides the confirmation
  /// and clears the flag.
  /// </summary>
  private bool m_HideConfirmation;

  /// <summary>
  /// Starts true, and FadeToGame and RestartTransition set it true again. It becomes false only
  /// after every stripe is initialized and the mission manager reports its stripes ready.
  /// </summary>
  private bool m_WaitingStripes = true;

  /// <summary>
  /// Assigned in Start. Most static accessors dereference it without a check and throw
  /// NullReferenceException when no Game has started; Paused, Entering and Exiting check for null
  /// first.
  /// </summary>
  private static Game m_Instance = null;
  public static Game Instance
  {
    get { return m_Instance; }
    set { m_Instance = value; }
  }

  /// <summary>
  /// Start sets it and Init clears it. A restart therefore calls Init again without recreating the
  /// level or re-initializing the managers.
  /// </summary>
  private static bool s_Init = false;
  /// <summary>
  /// Assigning false also resets BlackScreenFader1 to its normal fade duration. OnApplicationPause
  /// does not auto-pause while this is true.
  /// </summary>
  private static bool s_Intro = false;
  public static bool Intro
  {
    get { return s_Intro; }
    set
    {
      s_Intro = value;
      if (!value)
        BlackScreenFader1.NormalFadeDuration();
    }
  }

  /// <summary>
  /// When true, OnExitConfirmation goes straight to the main menu instead of asking for
  /// confirmation.
  /// </summary>
  private static bool s_TutorialSegment = false;
  public static bool TutorialSegment
  {
    get { return s_TutorialSegment; }
    set { s_TutorialSegment = value; }
  }

  /// <summary>
  /// Set by GoToMainMenu and Restart and cleared at the end of FadeToGame. While it is set, Update
  /// stops re-opening the game-over popup.
  /// </summary>
  private static bool s_FadingOut = false;
  /// <summary>
  /// Set in Start and consumed by the next Update, which calls StartGame. It keeps Entering true in
  /// the frame between the two.
  /// </summary>
  private static bool s_Activate = false;

  /// <summary>
  /// Entering is true from Start until FadeToGame finishes. Update returns early for that whole
  /// time, so no game-over or popup logic runs while loading.
  /// </summary>
  private static bool s_Entering = false;
  public static bool Entering
  {
    get { return Instance == null ||Instance.m_Level == null || s_Activate || s_Entering; }
  }

  /// <summary>
  /// Static, so a value set during a transition carries over until the next FadeToGame clears it.
  /// </summary>
  private static bool s_Exiting = false;
  public static bool Exiting
  {
    get { return Instance == null || Instance.m_Level == null || s_Exiting; }
  }

  public static SoundManager SoundManager
  {
    get { return m_Instance.soundManager; }
  }

  public static SharedAssets SharedLogic
  {
    get { return m_Instance.sharedAssets; }
  }

  public static LevelPhase Level
  {
    get { return m_Instance.m_Level; }
  }

  public static Camera SceneCameraIntroFront
  {
    get { return m_Instance.m_SceneCameraIntroFront; }
  }

  public static Camera SceneCameraIntroFrontLeft
  {
    get { return m_Instance.m_SceneCameraIntroFrontLeft; }
  }

  public static Camera SceneCameraIntroFrontRight
  {
    get { return m_Instance.m_SceneCameraIntroFrontRight; }
  }

  public static Camera SceneCameraIntroBack
  {
    get { return m_Instance.m_SceneCameraIntroBack; }
  }

  public static Camera SceneCameraGame
  {
    get { return m_Instance.m_SceneCameraGame; }
  }

  public static Camera SceneCameraMain
  {
    get { return m_Instance.cameraScene; }
  }

  public static Camera BackgroundCamera
  {
    get { return m_Instance.cameraBackground; }
  }

  public static CameraShake CameraShake
  {
    get { return m_Instance.cameraShake; }
  }

  public static Camera BackgroundCameraIntroFront
  {
    get { return m_Instance.m_BackgroundCameraIntroFront; }
  }

  public static Camera BackgroundCameraGame
  {
    get { return m_Instance.m_BackgroundCameraGame; }
  }

  public static SceneCameraScript SceneCameraScript
  {
    get { return m_Instance.sceneCameraScript; }
  }

  public static Transform SceneCameraTransform
  {
    get { return m_Instance.m_SceneCameraTransform; }
  }

  public static Camera EffectCamera
  {
    get { return m_Instance.cameraEffect; }
  }

  public static Camera HudCamera
  {
    get { return m_Instance.cameraOrtho; }
  }

  public static Camera SkyboxCamera
  {
    get { return m_Instance.cameraSkybox; }
  }

  public static Transform BackgroundCameraTransform
  {
    get { return m_Instance.m_BackgroundCameraTransform; }
  }

  public static IngameTouchScript TouchControlScript
  {
    get { return Instance.touchControlScript; }
  }

  public static PrefabTunnelPieces PrefabTunnelPieces
  {
    get { return m_Instance.prefabTunnelPieces; }
  }

  public static PrefabStructures PrefabStructures
  {
    get { return m_Instance.prefabStructures; }
  }

  public static PrefabTouchEffects PrefabTouchEffects
  {
    get { return m_Instance.prefabTouchEffects; }
  }

  public static PrefabCars PrefabCars
  {
    get { return m_Instance.prefabCars; }
  }

  public static PrefabCopters PrefabCopters
  {
    get { return m_Instance.prefabCopters; }
  }

  public static PrefabTrains PrefabTrains
  {
    get { return m_Instance.prefabTrains; }
  }

  public static PrefabPillars PrefabPillars
  {
    get { return m_Instance.prefabPillars; }
  }

  public static PrefabChasers PrefabChasers
  {
    get { return m_Instance.prefabChasers; }
  }

  public static PrefabInterceptors PrefabInterceptors
  {
    get { return m_Instance.prefabInterceptors; }
  }

  public static PrefabPickups PrefabPickups
  {
    get { return m_Instance.prefabPickups; }
  }

  public static PrefabShips PrefabShips
  {
    get { return m_Instance.prefabShips; }
  }

  public static PrefabWeapons PrefabWeapons
  {
    get { return m_Instance.prefabWeapons; }
  }

  public static PrefabParticles PrefabParticles
  {
    get { return m_Instance.prefabParticles; }
  }

  public static PrefabBackgroundObjects PrefabBackgroundObjects
  {
    get { return m_Instance.prefabBackgroundObjects; }
  }

  public static PrefabKaiku PrefabKaiku
  {
    get { return m_Instance.prefabKaiku; }
  }

  public static EnemyManager EnemyManager
  {
    get { return m_Instance.enemyManager; }
  }

  public static OrbManager OrbManager
  {
    get { return m_Instance.orbManager; }
  }

  public static PickupManager PickupManager
  {
    get { return m_Instance.pickupManager; }
  }

  public static PlayerManager PlayerManager
  {
    get { return m_Instance.playerManager; }
  }

  public static StructureManager StructureManager
  {
    get { return m_Instance.structureManager; }
  }

  public static KaikuManager KaikuManager
  {
    get { return m_Instance.kaikuManager; }
  }

  public static ParticleManager ParticleManager
  {
    get { return m_Instance.particleManager; }
  }

  public static ScoreManager ScoreManager
  {
    get { return m_Instance.scoreManager; }
  }

  public static ShakeManager ShakeManager
  {
    get { return m_Instance.shakeManager; }
  }

  public static SpeedManager SpeedManager
  {
    get { return m_Instance.speedManager; }
  }

  public static PopupManager PopUpManager
  {
    get { return m_Instance.popUpManager; }
  }

  public static MissionManager MissionManager
  {
    get { return Instance.missionManager; }
  }

  public static BombManager BombManager
  {
    get { return Instance.bombManager; }
  }

  public static CollisionManager CollisionManager
  {
    get { return Instance.collisionManager; }
  }

  public static MaterialScript BackgroundMaterial
  {
    get { return Instance.backgroundMaterial; }
  }

  public static MaterialScript ForegroundMaterial
  {
    get { return Instance.foregroundMaterial; }
  }

  public static MaterialScript StructureMaterial
  {
    get { return Instance.structureMaterial; }
  }

  public static InGameBackground SceneBackground
  {
    get { return m_Instance.inGameBackground; }
  }

  public static TunnelSegments TunnelSegments
  {
    get { return m_Instance.tunnelSegments; }
  }

  public static Tutorial Tutorial
  {
    get { return m_Instance.tutorial; }
  }

  public static LineNova BackgroundEffect
  {
    get { return m_Instance.backgroundEffect; }
  }

  public static LaneWarningManager LaneWarningManager
  {
    get { return m_Instance.laneWarningManager; }
  }

  public static SideWarningManager SideWarningManager
  {
    get { return m_Instance.sideWarningManager; }
  }

  public static GameObject HudCounterTextPrefab
  {
    get { return m_Instance.hudCounterTextPrefab; }
  }

  public static GameObject StripeCounterTextPrefab
  {
    get { return m_Instance.stripeCounterTextPrefab; }
  }

  public static HudScore HudScore
  {
    get { return m_Instance.hudScore; }
  }

  public static HudOrbs HudOrbs
  {
    get { return m_Instance.hudOrbs; }
  }

  public static HudOrbAdder HudOrbAdder
  {
    get { return m_Instance.hudOrbAdder; }
  }

  public static HudConsumableAdder HudConsumableAdder
  {
    get { return m_Instance.hudConsumableAdder; }
  }

  public static HudLevelReward HudLevelReward
  {
    get { return m_Instance.hudLevelReward; }
  }

  public static HudDistanceGroup HudDistances
  {
    get { return m_Instance.hudDistances; }
  }

  public static InGameFinalOrbs FinalOrbsCounter
  {
    get { return m_Instance.finalOrbsCounter; }
  }

  public static UnPauseMechanic UnPauseMechanic
  {
    get { return m_Instance.unPauseMechanic; }
  }

  public static BlinkingText IntroText
  {
    get { return m_Instance.textBlinkerIntro; }
  }

  public static Fireworks Fireworks
  {
    get { return m_Instance.fireworks; }
  }

  public static BoosterActivation BoosterActivation
  {
    get { return m_Instance.boosterActivation; }
  }

  public static DebugControls DebugControls
  {
    get { return m_Instance.debugControls; }
  }

  public static AnimationCurve LevelEndSpeedCurve
  {
    get { return m_Instance.levelEndSpeedCurve; }
  }

  public static AnimationCurve LevelWarpSpeedCurve
  {
    get { return m_Instance.levelWarpSpeedCurve; }
  }

  /// <summary>
  /// The getter tolerates a missing instance and returns false; the setter does not check for null.
  /// </summary>
  public static bool Paused
  {
    get { return Instance != null && Instance.m_Paused; }
    set { Instance.m_Paused = value; }
  }

  /// <summary>
  /// Becomes true only once Update has picked up the pending game over. In the frame right after
  /// ActivateGameOver it still returns false, because m_GameOverPending is not checked.
  /// </summary>
  public static bool IsGameOver()
  {
    return Instance.m_GameOverSetting || Instance.m_ShowGameOver || Instance.m_GameOver;
  }

  public bool WaitingStripes
  {
    get { return m_WaitingStripes; }
  }

  public bool ShowLevelUp
  {
    get { return m_ShowLevelUp; }
  }

  public StripeIconLookup[] StripeIcons
  {
    get { return stripeIcons; }
  }

  /// <summary>
  /// Unity calls Start once per scene load. Everything that must exist before the first Update is
  /// prepared here, and the actual entry is deferred to Update through s_Activate.
  /// </summary>
  void Start()
  {
    // Store a local copy of the skybox material instance
    m_SkyBoxMaterial = new Material(skyBoxMaterial);

    // Set the skybox material to our new instace
    RenderSettings.skybox = m_SkyBoxMaterial;

    // Destruct the old skybox material
    skyBoxMaterial = null;

    // Buttons stay blocked until FadeToGame unblocks them just before the level activates.
    sharedAssets.BlockButtons(true, true);

    // From here on the static accessors resolve to this component. s_Init makes the next
    // FadeToGame run the one-time Init body.
    m_Instance = this;
    s_Init = true;
    // Update only re-opens the game-over popup while this is Invalid, so any value left from an
    // earlier scene would suppress it.
    PopUp.ForcedPurchaseScreen = EPopupType.Invalid;
    FloaterCache.Instance.SetCameras(cameraScene, cameraOrtho);
    s_Activate = true;
  }

  /// <summary>
  /// Called by the first Update after Start and again at the end of RestartTransition. Setting
  /// s_Entering before the coroutine starts stops Update from running game logic until the fade
  /// completes.
  /// </summary>
  private void StartGame()
  {
    s_Entering = true;
    StartCoroutine(FadeToGame());
  }

  /// <summary>
  /// FadeToGame calls this after the pools are initialized. The camera transforms are cached for
  /// the static getters, and the level gets its particle settings before its own Init.
  /// </summary>
  private void Init()
  {
    if (s_Init)
    {
      m_SceneCameraTransform = sceneCameraScript.gameObject.transform;
      m_BackgroundCameraTransform = cameraBackground.gameObject.transform;
      GameObject levelObject = new GameObject("Level");
      m_Level = levelObject.AddComponent<LevelPhase>();
      m_Level.SetParticleAttributes(normalDustSize, warpDustSize, warpDustSpeedMultiplier, overdriveDustSpeedMultiplier);
      m_Level.Init();
      sharedAssets.Init();
      laneWarningManager.Init();
      sideWarningManager.Init();
      missionManager.Init();
      textBlinkerIntro.Init();
      hudOrbAdder.Init();
      hudConsumableAdder.Init();
      boosterActivation.Init();
      Tutorial.Init();
      // Runs only on the first entry into the scene, since a restart skips the whole body.
      ConsumableData.SetRandomTypes();
      stripeCurrencyTop.Prepare();
      stripeCurrencyOrbs.Prepare();
      stripeCurrencyCubes.Prepare();
      s_Init = false;
    }
  }

  /// <summary>
  /// Loads the saved orb and cube totals into the stripe counters before sliding in all three
  /// stripes. Instance must be set.
  /// </summary>
  public static void ShowCurrencyStripes()
  {
    int orbCount = SaveManager.GetOrbs();
    int cubeCount = SaveManager.GetCubes();
    Instance.stripeCurrencyOrbs.SetCounterValue(orbCount);
    Instance.stripeCurrencyCubes.SetCounterValue(cubeCount);
    Instance.stripeCurrencyTop.ShowStripe();
    Instance.stripeCurrencyOrbs.ShowStripe();
    Instance.stripeCurrencyCubes.ShowStripe();
  }

  public static void HideCurrencyStripes()
  {
    Instance.stripeCurrencyTop.HideStripe();
    Instance.stripeCurrencyOrbs.HideStripe();
    Instance.stripeCurrencyCubes.HideStripe();
  }

  /// <summary>
  /// One step per frame. Activation is handled first, then a pending game over is turned into the
  /// scoring coroutine, then the queued popups are shown, and finally the game-over and
  /// exit-confirmation popups are kept in a consistent state.
  /// </summary>
  void Update()
  {
    if (s_Activate)
    {
      StartGame();
      s_Activate = false;
      return;
    }

    if (Entering)
      return;
    // Clearing pending and setting m_GameOverSetting in the same frame starts the coroutine only
    // once. It also makes the popup block below wait until the coroutine has queued its popups.
    if (m_GameOverPending)
    {
      StartCoroutine(UpdatePendingGameOver());
      m_GameOverPending = false;
      m_GameOverSetting = true;
    }
    if (!m_GameOverSetting)
    {
      // The timer must run out first. After that, one popup is started per frame, and only when
      // none of the four end-of-run popups is visible. For example, with a new record and a level
      // up, the new-record popup appears when the timer ends, the level-up popup after it closes,
      // and then the game-over popup, which sets m_GameOver.
      if (m_ShowNewRecord || m_ShowLevelUp || m_ShowGameOver)
      {
        if (m_GameEndTimer > 0)
        {
          m_GameEndTimer -= Time.deltaTime;
          // The timer only decrements while it is above zero, so the main music fade is requested
          // once, in the frame it crosses zero.
          if (m_GameEndTimer <= 0)
            soundManager.StopFadeMain();
        }
        else
        {
          if (!popUpManager.Visible(EPopupType.NewRecord) && !popUpManager.Visible(EPopupType.NewRecordPost) && !popUpManager.Visible(EPopupType.LevelUp) && !popUpManager.Visible(EPopupType.GameOver))
          {
            if (m_ShowNewRecord)
            {
              StartCoroutine(popUpManager.Show(EPopupType.NewRecord));
              m_ShowNewRecord = false;
            }
            else if (m_ShowLevelUp)
            {
              StartCoroutine(popUpManager.Show(EPopupType.LevelUp));
              m_ShowLevelUp = false;
            }
            else if (m_ShowGameOver)
            {
              ShowGameOverPopUp(true);
              m_ShowGameOver = false;
              m_GameOver = true;
            }
          }
        }
      }
    }
    // After the game over and outside transitions, starts game-over music if music is enabled and
    // the main track is silent. It also re-opens the game-over popup whenever no popup is visible
    // or opening and no forced purchase screen is pending, so closing other popups returns to it.
    if (m_GameOver && !s_FadingOut && !s_Exiting)
    {
      if (SaveManager.Music && !soundManager.IsPlayingMusicMain)
        soundManager.PlayMusicGameOver();
      if (!popUpManager.IsOpening() && !popUpManager.Visible() && PopUp.ForcedPurchaseScreen == EPopupType.Invalid)
        ShowGameOverPopUp(true);
    }
    // The exit confirmation replaces the pause or game-over popup that opened it.
    // ExitConfirmationNo brings that popup back.
    if (popUpManager.Visible(EPopupType.ExitConfirmation))
    {
      if (popUpManager.Visible(EPopupType.Pause))
        popUpManager.Hide(EPopupType.Pause);
      else if (popUpManager.Visible(EPopupType.GameOver))
        popUpManager.Hide(EPopupType.GameOver);
      if (m_HideConfirmation)
      {
        popUpManager.Hide(EPopupType.ExitConfirmation);
        m_HideConfirmation = false;
      }
    }
  }

  /// <summary>
  /// A forced collection runs only when Tuner.EnableGarbageCollection is set.
  /// </summary>
  void OnDestroy()
  {
    if (Tuner.EnableGarbageCollection)
      System.GC.Collect();
  }

  /// <summary>
  /// Called only from GoToMainMenuTransition while leaving for the menus. A restart instead returns
  /// objects to their pools and keeps the pools alive.
  /// </summary>
  private void Clear()
  {
    hudDistances.Clear(true);
    playerManager.Clear();
    particleManager.Clear();
    shakeManager.Clear();
    laneWarningManager.Clear();
    fireworks.Clear();
    prefabShips.Clear();
    prefabBackgroundObjects.Clear();
    prefabCars.Clear();
    prefabChasers.Clear();
    prefabInterceptors.Clear();
    prefabKaiku.Clear();
    prefabParticles.Clear();
    prefabPickups.Clear();
    prefabPillars.Clear();
    prefabStructures.Clear();
    prefabTouchEffects.Clear();
    prefabTrains.Clear();
    prefabTunnelPieces.Clear();
  }

  /// <summary>
  /// Requires a level; switches speed, dust and speed shift to the player-explosion state.
  /// </summary>
  public static void SetPlayerDestroyedSpeed()
  {
    Level.SetLevelSpeed(true);
    Level.SetGameOverDust();
    SpeedManager.SetSpeedShift(ESpeedShift.PlayerExplosion);
  }

  /// <summary>
  /// Restores the gameplay layer masks and the skybox camera; FadeToGame calls this only after the
  /// fade-out and after the loading screen is disabled.
  /// </summary>
  public void EnableCameras()
  {
    cameraOrtho.cullingMask = orthoLayers.value;
    cameraScene.cullingMask = sceneLayers.value;
    cameraBackground.cullingMask = backgroundLayers.value;
    cameraMusicBeat.cullingMask = musicBeatLayers.value;
    cameraSkybox.gameObject.SetActive(true);
  }

  /// <summary>
  /// Used by both transitions once the screen is black, so nothing but the fade layers renders
  /// while the loading screen is up.
  /// </summary>
  public void DisableCameras()
  {
    cameraOrtho.cullingMask = fadeLayers.value;
    cameraScene.cullingMask = emptyLayers.value;
    cameraBackground.cullingMask = emptyLayers.value;
    cameraMusicBeat.cullingMask = emptyLayers.value;
    cameraSkybox.gameObject.SetActive(false);
  }

  /// <summary>
  /// The float orb count is truncated here, for example 12.7 becomes 12. Currency, stats and ship
  /// data are saved, and then PlayerPrefs.Save writes them to disk.
  /// </summary>
  public void AddCollectedToInventory()
  {
    int orbs = (int)(PlayerManager.OrbsPerRun);
    int cubes = PlayerManager.CubesPerRun;
    SaveManager.AddOrbs(orbs);
    SaveManager.AddCubes(cubes);
    SaveManager.SaveCurrency();
    SaveManager.SavePlayerStats();
    SaveManager.SaveShipData();
    UnityEngine.PlayerPrefs.Save();
  }

  /// <summary>
  /// In the tutorial the tutorial's own game over is called, and only once, since it is skipped if
  /// the step is already GameOver. Otherwise the next Update takes over through m_GameOverPending.
  /// </summary>
  public void ActivateGameOver()
  {
    if (SaveManager.IsTutorial())
    {
      if (tutorial.TutorialStep != ETutorialStep.GameOver)
        tutorial.GameOver();
    }
    else
      m_GameOverPending = true;
  }

  /// <summary>
  /// Scores the finished run, queues the popups and reports the result. The score goes through the
  /// experience multiplier, and XP is score / 100 rounded half away from zero: 12,345 gives 123.45,
  /// so 123 XP, and 150 gives 1.5, so 2 XP.
  /// </summary>
  private IEnumerator UpdatePendingGameOver()
  {
    ScoreManager.CalculateFinalScore();
    int score = ScoreManager.FinalScore;
    score = ExperienceData.GetMultipliedScore(score);
    int distance = Level.TraveledDistance;
    int orbs = (int)Math.Round(PlayerManager.OrbsPerRun, 0, MidpointRounding.AwayFromZero);
    int cubes = PlayerManager.CubesPerRun;
    float xpIncrease = score / 100f;
    int xpGain = (int)Math.Round(xpIncrease, 0, MidpointRounding.AwayFromZero);

    bool highScore;
    int topScore;

    // A world high score of -1 means it has not been set yet. It is filled from the leaderboard's
    // top_my before being compared.
    if (IsLeaderboard() && SaveManager.WorldHighScore == -1)
    {
      // eii ole viel≈Ñ haettu serverilt‰
      int serverScore = OctopusClient.Instance.Leaderboard.top_my;
      SaveManager.WorldHighScore = serverScore;
    }

    // The comparison is strict, so equalling the best score does not count as a new record.
    topScore = SaveManager.BestHighScore;
    highScore = score > topScore;

    // new high score pop up
    if (highScore)
    {
      // The record popup is only queued here; Update shows it once the end timer runs out. The new
      // score then becomes both the world and the local high score.
      m_ShowNewRecord = true;
      popUpManager.NewRecord.SetStats(topScore, score);
      while (popUpManager.IsOpening(EPopupType.NewRecord))
        yield return new WaitForFixedUpdate();
      SaveManager.WorldHighScore = score;
      SaveManager.LocalHighScore = score;
    }
    // level up pop up
    if (SaveManager.CheckNextLevel(xpGain))
    {
      m_ShowLevelUp = true;
      popUpManager.LevelUp.SetStats(!highScore);
      while (popUpManager.IsOpening(EPopupType.LevelUp))
        yield return new WaitForFixedUpdate();
    }
    SaveManager.SavePlayerStats();
    UnityEngine.PlayerPrefs.Save();
    // game over pop up
    yield return StartCoroutine(popUpManager.GameOver.SetStats(score, distance, xpGain, orbs, cubes));
    yield return new WaitForFixedUpdate();
    // A shorter wait is used once the resurrect limit is reached. Otherwise Tuner.GameOverWaitTime
    // sets the pause before the first popup.
    if (playerManager.ResurrectCount >= Tuner.AllowedResurrectCount)
      m_GameEndTimer = 0.75f; // umpteenth play wont play gameOver music anymore
    else
      m_GameEndTimer = Tuner.GameOverWaitTime;

    // Game analytics

    GameAnalyticsCache.AddEvent("GameOver:" + PlayerManager.KilledBy);

    // Ends the current play record with the killer, last x position, distance and score.
    OctopusClient.Instance.CurrentPlayRecord.GameEndAndSend(
      PlayerManager.KilledBy,
      PlayerManager.LastPlayerPosition.x,
      Level.TraveledDistance,
      score
      );

    // Raises the cached leaderboard bests for score and distance locally so the menus can show
    // them without a new fetch.
    if (IsLeaderboard())
    {

      if (score > OctopusClient.Instance.Leaderboard.top_my)
      {
        OctopusClient.Instance.Leaderboard.top_my = score;
      }

      if (Level.TraveledDistance > OctopusClient.Instance.Leaderboard.top_mydistance)
      {
        OctopusClient.Instance.Leaderboard.top_mydistance = Level.TraveledDistance;
      }
    }

    // Clearing the setting flag lets Update start showing the queued popups, with the game-over
    // popup last.
    m_GameOverSetting = false;
    m_ShowGameOver = true;
  }

  /// <summary>
  /// True only when the OctopusClient instance exists, is connected and holds leaderboard data.
  /// When Tuner.OutputGame is set, it logs which check failed.
  /// </summary>
  bool IsLeaderboard()
  {
    if (OctopusClient.Instance == null)
    {
      if (Tuner.OutputGame)
      {
        Debug.Log("Main menu: OctopusClient not started!");
      }
      return false;
    }

    if (!OctopusClient.Instance.Connected)
    {
      if (Tuner.OutputGame)
      {
        Debug.Log("Main menu: Not connected to server!");
      }
      return false;
    }

    if (OctopusClient.Instance.Leaderboard == null)
    {
      if (Tuner.OutputGame)
      {
        Debug.Log("Main menu: No Leaderboard data!");
      }
      return false;
    }

    return true;
  }

  #region Cheats
  /// <summary>
  /// Both cheats do nothing while no player object exists.
  /// </summary>
  public void CheatBoostOn()
  {
    if (playerManager.Player)
      m_Level.SetCheatBoost();
  }

  public void CheatBoostOff()
  {
    if (playerManager.Player)
      m_Level.SetNormalSpeed();
  }
  #endregion

  #region Transitions
  /// <summary>
  /// The exiting and fading flags are set right away, so Update stops re-opening the game-over
  /// popup during the transition.
  /// </summary>
  public void GoToMainMenu()
  {
    s_Exiting = true;
    s_FadingOut = true;
    if (soundManager.IsPlayingMusicMain)
      soundManager.SetFadeOutMain(EMusicFadeTime.Fast);

    StartCoroutine(GoToMainMenuTransition());
  }

  /// <summary>
  /// The tutorial path skips hiding the game-over popup and fading the music. Both paths then run
  /// RestartTransition.
  /// </summary>
  public void Restart()
  {
    if (SaveManager.IsTutorial())
    {
      s_FadingOut = true;
      StartCoroutine(RestartTransition());
    }
    else
    {
      popUpManager.Hide(EPopupType.GameOver);
      if (soundManager.IsPlayingMusicMain)
        soundManager.SetFadeOutMain(EMusicFadeTime.Fast);
      s_FadingOut = true;
      StartCoroutine(RestartTransition());
    }
  }
  #endregion

  #region Menu Popups
  /// <summary>
  /// Reopens the game-over popup behind the no-lives popup as that popup closes.
  /// </summary>
  public void CloseNoLivesPopUp()
  {
    ShowGameOverPopUp(true);
    popUpManager.Hide(EPopupType.NoLives);
  }

  /// <summary>
  /// Goes back to the game-over popup only when the run has already ended.
  /// </summary>
  public void CloseFeedbackPopUp()
  {
    if (m_GameOver)
      ShowGameOverPopUp(true);
    popUpManager.Hide(EPopupType.Feedback);
  }

  private void ShowGameOverPopUp(bool enable)
  {
    if (enable)
      StartCoroutine(popUpManager.Show(EPopupType.GameOver));
    else
      popUpManager.Hide(EPopupType.GameOver);
  }

  /// <summary>
  /// Starts a very fast fade only on tracks that are playing and not already fading out.
  /// </summary>
  private void FadeOutMusic()
  {
    if (soundManager.IsPlayingMusicMain && !soundManager.IsFadingOutMusicMain())
      soundManager.SetFadeOutMain(EMusicFadeTime.VeryFast);
    if (soundManager.IsPlayingMusicSecondary && !soundManager.IsFadingOutMusicSecondary())
      soundManager.SetFadeOutSecondary(EMusicFadeTime.VeryFast);
  }

  /// <summary>
  /// The feedback popup takes the place of the game-over popup; CloseFeedbackPopUp brings it back.
  /// </summary>
  private void OnFeedback()
  {
    StartCoroutine(popUpManager.Show(EPopupType.Feedback));
    if (popUpManager.Visible(EPopupType.GameOver))
      popUpManager.Hide(EPopupType.GameOver);
  }
  #endregion

  #region Pause
  /// <summary>
  /// Ignored once the player is killed. Bullets are frozen and audio paused before the popup opens,
  /// and the screen may sleep again while paused.
  /// </summary>
  public void OnPauseEnabled()
  {
    if (playerManager.PlayerKilled)
      return;
    playerManager.Player.FreezeBullets();
    enemyManager.FreezeBullets();
    playerManager.ShowHud(false, false);
    soundManager.PauseMusic();
    soundManager.PauseAudio();
    m_Paused = true;
    StartCoroutine(popUpManager.Show(EPopupType.Pause));
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
  }

  /// <summary>
  /// The pause flag is cleared later by ContinueTransition, once the unpause mechanic reaches
  /// Continue.
  /// </summary>
  public void OnPauseDisabled()
  {
    popUpManager.Hide(EPopupType.Pause);
    StartCoroutine(ContinueTransition());
  }

  /// <summary>
  /// In a tutorial segment the game leaves at once. Otherwise the confirmation opens, and Update
  /// hides any remaining pause popup.
  /// </summary>
  public void OnExitConfirmation()
  {
    popUpManager.Hide(EPopupType.Pause);
    if (s_TutorialSegment)
      GoToMainMenu();
    else
      StartCoroutine(popUpManager.Show(EPopupType.ExitConfirmation));
  }

  /// <summary>
  /// Does the same end-of-run bookkeeping as UpdatePendingGameOver without any popups. It also adds
  /// the collected currencies and reports the killer as "none" before leaving for the menus.
  /// </summary>
  private void ExitConfirmationYes()
  {
    if (popUpManager.Visible(EPopupType.ExitConfirmation))
      popUpManager.Hide(EPopupType.ExitConfirmation);

    // calculate high score
    ScoreManager.CalculateFinalScore();
    int score = ScoreManager.FinalScore;
    score = ExperienceData.GetMultipliedScore(score);
    float xpIncrease = score / 100f;
    int xpGain = (int)Math.Round(xpIncrease, 0, MidpointRounding.AwayFromZero);

    
    if (IsLeaderboard() && SaveManager.WorldHighScore == -1)
    {
      // eii ole viel≈Ñ haettu serverilt‰
      int serverScore = OctopusClient.Instance.Leaderboard.top_my;
      SaveManager.WorldHighScore = serverScore;
    }

    int topScore = SaveManager.BestHighScore;
    if (score > topScore)
    {
      SaveManager.WorldHighScore = score;
      SaveManager.LocalHighScore = score;
    }
    

    // level up check
    SaveManager.CheckNextLevel(xpGain);
    // add currencies
    AddCollectedToInventory();

    // Game analytics
    OctopusClient.Instance.CurrentPlayRecord.GameEndAndSend(
      "none",
      PlayerManager.LastPlayerPosition.x,
      Level.TraveledDistance,
      score
    );

    if (IsLeaderboard())
    {
      if (score > OctopusClient.Instance.Leaderboard.top_my)
      {
        OctopusClient.Instance.Leaderboard.top_my = score;
      }

      if (Level.TraveledDistance > OctopusClient.Instance.Leaderboard.top_mydistance)
      {
        OctopusClient.Instance.Leaderboard.top_mydistance = Level.TraveledDistance;
      }
    }

    GoToMainMenu();
  }

  /// <summary>
  /// Reopens whichever popup the confirmation replaced: the pause popup if paused, otherwise the
  /// game-over popup after a game over.
  /// </summary>
  private void ExitConfirmationNo()
  {
    if (m_Paused)
      StartCoroutine(popUpManager.Show(EPopupType.Pause));
    else if (m_GameOver)
      ShowGameOverPopUp(true);
    popUpManager.Hide(EPopupType.ExitConfirmation);
  }

  /// <summary>
  /// On mobile, going to the background restores system sleep and pauses the game if the HUD is
  /// visible and no loading screen or intro is up. Coming back keeps the screen awake.
  /// </summary>
  void OnApplicationPause(bool pause)
  {
    if (GameSettings.MobileDevice)
    {
      if (pause)
      {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        if (!LoadingScreen.Active && !Intro && playerManager.HudVisible)
          OnPauseEnabled();
      }
      else
      {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
      }
    }
  }
  #endregion

  #region Enumerators
  /// <summary>
  /// Pools are initialized before Init and before any manager that spawns from them. Analytics
  /// sending stays paused until GoToMainMenuTransition resumes it.
  /// </summary>
  private IEnumerator FadeToGame()
  {
    m_WaitingStripes = true;
    GA_Queue.PauseQueue();
    orbManager.CreateFormations();
    // Prepare prefabs
    prefabBackgroundObjects.Initialize();
    prefabStructures.Initialize();
    prefabTunnelPieces.Initialize();
    prefabCars.Initialize();
    prefabCopters.Initialize();
    prefabChasers.Initialize();
    prefabInterceptors.Initialize();
    prefabTrains.Initialize();
    prefabPillars.Initialize();
    prefabKaiku.Initialize();
    prefabPickups.Initialize();
    prefabParticles.Initialize();
    prefabTouchEffects.Initialize();
    prefabShips.Initialize();
    prefabWeapons.Initialize();
    Init();
    PocketData.Instance.ResetAreaPockets();
    // Setup the level
    tunnelSegments.Activate();
    inGameBackground.Activate();
    backgroundEffect.Active = false;
    // The player and missions must be ready before the HUD and player are activated.
    while (!playerManager.ReadyToActivate || !missionManager.Initialized)
      yield return new WaitForFixedUpdate();
    hudDistances.Activate();
    playerManager.Activate();
    // In promo mode the HUD, input, scoring, missions, enemies and the stripe wait are all
    // skipped.
    if (!Tuner.PromoMode)
    {
      fireworks.Init();
      hudScore.Activate();
      hudOrbs.Activate();
      touchControlScript.Activate();
      scoreManager.Activate();
      shakeManager.Activate();
      MissionData.Instance.Reset();
      missionManager.Activate();
      bombManager.Activate();
      enemyManager.Activate();
      collisionManager.Init();
      finalOrbsCounter.Init();
      unPauseMechanic.Reset();
      Tutorial.Active = false;
      // Each pass assumes ready, drops back to waiting at the first uninitialized stripe, and then
      // also requires the mission stripes. For example, with three stripes where the second is not
      // ready, the loop waits another fixed update.
      while (m_WaitingStripes)
      {
        m_WaitingStripes = false;
        for (int i = 0; i < allStripes.Length; ++i)
        {
          if (!allStripes[i].Initialized)
          {
            m_WaitingStripes = true;
            break;
          }
        }
        if (!m_WaitingStripes)
          m_WaitingStripes = !missionManager.StripesReady();
        yield return new WaitForFixedUpdate();
      }
    }
    // A restart reuses this component, so end-of-run state from the previous run is cleared before
    // play resumes.
    m_ShowNewRecord = false;
    m_ShowLevelUp = false;
    m_ShowGameOver = false;
    m_GameOverPending = false;
    m_GameOverSetting = false;
    m_GameOver = false;
    m_Paused = false;
    m_HideConfirmation = false;
    // stupid hack - wait for loading screen to be loaded before starting the actual game
    if (LoadingScreen.IsProgressShown())
    {
      while (!LoadingScreen.SceneLoaded)
        yield return new WaitForFixedUpdate();
      yield return new WaitForSeconds(0.25f);
    }
    MenuHub.Instance = null;
    // clear memory & start the game
    MusicBeatData.BeatType = EBeatType.InGame;
    // Memory is freed while the screen is still covered, before the fade reveals the level.
    System.GC.Collect();
    yield return new WaitForFixedUpdate();
    Resources.UnloadUnusedAssets();
    yield return new WaitForSeconds(0.3f);
    // Cameras are enabled and buttons unblocked only after the fade and after the loading screen
    // is disabled. The transition flags are cleared last, so Update starts its logic only once the
    // level is active.
    BlackScreenFader1.SceneLoadFadeDuration();
    yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out));
    yield return new WaitForFixedUpdate();
    LoadingScreen.Instance.Disable();
    EnableCameras();
    sharedAssets.BlockButtons(false);
    m_Level.Activate();
    s_FadingOut = false;
    s_Exiting = false;
    s_Entering = false;
    // Debug only: records how long loading took.
    if (Tuner.DebugInGameLoading)
    {
      yield return new WaitForFixedUpdate();
      InGameLoadingWriter.Instance.EndTime = System.DateTime.UtcNow;
      InGameLoadingWriter.Instance.PrepareToWrite();
      InGameLoadingWriter.Instance.Write(InGameLoadingWriter.Instance.LoadingTime.ToString());
      InGameLoadingWriter.Instance.Close();
    }
  }

  /// <summary>
  /// Polls each fixed update until the pause popup is hidden and the unpause mechanic reports
  /// Continue, then undoes what OnPauseEnabled froze and paused.
  /// </summary>
  private IEnumerator ContinueTransition()
  {
    bool looping = true;
    unPauseMechanic.Activate(EMusicFadeTime.Normal);
    while (looping)
    {
      if (popUpManager.Hidden(EPopupType.Pause) && unPauseMechanic.State == UnPauseMechanic.EState.Continue)
      {
        unPauseMechanic.Disable();
        playerManager.Player.UnfreezeBullets();
        enemyManager.UnfreezeBullets();
        playerManager.ShowHud(true, false);
        MissionManager.ReactivateMission(false);
        soundManager.ResumeAudio();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        m_Paused = false;
        looping = false;
      }
      yield return new WaitForFixedUpdate();
    }
  }

  /// <summary>
  /// Fades to black, covers the screen with the second fader and disables the cameras. Outside the
  /// tutorial it costs a life, then shows the loading screen without switching scenes.
  /// </summary>
  private IEnumerator RestartTransition()
  {
    m_WaitingStripes = true;
    FloaterCache.Instance.HideAll();
    sharedAssets.BlockButtons(true, true);
    yield return new WaitForFixedUpdate();
    BlackScreenFader1.FastFadeDuration();
    yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out));
    yield return new WaitForFixedUpdate();
    BlackScreenFader2.SetFadeDuration(0.01f);
    yield return StartCoroutine(BlackScreenFader2.Fade(EFade.In, false));
    yield return new WaitForFixedUpdate();
    s_Exiting = true;
    soundManager.PauseAudio();
    DisableCameras();
    fireworks.Stop();
    if(!SaveManager.IsTutorial())
      SaveManager.LoseLife();
    LoadingScreen.Instance.Enable();
    while (!LoadingScreen.Instance.IsReady())
      yield return new WaitForFixedUpdate();
    LoadingScreen.ShowProgress(true);
    LoadingScreen.Instance.Show(false);
    yield return new WaitForFixedUpdate();
    BlackScreenFader1.FastFadeDuration();
    yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In));
    yield return new WaitForFixedUpdate();
    GameAnalyticsCache.SendEvents();
    // Returns level objects to their pools instead of destroying them, because StartGame reuses
    // the same level and pools.
    collisionManager.Clear();
    shakeManager.Clear();
    hudDistances.Clear(false);
    m_Level.DisableHazards();
    particleManager.RemoveTrails();
    sceneCameraScript.Reset();
    inGameBackground.ReturnAll();
    tunnelSegments.ReturnAll();
    structureManager.ReturnAll();
    enemyManager.ReturnAll();
    orbManager.ReturnAll();
    pickupManager.ReturnAll();
    StartGame();
  }

  /// <summary>
  /// Same blackout sequence as a restart. It then tears down scene-owned resources and loads the
  /// "Menus" scene through the loading screen, which is given this scene's loader.
  /// </summary>
  private IEnumerator GoToMainMenuTransition()
  {
    FloaterCache.Instance.HideAll();
    sharedAssets.BlockButtons(true, true);
    yield return new WaitForFixedUpdate();
    FadeOutMusic();
    BlackScreenFader1.SceneLoadFadeDuration();
    yield return StartCoroutine(BlackScreenFader1.Fade(EFade.Out));
    yield return new WaitForFixedUpdate();
    BlackScreenFader2.SetFadeDuration(0.01f);
    yield return StartCoroutine(BlackScreenFader2.Fade(EFade.In, false));
    yield return new WaitForFixedUpdate();
    s_Exiting = true;
    Screen.sleepTimeout = SleepTimeout.SystemSetting;
    FadeOutMusic();
    soundManager.PauseAudio();
    speedManager.Reset();
    DisableCameras();
    LoadingScreen.Instance.Enable();
    while (!LoadingScreen.Instance.IsReady())
      yield return new WaitForFixedUpdate();
    LoadingScreen.SceneLoader = sceneLoader;
    LoadingScreen.ShowProgress(true);
    LoadingScreen.Instance.Show();
    yield return new WaitForFixedUpdate();
    BlackScreenFader1.SceneLoadFadeDuration(); // For those items that could not leave yet
    yield return StartCoroutine(BlackScreenFader1.Fade(EFade.In));
    yield return new WaitForFixedUpdate();
    // Destroys the skybox copy made in Start and clears the render setting that pointed at it.
    UnityEngine.Object.DestroyImmediate(m_SkyBoxMaterial, false);
    RenderSettings.skybox = null;

    hudCounterTextPrefab = null;
    stripeCounterTextPrefab = null;

    LoadingScreen.DestroySceneItems();

    Tuner.EnableKaikuEasterEgg = false;

    // Pools and managers are cleared only after the screen is fully covered.
    Clear();
    GameAnalyticsCache.SendEvents();
    // Resumes the analytics queue paused at the start of FadeToGame.
    GA_Queue.ResumeQueue();
    ColorData.Instance.ResetMenuColors();
    LoadingScreen.Instance.StartLoading("Menus");
  }
  #endregion
}
