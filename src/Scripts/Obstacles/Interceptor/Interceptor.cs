/*
 * Runs an interceptor obstacle through a timed Enter, Charge, Shoot, Exit cycle. Activate picks
 * the shoot lane and target through SetTargets, then SwitchState(Enter) starts the animation, the
 * sound and a lane warning. Each Update turns the ship toward its current target and counts
 * m_StateTimer down, and NextState advances the state when the timer runs out. Once the
 * speed-scaled rotation time passes enterDuration, the ship pays its evade score at z <= -10 and
 * is removed at z <= -50. SetTargets reads Position, so Position should be assigned before
 * Activate.
 */
using UnityEngine;

public class Interceptor : ObstacleScript {
	public enum EState
	{
		Enter = 0,
		Charge,
		Shoot,
		Exit
	}

	#region inspector
	[SerializeField]
	private float enterDuration;
	[SerializeField]
	private float chargeDuration;
	[SerializeField]
	private float shootDuration;
	
	[SerializeField]
	private AnimationCurve leftSideCurve1, leftSideCurve2, leftSideCurve3
	,						rightSideCurve1, rightSideCurve2, rightSideCurve3
	,						descendCurve1, descendCurve2, descendCurve3
	,						approachCurve1, approachCurve2, approachCurve3;
	#endregion

	#region parameters
	public EState State
	{
		get
		{
			return m_State;
		}
	}
	
	/// <summary>
	/// Setting the position also sets m_ObjectPath to the matching lane.
	/// </summary>
	public EInterceptorPosition Position
	{
		get
		{
			return m_InterceptorPosition;
		}
		set
		{
			m_InterceptorPosition = value;
			switch(value)
			{
			case EInterceptorPosition.Left:
					m_ObjectPath = ELevelPath.Left;
				break;
			case EInterceptorPosition.Middle:
					m_ObjectPath = ELevelPath.Middle;
				break;
			case EInterceptorPosition.Right:
					m_ObjectPath = ELevelPath.Right;
				break;
			}
		}
	}
	
	/// <summary>
	/// Write-only; SetCurves reads it to choose between the left-side and right-side X curves.
	/// </summary>
	public EInterceptorCurveSide CurveSide
	{
		set
		{
			m_InterceptorCurveSide = value;
		}
	}
	
	public ELevelPath ShootLane
	{
		get
		{
			return m_ShootLane;
		}
	}
	
	public float StateTimer
	{
		get
		{
			return m_StateTimer;
		}
	}
	#endregion

	//states
	private WarningFader m_LaneWarning;
	private EState		m_State;
	private EInterceptorPosition m_InterceptorPosition;
	private EInterceptorCurveSide m_InterceptorCurveSide;
	/// <summary>
	/// Lane that the lane warning covers, chosen in SetTargets.
	/// </summary>
	private ELevelPath	m_ShootLane;
	/// <summary>
	/// Only x is chosen per shot; y is set to 0 and z stays at its initial 0.
	/// </summary>
	private Vector3		m_ShootTarget;
	/// <summary>
	/// Point straight behind the ship's position at Activate, pushed out to z -500, which the ship
	/// turns toward in Exit.
	/// </summary>
	private Vector3		m_ExitTarget;
	private float		m_StateTimer;
	
	/// <summary>
	/// Time since Enter, scaled by game speed; it also gates evade scoring and removal in Update.
	/// </summary>
	private float 		m_RotationTimer;
	/// <summary>
	/// Rotation begins 0.25 after Enter, and until 1.5 the aim ignores height. Each turn rate is
	/// multiplied by frame time and speed to give the per-frame turn limit passed to RotateTowards.
	/// </summary>
	private static float ROTATION_START_TIME = 0.25f;
	private static float ROTATION_Y_START = 1.5f;
	private static float ENTER_ROTATION_TURN_RATE = 5.0f;
	private static float EXIT_ROTATION_TURN_RATE = 0.5f;
	
	private GameObject	m_Afterburn;
	private GameObject	m_Charge;
	private GameObject	m_Projectile;
	
	public override void Init()
	{
		base.Init();
		
		m_Type = EObstacleType.Interceptor;
		
		m_Afterburn = ObjectUtils.GetChildObject(gameObject, "Afterburn");
		m_Charge = ObjectUtils.GetChildObject(gameObject, "charge");
		m_Projectile = ObjectUtils.GetChildObject(gameObject, "projectile");
		
		m_ShootTarget = new Vector3();
	}

	protected override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}
		
		UpdateRotation();
		UpdateState();
		// Both z checks wait until the speed-scaled rotation time exceeds enterDuration.
		if(m_RotationTimer > enterDuration)
		{
			//update the evade score
			if(m_MyTransform.position.z <= -10)
			{
				UpdateEvadeScore();
			}
		}
		if(m_RotationTimer > enterDuration)
		{
			//remove
			if(m_MyTransform.position.z <= -50)
			{
				SetRemove();
			}
		}
		return true;
	}
	
	public override void ReturnObject()
	{
		base.ReturnObject();
		//ReturnObject - explicitly added so we can leave the scene
		Game.EnemyManager.RemoveActiveInterceptor(this);
		Game.PrefabInterceptors.ReturnInterceptor(gameObject, level);
	}
	
	public override void Activate()
	{
		base.Activate();
		
		m_ShakeStrength = 0.8f;
		SetTargets();
		SwitchState(EState.Enter);
	}
	
	public void StopShooting()
	{
		SwitchState(EState.Exit);
	}
	
	private void SetTargets()
	{	
		// With no player outside promo mode, the lane and target x keep their previous values, and
		// NextState sends Enter straight to Exit.
		if(Tuner.PromoMode || Game.PlayerManager.Player != null)
		{
			m_ShootTarget.y = 0.0f; //y is not used.
	
			ELevelPath playerPath;
			if(Tuner.PromoMode)
			{
				// The integer overload returns 0, 1 or 2, which is cast to a lane.
				playerPath = (ELevelPath)Random.Range(0,3);
			}
			else
			{
				playerPath = Game.PlayerManager.Player.CurrentPath;
			}
			
			// Level 1 always fires down the interceptor's own lane. In level 2, the middle ship
			// follows the player, and a side ship fires its own lane only if the player is in it,
			// otherwise the middle one. For example, a Left ship with the player on Right fires
			// Middle at x 0. Levels 3 to 6 always follow the player; any other level leaves lane
			// and target unchanged.
			switch(level)
			{
			case 1:
				switch(m_InterceptorPosition)
				{
				case EInterceptorPosition.Left:
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
						m_ShootLane = ELevelPath.Left;
					break;
				case EInterceptorPosition.Middle:
						m_ShootTarget.x = 0;
						m_ShootLane = ELevelPath.Middle;
					break;
				case EInterceptorPosition.Right:
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
						m_ShootLane = ELevelPath.Right;
					break;
				}
				break;
			case 2:
				switch(m_InterceptorPosition)
				{
				case EInterceptorPosition.Left:
					if(playerPath == ELevelPath.Left)
					{
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
						m_ShootLane = ELevelPath.Left;
					}
					else
					{
						m_ShootTarget.x = 0;
						m_ShootLane = ELevelPath.Middle;
					}
					break;
				case EInterceptorPosition.Middle:
						m_ShootLane = playerPath;
						switch(playerPath)
						{
						case ELevelPath.Middle:
								m_ShootTarget.x = 0;
							break;
						case ELevelPath.Left:
								m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
							break;
						case ELevelPath.Right:
								m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
							break;
						}
					break;
				case EInterceptorPosition.Right:
					if(playerPath == ELevelPath.Right)
					{
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
						m_ShootLane = ELevelPath.Right;
					}
					else
					{
						m_ShootTarget.x = 0;
						m_ShootLane = ELevelPath.Middle;
					}
					break;
				}
				break;
			case 3:
			case 4:
			case 5:
			case 6:
				m_ShootLane = playerPath;
				switch(playerPath)
				{
				case ELevelPath.Middle:
						m_ShootTarget.x = 0;
					break;
				case ELevelPath.Left:
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
					break;
				case ELevelPath.Right:
						m_ShootTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
					break;
				}
				break;
			}
		}
		m_ExitTarget = m_MyTransform.position;
		m_ExitTarget.z = -500f;
	}
	
	/// <summary>
	/// The X curve depends on position and side: Middle uses set 1, Right set 2 and Left set 3. The
	/// Y and Z curves are picked at random.
	/// </summary>
	protected override void SetCurves()
	{
		switch(m_InterceptorPosition)
		{
		case EInterceptorPosition.Middle:
			if(m_InterceptorCurveSide == EInterceptorCurveSide.Left)
			{
				m_SelectedCurveX = leftSideCurve1;
			}
			else
			{
				m_SelectedCurveX = rightSideCurve1;
			}
			break;
		case EInterceptorPosition.Right:
			if(m_InterceptorCurveSide == EInterceptorCurveSide.Left)
			{
				m_SelectedCurveX = leftSideCurve2;
			}
			else
			{
				m_SelectedCurveX = rightSideCurve2;
			}
			break;
		case EInterceptorPosition.Left:
			if(m_InterceptorCurveSide == EInterceptorCurveSide.Left)
			{
				m_SelectedCurveX = leftSideCurve3;
			}
			else
			{
				m_SelectedCurveX = rightSideCurve3;
			}
			break;
		} // end - switch(m_InterceptorPosition)
		
		// The integer Random.Range excludes its upper bound, so this yields 1, 2 or 3.
		int i = Random.Range (1, 4);
		switch(i)
		{
		case 1:
			m_SelectedCurveY = descendCurve1;
			break;
		case 2:
			m_SelectedCurveY = descendCurve2;
			break;
		case 3:
			m_SelectedCurveY = descendCurve3;
			break;
		}
		
		i = Random.Range (1, 4);
		switch(i)
		{
		case 1:
			m_SelectedCurveZ = approachCurve1;
			break;
		case 2:
			m_SelectedCurveZ = approachCurve2;
			break;
		case 3:
			m_SelectedCurveZ = approachCurve3;
			break;
		}
	}
	
	protected override void DestroyWithExplosion()
	{
		base.DestroyWithExplosion();
		
		Game.ParticleManager.PlayExplosionShip(gameObject);
		if(m_BombExplode)
		{
			Game.ParticleManager.PlayExplosionBombFragment(gameObject);
		}
		
		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);
		
		// If the ship dies before firing, its warning is still showing, and it is faded out here.
		if(m_LaneWarning != null
		&& m_LaneWarning.gameObject.activeSelf)
		{
			//there is still a lane warning out there, fade it away.
			m_LaneWarning.FadeOut();
		}
		
		SetRemove();
	}
	
	protected override void SetStartingPosition()
	{
		// Moves the ship 30 units back along -z and resets it to face +z.
		m_MyTransform.position += (Vector3.back * 30);
		m_MyTransform.rotation = Quaternion.Euler(0, 0, 0);
	}
	
	private void UpdateRotation()
	{
		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		
		// Scaled by game speed, so at speed 2 the 0.25 delay passes in 0.125 seconds.
		m_RotationTimer += Time.deltaTime * speedPercentage;
		if(m_RotationTimer >= ROTATION_START_TIME)
		{
			float angle = 0; //in degrees
			switch(m_State)
			{
			case EState.Enter:
			case EState.Charge:
				
				// In Enter, the first frame of turning swaps the looping fly animation for a
				// one-shot open and hides the afterburn. Fly then stops playing, so this runs
				// once.
				if(m_State == EState.Enter)
				{
					if(m_Animation.IsPlaying("interceptor_fly"))
					{
						m_Animation.CrossFade("interceptor_open", 0.2f);
						m_Animation.wrapMode = WrapMode.Once;
						LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_HIDDEN);
					}
				}
				
				m_TempVector = m_ShootTarget;
				angle = ENTER_ROTATION_TURN_RATE * Time.deltaTime * speedPercentage;
				// Before 1.5, the target takes the ship's own height, so the ship only turns
				// sideways.
				if(m_RotationTimer < ROTATION_Y_START)
				{
					m_TempVector.y = m_MyTransform.position.y;
				}
				break;
			case EState.Exit:
				m_TempVector = m_ExitTarget;
				angle = EXIT_ROTATION_TURN_RATE * Time.deltaTime * speedPercentage;
				break;
			}
			// Shoot has no case, so angle stays 0 and RotateTowards returns the current forward,
			// holding the heading while firing.
			Vector3 targetDir = m_TempVector - m_MyTransform.position;
			
			Vector3 newDir = Vector3.RotateTowards(m_MyTransform.forward, targetDir, angle, 0.0f);
			m_MyTransform.rotation = Quaternion.LookRotation(newDir);
		}
	}
	
	private void UpdateState()
	{
		// Unscaled frame time is used because SwitchState already divided each duration by game
		// speed.
		m_StateTimer -= Time.deltaTime;
		if(m_StateTimer <= 0)
		{
			NextState();
		}
	}
	
	protected override void UpdateEvadeScore()
	{
		if(Tuner.PromoMode)
		{
			return;
		}
		if(Game.PlayerManager.PlayerKilled)
		{
			// Killed the player, so no more score no matter what
			return;
		}
		// Pays only once: nothing is added if an evade score was already paid or a destroy score
		// was set.
		if(m_EvadeScore == 0 && m_DestroyScore == 0 && !Game.PlayerManager.PlayerKilled)
		{
			int evadeScoreValue = EnemyData.GetScorePassBy(m_Type, level);
			m_EvadeScore = evadeScoreValue;
			Game.ScoreManager.AddScore(evadeScoreValue);
		}
	}
	
	private void NextState()
	{
		// Exit has no case, so the state stays Exit until the object is removed.
		switch(m_State)
		{
		case EState.Enter:
			if(Tuner.PromoMode || Game.PlayerManager.Player != null)
			{
				SwitchState(EState.Charge);
			}
			else
			{
				SwitchState(EState.Exit);
			}
			break;
		case EState.Charge:
			SwitchState(EState.Shoot);
			break;
		case EState.Shoot:
			SwitchState(EState.Exit);
			break;
		}
	}
	
	private void SwitchState(EState state)
	{
		float speedPercentage = Game.SpeedManager.SpeedPercentage;
		// Shoot time only shrinks with speed and never stretches. At speed 2, a shootDuration of 1
		// becomes 0.5; at speed 0.5 it stays 1. Enter and Charge divide by the raw speed, so at
		// 0.5 they last twice as long.
		float speedAdjust = (speedPercentage >= 1.0f) ? speedPercentage : 1.0f;
		
		switch(state)
		{
		case EState.Enter:
			
				m_Animation.Play("interceptor_fly");
				m_Animation.wrapMode = WrapMode.Loop;
				
				m_StateTimer = enterDuration / speedPercentage;
				m_RotationTimer = 0;
				
				Game.SoundManager.PlayInterceptorEnter();
				
				LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_DEFAULT);
				
				m_Charge.SetActive(false);
				m_Projectile.SetActive(false);
				
				// The warning gets the unscaled time until firing and the speed-adjusted firing
				// time. Its handle is kept so DestroyWithExplosion can fade it out.
				float timeToShoot = enterDuration + chargeDuration;
				float shootingDuration = shootDuration / speedAdjust;
				m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_ShootLane, timeToShoot, shootingDuration);
			break;
		case EState.Charge:
			
				m_Animation.CrossFade("interceptor_charge", 0.3f);
				m_Animation.wrapMode = WrapMode.Loop;
				
				m_StateTimer = chargeDuration / speedPercentage;
				
				m_Charge.SetActive(true);
			
				Game.SoundManager.PlayInterceptorCharge();
			break;
		case EState.Shoot:
		
				m_Animation.CrossFade("interceptor_fly", 0.5f);
				m_Animation.wrapMode = WrapMode.Loop;
				
				m_StateTimer = shootDuration / speedAdjust;
				
				m_Charge.SetActive(false);
				m_Projectile.SetActive(true);
				
				Game.SoundManager.PlayInterceptorShoot();
				
			break;
		case EState.Exit:
				if(!Game.IsGameOver())
				{
					Game.SoundManager.PlayInterceptorLeave();
				}
			
				LayerUtils.SetLayerRecursively(m_Afterburn, LayerUtils.LAYER_NAME_DEFAULT);
				
				m_Charge.SetActive(false);
				m_Projectile.SetActive(false);
			break;
		}

		
		// m_State changes only after the new state's setup is done.
		m_State = state;
	}
	
	//for deciding whether or not to allow a target to turn
	public override bool CanBeTargeted()
	{
		if(base.CanBeTargeted())
		{
			// During Enter, the ship is refused as a target while it is more than 4 units outside
			// the outer lanes. If the left lane were at x -3, it would be refused below x -7.
			if(m_State == EState.Enter)
			{
				if(m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left)-4f)
				{
					return false;
				}
				else if(m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right)+4f)
				{
					return false;
				}
				return true;
			}
			return true;
		}
		return false;		
	}
}
