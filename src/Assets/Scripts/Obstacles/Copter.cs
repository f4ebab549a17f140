/*
 * A helicopter obstacle that moves by evaluating an X, a descent Y and an approach Z curve at a
 * time advanced by the game speed. It leaves the active list once it is 50 units behind and is
 * removed at 250 behind. The lane decides the X curve, and the middle lane picks one of two sides
 * at random. The passing sound starts on activation, and its index is kept so an explosion can
 * stop it.
 */
using UnityEngine;

public class Copter : ObstacleScript {
	[SerializeField] private AnimationCurve leftSideCurve1;
	[SerializeField] private AnimationCurve leftSideCurve2;
	[SerializeField] private AnimationCurve rightSideCurve1;
	[SerializeField] private AnimationCurve rightSideCurve2;
	[SerializeField] private AnimationCurve descendCurve;
	[SerializeField] private AnimationCurve approachCurve;
	private int m_SoundIndex;

	public int SoundIndex {
		get { return m_SoundIndex; }
	}

	protected override bool Update() {
		if(!base.Update())
			return(false);

		if(m_MyTransform.position.z <= -250f)
			SetRemove();
		else if(m_MyTransform.position.z <= -50f && m_InsideActiveList) {
			Game.EnemyManager.RemoveActiveCopter(this);
			m_InsideActiveList = false;
		}

		return(true);
	}

	public override void ReturnObject() {
		base.ReturnObject();

		Game.EnemyManager.RemoveActiveCopter(this);
		Game.PrefabCopters.ReturnCopter(gameObject, level);
	}

	public override void Activate() {
		base.Activate();

		m_ShakeStrength = 0.8f;

		float curSpeed = Game.SpeedManager.SpeedPercentage;

		m_SoundIndex = Game.SoundManager.PlayCopterPassing(curSpeed);
	}

	protected override void UpdateCurves(bool advance) {
		// Without advance the base handles the update; otherwise each curve that is set overwrites
		// its own axis of the local position, and an axis with no curve keeps its value.
		if(!advance) {
			base.UpdateCurves(advance);
			return;
		}

		float curSpeed = Game.SpeedManager.SpeedPercentage;

		m_CurveTime += Time.deltaTime * curSpeed;

		Vector3 position = m_MyTransform.localPosition;

		if(m_SelectedCurveX != null)
			position.x = m_SelectedCurveX.Evaluate(m_CurveTime);
		if(m_SelectedCurveY != null)
			position.y = m_SelectedCurveY.Evaluate(m_CurveTime);
		if(m_SelectedCurveZ != null)
			position.z = m_SelectedCurveZ.Evaluate(m_CurveTime);

		m_MyTransform.localPosition = position;
	}

	protected override void DestroyWithExplosion() {
		base.DestroyWithExplosion();

		Game.SoundManager.StopCopterPassing(m_SoundIndex);

		Game.ParticleManager.PlayExplosionShip(gameObject);

		if(m_BombExplode)
			Game.ParticleManager.PlayExplosionBombFragment(gameObject);

		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		SetRemove();
	}

	protected override void SetStartingPosition() {
		float offsetX = 0f;
		float offsetY = 0f;
			
		// Both offsets are zero, so the position stays as it was.
		Vector3 offsetPos = new Vector3(offsetX, offsetY, 0f);
		m_MyTransform.position += offsetPos;
	}

	protected override void SetCurves() {
		m_SelectedCurveX = null;

		switch(m_ObjectPath) {
			case ELevelPath.Middle:
				// Random.Range(1, 3) returns 1 or 2, so each side is equally likely.
				if(Random.Range(1, 3) == 1)
					m_SelectedCurveX = leftSideCurve1;
				else
					m_SelectedCurveX = rightSideCurve1;

				break;
			case ELevelPath.Left:
				m_SelectedCurveX = leftSideCurve2;
				break;
			case ELevelPath.Right:
				m_SelectedCurveX = rightSideCurve2;
				break;
		}

		m_SelectedCurveY = descendCurve;
		m_SelectedCurveZ = approachCurve;
	}
}
