/*
 * Keeps fixed-size pools of explosion particle systems and enemy trail renderers that are built
 * once in Start and reused instead of instantiated at runtime. Each Play method claims the first
 * inactive pool entry, and Update slides active effects backward at the game's speed and
 * deactivates them once they finish. Trails move through a small state machine from Hidden to
 * Active to BackingUp and back to Hidden. Update also pauses and resumes the pools when the game
 * pauses, and swaps the explosion and trail textures when the level changes. Ship and pillar
 * explosions add a short main-thread stall whose cooldown is counted down in Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class ParticleManager : MonoBehaviour
{
    /// <summary>
    /// Milliseconds that AddSleep blocks the main thread for.
    /// </summary>
    private static int EXPLOSION_SLEEP_TIME = 20;
    /// <summary>
    /// Seconds after a stall before AddSleep may stall again.
    /// </summary>
    private static float SLEEP_WAIT_TIME = 0.2f;
    private static float SCREEN_EFFECT_COLOR_ALPHA = 1.0f;
    /// <summary>
    /// Pool size shared by the ship, bullet, pillar and bomb-fragment explosion arrays; when every
    /// entry is busy, a new request is dropped.
    /// </summary>
    private static int OBJECT_EXPLOSIONS_MAX = 20;
    /// <summary>
    /// Number of pooled main-weapon hit groups, each built from one instance of the chosen hit
    /// prefab.
    /// </summary>
    private static int WEAPON_EXPLOSIONS_MAX = 5;
    private static int BIG_SCORE_EXPLOSIONS_MAX = 10;
    private static int ENEMY_TRAILS_MAX = 32;
    /// <summary>
    /// Scales how fast a trail's time grows or shrinks per second, relative to game speed.
    /// </summary>
    private static float ENEMY_TRAIL_TIME_MULTIPLIER = 1.5f;

    [SerializeField]
    Material effectColorMaterial = null;
    [SerializeField]
    TextureLevel[] effectColorTextures = null;
    [SerializeField]
    TextureLevel[] explosionTextures = null;
	[SerializeField]
	Material explosionMaterial = null;
    [SerializeField]
    ParticleSystem explosionShip = null;
	[SerializeField]
	ParticleSystem explosionBullet = null;
	[SerializeField]
	ParticleSystem explosionPillar = null;
    [SerializeField]
    ParticleSystem explosionBombFragment = null;
    [SerializeField]
    ParticleSystem explosionBigScore = null;
	[SerializeField]
	GameObject beamYellowExplosion = null;
	[SerializeField]
	GameObject beamGreenExplosion = null;
	[SerializeField]
	GameObject beamBlueExplosion = null;
	[SerializeField]
	GameObject beamRedExplosion = null;
    [SerializeField]
    GameObject plasmaYellowExplosion = null;
    [SerializeField]
    GameObject plasmaGreenExplosion = null;
    [SerializeField]
    GameObject plasmaBlueExplosion = null;
    [SerializeField]
    GameObject plasmaRedExplosion = null;
    [SerializeField]
    GameObject warpStopPrefab = null;
    /// <summary>
    /// Built only outside promo mode, so PlayWarpStop depends on that branch of Start having run.
    /// </summary>
    ParticleSystem warpStop;
	[SerializeField]
	GameObject trailPrefab = null;
    
    ParticleSystem[] shipExplosions;
	ParticleSystem[] bulletExplosions;
	ParticleSystem[] pillarExplosion;
    ParticleSystem[] bombFragmentExplosions;
    ParticleSystem[] bigScoreExplosions;
    
    /// <summary>
    /// One inner list per pooled hit prefab instance, holding every particle system found under it;
    /// a group counts as busy if any of its systems is active.
    /// </summary>
    List<List<ParticleSystem>> mainWeaponHitExplosions;
    
    TrailRenderer[] m_EnemyTrails;
    /// <summary>
    /// Parallel to m_EnemyTrails: entry i is the state of trail i.
    /// </summary>
    ETrailState[] m_EnemyTrailState;
    /// <summary>
    /// Base trail length in seconds, read from the first pooled trail in InitEnemyTrail;
    /// UpdateTrails divides it by game speed.
    /// </summary>
    float m_EnemyTrailTime;

    ETrailState[] m_PlasmaLeftState;
    ETrailState[] m_PlasmaRightState;

    private enum ETrailState
    {
        Active,
        Vanishing,
        BackingUp,
        Hidden
    }
    
    /// <summary>
    /// Cooldown for AddSleep, counted down every frame in Update.
    /// </summary>
    float m_SleepWaitTime;
    /// <summary>
    /// Last level whose textures were applied; 0 means none yet, so the first level of 1 or more
    /// triggers a swap.
    /// </summary>
    int m_GameLevel;

    /// <summary>
    /// Tracks the pause state last applied to the pools, so PauseExplosions and ResumeExplosions
    /// run once per transition instead of every frame.
    /// </summary>
    bool m_Paused;

    /// <summary>
    /// Every pooled instance is stopped and deactivated right after creation; an inactive
    /// GameObject is what marks a pool entry as free.
    /// </summary>
    void Start()
    {
        shipExplosions = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
		bulletExplosions = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
		pillarExplosion = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
        bombFragmentExplosions = new ParticleSystem[OBJECT_EXPLOSIONS_MAX];
        bigScoreExplosions = new ParticleSystem[BIG_SCORE_EXPLOSIONS_MAX];
       
        for (int i = 0; i < bigScoreExplosions.Length; ++i)
        {
            bigScoreExplosions[i] = Instantiate(explosionBigScore) as ParticleSystem;
            LoadingScreen.AddSceneItem(bigScoreExplosions[i].gameObject);
            bigScoreExplosions[i].Stop();
            bigScoreExplosions[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < shipExplosions.Length; ++i)
        {
            shipExplosions[i] = Instantiate(explosionShip) as ParticleSystem;
            LoadingScreen.AddSceneItem(shipExplosions[i].gameObject);
            shipExplosions[i].Stop();
            shipExplosions[i].gameObject.SetActive(false);
        }

		for (int i = 0; i < bulletExplosions.Length; ++i)
		{
			bulletExplosions[i] = Instantiate(explosionBullet) as ParticleSystem;
            LoadingScreen.AddSceneItem(bulletExplosions[i].gameObject);
            bulletExplosions[i].Stop();
            bulletExplosions[i].gameObject.SetActive(false);
		}

		for (int i = 0; i < pillarExplosion.Length; ++i)
		{
			pillarExplosion[i] = Instantiate(explosionPillar) as ParticleSystem;
            LoadingScreen.AddSceneItem(pillarExplosion[i].gameObject);
            pillarExplosion[i].Stop();
            pillarExplosion[i].gameObject.SetActive(false);
		}

        for (int i = 0; i < bombFragmentExplosions.Length; ++i)
        {
            bombFragmentExplosions[i] = Instantiate(explosionBombFragment) as ParticleSystem;
            LoadingScreen.AddSceneItem(bombFragmentExplosions[i].gameObject);
            bombFragmentExplosions[i].Stop();
            bombFragmentExplosions[i].gameObject.SetActive(false);
        }

        // The weapon hit pool is only built outside promo mode; its prefab depends on the saved
        // ship's weapon type and level.
        if (false == Tuner.PromoMode)
        {
            GameObject hitPrefab = null;
            ShipHull playerShip = SaveManager.PlayerShip;
            if (playerShip.WeaponType == EWeaponType.Laser)
            {
                int weaponLevel = playerShip.GetWeaponLevel(EWeaponType.Laser);
                // Levels 0 to 3 map to yellow, green, blue and red; any other level or weapon type
                // leaves hitPrefab null and no pool is created.
                switch (weaponLevel)
                {
                    case 0: hitPrefab = beamYellowExplosion; break;
                    case 1: hitPrefab = beamGreenExplosion; break;
                    case 2: hitPrefab = beamBlueExplosion; break;
                    case 3: hitPrefab = beamRedExplosion; break;
                }
            }
            else if (playerShip.WeaponType == EWeaponType.Plasma)
            {
                int weaponLevel = playerShip.GetWeaponLevel(EWeaponType.Plasma);
                switch (weaponLevel)
                {
                    case 0: hitPrefab = plasmaYellowExplosion; break;
                    case 1: hitPrefab = plasmaGreenExplosion; break;
                    case 2: hitPrefab = plasmaBlueExplosion; break;
                    case 3: hitPrefab = plasmaRedExplosion; break;
                }
            }
            if (hitPrefab != null)
            {
                mainWeaponHitExplosions = new List<List<ParticleSystem>>();
                for (int i = 0; i < WEAPON_EXPLOSIONS_MAX; ++i)
                {
                    List<ParticleSystem> hits = new List<ParticleSystem>();
                    GameObject explossion = Instantiate(hitPrefab) as GameObject;
                    LoadingScreen.AddSceneItem(explossion);
                    // All child systems are pooled together so that one hit plays every part of
                    // the prefab.
                    ParticleSystem[] particles = explossion.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem ps in particles)
                    {
                        ps.Stop();
                        ps.gameObject.SetActive(false);
                        hits.Add(ps);
                    }
                    mainWeaponHitExplosions.Add(hits);
                }
            }
        }

        // Must run before trailPrefab is cleared below.
        InitEnemyTrail();

        if (false == Tuner.PromoMode)
        {
            // Spawned at a fixed spot ahead of the origin; PlayWarpStop only plays it and never
            // moves it.
            GameObject warpStopObject = (GameObject)GameObject.Instantiate(warpStopPrefab, new Vector3(0.0f, 15f, 50.0f), Quaternion.identity);
            warpStop = warpStopObject.GetComponent<ParticleSystem>();
            LoadingScreen.AddSceneItem(warpStopObject);
        }

        m_GameLevel = 0;
        // Prefab references are dropped once the pools exist; nothing after Start instantiates
        // from them.
        explosionShip = null;
        explosionBullet = null;
        explosionPillar = null;
        explosionBombFragment = null;
        explosionBigScore = null;
        beamYellowExplosion = null;
        beamGreenExplosion = null;
        beamBlueExplosion = null;
        beamRedExplosion = null;
        warpStopPrefab = null;
        trailPrefab = null;
    }

    /// <summary>
    /// All trails come from one prefab, so the first one's time setting becomes the base length;
    /// each then starts Hidden and inactive so AddEnemyTrail can claim it.
    /// </summary>
    void InitEnemyTrail()
    {
        m_EnemyTrails = new TrailRenderer[ENEMY_TRAILS_MAX];
        m_EnemyTrailState = new ETrailState[ENEMY_TRAILS_MAX];
        for (int i = 0; i < m_EnemyTrails.Length; ++i)
        {
            GameObject trail = Instantiate(trailPrefab) as GameObject;
            LoadingScreen.AddSceneItem(trail);
            m_EnemyTrails[i] = trail.GetComponent<TrailRenderer>();
            m_EnemyTrailState[i] = ETrailState.Hidden;
            if (m_EnemyTrailTime == 0.0f)
            {
                m_EnemyTrailTime = m_EnemyTrails[i].time;
            }
            m_EnemyTrails[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The texture lists and materials dropped here are read by UpdateExplosionMaterial and
    /// UpdateTrailMaterial, so a level change handled after Clear would find them null.
    /// </summary>
    public void Clear()
    {
        effectColorTextures = null;
        effectColorMaterial = null;
        explosionTextures = null;
        explosionMaterial = null;
    }

    void Update()
    {
        // Counted down before the early returns, so the stall cooldown keeps running while the
        // game is entering, exiting or paused.
        if (m_SleepWaitTime > 0.0f)
        {
            m_SleepWaitTime -= Time.deltaTime;
        }

        if (Game.Entering || Game.Exiting)
        {
            return;
        }
        // On the first paused frame the pools are paused once and m_Paused is set; on the first
        // unpaused frame they are resumed, after which normal updates continue.
        if (Game.Paused)
        {
            if (false == m_Paused)
            {
                PauseExplosions();
                m_Paused = true;
            }
            return;
        }
        else if (m_Paused)
        {
            ResumeExplosions();
            m_Paused = false;
        }

        // Order matters only in that all three run only while the game is active and unpaused.
        UpdateExplosions();
        UpdateTrails();
        UpdateMaterialColor();
    }

    /// <summary>
    /// The weapon hit pool is skipped in promo mode because Start never builds it there.
    /// </summary>
    void UpdateExplosions()
    {
        UpdateExplosionGroup(bigScoreExplosions);
        UpdateExplosionGroup(shipExplosions);
        UpdateExplosionGroup(bulletExplosions);
        UpdateExplosionGroup(pillarExplosion);
        UpdateExplosionGroup(bombFragmentExplosions);
        if (false == Tuner.PromoMode)
        {
            UpdateExplosionGroup(mainWeaponHitExplosions);
        }
    }

    void UpdateExplosionColor(ParticleSystem[] explosions)
    {
        if(explosions == null)return;
        
        Color color = Game.Level.EffectColor;
        color.a = 1.0f;

        for (int i = 0; i < explosions.Length; ++i)
        {
            if (explosions[i].gameObject.activeSelf)
            {
                explosions[i].startColor = color;
            }
        }
    }
    
    /// <summary>
    /// Each active explosion is shifted by the shared per-frame vector so it drifts with the
    /// scrolling world; an entry goes back to the pool (stopped and inactive) once it is no longer
    /// alive and has no particles left.
    /// </summary>
    void UpdateExplosionGroup(ParticleSystem[] explosions)
    {
        if(explosions == null)return;
        
        Vector3 moveVector = GetExplosionVector();
        for (int i = 0; i < explosions.Length; ++i)
        {
            if (explosions[i].gameObject.activeSelf)
            {
                explosions[i].gameObject.transform.position += moveVector;

                // Both checks are needed so that particles still fading out are not cut off.
                if (false == explosions[i].IsAlive() && explosions[i].particleCount == 0)
                {
                    explosions[i].Stop();
                    explosions[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Same drift and recycling as the array version, applied to each system in every hit group on
    /// its own.
    /// </summary>
    void UpdateExplosionGroup(List<List<ParticleSystem>> explosions)
    {
        if(explosions == null)return;
        
        Vector3 moveVector = GetExplosionVector();
        for (int i = 0; i < explosions.Count; ++i)
        {
            for (int j = 0; j < explosions[i].Count; ++j)
            {
                if (explosions[i][j].gameObject.activeSelf)
                {
                    explosions[i][j].gameObject.transform.position += moveVector;

                    if (false == explosions[i][j].IsAlive() && explosions[i][j].particleCount == 0)
                    {
                        explosions[i][j].Stop();
                        explosions[i][j].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves toward negative z, scaled by frame time and game speed; e.g. deltaTime 0.02, speed 1
    /// and a multiplier of 10 give a move of 0.2 units along -z.
    /// </summary>
    Vector3 GetExplosionVector()
    {
        float speedPercentage = Game.SpeedManager.SpeedPercentage;
        Vector3 moveVector = Vector3.back * Time.deltaTime * speedPercentage * Tuner.EnemyExplosionMoveMultiplier;
        return moveVector;
    }
    
    /// <summary>
    /// Active trails follow their enemy and grow toward the target length; when the enemy is gone
    /// or inactive they detach, hide on the hidden layer and switch to BackingUp, which moves them
    /// forward to z 1000 and then returns them to Hidden.
    /// </summary>
    public void UpdateTrails()
    {
        float speedPercentage = Game.SpeedManager.SpeedPercentage;
        for (int i = 0; i < m_EnemyTrails.Length; ++i)
        {
            if (m_EnemyTrailState[i] == ETrailState.Active)
            {
                if (m_EnemyTrails[i].gameObject.transform.parent)
                {
                    if (m_EnemyTrails[i].gameObject.transform.parent.gameObject.activeSelf)
                    {
                        // A slower game gives a longer target length: with a base of 0.5 and speed
                        // 0.5 the target is 1.0 second.
                        float trailTime = m_EnemyTrailTime / speedPercentage;
                        if (m_EnemyTrails[i].time < trailTime)
                        {
                            // Grows by deltaTime times speed times 1.5 each frame and is clamped
                            // so it never overshoots the target.
                            m_EnemyTrails[i].time += Time.deltaTime * speedPercentage * ENEMY_TRAIL_TIME_MULTIPLIER;
                            if (m_EnemyTrails[i].time > trailTime)
                            {
                                m_EnemyTrails[i].time = trailTime;
                            }
                        }
                    }
                    else
                    {
                        // Detaching keeps the trail from being carried along when the enemy is
                        // deactivated; the short time and hidden layer keep it from being seen
                        // while it moves away.
                        m_EnemyTrails[i].gameObject.transform.parent = null;
                        m_EnemyTrails[i].time = 0.1f;
                        m_EnemyTrails[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
                        m_EnemyTrailState[i] = ETrailState.BackingUp;
                    }
                }
                else
                {
                    // Trails whose parent was cleared elsewhere, for example by RemoveTrails, go
                    // through the same hand-off to BackingUp.
                    m_EnemyTrails[i].time = 0.1f;
                    m_EnemyTrails[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
                    m_EnemyTrailState[i] = ETrailState.BackingUp;
                }
            }
            else if (m_EnemyTrailState[i] == ETrailState.Vanishing)
            {
                // A vanishing trail drifts back like explosions while its length shrinks at the
                // same rate it grew; once it reaches zero it hands off to BackingUp.
                m_EnemyTrails[i].gameObject.transform.position += Vector3.back * Time.deltaTime * speedPercentage * Tuner.EnemyExplosionMoveMultiplier;
                m_EnemyTrails[i].time -= Time.deltaTime * speedPercentage * ENEMY_TRAIL_TIME_MULTIPLIER;
                if (m_EnemyTrails[i].time < 0.0f)
                {
                    m_EnemyTrails[i].time = 0.0f;
                }
                if (m_EnemyTrails[i].time == 0)
                {
                    m_EnemyTrails[i].time = 0.1f;
                    m_EnemyTrails[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
                    m_EnemyTrailState[i] = ETrailState.BackingUp;
                }
            }
            else if (m_EnemyTrailState[i] == ETrailState.BackingUp)
            {
                // Moves forward at 300 units per second at full speed; at z 1000 or beyond, the
                // trail is deactivated and free for AddEnemyTrail again.
                m_EnemyTrails[i].gameObject.transform.position += Vector3.forward * Time.deltaTime * speedPercentage * 300.0f;
                if (m_EnemyTrails[i].gameObject.transform.position.z >= 1000.0f)
                {
                    m_EnemyTrailState[i] = ETrailState.Hidden;
                    m_EnemyTrails[i].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Detaches and deactivates every trail so that none stays attached to an enemy object.
    /// </summary>
    public void RemoveTrails()
    {
        if (m_EnemyTrails != null)
        {
            for (int i = 0; i < m_EnemyTrails.Length; ++i)
            {
                m_EnemyTrails[i].gameObject.transform.parent = null;
                m_EnemyTrails[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Only systems that are currently playing are paused, so ResumeExplosions restarts just those.
    /// </summary>
    void PauseExplosions()
    {
        PauseExplosionGroup(bigScoreExplosions, true);
        PauseExplosionGroup(bombFragmentExplosions, true);
        PauseExplosionGroup(shipExplosions, true);
        PauseExplosionGroup(bulletExplosions, true);
        PauseExplosionGroup(pillarExplosion, true);
        PauseExplosionGroup(mainWeaponHitExplosions, true);
    }

    void ResumeExplosions()
    {
        PauseExplosionGroup(bigScoreExplosions, false);
        PauseExplosionGroup(bombFragmentExplosions, false);
        PauseExplosionGroup(shipExplosions, false);
        PauseExplosionGroup(bulletExplosions, false);
        PauseExplosionGroup(pillarExplosion, false);
        PauseExplosionGroup(mainWeaponHitExplosions, false);
    }

    void PauseExplosionGroup(ParticleSystem[] explosions, bool pause)
    {
        if(explosions == null)return;
        
        for (int i = 0; i < explosions.Length; ++i)
        {
            if (pause)
            {
                if (explosions[i].isPlaying)
                {
                    explosions[i].Pause();
                }
            }
            else
            {
                if (explosions[i].isPaused)
                {
                    explosions[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Only the first two systems of each group are paused and resumed, so every hit group must
    /// hold at least two particle systems.
    /// </summary>
    void PauseExplosionGroup(List<List<ParticleSystem>> explosions, bool pause)
    {
        if(explosions == null)return;
        
        for (int i = 0; i < explosions.Count; ++i)
        {
            if (pause)
            {
                if (explosions[i][0].isPlaying)
                {
                    explosions[i][0].Pause();
                }
                if (explosions[i][1].isPlaying)
                {
                    explosions[i][1].Pause();
                }
            }
            else
            {
                if (explosions[i][0].isPaused)
                {
                    explosions[i][0].Play();
                }
                if (explosions[i][1].isPaused)
                {
                    explosions[i][1].Play();
                }
            }
        }
    }

    /// <summary>
    /// Claims the first free bomb-fragment entry, tints it with the screen effect color and plays
    /// it where the object is; if all 20 are busy the call does nothing.
    /// </summary>
    public void PlayExplosionBombFragment(GameObject gameObject)
    {
        if (gameObject == null) return;
        for (int i = 0; i < bombFragmentExplosions.Length; i++)
        {
            if (false == bombFragmentExplosions[i].gameObject.activeSelf)
            {
                bombFragmentExplosions[i].startColor = GetScreenEffectColor();
                // A fresh seed is set before Play so that reused entries do not repeat the same
                // particle pattern.
                bombFragmentExplosions[i].randomSeed = (uint)Random.Range(0, int.MaxValue);
                bombFragmentExplosions[i].transform.position = gameObject.transform.position;
                bombFragmentExplosions[i].gameObject.SetActive(true);
                bombFragmentExplosions[i].Play();
                break;
            }
        }
    }

    /// <summary>
    /// Same claim-first-free pattern with a pool of 10, tinted with the level's effect color at
    /// full alpha.
    /// </summary>
    public void PlayExplosionBigScore(GameObject gameObject)
    {
        if (gameObject == null) return;
        for (int i = 0; i < bigScoreExplosions.Length; i++)
        {
            if (false == bigScoreExplosions[i].gameObject.activeSelf)
            {
                Color color = Game.Level.EffectColor;
                color.a = 1.0f;
                bigScoreExplosions[i].startColor = color;

                bigScoreExplosions[i].randomSeed = (uint)Random.Range(0, int.MaxValue);
                bigScoreExplosions[i].transform.position = gameObject.transform.position;
                bigScoreExplosions[i].gameObject.SetActive(true);
                bigScoreExplosions[i].Play();
                break;
            }
        }
    }

	/// <summary>
	/// Flash and stall happen even when the pool is full and no explosion is shown.
	/// </summary>
	public void PlayExplosionShip(GameObject gameObject)
	{
        if (gameObject == null) return;
		for (int i = 0; i < shipExplosions.Length; i++)
		{
            if (false == shipExplosions[i].gameObject.activeSelf)
            {
                shipExplosions[i].randomSeed = (uint)Random.Range(0, int.MaxValue);
                shipExplosions[i].transform.position = gameObject.transform.position;
                shipExplosions[i].gameObject.SetActive(true);
                shipExplosions[i].Play();
				break;
			}
		}
        // AddSleep stalls at most once per SLEEP_WAIT_TIME, so several explosions in a burst cause
        // a single stall.
        Game.Level.ExplosionFlash();
        AddSleep();
	}

	public void PlayExplosionBullet(GameObject gameObject)
	{
        if (gameObject == null) return;
		for (int i = 0; i < bulletExplosions.Length; i++)
		{
            if (false == bulletExplosions[i].gameObject.activeSelf)
            {
                bulletExplosions[i].randomSeed = (uint)Random.Range(0, int.MaxValue);
                bulletExplosions[i].transform.position = gameObject.transform.position;
                bulletExplosions[i].gameObject.SetActive(true);
                bulletExplosions[i].Play();
				break;
			}
		}
	}

	public void PlayExplosionPillar(GameObject gameObject)
	{
        if (gameObject == null) return;
		for (int i = 0; i < pillarExplosion.Length; i++)
		{
            if (false == pillarExplosion[i].gameObject.activeSelf)
            {
                pillarExplosion[i].randomSeed = (uint)Random.Range(0, int.MaxValue);
                pillarExplosion[i].transform.position = gameObject.transform.position;
                pillarExplosion[i].gameObject.SetActive(true);
                pillarExplosion[i].Play();
                break;
			}
		}
        Game.Level.ExplosionFlash();
        AddSleep();
    }

    /// <summary>
    /// The target must not be null, since its position is read without a check.
    /// </summary>
    public void PlayMainWeaponHitExplosion(GameObject targetObject)
    {
        PlayMainWeaponHitExplosion(targetObject.transform.position);
    }

    /// <summary>
    /// Requires the hit pool, which Start builds only outside promo mode and only when a hit prefab
    /// was chosen.
    /// </summary>
    public void PlayMainWeaponHitExplosion(Vector3 position)
    {
        for (int i = 0; i < mainWeaponHitExplosions.Count; ++i)
        {
            // A group is free only if none of its systems is still active.
            bool active = false;
            foreach (ParticleSystem ps in mainWeaponHitExplosions[i])
            {
                if (ps.gameObject.activeSelf)
                {
                    active = true;
                    break;
                }
            }
            if (false == active)
            {
                // One seed is shared by all systems in the group so that its parts play as a
                // single effect.
                uint seed = (uint)Random.Range(0, int.MaxValue);
                foreach (ParticleSystem ps in mainWeaponHitExplosions[i])
                {
                    ps.randomSeed = seed;
                    ps.transform.position = position;
                    ps.gameObject.SetActive(true);
                    ps.Play();
                }
                break;
            }
        }
    }
    
    /// <summary>
    /// Claims the first Hidden trail, parents it to the enemy at its origin and starts it at time 0
    /// so UpdateTrails grows it in; returns null when all 32 trails are in use.
    /// </summary>
    public TrailRenderer AddEnemyTrail(ObstacleScript enemy)
    {
        for (int i = 0; i < m_EnemyTrailState.Length; ++i)
        {
            if (m_EnemyTrailState[i] == ETrailState.Hidden)
            {
                m_EnemyTrails[i].gameObject.transform.parent = enemy.gameObject.transform;
                m_EnemyTrails[i].gameObject.transform.localPosition = Vector3.zero;
                EObstacleType enemyType = enemy.ObstacleType;

                switch (enemyType)
                {
                // Copters get a trail half as wide as other enemies, 0.9 against 1.8, tapering to
                // zero.
                case EObstacleType.Copter:
                    {
                        m_EnemyTrails[i].startWidth = 0.9f;
                        m_EnemyTrails[i].endWidth = 0.0f;
                    }
                    break;
                default:
                    {
                        m_EnemyTrails[i].startWidth = 1.8f;
                        m_EnemyTrails[i].endWidth = 0.0f;
                    }
                    break;
                }
            
                m_EnemyTrails[i].gameObject.layer = LayerUtils.LAYER_ID_DEFAULT;
                m_EnemyTrails[i].gameObject.SetActive(true);
                m_EnemyTrails[i].time = 0.0f;
                m_EnemyTrailState[i] = ETrailState.Active;
                m_EnemyTrails[i].gameObject.SetActive(true);
                return m_EnemyTrails[i];
            }
        }
        return null;
    }

    /// <summary>
    /// warpStop is only set outside promo mode.
    /// </summary>
    public void PlayWarpStop()
    {
        warpStop.Play();
    }

    /// <summary>
    /// The enemy level's effect color with alpha forced to SCREEN_EFFECT_COLOR_ALPHA.
    /// </summary>
    public Color GetScreenEffectColor()
    {
        Color color = Game.Level.EffectColor;
        color.a = SCREEN_EFFECT_COLOR_ALPHA;
        return color;
    }

    /// <summary>
    /// Textures are swapped only when the level number changes and is at least 1.
    /// </summary>
    void UpdateMaterialColor()
    {
        int level = Game.Level.CurrentLevel;
        if (level < 1)
        {
            return;
        }
        
        if(m_GameLevel != level)
        {
            m_GameLevel = level;
            
            UpdateExplosionMaterial();
            UpdateTrailMaterial();
        }
    }

    /// <summary>
    /// The texture entry is matched by pocket index plus one, e.g. pocket index 2 looks for level
    /// id 3; the first match is applied, and with no match the material keeps its current texture.
    /// </summary>
    void UpdateExplosionMaterial()
    {
        int level = Game.Level.CurrentLevel;
        int pocketIndex = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetGamePocketIndex(level);
        int levelId = pocketIndex + 1;

        for (int i = 0; i < explosionTextures.Length; ++i)
        {
            if (explosionTextures[i].IsLevel(levelId))
            {
                explosionMaterial.SetTexture("_MainTex", explosionTextures[i].GetTexture());
                break;
            }
        }
    }

    void UpdateTrailMaterial()
    {
        int level = Game.Level.CurrentLevel;
        Texture2D colorTex2D = GetEffectColorTexture(level);
        if (colorTex2D != null)
        {
            effectColorMaterial.SetTexture("_MainTex", colorTex2D);
        }
    }

    /// <summary>
    /// Uses the same pocket index plus one lookup as UpdateExplosionMaterial and returns null when
    /// no entry matches, which leaves the trail material unchanged.
    /// </summary>
    Texture2D GetEffectColorTexture(int level)
    {
        int pocketIndex = MonoBehaviourSingletonPersistent<ColorData>.Instance.GetGamePocketIndex(level);
        int levelId = pocketIndex + 1;
        for (int i = 0; i < effectColorTextures.Length; ++i)
        {
            if (effectColorTextures[i].IsLevel(levelId))
            {
                return effectColorTextures[i].GetTexture();
            }
        }
        return null;
    }

    /// <summary>
    /// Blocks the main thread for EXPLOSION_SLEEP_TIME ms, then starts a 0.2 s cooldown that Update
    /// counts down.
    /// </summary>
    void AddSleep()
    {
        if (m_SleepWaitTime <= 0.0f)
        {
            Thread.Sleep(EXPLOSION_SLEEP_TIME);
            m_SleepWaitTime = SLEEP_WAIT_TIME;
        }
    }
}
