/*
 * Drives camera shake by wobbling two parent objects, one holding the scene and one holding the
 * background, with iTween position shakes. Gameplay code calls the public Set methods, which pass
 * through SetShakeType's priority rules and then ActivateShake. ActivateShake picks a fixed
 * magnitude and duration for the event, starts the tween, and records the event type and timer.
 * Update counts the timer down, and once it runs out LateUpdate snaps both parents back to the
 * origin and clears the type. With no event running, UpdateAutoShake starts short random shakes
 * while the level speed is changing or at extreme speed; these leave the type cleared, so any
 * event may cut in.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Durations in seconds; MIN/MAX pairs bound a random pick, and single values are fixed.
    /// </summary>
    static float INTRO_KAIKU_YELL_SHAKE_TIME = 4f;
    static float INTRO_KAIKU_NOISE_SHAKE_TIME = 2.5f;
    static float EXTREME_SPEED_SHAKE_TIME_MIN = 0.1f;
    static float EXTREME_SPEED_SHAKE_TIME_MAX = 0.5f;
    static float TRAIN_SHAKE_TIME = 1f;
    static float LEVEL_CHANGE_SHAKE_TIME_MIN = 0.05f;
    static float LEVEL_CHANGE_SHAKE_TIME_MAX = 0.15f;
    static float LEVEL_WARP_SHAKE_TIME_MIN = 0.05f;
    static float LEVEL_WARP_SHAKE_TIME_MAX = 0.1f;
    static float LEVEL_WARP_STOP_SHAKE_TIME = 2f;
    static float PLAYER_BOMB_SHAKE_TIME = 2f;
    static float PLAYER_SHOOT_SHAKE_TIME = 0.1f;
    static float PLAYER_EXPLOSION_SHAKE_TIME = 2f;
    static float EXPLOSION_SHAKE_TIME = 0.5f;

    /// <summary>
    /// Per-axis shake amounts handed to iTween as the shake vector; MIN/MAX pairs bound a random
    /// pick made separately for each axis.
    /// </summary>
    static float EXTREME_SPEED_SHAKE_MAGNITUDE_MIN = 0.05f;
    static float EXTREME_SPEED_SHAKE_MAGNITUDE_MAX = 0.15f;
    static float INTRO_KAIKU_YELL_SHAKE_MAGNITUDE = 0.5f;
    static float KAIKU_NOISE_SHAKE_MAGNITUDE = 0.25f;
    static float TRAIN_SHAKE_MAGNITUDE = 0.55f;
    static float LEVEL_CHANGE_SHAKE_MAGNITUDE_MIN = 0.1f;
    static float LEVEL_CHANGE_SHAKE_MAGNITUDE_MAX = 0.3f;
    static float LEVEL_WARP_SHAKE_MAGNITUDE_MIN = 0.5f;
    static float LEVEL_WARP_SHAKE_MAGNITUDE_MAX = 1.5f;
    static float LEVEL_WARP_STOP_SHAKE_MAGNITUDE = 0.8f;
    static float PLAYER_SHOOT_SHAKE_MAGNITUDE = 0.15f;
    static float PLAYER_EXPLOSION_SHAKE_MAGNITUDE = 1.5f;
    static float PLAYER_BOMB_SHAKE_MAGNITUDE = 1.6f;
    static float EXPLOSION_SHAKE_MAGNITUDE = 0.6f;

    /// <summary>
    /// Scales the scene shake vector for the background during Kaiku shakes only, e.g. a 0.5 intro
    /// yell becomes 2.5 on each background axis.
    /// </summary>
    static float BACKGROUND_SHAKE_MULTIPLIER = 5f;

    #endregion

    [SerializeField] private GameObject parentBackground;
    [SerializeField] private GameObject parentScene;

    private Transform m_TransformBackground;
    private Transform m_TransformScene;

    /// <summary>
    /// Seconds left on the current shake; Update lowers it every frame with no floor, so it goes
    /// negative while idle.
    /// </summary>
    private float m_ShakeTimer;
    private Vector3 m_ShakeVector;
    /// <summary>
    /// Ratio of volume to max volume from SetKaikuDefaultShake, scaling the Kaiku noise magnitude.
    /// </summary>
    private float m_ShakeMultiplier;
    private float m_PlayerShootShakeMagnitude;
    private bool m_ActivateShake;
    /// <summary>
    /// Event shake now running, or Invalid when none is; SetShakeType reads it to decide what may
    /// replace the current shake.
    /// </summary>
    private EShakeType m_ShakeType;


    #region Public Methods

    void Start()
    {
        // - set references
        m_TransformBackground = parentBackground.transform;
        m_TransformScene = parentScene.transform;

        // - init members
        m_ShakeTimer = 0;
        m_ShakeVector = new Vector3();
        // Read once here, so the shoot shake keeps the weapon level this component started with.
        ShipHull data = SaveManager.PlayerShip;
        int shipWeaponLevel = data.GetWeaponLevel(data.WeaponType);
        // Each weapon level adds half the base magnitude: level 2 gives 0.15 + 2 * 0.075 = 0.3.
        m_PlayerShootShakeMagnitude = PLAYER_SHOOT_SHAKE_MAGNITUDE + (shipWeaponLevel * (PLAYER_SHOOT_SHAKE_MAGNITUDE / 2));
        m_ShakeType = EShakeType.Invalid;
    }

    void Update()
    {
        // Unity runs every Update before any LateUpdate, so the timer has already been lowered
        // when LateUpdate checks it this frame.
        m_ShakeTimer -= Time.deltaTime;
    }

    void LateUpdate()
    {
        // Runs every frame while idle, pinning both parents to the origin in world and local space
        // so they start from there before UpdateAutoShake or the next event shakes them.
        if (m_ShakeTimer <= 0)
        {
            m_TransformBackground.position = Vector3.zero;
            m_TransformBackground.localPosition = Vector3.zero;
            m_TransformScene.position = Vector3.zero;
            m_TransformScene.localPosition = Vector3.zero;
            m_ShakeType = EShakeType.Invalid;
        }

        // Called after the reset so an auto shake can begin in the same frame the last shake
        // ended.
        UpdateAutoShake();
    }

    public void SetIntroKaikuEnterShake()
    {
        SetShakeType(EShakeType.KaikuIntroEnter);
    }

    public void SetKaikuDefaultShake(float volume, float maxVolume)
    {
        // Set before SetShakeType because ActivateShake reads it; e.g. volume 0.4 of 0.8 gives 0.5
        // and a magnitude of 0.25 * 0.5 = 0.125.
        SetShakeMultiplier(volume, maxVolume);
        SetShakeType(EShakeType.KaikuDefault);
    }

    public void SetTrainShake()
    {
        // Train, player shoot and ordinary explosion shakes are dropped while the bomb manager is
        // active, so they can't replace the bomb shake.
        if (Game.BombManager.Active == true)
        {
            return;
        }
        SetShakeType(EShakeType.TrainPassing);
    }

    public void SetPlayerShootShake()
    {
        if (Game.BombManager.Active == true)
        {
            return;
        }
        SetShakeType(EShakeType.PlayerShoot);
    }

    public void SetPlayerExplosionShake()
    {
        SetShakeType(EShakeType.PlayerExplosion);
    }

    public void SetPlayerBombShake()
    {
        SetShakeType(EShakeType.PlayerBomb);
    }

    public void SetExplosionShake()
    {
        if (Game.BombManager.Active == true)
        {
            return;
        }
        SetShakeType(EShakeType.Explosion);
    }

    public void SetWarpStopShake()
    {
        SetShakeType(EShakeType.WarpStop);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Any event starts when nothing is running. KaikuDefault, WarpStop and PlayerExplosion always
    /// replace the current shake; PlayerShoot replaces only another PlayerShoot; Explosion and
    /// TrainPassing replace only PlayerShoot or Explosion. KaikuIntroEnter and PlayerBomb have no
    /// case, so they start only when idle. Returns whether ActivateShake ran.
    /// </summary>
    private bool SetShakeType(EShakeType type)
    {
        bool overrideShake = false;
        switch (type)
        {
            case EShakeType.KaikuDefault:
            case EShakeType.WarpStop:
                {
                    overrideShake = true;
                }
                break;
            case EShakeType.PlayerShoot:
                {
                    if (m_ShakeType == EShakeType.PlayerShoot)
                    {
                        overrideShake = true;
                    }
                }
                break;
            case EShakeType.Explosion:
                {
                    if (m_ShakeType == EShakeType.PlayerShoot || m_ShakeType == EShakeType.Explosion)
                    {
                        overrideShake = true;
                    }
                }
                break;
            case EShakeType.TrainPassing:
                {
                    if (m_ShakeType == EShakeType.PlayerShoot || m_ShakeType == EShakeType.Explosion)
                    {
                        overrideShake = true;
                    }
                }
                break;
            case EShakeType.PlayerExplosion:
                {
                    overrideShake = true;
                }
                break;
        }

        if (m_ShakeType == EShakeType.Invalid || overrideShake)
        {
            ActivateShake(type);
            return true;
        }

        return false;
    }

    private void SetShakeMultiplier(float volume, float maxVolume)
    {
        // Not clamped, so a volume above maxVolume gives a multiplier above 1.
        m_ShakeMultiplier = volume / maxVolume;
    }

    /// <summary>
    /// Every case sets equal min and max, so Random.Range returns that value and the event shakes
    /// the same way each time; a type with no case leaves all four at zero.
    /// </summary>
    private void ActivateShake(EShakeType type)
    {
        // - set the magnitude/time variables
        float magnitudeRangeMin = 0;
        float magnitudeRangeMax = 0;
        float timeRangeMin = 0;
        float timeRangeMax = 0;
        switch (type)
        {
            case EShakeType.KaikuIntroEnter:
                {
                    magnitudeRangeMin = INTRO_KAIKU_YELL_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = INTRO_KAIKU_YELL_SHAKE_MAGNITUDE;
                    timeRangeMin = INTRO_KAIKU_YELL_SHAKE_TIME;
                    timeRangeMax = INTRO_KAIKU_YELL_SHAKE_TIME;
                }
                break;
            case EShakeType.KaikuDefault:
                {
                    magnitudeRangeMin = KAIKU_NOISE_SHAKE_MAGNITUDE * m_ShakeMultiplier;
                    magnitudeRangeMax = KAIKU_NOISE_SHAKE_MAGNITUDE * m_ShakeMultiplier;
                    timeRangeMin = INTRO_KAIKU_NOISE_SHAKE_TIME;
                    timeRangeMax = INTRO_KAIKU_NOISE_SHAKE_TIME;
                }
                break;
            case EShakeType.TrainPassing:
                {
                    magnitudeRangeMin = TRAIN_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = TRAIN_SHAKE_MAGNITUDE;
                    timeRangeMin = TRAIN_SHAKE_TIME;
                    timeRangeMax = TRAIN_SHAKE_TIME;
                }
                break;
            case EShakeType.PlayerShoot:
                {
                    magnitudeRangeMin = m_PlayerShootShakeMagnitude;
                    magnitudeRangeMax = m_PlayerShootShakeMagnitude;
                    timeRangeMin = PLAYER_SHOOT_SHAKE_TIME;
                    timeRangeMax = PLAYER_SHOOT_SHAKE_TIME;
                }
                break;
            case EShakeType.PlayerExplosion:
                {
                    magnitudeRangeMin = PLAYER_EXPLOSION_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = PLAYER_EXPLOSION_SHAKE_MAGNITUDE;
                    timeRangeMin = PLAYER_EXPLOSION_SHAKE_TIME;
                    timeRangeMax = PLAYER_EXPLOSION_SHAKE_TIME;
                }
                break;
            case EShakeType.PlayerBomb:
                {
                    magnitudeRangeMin = PLAYER_BOMB_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = PLAYER_BOMB_SHAKE_MAGNITUDE;
                    timeRangeMin = PLAYER_BOMB_SHAKE_TIME;
                    timeRangeMax = PLAYER_BOMB_SHAKE_TIME;
                }
                break;
            case EShakeType.Explosion:
                {
                    magnitudeRangeMin = EXPLOSION_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = EXPLOSION_SHAKE_MAGNITUDE;
                    timeRangeMin = EXPLOSION_SHAKE_TIME;
                    timeRangeMax = EXPLOSION_SHAKE_TIME;
                }
                break;
            case EShakeType.WarpStop:
                {
                    magnitudeRangeMin = LEVEL_WARP_STOP_SHAKE_MAGNITUDE;
                    magnitudeRangeMax = LEVEL_WARP_STOP_SHAKE_MAGNITUDE;
                    timeRangeMin = LEVEL_WARP_STOP_SHAKE_TIME;
                    timeRangeMax = LEVEL_WARP_STOP_SHAKE_TIME;
                }
                break;
        }

        // - set the shake vector
        m_ShakeVector.x = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
        m_ShakeVector.y = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
        m_ShakeVector.z = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
        // The timer matches the tween's duration, which keeps LateUpdate from resetting the
        // parents until the shake ends.
        m_ShakeTimer = Random.Range(timeRangeMin, timeRangeMax);

        // - start the camera shake
        iTween.ShakePosition(parentScene, m_ShakeVector, m_ShakeTimer);

        if (type == EShakeType.KaikuIntroEnter || type == EShakeType.KaikuDefault)
        {
            m_ShakeVector.x *= BACKGROUND_SHAKE_MULTIPLIER;
            m_ShakeVector.y *= BACKGROUND_SHAKE_MULTIPLIER;
            m_ShakeVector.z *= BACKGROUND_SHAKE_MULTIPLIER;
            iTween.ShakePosition(parentBackground, m_ShakeVector, m_ShakeTimer);
        }

        // Recorded last; SetShakeType compares against it for the next request, and LateUpdate
        // clears it when the timer runs out.
        m_ShakeType = type;
    }

    /// <summary>
    /// Auto shakes chain while idle: each one sets only the timer, and when that expires LateUpdate
    /// resets the parents and this method picks a new random shake if the condition still holds. A
    /// level speed change takes precedence over extreme speed; a warp shakes only while the level's
    /// speed timer is active, and any other speed type gives no shake.
    /// </summary>
    private void UpdateAutoShake()
    {
        if (m_ShakeType == EShakeType.Invalid && m_ShakeTimer <= 0)
        {
            bool shakeScene = false;
            float magnitudeRangeMin = 0;
            float magnitudeRangeMax = 0;
            float timeRangeMin = 0;
            float timeRangeMax = 0;

            // - check if the level is affecting the speed shake
            if (Game.Level.LevelSpeedChanging)
            {
                // - set the shake magnitude / time according to the level speed change type
                switch (Game.Level.LevelSpeedType)
                {
                    case ELevelSpeedType.NextLevel:
                        {
                            shakeScene = true;
                            magnitudeRangeMin = LEVEL_CHANGE_SHAKE_MAGNITUDE_MIN;
                            magnitudeRangeMax = LEVEL_CHANGE_SHAKE_MAGNITUDE_MAX;
                            timeRangeMin = LEVEL_CHANGE_SHAKE_TIME_MIN;
                            timeRangeMax = LEVEL_CHANGE_SHAKE_TIME_MAX;
                        }
                        break;
                    case ELevelSpeedType.Warp:
                        {
                            if (Game.Level.LevelSpeedTimerActive)
                            {
                                shakeScene = true;
                                magnitudeRangeMin = LEVEL_WARP_SHAKE_MAGNITUDE_MIN;
                                magnitudeRangeMax = LEVEL_WARP_SHAKE_MAGNITUDE_MAX;
                                timeRangeMin = LEVEL_WARP_SHAKE_TIME_MIN;
                                timeRangeMax = LEVEL_WARP_SHAKE_TIME_MAX;
                            }
                        }
                        break;
                }
            }
            else if (Game.Level.ExtremeSpeed == true)
            {
                // - set the shake magnitude / time according to the extreme speed
                shakeScene = true;
                magnitudeRangeMin = EXTREME_SPEED_SHAKE_MAGNITUDE_MIN;
                magnitudeRangeMax = EXTREME_SPEED_SHAKE_MAGNITUDE_MAX;
                timeRangeMin = EXTREME_SPEED_SHAKE_TIME_MIN;
                timeRangeMax = EXTREME_SPEED_SHAKE_TIME_MAX;
            }

            if (shakeScene)
            {
                // Each axis is drawn on its own; e.g. a warp picks x, y and z separately in 0.5 to
                // 1.5 and a duration in 0.05 to 0.1.
                m_ShakeVector.x = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
                m_ShakeVector.y = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
                m_ShakeVector.z = Random.Range(magnitudeRangeMin, magnitudeRangeMax);
                m_ShakeTimer = Random.Range(timeRangeMin, timeRangeMax);

                iTween.ShakePosition(parentScene, m_ShakeVector, m_ShakeTimer);
            }
        }
    }

    #endregion
}
