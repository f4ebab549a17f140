/*
 * Loads the audio clips for the current scene and plays all music and sound effects through a set
 * of Unity AudioSources. Start works out the scene from which marker GameObject exists, reads that
 * scene's JSON list of clip names, loads each clip from Resources into a lowercase-keyed
 * dictionary, and creates the music sources and the per-effect source pools. Music plays on a main
 * or secondary source, and Update moves volume fades forward on each. Effects take turns over
 * fixed pools. Every effect source is tracked in parallel lists, so each frame its pitch can
 * follow Time.timeScale, it can be paused and resumed, and the counts of playing sounds can lower
 * the volume of new ones. Start must run before any Play method, and the Initialized flag reports
 * when it has.
 */
using UnityEngine;

using System.Collections.Generic;

using MiniJSON;

// SoundManager
public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Joined to each clip name read from JSON before Resources.Load, so the entry "sfx_click" is
	/// loaded from "Audio/sfx_click".
	/// </summary>
	private const string RESOURCE_PATH = "Audio/";

    /// <summary>
    /// One JSON asset per scene; Start reads only the one for the detected scene. Each must hold an
    /// array of arrays of clip-name strings. Null, empty and "0" entries are skipped.
    /// </summary>
    [SerializeField]
    private TextAsset audioCredits;
    [SerializeField]
    private TextAsset audioMenus;
    [SerializeField]
    private TextAsset audioIngame;

    // Volume levels
    private const float VOLUME_MUSIC = 0.35f;                           
    /// <summary>
    /// MIN/MAX pairs are passed to Random.Range so repeated plays vary slightly; where both are
    /// equal, such as the explosion and copter pairs, the result is always that one value. The
    /// public VOLUME_DECREASE_* values are subtracted once for each matching sound counted as
    /// playing.
    /// </summary>
    private const float VOLUME_CLICK = 0.45f;
    private const float VOLUME_CASH_REGISTER = 0.5f;
    private const float VOLUME_EXPLOSION_MIN = 0.35f;
    private const float VOLUME_EXPLOSION_MAX = 0.35f;
    /// <summary>
    /// With the explosion base of 0.35 and three explosions counted, a new one plays at 0.35 - 0.3
    /// = 0.05; with four counted the result is below zero and PlayExplosionObstacle skips the
    /// sound.
    /// </summary>
    public const float VOLUME_DECREASE_EXPLOSION = 0.1f;
    private const float VOLUME_EXPLOSION_PLAYER = 0.35f;
    private const float VOLUME_LASER_CHARGE_MIN = 0.2f;
    private const float VOLUME_LASER_CHARGE_MAX = 0.3f;
    private const float VOLUME_LASER_FIRE_MIN = 0.2f;
    private const float VOLUME_LASER_FIRE_MAX = 0.3f;
    private const float VOLUME_PLASMA_FIRE_MIN = 0.2f;
    private const float VOLUME_PLASMA_FIRE_MAX = 0.3f;
    private const float VOLUME_PLASMA_FIRE_OVERCHARGE_MIN = 0.2f;
    private const float VOLUME_PLASMA_FIRE_OVERCHARGE_MAX = 0.3f;
    private const float VOLUME_BULLET_FIRE_MIN = 0.2f;
    private const float VOLUME_BULLET_FIRE_MAX = 0.3f;
    private const float VOLUME_BULLET_HIT_MIN = 0.2f;
    private const float VOLUME_BULLET_HIT_MAX = 0.3f;
    private const float VOLUME_PLAYER_BOMB = 0.5f;
    private const float VOLUME_ENEMY_AFTERBURN_MIN = 0.4f;
    private const float VOLUME_ENEMY_AFTERBURN_MAX = 0.45f;
    private const float VOLUME_PLAYER_AFTERBURN_MIN = 0.4f;
    private const float VOLUME_PLAYER_AFTERBURN_MAX = 0.45f;
    private const float VOLUME_DODGE_ALARM_MIN = 0.4f;
    private const float VOLUME_DODGE_ALARM_MAX = 0.5f;
    private const float VOLUME_DODGE_WHOOSH_MIN = 0.4f;
    private const float VOLUME_DODGE_WHOOSH_MAX = 0.5f;
    private const float VOLUME_PLAYER_LASER_CHARGE_MIN = 0.325f;
    private const float VOLUME_PLAYER_LASER_CHARGE_MAX = 0.375f;
    private const float VOLUME_PLAYER_SHIELD_UP = 0.35f;
    private const float VOLUME_PLAYER_SHIELD_DOWN = 0.35f;
    private const float VOLUME_TOP_DRONE = 0.47f;
    private const float VOLUME_COLLECT_ORB_MIN = 0.35f;
    private const float VOLUME_COLLECT_ORB_MAX = 0.35f;
    /// <summary>
    /// Four collect-orb sounds counted give 0.35 - 4 * 0.035 = 0.21; about ten bring the volume to
    /// zero, and then the sound is skipped.
    /// </summary>
    public const float VOLUME_DECREASE_COLLECT_ORB = 0.035f;
    private const float VOLUME_COLLECT_CRATE = 0.26f;
    private const float VOLUME_CRATE_VALUE = 0.3f;
    private const float VOLUME_ORB_INCREASE_MIN = 0.35f;
    private const float VOLUME_ORB_INCREASE_MAX = 0.35f;
    public const float VOLUME_DECREASE_ORB_INCREASE = 0.035f;
    private const float VOLUME_KAIKU_INTRO_YELL_MIN = 0.425f;
    private const float VOLUME_KAIKU_INTRO_YELL_MAX = 0.5f;
    private const float VOLUME_KAIKU_INTRO_MIN = 0.3f;
    private const float VOLUME_KAIKU_INTRO_MAX = 0.4f;
    private const float VOLUME_KAIKU_MIN = 0.375f;
    private const float VOLUME_KAIKU_MAX = 0.45f;
    public const float VOLUME_CAR_PASSING_MIN = 0.375f;
    public const float VOLUME_CAR_PASSING_MAX = 0.425f;
    private const float VOLUME_COPTER_PASSING_MIN = 0.35f;
    private const float VOLUME_COPTER_PASSING_MAX = 0.35f;
    /// <summary>
    /// Used in three places: subtracted per playing copter when a new copter starts, added back by
    /// RaiseVolumeCopterPassing, and subtracted as a fixed amount by PlayOrbsIncrease when its
    /// muffle flag is off.
    /// </summary>
    public const float VOLUME_DECREASE_COPTER = 0.05f;
    public const float VOLUME_TRAIN_PASSING = 0.35f;
    /// <summary>
    /// A train sound plays at 0.35 minus 0.025 for each train sound of the same kind counted as
    /// playing, so three playing front-train sounds give 0.275. Unlike the copter, this result is
    /// not clamped at zero here.
    /// </summary>
    public const float VOLUME_DECREASE_TRAIN_PASSING = 0.025f;
    private const float VOLUME_SELECT_TARGET = 0.2f;
    public const float VOLUME_WARP = 0.325f;
    private const float VOLUME_FIREWORK_MIN = 0.3f;
    private const float VOLUME_FIREWORK_MAX = 0.375f;
    private const float VOLUME_MISSION_COMPLETE = 0.425f;
    private const float VOLUME_CONSUMABLE_APPEAR = 0.5f;
    private const float VOLUME_ADD_TO_INVENTORY = 0.7f;
    private const float VOLUME_BIG_SCORE = 0.375f;

    // Music names: Names and Lists must always be the same order!!!
	private const string MUSIC_MENUS = "music_menus";
	/// <summary>
	/// Music keys are looked up in the clip dictionary, which is keyed by each loaded clip's own
	/// lowercase name, so they must match the asset names listed in the JSON.
	/// </summary>
	private const string MUSIC_MENU_LAUNCH = "music_menu_launch";
	private const string MUSIC_CREDITS = "music_credits";
	private const string MUSIC_LEVEL_UP = "music_level_up";
    private const string MUSIC_INTRO = "music_intro";
    private const string MUSIC_INTRO_GOOSE = "music_intro_goose";
    private const string MUSIC_GAME_OVER = "music_game_over";
    private const string MUSIC_SHIELDS_UP = "music_shields_up";
    private const string MUSIC_OVERDRIVE = "music_overdrive";

    // Sound effects names: Names and Lists must always be the same order!!!
    private const string SFX_CLICK = "sfx_click";
    private const string SFX_CASH_REGISTER = "sfx_cash_register";
    private const string SFX_CRATE_ORBS = "sfx_crate_orbs";
    private const string SFX_CRATE_CUBES = "sfx_crate_cubes";
    /// <summary>
    /// Same key as the orb-crate sound, so the level-end reward and the orb crate value play the
    /// same clip.
    /// </summary>
    private const string SFX_LEVEL_REWARD = SFX_CRATE_ORBS;
	private const string SFX_WARP_STOP = "sfx_warp_stop";
	private const string SFX_DODGE_WHOOSH = "sfx_dodge_whoosh";
	private const string SFX_AFTERBURN_PLAYER = "sfx_afterburn_player";
	private const string SFX_EXPLOSION_PLAYER = "sfx_explosion_player";
	private const string SFX_PLAYER_BOMB = "sfx_bomb";
	private const string SFX_ENEMY_ENTER_AFTERBURN = "sfx_enemy_enter_afterburn";
	private const string SFX_ENEMY_LEAVE_AFTERBURN = "sfx_enemy_leave_afterburn";
    private const string SFX_COPTER_PASSING = "sfx_copter_passing";
	private const string SFX_PLAYER_CHARGE_LASER = "sfx_player_charge_laser";
	private const string SFX_PLAYER_SHOOT_PLASMA = "sfx_player_shoot_plasma";
    private const string SFX_TOP_DRONE_SHOOT = "sfx_top_drone_shoot";
	private const string SFX_BULLET_HIT = "sfx_bullet_hit";
	private const string SFX_SELECT_TARGET = "sfx_select_target";
	private const string SFX_COLLECT_ORB = "sfx_collect_orb";
	private const string SFX_COLLECT_CRATE = "sfx_collect_crate";
	private const string SFX_ORBS_INCREASE = "sfx_orbs_increase";
	private const string SFX_TRAIN_FRONT_PASSING = "sfx_train_front_passing";
	private const string SFX_TRAIN_BACK_PASSING = "sfx_train_back_passing";
	private const string SFX_CAR_PASSING = "sfx_car_passing";
    /// <summary>
    /// Lookup uses the string value, not the constant's name.
    /// </summary>
    private const string SFX_CONSUMABLE_APPEAR = "sfx_copter_thief_appear";
    private const string SFX_ADD_TO_INVENTORY = "sfx_add_to_inventory";
	private const string SFX_DODGE_ALARM = "sfx_dodge_alarm";
	private const string SFX_PLAYER_SHIELD_UP = "sfx_player_shield_up";
	private const string SFX_PLAYER_SHIELD_DOWN = "sfx_player_shield_down";
	private const string SFX_BIG_SCORE = "sfx_big_score";
	private const string SFX_PLAYER_SHOOT_LASER = "sfx_player_shoot_laser";
	private const string SFX_INTERCEPTOR_CHARGE = "sfx_interceptor_charge";
	private const string SFX_INTERCEPTOR_SHOOT = "sfx_interceptor_shoot";
	/// <summary>
	/// Same key as the second goose noise. In-game loading drops goose noises when the tuner flag
	/// is off, but the credits scene loads without that filter.
	/// </summary>
	private const string SFX_CREDITS_EASTER_EGG = "sfx_goose_noise_2";
	/// <summary>
	/// Fade lengths in seconds, selected by GetFadeTime.
	/// </summary>
	private static float FADE_TIME_VERY_FAST = 0.25f;
	private static float FADE_TIME_FAST = 0.5f;
	private static float FADE_TIME_NORMAL = 1.5f;
	private static float FADE_TIME_SLOW = 2.0f;
	private static float FADE_TIME_VERY_SLOW = 3.0f; 
	/// <summary>
	/// Indexed by AreaData.AreaIndex. In game, Start loads only the entry at the index current at
	/// load time, so a request for any other area key finds no clip and plays nothing.
	/// </summary>
	private static string[] MUSIC_AREA = new string[] { "music_area_01", "music_area_02", "music_area_03", "music_area_04", "music_area_05", "music_area_06" };
	/// <summary>
	/// Played without repeats through m_MusicKaikuSwoop, which PlayMusicKaikuSwoop draws from and
	/// SetMusicKaikuSwoop refills.
	/// </summary>
	private static string[] MUSIC_KAIKU_SWOOP = new string[] { "music_kaiku_swoop_1", "music_kaiku_swoop_2", "music_kaiku_swoop_3", "music_kaiku_swoop_4", "music_kaiku_swoop_5" };
    private static string[] SFX_EXPLOSION_OBSTACLE = new string[] { "sfx_explosion_obstacle_1", "sfx_explosion_obstacle_2", "sfx_explosion_obstacle_3" };
    private static string[] SFX_FIREWORK = new string[] { "sfx_firework_1", "sfx_firework_2" };
	private static string[] SFX_KAIKU_INTRO_NOISES = new string[] { "sfx_kaiku_intro_1", "sfx_kaiku_intro_2" };
	private static string SFX_KAIKU_INTRO_SWOOP = "sfx_kaiku_intro_swoop";
	private static string[] SFX_KAIKU_RANDOM_NOISES = new string[] { "sfx_kaiku_noise_1", "sfx_kaiku_noise_2", "sfx_kaiku_noise_3" };
	private static string[] SFX_GOOSE_RANDOM_NOISES = new string[] { "sfx_goose_noise_1", "sfx_goose_noise_2", "sfx_goose_noise_3", "sfx_goose_noise_4", "sfx_goose_noise_5" };
	private static string[] SFX_WARP = new string[] { "sfx_warp_1", "sfx_warp_2", "sfx_warp_3", "sfx_warp_4", "sfx_warp_5" };
	private static string[] SFX_TOP_DRONE = new string[] { "sfx_top_drone_1", "sfx_top_drone_2", "sfx_top_drone_3", "sfx_top_drone_4" };
    /// <summary>
    /// Playing one of these keys does not register its source for tracking, so that call leaves its
    /// pitch unscaled by Time.timeScale and keeps it out of PauseAudio. A source already in the
    /// list from an earlier sound stays there and is still scaled.
    /// </summary>
    private static string[] AUDIO_NO_SLOWDOWN_PITCH = new string[] { SFX_CLICK, SFX_CASH_REGISTER, SFX_ADD_TO_INVENTORY, SFX_FIREWORK[0], SFX_FIREWORK[1] };

    /// <summary>
    /// Set in Start from the marker object found. It picks the JSON asset and decides whether the
    /// gameplay pools exist; they are created only for InGame.
    /// </summary>
    private ESceneType m_SceneType = ESceneType.Invalid;

	// Music
	private AudioSource mainMusicSource;
    /// <summary>
    /// Lives on its own new GameObject, not on this component's object like mainMusicSource.
    /// </summary>
    private AudioSource secondaryMusicSource;
    /// <summary>
    /// Invalid means no fade is running; the UpdateFade methods do nothing until a SetFade call
    /// sets FadeIn or FadeOut.
    /// </summary>
    private EFadeState  m_MainFadeState = EFadeState.Invalid;
	private EFadeState  m_SecondaryFadeState = EFadeState.Invalid;
	
	// SFX
	private AudioSource sfxMainAudioSource;
	/// <summary>
	/// Dedicated to the character noises and the credits noise, so they don't cut off effects on
	/// the main sfx source.
	/// </summary>
	private AudioSource sfxSecondaryAudioSource;
    /// <summary>
    /// Each pooled array has a cursor. The Play method uses the source at the cursor, then moves
    /// the cursor on and wraps it to 0 at the array length. With 12 collect sources, the 13th call
    /// restarts source 0 even if it is still playing.
    /// </summary>
    private AudioSource[] sfxCollectAudioSource;
    /// <summary>
    /// Shared by PlayCollectOrb and PlayCollectCrate, which take turns over the same pool.
    /// </summary>
    private int collectSourceIndex;
	private AudioSource[] sfxOrbIncreaseAudioSource;
	private int orbIncreaseSourceIndex;
	/// <summary>
	/// Single sources like this one have no pool, so a new play restarts whatever it was playing.
	/// </summary>
	private AudioSource sfxCrateValueAudioSource;
	private AudioSource[] sfxExplosionEnemyAudioSource;
	private int enemyExplosionSourceIndex;
	private AudioSource sfxExplosionPlayerAudioSource;
	private AudioSource sfxPlayerBombAudioSource;
	private AudioSource[] sfxBulletFireAudioSource;
	/// <summary>
	/// Advanced by PlayTopDroneShoot, which plays through the bullet-fire pool.
	/// </summary>
	private int bulletFireSourceIndex;
	private AudioSource[] sfxBulletHitAudioSource;
	private int bulletHitSourceIndex;
    private AudioSource[] sfxLaserFireAudioSource;
	private int laserFireSourceIndex;
    private AudioSource[] sfxPlasmaFireAudioSource;
	private int plasmaFireSourceIndex;
	private AudioSource[] sfxInterceptorChargeAudioSource;
	private int interceptorChargeSourceIndex;
	private AudioSource[] sfxInterceptorFireAudioSource;
	private int interceptorFireSourceIndex;
	private AudioSource[] sfxTrainFrontPassingAudioSource;
	private int trainFrontPassingSourceIndex;
	private AudioSource[] sfxTrainBackPassingAudioSource;
	private int trainBackPassingSourceIndex;
	private AudioSource[] sfxCopterPassingAudioSource;
	private int copterPassingSourceIndex;
	private AudioSource[] sfxCarPassingAudioSource;
	private int carPassingSourceIndex;
	private AudioSource[] sfxPlayerLaserChargeAudioSource;
	private int playerLaserChargeSourceIndex;
	private AudioSource sfxWarpAudioSource;
	private AudioSource[] sfxSelectTargetAudioSource;
	private int selectTargetSourceIndex;
    private AudioSource sfxConsumableAppearAudioSource;
    private AudioSource sfxAddToInventoryAudioSource;
	private AudioSource[] sfxDodgeAlarmAudioSource;
	private int dodgeAlarmSourceIndex;
	private AudioSource sfxPlayerShieldUpAudioSource;
	private AudioSource sfxPlayerShieldDownAudioSource;
	private AudioSource sfxTopDroneAudioSource;
    private AudioSource[] sfxCashRegisterAudioSource;
	private int cashRegisterSourceIndex;
	private AudioSource[] sfxFireworkAudioSource;
	private int fireworkSourceIndex;
	private AudioSource sfxBigScoreAudioSource;

	// Current audio count
	private int m_ActiveExplosionSounds = 0;
	/// <summary>
	/// These counters are reset and recounted from the tracked sources in every UpdateAudio pass,
	/// so they reflect the sounds playing as of the last frame, not sounds started since.
	/// </summary>
	private int m_ActiveCopterSounds = 0;
	private int m_ActiveFrontTrainPassSounds = 0;
	private int m_ActiveBackTrainPassSounds = 0;
	private int m_ActiveCollectOrbSounds = 0;
	private int m_ActiveOrbIncreaseSounds = 0;

	// List to keep track of active gameplay audio sources
    private List<AudioSource> m_ActiveAudioSource = null;
	/// <summary>
	/// Parallel to m_ActiveAudioSource and m_ActiveAudioPaused; the same index refers to the same
	/// source. No entries are ever removed, so an index stays valid. The pitch stored is the
	/// requested base pitch, which UpdateAudio multiplies by Time.timeScale.
	/// </summary>
	private List<float> m_ActiveAudioPitch = null;
	/// <summary>
	/// Set by PauseAudio only for sources it actually paused, so ResumeAudio restarts only those.
	/// </summary>
	private List<bool> m_ActiveAudioPaused = null;
	
	// List to remember which kaiku swoop sounds have been player already
	private List<string> m_MusicKaikuSwoop = null;
	
	// Store music names when switching/resuming
    private string m_CurrentMusic;
    /// <summary>
    /// Remembered for ResumeLevelMusic, and compared by PlayEndlessPromoMusic so it never picks the
    /// same area track twice in a row.
    /// </summary>
    private string m_CurrentLevelMusic;
	/// <summary>
	/// Starts empty so the first pick in the repeat-avoiding loops accepts any entry.
	/// </summary>
	private string m_LastKaikuSound;
	
	// Keep track of music pauses
    private float m_ResumeTime;
    /// <summary>
    /// Each timer counts seconds from 0 up to its TimeMax, which comes from GetFadeTime.
    /// </summary>
    private float m_FadeMainTimer;
    private float m_FadeMainTimeMax;
    private float m_FadeSecondaryTimer;
    private float m_FadeSecondaryTimeMax;

	// Music Volume temp vectors
    private Vector3 m_FadeMainStart;
    /// <summary>
    /// Only the x component is used. Lerp runs on vectors whose y and z are zero, and x carries the
    /// volume.
    /// </summary>
    private Vector3 m_FadeMainEnd;
    private Vector3 m_FadeSecondaryStart;
    private Vector3 m_FadeSecondaryEnd;
    /// <summary>
    /// Holds the interpolated result; the fade methods read its x as the new volume.
    /// </summary>
    private Vector3 m_TempVector;

	/// <summary>
	/// Slot of the main music source in the tracking lists, -1 until main music is first
	/// registered. PauseAudio and ResumeAudio skip this slot so music keeps playing through a
	/// gameplay pause.
	/// </summary>
	private int m_ActiveMusicIndex = -1;

	// Music mute
	private bool m_SilentMusic;
	/// <summary>
	/// Volume saved when silencing starts and restored when it ends.
	/// </summary>
	private float m_PreviousMusicVolume;
       
	public enum EFadeState { Invalid, FadeIn, FadeOut};

    // Data to track loaded audio clips
    private List<Object>    m_AudioClipRefs;
    /// <summary>
    /// Keys are lowercase clip names. m_AudioClipRefs keeps the loaded objects so OnDestroy can
    /// unload them.
    /// </summary>
    private Dictionary<string, AudioClip> m_AudioClips;

    public ESceneType SceneType { get { return m_SceneType; } }

    /// <summary>
    /// Also requires volume above zero, so a track that has faded out to 0 but is still playing
    /// counts as not playing.
    /// </summary>
    public bool IsPlayingMusicMain
    {
        get { return (mainMusicSource != null && mainMusicSource.isPlaying && mainMusicSource.volume > 0); }
    }

    public bool IsPlayingMusicSecondary
    {
        get { return (secondaryMusicSource != null && secondaryMusicSource.isPlaying && secondaryMusicSource.volume > 0); }
    }
	
	// Fading
	public void SetFadeInMain()
	{
		SetFadeInMain(EMusicFadeTime.Normal);
	}

	/// <summary>
	/// Starts from the source's current volume, so a fade-in begun during a fade-out continues
	/// smoothly from wherever the volume is. From 0 with Normal, the volume ramps linearly from 0
	/// to 0.35 over 1.5 seconds.
	/// </summary>
	public void SetFadeInMain(EMusicFadeTime type)
	{
		m_FadeMainTimer = 0.0f;
		m_FadeMainTimeMax = GetFadeTime(type);
		m_FadeMainStart.x = mainMusicSource.volume;
		m_FadeMainEnd.x = VOLUME_MUSIC;
		m_MainFadeState = EFadeState.FadeIn;
	}

	public void SetFadeOutMain()
	{
		SetFadeOutMain(EMusicFadeTime.Normal);
	}

	/// <summary>
	/// Fades to 0 but never stops the source; when the fade ends the track keeps playing silently.
	/// </summary>
	public void SetFadeOutMain(EMusicFadeTime type)
	{
		m_FadeMainTimer = 0.0f;
		m_FadeMainTimeMax = GetFadeTime(type);
		m_FadeMainStart.x = mainMusicSource.volume;
		m_FadeMainEnd.x = 0.0f;
		m_MainFadeState = EFadeState.FadeOut;
	}
	
	public void SetFadeInSecondary()
	{
		SetFadeInSecondary(EMusicFadeTime.Normal);
	}

	/// <summary>
	/// Same scheme as the main fade-in, using the secondary timer, its start and end values, and
	/// its state.
	/// </summary>
	public void SetFadeInSecondary(EMusicFadeTime type)
	{
		m_FadeSecondaryTimer = 0.0f;
		m_FadeSecondaryTimeMax = GetFadeTime(type);
		m_FadeSecondaryStart.x = secondaryMusicSource.volume;
		m_FadeSecondaryEnd.x = VOLUME_MUSIC;
		m_SecondaryFadeState = EFadeState.FadeIn;
	}
	
	public void SetFadeOutSecondary()
	{
		SetFadeOutSecondary(EMusicFadeTime.Normal);
	}

	/// <summary>
	/// Fades the secondary source to 0 without stopping it.
	/// </summary>
	public void SetFadeOutSecondary(EMusicFadeTime type)
	{
		m_FadeSecondaryTimer = 0.0f;
		m_FadeSecondaryTimeMax = GetFadeTime(type);
		m_FadeSecondaryStart.x = secondaryMusicSource.volume;
		m_FadeSecondaryEnd.x = 0.0f;
		m_SecondaryFadeState = EFadeState.FadeOut;
	}

	/// <summary>
	/// Any value not handled by the switch falls back to the very-fast 0.25 seconds.
	/// </summary>
	public static float GetFadeTime(EMusicFadeTime type)
	{
		switch(type)
		{
		case EMusicFadeTime.Fast:
			return FADE_TIME_FAST;
		case EMusicFadeTime.Normal:
			return FADE_TIME_NORMAL;
		case EMusicFadeTime.Slow:
			return FADE_TIME_SLOW;
		case EMusicFadeTime.VeryFast:
			return FADE_TIME_VERY_FAST;
		case EMusicFadeTime.VerySlow:
			return FADE_TIME_VERY_SLOW;
		}
		return FADE_TIME_VERY_FAST;
	}
	
	public bool IsSilentMusic()
	{
		return m_SilentMusic;
	}
	
	/// <summary>
	/// Only acts when a main music source exists. If it is playing, enabling cuts its volume to 30%
	/// (0.35 becomes 0.105) after saving the old value, and disabling restores the saved value. If
	/// it is not playing, only the flag changes. While the flag is set, Update skips both fades, so
	/// the reduced volume holds.
	/// </summary>
	public void SetSilentMusic(bool enable)
	{
		if(mainMusicSource != null)
		{
			if(mainMusicSource.isPlaying)
			{
				// A second enable while already silent returns here; otherwise the already-reduced
				// volume would overwrite the saved one and disabling could not restore it.
				if(enable && m_SilentMusic)
				{
					return;
				}
				m_SilentMusic = enable;
				
				if(enable)
				{
					float volume = mainMusicSource.volume;
					m_PreviousMusicVolume = volume;
					mainMusicSource.volume = 0.3f * volume;
				}
				else
				{
					mainMusicSource.volume = m_PreviousMusicVolume;
				}
			}
			else
			{
				m_SilentMusic = enable;
			}
		}
	}
	
	/// <summary>
	/// Set only at the end of Start, once the clips, sources and tracking lists exist.
	/// </summary>
	private bool m_Initialized = false;
	
	public bool Initialized
	{
		get
		{
			return m_Initialized;
		}
	}

    /// <summary>
    /// Detects the scene by looking for marker objects in a fixed order: credits, then menus, then
    /// game. If none is found, the scene stays Invalid: no clips load, but the music sources, the
    /// sfx sources and the cash-register pool are still created.
    /// </summary>
    void Start()
	{        
        m_FadeMainStart = new Vector3();
        m_FadeMainEnd = new Vector3();
        m_FadeSecondaryStart = new Vector3();
        m_FadeSecondaryEnd = new Vector3();
        m_TempVector = new Vector3();
		
        // Initialize/Load Audio Data
        m_AudioClipRefs = new List<Object>();
        // Both collections are created before loading, so AddAudioClip can store into them.
        m_AudioClips = new Dictionary<string, AudioClip>();

        // Load the appropriate audio files
        m_SceneType = ESceneType.Invalid;
        // Stays null unless a marker is found, and it is read only when the scene type is valid.
        TextAsset stream = null;

        GameObject check = GameObject.Find("CreditsManager");
        if(check != null)
        {
            m_SceneType = ESceneType.Credits;

            stream = audioCredits;
        }
        else
        {
            check = GameObject.Find("MenuHub");
            if(check != null)
            {
                m_SceneType = ESceneType.Menus;

                stream = audioMenus;
            }
            else
            {
                check = GameObject.Find("Game");
                if(check != null)
                {
                    m_SceneType = ESceneType.InGame;

                    stream = audioIngame;
                }
            }
        }

        // The JSON is expected to parse to a list of lists; groups are walked in order and each
        // string entry becomes a candidate clip name.
        if (m_SceneType != ESceneType.Invalid)
        {
            string jsonString = stream.ToString();
            List<System.Object> audioList = Json.Deserialize(jsonString) as List<System.Object>;

            for (int groupIndex = 0; groupIndex < audioList.Count; groupIndex++)
            {
                List<System.Object> audioGroupList = audioList[groupIndex] as List<System.Object>;

                for (int i = 0; i < audioGroupList.Count; i++)
                {
                    string audioName = audioGroupList[i] as string;
                    
                    // Null, empty and "0" entries are placeholders and are never loaded.
                    if (audioName != null && !audioName.Equals(string.Empty) &&
                         !audioName.Equals("0"))
                    {
                        bool loadAudio = true;

                        // Filtering happens only in game; credits and menus load every listed
                        // name.
                        if (m_SceneType == ESceneType.InGame)
                        {                                
                            for (int j = 0; j < MUSIC_AREA.Length; j++)
                            {
                                // Drops every area track except the current one; with AreaIndex 2
                                // only "music_area_03" is loaded.
                                if (audioName.Equals(MUSIC_AREA[j]) && 
                                    AreaData.AreaIndex != j)
                                {
                                    // change to only load the area audio we need
                                    loadAudio = false;
                                    break;
                                }
                            }

							// The tuner flag picks which set of variants is loaded. The Play
							// methods switch arrays on the same flag, so they ask only for clips
							// this filter kept.
							if(Tuner.EnableKaikuEasterEgg)
							{
                                if (audioName.Equals(MUSIC_INTRO))
                                {
                                    // remove the kaiku intro, we use the intro goose music when 
                                    // the tuner is active
                                    loadAudio = false;
                                }

                                if (audioName.Equals(SFX_KAIKU_INTRO_SWOOP))
                                {
                                    // remove, we dont want to load the unused kaiku swoop
                                    loadAudio = false;
                                }

                                for (int j = 0; j < SFX_KAIKU_INTRO_NOISES.Length; j++)
                                {
                                    if (audioName.Equals(SFX_KAIKU_INTRO_NOISES[j]))
                                    {
                                        // remove, we want to use the kaiku random noises instead
                                        loadAudio = false;
                                        break;
                                    }
                                }

                                for (int j = 0; j < SFX_KAIKU_RANDOM_NOISES.Length; j++)
                                {
                                    if (audioName.Equals(SFX_KAIKU_RANDOM_NOISES[j]))
                                    {
                                        // remove, we want to use the goose ones instead
                                        loadAudio = false;
                                        break;
                                    }
                                }
							}
							else
							{
                                if (audioName.Equals(MUSIC_INTRO_GOOSE))
                                {
                                    // remove, we dont load the goose intro unless we are using the tuner
                                    loadAudio = false;
                                }

                                for (int j = 0; j < SFX_GOOSE_RANDOM_NOISES.Length; j++)
                                {
                                    if (audioName.Equals(SFX_GOOSE_RANDOM_NOISES[j]))
                                    {
                                        // remove, we want to use the kaiku ones instead
                                        loadAudio = false;
                                        break;
                                    }
                                }
							}
                        }

                        // Missing resources are skipped, and GetAudioClip later returns null for
                        // them, so their Play calls play nothing.
                        if (loadAudio)
                        {
                            // If the audio is set to load, add it to our resource holder
                            string resourcePath = RESOURCE_PATH + audioName;
                            // The clip is stored under the loaded asset's own name, which
                            // AddAudioClip lowercases, not under the JSON string.
                            Object resource = Resources.Load(resourcePath);
                            
                            if (resource != null)
                            {
                                m_AudioClipRefs.Add(resource);

                                AudioClip audioClip = resource as AudioClip;
                                AddAudioClip(audioClip.name, audioClip);
                            }
                        }
                    }
                }
            }
        }

        // Added to this GameObject, so it goes away with this component's object; the other
        // sources each get a new GameObject.
        mainMusicSource = gameObject.AddComponent<AudioSource>();

		// Secondary source to play unique music such as music_kaiku_intro during the endless
		// intro promo and outro credits crawl
        GameObject audioObject = new GameObject();
		audioObject.name = "Secondary Music Source";
		secondaryMusicSource = audioObject.AddComponent<AudioSource>();

        audioObject = new GameObject();
        audioObject.name = "Sfx Main Source";
        sfxMainAudioSource = audioObject.AddComponent<AudioSource>();

        // Secondary source to play unique sounds (kaiku, snarky comment etc)
        audioObject = new GameObject();
        audioObject.name = "Sfx Secondary Source";
        sfxSecondaryAudioSource = audioObject.AddComponent<AudioSource>();

        
        // Create all the AudioSources for the sfx and initialize them
		int total = 3;
		// The cash-register pool is created in every scene, outside the in-game branch, so
		// PlayCashRegister works in menus too.
		cashRegisterSourceIndex = 0;
		sfxCashRegisterAudioSource = new AudioSource[total];
		for(int i = 0; i < total; ++i)
		{
			audioObject = new GameObject();
			audioObject.name = "Sfx Cash Register Source";
			sfxCashRegisterAudioSource[i] = audioObject.AddComponent<AudioSource>();
		}
		
		// Every pool and single source from here on exists only in game; in other scenes these
		// fields stay null, and their Play methods must not be called there.
		if(m_SceneType == ESceneType.InGame)
        {
            m_CurrentLevelMusic = string.Empty;
			
            // In Game
            total = 10;
            fireworkSourceIndex = 0;
            sfxFireworkAudioSource = new AudioSource[total];
            for(int i = 0; i < total; ++i)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Firework Source";
                sfxFireworkAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

            // Pool sizes cap how many copies of a sound can overlap; one more call than the size
            // restarts the oldest source.
            total = 12;
			collectSourceIndex = 0;
            sfxCollectAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Collect Source";
                sfxCollectAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

			// Orb Increase
            total = 12;
			// The orb-increase sources share the object name used by the collect pool, but
			// PlaySoundEffect renames each object to its clip key on first play.
			orbIncreaseSourceIndex = 0;
    		sfxOrbIncreaseAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Collect Source";
    			sfxOrbIncreaseAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
	
			audioObject = new GameObject();
			audioObject.name = "Sfx Crate Value Source";
			sfxCrateValueAudioSource = audioObject.AddComponent<AudioSource>();
	
			total = 5;
			enemyExplosionSourceIndex = 0;
			sfxExplosionEnemyAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Enemy Explosion Source";
                sfxExplosionEnemyAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

            audioObject = new GameObject();
            audioObject.name = "Sfx Player Explosion Source";
            sfxExplosionPlayerAudioSource = audioObject.AddComponent<AudioSource>();

            audioObject = new GameObject();
            audioObject.name = "Sfx Bomb Source";
            sfxPlayerBombAudioSource = audioObject.AddComponent<AudioSource>();

			total = 5;
			bulletFireSourceIndex = 0;
            sfxBulletFireAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Bullet Fire Source";
                sfxBulletFireAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
	
            total = 5;
			bulletHitSourceIndex = 0;
            sfxBulletHitAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Bullet Hit Source";
                sfxBulletHitAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

            // Fire
			total = 3;
			laserFireSourceIndex = 0;
    		sfxLaserFireAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Laser Fire Source";
                sfxLaserFireAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
			
			total = 6;
			plasmaFireSourceIndex = 0;
            sfxPlasmaFireAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Plasma Fire Source";
                sfxPlasmaFireAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
	
            total = 5;
			interceptorChargeSourceIndex = 0;
		    sfxInterceptorChargeAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Interceptor Charge Source";
                sfxInterceptorChargeAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

            total = 5;
			interceptorFireSourceIndex = 0;
			sfxInterceptorFireAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
    			audioObject.name = "Sfx Interceptor Fire Source";
    			sfxInterceptorFireAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
			
			// Rate limit stuff
			// Trains
            total = 20;
			// Front and back train pools both use 20 sources, since the second loop reuses the
			// same total.
			trainFrontPassingSourceIndex = 0;
			sfxTrainFrontPassingAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Front Train Passing Source";
                sfxTrainFrontPassingAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

			trainBackPassingSourceIndex = 0;
			sfxTrainBackPassingAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Back Train Passing Source";
                sfxTrainBackPassingAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

			// Copter
            total = 10;
			// Copter callers keep the index that PlayCopterPassing returns, which is why this pool
			// is indexed from outside.
			copterPassingSourceIndex = 0;
			sfxCopterPassingAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Copter Passing Source";
                sfxCopterPassingAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
			
			// Car
			total = 16;
			carPassingSourceIndex = 0;
			sfxCarPassingAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Car Passing Source";
                sfxCarPassingAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

			// Player
			total = 2;
			// Only two sources, so charge sounds alternate between them; the index returned by
			// PlayPlayerChargeLaser goes to StopPlayerChargeLaser.
			playerLaserChargeSourceIndex = 0;
			sfxPlayerLaserChargeAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Player Laser Charge Source";
                sfxPlayerLaserChargeAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
			
			// Warp
			audioObject = new GameObject();
			audioObject.name = "Sfx Warp Source";
			sfxWarpAudioSource = audioObject.AddComponent<AudioSource>();

            // Target
			total = 5;
			selectTargetSourceIndex = 0;
			sfxSelectTargetAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Target Source";
                sfxSelectTargetAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }
            
			audioObject = new GameObject();
            audioObject.name = "Sfx Consumable Appear Source";
            sfxConsumableAppearAudioSource = audioObject.AddComponent<AudioSource>();

            audioObject = new GameObject();
            audioObject.name = "Sfx Add To Inventory Source";
            sfxAddToInventoryAudioSource = audioObject.AddComponent<AudioSource>();

			// Dodge
			total = 4;
			dodgeAlarmSourceIndex = 0;
		    sfxDodgeAlarmAudioSource = new AudioSource[total];
            for (int i = 0; i < total; i++)
            {
                audioObject = new GameObject();
                audioObject.name = "Sfx Dodge Alarm Source";
                sfxDodgeAlarmAudioSource[i] = audioObject.AddComponent<AudioSource>();
            }

			// Shields
			audioObject = new GameObject();
			audioObject.name = "Sfx Shield Up Source";
			sfxPlayerShieldUpAudioSource = audioObject.AddComponent<AudioSource>();
			
			audioObject = new GameObject();
			audioObject.name = "Sfx Shield Down Source";
			sfxPlayerShieldDownAudioSource = audioObject.AddComponent<AudioSource>();
	
			audioObject = new GameObject();
			audioObject.name = "Sfx Top Drone Source";
			sfxTopDroneAudioSource = audioObject.AddComponent<AudioSource>();

            audioObject = new GameObject();
            audioObject.name = "Sfx Big Score Source";
            sfxBigScoreAudioSource = audioObject.AddComponent<AudioSource>();

			// Music
			m_MusicKaikuSwoop = new List<string>();
			// The swoop list is filled only in game; PlayMusicKaikuSwoop needs it to exist.
			SetMusicKaikuSwoop();
		}

		// Empty, so the first noise pick never loops.
		m_LastKaikuSound = string.Empty;
		
		// Sfx tracking
		m_ActiveAudioSource = new List<AudioSource>();
		// The tracking lists are created in every scene, so SetAudioSource and UpdateAudio can run
		// outside the game too.
		m_ActiveAudioPitch = new List<float>();
		m_ActiveAudioPaused = new List<bool>();
		
		// Set after all sources and lists exist, so anyone checking Initialized can play sounds
		// right away.
		m_Initialized = true;
		
		// Registers this instance as a static reference in MusicBeatData.
		MusicBeatData.SoundManager = this;
	}

    /// <summary>
    /// Stops and destroys the main sfx AudioSource component, unloads every asset kept in
    /// m_AudioClipRefs with Resources.UnloadAsset, then clears the reference list and drops the
    /// clip dictionary.
    /// </summary>
    void OnDestroy()
    {
        if (sfxMainAudioSource != null)
		{
            sfxMainAudioSource.Stop();
            Destroy(sfxMainAudioSource);
        }
		
        // release the audio data
        if (m_AudioClipRefs != null)
        {
            foreach (Object item in m_AudioClipRefs)
            {
                Resources.UnloadAsset(item);
            }
            
            m_AudioClipRefs.Clear();
        }

        if (m_AudioClips != null)
        {
            m_AudioClips.Clear();
            m_AudioClips = null;
        }
    }

    /// <summary>
    /// Both branches run the same steps, gated by CanUpdate; when music is silenced, fades are
    /// frozen but effect pitch tracking still runs.
    /// </summary>
    void Update()
    {
        if (m_SceneType == ESceneType.Credits)
        {
            // always call on the credits menu, we dont have the game class
            if (CanUpdate() == true)
            {
                if (m_SilentMusic == false)
                {
                    UpdateFadeMain();
                    UpdateFadeSecondary();
                }
                UpdateAudio();
            }
        }
        else
        {
            // Make sure we aren't paused for accessibility
            if (CanUpdate() == true)
            {
                if (m_SilentMusic == false)
                {
                    UpdateFadeMain();
                    UpdateFadeSecondary();
                }
                UpdateAudio();
            }
        }
    }

	/// <summary>
	/// Each frame, applies Time.timeScale to the base pitch of every tracked playing source and
	/// recounts the gameplay sounds by GameObject name, which PlaySoundEffect sets to the clip key.
	/// With base pitch 1.2 and timeScale 0.5 the source plays at 0.6. During an active tutorial
	/// with the player alive nothing runs, so pitches and counters keep their last values.
	/// </summary>
	private void UpdateAudio()
	{
		if(m_ActiveAudioSource != null && m_ActiveAudioSource.Count > 0)
		{
			// Check for tutorial and stop sfx
			bool tutorialChecks = false;
			// Without a Game instance, as in menus and credits, updates always run.
			if (Game.Instance == null)
			{
				tutorialChecks = true;
			}
			if(Game.Instance != null)
			{
				if(Game.Tutorial.Active == false)
				{
					tutorialChecks = true;
				}
				else if(Game.PlayerManager.PlayerKilled)
				{
					tutorialChecks = true;
				}
			}
			
			if(tutorialChecks)
			{
				// Counters restart at zero every pass and include only sources found playing.
				m_ActiveExplosionSounds = 0;
				m_ActiveCopterSounds = 0;
				m_ActiveFrontTrainPassSounds = 0;
				m_ActiveBackTrainPassSounds = 0;
				m_ActiveCollectOrbSounds = 0;
				m_ActiveOrbIncreaseSounds = 0;
				
				float timeScale = Time.timeScale;

				for(int i = 0; i < m_ActiveAudioSource.Count; ++i)
				{
					// Paused or finished sources are skipped, so they keep their last pitch and
					// are not counted.
					if(m_ActiveAudioSource[i] != null && m_ActiveAudioSource[i].isPlaying)
					{
						float pitch = m_ActiveAudioPitch[i];
						
						pitch *= timeScale;
						
						m_ActiveAudioSource[i].pitch = pitch;
						
						// Count active audio for gameplay audio
						if(m_ActiveAudioSource[i].name.Equals(SFX_COLLECT_ORB))
						{
							m_ActiveCollectOrbSounds++;
						}
						else if(m_ActiveAudioSource[i].name.Equals(SFX_ORBS_INCREASE))
						{
							m_ActiveOrbIncreaseSounds++;
						}
						else if(m_ActiveAudioSource[i].name.Equals(SFX_COPTER_PASSING))
						{
							m_ActiveCopterSounds++;
						}
						else if(m_ActiveAudioSource[i].name.Equals(SFX_TRAIN_FRONT_PASSING))
						{
							m_ActiveFrontTrainPassSounds++;
						}
						else if(m_ActiveAudioSource[i].name.Equals(SFX_TRAIN_BACK_PASSING))
						{
							m_ActiveBackTrainPassSounds++;
						}
						else
						{
							// Any of the three obstacle explosion clips counts toward the
							// explosion total.
							for(int j = 0; j < SFX_EXPLOSION_OBSTACLE.Length; ++j)
							{
								if(m_ActiveAudioSource[i].name.Equals(SFX_EXPLOSION_OBSTACLE[j]))
								{
									m_ActiveExplosionSounds++;
									break;
								}
							}
						}						
					}
				}
			}
		}
	}

    /// <summary>
    /// Keys are lowercased; if a key already exists, the first clip stored under it is kept and
    /// later ones are ignored.
    /// </summary>
    public void AddAudioClip(string key, AudioClip audioClip)
    {
        key = key.ToLower();

        if (m_AudioClips.ContainsKey(key) == true)
        {
            return;
        }

        m_AudioClips.Add(key, audioClip);
    }

    /// <summary>
    /// Matching ignores case because both sides are lowercased. An unknown key returns null, which
    /// every Play path treats as "play nothing".
    /// </summary>
    public AudioClip GetAudioClip(string key)
    {
        key = key.ToLower();

        if (m_AudioClips.ContainsKey(key) == true)
        {
            return m_AudioClips[key];
        }

        return null;
    }

    /// <summary>
    /// Pauses every tracked source that is playing, except the main-music slot, and marks it so
    /// ResumeAudio knows which ones to restart.
    /// </summary>
    public void PauseAudio()
    {
       	if(m_ActiveAudioSource != null && m_ActiveAudioSource.Count > 0)
		{
			for(int i = 0; i < m_ActiveAudioSource.Count; ++i)
			{
				if(i == m_ActiveMusicIndex)
				{
					// skip pausing active music
					continue;
				}
				
				if(m_ActiveAudioSource[i] != null && m_ActiveAudioSource[i].isPlaying)
				{
					m_ActiveAudioPaused[i] = true;
					m_ActiveAudioSource[i].Pause();
				}
			}
		}        
    }

    /// <summary>
    /// Calls Play on each source PauseAudio marked and clears its mark; music is skipped, just as
    /// it was when pausing.
    /// </summary>
    public void ResumeAudio()
    {
		if(m_ActiveAudioSource != null && m_ActiveAudioSource.Count > 0)
		{
			for(int i = 0; i < m_ActiveAudioSource.Count; ++i)
			{
				if(i == m_ActiveMusicIndex)
				{
					// skip resuming active music
					continue;
				}
				
				if(m_ActiveAudioSource[i] != null && m_ActiveAudioPaused[i])
				{
					m_ActiveAudioPaused[i] = false;
					m_ActiveAudioSource[i].Play();
				}
			}
		}        
    }
	
	/// <summary>
	/// Finds the source in the tracking list by reference, or appends it with its current pitch and
	/// an unpaused flag. If it is found, it refreshes the stored base pitch and clears the paused
	/// flag. Returns the source's slot.
	/// </summary>
	private int SetAudioSource(AudioSource source)
	{
		int sourceIndex = -1;
		
		for(int i = 0; i < m_ActiveAudioSource.Count; ++i)
		{
			if(m_ActiveAudioSource[i] == source)
			{
				sourceIndex = i;
				break;
			}
		}
		
		if(sourceIndex == -1)
		{
			m_ActiveAudioSource.Add(source);
			m_ActiveAudioPitch.Add(source.pitch);
			m_ActiveAudioPaused.Add(false);
			sourceIndex = m_ActiveAudioSource.Count-1;
		}
		else
		{
			// if we already have a source in our list, update the volume and paused bool
			m_ActiveAudioPitch[sourceIndex] = source.pitch;
			// Clearing the flag stops ResumeAudio from replaying a source that has since been
			// reused for a new sound.
			m_ActiveAudioPaused[sourceIndex] = false;
		}
		
		return sourceIndex;
	}
	
	/// <summary>
	/// Changes only the stored base pitch in the music slot; the next UpdateAudio applies it
	/// multiplied by Time.timeScale. It relies on main music having been registered, which sets
	/// m_ActiveMusicIndex.
	/// </summary>
	public void SetMusicPitch(float pitch)
	{
		if(mainMusicSource != null && mainMusicSource.isPlaying)
		{
			m_ActiveAudioPitch[m_ActiveMusicIndex] = pitch;
		}
	}

    private void PlayMusicWithVolume(string key, float volume)
    {
        // These music helpers always loop.
        PlayMusic(key, volume, 0.0f, true);
    }

    private void PlayMusicWithPosition(string key, float startFrom)
    {
        PlayMusic(key, VOLUME_MUSIC, startFrom, true);
    }

    private void PlayMusic(string key, float volume, float startFrom, bool loop)
    {
        PlayMusic(key, volume, startFrom, loop, false);
    }

    /// <summary>
    /// Chooses the main or secondary source. The same key on a playing source is left alone,
    /// keeping its position; any other track is stopped. The new clip starts at the given volume,
    /// loop setting and position, with pitch reset to 1.
    /// </summary>
    private void PlayMusic(string key, float volume, float startFrom, bool loop, bool secondary)
    {
        AudioSource source = mainMusicSource;
        if (secondary == true)
        {
            source = secondaryMusicSource;
        }

        // m_CurrentMusic follows only the main source, yet it is also compared here when the
        // secondary source is chosen.
        if (source.isPlaying == true)
        {
            if (m_CurrentMusic == key)
            {
                return;
            }
            source.Stop();
        }

        // When music is off in the save data, outside promo mode, the old track has already been
        // stopped and nothing new starts.
        if (!Tuner.PromoMode && !SaveManager.Music)
		{
			return;
		}
		
		// An unknown key leaves the source with no clip, and the method returns without playing.
		source.clip = GetAudioClip(key);
        if (source.clip == null)
        {
            // Couldn't find template
            return;
        }
        source.volume = volume;
        source.loop = loop;
        source.time = startFrom;
		source.pitch = 1.0f;
        source.Play();
    
		// Only main-source music outside promo mode becomes m_CurrentMusic and joins the tracking
		// lists, which makes it follow time-scale pitch and be skipped by PauseAudio.
		if(!Tuner.PromoMode && source != secondaryMusicSource)
		{
			m_CurrentMusic = key;
			int sourceIndex = SetAudioSource(source);
			m_ActiveMusicIndex = sourceIndex;
		}
	}
	
	public AudioSource GetAudioSourceMain()
	{
		return mainMusicSource;
	}

	public AudioSource GetAudioSourceSecondary()
	{
		return secondaryMusicSource;
	}

	public bool IsFadingInMusic()
	{
		return m_MainFadeState == EFadeState.FadeIn;
	}
	
	public bool IsFadingOutMusicMain()
	{
		return m_MainFadeState == EFadeState.FadeOut;
	}
	
	public bool IsFadingOutMusicSecondary()
	{
		return m_SecondaryFadeState == EFadeState.FadeOut;
	}
	
	public void StopFadeMain()
	{
		m_MainFadeState = EFadeState.Invalid;
	}
	
	public void StopFadeSecondary()
	{
		m_SecondaryFadeState = EFadeState.Invalid;
	}
	
	/// <summary>
	/// Adds frame time to the timer, clamps it at the fade length, and sets the volume by linear
	/// interpolation. 0.75 s into a 1.5 s fade from 0 to 0.35 gives 0.175. If the main source is
	/// not playing, the fade waits, and it goes on once the source plays again.
	/// </summary>
	private void UpdateFadeMain()
	{
		if(m_MainFadeState == EFadeState.Invalid)
		{
			return;
		}
		
		if(mainMusicSource != null && mainMusicSource.isPlaying)
		{
			// if our game is paused, lock that puppy in the a unscaled delta time
			if(m_SceneType == ESceneType.InGame && Game.Paused == true && 
				(Game.UnPauseMechanic.State == UnPauseMechanic.EState.FadingIn ||
				Game.UnPauseMechanic.State == UnPauseMechanic.EState.Continue))
			{
				// Uses unscaled time during the unpause countdown, when the game may be paused, so
				// the fade advances even if timeScale is 0.
				m_FadeMainTimer += Time.unscaledDeltaTime;
			}
			else
			{
				m_FadeMainTimer += Time.deltaTime;
			}
				
			// Clamping makes the timer reach exactly the fade length, so the equality check below
			// can end the fade.
			if(m_FadeMainTimer > m_FadeMainTimeMax)
			{
				m_FadeMainTimer = m_FadeMainTimeMax;
			}
	
			m_TempVector = Vector3.Lerp(m_FadeMainStart, m_FadeMainEnd, 
				m_FadeMainTimer / m_FadeMainTimeMax);
			mainMusicSource.volume = m_TempVector.x;
	
			if(m_FadeMainTimer == m_FadeMainTimeMax)
			{
				m_MainFadeState = EFadeState.Invalid;
			}
		}
	}

	private void UpdateFadeSecondary()
	{
		if(m_SecondaryFadeState == EFadeState.Invalid)
		{
			return;
		}
		
		if(secondaryMusicSource != null && secondaryMusicSource.isPlaying)
		{
			// Always uses scaled delta time, unlike the main fade.
			m_FadeSecondaryTimer += Time.deltaTime;
			if(m_FadeSecondaryTimer > m_FadeSecondaryTimeMax)
			{
				m_FadeSecondaryTimer = m_FadeSecondaryTimeMax;
			}
	
			m_TempVector = Vector3.Lerp(m_FadeSecondaryStart, m_FadeSecondaryEnd, 
				m_FadeSecondaryTimer / m_FadeSecondaryTimeMax);
			secondaryMusicSource.volume = m_TempVector.x;
	
			if(m_FadeSecondaryTimer == m_FadeSecondaryTimeMax)
			{
				m_SecondaryFadeState = EFadeState.Invalid;
			}
		}
		else
		{
			// Unlike the main fade, the secondary fade is cancelled if its source is not playing.
			m_SecondaryFadeState = EFadeState.Invalid;
		}
	}

    /// <summary>
    /// Only acts when music is enabled in the save data. It saves the main track's position and
    /// stops it fully, not pauses it; ResumeLevelMusic later restarts from m_ResumeTime.
    /// </summary>
    public void PauseMusic()
    {
        if (SaveManager.Music == true)
        {
            m_ResumeTime = mainMusicSource.time;
            mainMusicSource.Stop();
        }
    }

	public void StopMusicMain()
	{
		if(mainMusicSource != null && mainMusicSource.isPlaying)
		{
			mainMusicSource.Stop();
		}
	}

	public void StopMusicSecondary()
	{
		if(secondaryMusicSource != null && secondaryMusicSource.isPlaying)
		{
			secondaryMusicSource.Stop();
		}
	}

    /// <summary>
    /// Saves the level track's position before the one-off shields music replaces it, so
    /// ResumeLevelMusic can go back to the same spot.
    /// </summary>
    public void PlayMusicShieldsUp()
    {
        if (mainMusicSource != null && mainMusicSource.isPlaying == true)
        {
            m_ResumeTime = mainMusicSource.time;
        }

        // Non-looping, unlike the overdrive track, which loops.
        PlayMusic(MUSIC_SHIELDS_UP, VOLUME_MUSIC, 0.0f, false);
    }

    public void PlayMusicOverdrive()
    {
        if (mainMusicSource != null && mainMusicSource.isPlaying == true)
        {
            m_ResumeTime = mainMusicSource.time;
        }

        PlayMusic(MUSIC_OVERDRIVE, VOLUME_MUSIC, 0.0f, true);
    }

    /// <summary>
    /// Plays at 0.35 * 1.4 = 0.49, once.
    /// </summary>
    public void PlayMusicCredits()
    {
        PlayMusic(MUSIC_CREDITS, VOLUME_MUSIC * 1.4f, 0.0f, false);
    }

	public void PlayMusicMenuLaunch()
	{
		// 0.35 * 1.3 = 0.455. It plays on the secondary source, so it does not replace or register
		// the main track.
		float volume = VOLUME_MUSIC * 1.3f;

        PlayMusic(MUSIC_MENU_LAUNCH, volume, 0.0f, false, true);
	}
	
    public void PlayMusicMenus()
    {
        PlayMusicWithVolume(MUSIC_MENUS, VOLUME_MUSIC);
    }
	
	public void PlayMusicMenus(float volume)
	{
		PlayMusicWithVolume(MUSIC_MENUS, volume);
	}

    /// <summary>
    /// With the tuner flag set, the goose intro plays once at 0.49; otherwise the standard intro
    /// loops at 0.35 * 1.65 = 0.5775.
    /// </summary>
    public void PlayMusicIntro()
    {
		if(Tuner.EnableKaikuEasterEgg)
        {
			PlayMusic(MUSIC_INTRO_GOOSE, VOLUME_MUSIC * 1.4f, 0.0f, false);
		}
		else
		{
        	PlayMusicWithVolume(MUSIC_INTRO, VOLUME_MUSIC * 1.65f);
		}
    }

    /// <summary>
    /// Skips when game-over is already the current track, even if it has ended; PlayMusic's own
    /// check skips only while the track is playing.
    /// </summary>
    public void PlayMusicGameOver()
    {
		if(m_CurrentMusic != MUSIC_GAME_OVER)
		{
            PlayMusicWithVolume(MUSIC_GAME_OVER, VOLUME_MUSIC);
		}
    }

    /// <summary>
    /// Returns only while level-up is actually playing, so a finished level-up track can start
    /// again from 0.
    /// </summary>
    public void PlayMusicLevelUp()
    {
        if (mainMusicSource.isPlaying == true && 
            m_CurrentMusic.Equals(MUSIC_LEVEL_UP) == true)
        {
            return;
        }

        PlayMusic(MUSIC_LEVEL_UP, VOLUME_MUSIC, 0.0f, false);
    }

    /// <summary>
    /// AreaData.AreaIndex must be in 0 to 5. The track starts from the beginning at full music
    /// volume, with no fade.
    /// </summary>
    public void StartLevelMusic()
    {
        int areaIndex = AreaData.AreaIndex;
        string audioName = MUSIC_AREA[areaIndex];

        PlayLevelMusic(audioName, false, false);
    }

    /// <summary>
    /// When music is disabled this returns before anything changes.
    /// </summary>
    public void ResumeLevelMusic(bool fadeIn)
    {
		if(!SaveManager.Music)
		{
			return;
		}
        PlayLevelMusic(m_CurrentLevelMusic, fadeIn, true);
    }
	
	/// <summary>
	/// Same as the overload above, but the caller chooses the fade-in speed.
	/// </summary>
	public void ResumeLevelMusic(bool fadeIn, EMusicFadeTime fadeTime)
	{
		if(!SaveManager.Music)
		{
			return;
		}
        PlayLevelMusic(m_CurrentLevelMusic, fadeIn, true, fadeTime);
	}

    /// <summary>
    /// Uses the Normal fade length.
    /// </summary>
    private void PlayLevelMusic(string audioName, bool fadeIn, bool resume)
    {
		PlayLevelMusic(audioName, fadeIn, resume, EMusicFadeTime.Normal);
    }
	
	/// <summary>
	/// Records the track and cancels any running main fade first, so an earlier fade-out does not
	/// keep pulling down the new track's volume.
	/// </summary>
	private void PlayLevelMusic(string audioName, bool fadeIn, bool resume, EMusicFadeTime fadeTime)
    {
        m_CurrentLevelMusic = audioName;
        StopFadeMain();

        // Resuming starts from m_ResumeTime; with fadeIn it starts at volume 0 and ramps to
        // VOLUME_MUSIC. If this same track is already playing, PlayMusic leaves it as is and the
        // fade ramps from its current volume.
        if (resume == true)
        {
			// always use resume, this way we remember where we were in area music from when
			// we played it previously (like the change area screen) except when we want a new start (normal level launch)

            if (fadeIn == true)
            {
                PlayMusic(audioName, 0.0f, m_ResumeTime, true);
                SetFadeInMain(fadeTime);
            }
            else
            {
                PlayMusic(audioName, VOLUME_MUSIC, m_ResumeTime, true);
            }
        }
        else
        {
            // A fresh start always begins at 0 seconds and full music volume.
            PlayMusic(audioName, VOLUME_MUSIC, 0.0f, true);
        }
    }

    /// <summary>
    /// Saves the position only if main music is audible, then plays the standard intro track once
    /// from 1.087 seconds in at 0.35 * 1.8 = 0.63.
    /// </summary>
    public void PlayMusicKaikuTutorial()
    {
        if (IsPlayingMusicMain == true)
        {
            m_ResumeTime = mainMusicSource.time;
        }

        PlayMusic(MUSIC_INTRO, VOLUME_MUSIC * 1.8f, 1.087f, false);
    }

	/// <summary>
	/// Draws a random swoop track from the remaining list and removes it, so all five play before
	/// any repeats; the call after the fifth refills the list. It also saves the current audible
	/// main track's position, for resuming later.
	/// </summary>
	public void PlayMusicKaikuSwoop()
	{
		string audioName = string.Empty;
		if(m_MusicKaikuSwoop.Count == 0)
		{
			SetMusicKaikuSwoop();
		}
		int index = Random.Range(0, m_MusicKaikuSwoop.Count);
		audioName = m_MusicKaikuSwoop[index];
		m_MusicKaikuSwoop.RemoveAt(index);
		
        if (IsPlayingMusicMain == true)
        {
            m_ResumeTime = mainMusicSource.time;
        }

        PlayMusic(audioName, VOLUME_MUSIC, 0.0f, false);
	}
	
	/// <summary>
	/// Picks a random area track different from the current one, then cross-fades. If main is
	/// audible, it fades out over 0.5 s while the new track starts on secondary at full music
	/// volume; if only secondary is audible, the roles swap. Otherwise the track starts on main.
	/// The chosen key becomes m_CurrentLevelMusic.
	/// </summary>
	public void PlayEndlessPromoMusic()
	{
		string audioName = m_CurrentLevelMusic;
		// Starts equal to the current track, so the loop always draws at least once; with six
		// distinct areas a different one soon turns up.
		while(audioName.Equals(m_CurrentLevelMusic))
		{
			int randomAudio = Random.Range(0, MUSIC_AREA.Length);
			audioName = MUSIC_AREA[randomAudio];
		}
		
		if(IsPlayingMusicMain)
		{
			SetFadeOutMain(EMusicFadeTime.Fast);
			PlayMusic(audioName, VOLUME_MUSIC, 0.0f, true, true);
		}
		else if(IsPlayingMusicSecondary)
		{
			SetFadeOutSecondary(EMusicFadeTime.Fast);
			PlayMusic(audioName, VOLUME_MUSIC, 0.0f, true, false);
		}
		else
		{
			// no active music, play straight into the primary channel
			PlayMusic(audioName, VOLUME_MUSIC, 0.0f, true, false);
		}
		m_CurrentLevelMusic = audioName;
	}

    /// <summary>
    /// Plays on the shared main sfx source, which a later call without a source cuts off.
    /// </summary>
    public void PlaySoundEffect(string key, float volume)
    {
		PlaySoundEffect(key, volume, null);
    }

    public void PlaySoundEffect(string key, float volume, AudioSource audioSource)
    {
		PlaySoundEffect(key, volume, 1.0f, audioSource);
    }

    /// <summary>
    /// Does nothing in promo mode, when sounds are off in the save data, or when the key has no
    /// loaded clip. It plays the clip once from the start on the given source, or on the main sfx
    /// source, and renames that source's GameObject to the key so UpdateAudio can count it by name.
    /// </summary>
    public void PlaySoundEffect(string key, float volume, float pitch, AudioSource audioSource)
    {
		if(Tuner.PromoMode)
		{
			return;
		}
		
        if (!SaveManager.Sounds)
		{
			return;
		}

        AudioClip clip = GetAudioClip(key);

        if (clip == null)
        {
            // Couldn't find template
            return;
        }
		
		// Unity object truthiness: a null or destroyed source falls through to the main sfx
		// source.
		if(audioSource)
		{
			// Default is just to reuse our passed in audio source to conserve building more gameobjects
			
	        audioSource.clip = clip;
			audioSource.name = key;
	        audioSource.time = 0.0f;
	        audioSource.volume = volume;
			audioSource.pitch = pitch;
	        audioSource.loop = false;
	        audioSource.Play();
			
			// Keys outside the exclusion list are registered, so their pitch follows timeScale and
			// PauseAudio can pause them.
			if(IsSlowdownPitch(key) == true)
			{
				SetAudioSource(audioSource);
			}
		}
		else
		{
			// Otherwise if no audio source is provided, play the sound on the main sfx source
	        sfxMainAudioSource.clip = clip;
			sfxMainAudioSource.name = key;
	        sfxMainAudioSource.time = 0.0f;
	        sfxMainAudioSource.volume = volume;
			sfxMainAudioSource.pitch = pitch;
	        sfxMainAudioSource.loop = false;
	        sfxMainAudioSource.Play();
			
			if(IsSlowdownPitch(key) == true)
			{
				SetAudioSource(sfxMainAudioSource);
			}
		}
    }
	
	/// <summary>
	/// Returns false only for keys in AUDIO_NO_SLOWDOWN_PITCH, using exact, case-sensitive
	/// matching. "sfx_click" gives false, and every other key gives true.
	/// </summary>
	private bool IsSlowdownPitch(string key)
	{
		for(int i = 0; i < AUDIO_NO_SLOWDOWN_PITCH.Length; ++i)
		{
			string audioName = AUDIO_NO_SLOWDOWN_PITCH[i];
			if(audioName.Equals(key))
			{
				return false;
			}
		}
		return true;
	}
	
	public void PlayClick()
    {
        PlaySoundEffect(SFX_CLICK, VOLUME_CLICK);
    }
	
	/// <summary>
	/// Cycles through three sources, so up to three register sounds overlap before the oldest
	/// restarts.
	/// </summary>
	public void PlayCashRegister()
	{
        PlaySoundEffect(SFX_CASH_REGISTER, VOLUME_CASH_REGISTER, sfxCashRegisterAudioSource[cashRegisterSourceIndex]);
		cashRegisterSourceIndex++;
		if(cashRegisterSourceIndex >= sfxCashRegisterAudioSource.Length)
		{
			cashRegisterSourceIndex = 0;
		}
	}

    public void PlayFrontTrainPassing(float pitch)
    {
        // Lowered by the number of front-train sounds counted as playing: three give 0.35 - 0.075
        // = 0.275. The caller's pitch becomes the source's base pitch.
        float volume = VOLUME_TRAIN_PASSING - (m_ActiveFrontTrainPassSounds * VOLUME_DECREASE_TRAIN_PASSING);
		
        PlaySoundEffect(SFX_TRAIN_FRONT_PASSING, volume, pitch, 
			sfxTrainFrontPassingAudioSource[trainFrontPassingSourceIndex]);
		trainFrontPassingSourceIndex++;
		if(trainFrontPassingSourceIndex >= sfxTrainFrontPassingAudioSource.Length)
		{
			trainFrontPassingSourceIndex = 0;
		}
    }

    public void PlayBackTrainPassing(float pitch)
    {
        float volume = VOLUME_TRAIN_PASSING - (m_ActiveBackTrainPassSounds * VOLUME_DECREASE_TRAIN_PASSING);
		
        PlaySoundEffect(SFX_TRAIN_BACK_PASSING, volume, pitch, 
			sfxTrainBackPassingAudioSource[trainBackPassingSourceIndex]);
		trainBackPassingSourceIndex++;
		if(trainBackPassingSourceIndex >= sfxTrainBackPassingAudioSource.Length)
		{
			trainBackPassingSourceIndex = 0;
		}
    }

    /// <summary>
    /// No attenuation by count; only a random volume between 0.375 and 0.425.
    /// </summary>
    public void PlayCarPassing(float pitch)
    {
		// Randomize our volume so the car horns dont sound the same when playing car swarms
		float volume = Random.Range(VOLUME_CAR_PASSING_MIN, VOLUME_CAR_PASSING_MAX);
		
        PlaySoundEffect(SFX_CAR_PASSING, volume, pitch, 
			sfxCarPassingAudioSource[carPassingSourceIndex]);
		carPassingSourceIndex++;
		if(carPassingSourceIndex >= sfxCarPassingAudioSource.Length)
		{
			carPassingSourceIndex = 0;
		}
    }

    /// <summary>
    /// Returns the pool slot used, so the caller can later raise or stop this copter's sound. With
    /// two copters playing, the volume is 0.35 - 2 * 0.05 = 0.25. Unlike explosions, a result below
    /// zero is clamped to 0 and the sound still starts.
    /// </summary>
    public int PlayCopterPassing(float pitch)
    {
		// return the audio source index, will store when copters are spawned in the blueprint and adjust volume as they appear/disappear
		int currSourceIndex = copterPassingSourceIndex;

		// Tweaked this to randomize the volume each time since we have copter action parallelograms where 2-3 copters can spawn at same time, make them less aligned
		float volume = Random.Range(VOLUME_COPTER_PASSING_MIN, VOLUME_COPTER_PASSING_MAX);
        volume -= m_ActiveCopterSounds * VOLUME_DECREASE_COPTER;
		if(volume < 0.0f)
		{
			volume = 0.0f;
		}
		
        PlaySoundEffect(SFX_COPTER_PASSING, volume, pitch, 
			sfxCopterPassingAudioSource[copterPassingSourceIndex]);
		copterPassingSourceIndex++;
		if(copterPassingSourceIndex >= sfxCopterPassingAudioSource.Length)
		{
			copterPassingSourceIndex = 0;
		}
		
		return currSourceIndex;
    }

	/// <summary>
	/// Adds one attenuation step back to a playing copter source. The index should come from
	/// PlayCopterPassing; after the pool of 10 wraps, that slot may hold a newer copter.
	/// </summary>
	public void RaiseVolumeCopterPassing(int index)
	{
		AudioSource source = sfxCopterPassingAudioSource[index];
		if(source != null && source.isPlaying)
		{
			source.volume += VOLUME_DECREASE_COPTER;
		}
	}
	
	/// <summary>
	/// Zeroes the volume as well as stopping, so the slot starts quiet whenever it is read before
	/// its next play.
	/// </summary>
	public void StopCopterPassing(int index)
	{
		AudioSource source = sfxCopterPassingAudioSource[index];
		if(source != null)
		{
			source.volume = 0;
			source.Stop();
		}		
	}

    /// <summary>
    /// Picks one of the three explosion clips at random, lowers the volume by 0.1 per explosion
    /// counted as playing, and scales it by a quarter when silent is set. One counted explosion
    /// gives 0.25, or 0.0625 if silent. A result of 0 or less plays nothing.
    /// </summary>
    public void PlayExplosionObstacle(bool silent)
    {
        int soundIndex = Random.Range(0, SFX_EXPLOSION_OBSTACLE.Length);
        float volume = Random.Range(VOLUME_EXPLOSION_MIN, VOLUME_EXPLOSION_MAX);

        float decrease = m_ActiveExplosionSounds * VOLUME_DECREASE_EXPLOSION;
        volume -= decrease;

        // The quarter scaling comes after the subtraction, so it never turns a positive volume
        // negative.
        if (silent == true)
        {
            volume *= 0.25f;
        }

        if (volume <= 0.0f)
        {
            // dont even play the sound if its silent
            return;
        }

        PlaySoundEffect(SFX_EXPLOSION_OBSTACLE[soundIndex], volume, sfxExplosionEnemyAudioSource[enemyExplosionSourceIndex]);
		enemyExplosionSourceIndex++;
		if(enemyExplosionSourceIndex >= sfxExplosionEnemyAudioSource.Length)
		{
			enemyExplosionSourceIndex = 0;
		}
    }

	/// <summary>
	/// Single dedicated source, so a second player explosion restarts the first.
	/// </summary>
	public void PlayExplosionPlayer()
	{
		PlaySoundEffect(SFX_EXPLOSION_PLAYER, VOLUME_EXPLOSION_PLAYER, sfxExplosionPlayerAudioSource);
	}
	
	public void PlayPlayerBomb()
	{
		PlaySoundEffect(SFX_PLAYER_BOMB, VOLUME_PLAYER_BOMB, sfxPlayerBombAudioSource);
	}

    /// <summary>
    /// The volume is lowered by 0.035 per collect-orb sound counted as playing and skipped at or
    /// below 0. It shares the collect pool and cursor with PlayCollectCrate.
    /// </summary>
    public void PlayCollectOrb()
    {
        float decrease = m_ActiveCollectOrbSounds * VOLUME_DECREASE_COLLECT_ORB;
        float volume = Random.Range(VOLUME_COLLECT_ORB_MIN, VOLUME_COLLECT_ORB_MAX);

        volume -= decrease;

        if (volume <= 0.0f)
        {
            // dont even play the sound if its silent
            return;
        }

		PlaySoundEffect(SFX_COLLECT_ORB, volume, sfxCollectAudioSource[collectSourceIndex]);
		collectSourceIndex++;
		if(collectSourceIndex >= sfxCollectAudioSource.Length)
		{
			collectSourceIndex = 0;
		}
    }

    /// <summary>
    /// No attenuation; it takes the next slot of the collect pool, the same cursor PlayCollectOrb
    /// uses.
    /// </summary>
    public void PlayCollectCrate()
    {
		PlaySoundEffect(SFX_COLLECT_CRATE, VOLUME_COLLECT_CRATE, sfxCollectAudioSource[collectSourceIndex]);
		collectSourceIndex++;
		if(collectSourceIndex >= sfxCollectAudioSource.Length)
		{
			collectSourceIndex = 0;
		}
    }

    /// <summary>
    /// Two sounds at once: the crate pickup on the collect pool, and the orb-crate clip on the
    /// crate-value source.
    /// </summary>
    public void PlayLevelEndReward()
    {
        PlayCollectCrate();

        PlaySoundEffect(SFX_LEVEL_REWARD, VOLUME_CRATE_VALUE, sfxCrateValueAudioSource);
    }

    /// <summary>
    /// Maps the crate type to its value clip, orbs or cubes, and plays it on the single crate-value
    /// source.
    /// </summary>
    public void PlayCrateValue(ECrateType rewardType)
    {
        string audioName = string.Empty;
		switch(rewardType)
		{
            case ECrateType.Orb:
			    audioName = SFX_CRATE_ORBS;
			    break;

            case ECrateType.Cube:
                audioName = SFX_CRATE_CUBES;
                break;
		}

        PlaySoundEffect(audioName, VOLUME_CRATE_VALUE, sfxCrateValueAudioSource);
    }

    /// <summary>
    /// With muffle, volume drops by 0.035 per orb-increase sound counted as playing, so two give
    /// 0.28. Without it, a fixed 0.05 is taken off, giving 0.30. A result of 0 or less skips the
    /// sound.
    /// </summary>
    public void PlayOrbsIncrease(bool soundMuffle)
    {
        float decrease = 0.0f;

        if (soundMuffle == true)
        {
            // mute it out based on the number of other sounds currently playing
            decrease = m_ActiveOrbIncreaseSounds * VOLUME_DECREASE_ORB_INCREASE;
        }
        else
        {
            // only mute properly if the orb increasing counter becomes 0 and we play a sound
            decrease = VOLUME_DECREASE_COPTER;
        }

        // Both bounds are 0.35, so the random pick is always 0.35.
        float volume = Random.Range(VOLUME_ORB_INCREASE_MIN, VOLUME_ORB_INCREASE_MAX);

        volume -= decrease;

        if (volume <= 0.0f)
        {
            // dont even play the sound if its silent
            return;
        }
		
        PlaySoundEffect(SFX_ORBS_INCREASE, volume, sfxOrbIncreaseAudioSource[orbIncreaseSourceIndex]);
		orbIncreaseSourceIndex++;
		if(orbIncreaseSourceIndex >= sfxOrbIncreaseAudioSource.Length)
		{
			orbIncreaseSourceIndex = 0;
		}
    }

    /// <summary>
    /// Stops every playing orb-increase source without moving the cursor.
    /// </summary>
    public void SilenceOrbsIncrease()
    {
		for(int i = 0; i < sfxOrbIncreaseAudioSource.Length; i++)
		{
			if(sfxOrbIncreaseAudioSource[i].isPlaying)
			{
				sfxOrbIncreaseAudioSource[i].Stop();
			}
		}
    }

    /// <summary>
    /// Takes turns over four alarm sources at a random volume from 0.4 to 0.5.
    /// </summary>
    public void PlayDodgeAlarm()
    {
        float volume = Random.Range(VOLUME_DODGE_ALARM_MIN, VOLUME_DODGE_ALARM_MAX);

        PlaySoundEffect(SFX_DODGE_ALARM, volume, sfxDodgeAlarmAudioSource[dodgeAlarmSourceIndex]);
		dodgeAlarmSourceIndex++;
		if(dodgeAlarmSourceIndex >= sfxDodgeAlarmAudioSource.Length)
		{
			dodgeAlarmSourceIndex = 0;
		}
    }

    /// <summary>
    /// Stops all four alarm sources at once.
    /// </summary>
    public void SilenceDodgeAlarm()
    {
        for (int i = 0; i < sfxDodgeAlarmAudioSource.Length; i++)
        {
            if (sfxDodgeAlarmAudioSource[i].isPlaying)
            {
                sfxDodgeAlarmAudioSource[i].Stop();
            }
        }
    }

    /// <summary>
    /// Uses the shared main sfx source, so it can cut off other unpooled effects.
    /// </summary>
    public void PlayDodgeWhoosh()
    {
        float volume = Random.Range(VOLUME_DODGE_WHOOSH_MIN, VOLUME_DODGE_WHOOSH_MAX);

        PlaySoundEffect(SFX_DODGE_WHOOSH, volume);
    }
	
	/// <summary>
	/// A fixed 0.45 unless a random 0.4 to 0.45 is asked for; it plays on the main sfx source.
	/// </summary>
	public void PlayAfterburnPlayer(bool randomVolume)
	{
		float volume = VOLUME_PLAYER_AFTERBURN_MAX;
		if(randomVolume)
		{
			volume = Random.Range(VOLUME_PLAYER_AFTERBURN_MIN, VOLUME_PLAYER_AFTERBURN_MAX);
		}
		
		PlaySoundEffect(SFX_AFTERBURN_PLAYER, volume);
	}

    /// <summary>
    /// Shield up and shield down each have their own source, so one never cuts off the other.
    /// </summary>
    public void PlayPlayerShieldUp()
    {
		PlaySoundEffect(SFX_PLAYER_SHIELD_UP, VOLUME_PLAYER_SHIELD_UP, sfxPlayerShieldUpAudioSource);
    }

    public void PlayPlayerShieldDown()
    {
		PlaySoundEffect(SFX_PLAYER_SHIELD_DOWN, VOLUME_PLAYER_SHIELD_DOWN, sfxPlayerShieldDownAudioSource);
    }

    public void PlayBigScore()
    {
        PlaySoundEffect(SFX_BIG_SCORE, VOLUME_BIG_SCORE, sfxBigScoreAudioSource);
    }

    /// <summary>
    /// Picks one of four drone clips at random on one dedicated source, so a new one restarts any
    /// still playing.
    /// </summary>
    public void PlayTopDrone()
    {
        int index = Random.Range(0, SFX_TOP_DRONE.Length);

        PlaySoundEffect(SFX_TOP_DRONE[index], VOLUME_TOP_DRONE, sfxTopDroneAudioSource);
    }

    /// <summary>
    /// Shares the bullet-fire pool, cursor and volume range.
    /// </summary>
    public void PlayTopDroneShoot()
    {
        float volume = Random.Range(VOLUME_BULLET_FIRE_MIN, VOLUME_BULLET_FIRE_MAX);

        PlaySoundEffect(SFX_TOP_DRONE_SHOOT, volume, sfxBulletFireAudioSource[bulletFireSourceIndex]);
		bulletFireSourceIndex++;
		if(bulletFireSourceIndex >= sfxBulletFireAudioSource.Length)
		{
			bulletFireSourceIndex = 0;
		}
    }
    
    /// <summary>
    /// Three-source pool with a random volume from 0.2 to 0.3.
    /// </summary>
    public void PlayPlayerShootLaser()
	{
        float volume = Random.Range(VOLUME_LASER_FIRE_MIN, VOLUME_LASER_FIRE_MAX);

        PlaySoundEffect(SFX_PLAYER_SHOOT_LASER, volume, sfxLaserFireAudioSource[laserFireSourceIndex]);
		laserFireSourceIndex++;
		if(laserFireSourceIndex >= sfxLaserFireAudioSource.Length)
		{
			laserFireSourceIndex = 0;
		}
    }

    /// <summary>
    /// Reads the player's overcharge state from Game.PlayerManager, so it needs a running game.
    /// Both ranges are currently 0.2 to 0.3.
    /// </summary>
    public void PlayPlayerShootPlasma()
    {
		float volume = 0.0f;
        if (Game.PlayerManager.OverCharge == true)
        {
			volume = Random.Range(VOLUME_PLASMA_FIRE_OVERCHARGE_MIN, VOLUME_PLASMA_FIRE_OVERCHARGE_MAX);
        }
        else
        {
            volume = Random.Range(VOLUME_PLASMA_FIRE_MIN, VOLUME_PLASMA_FIRE_MAX);
        }

		PlaySoundEffect(SFX_PLAYER_SHOOT_PLASMA, volume, sfxPlasmaFireAudioSource[plasmaFireSourceIndex]);
		plasmaFireSourceIndex++;
		if(plasmaFireSourceIndex >= sfxPlasmaFireAudioSource.Length)
		{
			plasmaFireSourceIndex = 0;
		}
    }

    /// <summary>
    /// Five-source pool with a random volume from 0.2 to 0.3.
    /// </summary>
    public void PlayBulletHit()
    {
        float volume = Random.Range(VOLUME_BULLET_HIT_MIN, VOLUME_BULLET_HIT_MAX);

        PlaySoundEffect(SFX_BULLET_HIT, volume, sfxBulletHitAudioSource[bulletHitSourceIndex]);
		bulletHitSourceIndex++;
		if(bulletHitSourceIndex >= sfxBulletHitAudioSource.Length)
		{
			bulletHitSourceIndex = 0;
		}
    }

	/// <summary>
	/// Chaser and interceptor entries use the same clip and range on the main sfx source.
	/// </summary>
	public void PlayChaserEnter()
	{
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);

        PlaySoundEffect(SFX_ENEMY_ENTER_AFTERBURN, volume);
	}

    public void PlayInterceptorEnter()
    {
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);

        PlaySoundEffect(SFX_ENEMY_ENTER_AFTERBURN, volume);
    }

    public void PlayInterceptorLeave()
    {
		float volume = Random.Range(VOLUME_ENEMY_AFTERBURN_MIN, VOLUME_ENEMY_AFTERBURN_MAX);

        PlaySoundEffect(SFX_ENEMY_LEAVE_AFTERBURN, volume);
    }

    /// <summary>
    /// Five-source pool for interceptor charge sounds.
    /// </summary>
    public void PlayInterceptorCharge()
	{
		float volume = Random.Range(VOLUME_LASER_CHARGE_MIN, VOLUME_LASER_CHARGE_MIN);

        PlaySoundEffect(SFX_INTERCEPTOR_CHARGE, volume, sfxInterceptorChargeAudioSource[interceptorChargeSourceIndex]);
		interceptorChargeSourceIndex++;
		if(interceptorChargeSourceIndex >= sfxInterceptorChargeAudioSource.Length)
		{
			interceptorChargeSourceIndex = 0;
		}
    }

    /// <summary>
    /// Returns the slot used so StopInterceptorShoot can address this shot's source.
    /// </summary>
    public int PlayInterceptorShoot()
    {
        float volume = Random.Range(VOLUME_LASER_FIRE_MIN, VOLUME_LASER_FIRE_MAX);

        PlaySoundEffect(SFX_INTERCEPTOR_SHOOT, volume, sfxInterceptorFireAudioSource[interceptorFireSourceIndex]);
		// The index is read after the play and before the cursor advances, so it names the source
		// just used.
		int index = interceptorFireSourceIndex;
		interceptorFireSourceIndex++;
		if(interceptorFireSourceIndex >= sfxInterceptorFireAudioSource.Length)
		{
			interceptorFireSourceIndex = 0;
		}
		return index;
    }
	
	/// <summary>
	/// Halves the volume instead of stopping, so the shot tails off; each further call halves it
	/// again, for example 0.3 to 0.15 to 0.075.
	/// </summary>
	public void StopInterceptorShoot(int index)
	{
		float volume = sfxInterceptorFireAudioSource[index].volume;
		volume *= 0.5f;
		sfxInterceptorFireAudioSource[index].volume = volume;
	}
	
	/// <summary>
	/// The index must be a real slot, 0 or 1; the -1 that PlayPlayerChargeLaser returns on failure
	/// must not be passed here.
	/// </summary>
	public void StopPlayerChargeLaser(int index)
	{
		AudioSource source = sfxPlayerLaserChargeAudioSource[index];
		if(source != null)
		{
			source.volume = 0;
			source.Stop();
		}
	}

    /// <summary>
    /// Returns -1 without playing when there is no active ship. Otherwise it uses the weapon's
    /// ChargeSoundPitch as the base pitch, picks a volume from 0.325 to 0.375, and returns the slot
    /// of the two-source pool it played on.
    /// </summary>
    public int PlayPlayerChargeLaser(EWeaponSlot slot)
    {
		int currSourceIndex = playerLaserChargeSourceIndex;
        
		PlayerScript ship = Game.PlayerManager.Player;

        if (ship == null || ship.enabled == false)
        {
            // return error value so we dont call stop on it or do any fancy stuff
            return -1;
        }

        // The ship must have a weapon in the requested slot, since its charge pitch is read
        // directly.
        WeaponScript laser = ship.GetWeaponScript(slot);
		float pitch = laser.ChargeSoundPitch;
		float volume = Random.Range(VOLUME_PLAYER_LASER_CHARGE_MIN, VOLUME_PLAYER_LASER_CHARGE_MAX);

		PlaySoundEffect(SFX_PLAYER_CHARGE_LASER, volume, pitch, 
			sfxPlayerLaserChargeAudioSource[playerLaserChargeSourceIndex]);
		playerLaserChargeSourceIndex++;
		if(playerLaserChargeSourceIndex >= sfxPlayerLaserChargeAudioSource.Length)
		{
			playerLaserChargeSourceIndex = 0;
		}
		
		return currSourceIndex;
    }

    /// <summary>
    /// Fixed 0.4 on the secondary sfx source.
    /// </summary>
    public void PlayCreditsEasterEgg()
    {
        PlaySoundEffect(SFX_CREDITS_EASTER_EGG, 0.4f, sfxSecondaryAudioSource);
    }
    
    /// <summary>
    /// With the tuner flag set, always plays the second goose noise at 0.65 on the main sfx source;
    /// otherwise one of the two intro yells at 0.425 to 0.5.
    /// </summary>
    public void PlayKaikuIntroScream()
    {
		if(Tuner.EnableKaikuEasterEgg)
		{
			float volume = 0.65f;
			PlaySoundEffect(SFX_GOOSE_RANDOM_NOISES[1], volume);
		}
		else
		{
	        int index = Random.Range(0, SFX_KAIKU_INTRO_NOISES.Length);

	        float volume = Random.Range(VOLUME_KAIKU_INTRO_YELL_MIN, VOLUME_KAIKU_INTRO_YELL_MAX);

	        PlaySoundEffect(SFX_KAIKU_INTRO_NOISES[index], volume);
		}
    }

    /// <summary>
    /// Both variants use the secondary sfx source; the goose version is a fixed 0.4.
    /// </summary>
    public void PlayKaikuIntroSwoop()
    {
		if(Tuner.EnableKaikuEasterEgg)
		{
			// goose honking for intro swoop with no kaiku voice
			float volume = 0.4f;
			PlaySoundEffect(SFX_GOOSE_RANDOM_NOISES[1], volume, sfxSecondaryAudioSource);
		}
		else
		{
	        float volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX);

	        PlaySoundEffect(SFX_KAIKU_INTRO_SWOOP, volume, sfxSecondaryAudioSource);
		}
    }

    public void PlayKaikuIntroNoise()
    {
        PlayKaikuIntroNoise(true);
    }

    /// <summary>
    /// Picks a random noise different from the last one played, plays it on the secondary sfx
    /// source, and optionally shakes the camera in proportion to its volume.
    /// </summary>
    public void PlayKaikuIntroNoise(bool shake)
    {
		string[] soundArray = SFX_KAIKU_RANDOM_NOISES;
		
		if(Tuner.EnableKaikuEasterEgg)
		{
			soundArray = SFX_GOOSE_RANDOM_NOISES;
		}
		
		int index = Random.Range(0, soundArray.Length);
        // Both arrays hold at least two distinct keys, so this reroll loop ends.
        while (m_LastKaikuSound.Equals(soundArray[index]) == true)
        {
			// get random index until we get a sound different from the last played one
            index = Random.Range(0, soundArray.Length);
        }

        m_LastKaikuSound = soundArray[index];
        // A base of 0.3 to 0.4; with the tuner flag the +0.25 below makes it 0.55 to 0.65.
        float volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX);
		
		// always make them a bit higher in volume, not enough goose
		if(Tuner.EnableKaikuEasterEgg)
		{
			volume += 0.25f;
		}

        PlaySoundEffect(m_LastKaikuSound, volume, sfxSecondaryAudioSource);

        // The clamp comes after the play, so only the shake is limited. A goose noise at 0.6 plays
        // at 0.6, but the shake gets 0.4 against a maximum of 0.4.
        if (volume > VOLUME_KAIKU_INTRO_MAX)
        {
            volume = VOLUME_KAIKU_INTRO_MAX;
        }

        if (shake == true)
        {
            Game.CameraShake.SetKaikuDefaultShake(volume, VOLUME_KAIKU_INTRO_MAX);
        }
    }

    public void PlayKaikuSwoopNoise()
    {
        // The integer overload excludes the upper bound, so chance is 1 or 2, each half the time.
        int chance = Random.Range(1, 3);
        if(chance == 1)
        {
			string[] soundArray = SFX_KAIKU_INTRO_NOISES;
			if(Tuner.EnableKaikuEasterEgg)
			{
				soundArray = SFX_GOOSE_RANDOM_NOISES;
			}
            // This branch does not avoid repeats and leaves m_LastKaikuSound unchanged.
            int index = Random.Range(0, soundArray.Length);
            float volume = Random.Range(VOLUME_KAIKU_INTRO_YELL_MIN, VOLUME_KAIKU_INTRO_YELL_MAX);
			// With the tuner flag the yell range is replaced by 0.55 to 0.65, and the clamp below
			// caps only the shake input at 0.4.
			if(Tuner.EnableKaikuEasterEgg)
			{
				volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX) + 0.25f;
			}

            PlaySoundEffect(soundArray[index], volume, sfxSecondaryAudioSource);

			if(Tuner.EnableKaikuEasterEgg)
			{
        		if (volume > VOLUME_KAIKU_INTRO_MAX) // no goose is very loud
        		{
            		volume = VOLUME_KAIKU_INTRO_MAX;
        		}
			}

            // The yell branch passes 0.5 as the shake maximum, the top of its yell range.
            Game.CameraShake.SetKaikuDefaultShake(volume, 0.5f);
        }
        else
        {
			string[] soundArray = SFX_KAIKU_RANDOM_NOISES;
			if(Tuner.EnableKaikuEasterEgg)
			{
				soundArray = SFX_GOOSE_RANDOM_NOISES;
			}
            // This branch avoids repeating the last noise and records the new one, as
            // PlayKaikuIntroNoise does.
            int index = Random.Range(0, soundArray.Length);

            while (m_LastKaikuSound.Equals(soundArray[index]) == true)
            {
                index = Random.Range(0, soundArray.Length);
            }

            m_LastKaikuSound = soundArray[index];
            float volume = Random.Range(VOLUME_KAIKU_MIN, VOLUME_KAIKU_MAX);
			if(Tuner.EnableKaikuEasterEgg)
			{
				volume = Random.Range(VOLUME_KAIKU_INTRO_MIN, VOLUME_KAIKU_INTRO_MAX) + 0.25f;
			}

            PlaySoundEffect(m_LastKaikuSound, volume, sfxSecondaryAudioSource);

			if(Tuner.EnableKaikuEasterEgg)
			{
        		if (volume > VOLUME_KAIKU_INTRO_MAX) // no goose is very loud
        		{
            		volume = VOLUME_KAIKU_INTRO_MAX;
        		}
			}

            // The shake maximum of 0.45 matches the top of the 0.375 to 0.45 noise range.
            Game.CameraShake.SetKaikuDefaultShake(volume, 0.45f);
        }
    }
    
    /// <summary>
    /// Picks one of two firework clips at random; both are on the no-slowdown list, so their pitch
    /// ignores timeScale.
    /// </summary>
    public void PlayFirework()
    {
        int random = Random.Range(0, SFX_FIREWORK.Length);
        float volume = Random.Range(VOLUME_FIREWORK_MIN, VOLUME_FIREWORK_MAX);
		PlaySoundEffect(SFX_FIREWORK[random], volume, sfxFireworkAudioSource[fireworkSourceIndex]);
		fireworkSourceIndex++;
		if(fireworkSourceIndex >= sfxFireworkAudioSource.Length)
		{
			fireworkSourceIndex = 0;
		}
    }

    /// <summary>
    /// Reuses the first firework clip at a fixed 0.45, taking a slot in the same firework pool.
    /// </summary>
    public void PlayFullTrainExplosion()
    {
        PlaySoundEffect(SFX_FIREWORK[0], 0.45f, sfxFireworkAudioSource[fireworkSourceIndex]);
        fireworkSourceIndex++;
        if(fireworkSourceIndex >= sfxFireworkAudioSource.Length)
        {
			fireworkSourceIndex = 0;
		}
    }

	/// <summary>
	/// Levels above 5 play the fifth warp clip, and level n otherwise plays clip n, so 3 gives
	/// "sfx_warp_3". Levels must be at least 1.
	/// </summary>
	public void PlayWarp(int levels)
	{
		if(levels > 5)
		{
			levels = 5;
		}
		
		string key = SFX_WARP[levels - 1];
        PlaySoundEffect(key, VOLUME_WARP, sfxWarpAudioSource);
	}

    /// <summary>
    /// Shares the warp source, so it cuts off any warp sound still playing.
    /// </summary>
    public void PlayWarpStop()
    {
        PlaySoundEffect(SFX_WARP_STOP, VOLUME_WARP, sfxWarpAudioSource);
    }

    /// <summary>
    /// Five-source pool at a fixed 0.2.
    /// </summary>
    public void PlaySelectTarget()
    {
        PlaySoundEffect(SFX_SELECT_TARGET, VOLUME_SELECT_TARGET, sfxSelectTargetAudioSource[selectTargetSourceIndex]);
		selectTargetSourceIndex++;
		if(selectTargetSourceIndex >= sfxSelectTargetAudioSource.Length)
		{
			selectTargetSourceIndex = 0;
		}
    }

    /// <summary>
    /// On the no-slowdown list, so it plays at normal pitch even when time is slowed.
    /// </summary>
    public void PlayAddToInventory()
    {
        PlaySoundEffect(SFX_ADD_TO_INVENTORY, VOLUME_ADD_TO_INVENTORY, sfxAddToInventoryAudioSource);
    }

    /// <summary>
    /// Dedicated source at a fixed 0.5.
    /// </summary>
    public void PlayConsumableAppear()
    {
        PlaySoundEffect(SFX_CONSUMABLE_APPEAR, VOLUME_CONSUMABLE_APPEAR, sfxConsumableAppearAudioSource);
    }

    /// <summary>
    /// Appends all five swoop keys without clearing the list; PlayMusicKaikuSwoop calls it only
    /// when the list is empty.
    /// </summary>
    private void SetMusicKaikuSwoop()
    {
        // Refill the list of music kaiku swoop sounds
        for (int groupIndex = 0; groupIndex < MUSIC_KAIKU_SWOOP.Length; groupIndex++)
        {
            m_MusicKaikuSwoop.Add(MUSIC_KAIKU_SWOOP[groupIndex]);
        }
    }

    /// <summary>
    /// Returns false only in game while the game is paused and the unpause mechanic is Invalid;
    /// then fades, pitch scaling and counting all freeze. During the unpause fade-in or continue
    /// states it returns true, and in promo mode always.
    /// </summary>
    private bool CanUpdate()
    {
        if (Tuner.PromoMode == true)
        {
            return true;
        }
        if (m_SceneType == ESceneType.InGame && 
            Game.Paused == true &&
            Game.UnPauseMechanic.State == UnPauseMechanic.EState.Invalid)
        {
            return false;
        }

        return true;
    }
}
