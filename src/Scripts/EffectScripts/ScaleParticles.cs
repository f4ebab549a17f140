/*
 * Sets the particle start size every frame, in the editor too, to sizeMultiplier times the
 * magnitude of the world scale.
 */
using UnityEngine;

[ExecuteInEditMode]
/** */
public class ScaleParticles : MonoBehaviour
{
	[SerializeField] private float sizeMultiplier = 1f;

	/** UNITY CALLBACKS ---------------------------------------------------------------------------
	 */

	/** */
	private void Update()
	{
		// A uniform scale of 1 gives a magnitude of about 1.73, so a multiplier of 1 yields a
		// start size of about 1.73.
		gameObject.GetComponent<ParticleSystem>().startSize = (sizeMultiplier * transform.lossyScale.magnitude);
	}
}
