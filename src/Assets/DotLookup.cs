/*
 * Pre-instantiates fixed pools of 15 full and 15 empty dot objects and hands them out, treating
 * any dot on the hidden layer as free. Init must run before the getters, callers claim a dot by
 * moving it off the hidden layer, and HideAll frees every dot at once.
 */
using UnityEngine;

public class DotLookup : MonoBehaviour 
{
	// Constants
	private const int DOT_COUNT = 15;
	
	// Public references
	[SerializeField] private GameObject fullPrefab;
	[SerializeField] private GameObject emptyPrefab;
	
	// Privates
	private GameObject[] dotFull;
	private GameObject[] dotEmpty;
	
	// Use this for initialization
	public void Init () 
	{
		dotFull = new GameObject[DOT_COUNT];
		dotEmpty = new GameObject[DOT_COUNT];
		
		for (int i = 0; i < DOT_COUNT; i++)
		{
			GameObject obj1 = GameObject.Instantiate(fullPrefab) as GameObject;
			LoadingScreen.AddSceneItem(obj1);
			obj1.name = "DotFull_" + i;
			
			GameObject obj2 = GameObject.Instantiate(emptyPrefab) as GameObject;
			LoadingScreen.AddSceneItem(obj2);
			obj2.name = "DotEmpty_" + i;

			dotFull[i] = obj1;
			dotEmpty[i] = obj2;
		}
		
		// Init relies on these prefabs, so after they are cleared it can run only once.
		fullPrefab = null;
		emptyPrefab = null;
	}
	
	public GameObject GetDotFull()
	{
		// Got to return the first hidden one in the list
		for (int i = 0; i < dotFull.Length; i++)
		{
			if (dotFull[i].layer == LayerUtils.LAYER_ID_HIDDEN)
			{
				return dotFull[i];
			}
		}
		// When every dot is visible, the first one is handed out again and gets shared.
		return dotFull[0];
	}
	
	public GameObject GetDotEmpty()
	{
		// Got to return the first hidden one in the list
		for (int i = 0; i < dotEmpty.Length; i++)
		{
			if (dotEmpty[i].layer == LayerUtils.LAYER_ID_HIDDEN)
			{
				return dotEmpty[i];
			}
		}
		return dotEmpty[0];
	}
	
	public void HideAll()
	{
		// The null checks let HideAll run before Init.
		if (dotFull != null)
		{
			for (int i = 0; i < dotFull.Length; i++)
			{
				LayerUtils.SetLayerRecursively(dotFull[i], LayerUtils.LAYER_NAME_HIDDEN);
			}
		}	
		
		if (dotEmpty != null)
		{
			for (int i = 0; i < dotEmpty.Length; i++)
			{
				LayerUtils.SetLayerRecursively(dotEmpty[i], LayerUtils.LAYER_NAME_HIDDEN);
			}
		}
	}
}
