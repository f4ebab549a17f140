/*
 * Turns its GameObject off once its ParticleSystem has finished. While the object is inactive,
 * LateUpdate does not run.
 */
using UnityEngine;

public class AutoDisableParticleSystem : MonoBehaviour 
{
	void LateUpdate () 
	{
        if (gameObject.activeSelf == true)
        {
            if (GetComponent<ParticleSystem>().IsAlive() == false)
            {
                gameObject.SetActive(false);
            }
        }
	}
}
