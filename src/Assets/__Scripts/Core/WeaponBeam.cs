/*
 * Beam weapon built on WeaponScript that drives a LaserBeam component found on the child named
 * WeaponObject. SetData and Stop both look that component up if it is not cached. Update shows the
 * projectile object only while a player exists and the beam is in its Shoot state.
 */
using UnityEngine;

public class WeaponBeam : WeaponScript
{
	private LaserBeam m_BeamScript;
	
	protected override bool Update()
	{
		if (!base.Update())
		{
			return false;
		}
		
		if (m_ProjectileObject)
		{
			if (Game.PlayerManager.Player)
			{
				if (m_BeamScript.State == LaserBeam.EState.Shoot)
				{
					m_ProjectileObject.SetActive(true);
				}
				else
				{
					m_ProjectileObject.SetActive(false);
				}
			}
			else
			{
				// With no player, the projectile is hidden whatever the beam state.
				m_ProjectileObject.SetActive(false);
			}
		}
		
		return true;
	}
	
	public override void SetData(Transform shipTransform)
	{
		base.SetData(shipTransform);
		
		if (m_BeamScript == null)
		{
			GameObject weaponObject = ObjectUtils.GetChildObject(gameObject, "WeaponObject");
			m_BeamScript = weaponObject.GetComponent<LaserBeam>();
		}
		
		m_BeamScript.SetData(this, m_Upgrade);
		
		// The nudge lasts 40% of the upgrade's shoot time; a shoot time of 1 gives 0.4.
		float nudgeDuration = m_Upgrade.ShootTime * 0.4f;
		SetNudge(nudgeDuration, 0f, 0f, -3f);
	}
	
	protected override void SwitchWeaponState(EWeaponState state)
	{
		base.SwitchWeaponState(state);
		
		switch (m_WeaponState)
		{
		case EWeaponState.Targeting:
			m_ChargeSoundIndex = Game.SoundManager.PlayPlayerChargeLaser(m_Slot);
			break;
		}
	}
	
	/// <summary>
	/// The beam starts before the base fire step, and then the player's ship and both side weapons
	/// get a nudge.
	/// </summary>
	protected override void FireTarget()
	{
		m_BeamScript.StartFire();
		
		base.FireTarget();

		Game.PlayerManager.Player.EnableNudge();
		Game.PlayerManager.Player.GetWeaponScript(EWeaponSlot.Left).EnableNudge();
		Game.PlayerManager.Player.GetWeaponScript(EWeaponSlot.Right).EnableNudge();
		
		if (Game.Tutorial.Active)
		{
			if (m_TargetType == EObstacleType.Car)
			{
				Game.Tutorial.DestroyCar();
			}
		}
	}
	
	public override void Stop()
	{
		base.Stop();
		
		// The lookup is repeated here so Stop works even when SetData has not cached the beam yet.
		if (m_BeamScript == null)
		{
			GameObject weaponObject = ObjectUtils.GetChildObject(gameObject, "WeaponObject");
			m_BeamScript = weaponObject.GetComponent<LaserBeam>();
		}
		m_BeamScript.StopFire();
	}
	
	protected override void StopChargeSound()
	{
		Game.SoundManager.StopPlayerChargeLaser(m_ChargeSoundIndex);
	}
	
	protected override void IdleRotate()
	{
		// Idle rotation is skipped while firing, so the beam keeps its aim.
		if (m_BeamScript.State == LaserBeam.EState.Shoot)
		{
			return;
		}
		
		base.IdleRotate();
	}
}
