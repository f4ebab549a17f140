using UnityEngine;

/// <summary>
/// End-of-level orb reward that grows in at camera depth, then flies to the player once magnetized.
/// </summary>
public class LevelEndReward : ObstacleScript
{
	private const float SCALE_TIME = 1f;
	private const float REWARD_DEFAULT = 500f;
	private const float REWARD_MULTIPLIER = .25f;

	[SerializeField] private int valuePerOrb;
	[SerializeField]private float collectRate; //how fast will the orbs spawn to collect
	[SerializeField] protected AnimationCurve approachCurve; //z movement curve

	//variables
	private Vector3 m_ScaleStart;
	private Vector3 m_ScaleGoal;
	private float m_ScaleTimer;
	private float m_CollectedOrbs; //how many orbs was collected
	private bool m_Active; //if is currently spawning and moving toward player
	
	//properties
   	public bool Active
	{
		get{return m_Active;}
	}
	
	public float CollectedOrbs
	{
		get{return m_CollectedOrbs;}
	}	
	
	//methods
	public override void Init()
	{
		base.Init();

		m_ScaleStart = Vector3.zero;
		m_ScaleGoal = Vector3.one;
		m_Active = false;
		Hide();
	}
	
	protected override bool Update()
	{
		if(m_Active)
		{
			if(!CanUpdate())
			{
				return false;
			}
			
			// Scaling runs for exactly one second before movement starts. The equality holds
			// because UpdateScale clamps the timer to SCALE_TIME.
			if(m_ScaleTimer == SCALE_TIME)
			{
				//after scale time has past, move towards the player
				base.Update();
			}
			else
			{
				//secaling the reward up so is more visible
				UpdateScale(true);
			}
			
			return true;
		}
		
		return false;
	}
	
	public override void Activate()
	{
		// Placed at the origin, then pushed to the camera's z.
		m_MyTransform.position = Vector3.zero;
		
		//set the z depending on the level, where it would have been for the boss battle
		m_MyTransform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
		
		//move reward into visible area
		SetPathAndDepth(ELevelPath.Middle, ELevelDepth.MiddleLayer);

		base.Activate();
		SetMagnetized(Game.PlayerManager.Player.gameObject);	
		m_ScaleTimer = 0;
		// Passing false applies zero scale without advancing the timer.
		UpdateScale(false);
		m_Active = true;
	}
		
	public override void Collect()
	{
		// The reward is 125 orbs per level, e.g. level 3 gives 0.25 * 500 * 3 = 375.
		m_CollectedOrbs = REWARD_MULTIPLIER * REWARD_DEFAULT * Game.Level.CurrentLevel;
		
		//round to the nearest whole orb
		m_CollectedOrbs = (float) System.Math.Round(m_CollectedOrbs);
		
		Game.HudLevelReward.Activate(m_CollectedOrbs);
		Game.SoundManager.PlayLevelEndReward();
		Hide();
		m_Active = false;
	}
	
	//set the curves to the relevant mains ones based on the type of object
	protected override void SetCurves()
	{
		m_SelectedCurveX = null;
		m_SelectedCurveY = null;
		m_SelectedCurveZ = approachCurve;
	}
	
	public void Hide()
	{
		//out of visible area
		m_MyTransform.position = Vector3.zero;
		// Hiding parks it 1000 units to the right; Update does nothing while it is inactive.
		m_MyTransform.position += Vector3.right * 1000; 
		m_Active = false;
	}

	private void UpdateScale(bool advance)
	{
		if(advance)
		{
			m_ScaleTimer += Time.deltaTime;
			if(m_ScaleTimer > SCALE_TIME)
			{
				m_ScaleTimer = SCALE_TIME;
			}
		}
		
		m_MyTransform.localScale = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, m_ScaleTimer / SCALE_TIME);
	}
}
