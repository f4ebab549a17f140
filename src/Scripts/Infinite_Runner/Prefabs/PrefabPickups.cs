/*
 * Builds every pickup-related pool: three orb colours, six consumable types, copter thieves and
 * crates, plus one unpooled level-end reward. Initialize creates them all, runs Init to prepare
 * each, then destroys the prefabs. GetCopterThief pairs a consumable with a thief from separate
 * pools. Returns must name the same colour or type that was used to draw the item.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabPickups : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] int pickupPoolCount;
	[SerializeField] int cratePoolCount;
	[SerializeField] GameObject levelEndRewardPrefab;
	[SerializeField] GameObject orbBluePrefab;
	[SerializeField] GameObject orbGreenPrefab;
	[SerializeField] GameObject orbRedPrefab;
	[SerializeField] GameObject bombPrefab;
	[SerializeField] GameObject boostPrefab;
	[SerializeField] GameObject dronePrefab;
	[SerializeField] GameObject magnetPrefab;
	[SerializeField] GameObject multiplierPrefab;
	[SerializeField] GameObject shieldPrefab;
	[SerializeField] GameObject copterThiefPrefab;
	[SerializeField] GameObject[] cratePrefabs;
	[SerializeField] ECrateType[] crateTypes; // Keep ECrateType and crateTypes matched
	LevelEndReward levelEndReward;
	List<Container> blueOrbList;
	List<Container> greenOrbList;
	List<Container> redOrbList;
	List<Container> bombList;
	List<Container> boostList;
	List<Container> droneList;
	List<Container> magnetList;
	List<Container> multiplierList;
	List<Container> shieldList;
	List<Container> copterThiefList;
	List<Container>[] crateLists;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		
		base.Initialize();
		// Orb
		int count = Game.OrbManager.MaxOrbCount;
		blueOrbList = CreatePool( orbBluePrefab, count, "OrbBlue" );
		count = Game.OrbManager.AverageOrbCount;
		greenOrbList = CreatePool( orbGreenPrefab, count, "OrbGreen" );
		redOrbList = CreatePool( orbRedPrefab, count, "OrbRed" );
		// LevelEndReward
		var newGameObject = Instantiate(levelEndRewardPrefab) as GameObject;
		levelEndReward = newGameObject.GetComponent<LevelEndReward>();
		// Pickups
		bombList = CreatePool( bombPrefab, pickupPoolCount, "PickupBomb" );
		boostList = CreatePool( boostPrefab, pickupPoolCount, "PickupBoost" );
		droneList = CreatePool( dronePrefab, pickupPoolCount, "PickupDrone" );
		magnetList = CreatePool( magnetPrefab, pickupPoolCount, "PickupMagnet" );
		multiplierList = CreatePool( multiplierPrefab, pickupPoolCount, "PickupMultiplier" );
		shieldList = CreatePool( shieldPrefab, pickupPoolCount, "PickupShield" );
		copterThiefList = CreatePool( copterThiefPrefab, pickupPoolCount, "CopterThief" );
		// Crate
		crateLists = new List<Container>[ 2 ];
		for( int i = 0; i < crateLists.Length; ++i )
		{
			string name = string.Empty;
			ECrateType type = (ECrateType)i;
			switch( type )
			{
			case ECrateType.Orb: name = "CrateOrb"; break;
			case ECrateType.Cube: name = "CrateCube"; break;
			}
			crateLists[i] = CreatePool( cratePrefabs[i], cratePoolCount, name );
		
		}
		// The prefabs are destroyed only after every pool and the reward have been created and
		// initialised from them.
		Init();
		DestroyImmediate( levelEndRewardPrefab );
		DestroyImmediate( orbBluePrefab );
		DestroyImmediate( orbGreenPrefab );
		DestroyImmediate( orbRedPrefab );
		DestroyImmediate( bombPrefab );
		DestroyImmediate( boostPrefab );
		DestroyImmediate( dronePrefab );
		DestroyImmediate( magnetPrefab );
		DestroyImmediate( multiplierPrefab );
		DestroyImmediate( shieldPrefab );
		DestroyImmediate( copterThiefPrefab );
		for( int i = 0; i < cratePrefabs.Length; ++i) DestroyImmediate( cratePrefabs[i] );
		cratePrefabs = null;
	}
	#endregion	
	#region METHODS
	public LevelEndReward GetLevelReward()
	{
		return levelEndReward;
	}

	/// <summary>
	/// A colour outside Blue, Green and Red leaves item null, so null is returned.
	/// </summary>
	public Orb GetOrb( EOrbColor color )
	{
		GameObject item = null;
		switch( color )
		{
		case EOrbColor.Blue: item = GetItem( blueOrbList ); break;
		case EOrbColor.Green: item = GetItem( greenOrbList ); break;
		case EOrbColor.Red: item = GetItem( redOrbList ); break;
		}
		// Unity's bool conversion on item treats both a null reference and a destroyed object as
		// false.
		if( item ) return item.GetComponent<Orb>();
		return null;
	}

	/// <summary>
	/// Draws a pickup of the given type, then a copter thief; on success the pickup is activated
	/// and attached to the thief, which is returned. A type not in the switch gives no pickup and
	/// returns null.
	/// </summary>
	public CopterThief GetCopterThief( EConsumableType type )
	{
		GameObject copterThiefObject = null;
		GameObject go = null;
		switch( type )
		{
		case EConsumableType.Bomb: go = GetItem( bombList ); break;
		case EConsumableType.Boost: go = GetItem( boostList ); break;
		case EConsumableType.Drone: go = GetItem( droneList ); break;
		case EConsumableType.Magnet: go = GetItem( magnetList ); break;
		case EConsumableType.Multiplier: go = GetItem( multiplierList ); break;
		case EConsumableType.Shield: go = GetItem( shieldList ); break;
		}
		// If a pickup was drawn but no thief was available, the pickup is returned to its pool
		// below so that no object is held out.
		if( go != null )
		{
			copterThiefObject = GetItem( copterThiefList );
			if( copterThiefObject != null )
			{
				CopterThief thief = copterThiefObject.GetComponent<CopterThief>();
				Pickup pickup = go.GetComponent<Pickup>();
				thief.Pickup = pickup;
				pickup.Activate();
				// Parenting makes the pickup travel with the thief, sitting at the offset stored
				// on the pickup itself.
				go.transform.parent = thief.transform;
				go.transform.localPosition = pickup.ThiefChildPos;
				return thief;
			}
		}
		if( copterThiefObject != null ) ReturnCopterThief( copterThiefObject );
		if( go != null ) ReturnPickup( go, type );
		return null;
	}
	
	/// <summary>
	/// Searches crateTypes for the requested type and draws from the crate pool at that same index;
	/// a type not listed returns null.
	/// </summary>
	public Crate GetCrate( ECrateType type )
	{
		for( int i = 0; i < crateTypes.Length; ++i )
		{
			ECrateType cType = crateTypes[i];
			if( type == cType )
			{
				GameObject item = GetItem( crateLists[i] );
				if( item != null ) return item.GetComponent<Crate>();
				return null;
			}
		}
		return null;
	}

	public void ReturnOrb( EOrbColor color, GameObject item )
	{
		switch( color )
		{
		case EOrbColor.Blue: ReturnItem( blueOrbList, item ); break;
		case EOrbColor.Green: ReturnItem( greenOrbList, item ); break;
		case EOrbColor.Red: ReturnItem( redOrbList, item ); break;
		}
	}

	public void ReturnCopterThief( GameObject item )
	{
		ReturnItem( copterThiefList, item );
	}
	
	/// <summary>
	/// The type must be the one the item was drawn with; an unlisted type makes no ReturnItem call.
	/// </summary>
	public void ReturnPickup( GameObject item, EConsumableType type )
	{
		switch( type )
		{
		case EConsumableType.Bomb: ReturnItem( bombList, item ); break;
		case EConsumableType.Boost: ReturnItem( boostList, item ); break;
		case EConsumableType.Drone: ReturnItem( droneList, item ); break;
		case EConsumableType.Magnet: ReturnItem( magnetList, item ); break;
		case EConsumableType.Multiplier: ReturnItem( multiplierList, item ); break;
		case EConsumableType.Shield: ReturnItem( shieldList, item ); break;
		}
	}
	
	/// <summary>
	/// Uses the enum's integer value as the index directly, so crateTypes must list types in enum
	/// order for this to reach the pool GetCrate drew from.
	/// </summary>
	public void ReturnCrate( GameObject item, ECrateType type )
	{
		int index = (int)type;
		ReturnItem( crateLists[index], item );
	}
	/// <summary>
	/// Prepares each pool in turn, along with the single level-end reward.
	/// </summary>
	void Init()
	{
		InitObstacleScript( blueOrbList );
		InitObstacleScript( greenOrbList );
		InitObstacleScript( redOrbList );
		levelEndReward.Init();
		InitObstacleScript( bombList );
		InitObstacleScript( boostList );
		InitObstacleScript( droneList );
		InitObstacleScript( magnetList );
		InitObstacleScript( multiplierList );
		InitObstacleScript( shieldList );
		InitObstacleScript( copterThiefList );
		for( int i = 0; i < crateLists.Length; ++i ) InitObstacleScript( crateLists[i] );
	}
	#endregion
}
