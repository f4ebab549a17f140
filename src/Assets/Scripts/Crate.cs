using UnityEngine;

/// <summary>
/// Moves along approachCurve in z, eases its x onto its lane, and is returned past z -60.
/// </summary>
public class Crate : ObstacleScript
{
	//editor
	[SerializeField]private ECrateType crateType;
	[SerializeField]private AnimationCurve approachCurve; //z movement curve
	
	//references
	private CrateContent m_Content;//value the crate contains
	
	//variables
	private int m_NextValue; //the next id to be used for content array
	
	//properties
	public CrateContent Content
	{
		get{return m_Content;}
		set{m_Content = value;}
	}
	
	//METHODS
	public override void Init ()
	{
		base.Init ();

		//animation always wrapping
		if((bool)GetComponent<Animation>())
		{
			GetComponent<Animation>().wrapMode = WrapMode.Loop;
		}
	}
	
	public override void Activate ()
	{
		base.Activate ();

		//animation always wrapping
		if((bool)GetComponent<Animation>())
		{
			GetComponent<Animation>().Play();
		}
	}
	
	protected override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}
		
		//crate return margin
		if(m_MyTransform.position.z <= -60)
		{
			SetRemove();
		}
		
		return true;
	}
	
	//award the value of the crate
	public override void Collect()
	{
		EFloaterType floaterType = EFloaterType.CrateOrb;
		
		//give the rewards
		ECrateType targetType = m_Content.type;
		// Content must be set before collection. Only Orb and Cube pay out; any other type awards
		// nothing but still shows a CrateOrb floater.
		int targetValue = m_Content.value;
		switch(targetType)
		{
		case ECrateType.Orb:
			Game.PlayerManager.IncreaseOrbs(targetValue);
			// Crate orbs also count toward missions; cubes do not.
			Game.MissionManager.OrbCollected(targetValue, true);
			floaterType = EFloaterType.CrateOrb;
			break;
			
		case ECrateType.Cube:
			Game.PlayerManager.IncreaseCubes(targetValue);
			floaterType = EFloaterType.CrateCube;
			break;
		}
		
		//floater and sound
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ActivateFloater(floaterType, targetValue, gameObject);
		MonoBehaviourSingletonPersistent<FloaterCache>.Instance.ShowActive();
		
		//SFX
		Game.SoundManager.PlayCrateValue(targetType);
		Game.SoundManager.PlayCollectCrate();
		
		ReturnObject();	
	}
	
	public override void ReturnObject()
	{
		base.ReturnObject();
		
		Game.EnemyManager.RemoveActiveCrate(this);
		Game.PrefabPickups.ReturnCrate(gameObject, crateType);
	}
	
	//set the curves to the relevant mains ones based on the type of object
	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = approachCurve;
	}
	
	protected override void UpdateCurves(bool advance)
	{
		//move time position
		base.UpdateCurves(advance);
		
		// While magnetized, x is left to the magnet. Otherwise x moves toward the lane by
		// deltaTime * speed * MAGNETIZED_RECOVERY_MULTIPLIER and is clamped so it never
		// overshoots.
		if(!m_Magnetized)
		{
			//update x since have to move towards the player x path position
			float moveSpeed = Game.SpeedManager.SpeedPercentage;
			
			moveSpeed = moveSpeed * MAGNETIZED_RECOVERY_MULTIPLIER;
			float movement = Time.deltaTime * moveSpeed;
			
			float levelX = Game.Level.GetLevelPathX(m_ObjectPath);			
			Vector3 pos = m_MyTransform.localPosition;
			
			if(pos.x < levelX)
			{
				pos.x += movement;
				if(pos.x > levelX)
				{
					pos.x = levelX;
				}
			}
			else if(pos.x > levelX)
			{
				pos.x -= movement;
				if(pos.x < levelX)
				{
					pos.x = levelX;
				}
			}
			m_MyTransform.localPosition = pos;
		}
	}
}
