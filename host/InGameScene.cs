using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The "InGame" scene (and "PromoInGame", the same scene in promo mode): Game with its managers, prefab pools, HUD, popups and
// cameras, under the names GameObject.Find looks for. Lists, prefabs and shared objects are wired here; Fill() blanks the rest.
public static partial class Scenes
{
  // Popups of a run, by type (two shops: one may open over the other, as in the menus).
  static readonly (EPopupType type, Type script)[] InGamePopups =
  {
    (EPopupType.Pause, typeof(PausePopUp)), (EPopupType.Resurrect, typeof(ResurrectPopUp)),
    (EPopupType.GameOver, typeof(GameOverPopUp)), (EPopupType.NewRecord, typeof(NewRecordPopUp)),
    (EPopupType.NewRecordPost, typeof(NewRecordPostPopUp)), (EPopupType.LevelUp, typeof(LevelupPopUp)),
    (EPopupType.LevelWarp, typeof(LevelWarpPopUp)), (EPopupType.ExitConfirmation, typeof(ExitConfirmationPopUp)),
    (EPopupType.NoLives, typeof(NoLivesPopUp)), (EPopupType.Feedback, typeof(FeedbackPopUp)),
    (EPopupType.Info, typeof(InfoPopUp)), (EPopupType.Shop, typeof(ShopPopUp)), (EPopupType.Shop, typeof(ShopPopUp)),
    (EPopupType.BuyPremium, typeof(BuyPremiumPopUp)), (EPopupType.FullLives, typeof(FullLivesPopUp)),
    (EPopupType.BuyConfirmation, typeof(BuyConfirmationPopUp)), (EPopupType.BuyConsumable, typeof(BuyConsumablePopUp)),
  };

  // The menus' own scripts are not in this scene: references to them stay empty.
  static readonly Type[] s_MenuOnly = { typeof(MenuHub), typeof(PlayerShips), typeof(ShipPerks), typeof(LockedShipPerks), typeof(CharacterManager), typeof(MenuTouchScript) };

  static readonly List<TextStripe> s_InGameStripes = new List<TextStripe>();

  static void BuildInGame(bool promo)
  {
    s_Shared.Clear();
    s_InGameStripes.Clear();
    // The promo scene holds no CollisionManager: nothing initialises or uses it there (Game calls its Init only outside promo).
    Type[] absent = promo ? s_MenuOnly.Concat(new[] { typeof(CollisionManager) }).ToArray() : s_MenuOnly;
    foreach (Type t in absent) s_NeverBlank.Add(t);
    PreparePerkLookups(InGamePopups.Select(p => p.script).ToArray());

    // Cameras: the HUD's, the scene's (with its script), the background's.
    // The HUD's camera counts in pixels (as tk2d's does): the screen's centre at 0, its top at half its height.
    Camera ortho = Root<Camera>("CameraOrtho");
    ortho.orthographic = true;
    ortho.orthographicSize = Screen.height / 2f;
    GameObject sceneCamera = Root("CameraScene", typeof(Camera), typeof(SceneCameraScript));
    Share(sceneCamera.GetComponent<SceneCameraScript>());
    Camera background = Root<Camera>("CameraBackground");
    Root<Light>("SceneLight");
    Root("SpaceDust", typeof(ParticleSystem), typeof(ParticleSystemRenderer));
    Root<MoveObject>("MoveObject");
    Root<CameraToCameraPan>("CameraToCameraPan");
    Root<MenuResponderKeys>("MenuResponderKeys"); // the back key: pause and the exit confirmation; during the intro it quits

    Game game = Root<Game>("Game");
    Set(game, "cameraOrtho", ortho);
    Set(game, "cameraScene", sceneCamera.GetComponent<Camera>());
    Set(game, "cameraBackground", background);
    Set(game, "sceneLoader", Child<SceneLoader>(game, "SceneLoader"));
    Set(game, "levelEndSpeedCurve", Keys(0f, 0f, 1f, 0f));
    Set(game, "levelWarpSpeedCurve", Keys(0f, 0f, 1f, 0f));
    Set(game, "normalDustSize", 1f);
    Set(game, "warpDustSize", 2f);
    Set(game, "warpDustSpeedMultiplier", 2f);
    Set(game, "overdriveDustSpeedMultiplier", 1.5f);

    // Shared scene objects: every field of their type points at them.
    Share(Root<SharedAssets>("SharedAssets"));
    SoundManager sound = Share(Root<SoundManager>("SoundManager"));
    Set(sound, "audioMenus", Text("Audio/AudioMenus.json"));
    Set(sound, "audioIngame", Text("Audio/AudioIngame.json"));
    Set(sound, "audioCredits", Text("Audio/AudioCredits.json"));
    foreach (Type manager in new[] { typeof(EnemyManager), typeof(OrbManager), typeof(PickupManager), typeof(PlayerManager),
      typeof(StructureManager), typeof(KaikuManager), typeof(LaneWarningManager), typeof(SideWarningManager), typeof(ParticleManager),
      typeof(ScoreManager), typeof(ShakeManager), typeof(SpeedManager), typeof(MissionManager), typeof(BombManager),
      typeof(CollisionManager), typeof(TunnelSegments), typeof(InGameBackground), typeof(IngameTouchScript), typeof(Tutorial),
      typeof(BoosterActivation), typeof(CameraShake), typeof(LineNova) }.Except(absent))
      s_Shared[manager] = Root(manager.Name, manager).GetComponent(manager);
    PopupManager popups = Share(Root<PopupManager>("PopUpManager"));
    Root<WorldOffset>("WorldOffset"); // after the tunnel, whose pieces it counts

    // Time-scale and pitch curves of the speed shifts (over the Tuner's times): a dip in the game's speed and back.
    SetAll(s_Shared[typeof(SpeedManager)],
      "playerExplosionCurve", Keys(0f, 1f, 0.3f, 0.3f, 1f, 1f), "boosterActivationCurve", Keys(0f, 1f, 0.5f, 0.3f, 1f, 1f),
      "riskyDodgeCurve", Keys(0f, 1f, 0.25f, 0.5f, 0.5f, 1f), "bigScoreKillCurve", Keys(0f, 1f, 0.25f, 0.5f, 0.5f, 1f),
      "shieldLevelMusicUpCurve", Keys(0f, 1f, 1f, 1.2f), "shieldLevelMusicDownCurve", Keys(0f, 1.2f, 1f, 1f),
      "tutorialSlowDownCurve", Keys(0f, 1f, 0.5f, 0.3f), "tutorialSpeedUpCurve", Keys(0f, 0.3f, 0.2f, 1f));

    Set(s_Shared[typeof(IngameTouchScript)], "layerPillarWeakpoint", (LayerMask)(1 << LayerUtils.LAYER_ID_PILLAR_WEAKPOINT));

    // The warnings and effects the managers copy.
    SetAll(s_Shared[typeof(LaneWarningManager)], "warningCount", 3, "laneWarningPrefab", Prefab("LaneWarning", typeof(WarningFader), typeof(tk2dSprite)),
      "backTrainWarningIconPrefab", Prefab("BackTrainWarningIcon", typeof(tk2dSprite)),
      "backTrainWarningScriptPrefab", PoolPrefab<BackTrainWarning>("BackTrainWarning", go => Set(go.GetComponent<BackTrainWarning>(), "waves", new[] { 1, 2, 3 })));
    SetAll(s_Shared[typeof(SideWarningManager)], "warningCount", 3, "fadeOutTime", 0.5f, "screenMargin", 20f,
      "sideWarningPrefab", Prefab("SideWarning", typeof(WarningFader), typeof(tk2dSprite)));
    SetAll(s_Shared[typeof(BombManager)], "prefabBombGlow", Effect("BombGlow"), "prefabBombBlast", Effect("BombBlast"));

    BuildInGamePools();
    BuildInGameHud(game);
    BuildShipConsumables(); // the boosters the game over popup offers
    BuildInGamePopups(popups, game);

    // The stripes Game waits for before the run starts (Fill hands it the managers and pools above).
    Set(game, "allStripes", s_InGameStripes.ToArray());

    foreach (GameObject root in s_Roots) { LinearCurves(root); Fill(root); }
    foreach (Type t in absent) s_NeverBlank.Remove(t);
    s_Shared.Clear();
  }

  // ---- prefab pools ----

  static void BuildInGamePools()
  {
    // A car on the middle path takes curve 1 of either side: it keeps to the middle lane.
    Pool<PrefabCars>("PrefabCars", "prefabs", Levels<Car>("Car", 6, go => SetAll(go.GetComponent<Car>(),
      "leftSideCurve1", Keys(0f, 0f, 1f, 0f), "rightSideCurve1", Keys(0f, 0f, 1f, 0f))));
    Pool<PrefabCopters>("PrefabCopters", "prefabs", Levels<Copter>("Copter", 6));
    Pool<PrefabChasers>("PrefabChasers", "prefabs", Levels<Chaser>("Chaser", 6));
    Pool<PrefabInterceptors>("PrefabInterceptors", "prefabs", Levels<Interceptor>("Interceptor", 6, go =>
    {
      go.AddComponent<Animation>(); // its clips: fly, open, charge
      Child(go, "Afterburn", typeof(ParticleSystem));
      Child(go, "charge", typeof(ParticleSystem));
      Child(go, "projectile", typeof(MeshRenderer));
    }));
    PrefabTrains trains = Pool<PrefabTrains>("PrefabTrains", "prefabFrontEngine", Trains("TrainFrontEngine", ETrainPart.Engine));
    SetAll(trains, "prefabFrontCargo", Trains("TrainFrontCargo", ETrainPart.OtherCargo),
      "prefabBackEngine", Trains("TrainBackEngine", ETrainPart.Engine), "prefabBackCargo", Trains("TrainBackCargo", ETrainPart.OtherCargo));

    PrefabPillars pillars = Share(Root<PrefabPillars>("PrefabPillars"));
    foreach (string side in new[] { "Center", "Left", "Right" })
    {
      Set(pillars, "pillar" + side + "Prefab", Obstacle<Pillar>("Pillar" + side, 1, go => SetAll(go.GetComponent<Pillar>(),
        "weakpointPart", Weakpoint(go), "extraPart", Part(go, "Extra"),
        "topAndLeftPart", Part(go, "TopAndLeft", typeof(PillarPiece)).GetComponent<PillarPiece>(),
        "bottomAndRightPart", Part(go, "BottomAndRight", typeof(PillarPiece)).GetComponent<PillarPiece>())));
      Set(pillars, "roadblock" + side + "Prefab", Obstacle<Roadblock>("Roadblock" + side, 1, go => SetAll(go.GetComponent<Roadblock>(),
        "roadBlockType", Enum.Parse(typeof(ERoadBlockType), side),
        "leftPart", Part(go, "Left"), "rightPart", Part(go, "Right"), "extraPart", Part(go, "Extra"))));
    }

    PrefabKaiku kaiku = Share(Root<PrefabKaiku>("PrefabKaiku"));
    Set(kaiku, "queenPrefab", PoolPrefab<KaikuQueen>("KaikuQueen", null, typeof(BoxCollider), typeof(Animation)));
    Set(kaiku, "goosePrefab", PoolPrefab<KaikuQueen>("KaikuGoose", null, typeof(BoxCollider), typeof(Animation)));

    // The player's ships, one per hull: the ship's model (nudged) and the multiplier star.
    PrefabShips ships = Share(Root<PrefabShips>("PrefabShips"));
    var lookups = new ShipLookup[10];
    for (int i = 0; i < 10; i++)
    {
      lookups[i] = Child<ShipLookup>(ships, "Ship" + (EShipHull)i);
      GameObject ship = PoolPrefab<PlayerScript>("PlayerShip" + (EShipHull)i, go =>
      {
        go.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 4f);
        Child(go, "ShipObject", typeof(NudgeObject));
        Child(go, "MultiStar", typeof(AutoRotation));
      }, typeof(BoxCollider));
      SetAll(lookups[i], "shipType", (EShipHull)i, "shipObject", ship);
    }
    Set(ships, "shipLookups", lookups);

    // The weapons by level: the drones at the ship's sides (laser or plasma) and the top drone.
    PrefabWeapons weapons = Share(Root<PrefabWeapons>("PrefabWeapons"));
    SetAll(weapons, "laserPrefab", Enumerable.Range(1, 10).Select(i => Weapon<WeaponBeam>("WeaponLaser" + i)).ToArray(),
      "plasmaPrefab", Enumerable.Range(1, 10).Select(i => Weapon<WeaponPlasma>("WeaponPlasma" + i)).ToArray(),
      "topDronePrefab", Enumerable.Range(1, 10).Select(i => Weapon<WeaponTopDrone>("WeaponTopDrone" + i)).ToArray());

    PrefabPickups pickups = Share(Root<PrefabPickups>("PrefabPickups"));
    SetAll(pickups, "pickupPoolCount", 3, "cratePoolCount", 3,
      "levelEndRewardPrefab", Obstacle<LevelEndReward>("LevelEndReward", 1),
      "orbBluePrefab", Orb("OrbBlue", EOrbColor.Blue), "orbGreenPrefab", Orb("OrbGreen", EOrbColor.Green),
      "orbRedPrefab", Orb("OrbRed", EOrbColor.Red), "copterThiefPrefab", Obstacle<CopterThief>("CopterThief", 1));
    foreach (EConsumableType type in new[] { EConsumableType.Bomb, EConsumableType.Boost, EConsumableType.Drone,
      EConsumableType.Magnet, EConsumableType.Multiplier, EConsumableType.Shield })
      Set(pickups, type.ToString().ToLowerInvariant() + "Prefab",
        Obstacle<Pickup>("Pickup" + type, 1, go => Set(go.GetComponent<Pickup>(), "consumableType", type)));
    ECrateType[] crateTypes = { ECrateType.Orb, ECrateType.Cube };
    SetAll(pickups, "crateTypes", crateTypes, "cratePrefabs",
      crateTypes.Select(t => Obstacle<Crate>("Crate" + t, 1, go => Set(go.GetComponent<Crate>(), "crateType", t))).ToArray());

    BuildTunnelPools();

    PrefabParticles particles = Share(Root<PrefabParticles>("PrefabParticles"));
    SetAll(particles, "orbCollectPoolCount", 5, "consumableCollectPoolCount", 2,
      "orbCollectPrefab", Effect("EffectCollectOrb"), "consumableCollectPrefab", Effect("EffectCollectPickup", "particle1"));

    PrefabTouchEffects touch = Share(Root<PrefabTouchEffects>("PrefabTouchEffects"));
    SetAll(touch, "swipeEffectCount", 2, "trailEffectCount", 2,
      "swipeEffectPrefab", Effect("EffectTouchSwipe"), "trailEffectPrefab", Effect("EffectTouchTrail"));

    // The particle effects ParticleManager copies.
    ParticleManager effects = (ParticleManager)s_Shared[typeof(ParticleManager)];
    SetAll(effects, "trailPrefab", Prefab("EnemyTrail", typeof(TrailRenderer)), "warpStopPrefab", Effect("WarpStop"));
    foreach (string weapon in new[] { "beam", "plasma" })
      foreach (string color in new[] { "Yellow", "Green", "Blue", "Red" })
        Set(effects, weapon + color + "Explosion", Effect(weapon + color + "Explosion", "Particles"));
  }

  // The tunnel pieces, structures and background objects (InGame and Credits), and how far apart TunnelSegments places them.
  static void BuildTunnelPools()
  {
    PrefabTunnelPieces tunnel = Share(Root<PrefabTunnelPieces>("TunnelPieces"));
    SetAll(tunnel, "floorPoolCount", 4, "wallPoolCount", 4, "asteroidWallCount", 2,
      "floorPrefab", new[] { Piece("TunnelFloor", ETunnelPieceType.Floor, ETunnelPieceName.FloorTrain1) },
      "wallPrefab", new[] { Piece("TunnelWall", ETunnelPieceType.Wall, ETunnelPieceName.FloorTrain1) },
      "asteroidWallPrefab", Piece("TunnelAsteroidField", ETunnelPieceType.PathMarker, ETunnelPieceName.FloowConnector));
    // How far apart the pieces come, by piece name.
    SetAll(s_Shared[typeof(TunnelSegments)], "distanceBetweenTunnelAndPathMarker", 50f, "distanceBetweenPathMarkerAndTunnel", 50f,
      "pieceDistanceNames", new[] { ETunnelPieceName.FloorTrain1, ETunnelPieceName.FloowConnector },
      "pieceDistanceMin", new[] { 100f, 100f }, "pieceDistanceMax", new[] { 200f, 200f },
      "piecePosMinX", new[] { 0f, 0f }, "piecePosMinY", new[] { 0f, 0f });

    PrefabStructures structures = Share(Root<PrefabStructures>("Structures"));
    SetAll(structures, "poolCount", 2,
      "structurePrefabs", new[] { Structure("StructureCenter", EStructureType.CenterStructure) },
      "leftStructurePrefabs", new[] { Structure("StructureLeft", EStructureType.LeftSideStructure) },
      "rightStructurePrefabs", new[] { Structure("StructureRight", EStructureType.RightSideStructure) });

    PrefabBackgroundObjects backgroundObjects = Share(Root<PrefabBackgroundObjects>("BackgroundObjects"));
    SetAll(backgroundObjects, "asteroidCount", 2, "crystalCount", 2,
      "asteroidPrefabs", Enumerable.Range(1, 3).Select(i => BackgroundPrefab("BigAsteroid" + i, EBackgroundObjectType.Asteroid)).ToArray(),
      // GetObject indexes this list by EBackgroundObject (Datablock1 = 3): the first three places stay empty.
      "crystalPrefabs", new GameObject[3].Concat(Enumerable.Range(1, 3).Select(i => BackgroundPrefab("Datablock" + i, EBackgroundObjectType.Crystal))).ToArray());
  }

  static T Pool<T>(string name, string field, GameObject[] prefabs) where T : PrefabsCoreScript
  {
    T pool = Share(Root<T>(name));
    Set(pool, field, prefabs);
    return pool;
  }

  // A prefab carrying the script (and the others given), wired by hand, then its other references blank and its curves linear.
  static GameObject PoolPrefab<T>(string name, Action<GameObject> wire = null, params Type[] more) where T : Component
  {
    GameObject go = Prefab(name, new[] { typeof(T) }.Concat(more).ToArray());
    wire?.Invoke(go);
    LinearCurves(go);
    Fill(go);
    return go;
  }

  // A one-shot particle effect prefab (with particle children of those names): it plays for a second.
  static GameObject Effect(string name, params string[] children)
  {
    GameObject go = Prefab(name, typeof(ParticleSystem));
    foreach (string child in children) Child(go, child, typeof(ParticleSystem));
    foreach (ParticleSystem p in go.GetComponentsInChildren<ParticleSystem>(true)) { p.loop = false; p.duration = 1f; }
    return go;
  }

  // An obstacle prefab: tagged "obstacle" (PlayerScript looks for them), with a collider to be hit and shot and a renderer.
  static GameObject Obstacle<T>(string name, int level, Action<GameObject> wire = null) where T : ObstacleScript
  {
    return PoolPrefab<T>(name, go =>
    {
      go.tag = "obstacle";
      go.GetComponent<BoxCollider>().size = new Vector3(5f, 5f, 5f);
      SetAll(go.GetComponent<T>(), "m_Type", s_ObstacleTypes[typeof(T)], "level", level, "normalScale", Vector3.one, "scaleFadeTime", 0.2f);
      wire?.Invoke(go);
    }, typeof(BoxCollider), typeof(MeshRenderer));
  }

  static readonly Dictionary<Type, EObstacleType> s_ObstacleTypes = new Dictionary<Type, EObstacleType>
  {
    { typeof(Car), EObstacleType.Car }, { typeof(Copter), EObstacleType.Copter }, { typeof(Train), EObstacleType.Train },
    { typeof(Interceptor), EObstacleType.Interceptor }, { typeof(Chaser), EObstacleType.Chaser }, { typeof(Pillar), EObstacleType.Pillar },
    { typeof(Roadblock), EObstacleType.RoadBlock }, { typeof(Orb), EObstacleType.Orb }, { typeof(Pickup), EObstacleType.Pickup },
    { typeof(LevelEndReward), EObstacleType.LevelReward }, { typeof(Crate), EObstacleType.Crate }, { typeof(CopterThief), EObstacleType.CopterThief },
  };

  // A part of a gate (pillar or roadblock) with its own collider.
  static GameObject Part(GameObject gate, string name, params Type[] more)
  {
    GameObject part = Child(gate, name, new[] { typeof(BoxCollider), typeof(MeshRenderer) }.Concat(more).ToArray());
    part.GetComponent<BoxCollider>().size = new Vector3(5f, 5f, 5f);
    return part;
  }

  // A gate's weak point: on its own layer, which a swipe's rays look for (IngameTouchScript.layerPillarWeakpoint).
  static GameObject Weakpoint(GameObject pillar)
  {
    GameObject part = Part(pillar, "Weakpoint");
    part.layer = LayerUtils.LAYER_ID_PILLAR_WEAKPOINT;
    return part;
  }

  static GameObject[] Levels<T>(string name, int count, Action<GameObject> wire = null) where T : ObstacleScript
  {
    return Enumerable.Range(1, count).Select(level => Obstacle<T>(name + level, level, wire)).ToArray();
  }

  static GameObject[] Trains(string name, ETrainPart part)
  {
    return Levels<Train>(name, 6, go => SetAll(go.GetComponent<Train>(), "trainPart", part, "engineToCargoMargin", 12f,
      "cargoToCargoMargin", 10f, "lineItemMargin", 10f, "descendTime", 1f, "descendStartTimeReverse", 1f, "posMarginY", 0f));
  }

  static GameObject Orb(string name, EOrbColor color)
  {
    return Obstacle<Orb>(name, 1, go =>
    {
      SetAll(go.GetComponent<Orb>(), "orbColor", color, "lineItemMargin", 10f);
      Child(go, "NormalShine", typeof(ParticleSystem));
      Child(go, "MultiplierShine", typeof(ParticleSystem));
    });
  }

  // A weapon drone: its model (nudged), and the effects and bullets it copies.
  static GameObject Weapon<T>(string name) where T : WeaponScript
  {
    return PoolPrefab<T>(name, go =>
    {
      GameObject model = Child(go, "WeaponObject", typeof(NudgeObject));
      if (typeof(T) == typeof(WeaponBeam)) model.AddComponent<LaserBeam>();
      SetAll(go.GetComponent<T>(), "chargeEffectPrefab", Effect(name + "Charge"), "flarePrefab", Effect(name + "Flare"),
        "bulletPrefab", PoolPrefab<PlayerBullet>(name + "Bullet", null, typeof(BoxCollider), typeof(Rigidbody)));
    }, typeof(BoxCollider));
  }

  // A tunnel piece: its parts carry the renderers that take the tunnel's material.
  static GameObject Piece(string name, ETunnelPieceType type, ETunnelPieceName pieceName)
  {
    return PoolPrefab<WorldBuildTunnelPiece>(name, go => SetAll(go.GetComponent<WorldBuildTunnelPiece>(),
      "pieceType", type, "pieceName", pieceName, "worldBuildMoveTime", 1f, "pieces", new[] { Child(go, "Part", typeof(MeshRenderer)) }));
  }

  static GameObject BackgroundPrefab(string name, EBackgroundObjectType type)
  {
    return PoolPrefab<BackgroundObject>(name, go => Set(go.GetComponent<BackgroundObject>(), "m_Type", type), typeof(MeshRenderer));
  }

  static GameObject Structure(string name, EStructureType type)
  {
    return PoolPrefab<StructureScript>(name, go => SetAll(go.GetComponent<StructureScript>(), "m_PieceType", type,
      "riseTime", 1f, "riseStartY", -50f, "sidePosX", 60f), typeof(MeshRenderer));
  }

  // ---- HUD ----

  static void BuildInGameHud(Game game)
  {
    GameObject stripes = Root("TextStripes");
    // The level title Level copies thirty times (found by name, so it stays in the scene).
    Stripe(stripes, "StripePrefabLevelTitle", "TID_STAGE_LEVEL", ETextStripePosition.Center, false);
    SetAll(game,
      "stripeCurrencyTop", InGameStripe(stripes, "StripeCurrencyTop", "TID_COLLECT", ETextStripePosition.ScreenTop1),
      "stripeCurrencyOrbs", InGameStripe(stripes, "StripeCurrencyOrbs", "TID_ORBS", ETextStripePosition.ScreenTop2, true),
      "stripeCurrencyCubes", InGameStripe(stripes, "StripeCurrencyCubes", "TID_CUBES", ETextStripePosition.ScreenTop3, true));

    var mission = (MissionManager)s_Shared[typeof(MissionManager)];
    SetAll(mission,
      "stripeMissionIncoming", InGameStripe(stripes, "StripeMissionIncoming", "New mission", ETextStripePosition.MissionStripe1),
      "stripeMissionCompleted", InGameStripe(stripes, "StripeMissionCompleted", "Mission completed!", ETextStripePosition.MissionStripe2),
      "stripeMissionFailed", InGameStripe(stripes, "StripeMissionFailed", "Mission failed", ETextStripePosition.MissionStripe3));

    var tutorial = (Tutorial)s_Shared[typeof(Tutorial)];
    SetAll(tutorial,
      "stripeTitle", InGameStripe(stripes, "StripeTutorialTitle", "TID_TUTORIAL", ETextStripePosition.Top),
      "stripeEnding", InGameStripe(stripes, "StripeTutorialEnding", "Tutorial completed!", ETextStripePosition.Center),
      "stripeOrbs", InGameStripe(stripes, "StripeTutorialOrbs", "Swipe to the orbs", ETextStripePosition.Center),
      "stripeCar", InGameStripe(stripes, "StripeTutorialCar", "Tap the car to shoot", ETextStripePosition.Center),
      "stripeTrain", InGameStripe(stripes, "StripeTutorialTrain", "Swipe away from the train", ETextStripePosition.Center),
      "stripeGate", InGameStripe(stripes, "StripeTutorialGate", "Swipe across the gate", ETextStripePosition.Center),
      "stripeCheering", Enumerable.Range(1, 4).Select(i => InGameStripe(stripes, "StripeCheer" + i, "TID_CHEER_" + i, ETextStripePosition.Center)).ToArray(),
      "orthoCamera", Get(game, "cameraOrtho"));

    GameObject hud = Root("Hud");
    // The orbs and boosters that fly to their counters.
    HudOrbAdder orbAdder = Child<HudOrbAdder>(hud, "HudOrbAdder");
    SetAll(orbAdder, "poolCount", 5, "spritePrefab", Prefab("OrbAdderSprite", typeof(tk2dSprite), typeof(SpriteTransition)));
    HudConsumableAdder consumableAdder = Child<HudConsumableAdder>(hud, "HudConsumableAdder");
    SetAll(consumableAdder, "poolCount", 2, "spritePrefabs", Enumerable.Range(0, 6)
      .Select(i => Prefab("ConsumableAdder" + (EConsumableType)i, typeof(tk2dSprite), typeof(SpriteTransition))).ToArray());
    SetAll(game, "hudOrbAdder", orbAdder, "hudConsumableAdder", consumableAdder);
    // The countdown after a pause: 3, 2, 1, go, each scaling in.
    UnPauseMechanic unPause = Child<UnPauseMechanic>(hud, "UnPauseMechanic");
    GameObject[] countdown = Numbered("TextCountDown", 4).Select(n => Child(unPause.gameObject, n, typeof(tk2dTextMesh), typeof(SpriteScale))).ToArray();
    SetAll(unPause, "textCountDown", countdown.Select(c => c.GetComponent<tk2dTextMesh>()).ToArray(),
      "textScalers", countdown.Select(c => c.GetComponent<SpriteScale>()).ToArray());
    Set(game, "unPauseMechanic", unPause);
    Fireworks fireworks = Child<Fireworks>(hud, "Fireworks");
    SetAll(fireworks, "poolCount", 3, "prefabs", new[] { Effect("Firework1"), Effect("Firework2") }, "targetCamera", Get(game, "cameraScene"));
    Set(game, "fireworks", fireworks);
    // The player's HUD: the pause button, the booster slots (PlayerManager wires their clicks), the dots of their counts.
    var player = (PlayerManager)s_Shared[typeof(PlayerManager)];
    GameObject slots = Child(hud, "Slots");
    DotLookup dots = Child<DotLookup>(slots, "DotLookup");
    SetAll(dots, "fullPrefab", Prefab("DotFull", typeof(tk2dSprite)), "emptyPrefab", Prefab("DotEmpty", typeof(tk2dSprite)));
    // The pause button at the top right, the booster slots in a row at the bottom (taps there don't shoot).
    GameObject pause = Button(hud, "ButtonPause", game.gameObject, "OnPauseEnabled");
    pause.transform.localPosition = new Vector3(Screen.width / 2f - 40f, Screen.height / 2f - 40f, 0f);
    slots.transform.localPosition = new Vector3(0f, -Screen.height / 2f + 50f, 0f);
    GameObject[] slotButtons = Numbered("Slot", 6).Select(n => Button(slots, n, player.gameObject, "")).ToArray();
    for (int i = 0; i < 6; i++) slotButtons[i].transform.localPosition = new Vector3((i - 2.5f) * 100f, 0f, 0f);
    SetAll(player, "buttonPause", pause, "dotLookup", dots, "slotsNormal", slotButtons,
      "slotsGrey", Numbered("SlotGrey", 6).Select(n => Child(slots, n, typeof(tk2dSprite))).ToArray(),
      "slotIconScale", Vector3.one,
      // The shields and the magnet around the ships, with the particle timers that pulse them.
      "shieldPlayer", Child(hud, "ShieldPlayer", typeof(ParticleSystem), typeof(ParticleTimer)),
      "shieldTopDrone", Child(hud, "ShieldTopDrone", typeof(ParticleSystem), typeof(ParticleTimer)),
      "magnetPlayer", Child(hud, "MagnetPlayer", typeof(ParticleSystem)));
    Set(game, "finalOrbsCounter", FinalOrbs(hud, stripes));
    Set(game, "hudCounterTextPrefab", TextPrefab("HudCounterText"));
    Set(game, "stripeCounterTextPrefab", TextPrefab("StripeCounterText"));
    Set(game, "stripeIcons", Enum.GetValues(typeof(EStripeIcon)).Cast<EStripeIcon>()
      .Where(i => i != EStripeIcon.None && i != EStripeIcon.Max).Select(i =>
      {
        StripeIconLookup icon = Child<StripeIconLookup>(hud, "StripeIcon" + i);
        SetAll(icon, "iconType", i, "iconObject", Prefab("Icon" + i, typeof(tk2dSprite), typeof(SpriteScale)));
        return icon;
      }).ToArray());
  }

  // A text stripe: its text a TID of TextData, or (the scene's own texts, which TextData doesn't hold) the text itself.
  static TextStripe Stripe(GameObject parent, string name, string tid, ETextStripePosition position, bool counter)
  {
    TextStripe stripe = Child<TextStripe>(parent, name);
    SetAll(stripe, "textTid", tid, "isTid", tid.StartsWith("TID_"), "stripeColor", ETextStripeColor.Blue, "stripeSize", ETextStripeSize.Normal,
      "stripePosition", position, "scaleTime", 0.2f, "stayDuration", 2f, "isCounter", counter);
    if (counter) Set(stripe, "counterPrefab", CounterPrefab(name + "Counter"));
    return stripe;
  }

  static TextStripe InGameStripe(GameObject parent, string name, string tid, ETextStripePosition position, bool counter = false)
  {
    TextStripe stripe = Stripe(parent, name, tid, position, counter);
    s_InGameStripes.Add(stripe);
    return stripe;
  }

  static GameObject CounterPrefab(string name)
  {
    GameObject go = Prefab(name, typeof(HudCounter), typeof(SpriteScale));
    SetAll(go.GetComponent<HudCounter>(), "digits", 6, "scale", 1f);
    Fill(go);
    return go;
  }

  static InGameFinalOrbs FinalOrbs(GameObject hud, GameObject stripes)
  {
    InGameFinalOrbs final = Child<InGameFinalOrbs>(hud, "FinalOrbs");
    SetAll(final, "collectTime", 1f, "waitTime", 1f,
      "stripeCollectedTitle", InGameStripe(stripes, "StripeFinalCollectedTitle", "TID_ORBS", ETextStripePosition.FinalOrbsCollectedTitle),
      "stripeCollectedCounter", InGameStripe(stripes, "StripeFinalCollectedCounter", "", ETextStripePosition.FinalOrbsCollectedCounter, true),
      "stripeTotalTitle", InGameStripe(stripes, "StripeFinalTotalTitle", "TID_ORBS", ETextStripePosition.FinalOrbsTotalTitle),
      "stripeTotalCounter", InGameStripe(stripes, "StripeFinalTotalCounter", "", ETextStripePosition.FinalOrbsTotalCounter, true));
    return final;
  }

  // ---- popups ----

  static void BuildInGamePopups(PopupManager manager, Game game)
  {
    var popups = new List<PopUp>();
    int shops = 0;
    foreach (var (type, script) in InGamePopups)
    {
      string name = script.Name + (type == EPopupType.Shop && shops++ > 0 ? shops.ToString() : "");
      var popup = (PopUp)Root(name, script).GetComponent(script);
      Set(popup, "type", type);
      if (popup is ShopPopUp)
      {
        SetAll(popup, "panelPrefab", Panel<PremiumItemPanel>("PremiumItemPanel"), "itemGlowOrbPrefab", Effect("ItemGlowOrb"),
          "itemGlowCubePrefab", Effect("ItemGlowCube"), "itemGlowLifePrefab", Effect("ItemGlowLife"));
        ShopLists(popup);
      }
      if (popup is ResurrectPopUp || popup is GameOverPopUp) Set(popup, "counterColor", "FFFFFF");
      // The submit texts sit on the submit button, live or greyed out (the popup shows one by whether both fields are filled).
      if (popup is FeedbackPopUp)
      {
        GameObject live = Child(popup.gameObject, "buttonSubmitActive"), grey = Child(popup.gameObject, "buttonSubmitDisabled");
        SetAll(popup, "buttonSubmitActive", live, "buttonSubmitDisabled", grey,
          "textSubmit", new[] { Child<tk2dTextMesh>(live, "textSubmit1"), Child<tk2dTextMesh>(grey, "textSubmit2") });
      }
      // Quit this run? Its Yes and No answer to Game (the back key presses No).
      if (popup is ExitConfirmationPopUp)
      {
        Button(popup.gameObject, "ButtonYes", game.gameObject, "ExitConfirmationYes");
        Set(popup, "buttonNo", Button(popup.gameObject, "ButtonNo", game.gameObject, "ExitConfirmationNo").GetComponent<tk2dUIItem>());
      }
      // The offers: a button for each (its name tells the handler which one), with its price and currency icons.
      if (popup is ResurrectPopUp) OfferButtons(popup, "ButtonResurrect", "Resurrect", 2);
      if (popup is LevelWarpPopUp)
        Set(popup, "textLevel", OfferButtons(popup, "ButtonWarp", "Warp", 3).Select(b => Child<tk2dTextMesh>(b, "TextLevel")).ToArray());
      popups.Add(popup);
    }
    Set(manager, "popups", popups.ToArray());
  }

  static GameObject[] OfferButtons(PopUp popup, string name, string method, int count)
  {
    GameObject[] buttons = Numbered(name, count).Select(n => Button(popup.gameObject, n, popup.gameObject, method)).ToArray();
    SetAll(popup, "buttons", buttons, "textPrice", buttons.Select(b => Child<tk2dTextMesh>(b, "TextPrice")).ToArray(),
      "iconOrb", buttons.Select(b => Child(b, "IconOrb", typeof(tk2dSprite))).ToArray(),
      "iconCube", buttons.Select(b => Child(b, "IconCube", typeof(tk2dSprite))).ToArray());
    return buttons;
  }

  // A curve through (time, value) pairs.
  static AnimationCurve Keys(params float[] pairs)
  {
    return new AnimationCurve(Enumerable.Range(0, pairs.Length / 2).Select(i => new Keyframe(pairs[2 * i], pairs[2 * i + 1])).ToArray());
  }

  // Curves the scene left empty, by what their name says they move: an approach runs the depth (z) from far ahead to
  // behind the player in six seconds; a side curve holds that side's lane; a speed curve holds 1; the others hold 0.
  static void LinearCurves(GameObject go)
  {
    foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
      for (Type t = mb.GetType(); t != null && t.Assembly == s_Game; t = t.BaseType)
        foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
          if (f.FieldType == typeof(AnimationCurve) && IsSerialized(f) && (f.GetValue(mb) == null || ((AnimationCurve)f.GetValue(mb)).length == 0))
            f.SetValue(mb, DefaultCurve(f.Name.ToLowerInvariant()));
  }

  static AnimationCurve DefaultCurve(string name)
  {
    if (name.Contains("approach") || name == "curvez") return AnimationCurve.Linear(0f, 500f, 6f, -100f);
    if (name.Contains("left")) return Keys(0f, -9.95f, 1f, -9.95f);
    if (name.Contains("right")) return Keys(0f, 9.95f, 1f, 9.95f);
    if (name.Contains("speed")) return Keys(0f, 1f, 1f, 1f);
    return Keys(0f, 0f, 1f, 0f);
  }
}
