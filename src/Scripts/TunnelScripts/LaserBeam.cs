/*
 * Runs one beam as an Idle/Shoot state machine. SetData must come first, since it supplies the
 * parent weapon, shot length and damage. StartFire enters Shoot, which resets the hit flag and
 * timer and plays the laser sound. Update then damages the parent's current target once and
 * returns to Idle when the timer runs out or the player is gone.
 */
using UnityEngine;

/** */
public class LaserBeam : MonoBehaviour
{
	public enum EState
	{
		Idle = 0,
		Shoot,
	}
	
	private EState m_State;
	
	private WeaponBeam m_ParentScript;

	private float m_ShootTime;
	private float m_ShootTimer;
	private float m_Damage;
	/// <summary>
	/// Limits damage to one application per shot.
	/// </summary>
	private bool m_Hit;
	
	/** Publics to _Privates  ---------------------------------------------------------------------
	 */
	
	/** */
	public EState State
	{
		get { return m_State; }
	}
	
	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */
	
	/** */
	void Start()
	{
		// Set 'starting' state.
		SwitchState(EState.Idle);
	}
	
	/** */
	void Update()
	{
		if(m_State == EState.Idle)
		{
			return;
		}
		
		// With no player, the beam drops to Idle at once.
		if(Game.PlayerManager.Player == null)
		{
			StopFire();
			return;
		}

		// Update the active state.
		if(m_State == EState.Shoot)
		{
			UpdateBeam();
			
			// Check for shoot end.
			m_ShootTimer -= Time.deltaTime;
			// Counted in scaled time. For example, a ShootTime of 0.5 returns the beam to Idle
			// after about 0.5 s of game time.
			if(m_ShootTimer <= 0)
			{
				StopFire();
			}
		}
	}
	
	/** INTERFACE METHODS -------------------------------------------------------------------------
	 */
	
	/** */
	public bool IsIdle()
	{
		return (m_State == EState.Idle);
	}
	
	/** */
	public void SetData(WeaponBeam parentScript, ShipUpgrade module)
	{
		m_ParentScript = parentScript;
		m_ShootTime = module.ShootTime;
		m_Damage = module.Damage;
	}
	
	/** */
	public void StartFire()
	{
		SwitchState(EState.Shoot);
	}
	
	/** */
	public void StopFire()
	{
		SwitchState(EState.Idle);
	}
	
	/** PRIVATE METHODS ---------------------------------------------------------------------------
	 */
	
	/**
	 */
	private void SwitchState(EState state)
	{
		switch(state)
		{
		case EState.Idle:
			break;
			
		case EState.Shoot:
			m_Hit = false;
			m_ShootTimer = m_ShootTime;
			Game.SoundManager.PlayPlayerShootLaser();
			break;
		}
		
		m_State = state;
	}
	
	/** */
	private void UpdateBeam()
	{
		if(m_Hit)
		{
			return;
		}
		
		UpdateTargetDamage();
		m_Hit = true;
	}
	
	/** */
	private void UpdateTargetDamage()
	{
		// The target is read on the first Shoot frame; a target picked later in the shot is not
		// hit.
		ObstacleScript script = m_ParentScript.TargetScript;
		if(script != null && script.enabled == true)
		{
			Vector3 position = m_ParentScript.TargetObject.transform.position;
			Game.ParticleManager.PlayMainWeaponHitExplosion(position);
			
			// Pickups are damaged with false and never counted as kills. Other obstacles are
			// damaged with true, true, and a true result reports a kill to the mission manager.
			if (script.ObstacleType == EObstacleType.Pickup)
			{
				script.AddDamage(m_Damage, false);
			}
			else
			{
				if(script.AddDamage(m_Damage, true, true) == true)
				{
					// This obstacle was destroyed.
					Game.MissionManager.EnemyKilled(script);
				}
			}
		}
	}
}
