using UnityEngine;

/** */
public class ParticleAnimator : MonoBehaviour
{
	// The time of the previous frame.
	private double lastTime = 0.0;
	
	/// <summary>
	/// Advanced by hand from real time each frame. This keeps the effect moving while
	/// Time.timeScale is zero.
	/// </summary>
	private ParticleSystem particle;
	
	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */
	
	/** */
	private void Awake()
	{
		// Get the particle system.
		particle = GetComponent<ParticleSystem>();
	}
	
	/** */
	private void Start()
	{
		// Set the time of the previous frame.
		lastTime = Time.realtimeSinceStartup;
	}
	
	/** */
	private void Update()
	{
		// Get the elapsed time.
		// The previous frame's time is subtracted from the current time.
		// The 'Time' class gives correct delta-times during game play, but does not work
		// in the editor.
		float delta = Time.realtimeSinceStartup - (float)lastTime;
		
		// Simulate the particle system.
		// The first 'true' makes sure to clear the particles from the last frame.
		// The second 'false' makes the simulation not update the transform of the particle
		// system, because we're using an ordinary transform.
		particle.Simulate(delta, true, false);
		
		// Set the time of the previous frame to the current frame's time.
		lastTime = Time.realtimeSinceStartup;
	}
}
