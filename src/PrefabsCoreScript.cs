using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for prefab pools. Subclasses check m_Initialize and then call base.Initialize, so their
/// pools are built only once per component.
/// </summary>
public class PrefabsCoreScript : MonoBehaviour
{
	#region DELEGATES

	#endregion
	
	#region EVENTS
		
	#endregion
	
	#region MEMBERS
	
	// True or false for initialzing once before start of main
	protected bool						m_Initialize			= true;
	
	#endregion
	
	// ------------------------------------------ Public Methods -----------------------------------------------

	public virtual void Initialize ()
	{
		m_Initialize = false;
	}
	
	public void Clear ()
	{}

	#region PROTECTED METHODS

	/// <summary>
	/// Builds one inner list per prefab, in prefab order, so indices match the array. A null prefab
	/// gives an empty inner list at its index. Three prefabs with count 4 give 12 clones. A null
	/// array returns null.
	/// </summary>
	protected List<List<Container>> CreatePool (GameObject[] prefabs, int count, string prefix)
	{
		if (prefabs == null) return null;
		
		List<List<Container>> holder = new List<List<Container>>();
		holder.Capacity = prefabs.Length;
		for (int i = 0; i < prefabs.Length; ++i)
		{
			List<Container> hold = new List<Container>();
			if (prefabs[i] != null)
			{
				for (int index = 0; index < count; ++index)
				{
					// Create clones
					hold.Add ( CreateContainer (prefabs[i], prefix) );
				}
			}
			
			holder.Add (hold);
		}
		
		return holder;
	}
	
	/// <summary>
	/// Clones are named prefix_1 to prefix_count. A count of 0 or less gives an empty pool, from
	/// which GetItem always returns null.
	/// </summary>
	protected List<Container> CreatePool (GameObject prefab, int count, string prefix)
	{
		List<Container> hold = new List<Container>();
		string name = string.Empty;
		for (int index = 0; index < count; ++index)
		{
			// Rename the object to hide prefab suffix
			name = prefix + "_" + (1 + index).ToString();
			
			// Add instance to list
			hold.Add ( CreateContainer (prefab, name) );
		}
		
		return hold;
	}

	protected Container CreateContainer (GameObject prefab, string name)
	{
		Container container = new Container();
		container.item = (GameObject)Instantiate (prefab);
		
		// Rename the object to hide prefab suffix
		container.item.name = name;
		
		// Disable the instances at start
		container.item.SetActive (false);
		
		// Container is available at init
		container.available = true;
		
		// Add the object to the scene in order to destroy later
		LoadingScreen.AddSceneItem (container.item);
		
		return container;
	}

	protected void ClearList (List<List<Container>> parentList)
	{
		if (parentList != null)
		{
			for (int i = 0; i < parentList.Count; ++i)
			{
				List<Container> innerList = parentList[i];
				ClearList (innerList);
			}
			
			parentList.Clear ();
			// Only the parameter is nulled; the caller still holds the now empty list.
			parentList = null;
		}		
	}

	protected void ClearList (List<Container> list)
	{
		if (list != null)
		{
			foreach (Container container in list)
			{
				ClearContainer (container);
			}
			
			list.Clear ();
			list = null;
		}
	}

	protected void ClearContainer (Container container)
	{
		ClearContainer (container, false);
	}

	protected void ClearContainer (Container container, bool destroyMaterials)
	{
		if (container.item)
		{
			DestroyImmediate (container.item);
		}
	}

	protected GameObject GetItem (List<List<Container>> mainList, int index)
	{
		List<Container> container = mainList[index];
		return GetItem (container);
	}

	/// <summary>
	/// Hands out the first available entry in list order and activates it.
	/// </summary>
	protected GameObject GetItem (List<Container> list)
	{
		// First item will be the index if not available by default.  Must be less
		// than the list size in order to work correctly.
		int returnIndex = 10000;
		
		// Search the list for availability
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].available)
			{
				returnIndex = i;
				break;
			}
		}
		
		// At least one available item, then proceed
		if (returnIndex < list.Count)
		{
			Container container = list[returnIndex];
			container.available = false;
			
			GameObject go = container.item;
			go.SetActive (true);

			// Container is a struct, so the changed copy must be written back or the list keeps
			// the old flag.
			list[returnIndex] = container;
			
			return go;
		}
		
		// NULL returned for nothing found
		return null;
	}

	/// <summary>
	/// Stops at the first inner list holding the item. An unknown item is ignored.
	/// </summary>
	protected void ReturnItem (List<List<Container>> mainList, GameObject item)
	{
		for (int i = 0; i < mainList.Count; ++i)
		{
			bool isFound = ReturnItem (mainList[i], item);
			if (isFound) break;
		}
	}

	protected bool ReturnItem (List<Container> list, GameObject item)
	{
		// First item will be the index if not available by default.  Must be less
		// than the list size in order to work correctly.
		int returnIndex = 10000;
		
		// Search the list for availability
		for (int i = 0; i < list.Count; ++i)
		{
			// Only checked-out entries match, so a second return of the same item does nothing.
			if (!list[i].available)
			{
				if (list[i].item == item)
				{
					returnIndex = i;
					break;
				}
			}
		}
		
		// At least one available item, then proceed
		if (returnIndex < list.Count)
		{
			Container container = list[returnIndex];
			container.available = true;
			container.item.SetActive (false);

			list[returnIndex] = container;
			
			return true;
		}
		
		return false;
	}

	protected void InitObstacleScript (List<Container> containers)
	{
		for (int i = 0; i < containers.Count; ++i)
		{
			Container container = containers[i];
			GameObject go = container.item;
			ObstacleScript os = go.GetComponent<ObstacleScript>();
			os.Init ();
			
			container.item = go;
			containers[i] = container;
		}
	}
	
	/// <summary>
	/// Value type: reading an element from a list gives a copy.
	/// </summary>
	protected struct Container
	{
		public GameObject item;
		public bool available;
	}
	#endregion
}
