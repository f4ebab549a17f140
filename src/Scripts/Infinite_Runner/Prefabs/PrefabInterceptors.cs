/*
 * Holds one interceptor pool per prefab and hands interceptors out by level. Initialize sizes each
 * pool from EnemyData for interceptors at that slot, runs InitObstacleScript on all pools, then
 * destroys the prefabs; get and return must use the same level so items land back in their own
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabInterceptors : PrefabsCoreScript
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
			// The loop index doubles as EnemyData's slot, so the i-th prefab is sized by the i-th
			// interceptor count.
			int maxCountt = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Interceptor, i );

			int index = i+1;
			string name = "Interceptor"+index;
			list[i] = CreatePool( prefabs[i], maxCountt, name);
		}
		
		Init();
		
		for( int i = 0; i < prefabs.Length; ++i) DestroyImmediate( prefabs[i] );
		prefabs = null;
	}
	#endregion	
	#region METHODS
	public Interceptor Getinterceptor( int level )
	{
		// Level is 1-based; levels beyond the prefab count fall back to the last pool, e.g. level
		// 6 with four prefabs uses pool 3.
		int index = level - 1;
		if( index >= list.Length )
			index = list.Length-1;
		
		GameObject item = GetItem( list[index] );
		if( item != null ) return item.GetComponent<Interceptor>();
		return null;
	}
	public void ReturnInterceptor( GameObject item, int level )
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
