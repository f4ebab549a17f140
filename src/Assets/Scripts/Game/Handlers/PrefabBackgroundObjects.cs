/*
 * Pools asteroid and crystal background objects and hands them out by type. Initialize builds both
 * pools, then Init gives every pooled object a material and calls that object's own Init.
 * GetObject and ReturnObject route to the matching pool. IsAvailable reports whether the crystal
 * pool was built and holds any entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabBackgroundObjects : PrefabsCoreScript
{
	[SerializeField] private int asteroidCount;
	[SerializeField] private int crystalCount;

	[SerializeField] private GameObject[] asteroidPrefabs;
	[SerializeField] private GameObject[] crystalPrefabs;
	
	private List<List<Container>> asteroidList;
	private List<List<Container>> crystalList;

	#region PUBLIC

	public override void Initialize()
	{
		// Either early return leaves both pools null, and IsAvailable then returns false.
		if(!m_Initialize) 
		{
			return;
		}
    
    if ( !Tuner.EnableBackgroundObjects )
    {
      return;
    }
		
		base.Initialize();


		asteroidList = CreatePool( asteroidPrefabs, asteroidCount, "Asteroid" );
		crystalList = CreatePool( crystalPrefabs, crystalCount, "Crystal" );
	
		Init();

		// do not need
		asteroidPrefabs= null;
		crystalPrefabs = null;
	}

	public BackgroundObject GetObject(EBackgroundObject objectType)
	{
		// The enum's integer value is passed to GetItem as the index. Any type other than the
		// three big asteroids and three datablocks returns null.
		int index = (int) objectType;

		GameObject gameObject = null;
		if(objectType == EBackgroundObject.BigAsteroid1 || objectType == EBackgroundObject.BigAsteroid2 || objectType == EBackgroundObject.BigAsteroid3) 
		{
			gameObject = GetItem(asteroidList, index);
		} 
		else if(objectType == EBackgroundObject.Datablock1 || objectType == EBackgroundObject.Datablock2 || objectType == EBackgroundObject.Datablock3) 
		{
			gameObject = GetItem(crystalList, index);
		}

		if(gameObject != null) 
		{
			return gameObject.GetComponent<BackgroundObject>();
		}

		return null;
	}
	
	public void ReturnObject(EBackgroundObjectType type, GameObject item)
	{
		// An item of any other type is not returned to either pool.
		if(type == EBackgroundObjectType.Asteroid) 
		{
			ReturnItem(asteroidList, item);
		} 
		else if(type == EBackgroundObjectType.Crystal) 
		{
			ReturnItem(crystalList, item);
		}
	}

	public bool IsAvailable() 
	{
		// use crystal
		if(crystalList != null) 
		{
			if(crystalList.Count > 0) 
			{
				return true;
			}
		}
		
		return false;
	}
	
	#endregion
	
	#region PRIVATE

	private void Init()
	{
		// Creadit Screen
		GameObject gameObject = GameObject.Find("CreditsManager");
		CreditsManager creditsManager = null;
		if(gameObject != null) 
		{
			creditsManager = gameObject.GetComponent<CreditsManager>();
		}
		
		foreach(List<Container> containers in asteroidList) 
		{
			for(int i=0; i<containers.Count; i++) 
			{
				Container container = containers[i]; 
				GameObject item = container.item;
				// Reading Renderer.material gives the renderer its own material instance. That
				// instance is destroyed before the chosen material is assigned in its place.
				Material mat = item.GetComponent<Renderer>().material;
				Destroy(mat);
				// asign material
				if(creditsManager) 
				{
					item.GetComponent<Renderer>().material = creditsManager.BackgroundMaterial.ChosenMaterial;
				} else {
					item.GetComponent<Renderer>().material = Game.BackgroundMaterial.ChosenMaterial;
				}
				
				BackgroundObject comp = item.GetComponent<BackgroundObject>();
				comp.Init();

				container.item = item;
				containers[i] = container;
			}
		}
		
		foreach(List<Container> containers in crystalList) 
		{
			for(int i=0; i<containers.Count; i++) 
			{
				Container container = containers[i]; 
				GameObject item = container.item;
				Material mat = item.GetComponent<Renderer>().material;
				Destroy(mat);
				// asign material
				if(creditsManager) 
				{
					item.GetComponent<Renderer>().material = creditsManager.BackgroundMaterial.ChosenMaterial;
				} else {
					item.GetComponent<Renderer>().material = Game.BackgroundMaterial.ChosenMaterial;
				}
				
				BackgroundObject comp = item.GetComponent<BackgroundObject>();
				comp.Init();

				container.item = item;
				containers[i] = container;
			}
		}
	}
	
	#endregion
}
