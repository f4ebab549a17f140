/*
 * Returns a consumable-collect effect to its pool a set time after its first particle system
 * starts playing.
 */
using UnityEngine;

/// <summary>
/// Auto return in LateUpdate.
/// </summary>
public class AutoReturnConsumableCollectEffect : MonoBehaviour 
{
	/// <summary>
	/// Only particles[0] decides when the countdown starts, but every system is stopped on return.
	/// </summary>
	[SerializeField] private ParticleSystem[] particles;
	[SerializeField] private float duration;
	
	private float m_Timer;
	private bool m_IgnoreTimeScale;
	private bool m_Alive;

	#region PRIVATE

	void Start() 
	{
		m_IgnoreTimeScale = false;
		// A ParticleAnimator on the object switches the countdown to unscaled time, so it keeps
		// running when Time.timeScale is 0.
		ParticleAnimator animator = gameObject.GetComponent<ParticleAnimator>();
		if(animator != null) 
		{
			m_IgnoreTimeScale = true;
		}
		
		m_Alive = false;
	}
	
	void LateUpdate() 
	{
		if(particles != null && particles[0] != null)
		{
			if(m_Alive) 
			{
				if(m_IgnoreTimeScale) 
				{
					m_Timer -= Time.unscaledDeltaTime;
				} else {
					m_Timer -= Time.deltaTime;
				}
				
				if(m_Timer < 0) 
				{
					ReturnEffect();					
					m_Alive = false;
				}
			} else if(particles[0].IsAlive()) 
			{
				// The timer is armed once. m_Alive then blocks re-arming until the effect is
				// returned and can start over.
				m_Timer = duration;
				m_Alive = true;
			}
		}
	}

	private void ReturnEffect()
	{
		for(int i=0; i<particles.Length; i++)
		{
			particles[i].Stop();
		}

		Game.PrefabParticles.ReturnConsumableCollect(gameObject);
	}
	
	#endregion
}
