/*
 * Sends finished orb-collect particles back to the PrefabParticles pool.
 */
using UnityEngine;

public class AutoReturnOrbCollectEffect : AutoReturnParticle 
{
	#region PRIVATE

	protected override void ReturnEffect()
	{
		Game.PrefabParticles.ReturnOrbCollect(gameObject);
	}

	#endregion
}
