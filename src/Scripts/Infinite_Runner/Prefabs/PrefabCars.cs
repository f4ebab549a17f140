/*
 * Builds one car pool per prefab and hands cars out and takes them back by level. Initialize must
 * run first: it sizes each pool from EnemyData's car count for that slot, prepares every pool
 * through InitObstacleScript, then destroys the source prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabCars : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] GameObject[] prefabs;
	List<Container>[] list;
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		
		base.Initialize();
		list = new List<Container>[prefabs.Length];
		for (int i = 0; i < list.Length; ++i) 
		{
			int maxCountt = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Car, i );

			int index = i+1;
			string name = "Car"+index;
			list[i] = CreatePool( prefabs[i], maxCountt, name);
		}
		Init();
		for( int i = 0; i < prefabs.Length; ++i) DestroyImmediate( prefabs[i] );
		prefabs = null;
	}
	#endregion	
	#region METHODS
	public Car GetCar( int level )
	{
		// Levels are 1-based and clamp to the last pool: with three prefabs, level 5 gives index
		// 4, clamped to 2.
		int index = level - 1;
		if( index >= list.Length )
			index = list.Length-1;
		
		GameObject item = GetItem( list[index] );
		if( item != null ) return item.GetComponent<Car>();
		return null;
	}
	/// <summary>
	/// Pass the same level used with GetCar so the car goes back to the pool it came from.
	/// </summary>
	public void ReturnCar( GameObject item, int level )
	{
		int index = level - 1;
		
		if( index >= list.Length )
			index = list.Length-1;
		
		ReturnItem( list[index], item );
	}
	void Init()
	{
		for( int i = 0; i < list.Length; ++i) InitObstacleScript( list[i] );
	}
	#endregion
}
