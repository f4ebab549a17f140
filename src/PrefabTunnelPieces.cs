/*
 * Pools tunnel floor and wall pieces, several prefab variants of each, plus one set of asteroid
 * field pieces handed out as path markers. Initialize clones every prefab, then Init calls
 * WorldBuildTunnelPiece.Init on each clone and gives it the foreground material, taken from a
 * CreditsManager object in the scene when one exists and from Game otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabTunnelPieces : PrefabsCoreScript
{
	#region DELEGATES

	#endregion
	
	#region EVENTS
		
	#endregion
	
	#region MEMBERS
	
	// Number available for pooling
	[SerializeField]
	private int						floorPoolCount			= 0;
	[SerializeField]
	private int						wallPoolCount			= 0;
	[SerializeField]
	private int						asteroidWallCount		= 0;
	
	// Tunnel piece prefabs
	[SerializeField]
	private GameObject[]			floorPrefab;
	[SerializeField]
	private GameObject[]			wallPrefab;
	[SerializeField]
	private GameObject				asteroidWallPrefab;
	
	// Container to hold prefab instances
	private List<List<Container>>	floorList;
	private List<List<Container>>	wallList;
	private List<Container>			asteroidWallList;
	
	#endregion
	
	#region GETTERS / SETTERS
	
	/// <summary>
	/// Counts prefab variants, not clones, so it bounds the index GetFloor accepts.
	/// </summary>
	public int FloorCount
	{
		get { return floorList.Count; }
	}
	
	public int WallCount
	{
		get { return wallList.Count; }
	}	
	#endregion
	
	public override void Initialize ()
	{
		// Check for initialized flag
		if (!m_Initialize) return;
		
		// Initialize from parent
		base.Initialize ();
		
		// Initialize the floor pool
		floorList = CreatePool (floorPrefab, floorPoolCount, "TunnelFloor");
		
		// Initialize the wall pool
		wallList = CreatePool (wallPrefab, wallPoolCount, "TunnelWall");
		
		// Initialize by creating the containers
		asteroidWallList = CreatePool (asteroidWallPrefab, asteroidWallCount, "TunnelAsteroidField");
		
		// Actually initialize the containers
		Init ();
		
		// Set to null for rcd
		floorPrefab = null;
		wallPrefab = null;
		asteroidWallPrefab = null;
	}

	#region GETTERS / SETTERS
		
	public WorldBuildTunnelPiece GetFloor (int index)
	{
		// Index picks the variant and must be below FloorCount; null comes back when every clone
		// of that variant is in use.
		GameObject go = GetItem (floorList, index);
		
		if (go) return go.GetComponent <WorldBuildTunnelPiece>();
		return null;
	}
	
	public WorldBuildTunnelPiece GetWall (int index)
	{
		GameObject go = GetItem (wallList, index);
		
		if (go) return go.GetComponent <WorldBuildTunnelPiece>();
		return null;
	}

	/// <summary>
	/// Path markers come from the asteroid field pool, whose clones are named
	/// TunnelAsteroidField_1, TunnelAsteroidField_2 and so on.
	/// </summary>
	public WorldBuildTunnelPiece GetPathMarker ()
	{
		GameObject go = GetItem (asteroidWallList);
		
		if (go) return go.GetComponent <WorldBuildTunnelPiece>();
		return null;
	}


	#endregion
	
	// ------------------------------------------ Public Methods -----------------------------------------------

	public void ReturnFloor (GameObject item)
	{
		// Searches each variant's list in turn and stops at the first in-use clone that matches
		// the item.
		ReturnItem (floorList, item);
	}
	
	public void ReturnWall (GameObject item)
	{
		ReturnItem (wallList, item);
	}
	
	public void ReturnPathMarker (GameObject item)
	{
		ReturnItem (asteroidWallList, item);
	}

	private void Init ()
	{
		// This lookup by name decides the material source: a CreditsManager present in the scene
		// overrides Game.ForegroundMaterial for every piece.
		GameObject go = GameObject.Find ("CreditsManager");
		CreditsManager creditsManager = null;
		if (go != null) creditsManager = go.GetComponent <CreditsManager>();
		
		// Initialize the floor list
		for (int f = 0; f < floorList.Count; ++f)
		{
			List<Container> innerList = floorList[f];
			
			for (int l = 0; l < innerList.Count; ++l)
			{
				WorldBuildTunnelPiece item = innerList[l].item.GetComponent<WorldBuildTunnelPiece>();
				item.Init ();
				if (creditsManager) item.SetMaterial (creditsManager.ForegroundMaterial.ChosenMaterial);
				else item.SetMaterial (Game.ForegroundMaterial.ChosenMaterial);
			}
		}
				
		// Initialize the wall list
		for (int w = 0; w < wallList.Count; ++w)
		{
			List<Container> innerList = wallList[w];
			
			for (int l = 0; l < innerList.Count; ++l)
			{
				WorldBuildTunnelPiece item = innerList[l].item.GetComponent<WorldBuildTunnelPiece>();
				item.Init ();
				if (creditsManager) item.SetMaterial (creditsManager.ForegroundMaterial.ChosenMaterial);
				else item.SetMaterial (Game.ForegroundMaterial.ChosenMaterial);
			}
		}

		// Initialize the asteroid wall list
		for (int l = 0; l < asteroidWallList.Count; ++l)
		{
			WorldBuildTunnelPiece item = asteroidWallList[l].item.GetComponent<WorldBuildTunnelPiece>();
			item.Init ();
			if (creditsManager) item.SetMaterial (creditsManager.ForegroundMaterial.ChosenMaterial);
			else item.SetMaterial (Game.ForegroundMaterial.ChosenMaterial);
		}
	}
}
