/*
 * Destroys its GameObject on the first LateUpdate after its ParticleSystem stops being alive.
 */
using UnityEngine;

public class AutoDestructParticleSystem : MonoBehaviour 
{
	void LateUpdate () 
	{
		if (!GetComponent<ParticleSystem>().IsAlive())
		{
			Destroy(gameObject);
		}
	}
}
