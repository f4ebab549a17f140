/*
 * A drone weapon flies from where it is toward the player's last known position. It fires bursts
 * of pooled bullets at the nearest enemy in a narrow lane ahead of it. While the drone is active,
 * a coroutine scans the enemy manager's active lists every fixed update and flags a new closest
 * target through m_ChangeTarget, and Update hands that target to TargetEnemy. Once the weapon
 * state is LockedOn, Update releases one bullet per interval until the burst count reaches zero,
 * and Stop then starts a cooldown that refills the count. UpdateMovementState positions the drone
 * during Appear and GoAway and gives positioning back to the base class in Normal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponTopDrone : WeaponScript
{
	/// <summary>
	/// Half-width along x of the lane in which IsInRange accepts an enemy.
	/// </summary>
	private static float			TARGET_MARGIN = 6f;
	/// <summary>
	/// How far ahead along z an enemy must be, at least, for IsInRange to accept it.
	/// </summary>
	private static float			MIN_DISTANCE_TO_TARGET = 80;

	[SerializeField] private float 	appearTime;
	[SerializeField] private float 	goAwayTime;
	[SerializeField] private float 	appearMargin;

	/// <summary>
	/// Seconds until the next bullet of the current burst. Zero means the next LockedOn frame
	/// fires.
	/// </summary>
	private float 					m_BulletTimer;
	/// <summary>
	/// Bullets left in the current burst. It is refilled to m_Upgrade.Bullets on entering Waiting
	/// and when the cooldown ends.
	/// </summary>
	private int 					m_BulletCount;
	/// <summary>
	/// Written by FindClosestTarget and read by Update only while m_ChangeTarget is set.
	/// </summary>
	private ObstacleScript 			m_ClosestEnemy;
	/// <summary>
	/// Scratch list that the scan coroutine rebuilds on every pass. While it is null the scan does
	/// nothing.
	/// </summary>
	private List<GameObject> 		m_Targets;
	private Vector3 				m_TransitionStart;
	private Vector3 				m_TransitionGoal;
	/// <summary>
	/// Real elapsed time of the current movement transition, clamped to its duration.
	/// </summary>
	private float 					m_TransitionTimer1;
	/// <summary>
	/// Eased progress of the transition, used as the lerp factor over the duration.
	/// </summary>
	private float					m_TransitionTimer2;
	/// <summary>
	/// Set by the coroutine when a better target is found. It is cleared only after TargetEnemy
	/// accepts that target, so a failed hand-off is retried on the next frame.
	/// </summary>
	private bool 					m_ChangeTarget;

	protected override bool Update()
	{
		// When the base update reports false, no targeting or firing happens this frame.
		if (!base.Update())
		{
			return false;
		}

		if (m_MovementState == EMovementState.Appear || m_MovementState == EMovementState.Normal)
		{
			// A pending target is taken only while appearing or in normal flight, and only with
			// bullets left in the burst.
			if (m_ChangeTarget && m_BulletCount > 0 && TargetEnemy(m_ClosestEnemy.gameObject, false))
			{
				m_ChangeTarget = false;
			}
		}

		if (m_WeaponState == EWeaponState.LockedOn && m_ShootState == EShootState.Shooting && m_BulletCount > 0)
		{
			m_BulletTimer -= Time.deltaTime;
			if (m_BulletTimer <= 0)
			{
				FireTarget();
				// Spreads the burst's bullets evenly over the upgrade's ShootTime.
				m_BulletTimer = m_Upgrade.ShootTime / m_Upgrade.Bullets;
				m_BulletCount--;
				if (m_BulletCount == 0)
				{
					// With the burst spent, Stop drops to Idle and, because the count is now below
					// Bullets, starts the cooldown.
					Stop();
				}
			}
		}

		return true;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Makes any later pass of FindClosestTarget skip its scan.
		m_Targets = null;
	}

	public override void SetData(Transform shipTransform)
	{
		base.SetData(shipTransform);

		// The upgrade's EffectTime is truncated to an int and used as the active distance.
		m_ActiveDistance = (int)m_Upgrade.EffectTime;
		m_BulletTimer = 0;
		m_ChangeTarget = false;
		m_BulletCount = m_Upgrade.Bullets;
		// Iterates the bullet pool, so CreateBullets must have built it before SetData runs.
		SetBullets();

		m_Targets = new List<GameObject>();
		
		// Levels 0 to 3 differ only in the last nudge argument. Any other level leaves the nudge
		// as it was.
		switch (m_Upgrade.Level)
		{
			case 0:
			SetNudge(0.025f, 0.0f, 0, -1.5f);
			break;
			case 1:
			SetNudge(0.025f, 0.0f, 0, -2.0f);
			break;
			case 2:
			SetNudge(0.025f, 0.0f, 0, -3.0f);
			break;
			case 3:
			SetNudge(0.025f, 0.0f, 0, -4.0f);
			break;
		}
	}

	public override void Stop()
	{
		if (m_WeaponState != EWeaponState.Idle)
		{
			SwitchWeaponState(EWeaponState.Idle);
		}

		// A partly spent burst goes into cooldown. A full burst just waits, setting the field
		// directly so the refill in SwitchShootState is skipped.
		if (m_BulletCount < m_Upgrade.Bullets)
		{
			SwitchShootState(EShootState.CoolDownAction);
			m_BulletTimer = 0;
		}
		else
		{
			m_ShootState = EShootState.Waiting;
		}

		// A null target makes the scan coroutine treat any closest enemy as a change.
		m_TargetObject = null;
	}

	public override bool TargetEnemy(GameObject targetObject, bool waitFirst)
	{
		// Returns false only when no ship transform has been set. The target itself must carry an
		// ObstacleScript.
		if (m_ShipTransform == null)
		{
			return false;
		}

		m_TargetObject = targetObject;
		m_TargetTransform = targetObject.transform;
		m_TargetScript = targetObject.GetComponent<ObstacleScript>();

		ObstacleScript script = targetObject.GetComponent<ObstacleScript>();
		m_TargetType = script.ObstacleType;
		m_TargetPath = script.ObjectPath;
		m_BackTarget = false;

		if (m_TargetType == EObstacleType.Train)
		{
			Train train = (Train)script;
			// For trains, also records whether the train runs reversed.
			m_BackTarget = train.ReverseTrain;
		}

		// Update always passes false, so it goes straight to Targeting.
		if (waitFirst)
		{
			SwitchWeaponState(EWeaponState.WaitToTarget);
		}
		else
		{
			SwitchWeaponState(EWeaponState.Targeting);
		}

		// Lets the first bullet fire on the first LockedOn frame.
		m_BulletTimer = 0;

		return true;
	}

	protected override void SwitchWeaponState(EWeaponState state)
	{
		base.SwitchWeaponState(state);

		// Entering LockedOn with bullets left starts shooting at once instead of waiting for
		// UpdateShootState.
		if (m_WeaponState == EWeaponState.LockedOn && m_BulletCount > 0)
		{
			SwitchShootState(EShootState.Shooting);
		}
	}

	protected override void SwitchShootState(EShootState state)
	{
		switch (state)
		{
			case EShootState.Waiting:
			m_BulletCount = m_Upgrade.Bullets;
			break;
			
			case EShootState.Shooting:
			// The shooting window shrinks with the bullets left. For example, 2 of 4 bullets gives
			// a fraction of 0.5, so m_ShootTimer is half of m_ShootTime.
			float fraction = (float)m_BulletCount/m_Upgrade.Bullets;

			m_ShootTimer = m_ShootTime * fraction;
			m_BulletTimer = 0;
			break;

			case EShootState.CoolDownAction:
			// The cooldown is armed only when none is running, so re-entering this state does not
			// restart it.
			if (m_CooldownActionTimer <= 0)
			{
				SetCooldownActionTime(m_OverHeatCooldownTime);
			}
			break;
		}

		m_ShootState = state;
	}

	protected override void UpdateShootState()
	{
		switch (m_ShootState)
		{
			case EShootState.Waiting:
			if (CanFire())
			{
				SwitchShootState(EShootState.Shooting);
			}
			break;

			case EShootState.Shooting:
			m_ShootTimer -= Time.deltaTime;
			// When the window runs out, cooldown starts even if bullets remain.
			if (m_ShootTimer <= 0)
			{
				SwitchShootState(EShootState.CoolDownAction);
			}
			break;

			case EShootState.CoolDownAction:
			DecreaseCooldownActionTime();
			if (m_CooldownActionTimer <= 0)
			{
				// Refills the burst before returning to Waiting.
				m_BulletCount = m_Upgrade.Bullets;
				SwitchShootState(EShootState.Waiting);
			}
			break;
		}
	}

	protected override void UpdateRotationGoal()
	{
		switch (m_WeaponState)
		{
			case EWeaponState.Idle:
			// When idle, the drone aims at a point 50 units ahead, so the goal is (0, 0, 50).
			m_TempVector = m_MyTransform.position;
			m_TempVector.z += 50;

			m_RotationGoal = m_TempVector - m_MyTransform.position;
			break;

			case EWeaponState.Targeting:
			case EWeaponState.LockedOn:
			// Without a target, the previous rotation goal is kept.
			if (m_TargetObject != null)
			{
				m_RotationGoal = m_TargetTransform.position - m_MyTransform.position;
			}
			break;
		}
	}

	protected override void UpdateWeaponState()
	{
		switch (m_WeaponState)
		{
			case EWeaponState.Idle:
			IdleRotate();
			break;

			case EWeaponState.Targeting:
			// A missing, inactive or out-of-lane target stops the weapon. Otherwise the drone
			// keeps turning toward it.
			if (m_TargetScript == null || !m_TargetScript.gameObject.activeSelf)
			{
				Stop();
			}
			else if (!IsInRange(m_TargetScript, false))
			{
				Stop();
			}
			else
			{
				TargetRotate();
				UpdateChargeEffect();
			}
			break;

			case EWeaponState.LockedOn:
			if (m_TargetScript == null || !m_TargetScript.gameObject.activeSelf)
			{
				Stop();
			}
			else if (!IsInRange(m_TargetScript, false))
			{
				Stop();
			}
			else
			{
				LockedRotate();
			}
			break;
		}
	}

	protected override void FireTarget()
	{
		// Fires only at an active target whose predicted health is above zero. Each call launches
		// at most one bullet, taking the first inactive one in the pool.
		if (m_TargetObject != null && m_TargetObject.activeSelf && m_TargetScript.PredictedHealth > 0)
		{
			for (int i = 0; i < m_BulletScripts.Count; i++)
			{
				if (!m_BulletScripts[i].gameObject.activeSelf)
				{
					base.FireTarget();
					
					m_BulletScripts[i].Fire(m_MyTransform, m_TargetObject, m_TargetScript, bulletPosition, m_Upgrade.BulletSpeed);
					m_BulletScripts[i].gameObject.SetActive(true);

					// Books the damage ahead of impact, so later shots and the target scan skip an
					// enemy that bullets already in flight will finish.
					m_TargetScript.AddPredictedHit(m_Damage);
					EnableNudge();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Only x and z are compared, and strictCheck has no effect. For a drone at x 10, z 0, an enemy
	/// at x 14, z 90 is in range. One at x 17 is not, and neither is one at z 70.
	/// </summary>
	public override bool IsInRange(ObstacleScript script, bool strictCheck)
	{
		float myPositionX = m_MyTransform.position.x;
		float myPositionZ = m_MyTransform.position.z;

		float enemyPositionX = script.MyTransform.position.x;
		float enemyPositionZ = script.MyTransform.position.z;

		if (enemyPositionX >= myPositionX - TARGET_MARGIN && enemyPositionX <= myPositionX + TARGET_MARGIN && enemyPositionZ >= myPositionZ + MIN_DISTANCE_TO_TARGET)
		{
			return true;
		}

		return false;
	}

	public void DestroyWithExplosion()
	{
		// Only plays the explosion effect on this object. It does not hide or deactivate it.
		Game.ParticleManager.PlayExplosionShip(gameObject);
	}

	protected override void Appear()
	{
		SwitchMovementState(EMovementState.Appear);
	}

	public override void GoAway()
	{
		SwitchMovementState(EMovementState.GoAway);
	}

	public void	GoAway(bool soundFx)
	{
		// Lets the caller choose whether the sound plays, where the one-argument form starts with
		// it on.
		SwitchMovementState(EMovementState.GoAway, soundFx);
	}

	public override void Hidden()
	{
		SwitchMovementState(EMovementState.Hidden);
	}

	private void SwitchMovementState(EMovementState state)
	{
		// The sound is silenced only when a killed player turns Appear or Normal into GoAway.
		bool soundFx = true;
		
		switch (state)
		{
			case EMovementState.Appear:
			case EMovementState.Normal:
			if (Game.PlayerManager.PlayerKilled)
			{
				state = EMovementState.GoAway;
				soundFx = false;
			}
			break;
		}

		SwitchMovementState(state, soundFx);
	}

	private void SwitchMovementState(EMovementState state, bool soundFx)
	{
		switch (state)
		{
			case EMovementState.Appear:
			case EMovementState.Normal:
			if (Game.PlayerManager.PlayerKilled)
			{
				state = EMovementState.GoAway;
				soundFx = false;
			}
			break;
		}

		switch (state)
		{
			// Appear starts from the current position and heads for the player's last position at
			// height 15. The object is activated before StartCoroutine, because Unity cannot start
			// a coroutine on an inactive object.
			case EMovementState.Appear:

			m_TransitionStart = m_MyTransform.position;
			m_TransitionGoal = Game.PlayerManager.LastPlayerPosition;
			m_TransitionGoal.y = 15;
			if (soundFx)
			{
				Game.SoundManager.PlayTopDrone();
			}
			gameObject.SetActive(true);
			StartCoroutine("FindClosestTarget");
			break;

			case EMovementState.GoAway:
			// GoAway keeps x and moves to height 5 and z of minus appearMargin. It stops the scan.
			m_TransitionStart = m_MyTransform.position;
			m_TransitionGoal = m_MyTransform.position;
			m_TransitionGoal.y = 5;
			m_TransitionGoal.z = -appearMargin;
			if (soundFx)
			{
				Game.SoundManager.PlayTopDrone();
			}
			StopCoroutine("FindClosestTarget");
			break;

			case EMovementState.Hidden:
			// Hidden parks the drone at (0, 5, minus appearMargin) and deactivates it, which also
			// halts its coroutines.
			Vector3 hiddenPosition = Vector3.zero;
			hiddenPosition.y = 5;
			hiddenPosition.z = -appearMargin;
			gameObject.transform.position = hiddenPosition;
			gameObject.SetActive(false);
			break;
		}

		// Every state change, including Normal, restarts both transition timers.
		m_TransitionTimer1 = 0;
		m_TransitionTimer2 = 0;
		m_MovementState = state;

		switch (state)
		{
			case EMovementState.Appear:
			// Shows the player's shield object when the drone appears while the shield is active.
			if (Game.PlayerManager.Player.ShieldActive)
			{
				Game.PlayerManager.ShowShieldObject();
			}
			break;
		}
	}

	/// <summary>
	/// Returns true when it moved the drone itself. It returns false in Normal, or when the player
	/// was just killed, so that UpdatePosition falls back to the base class.
	/// </summary>
	private bool UpdateMovementState()
	{
		switch (m_MovementState)
		{
			case EMovementState.Appear:
			case EMovementState.Normal:
			if (Game.PlayerManager.PlayerKilled)
			{
				SwitchMovementState(EMovementState.GoAway, false);
				return false;
			}
			break;
		}

		if (m_MovementState == EMovementState.Normal)
		{
			return false;
		}

		// This local shadows the field. GoAway uses goAwayTime instead.
		float	appearTime = this.appearTime;
		float 	minSpeedDecrease = 0.1f;
		
		if (m_MovementState == EMovementState.GoAway)
		{
			appearTime = this.goAwayTime;
			minSpeedDecrease = 0.0001f;
		}

		m_TransitionTimer1 += Time.deltaTime;
		if (m_TransitionTimer1 > appearTime)
		{
			m_TransitionTimer1 = appearTime;
		}

		if (m_MovementState == EMovementState.Appear)
		{
			// During Appear, progress runs at real speed for the first 60 percent of the time and
			// then slows to 1 minus progress over duration, but never below 0.1. For example, with
			// appearTime 2, after 1.2 s the progress is about 1.2, so it advances at 0.4 times
			// deltaTime.
			if (m_TransitionTimer1 >= appearTime * 0.6f)
			{
				float transitionSpeed = 1f - m_TransitionTimer2/appearTime;
				if (transitionSpeed < minSpeedDecrease)
				{
					transitionSpeed = minSpeedDecrease;
				}
				m_TransitionTimer2 += Time.deltaTime * transitionSpeed;
			}
			else
			{
				m_TransitionTimer2 += Time.deltaTime;
			}
		}
		else if (m_MovementState == EMovementState.GoAway)
		{
			m_TransitionTimer2 += Time.deltaTime;
		}

		// Clamps the lerp factor to at most 1.
		if (m_TransitionTimer2 > appearTime)
		{
			m_TransitionTimer2 = appearTime;
		}

		m_TempVector = Vector3.Lerp(m_TransitionStart, m_TransitionGoal, m_TransitionTimer2/appearTime);
		m_MyTransform.position = m_TempVector;

		if (m_MovementState == EMovementState.Appear)
		{
			// The goal is re-read each frame, so an appearing drone chases a moving player from
			// its fixed start point.
			m_TransitionGoal = Game.PlayerManager.LastPlayerPosition;
			m_TransitionGoal.y = 15;
		}
	
		// Arrival turns Appear into Normal and GoAway into Hidden.
		if (VectorUtils.IsNearTargetPosition(m_MyTransform.position, m_TransitionGoal))
		{
			if (m_MovementState == EMovementState.Appear)
			{
				SwitchMovementState(EMovementState.Normal);
			}
			else if (m_MovementState == EMovementState.GoAway)
			{
				SwitchMovementState(EMovementState.Hidden);
			}
		}

		return true;
	}

	protected override void UpdatePosition()
	{
		if (!UpdateMovementState())
		{
			base.UpdatePosition();
		}
	}

	public override void CreateBullets()
	{
		base.CreateBullets();

		// The pool is built once, with BULLET_COUNT inactive bullets, each registered with
		// LoadingScreen. Clearing bulletPrefab afterwards makes later calls skip this block.
		if (m_BulletScripts == null && bulletPrefab != null)
		{
			m_BulletScripts = new List<PlayerBullet>();
			for (int i = 0; i < WeaponScript.BULLET_COUNT; i++)
			{
				GameObject bulletObject = (GameObject)Instantiate(bulletPrefab);
				LoadingScreen.AddSceneItem(bulletObject);
				PlayerBullet bulletScript = bulletObject.GetComponent<PlayerBullet>();
				m_BulletScripts.Add(bulletScript);
				
				bulletObject.SetActive(false);
			}

			bulletPrefab = null;
		}
	}

	private void SetBullets()
	{
		for (int i = 0; i < m_BulletScripts.Count; i++)
		{
			// Gives every pooled bullet the current damage and a reference to this weapon.
			m_BulletScripts[i].Init(m_Damage, this);
		}
	}

	private IEnumerator FindClosestTarget()
	{
		// Runs until StopCoroutine in GoAway or deactivation in Hidden.
		while (true)
		{
			if (m_Targets != null && !Game.PlayerManager.PlayerKilled)
			{
				ObstacleScript closestScript = null;
				m_Targets.Clear();

				var closestInterceptors = Game.EnemyManager.ActiveInterceptors;
				var closestCars = Game.EnemyManager.ActiveCars;
				var closestCopters = Game.EnemyManager.ActiveCopters;
				var closestFrontTrains = Game.EnemyManager.ActiveFrontTrains;
				var closestBackTrains = Game.EnemyManager.ActiveBackTrains;

				foreach (Interceptor enemy in closestInterceptors)
				{
					if (enemy != null && enemy.gameObject != null && enemy.PredictedHealth > 0)
					{
						// Ignores enemies more than 20 units above the drone.
						if (enemy.MyTransform.position.y <= m_MyTransform.position.y + 20)
						{
							m_Targets.Add(enemy.gameObject);
						}
					}
				}

				foreach (Car enemy in closestCars)
				{
					if (enemy != null && enemy.gameObject != null && enemy.PredictedHealth > 0)
					{
						if (enemy.MyTransform.position.y <= m_MyTransform.position.y + 20)
						{
							m_Targets.Add(enemy.gameObject);
						}
					}
				}

				foreach (Copter enemy in closestCopters)
				{
					if (enemy != null && enemy.gameObject != null && enemy.PredictedHealth > 0)
					{
						if (enemy.MyTransform.position.y <= m_MyTransform.position.y + 20)
						{
							m_Targets.Add(enemy.gameObject);
						}
					}
				}

				foreach (Train enemy in closestFrontTrains)
				{
					if (enemy != null && enemy.gameObject != null && enemy.PredictedHealth > 0)
					{
						if (enemy.MyTransform.position.y <= m_MyTransform.position.y + 20)
						{
							m_Targets.Add(enemy.gameObject);
						}
					}
				}

				foreach (Train enemy in closestBackTrains)
				{
					if (enemy != null && enemy.gameObject != null && enemy.PredictedHealth > 0)
					{
						if (enemy.MyTransform.position.y <= m_MyTransform.position.y + 20)
						{
							m_Targets.Add(enemy.gameObject);
						}
					}
				}

				for (int i = 0; i < m_Targets.Count; i++)
				{
					GameObject enemy = m_Targets[i];
					if (closestScript == null || closestScript.gameObject != enemy)
					{
						if (enemy.activeSelf)
						{
							ObstacleScript script = enemy.GetComponent<ObstacleScript>();
							// Falls back to the parent's ObstacleScript when the listed object has
							// none. Objects with neither are skipped.
							if (script == null && enemy.transform.parent != null)
							{
								script = enemy.transform.parent.gameObject.GetComponent<ObstacleScript>();
							}
							if (script == null)
							{
								continue;
							}

							EObstacleType type = script.ObstacleType;
							if (IsValidTarget(type) && IsInRange(script, false))
							{
								if (closestScript == null)
								{
									closestScript = script;
								}
								else if (Vector3.Distance(m_MyTransform.position, enemy.transform.position) < Vector3.Distance(m_MyTransform.position, closestScript.gameObject.transform.position))
								{
									closestScript = script;
								}
							}
						}
					}
				}

				// A new target is flagged only when none is pending and it differs from the
				// current target.
				if (closestScript != null && !m_ChangeTarget)
				{
					if (m_TargetObject == null || (m_TargetObject != null && closestScript.gameObject != m_TargetObject))
					{
						m_ClosestEnemy = closestScript;
						m_ChangeTarget = true;
					}
				}
			}

			yield return new WaitForFixedUpdate();
		}
	}
}
