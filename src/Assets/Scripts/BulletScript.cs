using UnityEngine;

/// <summary>
/// Base for pooled bullets. Init caches the collision size and leaves the bullet inactive until it
/// is fired.
/// </summary>
public class BulletScript : MonoBehaviour
{
	//any non inherited script that requires access
	protected Transform m_MyTransform;
	protected float m_BulletSpeed;
	protected float m_BulletDamage;
	private Vector3 m_CollisionSize;
		
	//references
	private GameObject m_ParentObject; //weapon/enemy that created the bullet
	private WeaponScript m_ParentWeapon;
	
	//properties
	public Vector3 CollisionSize
	{
		get{return m_CollisionSize;}
	}

	public Transform MyTransform
	{
		get{return  m_MyTransform;}
	}
	
	public GameObject ParentObject
	{
		get{return m_ParentObject;}
		set{m_ParentObject = value;}
	}

	public WeaponScript ParentWeapon
	{
		get{return m_ParentWeapon;}
	}
	
	public float Damage
	{
		get{return m_BulletDamage;}
	}
	
	//methods
	public void Init(float damage, WeaponScript weapon)
	{
		m_MyTransform = gameObject.transform;

		//get the collision size as local scale could have changed wit weapon tuner
		m_CollisionSize = Vector3.zero;
		// Collision size is the box size times local scale on each axis. Example: size (1,1,2) at
		// scale (0.5,0.5,1) gives (0.5,0.5,2). Without a BoxCollider it stays zero.
		BoxCollider bc = gameObject.GetComponent<BoxCollider>();
		if(bc != null)
		{
			m_CollisionSize = bc.size;
			Vector3 scale = gameObject.transform.localScale;
			m_CollisionSize.x *= scale.x;
			m_CollisionSize.y *= scale.y;
			m_CollisionSize.z *= scale.z;
		}
		
		m_BulletDamage = damage;
		m_ParentWeapon = weapon;
		
		gameObject.SetActive(false);
	}	
	
	public void SetVelocity()
	{
		//bullet does not rotate so straight forward applies force to bullet
		m_MyTransform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		m_MyTransform.GetComponent<Rigidbody>().velocity = m_MyTransform.forward * m_BulletSpeed;
	}
	
	public void FreezeBullet()
	{
		m_MyTransform.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
		m_MyTransform.GetComponent<Rigidbody>().velocity = Vector3.zero;
	}
}
