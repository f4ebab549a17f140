using UnityEngine;
using System.Collections.Generic;

public class ObstacleScript : MonoBehaviour{
	// Misc vars
	[SerializeField]
	protected EObstacleType m_Type;

	[SerializeField]
	protected int level;
	
	// Fade in vars
	[SerializeField]
	private bool scaleFadeIn = false;

	// Fade out vars
	[SerializeField]
	private bool scaleFadeOut = false;

	[SerializeField]
	private float scaleFadeTime;
	
	[SerializeField]
	private Vector3 normalScale;

	// Trail effect vars
	[SerializeField]
	protected bool showTrailEffect = false; 
		
	// Play dodge warning - close proximity
	private bool m_DangerProximity = false;
	private bool m_DangerDodged = false;
		
	protected ELevelDepth m_ObjectDepth;
	protected ELevelPath m_ObjectPath;
	
	// Cached objects
	protected Transform m_MyTransform;
	protected Vector3 m_OrthoPosition;
	protected Vector3 m_TempVector;

	// Rotation 
	private Vector3 m_RotationVector;
	
	// Auto destroy
	protected float m_AutoDestroyTimer = 0f;
	
	// Misc vars
	protected float m_Health;
	protected float m_PredictedHealth;
	protected bool m_Targeted;
	protected bool m_WaitingToExplode;
	protected bool m_BombExplode;
	protected bool m_AutoDestroy;
	protected bool m_GiveReward;
	protected bool m_ReturnObject;
	protected bool m_PlayerShot;
	protected int m_EvadeScore;
	protected int m_DestroyScore;
	protected AnimationCurve m_SelectedCurveX;
	protected AnimationCurve m_SelectedCurveY;
	protected AnimationCurve m_SelectedCurveZ;
	protected float m_CurveTime = 0f;
	protected float m_CurveTimeZ = 0f;
	private float m_ScaleFadeTime = 0f;
	private Vector3 m_ScaleFadeStart;
	private Vector3 m_ScaleFadeEnd;
	private Vector3 m_TrailFadeStart;
	private Vector3 m_TrailFadeEnd;
	private Transform m_TrailTransform = null;
	private bool m_ScaleFadeIn = false;
	private bool m_ScaleFadeOut = false;
	private float m_FadeInTimer;
	protected bool m_FadingIn = false;
	private bool m_TargetGlow = false;
	
	// Magnetize vars
	private Vector3 m_MagnetPullStartX;
	private Vector3 m_MagnetPullGoalX;
	private Vector3 m_MagnetPullStartZ;
	private Vector3 m_MagnetPullGoalZ;
	private float m_MagnetizedStartZ;
	private Transform m_MagnetSource;
	private bool m_WaitToMagnetize = false;
	protected bool m_Magnetized = false;
	protected static float MAGNETIZED_RECOVERY_MULTIPLIER = 4f;
	private static float MAGNETIZED_START_DISTANCE = 1000f;
	private static float MAGNETIZED_GOAL_DISTANCE = 10f;
	private static float MAGNETIZED_SPEED_INCREASE = 2.5f;
	
	// Trail effect 
	private TrailRenderer m_TrailEffect;

	// Warning icon display
	protected List<GameObject> m_ActiveWarningIcons;

	// Animation effects
	protected Animation m_Animation;
	
	// Shaking on collisions
	protected float m_ShakeStrength;
	private float m_ShakeDuration = 0;
	private static float SHAKE_DURATION = 0.3f;
	private float m_ShakePauseTime = 0;
	private static float SHAKE_PAUSE = 0.05f;
	private bool m_ShakeActive;
	
	// Misc effects
	protected bool m_SilentExplosion = false;
	protected bool m_ChainExplosion = false;
	protected bool m_InsideActiveList = false;

	// Collision 
	protected Vector3[] m_CollisionSizes;

	// Evade score zone
	protected static float EVADE_SCORE_DISTANCE = -10f;
	
	// Avoid bit rotation
	private float m_PreviousPosY;
	private float m_PreviousPosZ;

	private ParticleSystem m_TargetGlowEffect;

	private GameObject m_DangerIconObject;

	/// <summary>
	/// The first collision size.
	/// </summary>
	public Vector3 CollisionSize{
		get{return m_CollisionSizes[0];}
	}
	
	/// <summary>
	/// All collision sizes.
	/// </summary>
	public Vector3[] CollisionSizes{
		get{return m_CollisionSizes;}
	}
	
	/// <summary>
	/// My transform.
	/// </summary>
	public Transform MyTransform{
		get{return m_MyTransform;}
	}
	
	/// <summary>
	/// Gets the previous Y pos.
	/// </summary>
	/// <value>
	/// The previous Y pos.
	/// </value>
	public float PreviousPosY{
		get{return m_PreviousPosY;}
	}
	
	/// <summary>
	/// Gets the previous Z pos.
	/// </summary>
	/// <value>
	/// The previous Z pos.
	/// </value>
	public float PreviousPosZ{
		get{return m_PreviousPosZ;}
	}

	/// <summary>
	/// Gets the object path.
	/// </summary>
	/// <value>
	/// The object path.
	/// </value>
	public ELevelPath ObjectPath{
		get{return m_ObjectPath;}
	}

	/// <summary>
	/// Gets or sets the type of the obstacle.
	/// </summary>
	/// <value>
	/// The type of the obstacle.
	/// </value>
	public EObstacleType ObstacleType{ 
		get{return m_Type;} 
		set{m_Type = value;}
	}
	
	/// <summary>
	/// Gets the level of the obstacle.
	/// </summary>
	/// <value>
	/// The level of the obstacle.
	/// </value>
	public int Level{ 
		get{return level;} 
	}

	/// <summary>
	/// Gets or sets the curve time.
	/// </summary>
	/// <value>
	/// The curve time.
	/// </value>
	public float CurveTime{ 
		get{return m_CurveTime;} 
		set{m_CurveTime = value;}
	}
	
	/// <summary>
	/// Gets or sets the curve time z.
	/// </summary>
	/// <value>
	/// The curve time z.
	/// </value>
	public float CurveTimeZ{ 
		get{return m_CurveTimeZ;} 
		set{m_CurveTimeZ = value;}
	}

	/// <summary>
	/// Gets the predicted health.
	/// </summary>
	/// <value>
	/// The predicted health.
	/// </value>
	public float PredictedHealth{ 
		get{return m_PredictedHealth;} 
	}
	
	/// <summary>
	/// Shows an active trail.
	/// </summary>
	/// <value>
	/// Show trail effect.
	/// </value>
	public bool ShowTrailEffect{ 
		set{showTrailEffect = value;}
	}
	
	/// <summary>
	/// Sets player shot.
	/// </summary>
	/// <value>
	/// Player shot.
	/// </value>
	public bool PlayerShot{ 
		set{m_PlayerShot= value;} 
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="ObstacleScript"/> auto destroy.
	/// </summary>
	/// <value>
	/// <c>true</c> if auto destroy; otherwise, <c>false</c>.
	/// </value>
	public bool AutoDestroy{
		get {return m_AutoDestroy;}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="ObstacleScript"/> give reward.
	/// </summary>
	/// <value>
	/// <c>true</c> if give reward; otherwise, <c>false</c>.
	/// </value>
	public bool GiveReward{
		set {m_GiveReward = value;}
	}

	/// <summary>
	/// Determines whether waiting to explode
	/// </summary>
	/// <value>
	/// <c>true</c> if this instance is waiting to explode; otherwise, <c>false</c>.
	/// </value>
	public bool WaitingToExplode{
		get {return m_WaitingToExplode;}
	}
		
	/// <summary>
	/// Sets a value indicating whether bomb explode.
	/// </summary>
	/// <value>
	/// <c>true</c> if bomb explode; otherwise, <c>false</c>.
	/// </value>
	public bool BombExplode{
		set {m_BombExplode = value;}
	}
				
	/// <summary>
	/// Gets a value indicating whether this <see cref="ObstacleScript"/> is magnetized.
	/// </summary>
	/// <value>
	/// <c>true</c> if magnetized; otherwise, <c>false</c>.
	/// </value>
	public bool Magnetized{
		get {return m_Magnetized;}
	}
	
	/// <summary>
	/// Gets the ortho position.
	/// </summary>
	/// <value>
	/// The ortho position.
	/// </value>
	public Vector3 OrthoPosition{
		get {return m_OrthoPosition;}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether silent explosion.
	/// </summary>
	/// <value>
	/// <c>true</c> if silent explosion; otherwise, <c>false</c>.
	/// </value>
	public bool SilentExplosion{
		set {m_SilentExplosion = value;}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether chain explosion.
	/// </summary>
	/// <value>
	/// <c>true</c> if chain explosion; otherwise, <c>false</c>.
	/// </value>
	public bool ChainExplosion{
		set {m_ChainExplosion = value;}
	}
	
	/// <summary>
	/// Gets the Danger icon object.
	/// </summary>
	/// <value>
	/// The danger icon object.
	/// </value>
	public GameObject DangerObject{
		get{return m_DangerIconObject;}
	}
	
	/// <summary>
	/// Sets the danger proximity.
	/// </summary>
	/// <value>
	/// <c>true</c> if Danger close; otherwise, <c>false</c>.
	/// </value>
	public bool DangerProximity{ 
		get {
			return m_DangerProximity;
		}
		set {
			m_DangerProximity = value;
			// The icon follows the flag. A missing DangerIcon child is tolerated.
			if(m_DangerIconObject != null)
				m_DangerIconObject.SetActive(value);
		}
	}

	/// <summary>
	/// Sets the player dodged this.
	/// </summary>
	/// <value>
	/// <c>true</c> if Danger dodged; otherwise, <c>false</c>.
	/// </value>
	public bool DangerDodged{ 
		get {
			return m_DangerDodged;
		}
		set {
			m_DangerDodged = value;
			if(value)
				DangerProximity = false;
		}
	}
	
	public float Health{
		get {return m_Health;}
	}
	
	/// <summary>
	/// Returns false when the rest of this frame's work should be skipped: paused, just returned to
	/// the pool, or exploded by the auto destroy timer.
	/// </summary>
	protected virtual bool Update(){
		if(!CanUpdate())
			return false;

		if(m_ReturnObject){
			ReturnObject ();
			return false;
		}

		UpdateWaitToMagnetize ();
		UpdateMagnetized ();
		UpdateScaleFade ();
		UpdateCurves ();
		UpdateRotation ();
		UpdateCircling ();

		// An explosion this frame skips evade scoring, fade in, glow and the warning update.
		if (UpdateAutoDestroy ())
			return false;

		// Evade score bonus
		if(m_Type != EObstacleType.Train && m_Type != EObstacleType.Interceptor)
			UpdateEvadeScore ();

		float speedPerc = Game.SpeedManager.SpeedPercentage;

		if(m_FadingIn){
			// Alpha reaches 1 after one second at speed percentage 1, and is clamped there.
			m_FadeInTimer += Time.deltaTime * speedPerc;
			if(m_FadeInTimer >= 1){
				m_FadeInTimer = 1f;
				m_FadingIn = false;
			}
			MaterialUtils.SetAlpha(gameObject, m_FadeInTimer);
		}
		
		// The glow is started at most once per activation. In the tutorial only cars show it, but
		// the flag is still set, so other types never retry.
		if(!m_TargetGlow && m_TargetGlowEffect != null && CanBeTargeted()){
			if(!Game.Tutorial.Active || ObstacleType == EObstacleType.Car)
			{
				m_TargetGlowEffect.gameObject.SetActive (true);
				m_TargetGlowEffect.Play();
			}
			m_TargetGlow = true;
		}
					
		// Once the obstacle is at or behind the player plane, the warning and its icon are
		// cleared.
		if(m_MyTransform.position.z <= 0 && m_DangerProximity)
			DangerProximity = false;
		
		UpdateOrthoPosition ();
		UpdateProximityWarning ();
					
		// Only Y is recorded every frame. Z is refreshed only through UpdatePreviousPos.
		m_PreviousPosY = m_MyTransform.position.y;
		
		return true;
	}
	
	public void UpdatePreviousPos(){
		m_PreviousPosY = m_MyTransform.position.y;
		m_PreviousPosZ = m_MyTransform.position.z;
	}
	
	// Update the object's position on the ortho layer if required
	private void UpdateOrthoPosition(){
		EObstacleType type = m_Type;
		
		// Convert the 3d world position to screen space for these enemy types
		switch(type){
			case EObstacleType.Car:
			case EObstacleType.Copter:
			case EObstacleType.Train:
			case EObstacleType.Interceptor:
			case EObstacleType.Chaser:
			case EObstacleType.Pickup:
			case EObstacleType.CopterThief:
				// The world position is projected to the screen, then back into HUD camera space.
				// Other types keep their last ortho position.
				m_TempVector = Game.SceneCameraGame.WorldToScreenPoint(m_MyTransform.position);
				m_OrthoPosition = Game.HudCamera.ScreenToWorldPoint(m_TempVector);			
				break;
			default:
				break;
		}
	}

	// Danger warning 
	private void UpdateProximityWarning(){
		if(Tuner.PromoMode)
			return;

		if(Game.PlayerManager.PlayerKilled)
			return;
		
		if(Game.Tutorial.Active)
			return;

		// Once the warning is on it is not re-raised, so the dodge alarm plays once per approach.
		if(DangerProximity)
			return;

		bool dangerEnabled = false;
		switch(m_Type)
		{
			case EObstacleType.Car:
				dangerEnabled = true;
				break;
			case EObstacleType.Train:
				// Only forward trains warn, and only when this part leads or the part ahead of it
				// is destroyed.
				Train t = (Train)this;
				if(!t.ReverseTrain)
				{
					if(t.HasPreviousPart)
					{
						if(t.PreviousTrainPart.Health <= 0f)
							dangerEnabled = true;
					}
					else
						dangerEnabled = true;
				}
				break;
			default:
				break;
		}
		if(dangerEnabled)
		{
			ELevelPath currentLane = Game.PlayerManager.Player.CurrentPath;
			if(!DangerDodged && currentLane == m_ObjectPath)
			{
				if(m_MyTransform.position.z > 0f)
				{
					// The warning fires only while Z is in the range from just above 0 up to
					// MissionDodgeMargin, and only for the lane the player is in.
					if(m_MyTransform.position.z <= Tuner.MissionDodgeMargin)
					{
						if(!DangerProximity)
						{
							DangerProximity = true;
							Game.SoundManager.PlayDodgeAlarm();	
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Called with the lane the player just left. At most one dodge, normal or risky, is counted
	/// per activation, because DangerDodged blocks all later checks.
	/// </summary>
	public void PlayerLaneChange(ELevelPath oldPath){
		if(!DangerDodged)
		{
			bool markAsDodged = false;
			switch(m_Type)
			{
				case EObstacleType.Car:
					// A normal dodge needs an active warning on the lane that was left.
					markAsDodged = DangerProximity && ObjectPath == oldPath;
					break;
				case EObstacleType.Train:
					Train t = (Train)this;
					if(!t.ReverseTrain)
						markAsDodged = DangerProximity && ObjectPath == oldPath;
					break;
				default:
					break;
			}
			if(markAsDodged)
			{
				DangerDodged = true;
				Game.MissionManager.EnemyDodged(m_Type);
				Game.SoundManager.PlayDodgeWhoosh();
			}

			bool riskyDodge = false;
			if(markAsDodged)
			{
				// A counted dodge is also risky when the obstacle was within RiskyDodgeMargin
				// ahead.
				if(m_MyTransform.position.z > 0f)
				{
					if(m_MyTransform.position.z <= Tuner.RiskyDodgeMargin)
						riskyDodge = true;
				}
			}
			else
			{
				switch(m_Type)
				{
					case EObstacleType.Train:
						Train t = (Train)this;
						if(t.ReverseTrain && ObjectPath == oldPath)
						{
							// A reverse train counts as risky only once it is already past the
							// player, at Z below 0.
							if(m_MyTransform.position.z < 0f)
								riskyDodge = true;
						}
						break;
					case EObstacleType.Chaser:
						Chaser chaser = (Chaser)this;
						if(chaser.AttackLane == oldPath && chaser.State == Chaser.EState.Strike)
						{
							if(chaser.m_MyTransform.position.y > 0f)
								riskyDodge = true;
						}
						break;
					case EObstacleType.Interceptor:
						Interceptor i = (Interceptor)this;
						if(i.ShootLane == oldPath)
						{
							switch(i.State)
							{
								case Interceptor.EState.Charge:
									// During the charge, only the last 0.4 of StateTimer counts as
									// a risky dodge.
									riskyDodge = i.StateTimer <= 0.4f;
									break;
								case Interceptor.EState.Shoot:
									riskyDodge = true;
									break;
								default:
									break;
							}
						}
						break;
					default:
						break;
				}
			}
			if(riskyDodge)
			{
				DangerDodged = true;
				Game.PlayerManager.ActivateRiskyDodge();
			}
		}
	}
	
	public virtual void SetPath(ELevelPath path){
		m_ObjectPath = path;
	}
	
	public virtual void SetDepth(ELevelDepth depth){
		m_ObjectDepth = depth;
	}
	
	public virtual void SetPathAndDepth(ELevelPath path, ELevelDepth depth){
		m_ObjectPath = path;	
		m_ObjectDepth = depth;
	}

	public virtual void SetIdleMove(){
		// Override by child classes
	}
	
	public virtual bool CanBeTargeted(){
		if(m_Type == EObstacleType.Orb || m_Type == EObstacleType.Pickup || m_Type == EObstacleType.Pillar || m_Type == EObstacleType.RoadBlock)
			return false;
		
		PlayerScript player = Game.PlayerManager.Player;
		if(player != null && player.IsValidTarget(m_Type))
		{
			EWeaponType weaponType = player.GetWeaponScript(EWeaponSlot.Left).WeaponType;
			// The default weapon type may lock many obstacles at once. Any other weapon may only
			// target obstacles that are not already targeted.
			if(weaponType == default(EWeaponType))
				return true;

			// Other weapons can only have one target at a time
			if(IsTargeted() == false)
				return true;
		}
		return false;
	}

	public virtual bool CanBeDestroyed(){
		if(m_Type == EObstacleType.Orb || m_Type == EObstacleType.Pickup)
			return false;
		
		return true;
	}
	
	public virtual void Init(){
		// Retrieve the target glow effect
		GameObject childObject = ObjectUtils.GetChildObject (gameObject, "TargetGlow");
		if(childObject != null)
			m_TargetGlowEffect = childObject.GetComponent<ParticleSystem>();
		
		// Retrieve the danger icon object
		m_DangerIconObject = ObjectUtils.GetChildObject (gameObject, "DangerIcon");

		m_MyTransform = gameObject.transform;
		m_ActiveWarningIcons = new List<GameObject>();
		m_TempVector = new Vector3 ();
		m_Animation = GetComponent<Animation>();

		// Always give at least one collider size entry so our collision check in 
		// EnemyManager can iterate them
		if(m_Type != EObstacleType.RoadBlock && m_Type != EObstacleType.Pillar)
		{
			m_CollisionSizes = new Vector3[1];

			// Store the collision sizes from BoxCollider objects
			BoxCollider box = gameObject.GetComponent<BoxCollider>();
			if(box != null)
			{
				// Box size is scaled by local scale. For example, size (2,1,4) at scale (0.5,2,1)
				// gives (1,2,4).
				m_CollisionSizes[0] = box.size;
				Vector3 scale = gameObject.transform.localScale;
				m_CollisionSizes[0].x *= scale.x;
				m_CollisionSizes[0].y *= scale.y;
				m_CollisionSizes[0].z *= scale.z;
			}
			else
			{
				foreach(Transform trans in gameObject.GetComponentsInChildren<Transform>(true))
				{
					box = trans.GetComponent<BoxCollider>();
					if(box != null)
					{
						// For a child collider, only the root's local scale is applied, not the
						// child's. The first box found wins. With no box at all, the entry stays
						// zero.
						m_CollisionSizes[0] = box.size;
						Vector3 scale = gameObject.transform.localScale;
						m_CollisionSizes[0].x *= scale.x;
						m_CollisionSizes[0].y *= scale.y;
						m_CollisionSizes[0].z *= scale.z;
						break;
					}
				}
			}
		}
	}
	
	public void SetMagnetized(GameObject source){
		m_MagnetSource = source.transform;
		m_WaitToMagnetize = true;
	}
	
	public void RemoveMagnetized(){
		m_WaitToMagnetize = false;
		m_Magnetized = false;
	}
	
	private void UpdateWaitToMagnetize(){
		if(m_WaitToMagnetize){
			// The start check uses world Z, but the start and goal values are local. The Z goal
			// stays at zero, so Z is pulled toward the local origin while X follows the magnet
			// source.
			if(m_MyTransform.position.z <= MAGNETIZED_START_DISTANCE){
				m_MagnetPullStartX = Vector3.zero;
				m_MagnetPullStartX.x = m_MyTransform.localPosition.x;
				m_MagnetPullStartZ = Vector3.zero;
				m_MagnetPullStartZ.z = m_MyTransform.localPosition.z;
				m_MagnetPullGoalX = Vector3.zero;
				m_MagnetPullGoalX.x = m_MagnetSource.position.x;
				m_MagnetPullGoalZ = Vector3.zero;
				m_MagnetizedStartZ = m_MyTransform.localPosition.z;
				
				m_WaitToMagnetize = false;
				m_Magnetized = true;
			}
		}
	}
	
	private void UpdateMagnetPullTarget(){
		if(m_MagnetPullGoalX.x != m_MagnetSource.position.x)
		{
			m_MagnetPullGoalX = Vector3.zero;
			m_MagnetPullGoalX.x = m_MagnetSource.position.x;
		}
	}
	
	public virtual void Activate(){				
		UpdatePreviousPos ();
		
		// Remove velocity, this avoids wheel spinning bugs
		if(gameObject.GetComponent<Rigidbody>())
		{
			gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			gameObject.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		}
		
		// Start up trail effect
		if(showTrailEffect){
			m_TrailEffect = Game.ParticleManager.AddEnemyTrail(this);
			if(m_TrailEffect != null)
				m_TrailTransform = m_TrailEffect.gameObject.transform;
		}
		
		// Stop target glow
		if(m_TargetGlowEffect != null)
		{
			m_TargetGlowEffect.Stop ();
			m_TargetGlowEffect.gameObject.SetActive (false);
		}

		// Stop Dodge Icon
		if(m_DangerIconObject != null)
			m_DangerIconObject.SetActive(false);

		// Misc setup
		m_DangerProximity = false;
		m_DangerDodged = false;
		m_CurveTime = 0;
		m_CurveTimeZ = 0;
		m_FadingIn = false;
		m_TargetGlow = false;
		m_Targeted = false;
		m_AutoDestroy = false;
		m_GiveReward = false;
		m_WaitingToExplode = false;
		m_BombExplode = false;
		m_ReturnObject = false;
		m_PlayerShot = false;
		m_Magnetized = false;
		// The reset must come before the magnet check below. Otherwise a newly set pull would be
		// cleared.
		m_WaitToMagnetize = false;
		m_ShakeActive = false;
		m_SilentExplosion = false;
		m_ChainExplosion = false;
		m_InsideActiveList = true;
	
		// Start magnet start pull
		if(Game.PlayerManager.Player != null && Game.PlayerManager.Player.MagnetActive){
			switch(m_Type){
			case EObstacleType.Orb:
			case EObstacleType.Crate:
				// If the player's magnet is already active on spawn, orbs and crates start waiting
				// to be pulled.
				SetMagnetized(Game.PlayerManager.Player.gameObject);
				break;
			}
		}
		
		m_EvadeScore = 0;
		m_DestroyScore = 0;

		// Calculate fade in/out scales		
		if(scaleFadeIn){
			m_ScaleFadeStart = Vector3.zero;
			m_ScaleFadeEnd = normalScale;
			m_TrailFadeStart = Vector3.zero;
			m_TrailFadeEnd = 2f * Vector3.one;

			// Scale starts at zero before the object is shown, so it never appears at full size
			// for a frame.
			m_MyTransform.localScale = m_ScaleFadeStart;
			m_ScaleFadeTime = 0f;
			m_ScaleFadeIn = true;
		}

		// Enable, activate and set initial values
		enabled = true;
		gameObject.SetActive(true);
		SetStartingPosition();
		SetStartingVelocity();
		SetStartingRotation();
		SetCurves ();
		SetHealth ();

		// Applies curve values at time 0, so the first frame starts at the curve origin.
		UpdateCurves (false);	// No advance time, reset from 0
		UpdateOrthoPosition ();
						
		// Add to kaiku manager
		Game.KaikuManager.AddObstacle(this);
	}
		
	// Prepare obstacle for auto destroy behaviour, i.e. explosion
	public virtual void SetWaitingToExplode(){
		m_WaitingToExplode = true;
	}
	
	public virtual void SetAutoDestroy(bool immediate){
		// A pending auto destroy is never restarted or shortened.
		if(m_AutoDestroy)
			return;

		float value = 0;
		
		if(!immediate){
			// Set a random explode time
			value = Random.Range(0.05f, 0.3f);
		}
		
		SetAutoDestroy(value);
	}
	
	public virtual void SetAutoDestroy(float time){
		if(m_BombExplode){
			// we need to add extra randomness to the explosion for bombs
			time = Random.Range (0.05f, 0.6f);
		}
		
		m_AutoDestroyTimer = time;
		m_AutoDestroy = true;
	}
	
	public bool IsTargeted(){
		return m_Targeted;
	}
	
	public void SetAsTarget(bool enable){
		// Hide target glow upon targeting - single target weapons such as the Gun use this behaviour
		if(enable && m_Type != EObstacleType.Orb && m_Type != EObstacleType.Pillar && m_Type != EObstacleType.RoadBlock && m_TargetGlowEffect != null)
		{
			PlayerScript player = Game.PlayerManager.Player;
			WeaponScript ws = player.GetWeaponScript(EWeaponSlot.Left);
			EWeaponType wt = ws.WeaponType;
			// The glow is hidden only for non-default weapons, matching the single-target rule in
			// CanBeTargeted.
			if(wt != default(EWeaponType))
			{
				m_TargetGlowEffect.Stop();
				m_TargetGlowEffect.gameObject.SetActive (false);
			}
		}
		
		m_Targeted = enable;
	}
	
	public void AddPredictedHit(float damage){
		m_PredictedHealth -= damage;
	}
	
	public void RemovePredictedHit(float damage){
		m_PredictedHealth += damage;
	}
	
	public virtual bool AddDamage(float damage, bool giveReward){
		return AddDamage (damage, giveReward, false);
	}
	
	// Executed when obstacle takes damage from player, bullets, barrels etc.
	public virtual bool AddDamage(float damage, bool giveReward, bool playerShot){
		m_Health -= damage;

		// Reward and player-shot flags are taken only from the lethal hit.
		if(m_Health <= 0){
			m_GiveReward = giveReward;
			m_PlayerShot = playerShot;
			DestroyWithExplosion ();
			return true;
		}

		// A surviving hit starts the shake, except for trains.
		if(m_Type != EObstacleType.Train)
			AddCircling();
			
		return false;
	}
	
	private void AddCircling(){
		m_ShakeDuration = SHAKE_DURATION;
		m_ShakePauseTime = 0f;
		m_ShakeActive = true;
	}
		
	protected virtual void SetStartingPosition(){
		float x = 0f;

		// Default start position 
		switch(m_ObjectPath){
			case ELevelPath.Left:
				x = Game.Level.GetLevelPathX(ELevelPath.Left);
				break;
			case ELevelPath.Right:
				x = Game.Level.GetLevelPathX(ELevelPath.Right);
				break;
			default:
				break;
		}
		
		float y = 0f;
		Vector3 pos = new Vector3(x, y, 0f);
		// The lane X is added to the current position, so the caller must place the object at its
		// base position first. Paths other than Left and Right add nothing.
		m_MyTransform.position += pos;
	}
	
	// Curves defining the start movement of enemies, they don't play if the enemy has a default movement
	protected virtual void SetCurves(){
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = null;
	}
	
	protected virtual void SetStartingVelocity(){
		// Override in child if required
	}
	
	protected virtual void SetStartingRotation(){
		m_RotationVector = Vector3.zero;
	}
	
	protected virtual void SetHealth(){
		// Predicted health restarts equal to real health. Predicted hits then lower or restore it
		// without touching m_Health.
		m_Health = EnemyData.GetHealth (m_Type, level);
		m_PredictedHealth = m_Health;
	}
	
	protected virtual void UpdateCurves(){
		UpdateCurves (true);
	}
	
	protected virtual void UpdateCurves(bool advance){
		// Advance curve time based on enemy speed
		if(advance)
		{
			float speedPerc = 1f;
			if(m_Type != EObstacleType.LevelReward)
				speedPerc = Game.SpeedManager.SpeedPercentage;
			
			// X and Y use m_CurveTime, while Z uses m_CurveTimeZ. When magnetized, Z advances at
			// speed plus 2.5, so at speed 1 it runs 3.5 times as fast. LevelReward ignores game
			// speed.
			m_CurveTime += Time.deltaTime * speedPerc;
			if(m_Magnetized && m_Type != EObstacleType.LevelReward){
				m_CurveTimeZ += Time.deltaTime * (speedPerc + MAGNETIZED_SPEED_INCREASE);
			} else {
				m_CurveTimeZ += Time.deltaTime * speedPerc;
			}
		}
		
		// Apply any curves
		Vector3 pos = m_MyTransform.localPosition;
		if(m_SelectedCurveX != null){
			pos.x = m_SelectedCurveX.Evaluate(m_CurveTime);
		}
		
		if(m_SelectedCurveY != null){
			pos.y = m_SelectedCurveY.Evaluate(m_CurveTime);
		}
		
		if(m_SelectedCurveZ != null){
			pos.z = m_SelectedCurveZ.Evaluate(m_CurveTimeZ);
		}
		
		m_MyTransform.localPosition = pos;
	}

	// Handle the timing/destroy for auto destroying enemies/objects
	protected bool UpdateAutoDestroy(){
		if(m_AutoDestroy){
			// The timer runs on game speed. Even a zero time explodes on the next Update, not at
			// the moment it is set.
			if(m_AutoDestroyTimer > 0){
				m_AutoDestroyTimer -= Time.deltaTime * Game.SpeedManager.SpeedPercentage;
			}else{
				DestroyWithExplosion();
				return true;
			}
		}
		return false;
	}
	
	// Evade score - update when not destroyed
	protected virtual void UpdateEvadeScore(){
		if(Tuner.PromoMode) return;
		if(Game.PlayerManager.PlayerKilled) return;
	
		if(m_EvadeScore == 0 && m_DestroyScore == 0 && !Game.PlayerManager.PlayerKilled)
		{
			// The evade bonus is paid once, after the obstacle passes 10 units behind the player,
			// and only if no destroy score was given. A zero from EnemyData falls back to the
			// tuner score.
			if(m_MyTransform.position.z < EVADE_SCORE_DISTANCE)
			{
				// Add score
				int score = EnemyData.GetScorePassBy(m_Type, level);
				if(score == 0)
					score = Tuner.GetScore(m_Type, EScoreType.Evade);
				
				m_EvadeScore = score;
				Game.ScoreManager.AddScore(score);
			}
		}
	}
	
	protected virtual void UpdateDestroyScore(){
		if(Game.PlayerManager.PlayerKilled)
			return;

		// Remove initial evade bonus
		if(m_EvadeScore > 0){
			Game.ScoreManager.RemoveScore(m_EvadeScore);
			int evaded = Game.ScoreManager.Evaded - 1;
			Game.ScoreManager.Evaded = evaded;
		}
		
		// Give destroy bonus
		int score = EnemyData.GetScoreDestroy (m_Type, level);
		if(score == 0)
			score = Tuner.GetScore(m_Type, EScoreType.Destroy);
		
		m_DestroyScore = score;
		Game.ScoreManager.AddScore(score);
	}
	
	protected virtual void DestroyWithExplosion(){
		SetAsTarget(false);

		m_AutoDestroy = false;
		
		UpdateDestroyScore ();

		Game.CameraShake.SetExplosionShake ();

		// Add any rewards for destroying the enemy
		if(m_GiveReward && !Game.PlayerManager.PlayerKilled){
		 	float orbs = EnemyData.GetOrbsDestroy(m_Type, level);
			// Orbs are scaled by the player multiplier. For example, 10 orbs at MultiplierPercent
			// 0.5 give 15.
			float mod = 1f + Game.PlayerManager.Player.MultiplierPercent;
			orbs *= mod;
			
			Game.PlayerManager.OrbsCollected (orbs, m_MyTransform.position, true);
			// Clearing the flag stops a second explosion call from paying again.
			m_GiveReward = false;
		}

		// Remove target data from the projectile singleton scripts
		WeaponTopDrone drone = Game.PlayerManager.TopDrone;
		// The drone is told only when it is not hidden.
		if(drone.MovementState != WeaponTopDrone.EMovementState.Hidden)
			drone.RemoveBulletTarget(gameObject);
		if(!Game.PlayerManager.PlayerKilled)
			Game.PlayerManager.Player.RemoveBulletTarget(gameObject);
	}
	
	private void UpdateRotation(){
		m_MyTransform.Rotate(Vector3.right, Time.deltaTime * m_RotationVector.x);
		m_MyTransform.Rotate(Vector3.up, Time.deltaTime * m_RotationVector.y);
		m_MyTransform.Rotate(Vector3.forward, Time.deltaTime * m_RotationVector.z);
	}
	
	// Circling shake (on hit but not destroyed)
	private void UpdateCircling(){
		
		if(m_ShakeActive){
			if(m_ShakeDuration > 0){
				m_ShakeDuration -= Time.deltaTime;
				m_ShakePauseTime -= Time.deltaTime; 
				
				// One jitter every 0.05 seconds over 0.3 seconds gives about six offsets. The
				// timing ignores game speed. Axes with a curve are reset by the curve on the next
				// frame. Without curves, the offsets add up.
				if(m_ShakePauseTime <= 0){
					m_ShakePauseTime = SHAKE_PAUSE;
					m_TempVector = m_MyTransform.localPosition;
					
					// Apply small random shake offsets (don't shake z)
					float offset = Random.Range(-m_ShakeStrength, m_ShakeStrength);
					m_TempVector.x += offset;
					offset = Random.Range(-m_ShakeStrength, m_ShakeStrength);
					m_TempVector.y += offset;
					m_MyTransform.localPosition = m_TempVector;
				}
				
			}else{
				// Shake done
				m_ShakeActive = false;
			}
		}
				
	}
	
	// Update any magnetized movement
	private void UpdateMagnetized(){
		if(!m_Magnetized)
			return;

		// Update the movement target – player may be moving left and right		
		UpdateMagnetPullTarget();
		
		// Pulling stops once local Z drops below the goal distance of 10. The last lerped X and Z
		// are left in place.
		if(m_MyTransform.localPosition.z < MAGNETIZED_GOAL_DISTANCE)
			return;

		// Magnet progress runs from 0 at the start depth to 1 at the goal depth. For example, a
		// start Z of 510 gives maxZ 500; at local Z 260, distZ is 250 and percZ is 0.5.
		float maxZ = m_MagnetizedStartZ - MAGNETIZED_GOAL_DISTANCE;
		float distZ = m_MyTransform.localPosition.z - MAGNETIZED_GOAL_DISTANCE;
		float percZ = 1f - (distZ / maxZ);

		// Lerp the X value 
		Vector3 lerpX = Vector3.Lerp(m_MagnetPullStartX, m_MagnetPullGoalX, percZ);
		// Lerp the Z value
		Vector3 lerpZ = Vector3.Lerp(m_MagnetPullStartZ, m_MagnetPullGoalZ, percZ);
		
		m_TempVector = m_MyTransform.localPosition;
		m_TempVector.x = lerpX.x;
		// When a Z curve is set, UpdateCurves runs later in the frame and overwrites this Z. The
		// magnet then speeds the approach only through the faster m_CurveTimeZ.
		m_TempVector.z = lerpZ.z;
		m_MyTransform.localPosition = m_TempVector;
	}
	
	private void UpdateScaleFade(){
		// Update fade in/out scale lerping
		if(!m_ScaleFadeIn && !m_ScaleFadeOut)
			return;

		float speedPerc = Game.SpeedManager.SpeedPercentage;

		if(m_Magnetized) {
			// When magnetized, the fade runs on speed plus 2.5, matching the faster Z curve time.
			m_ScaleFadeTime += Time.deltaTime * (speedPerc + MAGNETIZED_SPEED_INCREASE);
		} else {
			m_ScaleFadeTime += Time.deltaTime * speedPerc;
		}
		
		float sTime = scaleFadeTime;
		
		// Increase scale in time for tutorial
		switch(m_Type)
		{
			case EObstacleType.Orb:
				// In the tutorial, orbs use half the fade time, so they scale in twice as fast.
				if(Game.Tutorial.Active)
					sTime *= 0.5f;
				break;
		}

		// Clamping to exactly sTime lets the equality test below end the fade. Without the clamp,
		// the fade would overshoot and never finish.
		if(m_ScaleFadeTime >= sTime){
			m_ScaleFadeTime = sTime;
		}

		float perc = m_ScaleFadeTime / sTime;
		Vector3 scale = Vector3.Lerp(m_ScaleFadeStart, m_ScaleFadeEnd, perc);
		m_MyTransform.localScale = scale;

		// Update trail effect (if active)
		if(m_ScaleFadeIn && showTrailEffect && m_TrailEffect != null){
			scale = Vector3.Lerp(m_TrailFadeStart, m_TrailFadeEnd, perc);
			m_TrailTransform.localScale = scale;
		}

		if(m_ScaleFadeTime == sTime){
			if(m_ScaleFadeIn){
				m_ScaleFadeIn = false;

			// Delay return object by a frame. This avoids object pooling side-effects
			// e.g. move/add in the same frame.
			}else if(m_ScaleFadeOut){
				m_ScaleFadeOut = false;
				// The object is returned at the start of the next Update, not here.
				m_ReturnObject = true;
			}
		}
	}
	
	// A simple method to check if updatable is possible
	// Does not guarantee update will occur, just allows for a quick test
	protected bool CanUpdate(){
		if(Game.Paused)
			return false;
		
		// Unity's overloaded null check also catches destroyed objects.
		if(gameObject == null)
			return false;
		
		return true;
	}
	
	public void SetRemove(){
		// With fade out, the object shrinks from its current scale to zero before returning.
		// Otherwise it returns on the next Update.
		if(scaleFadeOut){
			// Set fade out scale down
			m_ScaleFadeStart = m_MyTransform.localScale;
			m_ScaleFadeEnd = Vector3.zero;
			m_ScaleFadeTime = 0f;
			m_ScaleFadeOut = true;
		}else{
			// No fade out behaviour defined, return immediately
			m_ReturnObject = true;
		}
	}
	
	public virtual void ReturnObject(){
		m_ReturnObject = false;
		m_InsideActiveList = false;

		// Warning icons are hidden and the list is emptied, so a reused object starts with none.
		if(m_ActiveWarningIcons.Count > 0){
			for(int i=0;i<m_ActiveWarningIcons.Count;i++){
				m_ActiveWarningIcons[i].SetActive(false);
			}
			m_ActiveWarningIcons.Clear();
		}

		PlayerScript player = Game.PlayerManager.Player;
		if(player){
			player.RemoveTarget(gameObject);
		}

		Game.KaikuManager.RemoveObstacle(this);        
	}
	
	// Taking a temporary measure for pick ups that need to run an update once when collected then back into the
	// object pooling system
	public virtual void Collect(){
		// Override in child class
	}
}
