/*
 * A copter that carries a pickup bubble forward along fixed curves, with one of two X curves drawn
 * at random, and is removed once its z reaches 1380. Shooting it down frees the pickup; if it is
 * removed without being shot down, the pickup is returned together with it.
 */
using UnityEngine;

public class CopterThief : ObstacleScript {
	[SerializeField] private AnimationCurve curveX_1;
	[SerializeField] private AnimationCurve curveX_2;
	[SerializeField] private AnimationCurve curveY;
	[SerializeField] private AnimationCurve curveZ;

	private Pickup m_Pickup;
	
	private bool m_HasBubble;

	private bool m_AppearSound;

	public Pickup Pickup {
		get { return(m_Pickup); }
		set { m_Pickup = value; }
	}

	protected override bool Update() {
		if(!base.Update())
			return(false);
	
		if(m_MyTransform.position.z >= 1380f)
			SetRemove();

		// The appear sound plays once, on the first frame the thief reaches z -70.
		if(m_AppearSound) {
			if(m_MyTransform.position.z >= -70f) {
				Game.SoundManager.PlayConsumableAppear();
				m_AppearSound = false;
			}
		}

		return(true);
	}

	public override void ReturnObject() {
		base.ReturnObject();

		if(m_HasBubble)
			m_Pickup.ReturnObject();

		Game.PickupManager.RemoveActiveThief(this);
		Game.PrefabPickups.ReturnCopterThief(gameObject);
	}

	public override void Activate() {
		base.Activate();

		m_ShakeStrength = 0.8f;

		m_HasBubble = true;
		m_AppearSound = true;
	}

	protected override void SetHealth() {
		// Health comes from the Copter entry of the enemy data at this level.
		m_Health = EnemyData.GetHealth(EObstacleType.Copter, level);	
		m_PredictedHealth = m_Health;
	}

	protected override void DestroyWithExplosion() {
		base.DestroyWithExplosion();

		Game.ParticleManager.PlayExplosionShip(gameObject);

		if(m_BombExplode)
			Game.ParticleManager.PlayExplosionBombFragment(gameObject);

		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		// Clearing m_HasBubble first keeps ReturnObject from returning the pickup that was just
		// freed.
		if(m_HasBubble) {
			m_HasBubble = false;
			m_Pickup.SetFree();
		}

		SetRemove();
	}

	protected override void SetCurves() {
		int index = Random.Range(1, 3);

		switch(index) {
			case 1:
				m_SelectedCurveX = curveX_1;
				break;
			case 2:
				m_SelectedCurveX = curveX_2;
				break;
		}

		m_SelectedCurveY = curveY;
		m_SelectedCurveZ = curveZ;
	}
}
