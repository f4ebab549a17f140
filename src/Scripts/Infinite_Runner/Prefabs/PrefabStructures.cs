/*
 * Keeps three groups of structure pools, normal, left and right, each holding one pool per prefab,
 * all sized by poolCount. Initialize builds the groups, then InitObjects gives every pooled
 * structure the chosen material and calls its Init. Callers pick a structure by pool index within
 * a group, using the count properties as the range.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabStructures : PrefabsCoreScript
{
	#region FIELDS
	[SerializeField] int poolCount;
	[SerializeField] GameObject[] structurePrefabs;
	[SerializeField] GameObject[] leftStructurePrefabs;
	[SerializeField] GameObject[] rightStructurePrefabs;
	List<List<Container>> structureList;
	List<List<Container>> leftStructureList;
	List<List<Container>> rightStructureList;
	#endregion
	#region PROPERTIES
	/// <summary>
	/// Each count is the number of pools in its group, so valid indices for the Get methods run
	/// from 0 to count minus 1.
	/// </summary>
	public int StructureCount { get{ return structureList.Count; } }
	public int LeftStructureCount { get{ return leftStructureList.Count; } }
	public int RightStructureCount { get{ return rightStructureList.Count; } }
	#endregion
	#region OVERRIDE
	public override void Initialize ()
	{
		if( m_Initialize == false ) return;
		
		base.Initialize();
	    // This CreatePool overload takes a whole prefab array and returns a list of pools, one
	    // list per entry.
	    structureList = CreatePool( structurePrefabs, poolCount, "StructureNormal" );
		leftStructureList = CreatePool( leftStructurePrefabs, poolCount, "StructureLeft" );
		rightStructureList = CreatePool( rightStructurePrefabs, poolCount, "StructureRight" );
		InitObjects();
		structurePrefabs = null;
		leftStructurePrefabs = null;
		rightStructurePrefabs = null;
	}
	#endregion	
	#region METHODS
	public StructureScript GetStructure( int index )
	{
		GameObject item = GetItem( structureList, index );
		if( item != null ) return item.GetComponent<StructureScript>();
		return null;
	}

	public StructureScript GetLeftStructure( int index )
	{
		GameObject item = GetItem( leftStructureList, index );
		if( item != null ) return item.GetComponent<StructureScript>();
		return null;
	}

	public StructureScript GetRightStructure( int index )
	{
		GameObject item = GetItem( rightStructureList, index );
		if( item != null ) return item.GetComponent<StructureScript>();
		return null;
	}

	/// <summary>
	/// Takes no pool index, unlike GetStructure; only the group is chosen here.
	/// </summary>
	public void ReturnStructure( GameObject item )
	{
		ReturnItem( structureList, item );
	}
	
	public void ReturnLeftStructure( GameObject item )
	{
		ReturnItem( leftStructureList, item );
	}

	public void ReturnRightStructure( GameObject item )
	{
		ReturnItem( rightStructureList, item );
	}
	/// <summary>
	/// Gives every pooled structure in all three groups the chosen material and initialises its
	/// StructureScript. The material comes from CreditsManager when that scene object exists,
	/// otherwise from Game.
	/// </summary>
	void InitObjects()
	{
		// GameObject.Find looks up an active object by name; when none is found, the material
		// falls back to Game below.
		var creditsGameObject = GameObject.Find( "CreditsManager" );
		CreditsManager creditsManager = null;
		if( creditsGameObject != null ) 
	    	creditsManager = creditsGameObject.GetComponent<CreditsManager>();

		for( int j = 0; j < structureList.Count; ++j ) 
		{
			List<Container> containerList = structureList[j];
			for( int i = 0; i < containerList.Count; ++i )
			{
				// Reading Renderer.material makes a per-renderer copy in Unity; destroying it
				// frees that copy before the chosen material is assigned.
				Material mat = containerList[i].item.GetComponent<Renderer>().material;
				Destroy( mat );
				if( creditsManager )
				{
					containerList[i].item.GetComponent<Renderer>().material = creditsManager.StructureMaterial.ChosenMaterial;
				}
				else
				{
					containerList[i].item.GetComponent<Renderer>().material = Game.StructureMaterial.ChosenMaterial;
				}
			    StructureScript structure = containerList[i].item.GetComponent<StructureScript>();
				structure.Init();
			}
		}
		// The left group is processed the same way as the normal one.
		for( int j = 0; j < leftStructureList.Count; ++j ) 
		{
			List<Container> containerList = leftStructureList[j];
			for( int i = 0; i < containerList.Count; ++i )
			{
				Material mat = containerList[i].item.GetComponent<Renderer>().material;
				Destroy( mat );
				if( creditsManager )
				{
					containerList[i].item.GetComponent<Renderer>().material = creditsManager.StructureMaterial.ChosenMaterial;
				}
				else
				{
					containerList[i].item.GetComponent<Renderer>().material = Game.StructureMaterial.ChosenMaterial;
				}
			    StructureScript structure = containerList[i].item.GetComponent<StructureScript>();
				structure.Init();
			}
		}
		// The right group is processed the same way as the normal one.
		for( int j = 0; j < rightStructureList.Count; ++j ) 
		{
			List<Container> containerList = rightStructureList[j];
			for( int i = 0; i < containerList.Count; ++i )
			{
				Material mat = containerList[i].item.GetComponent<Renderer>().material;
				Destroy( mat );
				if( creditsManager )
				{
					containerList[i].item.GetComponent<Renderer>().material = creditsManager.StructureMaterial.ChosenMaterial;
				}
				else
				{
					containerList[i].item.GetComponent<Renderer>().material = Game.StructureMaterial.ChosenMaterial;
				}
			    StructureScript structure = containerList[i].item.GetComponent<StructureScript>();
				structure.Init();
			}
		}
	}
	#endregion
}
