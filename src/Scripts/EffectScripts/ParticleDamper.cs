using UnityEngine;

[ExecuteInEditMode]
/** */
public class ParticleDamper : MonoBehaviour
{
	[SerializeField] private float strength;
	
	private ParticleSystem m_ParticleSystem;
	private ParticleSystem.Particle[] m_Particles;
	
	private Vector3 m_TempVector;
	
	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */
	
	/** */
	private void Start()
	{
		m_ParticleSystem = gameObject.GetComponent<ParticleSystem>();
		// Only the first 1000 particles are read, damped and written back. Any beyond that are
		// left untouched.
		m_Particles = new ParticleSystem.Particle[1000];
		
		m_TempVector = new Vector3();
	}
	
	/** */
	private void Update()
	{
		if(m_ParticleSystem.IsAlive() == true)
		{
			// Get the particles from the system.
			int num = m_ParticleSystem.GetParticles(m_Particles);
			
			if(num > 0)
			{
				// Damp the velocities of the particles.
				for(int i = 0; i < num; i++)
				{
					m_TempVector = m_Particles[i].velocity;
					// Applied every frame, so damping depends on frame rate. For example, 0.9 at
					// 60 fps leaves about 0.2% of the speed after one second; 1 leaves it
					// unchanged.
					m_TempVector.x *= strength;
					m_TempVector.y *= strength;
					m_TempVector.z *= strength;
					m_Particles[i].velocity = m_TempVector;
				}
				
				// Pass the modified particles back to the system.
				m_ParticleSystem.SetParticles(m_Particles, num);
			}
		}
	}
}
