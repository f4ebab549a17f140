using UnityEngine;

/// <summary>
/// Stays attached to its parent and cannot be damaged until SetFree; once free it follows curveZ.
/// </summary>
public class Pickup : ObstacleScript
{
	//editor
	[SerializeField]private EConsumableType consumableType;
	[SerializeField]private AnimationCurve curveZ;
	[SerializeField]private Vector3 thiefChildPos; //the position the pickup targets when thief uses the reward, taking into account parent scale
	[SerializeField]private GameObject cage;
	[SerializeField]private Vector3 cageScale;
	
	//variables
	private Vector3 m_StartPos;
	private bool m_FreeBubble;
	private bool m_DestroyAfterFree;
	
	//properties
	public EConsumableType ConsumableType
	{
		get{return consumableType;}
	}
	
	public Vector3 ThiefChildPos
	{
		get{return thiefChildPos;}
	} 
	
	public bool FreeBubble
	{
		get{return m_FreeBubble;}
	}
	
	public bool DestroyAfterFree
	{
		set{m_DestroyAfterFree = value;}
	}
	
	public override void Init()
	{
		base.Init();
		
		if((bool)m_Animation)
		{
			m_Animation.wrapMode = WrapMode.Loop;
		}
	}
	
	protected override bool Update()
	{
		if(!base.Update())
		{
			return false;
		}		
		
		//destroy bubble after being out of parent boundaries
		if(m_DestroyAfterFree && m_FreeBubble)
		{
			// The flag is cleared before AddDamage, so a freed bubble is collected only once.
			m_DestroyAfterFree = false;
			AddDamage(1f, false);
		}
		
		if(m_FreeBubble)
		{
			// A free bubble is returned beyond z 1480 or below z -60.
			if(m_MyTransform.position.z >= 1480)
			{
				SetRemove();
			}
			else if(m_MyTransform.position.z <= -60)//pickup return margin
			{
				SetRemove();
			}
		}
		
		return true;
	}
	
	protected override void UpdateCurves (bool advance)
	{
		if(!m_FreeBubble)
		{
			return;
		}
		
		if(advance)
		{			
			//speed up the movements
			float speedPercentage = 1;
			// Level-reward pickups move at fixed speed regardless of game speed.
			if(m_Type != EObstacleType.LevelReward)
			{
				speedPercentage = Game.SpeedManager.SpeedPercentage;
			}			

			m_CurveTimeZ += Time.deltaTime * speedPercentage;				
		}
		
		// Curve values are offsets from the position stored when freed.
		Vector3 currentPos = m_StartPos;	
		
		if(m_SelectedCurveZ != null)
		{
			currentPos.z += m_SelectedCurveZ.Evaluate(m_CurveTimeZ);
		}
		
		m_MyTransform.localPosition = currentPos;
	}
	
	public override void Activate ()
	{
		base.Activate ();
		m_FreeBubble = false;
		m_DestroyAfterFree = false;
		cage.layer = LayerUtils.LAYER_ID_PICKUP;
		
		cage.gameObject.transform.localScale = cageScale;
	}

	//set the curves to the relevant mains ones based on the type of object
	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = curveZ;
	}

	/// <summary>
	/// Intentionally empty so the base does not overwrite m_StartPos, which SetFree records.
	/// </summary>
	protected override void SetStartingPosition ()
	{
		//for pickups dont need to store their position, new pickups have new targets
	}

	public override bool AddDamage (float damage, bool giveReward)
	{
		if(!m_FreeBubble)
		{
			return false;
		}
		
		// Any hit on a free bubble collects it; the damage and giveReward arguments are not used.
		Game.HudConsumableAdder.CollectConsumable(consumableType, m_MyTransform.position);
		
		Game.PlayerManager.Player.RemoveTarget(gameObject);
		ReturnObject();
		return true;
	}
	
	public override void ReturnObject()
	{
		base.ReturnObject();
		
		Game.PickupManager.RemoveActivePickup(this);
		Game.PrefabPickups.ReturnPickup(gameObject, consumableType);
	}
	
	public void SetFree()
	{
		//parent for the curve effect
		if(m_MyTransform.parent != null)
		{
			m_MyTransform.parent = null;
			
			//remember the position to be able to return to it later, when parent gets set back
			m_StartPos = m_MyTransform.localPosition;
		}
		
		m_FreeBubble = true;
	}
}
