using UnityEngine;

/// <summary>
/// Player bullet that either homes on a target or flies straight from the weapon.
/// </summary>
public class PlayerBullet : BulletScript
{
	//editor
	[SerializeField]private EBulletType type;
	
	//references
	private GameObject m_TargetObject; //bullet will home into object
	private ObstacleScript m_TargetScript;
	
	//variables
	private Vector3 m_RotationGoal;
	private bool m_Homing = false; //the weapon is currently homing into target object
	
	//properties
	public GameObject TargetObject
	{
		get{return m_TargetObject;}
	}

	public bool Homing
	{
		get{return m_Homing;}
	}
	
	
	private void Update()
	{
		// Homing stops for good when the player dies or the target is destroyed or deactivated.
		// Only the next targeted Fire turns it back on.
		if(m_Homing)
		{
			if(Game.PlayerManager.PlayerKilled)
			{
				m_Homing = false;
			}
			
			if(m_TargetObject == null)//the object just got destroyed
			{
				m_Homing = false;
			}
			else if(m_TargetObject != null && !m_TargetObject.activeSelf)//the object still hasnt been returned to a cache
			{
				m_Homing = false;
			}
		}
		
		if(m_Homing)
		{
			//where is the target now, always home in
			m_RotationGoal = m_TargetObject.transform.position - m_MyTransform.position;
			m_MyTransform.rotation = Quaternion.LookRotation(m_RotationGoal);
			SetVelocity();
		}
	}
	
	//remove the target object, no more homing
	public void RemoveTarget(GameObject target)
	{
		if(m_Homing && m_TargetObject != null && m_TargetObject == target)
		{
			m_Homing = false;
		}
	}
	
	//target did not collect, goals accuracy fail
	public void CheckTargetHit(GameObject collisionObject)
	{
		if(m_Homing && m_TargetObject != null)
		{
			if(m_TargetObject != collisionObject)
			{
				// A homing bullet that struck something else withdraws the damage its target was
				// expecting.
				m_TargetScript.RemovePredictedHit(m_BulletDamage);
			}
		}
	}
	
	public void Fire(Transform weapon, GameObject targetObject, ObstacleScript targetScript, Vector3 bulletOffset, float speed)
	{
		m_TargetObject = targetObject;
		m_TargetScript = targetScript;
		m_BulletSpeed = speed;
		
		//reset pos and rot
		m_MyTransform.position = weapon.position;
		//apply the bullet offset
		m_MyTransform.position += weapon.TransformDirection(Vector3.up) * bulletOffset.y;
		m_MyTransform.position += weapon.TransformDirection(Vector3.forward) * bulletOffset.z;
		m_MyTransform.rotation = weapon.rotation;		
		SetVelocity();
		
		if(type == EBulletType.Plasma)
		{
			Game.SoundManager.PlayPlayerShootPlasma();
		}
		
		else if(type == EBulletType.TopDrone)
		{
			Game.SoundManager.PlayTopDroneShoot();
		}
		
		m_Homing = true;
	}
	

	public void Fire(Transform weapon, Vector3 bulletOffset, float speed)
	{
		m_BulletSpeed = speed;
		
		//bullet fired mindlessly, reset pos and rot
		m_MyTransform.position = weapon.position;
		//apply the bullet offset
		m_MyTransform.position += weapon.TransformDirection(Vector3.up) * bulletOffset.y;
		m_MyTransform.position += weapon.TransformDirection(Vector3.forward) * bulletOffset.z;
		m_MyTransform.rotation = weapon.rotation;		
		SetVelocity();
		
		if(type == EBulletType.Plasma)
		{
			Game.SoundManager.PlayPlayerShootPlasma();
		}
		else if(type == EBulletType.TopDrone)
		{
			Game.SoundManager.PlayTopDroneShoot();
		}

		// Old target fields may remain, but with homing off nothing reads them.
		m_Homing = false;
	}
}
