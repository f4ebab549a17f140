/*
 * Plasma weapon on WeaponScript that fires pooled PlayerBullet objects. CreateBullets instantiates
 * BULLET_COUNT inactive bullets once, and SetData then initializes each bullet with the weapon's
 * damage, so the list must be filled before SetData runs. Firing, at a target or freely, reuses
 * the first inactive bullet and triggers recoil and the player nudge; if every bullet is active,
 * nothing fires. While aiming, the weapon leads car, copter and train targets along z. Heat
 * decreases on every shoot-state update outside the two cooldown states.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponPlasma : WeaponScript
{
	/// <summary>
	/// Lead distance for vehicles: 70 units scaled by the target's z over 700, plus a fixed 3.
	/// </summary>
	private static float PERCENTUAL_TARGET_ANTICIPATION = 70f;
	private static float DEFINITE_TARGET_ANTICIPATION = 3f;
	
	public override void SetData(Transform shipTransform)
	{
		base.SetData(shipTransform);
		
		SetBullets();
	}
	
	protected override void UpdateShootState()
	{
		base.UpdateShootState();
		
		switch (m_ShootState)
		{
		case EShootState.CoolDownPause:
		case EShootState.CoolDownAction:
			break;
		default:
			DecreaseHeatProgress();
			break;
		}
	}
	
	protected override void SwitchWeaponState(EWeaponState state)
	{
		base.SwitchWeaponState(state);
		
		switch (m_WeaponState)
		{
		case EWeaponState.Idle:
			// Gives a 0.3 s pause before idle rotation starts; IdleRotate counts it down.
			m_WaitTimer = 0.3f;
			break;
		}
	}
	
	protected override void IdleRotate()
	{
		if (m_RotationTime <= 0f)
		{
			return;
		}
		
		if (m_WaitTimer>0f)
		{
			m_WaitTimer -= Time.deltaTime;
			return;
		}
		
		// The idle re-aim takes a fixed 0.5 s, and the timer is clamped so the Slerp fraction
		// never exceeds 1.
		float rotationTime = 0.5f;
		m_RotationTimer += Time.deltaTime;
		if (m_RotationTimer > rotationTime)
		{
			m_RotationTimer = rotationTime;
		}
		
		UpdateRotationGoal();
		
		m_TempVector = Vector3.Slerp(m_RotationStart, m_RotationGoal, m_RotationTimer/rotationTime);
		m_MyTransform.rotation = Quaternion.LookRotation(m_TempVector);
	}
	
	protected override void UpdateRotationGoal()
	{
		switch (m_WeaponState)
		{
		case EWeaponState.Idle:
		{
			// The idle goal points straight ahead along +z; the 50 only sets the vector's length.
			m_TempVector = m_MyTransform.position;
			m_TempVector.z += 50f;
			
			m_RotationGoal = m_TempVector - m_MyTransform.position;
			break;
		}
		case EWeaponState.Targeting:
		case EWeaponState.LockedOn:
		{
			if (m_FreeShooting)
			{
				m_RotationGoal = m_FreeShootPos - m_MyTransform.position;
			}
			else if (m_TargetObject!=null)
			{
				float anticipationHeight = 0f;
				float anticipationDepth = 0f;
				
				switch (m_TargetType)
				{
				case EObstacleType.Car:
				case EObstacleType.Copter:
				case EObstacleType.Train:
					{
						// Example: a target at z 350 gives g 0.5 and 35 + 3 = 38 units. That is
						// positive for a back target and negative otherwise, then scaled by the
						// speed percentage.
						float g = m_TargetTransform.position.z / 700;
						float percentualAnticipation = g * PERCENTUAL_TARGET_ANTICIPATION;
						percentualAnticipation += DEFINITE_TARGET_ANTICIPATION;
						
						anticipationDepth = m_BackTarget ? percentualAnticipation : -percentualAnticipation;
						anticipationDepth *= Game.SpeedManager.SpeedPercentage;
					}
					break;
				}
				
				// anticipationHeight stays 0, so only depth is led. Other obstacle types are aimed
				// at directly.
				Vector3 targetPos = m_TargetTransform.position + (anticipationHeight * Vector3.up) + (anticipationDepth * Vector3.forward);
				m_RotationGoal = targetPos - m_MyTransform.position;
			}
			break;
		}
		}
	}
	
	protected override void FireTarget()
	{
		if (m_TargetObject!=null && m_TargetObject.activeSelf)
		{
			for (int i = 0; i < m_BulletScripts.Count; i++)
			{
				// base.FireTarget runs only once a free bullet is found, and the break limits each
				// call to one bullet.
				if (!m_BulletScripts[i].gameObject.activeSelf)
				{
					base.FireTarget();
					
					m_BulletScripts[i].Fire(m_MyTransform, m_TargetObject, m_TargetScript, bulletPosition, m_Upgrade.BulletSpeed);
					m_BulletScripts[i].gameObject.SetActive(true);
					
					SwitchRecoilState(ERecoilState.RecoilIn);
					
					Game.PlayerManager.Player.EnableNudge();
					
					break;
				}
			}
		}
	}
	
	protected override void FireFree()
	{
		for (int i = 0; i < m_BulletScripts.Count; i++)
		{
			if (!m_BulletScripts[i].gameObject.activeSelf)
			{
				base.FireFree();

				m_BulletScripts[i].Fire(m_MyTransform, bulletPosition, m_Upgrade.BulletSpeed);
				m_BulletScripts[i].gameObject.SetActive(true);
				
				SwitchRecoilState(ERecoilState.RecoilIn);

				Game.PlayerManager.Player.EnableNudge();
				
				break;
			}
		}
	}
	
	public override void CreateBullets()
	{
		base.CreateBullets();
		
		if (m_BulletScripts == null && bulletPrefab != null)
		{
			m_BulletScripts = new List<PlayerBullet>();
			for (int i = 0; i < BULLET_COUNT; i++)
			{
				GameObject bulletObject = (GameObject)Instantiate(bulletPrefab);
				LoadingScreen.AddSceneItem(bulletObject);
				PlayerBullet bulletScript = bulletObject.GetComponent<PlayerBullet>();
				m_BulletScripts.Add(bulletScript);
				
				bulletObject.SetActive(false);
			}
			// Together with the null check above, clearing the prefab makes later calls skip
			// creation.
			bulletPrefab = null;
		}
	}
	
	private void SetBullets()
	{
		for (int i = 0; i < m_BulletScripts.Count; i++)
		{
			m_BulletScripts[i].Init(m_Damage, this);
		}
	}
}
