/*
 * Runs the per-frame state machine for a single run: start-up, fade-in, the optional intro and
 * tutorial, the level-warp offer, each level's start pause, title and progress, the goal reward,
 * and the resurrect offer. Update works only while the game is not paused. Each frame it blends
 * colours, handles overcharge dust, and then calls the updater for the current state. SwitchState
 * runs entry actions, such as setting m_PauseTimer or starting popups, before it stores the new
 * state; the updaters then count down or poll until they call SwitchState again. CalculateSpeed
 * replays levels 1 to m_CurrentLevel to get the level speed and the running distance target. Promo
 * mode replaces this progression with random levels and cycling palettes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// States of the run. The updater for each state is chosen in UpdateState, and states with no
/// updater there make UpdateState return false.
/// </summary>
public enum ELevelState
{
    StartingUp,
    FadingInPause,
    FadingInProgress,
    Pausing,
    LevelGoalCollect,
    LevelGoalReward,
    LevelProgress,
    Tutorial,
    ResurrectScreen,
    ResurrectEffect,
    LevelWarpScreen,
    Warping,
    ItemBoosting,
    ChangingLevel,
    GenericBoosting,
    LevelStartPause,
    LevelStartSettingUp,
    LevelStartTitle,
    LifeRestore,
    OutOfLives,
    IntroChasing,
    IntroSwooping,
    IntroCameraPan,
    IntroEnding,
    Invalid,
}

/// <summary>
/// Dust visual modes. The base class only requests them; SwitchDustMode is empty here.
/// </summary>
public enum ELevelDustMode
{
    Normal,
    WhiteWarp,
    BlackWarp,
    BlackWarpStart,
    Overdrive,
    GameOver,
    MaxDust,
};

public class Level : MonoBehaviour 
{
    /// <summary>
    /// Bounds, on a 0–255 scale, for the random grey shades in UpdateWarpColors. CloseToLevelMark
    /// also uses WARP_COLOR_MIN as a 50-unit distance margin.
    /// </summary>
    private const float WARP_COLOR_MIN = 50f;
    private const float WARP_COLOR_MAX = 245f;

    /// <summary>
    /// Seconds that FadingInPause waits before it starts the fade-in.
    /// </summary>
    private static float FADE_IN_PAUSE_TIME = 0.5f;

    /// <summary>
    /// Intro timings in seconds. The camera-pan state waits BACK plus BACK_PAUSE, and it removes
    /// the background once its countdown drops to BACKGROUND_REMOVE.
    /// </summary>
    public static float LEVEL_INTRO_TIME_SWOOPING = 0.5f;
    public static float LEVEL_INTRO_TIME_BACK = 1f;
    public static float LEVEL_INTRO_TIME_BACK_PAUSE = 0.5f;
    public static float LEVEL_INTRO_TIME_BACKGROUND_REMOVE = 1.5f;
    protected static float LEVEL_INTRO_TIME_NORMAL = 1f;

    public static float LEVEL_TUTORIAL_BREAK_TIME = 1.8f;

    protected static float LEVEL_SPEED_CHANGE_TIME = 1f;
    protected static float PROMO_SPEED_CHANGE_TIME = 1f;

    protected static float LEVEL_END_BREAK_TIME = 1f;
    
    private static float WARP_COLOR_TIME = 0.15f;

    /// <summary>
    /// Inclusive range of levels that promo mode picks from at random.
    /// </summary>
    protected static int PROMO_LEVEL_MIN = 1;
    protected static int PROMO_LEVEL_MAX = 14;

    /// <summary>
    /// Written only at the end of SwitchState, after that state's entry actions have run.
    /// </summary>
    protected ELevelState m_LevelState;
    protected ELevelSpeedType m_LevelSpeedType;
    protected ELevelDustMode m_DustMode;
    
    public ELevelState LevelState { get { return m_LevelState; } }
    public bool ExtremeSpeed { get { return m_ExtremeSpeed; } }
    
    private LevelEndReward m_LevelRewardScript;
    
    /// <summary>
    /// Timer and duration of the current speed change. LevelSpeedTimerActive compares them, and
    /// UpdateColors blends only while m_LevelSpeedChanging is set for a NextLevel change.
    /// </summary>
    protected float m_LevelSpeedTimer;
    protected float m_LevelSpeedTime;
    protected bool m_LevelSpeedChanging;
    public bool LevelSpeedChanging { get { return m_LevelSpeedChanging; } }

    /// <summary>
    /// Rounded distance at which UpdateItemBoosting returns to normal speed.
    /// </summary>
    protected int m_TravelBoostDistance;
    /// <summary>
    /// X positions of the three lanes, indexed by ELevelPath cast to int; filled once in Init.
    /// </summary>
    private float[] m_LevelPathX;

    private Color m_BackgroundColor;
    private Color m_ForegroundColor;
    private Color m_StructureColor;
    private Color m_EffectColor;

    /// <summary>
    /// For each colour channel, Current is the blended 0–255 value, and From and To are the
    /// palettes of this level and the next. Each blend step also stores the converted Color in the
    /// matching m_*Color field.
    /// </summary>
    private Vector3 m_BackgroundColorCurrent;
    private Vector3 m_BackgroundColorFrom;
    private Vector3 m_BackgroundColorTo;

    private Vector3 m_ForegroundColorCurrent;
    private Vector3 m_ForegroundColorFrom;
    private Vector3 m_ForegroundColorTo;

    private Vector3 m_StructureColorCurrent;
    private Vector3 m_StructureColorFrom;
    private Vector3 m_StructureColorTo;

    private Vector3 m_EffectColorCurrent;
    private Vector3 m_EffectColorFrom;
    private Vector3 m_EffectColorTo;

    /// <summary>
    /// Reused scratch vector for the random grey shades set in UpdateWarpColors.
    /// </summary>
    private Vector3 m_WarpColor;

    /// <summary>
    /// m_ColorTimer divided by m_ColorTime gives the blend factor, from 0 to 1, between the From
    /// and To palettes.
    /// </summary>
    private float m_ColorTimer;
    private float m_ColorTime;
    private float m_WarpColorTimer;

    protected int m_PreviousLevel;
    protected int m_CurrentLevel;
    /// <summary>
    /// -1 means no warp is pending. Any other value makes LevelStartSettingUp jump to that level,
    /// and UpdateLevelStartTitle resets it to -1.
    /// </summary>
    protected int m_WarpLevel;

    /// <summary>
    /// m_DistanceValue rounded to the nearest integer; exposed as TraveledDistance.
    /// </summary>
    protected int m_DistanceRounded;

    /// <summary>
    /// Total distance travelled this run; it is never reset between levels.
    /// </summary>
    protected float m_DistanceValue;
    private float m_DistancePrevious;
    /// <summary>
    /// Cumulative distance at which the current level ends, summed from level 1 by CalculateSpeed.
    /// m_DistancePrevious holds the earlier total.
    /// </summary>
    protected float m_DistanceTarget;
    private float m_DistanceIncrease;

    private float m_LevelTimer;

    private float m_PauseTimer;

    private string m_LevelTitleText;
    
    /// <summary>
    /// True until Init has run once, so the lanes, reward script and 30 title stripes are built
    /// only once even if Activate is called again.
    /// </summary>
    protected bool m_Init = true;

    /// <summary>
    /// Set when a level's title is shown; it is only set in this class.
    /// </summary>
    protected bool m_FirstSpawn;

    protected bool m_ExtremeSpeed;

    private bool m_ResurrectSkip;

    private bool m_IntroRemoveBackground;

    //---------------------------------------------------
    //Promo Mode
    //---------------------------------------------------
    private List<int> m_ColorIndexes;
    /// <summary>
    /// Promo palette cycling. m_ColorIndex is the pocket index being blended toward (-1 before the
    /// first pick), and m_ColorIndexes is the bag of indexes not yet used.
    /// </summary>
    private int m_ColorIndex;
    /// <summary>
    /// Countdown until promo mode jumps to another random level.
    /// </summary>
    private float m_PromoMusicTimer;
    private int m_PromoLevel;

    /// <summary>
    /// One prepared stripe per level, for levels 1 to 30; the index is the level number minus 1.
    /// </summary>
    private List<TextStripe> m_LevelTitles;

    /// <summary>
    /// Returns the lane's x position: -9.95, 0 or 9.95 for indexes 0, 1 and 2.
    /// </summary>
    public float GetLevelPathX( ELevelPath path )
    {
        return m_LevelPathX[ (int)path ];
    }

    public int CurrentLevel { get { return m_CurrentLevel; } }

    /// <summary>
    /// Shooting is allowed only while a level title is up, during progress, while collecting the
    /// goal, or in the tutorial.
    /// </summary>
    public bool CanShoot
    {
        get
        {
            if( m_LevelState == ELevelState.LevelStartTitle ||
                m_LevelState == ELevelState.LevelProgress ||
                m_LevelState == ELevelState.LevelGoalCollect ||
                m_LevelState == ELevelState.Tutorial )
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Movement is allowed in every gameplay, start-up, warp and boost state, but not during fades,
    /// intro, resurrect or the other remaining states.
    /// </summary>
    public bool CanMove
    {
        get
        {
            switch(m_LevelState)
            {
                case ELevelState.LevelWarpScreen:
                case ELevelState.LevelStartPause:
                case ELevelState.LevelStartSettingUp:
                case ELevelState.LevelStartTitle:
                case ELevelState.LevelGoalCollect:
                case ELevelState.LevelGoalReward:
                case ELevelState.LevelProgress:
                case ELevelState.Tutorial:
                case ELevelState.Warping:
                case ELevelState.ItemBoosting:
                case ELevelState.GenericBoosting:
                    {
                        return true;
                    }
            }

            return false;
        }
    }

    /// <summary>
    /// True in any of the four intro states.
    /// </summary>
    public bool IntroPhase
    {
        get
        {
            switch( m_LevelState )
            {
                case ELevelState.IntroChasing:
                case ELevelState.IntroSwooping:
                case ELevelState.IntroCameraPan:
                case ELevelState.IntroEnding:
                {
                    return true;
                }
            }

            return false;
        }
    }

    public LevelEndReward LevelRewardScript { get { return m_LevelRewardScript; } }
    
    //------------------------
    //    Setters/Getters    
    //------------------------
    public Color BackgroundColor { get { return m_BackgroundColor; } }
    public Color ForegroundColor { get { return m_ForegroundColor; } }
    public Color StructureColor { get { return m_StructureColor; } }
    public Color EffectColor { get { return m_EffectColor; } }
    public Vector3 ForegroundColorCurrent { get { return m_ForegroundColorCurrent; } }
    public Vector3 BackgroundColorCurrent { get { return m_BackgroundColorCurrent; } }
    public Vector3 StructureColorCurrent { get { return m_StructureColorCurrent; } }
    
    public int TraveledDistance { get { return m_DistanceRounded; } }
    
    public ELevelSpeedType LevelSpeedType { get { return m_LevelSpeedType; } }

    /// <summary>
    /// True only while a speed change is flagged and its timer has not yet reached its duration.
    /// </summary>
    public bool LevelSpeedTimerActive { get { return m_LevelSpeedChanging && m_LevelSpeedTimer < m_LevelSpeedTime; } }

    protected virtual void Start() {}

    /// <summary>
    /// Init runs its one-time setup, Reset clears the per-run values, and StartingUp then waits for
    /// the screen fader.
    /// </summary>
    public virtual void Activate()
    {
        Init();
        Reset();
        SwitchState( ELevelState.StartingUp );
    }

    /// <summary>
    /// The m_Init guard makes the setup run only once. In promo mode no level reward script is
    /// fetched; the colour-index bag is prepared instead.
    /// </summary>
    public void Init()
    {
        if( m_Init )
        {
            // The lanes are symmetric around the centre, 9.95 units to each side.
            m_LevelPathX = new float[ 3 ];
            m_LevelPathX[ 0 ] = -9.95f;
            m_LevelPathX[ 1 ] = 0f;
            m_LevelPathX[ 2 ] = 9.95f;

            if( Tuner.PromoMode )
            {
                m_ColorIndexes = new List<int>();
                m_ColorIndex = -1;
            }
            else
            {
                m_LevelRewardScript = Game.PrefabPickups.GetLevelReward();
            }

            m_WarpColor = new Vector3();

            SetLevelTitles();

            m_Init = false;
        }
    }

    /// <summary>
    /// Clones the level-title prefab 30 times under the "TextStripes" object. Each clone is
    /// registered with the loading screen and prepared with that level's text, so showing a title
    /// later needs no allocation.
    /// </summary>
    private void SetLevelTitles()
    {
        GameObject textFrame = GameObject.Find( "TextStripes" );
        GameObject prefabLevelTitle = GameObject.Find( "StripePrefabLevelTitle" );
        m_LevelTitles = new List<TextStripe>();

        string titleName;
        string levelNumber;
        string titleText = TextData.GetText( "TID_STAGE_LEVEL" );
        GameObject stripeObject;
        TextStripe textStripeScript;

        string levelText;

        // The names are zero-padded to two digits: level 7 becomes "StripeLevelTitle_07" and level
        // 12 becomes "StripeLevelTitle_12".
        for( int i = 0; i < 30; ++i )
        {
            int levelNumb = i + 1;
		    titleName	 = "StripeLevelTitle_";
            if( levelNumb < 10 )    { titleName += "0"; }
            titleName += ( levelNumb );

            stripeObject = (GameObject)Instantiate( prefabLevelTitle );
            LoadingScreen.AddSceneItem(stripeObject);
           	stripeObject.name = titleName;

            stripeObject.transform.parent = textFrame.transform;
            stripeObject.transform.localPosition = Vector3.zero;

            textStripeScript = stripeObject.GetComponent<TextStripe>();

            // The level number is passed to TextUtils.SetParameter together with the shared stage
            // text.
            levelText = TextUtils.SetParameter( titleText, levelNumb.ToString() );
            textStripeScript.Prepare( levelText );

            m_LevelTitles.Add( textStripeScript );
        }
    }
    
    /// <summary>
    /// Puts the run back at level 0 with no distance, no warp and default speed.
    /// LevelStartSettingUp increments the level, so the first level played is 1.
    /// </summary>
    private void Reset()
    {
        m_PreviousLevel = 0;
        m_CurrentLevel = 0;

        // -1 marks that no warp is pending.
        m_WarpLevel = -1;

        m_DistanceValue = 0f;
        m_DistanceRounded = 0;

        m_DistancePrevious = 0f;
        m_DistanceTarget = 0f;
        m_DistanceIncrease = 0f;

        m_LevelTimer = 0f;

        Game.SpeedManager.SetDefaultLevelSpeed();
        m_ExtremeSpeed = false;
        
        // Promo mode starts its music countdown, picks its first palette pair and hides the HUD.
        if( Tuner.PromoMode )
        {
            m_PromoMusicTimer = Tuner.PromoMusicTime;
            SetPromoColors();

            Game.PlayerManager.ShowHud( false, true );
        }
    }

    /// <summary>
    /// Runs the entry actions of the new state first and assigns m_LevelState last. Code called
    /// from an entry action therefore still sees the previous state, for example in CanShoot and
    /// CanMove.
    /// </summary>
    protected void SwitchState( ELevelState state )
    {
        switch( state )
        {
            case ELevelState.FadingInPause:
                {
                    // The shared countdown that UpdateFadeInPause will drain.
                    m_PauseTimer = FADE_IN_PAUSE_TIME;

                    if( Tuner.PromoMode ) { BlackScreenFader1.IntroFadeDuration(); }
                    else { BlackScreenFader1.SceneLoadFadeDuration(); }
                }
                break;

            case ELevelState.FadingInProgress:
                {
                    if( Tuner.PromoMode )
                    {
                        Game.SoundManager.StartLevelMusic();
                        Game.BackgroundEffect.Active = true;
                    }
                }
                break;

            case ELevelState.LevelWarpScreen:
                {
                    StartCoroutine( Game.PopUpManager.Show( EPopupType.LevelWarp ) );
                    // Time limit on the warp offer; UpdateLevelWarpScreen counts it down only
                    // while the popup is open.
                    m_PauseTimer = Tuner.LevelWarpSelectTime;
                }
                break;

            case ELevelState.ResurrectScreen:
                {
                    m_PauseTimer = Tuner.ResurrectSelectTime;
                }
                break;

            case ELevelState.LevelStartPause:
                {
                    m_PauseTimer = Tuner.LevelStartPause;
                }
                break;

            case ELevelState.LevelStartSettingUp:
                {
                    // Advances to the next level. A pending warp overrides this: from level 2 with
                    // a warp to 5, the increment gives 3 and the warp then sets 5.
                    m_CurrentLevel++;
                    if(m_WarpLevel != -1)
                    {
                        m_CurrentLevel = m_WarpLevel;
                    }

                    m_LevelSpeedTimer = 0f;

                    // Music, HUD and enemy reset come first, then orbs are returned and the colour
                    // blend toward the next level is set up.
                    LevelTitleShown();
                    SetLevelValues();
                }
                break;

            case ELevelState.LevelProgress:
                Game.EnemyManager.NextLevel();
                Game.OrbManager.NextLevel();

                break;

            // The level target has been reached. Speed returns to normal, the reward is activated,
            // enemies are removed, and 10 fireworks start. UpdateLevelGoalCollect then waits for
            // the reward HUD.
            case ELevelState.LevelGoalCollect:
                {
                    SetNormalSpeed();
                    m_LevelRewardScript.Activate();

                    Game.EnemyManager.DestroyActiveEnemies( false, false, false );

                    Game.Fireworks.Activate( 10, 0.05f, 0.25f, true );
                    Game.HudDistances.ResetShownDistance();

                    Game.PlayerManager.DisableEquipSlots();

                    if( !Game.SoundManager.IsFadingOutMusicMain() )
                    {
                    }
                    if( Game.SoundManager.IsPlayingMusicSecondary )
                    {
                        if( !Game.SoundManager.IsFadingOutMusicSecondary() )
                        {
                        }
                    }
                    
                    // Debug timing logs the distance at which this level began, the current speed
                    // and the elapsed level time.
                    if( Tuner.DebugLevelTime )
                    {
                        float levelSpeed = Game.SpeedManager.CurrentLevelSpeed;
                        LevelDataWriter.WriteLevelDistanceAndTime( m_CurrentLevel, levelSpeed, m_DistancePrevious, m_LevelTimer );
                    }
                }
                break;

            case ELevelState.LevelGoalReward:
                {
                    Game.ScoreManager.AddScore( Tuner.ScoreFinishLevel );
                }
                break;

            // The intro starts with no countdown; it leaves IntroChasing only through TapAction.
            case ELevelState.IntroChasing:
                {

                    m_PauseTimer = 0f;

                    Game.SoundManager.PlayMusicIntro();
                    Game.SpeedManager.SetIntroSpeed();
                    Game.PrefabKaiku.GetQueen().SetIntroIdle();
                }
                break;

            case ELevelState.IntroSwooping:
                {
                    // The camera pan to the front side uses the same duration as this state's
                    // countdown.
                    m_PauseTimer = LEVEL_INTRO_TIME_SWOOPING;

                    Game.SceneCameraScript.IntroPanToFrontSide( m_PauseTimer );
                    Game.PrefabKaiku.GetQueen().SetIntroSwoop();
                    
                    Game.SoundManager.SetFadeOutMain( EMusicFadeTime.Slow );

                    // The player moves one lane toward the pan side. IntroEnding moves the player
                    // one lane the other way, back to the lane they started in.
                    if( Game.SceneCameraScript.IntroPanSide == EIntroPanSide.Left )
                    {
                        Game.PlayerManager.Player.NextLaneToLeft();
                    }
                    else
                    {
                        Game.PlayerManager.Player.NextLaneToRight();
                    }
                }
                break;

            case ELevelState.IntroCameraPan:
                {
                    // The camera pan gets 1 second; the state then lasts 0.5 seconds longer, so
                    // the countdown starts at 1.5.
                    m_PauseTimer = LEVEL_INTRO_TIME_BACK;

                    Game.SceneCameraScript.IntroPanToBack( m_PauseTimer );
                    m_PauseTimer += LEVEL_INTRO_TIME_BACK_PAUSE;
                    
                    // Tells UpdateIntro to remove the background once during this state.
                    m_IntroRemoveBackground = true;
                }
                break;

            case ELevelState.IntroEnding:
                {
                    // The camera returns to its normal view over this state's countdown, and the
                    // tunnel segments update their visibility.
                    m_PauseTimer = LEVEL_INTRO_TIME_NORMAL;
                    Game.SceneCameraScript.IntroPanToNormal( m_PauseTimer );
                    Game.TunnelSegments.ShowOrHide();

                    if( Game.SceneCameraScript.IntroPanSide == EIntroPanSide.Left )
                    {
                        Game.PlayerManager.Player.NextLaneToRight();
                    }
                    else
                    {
                        Game.PlayerManager.Player.NextLaneToLeft();
                    }
                }
                break;

            case ELevelState.Tutorial:
                {
                    Game.SpeedManager.SetTutorialSpeed();
                }
                break;

            default: { } break;
        }

        m_LevelState = state;
    }

    /// <summary>
    /// Returns whether this frame was processed; it returns false while paused, when colours, dust
    /// and state timers all stay as they are.
    /// </summary>
    protected virtual bool Update()
    {
        if( !CanUpdate() )
        {
            return false;
        }

        // The colour blend and the overcharge dust run before the state updater, every frame,
        // whatever the state.
        UpdateColors( false );
        UpdateOverdrive();

        UpdateState();

        return true;
    }

    /// <summary>
    /// Runs the updater for the current state. Every intro state shares UpdateIntro.
    /// </summary>
    private bool UpdateState()
    {
        switch( m_LevelState )
        {
            case ELevelState.StartingUp:                    { UpdateStartingUp(); } break;
            case ELevelState.FadingInPause:                 { UpdateFadeInPause(); } break;
            case ELevelState.FadingInProgress:              { UpdateFadeInProgress(); } break;
            case ELevelState.LevelWarpScreen:               { UpdateLevelWarpScreen(); } break;
            case ELevelState.ResurrectScreen:               { UpdateResurrectScreen(); } break;
            case ELevelState.ItemBoosting:                  { UpdateItemBoosting(); } break;
            case ELevelState.LevelStartPause:               { UpdateLevelStartPause(); } break;
            case ELevelState.LevelStartSettingUp:           { UpdateLevelStartSettingUp(); } break;
            case ELevelState.LevelStartTitle:               { UpdateLevelStartTitle(); } break;
            case ELevelState.LevelGoalCollect:              { UpdateLevelGoalCollect(); } break;
            case ELevelState.LevelGoalReward:               { UpdateLevelGoalReward(); } break;
            case ELevelState.LevelProgress:                 { UpdateLevelProgress(); } break;
            case ELevelState.IntroChasing:
            case ELevelState.IntroSwooping:
            case ELevelState.IntroCameraPan:
            case ELevelState.IntroEnding:                   { UpdateIntro(); } break;
            case ELevelState.Tutorial:                      { UpdateTutorial(); } break;

            // States such as Warping, ResurrectEffect, Pausing and Invalid have no updater here
            // and report false.
            default: { return false; } break;
        }

        return true;
    }

    /// <summary>
    /// Runs the intro in order: chasing until a tap, 0.5 s of swooping, 1.5 s of camera panning,
    /// then ending once the final countdown, any speed change and the fade-in are all done.
    /// </summary>
    private void UpdateIntro()
    {
        switch( m_LevelState )
        {
            case ELevelState.IntroChasing:
                {
                    // The intro swoop can start without a tap if this option is on, the fade-in is
                    // at least half done, music is enabled and the main music has not started.
                    if(    Tuner.EnableKaikuEasterEgg
                        && BlackScreenFader1.HalfFadedIn
                        && SaveManager.Music
                        && !Game.SoundManager.IsPlayingMusicMain )
                    {
                        TapAction();
                    }
                }
                break;

            case ELevelState.IntroSwooping:
                {
                    if( m_PauseTimer <= 0f )
                    {
                        SwitchState( ELevelState.IntroCameraPan );
                    }
                    else
                    {
                        m_PauseTimer -= Time.deltaTime;
                    }
                }
                break;

            case ELevelState.IntroCameraPan:
                {
                    if( m_PauseTimer <= 0f )
                    {
                        SwitchState( ELevelState.IntroEnding );
                    }
                    else
                    {
                        m_PauseTimer -= Time.deltaTime;

                        if( m_IntroRemoveBackground )
                        {
                            // With the default constants the countdown starts at 1.5, which equals
                            // the removal threshold, so the background is removed on the first
                            // frame of the pan.
                            if( m_PauseTimer <= LEVEL_INTRO_TIME_BACKGROUND_REMOVE )
                            {
                                m_IntroRemoveBackground = false;
                                Game.SceneBackground.RemoveBeforeSwitch();
                            }
                        }

                        // During the last 0.5 s, the intro break speed and normal dust are
                        // requested. The m_LevelSpeedChanging check prevents this while a speed
                        // change is in progress.
                        if( m_PauseTimer <= LEVEL_INTRO_TIME_BACK_PAUSE )
                        {
                            if( !m_LevelSpeedChanging )
                            {
                                SetIntroBreakSpeed();
                                SwitchDustMode( ELevelDustMode.Normal );
                            }
                        }
                    } 
                }
                break;

            case ELevelState.IntroEnding:
                {
                    // All three must hold before leaving the intro. Until then the countdown keeps
                    // going below zero, which does no harm.
                    if( m_PauseTimer <= 0f && !m_LevelSpeedChanging && !BlackScreenFader1.IsFadingIn )
                    {
                        Game.Intro = false;

                        // After the intro the run goes to the tutorial if one is due, else to the
                        // warp offer if the player can afford it, else to a normal level start.
                        if( SaveManager.IsTutorial() )
                        {
                            SwitchState( ELevelState.Tutorial );
                        }
                        else if( Game.PopUpManager.LevelWarp.CanAfford() )
                        {
                            SwitchState( ELevelState.LevelWarpScreen );
                        }
                        else
                        {
                            SwitchState( ELevelState.LevelStartPause );
                        }
                    }
                    else
                    {
                        m_PauseTimer -= Time.deltaTime;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Enters the tutorial directly; the entry action sets the tutorial speed.
    /// </summary>
    public void SetTutorial()
    {
        SwitchState( ELevelState.Tutorial );
    }

    /// <summary>
    /// Waits until no fade is running, then starts the tutorial, HUD, background effect and music
    /// once. Game.Tutorial.Active then keeps this from running again.
    /// </summary>
    private void UpdateTutorial()
    {
        if(    !BlackScreenFader1.IsFading
            && !Game.Tutorial.Active )
        {
            Game.Tutorial.Activate();
            Game.PlayerManager.ShowHud( true, false );
            Game.HudDistances.ResetShownDistance();
            Game.BackgroundEffect.Active = true;

            Game.SoundManager.StartLevelMusic();
        }
    }

    /// <summary>
    /// Waits for the fader to initialise. Outside promo mode it also waits for a player to exist,
    /// and nothing advances until both are true.
    /// </summary>
    private void UpdateStartingUp()
    {
        if(    BlackScreenFader1.Initialized )
        {
            if( Tuner.PromoMode )
            {
                m_CurrentLevel = 0;
                ChangePromoLevel();

                SwitchState( ELevelState.FadingInPause );
            }
            else if( Game.PlayerManager.Player != null )
            {
                m_LevelRewardScript.Hide();

                // Sets level 1 for a moment so that the level-1 colours, speed and first distance
                // target are computed. The level then goes back to 0, because LevelStartSettingUp
                // adds 1 to it.
                m_CurrentLevel = 1;
                SetLevelValues();
                CalculateSpeed();
                m_CurrentLevel = 0;

                GameAnalyticsCache.AddEvent("LevelStart:"+SaveManager.PlayerShip.Name);
                MonoBehaviourSingletonPersistent<OctopusClient>.Instance.CurrentPlayRecord.GameStart(SaveManager.PlayerShip.Name);
                SwitchState( ELevelState.FadingInPause );
            }
        }
    }

    /// <summary>
    /// Counts down the 0.5 s pause and then starts the fade-in. If background objects are enabled,
    /// it also waits until they report available.
    /// </summary>
    private void UpdateFadeInPause()
    {
        m_PauseTimer -= Time.deltaTime;
        if( m_PauseTimer <= 0f )
        {
            // This condition amounts to: background objects are disabled, or they are available.
            if(    !Tuner.EnableBackgroundObjects
                || (    Tuner.EnableBackgroundObjects
                     && Game.PrefabBackgroundObjects.IsAvailable() ) )
            {
                BlackScreenFader1.CreateFade( EFade.In );

                if(  Tuner.PromoMode )
                {
                    SwitchState( ELevelState.FadingInProgress );
                }
                else if( Game.Intro )
                {
                    SwitchState( ELevelState.IntroChasing );
                }
                else if( SaveManager.IsTutorial() )
                {
                    SwitchState( ELevelState.Tutorial );
                }
                else
                {
                    SwitchState( ELevelState.FadingInProgress );
                }
            }
        }
    }

    /// <summary>
    /// Promo mode keeps blending its palette while the fade runs. Both modes leave this state only
    /// after the fade has finished.
    /// </summary>
    private void UpdateFadeInProgress()
    {
        if( Tuner.PromoMode )
        {
            UpdatePromoColors( false );
            if(    !BlackScreenFader1.IsFading )//Wait after intro fade to start level
            {
                SwitchState( ELevelState.LevelProgress );
            }
        }
        else
        {
            if( !BlackScreenFader1.IsFading )
            {
                if( Game.PopUpManager.LevelWarp.CanAfford() )
                {
                    SwitchState( ELevelState.LevelWarpScreen );
                }
                else
                {
                    SwitchState( ELevelState.LevelStartPause );
                }
            }
        }
    }

    /// <summary>
    /// The timer runs only while the warp popup is open. If it runs out first, the popup is hidden
    /// and the run starts normally at the next level.
    /// </summary>
    private void UpdateLevelWarpScreen()
    {
        if( Game.PopUpManager.LevelWarp.IsOpen )
        {
            m_PauseTimer -= Time.deltaTime;
            if( m_PauseTimer <= 0f )
            {
                HideLevelWarpSelection();
                SwitchState( ELevelState.LevelStartPause );
            }
        }
    }

    /// <summary>
    /// If the resurrect offer times out while open, it is handled as declined: the final orbs are
    /// shown and the state becomes Invalid.
    /// </summary>
    private void UpdateResurrectScreen()
    {
        if( Game.PopUpManager.Resurrect.IsOpen )
        {
            m_PauseTimer -= Time.deltaTime;
            if( m_PauseTimer <= 0f )
            {
                HideResurrectSelection( false );
            }
        }
    }

    /// <summary>
    /// Waits Tuner.LevelStartPause seconds before the next level is set up.
    /// </summary>
    private void UpdateLevelStartPause()
    {
        m_PauseTimer -= Time.deltaTime;
        if( m_PauseTimer <= 0f )
        {
            SwitchState( ELevelState.LevelStartSettingUp );
        }
    }

    /// <summary>
    /// Shows this level's title stripe. m_CurrentLevel was already raised by the SettingUp entry,
    /// so level 1 uses index 0.
    /// </summary>
    private void UpdateLevelStartSettingUp()
    {
        int levelTextIndex = m_CurrentLevel - 1;
        m_LevelTitles[ levelTextIndex ].ShowStripe();

        SwitchState( ELevelState.LevelStartTitle );
    }

    /// <summary>
    /// Waits until the title stripe starts fading out, then finishes the level start and enters
    /// LevelProgress.
    /// </summary>
    private void UpdateLevelStartTitle()
    {
        int levelTextIndex = m_CurrentLevel - 1;
        if( m_LevelTitles[ levelTextIndex ].IsFadingOut() )
        {
            //Level warp will use this state to forcefully jump to different level
            if( m_WarpLevel == -1 )
            {
                // After a normal start of level 2 or higher, the speed and a new cumulative
                // distance target are computed here. Level 1 got them in UpdateStartingUp. A warp
                // start skips this block, including the best-stage update.
                if( m_CurrentLevel > 1 )
                {
                    CalculateSpeed();
                }

                //Check and update high score
                if( m_CurrentLevel > SaveManager.BestStage )
                {
                    // Stores the new best stage and writes it to PlayerPrefs at once.
                    SaveManager.BestStage = m_CurrentLevel;
                    SaveManager.SaveBestStage();

                    PlayerPrefs.Save();
                }
            }
            // Clears the warp so that later level starts use the normal increment.
            m_WarpLevel = -1;

            if( Tuner.DebugLevelTime )
            {
                m_LevelTimer = 0f;
                m_LevelTimer += Time.deltaTime;
            }

            // From level 2 onward the next pocket is selected and SwitchPhase is called; level 1
            // keeps the initial pocket.
            if( m_CurrentLevel > 1 )
            {
                PocketData.Instance.MoveToNextPocket();
                SwitchPhase();
            }

            Game.PlayerManager.UpdateEquipSlots();

            //Force all spawning features to spawn something on their first spawn for the first level
            if( m_CurrentLevel == 1 )
            {
                // Set only on level 1, so spawners produce something on their first spawn.
                Game.StructureManager.ForceSpawn = true;
            }

            SwitchState( ELevelState.LevelProgress );
        }
    }

    /// <summary>
    /// Waits for the reward HUD to appear, which happens after the fireworks, then resets the
    /// camera pan.
    /// </summary>
    private void UpdateLevelGoalCollect()
    {
        if( Game.HudLevelReward.Active ) //Wait for fireworks
        {
            Game.SceneCameraScript.ResetPanning();

            SwitchState( ELevelState.LevelGoalReward );
        }
    }

    /// <summary>
    /// Waits for the reward HUD to close before starting the next level's pause.
    /// </summary>
    private void UpdateLevelGoalReward()
    {
        if( !Game.HudLevelReward.Active )//Wait for award score
        {
            SwitchState( ELevelState.LevelStartPause );
        }
    }

    /// <summary>
    /// In promo mode distance is not tracked; instead, every Tuner.PromoMusicTime seconds the level
    /// changes. Otherwise distance advances only while the player is alive.
    /// </summary>
    private void UpdateLevelProgress()
    {
        if( Tuner.PromoMode )
        {
            UpdatePromoColors( false );

            // When the countdown runs out it is refilled before the level changes, so the changes
            // repeat at a fixed interval.
            m_PromoMusicTimer -= Time.deltaTime;
            if( m_PromoMusicTimer <= 0f )
            {
                m_PromoMusicTimer = Tuner.PromoMusicTime;
                ChangePromoLevel();
            }
        }
        else if( !Game.PlayerManager.PlayerKilled )
        {
            if( Tuner.DebugLevelTime )
            {
                m_LevelTimer += Time.deltaTime;
            }

            float defaultSpeed = DifficultyData.LevelSpeedDefault;
            float currentSpeed = Game.SpeedManager.CurrentLevelSpeed;

            // The default speed cancels out, so the step is the frame time multiplied by the
            // current speed. For example, 0.02 s at speed 30 adds 0.6.
            m_DistanceIncrease = Time.deltaTime * defaultSpeed * currentSpeed / defaultSpeed;
            m_DistanceValue += m_DistanceIncrease;
            m_DistanceRounded = Mathf.RoundToInt( m_DistanceValue );
            
            // The distance target is cumulative, so this is reached when the total distance
            // covered this run passes the end of this level.
            if( m_DistanceValue >= m_DistanceTarget )
            {
                // While a Boost consumable is active, the goal is put off and is checked again
                // each frame until the boost ends.
                if( !Game.BoosterActivation.Active ||
                     (    Game.BoosterActivation.Active
                       && Game.BoosterActivation.ActiveType != EConsumableType.Boost ) )
                {
                    SwitchState( ELevelState.LevelGoalCollect );
                }
            }
        }
    }

    //Special item boosting
    private void UpdateItemBoosting()
    {
        // Adds distance the same way as UpdateLevelProgress, but without checking whether the
        // player has been killed.
        float defaultSpeed = DifficultyData.LevelSpeedDefault;
        float currentSpeed = Game.SpeedManager.CurrentLevelSpeed;

        m_DistanceIncrease = Time.deltaTime * defaultSpeed * currentSpeed / defaultSpeed;
        m_DistanceValue += m_DistanceIncrease;
        m_DistanceRounded = Mathf.RoundToInt( m_DistanceValue );

        // Reaching the level target ends the boost and goes to the goal.
        if( m_DistanceValue >= m_DistanceTarget )
        {
            SetNormalSpeed();
            SwitchState( ELevelState.LevelGoalCollect );
        }

        // Reaching the boost distance only restores normal speed; the state does not change here.
        if( m_DistanceRounded >= m_TravelBoostDistance )
        {
            SetNormalSpeed();
        }
    }

    /// <summary>
    /// Does nothing unless overcharge mode is enabled. During overcharge, the dust switches between
    /// black and white warp on loud music frames.
    /// </summary>
    private void UpdateOverdrive()
    {
        if( !Tuner.EnableOverChargeMode )
        {
            return;
        }

        if( Game.PlayerManager.OverCharge )
        {
            // The band volume is multiplied by 10 and capped at 1: a reading of 0.07 gives 0.7,
            // which switches the dust, and 0.03 gives 0.3, which does not.
            float band10 = MusicBeatData.BandVol( 10f, 120f );
            band10 *= 10f;
            float power = Mathf.Min( band10, 1f );
            
            if( power >= 0.5f )
            {
                if( m_DustMode == ELevelDustMode.BlackWarp )
                {
                    SwitchDustMode( ELevelDustMode.WhiteWarp );
                }
                else if( m_DustMode == ELevelDustMode.WhiteWarp )
                {
                    SwitchDustMode( ELevelDustMode.BlackWarp );
                }
            }
        }
        else
        {
            // When overcharge ends while the dust is in Overdrive mode, it goes back to Normal
            // unless extreme speed is on.
            if( m_DustMode == ELevelDustMode.Overdrive )
            {
                if( m_ExtremeSpeed )
                {
                    if( m_DustMode == ELevelDustMode.WhiteWarp )
                    {

                        SwitchDustMode( ELevelDustMode.BlackWarp );
                    }
                }
                else
                {
                    SwitchDustMode( ELevelDustMode.Normal );
                }
            }
        }
    }

    /// <summary>
    /// Returns true whenever the intro is in its chasing state, even if this tap does not start the
    /// swoop, and false in every other state.
    /// </summary>
    public bool TapAction()
    {
        if( m_LevelState != ELevelState.IntroChasing )
        {
            return false;
        }

        bool isSwitched = false;

        // A tap starts the swoop when no fade-in is running, or when the fade-in is at least a
        // quarter or half done.
        if( !BlackScreenFader1.IsFadingIn )
        {
            isSwitched = true;
        }
        else if( BlackScreenFader1.QuarterFadedIn || BlackScreenFader1.HalfFadedIn )
        {
            isSwitched = true;
        }

        if( isSwitched && ( m_LevelState == ELevelState.IntroChasing ) )
        {
            SwitchState( ELevelState.IntroSwooping );
        }

        return true;
    }

    /// <summary>
    /// Darkens a 0–255 colour by the area offset, which is multiplied by 255. Any channel that ends
    /// at or below 0 is set to 25.
    /// </summary>
    public Vector3 ApplyColorOffset( Vector3 color )
    {
        float offset = AreaData.ColorOffset;
        
        offset *= 255f;
        
        color.x -= offset;
        color.y -= offset;
        color.z -= offset;

        // With an offset of 0.1, which becomes 25.5, the colour (20, 100, 200) becomes (25, 74.5,
        // 174.5): the first channel fell below 0 and was set to 25.
        if( color.x <= 0f ) { color.x = 25f; }
        if( color.y <= 0f ) { color.y = 25f; }
        if( color.z <= 0f ) { color.z = 25f; }

        return color;
    }

    /// <summary>
    /// Loads the palettes for this level and the next, darkens them, and resets the blend.
    /// UpdateColors then moves toward the next palette while the next speed change runs.
    /// </summary>
    private void SetColors()
    {
        int level = m_CurrentLevel;

        m_BackgroundColorFrom = ColorData.Instance.GetColorGameBackground( level );
        m_BackgroundColorTo = ColorData.Instance.GetColorGameBackground( level + 1 );

        m_ForegroundColorFrom = ColorData.Instance.GetColorGameForeground( level );
        m_ForegroundColorTo = ColorData.Instance.GetColorGameForeground( level + 1 );

        m_StructureColorFrom = ColorData.Instance.GetColorGameStructure( level );
        m_StructureColorTo = ColorData.Instance.GetColorGameStructure( level + 1 );

        m_EffectColorFrom = ColorData.Instance.GetColorGameEffect( level );
        m_EffectColorTo = ColorData.Instance.GetColorGameEffect( level + 1 );
        
        // The background, foreground and structure colours get the area offset; the effect colours
        // do not.
        m_BackgroundColorFrom = ApplyColorOffset( m_BackgroundColorFrom );
        m_BackgroundColorTo   = ApplyColorOffset( m_BackgroundColorTo );

        m_ForegroundColorFrom = ApplyColorOffset( m_ForegroundColorFrom );
        m_ForegroundColorTo   = ApplyColorOffset( m_ForegroundColorTo );

        m_StructureColorFrom = ApplyColorOffset( m_StructureColorFrom );
        m_StructureColorTo   = ApplyColorOffset( m_StructureColorTo );

        m_ColorTimer = 0f;
        m_ColorTime = LEVEL_SPEED_CHANGE_TIME;

        // A forced update with the timer at 0 applies the From colours straight away.
        UpdateColors( true );
    }

    /// <summary>
    /// Speed and distance target for the warp level itself. The earlier target becomes
    /// m_DistancePrevious. For a warp to 5, the target is the total for levels 1 to 5, and the
    /// previous value is the total for levels 1 to 4 set in SetWarp.
    /// </summary>
    protected void SetAfterWarpSpeed()
    {
        m_CurrentLevel = m_WarpLevel;

        CalculateSpeed();

        // The extreme-speed flag and black-warp dust are turned on only if the flag was off and
        // the warp level has reached the extreme-speed start level. Otherwise the flag is cleared
        // and Normal dust is used.
        if( !m_ExtremeSpeed && m_CurrentLevel >= Tuner.ExtremeSpeedStartLevel )
        {
            SwitchDustMode( ELevelDustMode.BlackWarp );

            m_ExtremeSpeed = true;
        }
        else
        {
            SwitchDustMode( ELevelDustMode.Normal );
            m_ExtremeSpeed = false;
        }
    }

    /// <summary>
    /// Sets the warp level's colours at once, with no blend. The skybox tint is updated directly.
    /// </summary>
    protected void SetAfterWarpColors()
    {
        int level = m_WarpLevel;

        m_BackgroundColorCurrent = ColorData.Instance.GetColorGameBackground( level );
        m_BackgroundColorCurrent = ApplyColorOffset( m_BackgroundColorCurrent );
        m_BackgroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Background, m_BackgroundColorCurrent );
        RenderSettings.skybox.SetColor( "_Tint", m_BackgroundColor );

        m_ForegroundColorCurrent = ColorData.Instance.GetColorGameForeground( level );
        m_ForegroundColorCurrent = ApplyColorOffset( m_ForegroundColorCurrent );
        m_ForegroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Foreground, m_ForegroundColorCurrent );

        m_StructureColorCurrent = ColorData.Instance.GetColorGameStructure( level );
        m_StructureColorCurrent = ApplyColorOffset( m_StructureColorCurrent );
        m_StructureColor = ColorUtils.GetGameColorFromValue( EGameColor.Structure, m_StructureColorCurrent );

        // As in SetColors, the effect colour gets no area offset.
        m_EffectColorCurrent = ColorData.Instance.GetColorGameEffect( level );
        m_EffectColor = ColorUtils.GetGameColorFromValue( EGameColor.Effect, m_EffectColorCurrent );
    }

    /// <summary>
    /// Blends the four palettes only when forced or during a NextLevel speed change. The timer is
    /// capped at m_ColorTime, so the factor stays between 0 and 1.
    /// </summary>
    private void UpdateColors( bool forced )
    {
        if(    forced
            || ( m_LevelSpeedChanging && m_LevelSpeedType == ELevelSpeedType.NextLevel ) )
        {
            if( !forced )
            {
                m_ColorTimer += Time.deltaTime;
                if( m_ColorTimer > m_ColorTime )
                {
                    m_ColorTimer = m_ColorTime;
                }
            }

            // With m_ColorTime at 1 s, the factor is 0.25 after 0.25 s: a quarter of the way from
            // this level's palette to the next.
            m_BackgroundColorCurrent = Vector3.Lerp( m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime );
            m_BackgroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Background, m_BackgroundColorCurrent );
            if( !Game.BombManager.Active )//Explosion flash has priority
            {
                RenderSettings.skybox.SetColor( "_Tint", m_BackgroundColor );
            }

            m_ForegroundColorCurrent = Vector3.Lerp( m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime );
            m_ForegroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Foreground, m_ForegroundColorCurrent );

            m_StructureColorCurrent = Vector3.Lerp( m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime );
            m_StructureColor = ColorUtils.GetGameColorFromValue( EGameColor.Structure, m_StructureColorCurrent );

            m_EffectColorCurrent = Vector3.Lerp( m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime );
            m_EffectColor = ColorUtils.GetGameColorFromValue( EGameColor.Effect, m_EffectColorCurrent );
        }
    }

    /// <summary>
    /// Every 0.15 s, it gives each of the four colours its own random grey. All three channels get
    /// one shared value from 50 to 245, so the result is always a grey shade.
    /// </summary>
    protected void UpdateWarpColors()
    {
        m_WarpColorTimer -= Time.deltaTime;
        if( m_WarpColorTimer <= 0f )
        {
            m_WarpColorTimer = WARP_COLOR_TIME;
            
            // Only the background colour changes the skybox tint; the other three colours are only
            // stored.
            float randomColor = Random.Range( WARP_COLOR_MIN, WARP_COLOR_MAX );

            m_WarpColor.x = randomColor;
            m_WarpColor.y = randomColor;
            m_WarpColor.z = randomColor;
            m_BackgroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Background,  m_WarpColor );
            RenderSettings.skybox.SetColor( "_Tint", m_BackgroundColor );

            randomColor = Random.Range( WARP_COLOR_MIN, WARP_COLOR_MAX );
            m_WarpColor.x = randomColor;
            m_WarpColor.y = randomColor;
            m_WarpColor.z = randomColor;
            m_ForegroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Foreground,  m_WarpColor );

            randomColor = Random.Range( WARP_COLOR_MIN, WARP_COLOR_MAX );
            m_WarpColor.x = randomColor;
            m_WarpColor.y = randomColor;
            m_WarpColor.z = randomColor;
            m_StructureColor = ColorUtils.GetGameColorFromValue( EGameColor.Structure,  m_WarpColor );

            randomColor = Random.Range( WARP_COLOR_MIN, WARP_COLOR_MAX );
            m_WarpColor.x = randomColor;
            m_WarpColor.y = randomColor;
            m_WarpColor.z = randomColor;
            m_EffectColor = ColorUtils.GetGameColorFromValue( EGameColor.Effect,  m_WarpColor );
        }
    }

    /// <summary>
    /// Picks the next promo palette from a bag of pocket indexes, without repeats until the bag is
    /// refilled. The blend goes from the current index to the chosen one.
    /// </summary>
    private void SetPromoColors()
    {
        int currentIndex = 0;
        int nextIndex = 0;

        int pocketCount = ColorData.Instance.GamePocketCount;
        if( pocketCount > 1 )
        {
            // The bag is refilled when fewer than 2 entries are left, leaving out the current
            // index. With 4 pockets and current index 3, it becomes {0, 1, 2}.
            if( m_ColorIndexes.Count < 2 )
            {
                m_ColorIndexes.Clear();
                for( int i = 0; i <= pocketCount - 1; ++i )
                {
                    if( i != m_ColorIndex )
                    {
                        m_ColorIndexes.Add( i );
                    }
                }
            }

            int index;
            // The first call picks the starting palette from the bag as well. With 4 pockets, that
            // could take 2 as the start and 0 as the next, leaving {1, 3}.
            if( m_ColorIndex == -1 )
            {
                index = Random.Range( 0, m_ColorIndexes.Count);
                currentIndex = m_ColorIndexes[ index ];
                m_ColorIndexes.RemoveAt( index );
            }
            else
            {
                currentIndex = m_ColorIndex;
            }
            index = Random.Range( 0, m_ColorIndexes.Count);
            nextIndex = m_ColorIndexes[ index ];
            m_ColorIndexes.RemoveAt( index );
        }

        // With 0 or 1 pockets both indexes stay 0, so the palette stays the same.
        m_ColorIndex = nextIndex;
        
        // Promo palettes are taken by pocket index and get no area offset.
        m_BackgroundColorFrom = ColorData.Instance.GetColorGameBackgroundWithIndex( currentIndex );
        m_BackgroundColorTo = ColorData.Instance.GetColorGameBackgroundWithIndex( nextIndex );
        
        m_ForegroundColorFrom = ColorData.Instance.GetColorGameForegroundWithIndex( currentIndex );
        m_ForegroundColorTo = ColorData.Instance.GetColorGameForegroundWithIndex( nextIndex );
        
        m_StructureColorFrom = ColorData.Instance.GetColorGameStructureWithIndex( currentIndex );
        m_StructureColorTo = ColorData.Instance.GetColorGameStructureWithIndex( nextIndex );

        m_EffectColorFrom = ColorData.Instance.GetColorGameEffectWithIndex( currentIndex );
        m_EffectColorTo = ColorData.Instance.GetColorGameEffectWithIndex( nextIndex );

        
        m_ColorTimer = 0f;
        m_ColorTime = Tuner.PromoColorTime;

        UpdatePromoColors( true );
    }

    /// <summary>
    /// Blends the promo palettes, with the timer scaled by the tunnel speed multiplier. When a
    /// blend finishes, the next pair is chosen at once.
    /// </summary>
    private void UpdatePromoColors( bool forced )
    {
        if( !forced )
        {
            m_ColorTimer += Tuner.TunnelSpeedMultiplier * Time.deltaTime;
            if( m_ColorTimer > m_ColorTime )
            {
                m_ColorTimer = m_ColorTime;
            }
        }
        
        m_BackgroundColorCurrent = Vector3.Lerp( m_BackgroundColorFrom, m_BackgroundColorTo, m_ColorTimer / m_ColorTime );
        m_BackgroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Background, m_BackgroundColorCurrent );
        RenderSettings.skybox.SetColor( "_Tint", m_BackgroundColor );
        
        m_ForegroundColorCurrent = Vector3.Lerp( m_ForegroundColorFrom, m_ForegroundColorTo, m_ColorTimer / m_ColorTime );
        m_ForegroundColor = ColorUtils.GetGameColorFromValue( EGameColor.Foreground, m_ForegroundColorCurrent );
        
        m_StructureColorCurrent = Vector3.Lerp( m_StructureColorFrom, m_StructureColorTo, m_ColorTimer / m_ColorTime );
        m_StructureColor = ColorUtils.GetGameColorFromValue( EGameColor.Structure, m_StructureColorCurrent );

        m_EffectColorCurrent = Vector3.Lerp( m_EffectColorFrom, m_EffectColorTo, m_ColorTimer / m_ColorTime );
        m_EffectColor = ColorUtils.GetGameColorFromValue( EGameColor.Effect, m_EffectColorCurrent );
        
        // The timer is capped exactly at m_ColorTime above, so this equality is true when the
        // blend is complete. SetPromoColors then resets the timer to 0.
        if( m_ColorTimer == m_ColorTime )
        {
            SetPromoColors();
        }
    }

    /// <summary>
    /// The first promo level is any level from 1 to 14, with speed but no distance target. Later
    /// changes go through SetPromoSpeedChange.
    /// </summary>
    private void ChangePromoLevel()
    {
        bool initial = m_CurrentLevel == 0;
        
        if( initial )
        {
            m_CurrentLevel = Random.Range( PROMO_LEVEL_MIN, PROMO_LEVEL_MAX + 1/*Random number is max exclusive*/ );
            CalculateSpeed( false );
        }
        else
        {
            int previousLevel = m_CurrentLevel;
            // Rerolls until the new level is more than 3 away from the previous one. From 7, only
            // 1–3 or 11–14 are accepted. The loop always runs at least once, because the level
            // starts equal to the previous one.
            while( m_CurrentLevel >= previousLevel - 3 && m_CurrentLevel <= previousLevel + 3 )
            {
                m_CurrentLevel = Random.Range( PROMO_LEVEL_MIN, PROMO_LEVEL_MAX + 1/*Random number is max exclusive*/ );
            }
            
            SetPromoSpeedChange();
        }
        
        SetLevelValues();
    }

    /// <summary>
    /// Returns every orb. Outside promo mode it also sets up the colour blend for the current
    /// level.
    /// </summary>
    private void SetLevelValues()
    {
        Game.OrbManager.ReturnAll();

        if( !Tuner.PromoMode )
        {
            SetColors();
        }
    }

    /// <summary>
    /// Called from the SettingUp entry. It shows the HUD, activates missions and the background
    /// effect, and resets enemies.
    /// </summary>
    private void LevelTitleShown()
    {
        ShowHud();

        Game.MissionManager.Active = true;

        // Music starts on level 1 without a warp only if it is not already playing, for example
        // after the tutorial. A warp always restarts the music.
        if( m_WarpLevel == -1 && m_CurrentLevel == 1 )
        {
            if( !Game.SoundManager.IsPlayingMusicMain )
            {
                Game.SoundManager.StartLevelMusic();
            }
        }
        else if( m_WarpLevel != -1 )
        {
            Game.SoundManager.StartLevelMusic();
        }

        Game.BackgroundEffect.Active = true;

        Game.EnemyManager.Reset();

        m_FirstSpawn = true;
    }

    /// <summary>
    /// Recomputes the speed and also rebuilds the cumulative distance target.
    /// </summary>
    protected void CalculateSpeed()
    {
        CalculateSpeed( true );
    }

    /// <summary>
    /// Replays levels 1 to m_CurrentLevel from the default speed. Level 1 adds no speed; level n
    /// adds (n + increase) / n. With increase 1, level 2 adds 1.5 and level 3 adds 1.33. At level 0
    /// the speed is only reset to default.
    /// </summary>
    protected void CalculateSpeed( bool setTargetDistance )
    {
        // The old target is kept as the previous mark, and the new total is summed from zero in
        // the loop.
        if( setTargetDistance )
        {
            m_DistancePrevious = m_DistanceTarget;
            m_DistanceTarget = 0f;
        }

        float defaultSpeed = DifficultyData.LevelSpeedDefault;
        float increaseSpeed = DifficultyData.LevelSpeedIncrease;

        float currentSpeed = defaultSpeed;
        Game.SpeedManager.SetLevelSpeed( currentSpeed );

        // The divider is 2 for level 2 and goes up by 1 for each later level, so the extra speed
        // per level shrinks toward 1 plus a small part of the increase.
        int divider = 2;

        for( int x = m_CurrentLevel, i = 0; i < x; i++ )
        {
            //Level 1
            if( i == 0 )
            {
                // Each target step reads the speed manager's current speed, so it is added after
                // that level's SetLevelSpeed.
                if( setTargetDistance )
                {
                    IncreaseTargetDistance();
                }
            }
            //Other levels
            else
            {
                // Example with increase 0.5 at level 4, divider 4: (4 + 0.5) / 4 = 1.125 is added.
                float increasePercentage = ( ( float )( divider ) + increaseSpeed ) / ( float )( divider );
                currentSpeed += increasePercentage; 
                Game.SpeedManager.SetLevelSpeed( currentSpeed );

                if( setTargetDistance )
                {
                    IncreaseTargetDistance();
                }
                
                divider++;
            }
        }
    }

    /// <summary>
    /// Adds one level's distance to the cumulative target: an allowed time multiplied by the
    /// current speed.
    /// </summary>
    private void IncreaseTargetDistance()
    {
        //Apply new speed for next level calculations
        float originalPercentage = Game.SpeedManager.OriginalSpeedPercentage;
        float currentSpeed = Game.SpeedManager.CurrentLevelSpeed;

        // The allowed time is the maximum level time divided by the speed percentage, but never
        // below the minimum. For example, 60 / 1.5 = 40 s, raised to 45 if the minimum is 45.
        float maxTime = DifficultyData.MaxLevelTime / originalPercentage;
        if( maxTime < DifficultyData.MinLevelTime )
        {
            maxTime = DifficultyData.MinLevelTime;
        }
        // For example, 45 s at speed 10 adds 450 distance units to the target.
        float target = maxTime * currentSpeed;
        m_DistanceTarget += target;
    }

    /// <summary>
    /// Starts the level-change boost visuals and the player afterburn sound, with false as its
    /// flag.
    /// </summary>
    public void SetLevelChangeEffect()
    {
        SetLevelChangeBoost( true );
        Game.SoundManager.PlayAfterburnPlayer( false );
    }

    public void SetGameOverDust()
    {
        SwitchDustMode( ELevelDustMode.GameOver );
    }

    /// <summary>
    /// The speed and dust methods below are empty in this class; calling them has an effect only
    /// through an override.
    /// </summary>
    protected virtual void SetIntroBreakSpeed()
    {
    }

    public virtual void SetTutorialBreakSpeed()
    {
    }

    public virtual void SetLevelSpeed( bool gameOver )
    {
    }

    public virtual void SetNormalSpeed()
    {
    }

    public virtual void SetCheatBoost()
    {
    }

    public void HideLevelWarpSelection()
    {
        Game.PopUpManager.Hide( EPopupType.LevelWarp );
    }

    /// <summary>
    /// The skip flag is read by the ShowResurrectSelection coroutine, which is started by name.
    /// </summary>
    public void SetResurrectMenu( bool skip )
    {
        m_ResurrectSkip = skip;

        StartCoroutine( "ShowResurrectSelection" );
    }

    /// <summary>
    /// Hides the HUD and waits for the speed shift to end. It then offers a resurrect, or ends the
    /// run: by game over in the tutorial, or with the final orb count when skipped or not allowed.
    /// </summary>
    private IEnumerator ShowResurrectSelection()
    {
        Game.PlayerManager.ShowHud( false, false );

        //Wait until player isn't invincible
        while( Game.SpeedManager.SpeedShift )
        {
            yield return new WaitForFixedUpdate();
        }

        // The tutorial never offers a resurrect.
        if( SaveManager.IsTutorial() )
        {
            Game.Instance.ActivateGameOver();
            SwitchState( ELevelState.Invalid );
        }
        else if( !m_ResurrectSkip )
        {
            // Final score, distance and rounded orbs are collected for the popup. After it opens,
            // the coroutine waits until the popup reports open, then enters ResurrectScreen.
            if( Game.PopUpManager.Resurrect.CanBeShown() )
            {
                //Wait so enemies are destroyed and player invincible
                yield return new WaitForFixedUpdate();

                Game.ScoreManager.CalculateFinalScore();
                int score = Game.ScoreManager.FinalScore;
                score = ExperienceData.GetMultipliedScore( score );
                int distance = TraveledDistance;
                // Orbs are rounded to whole numbers with halves away from zero, so 2.5 becomes 3.
                int orbs = (int)System.Math.Round( Game.PlayerManager.OrbsPerRun, 0, System.MidpointRounding.AwayFromZero );
                yield return StartCoroutine( Game.PopUpManager.Resurrect.SetStats() );

                yield return new WaitForFixedUpdate();

                Game.PopUpManager.Resurrect.Open( score, distance, orbs );

                //Wait until menu is approved
                while( !Game.PopUpManager.Resurrect.IsOpen )
                {
                    yield return new WaitForFixedUpdate();
                }
            
                // Starts the resurrect timeout; the timer is counted in UpdateResurrectScreen.
                SwitchState( ELevelState.ResurrectScreen );
            }
            else
            {
                Game.FinalOrbsCounter.Show();
                SwitchState( ELevelState.Invalid );
            }
        }
        else
        {
            Game.FinalOrbsCounter.Show();
            SwitchState( ELevelState.Invalid );
        }
    }

    /// <summary>
    /// Closes the resurrect popup. Accepting gives the player a second chance; declining shows the
    /// final orbs and stops the state machine in Invalid, which has no updater.
    /// </summary>
    public void HideResurrectSelection( bool resurrected )
    {
        Game.PopUpManager.Hide( EPopupType.Resurrect );

        if( resurrected )
        {
            Game.PlayerManager.ActivateSecondChance();
            SwitchState( ELevelState.ResurrectEffect );
        }
        else
        {
            Game.FinalOrbsCounter.Show();
            SwitchState( ELevelState.Invalid );
        }
    }

    private void ShowHud()
    {
        Game.PlayerManager.ShowHud( true, false );
        Game.HudDistances.ResetShownDistance();
    }
    
    /// <summary>
    /// Warps only forward; returns false if the target is not above the current level. It builds
    /// the target distance through the level before the warp level, and resets the speed to the
    /// level-1 value for the warp sequence.
    /// </summary>
    public virtual bool SetWarp( int nextLevel )
    {
        if( m_CurrentLevel < nextLevel )
        {
            m_PreviousLevel = m_CurrentLevel;
            m_WarpLevel = nextLevel;

            // For a warp from 2 to 5, the target becomes the total for levels 1 to 4.
            // SetAfterWarpSpeed later adds level 5.
            m_CurrentLevel = m_WarpLevel - 1;
            CalculateSpeed( true );

            // CalculateSpeed(false) with level 1 resets the speed to default and leaves the
            // targets unchanged.
            m_CurrentLevel = 1;
            CalculateSpeed( false );

            StopEncounter();

            // The sound gets the number of levels skipped: 3 for a warp from 2 to 5.
            int warpDifference = m_WarpLevel - m_PreviousLevel;
            Game.SoundManager.PlayWarp( warpDifference );

            m_WarpColorTimer = 0f;//Force change next update
            UpdateWarpColors();

            SwitchDustMode( ELevelDustMode.WhiteWarp );
            SwitchState( ELevelState.Warping );

            return true;
        }

        return false;
    }

    public virtual void SetSpeedBoost( int distance )
    {
    }

    /// <summary>
    /// Enabling zooms the camera out and uses black-warp dust unless extreme speed is on. Disabling
    /// resets the camera, updates the extreme-speed flag or dust, and starts the next level's
    /// pause.
    /// </summary>
    protected virtual void SetLevelChangeBoost( bool enable )
    {
        if( enable )
        {
            Game.SceneCameraScript.PanOutLevelChange();

            if( !m_ExtremeSpeed )
            {
                SwitchDustMode( ELevelDustMode.BlackWarp );
            }
        }
        else
        {
            Game.SceneCameraScript.ResetPanning();

            // The first time the level reaches the extreme-speed start level, the flag is set and
            // the dust is left as it is. In any other case the dust returns to Normal.
            if( !m_ExtremeSpeed && m_CurrentLevel >= Tuner.ExtremeSpeedStartLevel )
            {
                m_ExtremeSpeed = true;
            }
            else
            {
                SwitchDustMode( ELevelDustMode.Normal );
            }

            SwitchState( ELevelState.LevelStartPause );
        }
    }

    protected virtual void SetPromoSpeedChange()
    {
    }

    public virtual void SwitchDustMode( ELevelDustMode mode )
    {
    }

    protected virtual void SwitchPhase()
    {
    }

    /// <summary>
    /// True once the distance is within 50 units of the level target. For a target of 1000, this is
    /// true from 950.
    /// </summary>
    public bool CloseToLevelMark()
    {
        if( m_DistanceValue >= m_DistanceTarget - WARP_COLOR_MIN )
        {
            return true;
        }

        return false;
    }
    
    public void DisableHazards()
    {
        Game.EnemyManager.DisableEnemies();
    }
    
    //---------------------------------------------
    //  Freezing
    //---------------------------------------------
    public void Freeze()
    {
        // Freezes dust particles and then bullets, both through the Game.Level instance rather
        // than this object's own methods.
        Game.Level.FreezeDustParticles();
        Game.Level.FreezeBullets();
    }

    /// <summary>
    /// Undoes Freeze. The dust part is an empty virtual method in this class.
    /// </summary>
    public void Unfreeze()
    {
        UnfreezeDustParticles();
        UnfreezeBullets();
    }

    public void FreezeBullets()
    {
        Game.PlayerManager.Player.FreezeBullets();
        Game.EnemyManager.FreezeBullets();
    }

    public void UnfreezeBullets()
    {
        Game.PlayerManager.Player.UnfreezeBullets();
        Game.EnemyManager.UnfreezeBullets();
    }

    protected virtual void UnfreezeDustParticles() {}

    /// <summary>
    /// Does nothing unless explosion flash is enabled. The foreground flash is skipped during
    /// overcharge.
    /// </summary>
    public void ExplosionFlash()
    {
        if( Tuner.EnableExplosionFlash )
        {
            Game.PlayerManager.ShowBackgroundFlash();

            if( !Game.PlayerManager.OverCharge )
            {
                // The flash value is a random bright shade from 245 to 255.
                float color = Random.Range( 245f, 255f );
                Game.ForegroundMaterial.SetFlash( color );
            }
        }
    }

    #region Utils

    /// <summary>
    /// Everything in Update, including timers and colour blends, stops while the game is paused.
    /// </summary>
    protected bool CanUpdate()
    {
        if( Game.Paused )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Called by SetWarp before the warp starts; it is empty in this class.
    /// </summary>
    protected virtual void StopEncounter() {}


    #endregion
}
