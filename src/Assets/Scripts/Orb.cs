/*
 * An orb pickup that switches its shine effects and star visibility with the player's multiplier
 * and awards its value times that multiplier when collected. Update runs the base movement first,
 * then the shine check, and removes the orb once z reaches -20. While the orb is not magnetized,
 * UpdateCurves slides its x toward its level path's x; in the tutorial it instead pushes the orb
 * forward along z.
 */
using UnityEngine;

public class Orb : LineObstacle
{
	//editor
	[SerializeField]private EOrbColor orbColor;
	[SerializeField]private GameObject multiplierStar;
	
	//variables
	private ParticleSystem m_NormalShine = null;
	private ParticleSystem m_MultiplierShine = null;
	private bool m_Multiplier;
	
	//methods
	public override void Init()
	{
		base.Init();

		// Init must run before Activate, since Activate plays and stops these systems.
		m_NormalShine = ObjectUtils.GetChildObject(gameObject, "NormalShine").GetComponent<ParticleSystem>();
		m_MultiplierShine = ObjectUtils.GetChildObject(gameObject, "MultiplierShine").GetComponent<ParticleSystem>();
	}
	
	protected override bool Update ()
	{
		if(!base.Update())
		{
			return false;
		}
		
		UpdateShine();
		
		if(m_MyTransform.position.z <= -20f)
		{
			SetRemove();
		}
		
		return true;
	}
	
	private void UpdateShine()
	{
		PlayerScript player = Game.PlayerManager.Player;
		
		if(m_Multiplier)
		{
			// m_Multiplier records which effect is showing, so Play and Stop are called only when
			// the state changes, not every frame.
			if(player == null || (player != null && player.MultiplierPercent == 0))
			{
				m_Multiplier = false;
				m_MultiplierShine.Stop();
				m_NormalShine.Play();
				LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_HIDDEN);
			}
		}
		else
		{
			if(player != null && player.MultiplierPercent > 0)
			{
				m_Multiplier = true;
				m_NormalShine.Stop();
				m_MultiplierShine.Play();
				LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_DEFAULT);
			}	
		}
	}
	
	//award the value of the orb
	public override void Collect()
	{
		float targetValue = DifficultyData.GetOrbValue(orbColor);
		// For example, an orb value of 10 with MultiplierPercent 0.5 awards 15.
		float multiplier = 1 + Game.PlayerManager.Player.MultiplierPercent;
		targetValue = targetValue * multiplier;
		
		Game.PlayerManager.OrbsCollected(targetValue);
		Game.SoundManager.PlayCollectOrb();
		ReturnObject();	
	}
	
	public override void ReturnObject()
	{
		base.ReturnObject();		
		Game.OrbManager.RemoveActiveOrb(this);		
		Game.PrefabPickups.ReturnOrb(orbColor, gameObject);
	}	
	
	public override void Activate()
	{
		base.Activate();
		// Resets to the normal shine, then UpdateShine switches straight to the multiplier look if
		// one is active.
		m_Multiplier = false;
		LayerUtils.SetLayerRecursively(multiplierStar, LayerUtils.LAYER_NAME_HIDDEN);
		m_NormalShine.Play();
		m_MultiplierShine.Stop();
		UpdateShine();
	}
	
	protected override void UpdateCurves(bool advance)
	{
		//move time position
		base.UpdateCurves(advance);
		
		//update x since have to move towards the player
		if(!m_Magnetized)
		{
			if(Game.Tutorial.Active)
			{
				// Applied on every update while the orb is not magnetized in the tutorial.
				m_MyTransform.position += Vector3.forward * Tuner.TutorialOrbMarginZ;//position the orbs in a way so they dont immediately colide with player
			}
			else
			{
				float moveSpeed = Game.SpeedManager.SpeedPercentage;
				moveSpeed = moveSpeed * MAGNETIZED_RECOVERY_MULTIPLIER;
				// The step is clamped so x never passes the target; for example, x 0, target 2 and
				// a step of 0.5 give 0.5.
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
}
