/*
 * Pools copters by level: Initialize makes one pool per prefab sized from EnemyData's copter
 * counts, readies them with InitObstacleScript, then destroys the prefabs. GetCopter and
 * ReturnCopter map a level to a pool with the same clamping rule.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabCopters : PrefabsCoreScript 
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
			int maxCountt = MonoBehaviourSingletonPersistent<EnemyData>.Instance.GetEnemyMaxCount( EObstacleType.Copter, i );

			int index = i+1;
			// Pool names are 1-based, so prefab 0 becomes "Copter1".
			string name = "Copter"+index;
			list[i] = CreatePool( prefabs[i], maxCountt, name);
		}
		Init();
		// The prefabs are destroyed only after every pool has been built and initialised from
		// them.
		for( int i = 0; i < prefabs.Length; ++i) DestroyImmediate( prefabs[i] );
		prefabs = null;
	}
	#endregion	
	#region METHODS
	public Copter GetCopter( int level )
	{
		// Level 3 with two prefabs gives index 2, which clamps to the last pool, index 1.
		int index = level - 1;
		if( index >= list.Length )
			index = list.Length-1;
		
		GameObject item = GetItem( list[index] );
		if( item != null ) return item.GetComponent<Copter>();
		return null;
	}
	public void ReturnCopter( GameObject item, int level )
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
