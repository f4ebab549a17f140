/*
 * Static helpers for reparenting objects and finding descendants by name, inactive ones included.
 * GetChildObjects returns one shared list that the next call clears and refills, so copy it if the
 * results must be kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectUtils : MonoBehaviour
{
	private static List<GameObject> m_ChildObjects = new List<GameObject>();
	
	/// <summary>
	/// Captures world position, world rotation and local scale, reparents the child, then writes
	/// them back as local values. A child at world (1,2,0) therefore ends at local (1,2,0) under
	/// the parent. A null child is ignored.
	/// </summary>
	public static void AttachObject( GameObject parent, GameObject child )
	{
		if( child != null )
		{
			Vector3 pos = child.transform.position;
			Vector3 scale = child.transform.localScale;
			Quaternion quat = child.transform.rotation;
			
			child.transform.parent = parent.transform;
			
			child.transform.localPosition = pos;
			child.transform.localRotation = quat;
			child.transform.localScale = scale;
		}
	}
	
	public static GameObject GetChildObject( GameObject parent, string childName )
	{
		// The search covers parent itself and its inactive descendants; the first name match in
		// traversal order is returned, or null if there is none.
		Transform[] allChilds = parent.GetComponentsInChildren<Transform>( true );
		foreach( Transform tr in allChilds )
		{
			if( tr.gameObject.name == childName )
			{
				return tr.gameObject;
			}
		}
		return null;
	}
	
	public static List<GameObject> GetChildObjects( GameObject parent, string childName )
	{
		m_ChildObjects.Clear();
		
		Transform[] allChilds = parent.GetComponentsInChildren<Transform>( true );
		foreach( Transform tr in allChilds )
		{
			if( tr.gameObject.name == childName )
			{
				m_ChildObjects.Add( tr.gameObject );
			}
		}
		return m_ChildObjects;
	}
}
