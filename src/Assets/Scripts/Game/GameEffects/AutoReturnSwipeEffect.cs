/*
 * Sends finished swipe particles back to the PrefabTouchEffects pool.
 */
using UnityEngine;

public class AutoReturnSwipeEffect : AutoReturnParticle 
{
	#region PRIVATE
	
	protected override void ReturnEffect()
	{
		Game.PrefabTouchEffects.ReturnSwipeEffect(gameObject);
	}

	#endregion
}
