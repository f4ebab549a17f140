/*
 * Shows the level's traveled distance, cut to a whole number, on the counter while the base check
 * passes.
 */
using UnityEngine;

public class HudDistanceNoSocial : HudDistanceBase
{
	protected override bool UpdateDistance()
	{
		if (!base.UpdateDistance())
		{
			return (false);
		}
		int tmpDistance = (int)Game.Level.TraveledDistance;
		counter.SetValue(tmpDistance);
		return (true);
	}
}
