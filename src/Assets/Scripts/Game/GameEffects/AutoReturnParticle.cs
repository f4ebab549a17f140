/*
 * Base class for pooled particle effects. Once the object's ParticleSystem is alive, it counts
 * down duration, then stops the system and calls ReturnEffect. Subclasses override ReturnEffect to
 * hand the object back to a pool.
 */
using UnityEngine;

public class AutoReturnParticle : MonoBehaviour 
{
	[SerializeField] private float duration;

	private ParticleSystem m_Particles;
	private float m_Timer;
	private bool m_IgnoreTimeScale;
	private bool m_Alive;

	#region PUBLIC
	#endregion

	#region PRIVATE

	void Start() 
	{
		m_Particles = gameObject.GetComponent<ParticleSystem>();

		m_IgnoreTimeScale = false;
		ParticleAnimator animator = gameObject.GetComponent<ParticleAnimator>();
		if(animator != null) 
		{
			m_IgnoreTimeScale = true;
		}

		m_Alive = false;
	}

	void LateUpdate() 
	{
		if(m_Particles != null)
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
					m_Particles.Stop();
					ReturnEffect();					
					m_Alive = false;
				}
			} else if(m_Particles.IsAlive()) 
			{
				m_Timer = duration;
				m_Alive = true;
			}
		}
	}
	
	/// <summary>
	/// Does nothing here. Without an override, the system is stopped but the object is not returned
	/// anywhere.
	/// </summary>
	protected virtual void ReturnEffect()
	{
	}
	
	#endregion
}
