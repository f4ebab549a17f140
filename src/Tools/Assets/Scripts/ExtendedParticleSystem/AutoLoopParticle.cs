/*
 * Restarts its ParticleSystem whenever it stops being alive, so a non-looping effect repeats.
 */
using UnityEngine;

public class AutoLoopParticle : MonoBehaviour 
{
    private ParticleSystem particle;

	void Start () 
	{
        // Cached once, because Update runs every frame.
        particle = gameObject.GetComponent<ParticleSystem>();
	}
	
	void Update () 
	{
        if (particle.IsAlive() == false)
        {
            particle.Play();
        }
	}
}
