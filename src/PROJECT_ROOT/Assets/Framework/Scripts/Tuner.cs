using UnityEngine;
using System;
using System.Collections.Generic;

#if UNITY_WEBPLAYER
    using XmlTextReader = SampleClassLibrary.XmlTextReader;
#endif

public class Tuner : MonoBehaviourSingletonPersistent<Tuner>
{
    #region const
    public static int LIFE_TIMER_MINUTES_MAX = 10;
    public static int DEFAULT_PLAYER_LIVES_MAX = 10;
    public static int LIVES_PER_LEVEL_UP = 1;
    public static int PLAYER_STAT_DIGITS = 7;
    public static int FRIEND_PROFILE_SIZE = 200;
    public static int DAILY_REWARD_NORMAL_TIME = 24;
    public static int DAILY_REWARD_MULTIPLY_TIME_MIN = 20;
    public static int DAILY_REWARD_MULTIPLY_TIME_MAX = 36;
    public static int DAILY_REWARD_VALUE_MAX = 7;
    public static float MENU_TRANSITION_TIMER_MARGIN = 0.00025f;

    #endregion
    #region accessors
    public static float InternetTestMaxTime
    {
        get { return Instance.internetTestMaxTime; }
    }

    public static float SocialConnectMaxTime
    {
        get { return Instance.socialConnectMaxTime; }
    }

    public static float ServerConnectMaxTime
    {
        get { return Instance.serverConnectMaxTime; }
    }

    public static float MenuTransitionTime
    {
        get { return Instance.menuTransitionTime; }
    }

    public static float MenuTransitionLength
    {
        get { return Instance.menuTransitionLength; }
    }

    public static float MenuShipTransitionTime
    {
        get { return Instance.menuShipTransitionTime; }
    }

    public static float ShipTransitionX
    {
        get { return Instance.shipTransitionX; }
    }

    public static float ShipTransitionY
    {
        get { return Instance.shipTransitionY; }
    }

    public static float MenuPressTime
    {
        get { return Instance.menuPressTime; }
    }

    public static float MenuPressScale
    {
        get { return Instance.menuPressScale; }
    }

    public static float MenuShipZoomTime
    {
        get { return Instance.menuShipZoomTime; }
    }

    public static float MenuShipLaunchRotationTime
    {
        get { return Instance.menuShipLaunchRotationTime; }
    }

    public static float MenuShipLaunchAfterburnTime
    {
        get { return Instance.menuShipLaunchAfterburnTime; }
    }

    public static float MenuShipLaunchMoveTime
    {
        get { return Instance.menuShipLaunchMoveTime; }
    }

    public static float LeaderboardAreaWidth
    {
        get { return Instance.leaderboardAreaWidth; }
    }

    public static float LeaderboardAreaHeight
    {
        get { return Instance.leaderboardAreaHeight; }
    }

    public static float MenuShipNudgeX
    {
        get { return Instance.menuShipNudgeX; }
    }

    public static float MenuShipNudgeY
    {
        get { return Instance.menuShipNudgeY; }
    }

    public static float MenuShipStartX
    {
        get { return Instance.menuShipStartX; }
    }

    public static float MenuShipStartY
    {
        get { return Instance.menuShipStartY; }
    }

    public static float MenuShipStartZ
    {
        get { return Instance.menuShipStartZ; }
    }

    public static float MenuShipScaleMultiplier
    {
        get { return Instance.menuShipScaleMultiplier; }
    }

    public static float PopUpShipScaleMultiplier
    {
        get { return Instance.popUpShipScaleMultiplier; }
    }

    public static float PopUpAppearTime
    {
        get { return Instance.popUpAppearTime; }
    }

    public static float HudFadeTime
    {
        get { return Instance.hudFadeTime; }
    }

    public static float DistanceStayTime
    {
        get { return Instance.distanceStayTime; }
    }

    public static float HudBackgroundAlpha
    {
        get { return Instance.hudBackgroundAlpha; }
    }

    public static float BackgroundFlashTime
    {
        get { return Instance.backgroundFlashTime; }
    }

    public static float EnvironmentBeatTime
    {
        get { return Instance.environmentBeatTime; }
    }

    public static float TunnelFlashTime
    {
        get { return UnityEngine.Random.Range(Instance.tunnelFlashTimeMin, Instance.tunnelFlashTimeMax); }
    }

    public static EObstacleType[] EnemyPriorityOrder
    {
        get { return Instance.enemyPriorityOrder; }
    }

    public static int TopDroneBulletDamage
    {
        get { return Instance.topDroneBulletDamage; }
    }

    public static float PlayerExplosionTime
    {
        get { return Instance.playerExplosionTime; }
    }

    public static float BoosterActivationTime
    {
        get { return Instance.boosterActivationTime; }
    }

    public static float ShieldMusicSpeedTime
    {
        get { return Instance.shieldMusicSpeedTime; }
    }

    public static float RiskyDodgeTime
    {
        get { return Instance.riskyDodgeTime; }
    }

    public static float BigScoreKillTime
    {
        get { return Instance.bigScoreKillTime; }
    }

    public static float OverDriveSensitivity
    {
        get { return Instance.overDriveSensitivity; }
    }

    public static float OverDriveFlipTime
    {
        get { return Instance.overDriveFlipTime; }
    }

    public static float BombActivationTime
    {
        get { return Instance.bombActivationTime; }
    }

    public static float BombBlastTime
    {
        get { return Instance.bombBlastTime; }
    }

    public static float GameOverWaitTime
    {
        get { return Instance.gameOverWaitTime; }
    }

    public static int DefaultLevelUpExp
    {
        get { return Instance.defaultLevelUpExp; }
    }

    public static float FireworksDepth
    {
        get { return Instance.fireworksDepth; }
    }

    public static float FireworksDepthInGameLevel
    {
        get { return Instance.fireworksDepthIngameLevel; }
    }

    public static float ScoreDestroyTrainMultiplier
    {
        get { return Instance.scoreDestroyTrainMultiplier; }
    }

    public static int ScoreDestroyFullTrain
    {
        get { return Instance.scoreDestroyFullTrain; }
    }

    public static int ScoreFinishLevel
    {
        get { return Instance.scoreFinishLevel; }
    }

    public static int GetEnemyPriorityIndex(ObstacleScript script)
    {
        for (int i = 0; i < Instance.enemyPriorityOrder.Length; ++i)
        {
            if (script.ObstacleType == Instance.enemyPriorityOrder[i])
                return i;
        }

        return 1000;
    }

    public static int GetScore(EObstacleType obstacle, EScoreType type)
    {
        for (int i = 0; i < Instance.m_ScoreData.Count; ++i)
        {
            if (Instance.m_ScoreData[i].obstacleType == obstacle)
            {
                if (Instance.m_ScoreData[i].scoreType == type)
                {
                    return Instance.m_ScoreData[i].score;
                }
            }
        }

        return 0;
    }

    public static int GetScore(EObstacleType obstacle, EScoreType type, bool firstPiece, bool backObstacle)
    {
        for (int i = 0; i < Instance.m_ScoreData.Count; ++i)
        {
            if (Instance.m_ScoreData[i].obstacleType == obstacle)
            {
                if (Instance.m_ScoreData[i].scoreType == type)
                {
                    if (Instance.m_ScoreData[i].firstPiece == firstPiece)
                    {
                        if (Instance.m_ScoreData[i].backObstacle == backObstacle)
                        {
                            return Instance.m_ScoreData[i].score;
                        }
                    }
                }
            }
        }
        
        return 0;
    }

    public static int ExtremeSpeedStartLevel
    {
        get { return Instance.extremeSpeedStartLevel; }
    }

    public static float TunnelSpeedMultiplier
    {
        get { return Instance.tunnelSpeedMultiplier; }
    }

    public static float EnemyExplosionMoveMultiplier
    {
        get { return Instance.enemyExplosionMoveMultiplier; }
    }

    public static float IntroSpeedMultiplier
    {
        get { return Instance.introSpeedMultiplier; }
    }

    public static float TutorialSpeedMultiplier
    {
        get { return Instance.tutorialSpeedMultiplier; }
    }

    public static float TutorialOrbMarginZ
    {
        get { return Instance.tutorialOrbMarginZ; }
    }

    public static float TutorialEndWaitTime
    {
        get { return Instance.tutorialEndWaitTime; }
    }

    public static float LevelWarpSelectTime
    {
        get { return Instance.levelWarpSelectTime; }
    }

    public static float ResurrectSelectTime
    {
        get { return Instance.resurrectSelectTime; }
    }

    public static int AllowedResurrectCount
    {
        get { return Instance.allowedResurrectCount; }
    }

    public static int MinOrbsToResurrect
    {
        get { return Instance.minOrbsToResurrect; }
    }

    public static int MissionsPerSession
    {
        get { return Instance.missionsPerSession; }
    }

    public static float MissionWaitTimeMin
    {
        get { return Instance.missionWaitTimeMin; }
    }

    public static float MissionWaitTimeMax
    {
        get { return Instance.missionWaitTimeMax; }
    }

    public static float MissionDodgeMargin
    {
        get { return Instance.missionDodgeMargin; }
    }

    public static float RiskyDodgeMargin
    {
        get { return Instance.riskyDodgeMargin; }
    }

    public static float CreditsTunnelSpeed
    {
        get { return Instance.creditsTunnelSpeed; }
        set { Instance.creditsTunnelSpeed = value; }
    }

    public static float CreditsColorTime
    {
        get { return UnityEngine.Random.Range(Instance.creditsColorTimeMin, Instance.creditsColorTimeMax); }
    }

    public static float CreditsTextSpeed
    {
        get { return Instance.creditsTextSpeed; }
    }

    public static float CreditsTitleFadeInTime
    {
        get { return Instance.creditsTitleFadeInTime; }
    }

    public static float CreditsTitleFadeOutTime
    {
        get { return Instance.creditsTitleFadeOutTime; }
    }

    public static float CreditsTitleShowTime
    {
        get { return Instance.creditsTitleShowTime; }
    }

    public static float PromoColorTime
    {
        get { return UnityEngine.Random.Range(Instance.promoColorTimeMin, Instance.promoColorTimeMax); }
    }

    public static float PromoMusicTime
    {
        get { return UnityEngine.Random.Range(Instance.promoMusicTimeMin, Instance.promoMusicTimeMax); }
    }

    public static float LevelStartPause
    {
        get { return Instance.levelStartPause; }
    }

    public static bool EnableTunnelReflections
    {
        get { return Instance.enableTunnelReflections; }
    }

    public static bool EnablePlayerReflections
    {
        get { return Instance.enablePlayerReflections; }
    }

    public static bool EnableEnemyReflections
    {
        get { return Instance.enableEnemyReflections; }
    }

    public static bool EnableBackgroundObjects
    {
        get { return Instance.enableBackgroundObjects; }
    }

    public static bool EnableBackgroundBuildings
    {
        get { return Instance.enableBackgroundBuildings; }
    }

    public static bool EnableBeatVisualizer
    {
        get { return Instance.enableBeatVisualizer; }
    }

    public static bool EnableTransparency
    {
        get { return Instance.enableTransparency; }
    }

    public static bool EnableExplosionFlash
    {
        get { return Instance.enableExplosionFlash; }
    }

    public static bool EnableFireworks
    {
        get { return Instance.enableFireworks; }
    }

    public static bool EnableTextGlow
    {
        get { return Instance.enableTextGlow; }
    }

    public static bool EnableAboutButton
    {
        get { return Instance.enableAboutButton; }
    }

    public static bool EnableMoreGamesButton
    {
        get { return Instance.enableMoreGamesButton; }
    }

    public static bool EnableGarbageCollection
    {
        get { return Instance.enableGarbageCollection; }
    }

    public static bool EnableOverChargeMode
    {
        get { return Instance.enableOverChargeMode; }
    }

    public static bool DisableTutorial
    {
        get { return Instance.disableTutorial; }
    }

    public static bool ChinaTestBuild
    {
        get { return Instance.chinaTestBuild; }
    }

    public static bool EnableKaikuEasterEgg
    {
        get { return Instance.enableKaikuEasterEgg; }
        set { Instance.enableKaikuEasterEgg = value; }
    }
    
    public static bool PromoMode
    {
        get { return Instance.promoMode; }
        set { Instance.promoMode = value; }
    }

    public static bool CheatWarp
    {
        get { return Instance.cheatWarp; }
    }

    public static bool CheatResurrection
    {
        get { return Instance.cheatResurrection; }
    }

    public static bool CheatInvincible
    {
        get { return Instance.cheatInvincible; }
    }

    public static bool CheatUnlockShips
    {
        get { return Instance.cheatUnlockShips; }
    }

    public static int CheatOrbs
    {
        get { return Instance.cheatOrbs; }
    }

    public static int CheatCubes
    {
        get { return Instance.cheatCubes; }
    }

    public static bool OutputGame
    {
        get { return Instance.outputGame; }
    }

    public static bool OutputPurchase
    {
        get { return Instance.outputPurchase; }
    }

    public static bool OutputServer
    {
        get { return Instance.outputServer; }
    }

    public static bool OutputFacebook
    {
        get { return Instance.outputFacebook; }
    }

    public static bool OutputGameAnalytics
    {
        get { return Instance.outputGameAnalytics; }
    }

    public static bool DebugFeedbackForm
    {
        get { return Instance.debugFeedbackForm; }
    }

    public static bool DebugNewsMenu
    {
        get { return Instance.debugNewsMenu; }
    }

    public static bool DebugLevelTime
    {
        get { return Instance.debugLevelTime; }
    }
    
    public static bool DebugInGameLoading
    {
        get { return Instance.debugInGameLoading; }
    }

    public static bool DebugControls
    {
        get { return Instance.debugControls; }
    }

    public static int TargetFPS
    {
        get { return Instance.targetFPS; }
    }
    #endregion
    
	#region fields
	//Serialized timers
	[SerializeField] private float internetTestMaxTime;
	[SerializeField] private float socialConnectMaxTime;
    [SerializeField] private float serverConnectMaxTime;
	
	//Serialized Menu
	[SerializeField] private float menuTransitionTime;
	[SerializeField] private float menuTransitionLength;
	[SerializeField] private float menuShipTransitionTime;
	[SerializeField] private float shipTransitionX;
	[SerializeField] private float shipTransitionY;
	[SerializeField] private float menuPressTime;
	[SerializeField] private float menuPressScale;
    [SerializeField] private float menuShipNudgeX;
    [SerializeField] private float menuShipNudgeY;
    [SerializeField] private float menuShipStartX;
    [SerializeField] private float menuShipStartY;
    [SerializeField] private float menuShipStartZ;
    [SerializeField] private float menuShipScaleMultiplier;
    [SerializeField] private float popUpShipScaleMultiplier;
    [SerializeField] private float menuShipZoomTime;
    [SerializeField] private float menuShipLaunchRotationTime;
    [SerializeField] private float menuShipLaunchAfterburnTime;
    [SerializeField] private float menuShipLaunchMoveTime;
    [SerializeField] private float leaderboardAreaWidth;
    [SerializeField] private float leaderboardAreaHeight;
    [SerializeField] private float popUpAppearTime;
	
	//Serialized InGame
	[SerializeField] private float hudFadeTime;
	[SerializeField] private float distanceStayTime;
	[SerializeField] private float hudBackgroundAlpha;
	[SerializeField] private float backgroundFlashTime;
	[SerializeField] private float environmentBeatTime;
    [SerializeField] private float tunnelFlashTimeMin;
    [SerializeField] private float tunnelFlashTimeMax;
    [SerializeField] private EObstacleType[] enemyPriorityOrder;
    [SerializeField] private int topDroneBulletDamage;
    [SerializeField] private float playerExplosionTime;
    [SerializeField] private float boosterActivationTime;
    [SerializeField] private float shieldMusicSpeedTime;
    [SerializeField] private float riskyDodgeTime;
    [SerializeField] private float bigScoreKillTime;
    [SerializeField] private float overDriveSensitivity;
    [SerializeField] private float overDriveFlipTime;
    [SerializeField] private float bombActivationTime;
    [SerializeField] private float bombBlastTime;
    [SerializeField] private float gameOverWaitTime;
    [SerializeField] private int defaultLevelUpExp;
    [SerializeField] private float fireworksDepth;
    [SerializeField] private float fireworksDepthIngameLevel;
    [SerializeField] private int scoreCollectPickup;
    [SerializeField] private int scoreDestroyFullTrain;
    [SerializeField] private int scoreFinishLevel;
    [SerializeField] private float scoreDestroyTrainMultiplier;
    [SerializeField] private int extremeSpeedStartLevel;
    [SerializeField] private float tunnelSpeedMultiplier;
    [SerializeField] private float enemyExplosionMoveMultiplier;
    [SerializeField] private float introSpeedMultiplier;
    [SerializeField] private float tutorialSpeedMultiplier;
    [SerializeField] private float tutorialOrbMarginZ;
    [SerializeField] private float tutorialEndWaitTime;
    [SerializeField] private float levelStartPause;
    [SerializeField] private float levelWarpSelectTime;
    [SerializeField] private float resurrectSelectTime;
    [SerializeField] private int allowedResurrectCount;
    [SerializeField] private int minOrbsToResurrect;
    [SerializeField] private int missionsPerSession;
    [SerializeField] private float missionWaitTimeMin;
    [SerializeField] private float missionWaitTimeMax;
    [SerializeField] private float missionDodgeMargin;
    [SerializeField] private float riskyDodgeMargin;
    [SerializeField] private float creditsTunnelSpeed;
    [SerializeField] private float creditsColorTimeMin;
    [SerializeField] private float creditsColorTimeMax;
    [SerializeField] private float creditsTextSpeed;
    [SerializeField] private float creditsTitleFadeInTime;
    [SerializeField] private float creditsTitleFadeOutTime;
    [SerializeField] private float creditsTitleShowTime;
	[SerializeField] private float promoColorTimeMin;
	[SerializeField] private float promoColorTimeMax;
	[SerializeField] private float promoMusicTimeMin;
	[SerializeField] private float promoMusicTimeMax;
	
	//Quality
	private bool enableTunnelReflections;
	private bool enablePlayerReflections;
	private bool enableEnemyReflections;
	private bool enableBackgroundObjects;
	private bool enableBackgroundBuildings;
	private bool enableBeatVisualizer;
	private bool enableTransparency;
	private bool enableExplosionFlash;
	private bool enableFireworks;
	private bool enableTextGlow;
	
    //Settings
    [SerializeField] private bool enableAboutButton;
    [SerializeField] private bool enableMoreGamesButton;
    [SerializeField] private bool enableGarbageCollection;
    [SerializeField] private bool enableOverChargeMode;
    [SerializeField] private bool disableTutorial;
    [SerializeField] private bool chinaTestBuild;
    private bool enableKaikuEasterEgg;
    private bool promoMode;
    
    //Cheats
    [SerializeField] private bool cheatWarp;
    [SerializeField] private bool cheatResurrection;
    [SerializeField] private bool cheatInvincible;
    [SerializeField] private bool cheatUnlockShips;
    [SerializeField] private int cheatOrbs;
    [SerializeField] private int cheatCubes;
    
    //Log Output
    [SerializeField] private bool outputGame;
    [SerializeField] private bool outputPurchase;
    [SerializeField] private bool outputServer;
    [SerializeField] private bool outputFacebook;
    [SerializeField] private bool outputGameAnalytics;
    
    //Debug
    [SerializeField] private bool debugFeedbackForm;
    [SerializeField] private bool debugNewsMenu;
    [SerializeField] private bool debugInGameLoading;
    [SerializeField] private bool debugLevelTime;
    [SerializeField] private bool debugControls;
    [SerializeField] private int targetFPS;
    
    private List<ScoreData> m_ScoreData;
    #endregion
    private void Start()
    {
        InitScoreData();    

		//Init quality settings
		enableTunnelReflections = false;
		enablePlayerReflections = false;
		enableEnemyReflections = false;
		enableBackgroundObjects = true;
		enableBackgroundBuildings = true;
		enableBeatVisualizer = true;
		enableTransparency = false;
		enableExplosionFlash = true;
        enableFireworks = true;
		enableTextGlow = false;
    }

    private void InitScoreData()
    {
        m_ScoreData = new List<ScoreData>();
        ScoreData data;

        //Pickup orbs
        data = new ScoreData();
        data.obstacleType = EObstacleType.Pickup;
        data.scoreType = EScoreType.Collect;
        data.score = scoreCollectPickup;
        m_ScoreData.Add(data);

        //Fully destroyed train
        data.obstacleType = EObstacleType.Train;
        data.scoreType = EScoreType.DestroyFull;
        data.score = scoreDestroyFullTrain;
        m_ScoreData.Add(data);
    }
}
