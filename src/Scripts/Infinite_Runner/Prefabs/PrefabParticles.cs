/*
 * Pools the two collect effects, one for orbs and one for consumables, with sizes set in the
 * inspector. Each Get call draws an object from its pool, and the matching Return call puts it
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabParticles : PrefabsCoreScript 
{
	#region FIELDS
	[SerializeField] int orbCollectPoolCount;
	[SerializeField] int consumableCollectPoolCount;
	[SerializeField] GameObject orbCollectPrefab;
	[SerializeField] GameObject consumableCollectPrefab;
	List<Container> orbCollectList;
	List<Container> consumableCollectList;
	ParticleSystem[] particleArray;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;

		base.Initialize();
		// A single buffer reused by GetConsumableCollect: each call refills and returns this same
		// array, so callers must read it before the next call.
		particleArray = new ParticleSystem[2];
		orbCollectList = CreatePool( orbCollectPrefab, orbCollectPoolCount, "EffectCollectOrb" );
		consumableCollectList = CreatePool( consumableCollectPrefab, consumableCollectPoolCount, "EffectCollectPickup" );
		orbCollectPrefab = null;
		consumableCollectPrefab = null;
	}
	#endregion
	#region METHODS
	public ParticleSystem GetOrbCollect()
	{
		GameObject go = GetItem( orbCollectList );
		if( go != null )
		{
			return go.GetComponent<ParticleSystem>();
		}
		return null;
	}
	
	/// <summary>
	/// Returns the particle systems found on the pooled object's children, or null when no object
	/// could be drawn.
	/// </summary>
	public ParticleSystem[] GetConsumableCollect()
	{
		GameObject go = GetItem( consumableCollectList );
		if( go != null )
		{
			particleArray[0] = ObjectUtils.GetChildObject( go, "particle1" ).GetComponent<ParticleSystem>();
			particleArray[1] = ObjectUtils.GetChildObject( go, "particle1" ).GetComponent<ParticleSystem>();
			return particleArray;
		}
		return null; 
	}
	
	/// <summary>
	/// The item should be the orb effect's GameObject, not the ParticleSystem component.
	/// </summary>
	public void ReturnOrbCollect( GameObject item )
	{
	    ReturnItem( orbCollectList, item );
	}

	public void ReturnConsumableCollect( GameObject item )
	{
	    ReturnItem( consumableCollectList, item );
	}
	#endregion
}
