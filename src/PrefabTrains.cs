/*
 * Builds pools of inactive train engine and cargo clones, one pool per level for each of four
 * kinds: front engine, front cargo, back engine and back cargo. Initialize sizes each pool from
 * EnemyData, calls ObstacleScript.Init on every clone, then destroys the source prefabs. Callers
 * take pieces with GetEngine or GetCargo and hand them back with ReturnEngine or ReturnCargo,
 * passing the same level and reverse flag so the piece is looked up in the pool it came from.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabTrains : PrefabsCoreScript
{
	#region DELEGATES

	#endregion
	
	#region EVENTS
		
	#endregion
	
	#region MEMBERS

	// Pooling containers for each prefab type for front and back train	
	[SerializeField]
	private GameObject[]				prefabFrontEngine;
	[SerializeField]
	private GameObject[]				prefabFrontCargo;
	[SerializeField]
	private GameObject[]				prefabBackEngine;
	[SerializeField]
	private GameObject[]				prefabBackCargo;
	
	// Container for the NPC train prefabs
	private List<Container>[]		listFrontEngine;
	private List<Container>[]		listFrontCargo;
	private List<Container>[]		listBackEngine;
	private List<Container>[]		listBackCargo;
			
	#endregion
	
	public override void Initialize ()
	{
		// Check for initialized flag
		if (!m_Initialize) return;
		
		// Initialize from parent
		base.Initialize ();
		
		// Initialize the lists
		listFrontEngine = new List<Container>[prefabFrontEngine.Length];
		listFrontCargo = new List<Container>[prefabFrontCargo.Length];
		listBackEngine = new List<Container>[prefabBackEngine.Length];
		listBackCargo = new List<Container>[prefabBackCargo.Length];
		
		// Create the train pools
		for (int i = 0; i < listFrontEngine.Length; ++i)
		{
			// The first argument is false for front pools and true for back pools; the result is
			// how many clones this level gets.
			int maxCount = EnemyData.Instance.GetTrainEngineMaxCount (false, i);
			// CreatePool appends _1, _2 and so on, so for i = 1 the third clone is named
			// TrainFrontEngine2_3.
			string prefix = "TrainFrontEngine" + (i + 1).ToString();
			listFrontEngine[i] = CreatePool (prefabFrontEngine[i], maxCount, prefix);
		}
		
		for ( int i = 0; i < listFrontCargo.Length ; ++i )
		{
			int maxCount = EnemyData.Instance.GetTrainCargoMaxCount (false, i);
			string prefix = "TrainFrontCargo" + (i + 1).ToString();
			listFrontCargo[i]  = CreatePool (prefabFrontCargo[i], maxCount, prefix);
		}
		
		for (int i = 0; i < listBackEngine.Length; ++i)
		{
			int maxCount = EnemyData.Instance.GetTrainEngineMaxCount (true, i);
			string prefix = "TrainBackEngine" + (i + 1).ToString();
			listBackEngine[i] = CreatePool (prefabBackEngine[i], maxCount, prefix);
		}
		
		for (int i = 0; i < listBackCargo.Length; ++i)
		{
			int maxCount = EnemyData.Instance.GetTrainCargoMaxCount (true, i);
			string prefix = "TrainBackCargo" + (i + 1).ToString();
			listBackCargo[i] = CreatePool (prefabBackCargo[i], maxCount, prefix);
		}
		   
   		// Runs only once all four pool sets exist, because it walks every one of them; each prefab
   		// must carry an ObstacleScript component.
   		Init ();
   		
   		// Destroy objects to free up memory
   		for (int i = 0; i < prefabFrontEngine.Length; ++i)
   		{
   			// Templates are destroyed only after every pool has been cloned from them; afterwards
   			// the prefab arrays are null and no new clones can be made.
   			DestroyImmediate (prefabFrontEngine[i]);
   		}
   		prefabFrontEngine = null;
   		
   		for (int i = 0; i < prefabFrontCargo.Length; ++i)
   		{
   			DestroyImmediate (prefabFrontCargo[i]);
   		}
   		prefabFrontCargo = null;

   		for (int i = 0; i < prefabBackEngine.Length; ++i)
   		{
   			DestroyImmediate (prefabBackEngine[i]);
   		}
   		prefabBackEngine = null;

   		for (int i = 0; i < prefabBackCargo.Length; ++i)
   		{
   			DestroyImmediate (prefabBackCargo[i]);
   		}
   		prefabBackCargo = null;
   }

	#region GETTERS / SETTERS

	public Train GetEngine (int level, bool reverse)
	{
		// Level is 1-based, and levels past the last pool are clamped to it: with three back
		// engine pools, level 5 gives index 4, clamped to 2.
		int index = level - 1;
		GameObject go = null;
		if (reverse)
		{
			if (index >= listBackEngine.Length) index = listBackEngine.Length - 1;
			go = GetItem (listBackEngine[index]);
		}
		else
		{
			if (index >= listFrontEngine.Length) index = listFrontEngine.Length - 1;
			go = GetItem (listFrontEngine[index]);
		}
		// GetItem returns null when every engine in the pool is in use, so callers must handle a
		// null Train.
		if (go) return go.GetComponent <Train>();
		
		return null;
	}

	public Train GetCargo (int level, bool reverse)
	{
		int index = level - 1;
		GameObject go = null;
		if (reverse)
		{
			if (index >= listBackCargo.Length) index = listBackCargo.Length - 1;
			go = GetItem (listBackCargo[index]);
		}
		else
		{
			if (index >= listFrontCargo.Length) index = listFrontCargo.Length - 1;
			go = GetItem (listFrontCargo[index]);
		}
		if (go) return go.GetComponent <Train>();
		
		return null;
	}	
	
	#endregion
	
	// ------------------------------------------ Public Methods -----------------------------------------------


	public void ReturnEngine (GameObject item, int level, bool reverse)
	{
		// Uses the same mapping as GetEngine, so the item must be returned with the level and
		// reverse flag it was taken with; otherwise it is not found in that pool and stays marked
		// in use.
		int index = level - 1;
		if (reverse)
		{
			if (index >= listBackEngine.Length) index = listBackEngine.Length - 1;
			ReturnItem (listBackEngine[index], item);
		}
		else
		{
			if (index >= listFrontEngine.Length) index = listFrontEngine.Length - 1;
			ReturnItem (listFrontEngine[index], item);
		}		
	}

	public void ReturnCargo (GameObject item, int level, bool reverse)
	{
		int index = level - 1;
		if (reverse)
		{
			if (index >= listBackCargo.Length) index = listBackCargo.Length - 1;
			ReturnItem (listBackCargo[index], item);
		}
		else
		{
			if (index >= listFrontCargo.Length) index = listFrontCargo.Length - 1;
			ReturnItem (listFrontCargo[index], item);
		}
	}
	
	/// <summary>
	/// Calls ObstacleScript.Init on each pooled train piece while it is still inactive.
	/// </summary>
	private void Init ()
	{	
		for (int i = 0; i < listFrontEngine.Length; ++i)
		{
			InitObstacleScript (listFrontEngine[i]);
		}
		
		for (int i = 0; i < listFrontCargo.Length; ++i)
		{
			InitObstacleScript (listFrontCargo[i]);
		}
		
		for (int i = 0; i < listBackEngine.Length; ++i)
		{
			InitObstacleScript (listBackEngine[i]);
		}
		
		for (int i = 0; i < listBackCargo.Length; ++i)
		{
			InitObstacleScript (listBackCargo[i]);
		}
	}
}
