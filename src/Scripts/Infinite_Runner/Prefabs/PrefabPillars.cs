/*
 * Pools pillars and roadblocks separately for the middle, left and right lanes, six pools in all,
 * each sized by EnemyData for that obstacle type and lane. Initialize builds and initialises the
 * pools, then destroys the prefabs. Pillars and roadblocks are requested by ELevelPath but
 * returned by their own type enums, so callers must map lanes to those types consistently.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabPillars : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] GameObject pillarCenterPrefab;
	[SerializeField] GameObject pillarLeftPrefab;
	[SerializeField] GameObject pillarRightPrefab;
	[SerializeField] GameObject roadblockCenterPrefab;
	[SerializeField] GameObject roadblockLeftPrefab;
	[SerializeField] GameObject roadblockRightPrefab;
	List<Container> pillarCenterList;
	List<Container> pillarLeftList;
	List<Container> pillarRightList;
	List<Container> roadblockCenterList;
	List<Container> roadblockLeftList;
	List<Container> roadblockRightList;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		
		base.Initialize();
		// Each of the six counts comes from a separate EnemyData lookup keyed by obstacle type and
		// lane.
		int count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Pillar, ELevelPath.Middle, 0 );
		pillarCenterList = CreatePool( pillarCenterPrefab, count, "PillarCenter" );
		count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Pillar, ELevelPath.Left, 0 );
		pillarLeftList = CreatePool( pillarLeftPrefab, count, "PillarLeft" );
		count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Pillar, ELevelPath.Right, 0 );
		pillarRightList = CreatePool( pillarRightPrefab, count, "PillarRight" );
		count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.RoadBlock, ELevelPath.Middle, 0 );
		roadblockCenterList = CreatePool( roadblockCenterPrefab, count, "RoadblockCenter" );
		count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.RoadBlock, ELevelPath.Left, 0 );
		roadblockLeftList = CreatePool( roadblockLeftPrefab, count, "RoadblockLeft" );
		count = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.RoadBlock, ELevelPath.Right, 0 );
		roadblockRightList = CreatePool( roadblockRightPrefab, count, "RoadblockRight" );
		Init();
		DestroyImmediate( pillarCenterPrefab );
		DestroyImmediate( pillarLeftPrefab );
		DestroyImmediate( pillarRightPrefab );
		DestroyImmediate( roadblockCenterPrefab );
		DestroyImmediate( roadblockLeftPrefab );
		DestroyImmediate( roadblockRightPrefab );
	}
	#endregion	
	#region METHODS
	public Pillar GetPillar( ELevelPath path )
	{
		GameObject item = null;
		
		// Rand is turned into a concrete lane: the int overload of Random.Range excludes its upper
		// bound and yields 0, 1 or 2, which assumes the three lanes are the enum values 0 to 2.
		if( path == ELevelPath.Rand )
			path = (ELevelPath)Random.Range( 0, 3 );
		
		switch( path )
		{
		case ELevelPath.Middle: item = GetItem( pillarCenterList ); break;
		case ELevelPath.Left: item = GetItem( pillarLeftList ); break;
		case ELevelPath.Right: item = GetItem( pillarRightList ); break;
		}
		if( item != null ) return item.GetComponent<Pillar>();
		return null;
	}

	/// <summary>
	/// Unlike GetPillar, this has no Rand case, so Rand or any other value outside the three lanes
	/// returns null.
	/// </summary>
	public Roadblock GetRoadBlock( ELevelPath path )
	{
		GameObject item = null;
		switch( path )
		{
		case ELevelPath.Middle: item = GetItem( roadblockCenterList ); break;
		case ELevelPath.Left: item = GetItem( roadblockLeftList ); break;
		case ELevelPath.Right: item = GetItem( roadblockRightList ); break;
		}
		if( item != null ) return item.GetComponent<Roadblock>();
		return null;
	}

	/// <summary>
	/// Keyed by EPillarType, not ELevelPath; the caller must pass the type matching the lane's pool
	/// the pillar came from.
	/// </summary>
	public void ReturnPillar( EPillarType type, GameObject item )
	{
		switch( type )
		{
		case EPillarType.Center: ReturnItem( pillarCenterList, item ); break;
		case EPillarType.Left: ReturnItem( pillarLeftList, item ); break;
		case EPillarType.Right: ReturnItem( pillarRightList, item ); break;
		}
	}

	/// <summary>
	/// Likewise keyed by ERoadBlockType; Center returns the object to the middle-lane pool.
	/// </summary>
	public void ReturnRoadBlock( ERoadBlockType type, GameObject item )
	{
		switch( type )
		{
		case ERoadBlockType.Center: ReturnItem( roadblockCenterList, item ); break;
		case ERoadBlockType.Left: ReturnItem( roadblockLeftList, item ); break;
		case ERoadBlockType.Right: ReturnItem( roadblockRightList, item ); break;
		}
	}
	/// <summary>
	/// Prepares all six pools; it runs after they are created and before the prefabs are destroyed.
	/// </summary>
	void Init()
	{
		InitObstacleScript( pillarCenterList );
		InitObstacleScript( pillarLeftList );
		InitObstacleScript( pillarRightList );
		InitObstacleScript( roadblockCenterList );
		InitObstacleScript( roadblockLeftList );
		InitObstacleScript( roadblockRightList );
	}
	#endregion
}
