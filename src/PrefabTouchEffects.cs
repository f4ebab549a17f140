using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools swipe and trail particle effects. Each pool holds a fixed number of clones and never
/// grows.
/// </summary>
public class PrefabTouchEffects : PrefabsCoreScript
{
	#region DELEGATES

	#endregion
	
	#region EVENTS
		
	#endregion
	
	#region MEMBERS
		
	// Max number available for each effect type swipe and trail
	[SerializeField]
	private int					swipeEffectCount		= 0;
	[SerializeField]
	private int					trailEffectCount		= 0;
	
	// Touch effect prefabs
	[SerializeField]
	private GameObject			swipeEffectPrefab;
	[SerializeField]
	private GameObject			trailEffectPrefab;
	
	// Container to hold touch efffect prefab instances
	private List<Container>		swipeEffectList;
	private List<Container>		trailEffectList;
			
	#endregion
	
	public override void Initialize ()
	{
		// Check for initialized flag
		if (!m_Initialize) return;
		
		// Initialize from parent
		base.Initialize ();
		
		// Initialize the swipe effect pool
		swipeEffectList = CreatePool (swipeEffectPrefab, swipeEffectCount, "EffectTouchSwipe");
		
		// Initialize the trail effect pool
		trailEffectList = CreatePool (trailEffectPrefab, trailEffectCount, "EffectTouchTrail");
		
		// Destroy resources
		swipeEffectPrefab = null;
		// The prefabs are only dereferenced here, not destroyed. A second Initialize returns
		// early, so the pools are never rebuilt.
		trailEffectPrefab = null;
	}

	#region GETTERS / SETTERS

	public ParticleSystem GetSwipeEffect ()
	{
		GameObject go = GetItem (swipeEffectList);
		// Null once every swipe clone is checked out.
		if (go != null) return go.GetComponent<ParticleSystem>();
		
		return null;
	}

	public ParticleSystem GetTrailEffect ()
	{
		GameObject go = GetItem (trailEffectList);
		if (go != null) return go.GetComponent<ParticleSystem>();
		
		return null;
	}
	
	#endregion
	
	// ------------------------------------------ Public Methods -----------------------------------------------

	public void ReturnSwipeEffect (GameObject item)
	{
		// An item not checked out from this pool is ignored.
		ReturnItem (swipeEffectList, item);
	}

	public void ReturnTrailEffect (GameObject item)
	{
		ReturnItem (trailEffectList, item);
	}
}
