/*
 * Sends finished trail particles back to the PrefabTouchEffects pool.
 */
using UnityEngine;

public class AutoReturnTrailEffect : AutoReturnParticle 
{

	#region PRIVATE
	
	protected override void ReturnEffect()
	{
		Game.PrefabTouchEffects.ReturnTrailEffect(gameObject);
	}
	
	#endregion
}
