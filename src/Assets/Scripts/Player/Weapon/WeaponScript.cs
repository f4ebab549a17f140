/*
 * Drives one ship-mounted weapon each frame: it follows the ship, turns toward an enemy or a free
 * point, fires once it has locked on, and tracks heat, cooldown and recoil. SetData must run after
 * Slot is set and before the first Update, because it loads the upgrade for that slot, stores the
 * ship transform and places the weapon. Update is skipped while the game is paused; otherwise it
 * clears a target that went inactive, then advances the shoot state, weapon state, recoil, stop
 * check, position and overheat bar, in that order. Callers aim the weapon through TargetEnemy or
 * TargetFree, which only succeed while the shoot state is Waiting. The weapon state then moves
 * Idle → WaitToTarget → Targeting → LockedOn, and LockedOn while Waiting starts Shooting; when the
 * shot time ends, Stop returns to Idle and then either to Waiting or to a cooldown. Plasma side
 * weapons use WaitForShot to take turns with the weapon in the opposite slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponScript : MonoBehaviour
{
    /// <summary>
    /// Number of shoot-flare objects that CreateBullets makes. Being static and writable, it is
    /// shared by every weapon instance and by subclasses.
    /// </summary>
    protected static int BULLET_COUNT = 30;

    // Inspector
    [SerializeField]
    private AnimationCurve recoilCurveIn;
    [SerializeField]
    private AnimationCurve recoilCurveOut;
    [SerializeField]
    private float recoilInMaxTime;
    [SerializeField]
    private float recoilOutMaxTime;
    [SerializeField]
    private ParticleSystem chargeGlow;
    [SerializeField]
    private GameObject chargeEffectPrefab;
    [SerializeField]
    private GameObject flarePrefab;
    [SerializeField]
    protected GameObject bulletPrefab;
    /// <summary>
    /// Only y and z are read: y is an offset along world up and z is an offset along the weapon's
    /// forward axis (see UpdateChargeEffect).
    /// </summary>
    [SerializeField]
    private Vector3 chargePosition;
    /// <summary>
    /// Only y and z are read, along the weapon's local up and forward axes, to place a shoot flare
    /// in Fire.
    /// </summary>
    [SerializeField]
    protected Vector3 bulletPosition;

    // Data
    private NudgeObject m_NudgeScript;
    /// <summary>
    /// Stays null unless chargeEffectPrefab is assigned, so every use is null-checked.
    /// </summary>
    protected ParticleSystem m_ChargeEffectSystem;
    /// <summary>
    /// Reusable buffer of 100 particles for StopChargeEffect. GetParticles fills at most the array
    /// length, so only that many particles can be hidden at once.
    /// </summary>
    private ParticleSystem.Particle[] m_ChargeEffectParticles;
    private Transform m_ChargeTransform;
    protected EWeaponState m_WeaponState;
    protected EShootState m_ShootState;
    protected EMovementState m_MovementState;
    protected ERecoilState m_RecoilState;
    private float m_RecoilTimer;
    /// <summary>
    /// Current backward recoil distance; SwitchRecoilState(Waiting) resets it to 0.
    /// </summary>
    private float m_RecoilPosZ;
    protected Transform m_MyTransform;
    protected Transform m_ShipTransform;
    protected Transform m_TargetTransform;
    /// <summary>
    /// Scratch vector that the rotation and goal methods overwrite each frame. It holds no state
    /// between calls.
    /// </summary>
    protected Vector3 m_TempVector;
    private Vector3 m_CollisionSize;
    protected Vector3 m_RotationStart;
    protected Vector3 m_RotationGoal;
    /// <summary>
    /// Set in SetData to 1 / RotationTime, so a faster turn gives a higher pitch; for example, a
    /// RotationTime of 0.5 gives a pitch of 2.
    /// </summary>
    private float m_ChargeSoundPitch;
    /// <summary>
    /// -1 means no charge sound is tracked. SwitchWeaponState calls StopChargeSound whenever the
    /// value is not -1 and then resets it to -1.
    /// </summary>
    protected int m_ChargeSoundIndex;
    /// <summary>
    /// Seconds that a side weapon takes to glide to its new spot after the ship moves;
    /// TOP_WEAPON_FOLLOW_TIME is the same for the top slot.
    /// </summary>
    private static float SIDE_WEAPON_FOLLOW_TIME = 0.15f;
    private static float TOP_WEAPON_FOLLOW_TIME = 0.25f;
    private Vector3 m_PreviousShipPos;
    private Vector3 m_MoveStart;
    private Vector3 m_MoveTo;
    private Vector3 m_PosFromShipTop;
    private Vector3 m_PosFromShipLeft;
    private Vector3 m_PosFromShipRight;
    private Vector3 m_LastTargetPos;
    private float m_MoveTimer;
    /// <summary>
    /// The recoil offset added last frame. UpdatePosition subtracts it before adding the new one,
    /// so recoil does not pile up while the weapon is at rest.
    /// </summary>
    private Vector3 m_RecoilOffset;
    /// <summary>
    /// Delay that WaitToTarget counts down, and only while the target stays in range, before
    /// rotation toward it begins.
    /// </summary>
    private static float WAIT_TO_TARGET_TIME = 0.25f;

    // Data from upgrade
    protected PlayerScript m_Player;
    protected GameObject m_ProjectileObject;
    protected GameObject m_TargetObject;
    protected ObstacleScript m_TargetScript;
    protected EObstacleType m_TargetType;
    protected ELevelPath m_TargetPath;
    /// <summary>
    /// True only when the target is a Train whose ReverseTrain flag is set; every other retarget
    /// clears it.
    /// </summary>
    protected bool m_BackTarget;
    protected Vector3 m_FreeShootPos;
    protected bool m_FreeShooting;
    /// <summary>
    /// Must be set through Slot before SetData, because SetData picks the upgrade and the starting
    /// position from it.
    /// </summary>
    protected EWeaponSlot m_Slot;
    protected ShipUpgrade m_Upgrade;
    protected float m_Damage;
    /// <summary>
    /// m_HeatPoints is added to m_HeatProgress on each shot; once the progress reaches 1.0, Stop
    /// sends the weapon into CoolDownPause instead of Waiting.
    /// </summary>
    protected float m_HeatPoints;
    protected float m_HeatProgress;
    protected float m_RotationTimer;
    protected float m_CooldownPauseTimer;
    protected float m_CooldownActionTimer;
    protected float m_ShootTimer;
    protected float m_OverdrivePauseTimer;
    protected float m_WaitTimer;
    protected float m_RotationTime;
    protected float m_OverHeatPauseTime;
    protected float m_OverHeatCooldownTime;
    /// <summary>
    /// A value of -1 turns off passive cooling in DecreaseHeatProgress.
    /// </summary>
    protected float m_NormalCooldownSpeed;
    protected float m_ShootTime;
    /// <summary>
    /// SetData sets this to -1000; only a positive value makes UpdatePosition call GoAway once the
    /// level's travelled distance since m_StartDistance reaches it.
    /// </summary>
    protected int m_ActiveDistance;
    /// <summary>
    /// -1000 marks "not yet sampled"; the first UpdatePosition replaces it with the level's current
    /// traveled distance.
    /// </summary>
    protected int m_StartDistance;
    private float m_CurrentOverheatValue;
    /// <summary>
    /// True only for Plasma weapons; it gates the turn-taking with the opposite side slot.
    /// </summary>
    private bool m_EveryOtherShot;
    private bool m_WaitForShot;
    /// <summary>
    /// Stays false until InitPosition runs in SetData, so UpdatePosition does nothing before then.
    /// </summary>
    private bool m_CanMove;
    protected List<EObstacleType> m_ValidTargetTypes;
    protected List<PlayerBullet> m_BulletScripts;
    protected List<ParticleSystem> m_ShootFlareEffects;
    protected List<Transform> m_ShootFlareTransforms;

    public enum EMovementState
    {
        Hidden,
        Appear,
        GoAway,
        Normal
    };

    /// <summary>
    /// Recoil runs RecoilIn, then RecoilOut, then back to Waiting; the timer restarts at 0 on each
    /// switch.
    /// </summary>
    protected enum ERecoilState
    {
        Waiting,
        RecoilIn,
        RecoilOut
    };


    // Properties
    public Transform MyTransform
    {
        get { return m_MyTransform; }
    }
    public Vector3 CollisionSize
    {
        get { return m_CollisionSize; }
    }
    /// <summary>
    /// ShipSlot and WeaponType read m_Upgrade, so they only have meaning after SetData has loaded
    /// it.
    /// </summary>
    public EShipSlot ShipSlot
    {
        get { return m_Upgrade.SlotType; }
    }
    public EWeaponType WeaponType
    {
        get { return m_Upgrade.WeaponType; }
    }
    public GameObject TargetObject
    {
        get { return m_TargetObject; }
        set { m_TargetObject = value; }
    }
    public ObstacleScript TargetScript
    {
        get { return m_TargetScript; }
    }
    public EMovementState MovementState
    {
        get { return m_MovementState; }
    }
    public EWeaponSlot Slot
    {
        set { m_Slot = value; }
        get { return m_Slot; }
    }
    public List<PlayerBullet> Bullets
    {
        get { return m_BulletScripts; }
    }
    public float Damage
    {
        get { return m_Damage; }
    }
    public float ChargeSoundPitch
    {
        get { return m_ChargeSoundPitch; }
    }
    /// <summary>
    /// Reads true only for weapons that alternate (Plasma) and are flagged to wait; the setter
    /// writes the flag whatever the weapon type.
    /// </summary>
    public bool WaitForShot
    {
        get { return m_EveryOtherShot && m_WaitForShot; }
        set { m_WaitForShot = value; }
    }
    /// <summary>
    /// True during both cooldown phases, the fixed pause and the timed recovery.
    /// </summary>
    public bool IsOverheat
    {
        get
        {
            return
                (m_ShootState == EShootState.CoolDownPause) ||
                (m_ShootState == EShootState.CoolDownAction);
        }
    }
    public float CurrentOverheatValue
    {
        get { return m_CurrentOverheatValue; }
    }


	protected virtual void Start()
    {
        // InitPosition may already have set this if SetData ran before Start.
        if (m_MyTransform == null)
        {
            m_MyTransform = gameObject.transform;
        }
        m_RotationStart = Vector3.zero;
        m_RotationGoal = Vector3.zero;
        m_PreviousShipPos = Vector3.zero;
        m_MoveStart = Vector3.zero;
        m_MoveTo = Vector3.zero;
        m_CollisionSize = Vector3.zero;
        // The collider's size is in the collider's local units; without a BoxCollider,
        // CollisionSize stays zero.
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        if (col != null)
        {
            m_CollisionSize = col.size;
        }
	}

    /// <summary>
    /// Only the list references are dropped here; the flare objects were instantiated separately
    /// and registered with LoadingScreen.AddSceneItem.
    /// </summary>
    protected virtual void OnDestroy()
    {
        m_BulletScripts = null;
        m_ShootFlareEffects = null;
        m_ShootFlareTransforms = null;
    }

	/// <summary>
	/// Returns false when paused and true otherwise, so an override that calls the base can tell
	/// whether the base update ran.
	/// </summary>
	protected virtual bool Update()
    {
        if (!CanUpdate())
        {
            return false;
        }

        // A target that was deactivated is cleared first, so the state updates below see null
        // instead of a stale object.
        if (m_TargetObject != null)
        {
            if (!m_TargetObject.activeSelf)
            {
                m_TargetObject = null;
            }
        }

        // Shoot state goes before weapon state, so a shot that becomes possible this frame starts
        // before the weapon state is re-checked.
        UpdateShootState();
        UpdateWeaponState();
        UpdateRecoilState();
        UpdateWeaponStop();
        UpdatePosition();
        UpdateOverheatBar();

        return true;
	}

    public virtual void Init()
    {
        CreateBullets();
    }

    /// <summary>
    /// Runs at most once: the list must still be null and the prefab set, and clearing flarePrefab
    /// afterwards makes any later call do nothing.
    /// </summary>
    public virtual void CreateBullets()
    {
        if (m_ShootFlareEffects == null &&
            flarePrefab != null)
        {
            m_ShootFlareEffects = new List<ParticleSystem>();
            m_ShootFlareTransforms = new List<Transform>();
            for (int i = 0; i < BULLET_COUNT; i++)
            {
                GameObject obj = (GameObject)Instantiate(flarePrefab);
                LoadingScreen.AddSceneItem(obj);
                obj.name = "ShootFlare_" + i.ToString();
                // Each flare is expected to carry a ParticleSystem; whatever GetComponent returns
                // is stored at the same index as its transform.
                ParticleSystem system = obj.GetComponent<ParticleSystem>();
                m_ShootFlareEffects.Add(system);
                m_ShootFlareTransforms.Add(obj.transform);
            }

            flarePrefab = null;
        }
    }

    protected virtual void UpdateWeaponState()
    {
        switch (m_WeaponState)
        {
            case EWeaponState.Idle:
                IdleRotate();
                break;
            // The wait only counts down while the target is in range (or the shot is free); losing
            // range during the wait calls Stop.
            case EWeaponState.WaitToTarget:
                if (IsInRange() ||
                   m_FreeShooting)
                {
                    m_WaitTimer -= Time.deltaTime;
                    if (m_WaitTimer <= 0f)
                    {
                        SwitchWeaponState(EWeaponState.Targeting);
                    }
                }
                else
                {
                    Stop();
                }
                break;
            case EWeaponState.Targeting:
                if (IsInRange() || 
                   m_FreeShooting)
                {
                    // TargetRotate switches to LockedOn itself once the turn completes; the charge
                    // effect is moved each frame so it stays on the muzzle.
                    TargetRotate();
                    UpdateChargeEffect();
                }
                else
                {
                    Stop();
                }
                break;
            // Losing range here goes straight to Idle without Stop, so the shoot state and heat
            // are left as they are.
            case EWeaponState.LockedOn:
                if (IsInRange() ||
                   m_FreeShooting)
                {
                    LockedRotate();
                }
                else
                {
                    SwitchWeaponState(EWeaponState.Idle);
                }
                break;
        }
    }

    protected virtual void UpdateShootState()
    {
        switch (m_ShootState)
        {
            case EShootState.Waiting:
                // CanFire requires LockedOn, so a shot starts on the first frame after lock-on
                // when no cooldown is running.
                if (CanFire())
                {
                    SwitchShootState(EShootState.Shooting);
                }
                break;
            case EShootState.Shooting:
                // m_ShootTimer is loaded with m_ShootTime when Shooting is entered; Stop at expiry
                // sets Waiting or CoolDownPause, and overcharge then overrides that with
                // OverDrivePause.
                m_ShootTimer -= Time.deltaTime;
                if (m_ShootTimer <= 0f)
                {
                    Stop();

                    // Pause to let the player see what the weapon did.
                    if (Game.PlayerManager.OverCharge)
                    {
                        SwitchShootState(EShootState.OverDrivePause);
                    }
                }
                break;
            case EShootState.CoolDownPause:
                m_CooldownPauseTimer -= Time.deltaTime;
                if (m_CooldownPauseTimer <= 0f)
                {
                    SwitchShootState(EShootState.CoolDownAction);
                }
                break;
            case EShootState.CoolDownAction:
                // Overcharge cancels any cooldown at once and returns the weapon to Waiting.
                if (Game.PlayerManager.OverCharge)
                {
                    m_CooldownActionTimer = 0f;
                    SwitchShootState(EShootState.Waiting);
                }
                else
                {
                    DecreaseCooldownActionTime();
                    if (m_CooldownActionTimer <= 0f)
                    {
                        // Clearing the wait flag after a full cooldown keeps a recovered Plasma
                        // weapon from being held back by a stale alternation flag.
                        m_WaitForShot = false;
                        SwitchShootState(EShootState.Waiting);
                    }
                }

                break;
            case EShootState.OverDrivePause:
                m_OverdrivePauseTimer -= Time.deltaTime;
                // Fire skips UpdateEveryOtherShot while overcharged, so the alternation is updated
                // here, when the overdrive pause ends.
                if (m_OverdrivePauseTimer <= 0f)
                {
                    UpdateEveryOtherShot();
                    SwitchShootState(EShootState.Waiting);
                }
                break;
        }
    }

    /// <summary>
    /// Recoil curves are sampled on elapsed time. For example, with recoilInMaxTime 0.1 and 0.06 s
    /// frames, the timer reads 0.06, then 0.12, which is clamped to 0.1; the curve is read at
    /// exactly 0.1 before switching to RecoilOut.
    /// </summary>
    protected virtual void UpdateRecoilState()
    {
        if (m_RecoilState == ERecoilState.Waiting)
        {
            return;
        }

        bool next = false;
        m_RecoilTimer += Time.deltaTime;

        // Check if this state is done.
        if (m_RecoilState == ERecoilState.RecoilIn)
        {
            // Clamping makes the last sample land on the curve's end time instead of past it.
            if (m_RecoilTimer >= recoilInMaxTime)
            {
                m_RecoilTimer = recoilInMaxTime;
                next = true;
            }
        }
        else if (m_RecoilState == ERecoilState.RecoilOut)
        {
            if (m_RecoilTimer >= recoilOutMaxTime)
            {
                m_RecoilTimer = recoilOutMaxTime;
                next = true;
            }
        }

        // Update the curve value.
        switch (m_RecoilState)
        {
            case ERecoilState.RecoilIn:
                m_RecoilPosZ = recoilCurveIn.Evaluate(m_RecoilTimer);
                break;
            case ERecoilState.RecoilOut:
                m_RecoilPosZ = recoilCurveOut.Evaluate(m_RecoilTimer);
                break;
        }

        // Switch to the next state.
        if (next)
        {
            // The switch comes after the curve was sampled this frame; the new state resets the
            // timer to 0 for the next frame.
            if (m_RecoilState == ERecoilState.RecoilIn)
            {
                SwitchRecoilState(ERecoilState.RecoilOut);
            }
            else if (m_RecoilState == ERecoilState.RecoilOut)
            {
                SwitchRecoilState(ERecoilState.Waiting);
            }
        }
    }

    /// <summary>
    /// Checked only when not Idle. A missing ship always stops the weapon; for a targeted shot, a
    /// null, inactive or out-of-range target also stops it, even in the middle of Shooting.
    /// </summary>
    private bool UpdateWeaponStop()
    {
        bool result = false;

        // Stop the weapon if the target doesn't exist anymore.
        if (m_WeaponState != EWeaponState.Idle)
        {
            if (m_ShipTransform == null)
            {
                result = true;
            }
            if (!m_FreeShooting)
            {
                if (m_TargetObject == null)
                {
                    result = true;
                }
                else if (!m_TargetObject.activeSelf)
                {
                    result = true;
                }
                else if (!IsInRange(m_TargetScript, false))
                {
                    result = true;
                }
            }
        }

        if (result)
        {
            Stop();
        }

        return result;
    }

    /// <summary>
    /// Loads the upgrade for the slot: Top reads the Drone slot level, Left and Right read the
    /// ship's current weapon type and its level. Any other slot value leaves m_Upgrade unchanged.
    /// </summary>
    public virtual void SetData(Transform shipTransform)
    {
        // Needs a child named "WeaponObject" that carries a NudgeObject; SetNudge and EnableNudge
        // forward to it.
        GameObject obj = ObjectUtils.GetChildObject(gameObject, "WeaponObject");
        m_NudgeScript = obj.GetComponent<NudgeObject>();

        int level = 0;
        ShipHull ship = SaveManager.PlayerShip;
        switch (m_Slot)
        {
            case EWeaponSlot.Top:
                level = ship.GetSlotLevel(EShipSlot.Drone);
                m_Upgrade = ShipUpgradeData.GetUpgradeItem(EShipSlot.Drone, level);
                break;
            case EWeaponSlot.Left:
            case EWeaponSlot.Right:
                level = ship.GetWeaponLevel(ship.WeaponType);
                m_Upgrade = ShipUpgradeData.GetUpgradeItem(ship.WeaponType, level);
                break;
        }

        // Upgrade data
        m_RotationTime = m_Upgrade.RotationTime;
        m_OverHeatPauseTime = m_Upgrade.OverheatPauseTime;
        m_OverHeatCooldownTime = m_Upgrade.OverheatCoolDownTime;
        m_NormalCooldownSpeed = m_Upgrade.NormalCoolDownSpeed;
        m_ShootTime = m_Upgrade.ShootTime;
        m_CooldownPauseTimer = 0f;
        m_CooldownActionTimer = 0f;

        // Get projectile
        Transform[] children = gameObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in children)
        {
            if (child.gameObject.name == "projectile")
            {
                m_ProjectileObject = child.gameObject;
                m_ProjectileObject.SetActive(false);
            }
        }

        // Postion
        m_ShipTransform = shipTransform;
        // The ship must carry a PlayerScript, because the Top-slot range check compares against
        // its CurrentPath.
        m_Player = shipTransform.gameObject.GetComponent<PlayerScript>();
        InitPosition();

        // Level data
        m_ValidTargetTypes = m_Upgrade.GetTargets();
        m_Damage = m_Upgrade.Damage;
        m_HeatPoints = m_Upgrade.HeatPoints;
        m_ChargeSoundPitch = 1f / m_Upgrade.RotationTime;

        // Charge effect
        if (chargeGlow != null)
        {
            // The glow's lifetime spans both the turn and the shot, so one emitted glow covers the
            // whole charge-and-fire cycle.
            chargeGlow.startLifetime = m_Upgrade.RotationTime + m_Upgrade.ShootTime;
        }
        if (chargeEffectPrefab != null)
        {
            GameObject chargeObj = (GameObject)Instantiate(chargeEffectPrefab);
            LoadingScreen.AddSceneItem(chargeObj);
            switch (m_Slot)
            {
                case EWeaponSlot.Left:
                    chargeObj.name = "WeaponChargeLeft";
                    break;
                case EWeaponSlot.Right:
                    chargeObj.name = "WeaponChargeRight";
                    break;
                case EWeaponSlot.Top:
                    chargeObj.name = "WeaponChargeTop";
                    break;
            }
            m_ChargeTransform = chargeObj.transform;
            m_ChargeEffectSystem = chargeObj.GetComponent<ParticleSystem>();
            m_ChargeEffectParticles = new ParticleSystem.Particle[100];
        }

        m_EveryOtherShot = false;
        if (WeaponType == EWeaponType.Plasma)
        {
            m_EveryOtherShot = true;
        }
        // -1000 leaves the active-distance limit off and marks the start distance as unsampled for
        // UpdatePosition.
        m_ActiveDistance = -1000;
        m_StartDistance = -1000;
        // This order matters: Stop reads WeaponType and m_MyTransform.forward, which need
        // m_Upgrade and InitPosition from above.
        SwitchRecoilState(ERecoilState.Waiting);
        Stop();
        Appear();
    }

    protected void SetNudge(float maxTime, float nudgeX, float nudgeY, float nudgeZ)
    {
        m_NudgeScript.SetNudge(maxTime, nudgeX, nudgeY, nudgeZ);
    }

    public void EnableNudge()
    {
        m_NudgeScript.EnableNudge();
    }

    /// <summary>
    /// Clears the target from every active bullet; the list is null-checked because this class
    /// never fills it.
    /// </summary>
    public void RemoveBulletTarget(GameObject target)
    {
        if (m_BulletScripts != null)
        {
            for (int i = 0; i < m_BulletScripts.Count; i++)
            {
                if (m_BulletScripts[i].gameObject.activeSelf)
                {
                    m_BulletScripts[i].RemoveTarget(target);
                }
            }
        }
    }

    public void ResetTraveledDistance()
    {
        m_StartDistance = Game.Level.TraveledDistance;
    }

    /// <summary>
    /// Aims at a world point instead of an object. It fails when there is no ship or when a shot or
    /// cooldown is in progress; the previous target object is not cleared.
    /// </summary>
    public bool TargetFree(Vector3 freeShootPos, bool waitFirst)
    {
        if (m_ShipTransform == null)
        {
            return false;
        }

        // We are in a shooting state, we cannot change targeting.
        if (m_ShootState != EShootState.Waiting)
        {
            return false;
        }

        // Make sure we are not in a targeted state
        m_FreeShootPos = freeShootPos;
        m_FreeShooting = true;
        m_BackTarget = false;
        if (waitFirst)
        {
            SwitchWeaponState(EWeaponState.WaitToTarget);
        }
        else
        {
            SwitchWeaponState(EWeaponState.Targeting);
        }

        return true;
    }

    /// <summary>
    /// Succeeds only with a ship, an active target, and the shoot state Waiting. Non-Plasma weapons
    /// also refuse the target they already have, while Plasma may re-aim at the same object.
    /// </summary>
    public virtual bool TargetEnemy(GameObject targetObject, bool waitFirst)
    {
        if (m_ShipTransform == null)
        {
            return false;
        }

        // Make sure that the target is an enemy.
        if (targetObject == null ||
            !targetObject.activeSelf)
        {
            return false;
        }

        // We are in a shooting state, we cannot change targeting.
        if (m_ShootState != EShootState.Waiting)
        {
            return false;
        }

        // Cannot target something that is already the target.
        if (WeaponType != EWeaponType.Plasma &&
            m_TargetObject != null && targetObject == m_TargetObject)
        {
            return false;
        }

        // Make sure we are not in a targeted state
        m_TargetObject = targetObject;
        m_TargetTransform = targetObject.transform;
        m_TargetScript = targetObject.GetComponent<ObstacleScript>();
        // The target must carry an ObstacleScript, because its type and path are read straight
        // away.
        ObstacleScript script = targetObject.GetComponent<ObstacleScript>();
        m_TargetType = script.ObstacleType;
        m_TargetPath = script.ObjectPath;
        m_FreeShooting = false;
        m_BackTarget = false;
        if (m_TargetType == EObstacleType.Train)
        {
            // An obstacle of type Train is cast to Train, so it must actually be that component.
            Train train = (Train)script;
            m_BackTarget = train.ReverseTrain;
        }
        if (waitFirst)
        {
            SwitchWeaponState(EWeaponState.WaitToTarget);
        }
        else
        {
            SwitchWeaponState(EWeaponState.Targeting);
        }

        return true;
    }

    /// <summary>
    /// Linear search of the upgrade's target types; it returns false while the list is null, before
    /// SetData.
    /// </summary>
    public bool IsValidTarget(EObstacleType type)
    {
        bool result = false;

        if (m_ValidTargetTypes != null)
        {
            foreach (EObstacleType obj in m_ValidTargetTypes)
            {
                if (obj == type)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }
    
    /// <summary>
    /// Free only when idle with no shot or cooldown in progress, which is the same condition
    /// TargetEnemy and TargetFree need.
    /// </summary>
    public bool IsFree()
    {
        return
            m_WeaponState == EWeaponState.Idle &&
            m_ShootState == EShootState.Waiting;
    }

    public bool IsTrackingTarget(GameObject targetObject)
    {
        if (m_WeaponState == EWeaponState.Targeting ||
            m_WeaponState == EWeaponState.LockedOn)
        {
            if (m_TargetObject != null &&
                m_TargetObject.activeSelf)
            {
                if (m_TargetObject == targetObject)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A target whose ObstacleScript is disabled counts as out of range, the same as a missing or
    /// inactive one.
    /// </summary>
    protected bool IsInRange()
    {
        if (m_TargetObject != null &&
            m_TargetObject.activeSelf &&
            m_TargetScript != null &&
            m_TargetScript.enabled)
        {
            return IsInRange(m_TargetScript, false);
        }
        return false;
    }

    /// <summary>
    /// A target is in range when its z is at least offset ahead of the weapon's z. For example, a
    /// side Laser at z 2 reaches a car at z ≥ 12 (offset 10) but an Interceptor already at z ≥ -8
    /// (offset -10). Weapon types not listed keep an offset of 0.
    /// </summary>
    public virtual bool IsInRange(ObstacleScript script, bool strictCheck)
    {
        Transform transform = script.gameObject.transform;
        EObstacleType type = script.ObstacleType;
        bool result = false;
        bool targetOnBackway = false;
        float offset = 0f;

        // Different weapons have different in-ranges
        // (so you can't shoot things too close)
        if (ShipSlot == EShipSlot.Drone)
        {
            switch (type)
            {
                case EObstacleType.Interceptor:
                    offset = 5f;
                    break;
                default:
                    offset = 30f;
                    break;
            }
        }
        else
        {
            switch (WeaponType)
            {
                case EWeaponType.Laser:
                    switch (type)
                    {
                        case EObstacleType.Interceptor:
                        case EObstacleType.Chaser:
                            offset = -10f;
                            break;
                        case EObstacleType.Pickup:
                            offset = -15f;
                            break;
                        default:
                            offset = 10f;
                            break;
                    }
                    break;
                case EWeaponType.Plasma:
                    switch (type)
                    {
                        case EObstacleType.Interceptor:
                        case EObstacleType.Chaser:
                            offset = -10f;
                            break;
                        case EObstacleType.Pickup:
                            offset = -15f;
                            break;
                        default:
                            offset = 12f;
                            break;
                    }
                    break;
            }
        }
        
        // With strictCheck, side weapons also need the target on their own side of the ship: left
        // of the ship's x for Left, right of it for Right.
        if (m_Slot == EWeaponSlot.Left)
        {
            if (transform.position.z >= m_MyTransform.position.z + offset)
            {
                if (strictCheck)
                {
                    if (transform.position.x < m_ShipTransform.position.x)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
        }
        else if (m_Slot == EWeaponSlot.Right)
        {
            if (transform.position.z >= m_MyTransform.position.z + offset)
            {
                if (strictCheck)
                {
                    if (transform.position.x > m_ShipTransform.position.x)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }
            }
        }
        else if (m_Slot == EWeaponSlot.Top)
        {
            // Determine in-range
            if (type == EObstacleType.Interceptor)
            {
                targetOnBackway = true;
            }
            else if (script.ObjectPath == m_Player.CurrentPath)
            {
                targetOnBackway = true;
            }

            if (targetOnBackway)
            {
                if (transform.position.y >= 0f)
                {
                    if (transform.position.z >= m_MyTransform.position.z + offset)
                    {
                        result = true;
                    }
                }
                if (result)
                {
                    // Cars, copters and trains must also lie within ±(right path x + 4); for
                    // example, with the right path at x 10 the allowed x range is -14 to 14.
                    switch (type)
                    {
                        case EObstacleType.Car:
                        case EObstacleType.Copter:
                        case EObstacleType.Train:
                            if (transform.position.x < -(Game.Level.GetLevelPathX(ELevelPath.Right) + 4f) ||
                               transform.position.x > (Game.Level.GetLevelPathX(ELevelPath.Right) + 4f))
                            {
                                result = false;
                            }
                            break;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// True when locked on to this object while a shot or cooldown blocks CanFire.
    /// </summary>
    public bool CanFireImmediately(GameObject targetObject)
    {
        // There are times when we have picked out a target, but are not ready to
        // shoot it yet. Once it is targeted, we can quick fire to other targets.
        if (IsLockedOn(targetObject) && !CanFire())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Active bullets are frozen and only playing flares are paused, so UnfreezeBullets can resume
    /// just those.
    /// </summary>
    public void FreezeBullets()
    {
        // Stop the bullet.
        if (m_BulletScripts != null)
        {
            for (int i = 0; i < m_BulletScripts.Count; i++)
            {
                if (m_BulletScripts[i].gameObject.activeSelf)
                {
                    m_BulletScripts[i].FreezeBullet();
                }
            }
        }

        // Stop the shoot flare.
        if (m_ShootFlareEffects != null)
        {
            for (int i = 0; i < m_ShootFlareEffects.Count; i++)
            {
                if (m_ShootFlareEffects[i].isPlaying)
                {
                    m_ShootFlareEffects[i].Pause();
                }
            }
        }
    }

    /// <summary>
    /// SetVelocity restores the motion of each active bullet; only flares that are paused are
    /// played again.
    /// </summary>
    public void UnfreezeBullets()
    {
        // Unfreeze the bullet.
        if (m_BulletScripts != null)
        {
            for (int i = 0; i < m_BulletScripts.Count; i++)
            {
                if (m_BulletScripts[i].gameObject.activeSelf)
                {
                    m_BulletScripts[i].SetVelocity();
                }
            }
        }

        // Resume the shoot flare.
        if (m_ShootFlareEffects != null)
        {
            for (int i = 0; i < m_ShootFlareEffects.Count; i++)
            {
                if (m_ShootFlareEffects[i].isPaused)
                {
                    m_ShootFlareEffects[i].Play();
                }
            }
        }
    }

    /// <summary>
    /// Fires only when locked on and no shot, cooldown or overdrive pause is running.
    /// </summary>
    protected virtual bool CanFire()
    {
        if (m_WeaponState == EWeaponState.LockedOn && m_ShootState == EShootState.Waiting)
        {
            return true;
        }

        return false;
    }

    protected bool IsLockedOn()
    {
        if (m_WeaponState == EWeaponState.LockedOn &&
            m_TargetObject != null &&
            m_TargetObject.activeSelf)
        {
            return true;
        }

        return false;
    }

    private bool IsLockedOn(GameObject targetObject)
    {
        if (m_WeaponState == EWeaponState.LockedOn &&
            m_TargetObject != null &&
            m_TargetObject.activeSelf &&
            m_TargetObject == targetObject)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Any charge sound and charge effect are always cleared first, so entering Targeting again
    /// restarts them from nothing.
    /// </summary>
    protected virtual void SwitchWeaponState(EWeaponState state)
    {
        // Stop any charge effects and sounds.
        // This is done to clear up any unexpected null references errors.
        if (m_ChargeSoundIndex != -1)
        {
            StopChargeSound();
        }
        m_ChargeSoundIndex = -1;
        StopChargeEffect();

        // Set the effects per state
        switch (state)
        {
            case EWeaponState.Idle:
                // Idle turning starts from the current facing with no wait, so IdleRotate begins
                // easing back right away.
                m_WaitTimer = 0f;
                m_RotationStart = m_MyTransform.forward;
                m_RotationTimer = 0f;
                if (chargeGlow != null)
                {
                    chargeGlow.Stop();
                }
                break;
            case EWeaponState.WaitToTarget:
                m_WaitTimer = WAIT_TO_TARGET_TIME;
                break;
            case EWeaponState.Targeting:
                // Rotation restarts from the current facing. UpdateChargeEffect runs before Play
                // so the first particles spawn at the muzzle.
                m_RotationStart = m_MyTransform.forward;
                m_RotationTimer = 0f;
                if (chargeGlow != null)
                {
                    chargeGlow.Play();
                }
                if (m_ChargeEffectSystem != null)
                {
                    UpdateChargeEffect();
                    m_ChargeEffectSystem.Play();
                }
                break;
            case EWeaponState.LockedOn:
                if (chargeGlow != null)
                {
                    chargeGlow.Stop();
                }
                break;
        }

        // Update
        m_WeaponState = state;
        UpdateRotationGoal();
    }

    protected virtual void SwitchShootState(EShootState state)
    {
        switch (state)
        {
            case EShootState.Shooting:
                // Entering Shooting fires exactly once; the timer then only sets how long before
                // Stop.
                m_ShootTimer = m_ShootTime;
                if (m_FreeShooting)
                {
                    FireFree();
                }
                else
                {
                    FireTarget();
                }
                break;
            case EShootState.CoolDownPause:
                // Overheating resets heat to 0 here, so the next cycle starts cool once the
                // cooldown ends.
                SetCooldownPauseTime(m_OverHeatPauseTime);
                m_HeatProgress = 0f;
                break;
            case EShootState.CoolDownAction:
                SetCooldownActionTime(m_OverHeatCooldownTime);
                break;
            case EShootState.OverDrivePause:
                m_OverdrivePauseTimer = m_Upgrade.OverDriveTime;
                break;
        }

        m_ShootState = state;
    }

    /// <summary>
    /// Every switch restarts the recoil timer; entering Waiting also removes the recoil
    /// displacement.
    /// </summary>
    protected virtual void SwitchRecoilState(ERecoilState state)
    {
        switch (state)
        {
            case ERecoilState.Waiting:
                m_RecoilPosZ = 0f;
                break;
        }

        m_RecoilState = state;
        m_RecoilTimer = 0f;
    }

    /// <summary>
    /// Eases back to facing straight ahead over twice the targeting rotation time; for example, a
    /// RotationTime of 0.5 gives a 1 s return. Nothing happens while a WaitToTarget delay is still
    /// counting down.
    /// </summary>
    protected virtual void IdleRotate()
    {
        if (m_RotationTime <= 0f)
        {
            return;
        }
        if (m_WaitTimer > 0f)
        {
            m_WaitTimer -= Time.deltaTime;
            return;
        }

        float maxTime = m_RotationTime * 2f;
        m_RotationTimer += Time.deltaTime;
        if (m_RotationTimer > maxTime)
        {
            m_RotationTimer = maxTime;
        }
        UpdateRotationGoal();
        m_TempVector = Vector3.Slerp(m_RotationStart, m_RotationGoal, m_RotationTimer / maxTime);
        m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);
    }

    /// <summary>
    /// Slerps from the facing stored at Targeting entry toward the target over m_RotationTime. The
    /// goal is recomputed each frame, so a moving target is followed.
    /// </summary>
    protected virtual void TargetRotate()
    {
        if (m_RotationTime <= 0f)
        {
            return;
        }

        // Can't rotate if there is no target object.
        if (!m_FreeShooting)
        {
            if (m_TargetObject == null)
            {
                return;
            }
            if (m_TargetObject != null)
            {
                if (!m_TargetObject.activeSelf)
                {
                    return;
                }
            }
        }

        // Increase the rotation timer.
        m_RotationTimer += Time.deltaTime;
        if (m_RotationTimer > m_RotationTime)
        {
            m_RotationTimer = m_RotationTime;
        }

        // Rotate to the target.
        UpdateRotationGoal();
        m_TempVector = Vector3.Slerp(m_RotationStart, m_RotationGoal, m_RotationTimer / m_RotationTime);
        m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);

        // Check when we have locked on to the target.
        if (m_RotationTimer == m_RotationTime)
        {
            SwitchWeaponState(EWeaponState.LockedOn);
        }
    }

    /// <summary>
    /// Laser keeps the direction it had at lock-on; other weapons keep facing the target directly.
    /// </summary>
    protected virtual void LockedRotate()
    {
        if (WeaponType == EWeaponType.Laser)
        {
            return;
        }

        UpdateRotationGoal();
        m_MyTransform.rotation = Quaternion.LookRotation(m_RotationGoal);
    }

    /// <summary>
    /// Left and Right start at (±3, 2.8, 1.809) in world space whatever the ship's position; the
    /// top slot's (0, 15, 1.809) is only stored as the move goal. The move timer starts full, so
    /// nothing moves until the ship does.
    /// </summary>
    private void InitPosition()
    {
        // Grab the ships position.
        Vector3 theirPosition = m_ShipTransform.position;
        m_PreviousShipPos = theirPosition;

        // Diff from ship
        m_PosFromShipTop = new Vector3(0f, 15f, 0f);
        m_PosFromShipLeft = new Vector3(-3f, 2.8f, 1.809f);
        m_PosFromShipRight = new Vector3(3f, 2.8f, 1.809f);

        // Predict our position
        float x = 0f;
        float y = 2.8f;
        float z = 1.809f;

        if (m_Slot == EWeaponSlot.Left)
        {
            x = -3f;
        }
        else if (m_Slot == EWeaponSlot.Right)
        {
            x = 3f;
        }

        if (m_Slot == EWeaponSlot.Top)
        {
            y = 15f;
        }

        // Set the starting position
        if (m_MyTransform == null)
        {
            m_MyTransform = gameObject.transform;
        }
        Vector3 pos = new Vector3(x, y, z);
        m_MoveStart = pos;
        m_MoveTo = pos;
        if (m_Slot != EWeaponSlot.Top)
        {
            m_MyTransform.position = pos;
        }
        if (m_Slot == EWeaponSlot.Top)
        {
            m_MoveTimer = TOP_WEAPON_FOLLOW_TIME;
        }
        else
        {
            m_MoveTimer = SIDE_WEAPON_FOLLOW_TIME;
        }

        m_CanMove = true;
    }

    protected virtual void Appear()
    {
    }

    public virtual void GoAway()
    {
    }

    public virtual void Hidden()
    {
    }

    /// <summary>
    /// When the ship's x or z changes, a new glide starts from the current position to the ship
    /// position plus the slot offset; a change in y alone starts no glide.
    /// </summary>
    protected virtual void UpdatePosition()
    {
        if (!m_CanMove)
        {
            return;
        }

        if (m_StartDistance == -1000f)
        {
            ResetTraveledDistance();
        }

        // Grab the ships position.
        Vector3 theirPosition = m_ShipTransform.position;
        if ((theirPosition.x != m_PreviousShipPos.x) ||
            (theirPosition.z != m_PreviousShipPos.z))
        {
            m_MoveTimer = 0f;
            m_PreviousShipPos = theirPosition;
            m_MoveStart = m_MyTransform.localPosition;

            // Now add our offset.
            if (m_Slot == EWeaponSlot.Top)
            {
                // The top slot scales the ship's y by 6 and z by 2 before adding its offset; for
                // example, a ship at (2, 1, 3) gives a goal of (2, 21, 6).
                theirPosition.y *= 6f;
                theirPosition.z *= 2f;
                m_MoveTo = theirPosition + m_PosFromShipTop;
            }
            else if (m_Slot == EWeaponSlot.Left)
            {
                m_MoveTo = theirPosition + m_PosFromShipLeft;
            }
            else if (m_Slot == EWeaponSlot.Right)
            {
                m_MoveTo = theirPosition + m_PosFromShipRight;
            }
        }

        // Move towards goal
        float followTime = SIDE_WEAPON_FOLLOW_TIME;
        if (m_Slot == EWeaponSlot.Top)
        {
            followTime = TOP_WEAPON_FOLLOW_TIME;
        }
        // While gliding, the lerp overwrites the position, so last frame's recoil is only removed
        // by hand once the glide has finished.
        if (m_MoveTimer < followTime)
        {
            m_MoveTimer += Time.deltaTime;
            if (m_MoveTimer >= followTime)
            {
                m_MoveTimer = followTime;
            }
            m_MyTransform.position = Vector3.Lerp(m_MoveStart, m_MoveTo, m_MoveTimer / followTime);
        }
        else
        {
            m_MyTransform.position -= m_RecoilOffset;
        }

        // Active distance
        if (m_ActiveDistance > 0)
        {
            int moveDist = Game.Level.TraveledDistance - m_StartDistance;
            if (moveDist >= m_ActiveDistance)
            {
                GoAway();
            }
        }

        // Recoil
        m_RecoilOffset = m_MyTransform.TransformDirection(Vector3.back) * m_RecoilPosZ;
        m_MyTransform.position += m_RecoilOffset;
    }

    protected virtual void UpdateRotationGoal()
    {
        switch (m_WeaponState)
        {
            // Idle aims at a point 50 units ahead along world +z, which is straight forward.
            case EWeaponState.Idle:
                m_TempVector = m_MyTransform.position;
                m_TempVector.z += 50f;
                m_RotationGoal = m_TempVector - m_MyTransform.position;
                break;
            case EWeaponState.Targeting:
            case EWeaponState.LockedOn:
                // A free shot aims at the stored point; with no target object, the previous goal
                // is left unchanged.
                if (m_FreeShooting)
                {
                    m_RotationGoal = m_FreeShootPos - m_MyTransform.position;
                }
                else if (m_TargetObject != null)
                {
                    m_RotationGoal = m_TargetTransform.position - m_MyTransform.position;
                }
                break;
        }
    }

    /// <summary>
    /// Places the charge effect at the weapon, raised by chargePosition.y along world up and pushed
    /// chargePosition.z along the weapon's forward axis, with the weapon's rotation.
    /// </summary>
    protected void UpdateChargeEffect()
    {
        if (m_ChargeTransform != null)
        {
            m_ChargeTransform.position = m_MyTransform.position;
            m_ChargeTransform.position += Vector3.up * chargePosition.y;
            m_ChargeTransform.position += m_MyTransform.TransformDirection(Vector3.forward) *
                chargePosition.z;
            m_ChargeTransform.rotation = m_MyTransform.rotation;
        }
    }

    /// <summary>
    /// Stop only halts emission, so the particles already alive are shrunk to size 0 to hide them
    /// at once.
    /// </summary>
    private void StopChargeEffect()
    {
        if (m_ChargeEffectSystem != null)
        {
            m_ChargeEffectSystem.Stop();
            int count = m_ChargeEffectSystem.GetParticles(m_ChargeEffectParticles);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    m_ChargeEffectParticles[i].size = 0f;
                }
                m_ChargeEffectSystem.SetParticles(m_ChargeEffectParticles, count);
            }
        }
    }

    protected virtual void StopChargeSound()
    {
    }

    /// <summary>
    /// For Plasma, an active target is also removed from the player. After returning to Idle, the
    /// heat decides the next phase: at 1.0 or more the cooldown starts, otherwise Waiting.
    /// </summary>
    public virtual void Stop()
    {
        if (WeaponType == EWeaponType.Plasma && m_TargetObject != null && m_TargetObject.activeSelf)
        {
            Game.PlayerManager.Player.RemoveTarget(m_TargetObject); 
        }

        SwitchWeaponState(EWeaponState.Idle);
        if (m_HeatProgress >= 1.0f)
        {
            SwitchShootState(EShootState.CoolDownPause);
        }
        else
        {
            SwitchShootState(EShootState.Waiting);
        }
    }

    protected virtual void FireTarget()
    {
        Fire();
    }

    protected virtual void FireFree()
    {
        Fire();
    }

    /// <summary>
    /// Each shot adds heat, updates the alternation unless overcharged, shakes the camera, and
    /// reuses the first stopped flare; if all flares are still playing, no flare is shown.
    /// </summary>
    private void Fire()
    {
        // Heat progress
        AddHeatProgress(m_HeatPoints);
        if (!Game.PlayerManager.OverCharge)
        {
            UpdateEveryOtherShot();
        }

        // Camera shake
        Game.CameraShake.SetPlayerShootShake();
		
		
        // Shoot flare
        if (m_ShootFlareEffects != null)
        {
            for (int i = 0; i < m_ShootFlareEffects.Count; i++)
            {
                if (m_ShootFlareEffects[i].isStopped)
                {
                    m_ShootFlareTransforms[i].position = m_MyTransform.position;
                    m_ShootFlareTransforms[i].position +=
                        m_MyTransform.TransformDirection(Vector3.up) * bulletPosition.y;
                    m_ShootFlareTransforms[i].position +=
                        m_MyTransform.TransformDirection(Vector3.forward) * bulletPosition.z;
                    m_ShootFlareEffects[i].Play();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Plasma turn-taking: a side weapon clears its partner's wait flag and sets its own, so the
    /// two sides fire in turn. An overheated partner means this weapon does not wait; the top slot
    /// has no partner and simply sets its own flag.
    /// </summary>
    private void UpdateEveryOtherShot()
    {
        if (m_EveryOtherShot)
        {
            EWeaponSlot slot = EWeaponSlot.Count;
            if (m_Slot == EWeaponSlot.Left)
            {
                slot = EWeaponSlot.Right;
            }
            else if (m_Slot == EWeaponSlot.Right)
            {
                slot = EWeaponSlot.Left;
            }

            if (slot != EWeaponSlot.Count)
            {
                WeaponScript script = Game.PlayerManager.Player.GetWeaponScript(slot);
                if (script != null)
                {
                    if (script.m_ShootState == EShootState.CoolDownPause ||
                       script.m_ShootState == EShootState.CoolDownAction)
                    {
                        m_WaitForShot = false;
                        return;
                    }
                    script.WaitForShot = false;
                }
            }

            m_WaitForShot = true;
        }
    }

    protected void SetCooldownPauseTime(float time)
    {
        m_CooldownPauseTimer = time;
    }

    protected void SetCooldownActionTime(float time)
    {
        m_CooldownActionTimer = time;
    }

    protected void DecreaseCooldownActionTime()
    {
        m_CooldownActionTimer -= Time.deltaTime;
    }

    /// <summary>
    /// Shots add no heat while overcharged; a negative addition is clamped so heat never goes below
    /// 0.
    /// </summary>
    private void AddHeatProgress(float addition)
    {
        if (Game.PlayerManager.OverCharge)
        {
            return;
        }

        m_HeatProgress += addition;
        if (m_HeatProgress < 0f)
        {
            m_HeatProgress = 0f;
        }
    }

    /// <summary>
    /// Cools by m_NormalCooldownSpeed per second, down to 0; for example, speed 0.5 from heat 0.8
    /// over a 0.02 s frame gives 0.79.
    /// </summary>
    protected void DecreaseHeatProgress()
    {
        // -1 means it doesn't cooldown
        if (m_NormalCooldownSpeed == -1f)
        {
            return;
        }

        // Cannot decrease if 0.
        if (m_HeatProgress <= 0f)
        {
            return;
        }

        m_HeatProgress -= (Time.deltaTime * m_NormalCooldownSpeed);
        if (m_HeatProgress < 0f)
        {
            m_HeatProgress = 0f;
        }
    }

    private void UpdateOverheatBar()
    {
        if (Game.PlayerManager.Player != null)
        {
            float value = 0f;
            // Plasma shows the heat level: full during the cooldown pause, then the remaining
            // fraction of the recovery time as it counts down.
            if (WeaponType == EWeaponType.Plasma)
            {
                // Overheat PauseTime
                switch (m_ShootState)
                {
                    case EShootState.CoolDownPause:
                        value = 1f;
                        break;
                    case EShootState.CoolDownAction:
                        value = m_CooldownActionTimer / m_OverHeatCooldownTime;
                        break;
                    default:
                        value = m_HeatProgress / 1.0f;
                        break;
                }
            }
            else if (WeaponType == EWeaponType.Laser)
            {
                // Laser shows charge progress while turning or locked on, then the remaining share
                // of the shot time; for example, a timer of 0.25 with a RotationTime of 0.5 shows
                // 0.5.
                switch (m_ShootState)
                {
                    case EShootState.Waiting:
                        if (m_WeaponState == EWeaponState.Targeting || 
                           m_WeaponState == EWeaponState.LockedOn)
                        {
                            value = m_RotationTimer / m_RotationTime;
                        }
                        break;
                    case EShootState.Shooting:
                        value = m_ShootTimer / m_ShootTime;
                        break;
                }
            }
            // Any other weapon type or state reports 0. The value is sent along with this slot and
            // shoot state, and kept for CurrentOverheatValue.
            Game.PlayerManager.UpdateOverheat(value, m_Slot, m_ShootState);
            m_CurrentOverheatValue = value;
        }
    }

    /// <summary>
    /// Game.Paused is the only condition that halts the per-frame update.
    /// </summary>
    private bool CanUpdate()
    {
        if (Game.Paused)
        {
            return false;
        }

        return true;
    }
}
