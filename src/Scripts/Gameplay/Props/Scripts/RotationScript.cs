/*
 * Spins the object around its local z axis at speed degrees per second, independent of frame rate,
 * in the direction set by InverseRotation; it does not turn while Game.Paused is true.
 */
using UnityEngine;

public class RotationScript : MonoBehaviour
{
	[SerializeField] private float speed;
	private Transform m_MyTransfom;
	
	private bool m_InverseRotation;
	
	public bool InverseRotation
	{
		get{ return m_InverseRotation; }
		set{ m_InverseRotation = value; }
	}
	
	
	// Use this for initialization
	void Start () 
	{
		// Cached once so every Update reuses the same transform.
		m_MyTransfom = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( !CanUpdate() )
			return;
		
		if( m_InverseRotation )
		{
			m_MyTransfom.Rotate( Vector3.forward, -Time.deltaTime * speed, Space.Self ); // z-axis rotation
		}
		else
		{
			m_MyTransfom.Rotate( Vector3.forward, Time.deltaTime * speed, Space.Self ); // z-axis rotation
		}
	}
	
	/// <summary>
	/// Picks either rotation direction with equal odds.
	/// </summary>
	public void SetRotationDir()
	{
		int rand = Random.Range( 1, 3 ); // rand = 50/50 1 or 2
		if( rand == 1 )
			m_InverseRotation = false;
		else
			m_InverseRotation = true;
	}
	
	private bool CanUpdate()
	{
		if( Game.Paused )
			return false;
		
		return true;
	}
}
