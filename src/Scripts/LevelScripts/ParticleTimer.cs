/*
 * Advances its particle system each frame by the frame's delta time multiplied by a frequency
 * factor.
 */
using UnityEngine;

public class ParticleTimer : MonoBehaviour
{
	private float frequency;
	private ParticleSystem particle;

	/** INTERFACE METHODS -------------------------------------------------------------------------
	 */

	public float Frequency
	{
		set { frequency = value; }
	}

	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */

	private void Awake()
	{
		particle = GetComponent<ParticleSystem>();
	}

	private void Start()
	{
		// Start resets the frequency to 1, so a Frequency value set before Start is overwritten.
		frequency = 1;
	}
	private void Update()
	{
		// For example, frequency 2 and deltaTime 0.016 simulate 0.032 s. The flags include child
		// systems and continue rather than restart.
		float delta = Time.deltaTime * frequency;
		particle.Simulate(delta, true, false);
	}
}
