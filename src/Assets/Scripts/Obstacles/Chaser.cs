/*
 * A chaser enemy that starts behind the player and moves through four states. In Enter it follows
 * the base class curves. In Circle it takes CirclingEnemy's swinging offset and shows a lane
 * warning. In Strike it flies in a straight line toward the lane picked at activation, and in
 * Leave it flies forward after game over. Update runs the base first, which also advances the
 * circling offset, and then UpdateMovement applies that offset, advances the state timer and
 * switches state when the timer is full. The chaser's lane and height slot in EnemyManager is
 * freed when the strike starts and again when the chaser goes back to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chaser : CirclingEnemy {
	public enum EState {
		Enter,
		Circle,
		Strike,
		Leave
	}
	
	/// <summary>
	/// Activate draws the circling time between these bounds, before it scales the time by speed.
	/// </summary>
	private static float CIRCLE_TIME_MIN = 3f;
	private static float CIRCLE_TIME_MAX = 4f;

	[SerializeField] private float enterDuration;
	[SerializeField] private float strikeDuration;
	[SerializeField] private AnimationCurve leftSideCurve;
	[SerializeField] private AnimationCurve rightSideCurve;
	[SerializeField] private AnimationCurve approachCurve1;
	[SerializeField] private AnimationCurve approachCurve2;
	[SerializeField] private AnimationCurve approachCurve3;
	[SerializeField] private LayerMask endPointLayer;

	private WarningFader m_LaneWarning;

	private float m_CircleDuration;
	private float m_StrikeDuration;

	private EState m_State;
	private EChaserHeight m_Height;
	private ELevelPath m_AttackLane;
	private Vector3 m_AttackTarget;
	private Vector3 m_CurrentPos;
	private Vector3 m_StartPos;
	private Vector3 m_EndPos;

	private float m_MoveTimer;
	private float m_MoveTime;
	
	/// <summary>
	/// Every chaser shares this value so that two chasers in a row do not take the same approach
	/// curve; -1 means no curve has been used yet.
	/// </summary>
	private static int s_LastApproachIndex;
	private static List<int> s_ValidApproachIndexes = new List<int>();

	public EState State {
		get { return m_State; }
	}

	/// <summary>
	/// True when the player is in the lane this chaser attacks; in promo mode it is always false.
	/// </summary>
	public bool ValidTargetHit {
		get {
			if(Tuner.PromoMode)
				return(false);
			return(m_AttackLane == Game.PlayerManager.Player.CurrentPath);
		}
	}

	public ELevelPath AttackLane {
		get { return(m_AttackLane); }
	}

	public float MovePercentage {
		// Fraction of the current state's duration that has passed; it goes from 0 to 1 because
		// UpdateMovement clamps the timer.
		get { return(m_MoveTimer / m_MoveTime);}
	}

	public override void Init() {
		base.Init();

		m_AttackTarget = new Vector3();
		m_StartPos = new Vector3();
		m_EndPos = new Vector3();

		// Clearing the shared index lets the next SetCurves choose from all three approach curves.
		s_LastApproachIndex = -1;
	}

	protected override bool Update() {
		// After game over the base result is ignored so the chaser keeps moving, and the chaser
		// goes to Leave unless it is already leaving or set to destroy itself.
		if(Game.IsGameOver()) {
			base.Update();

			if(!m_AutoDestroy && m_State != EState.Leave)
				SwitchState(EState.Leave);	
		} else {
			if(!base.Update())
				return(false);
		}

		UpdateMovement();

		return(true);
	}

	public override void ReturnObject() {
		base.ReturnObject();

		Game.EnemyManager.FreeChaserPlace(m_ObjectPath, m_Height);
		Game.EnemyManager.RemoveActiveChaser(this);
		Game.PrefabChasers.ReturnChaser(gameObject, level);
	}

	public override void Activate() {
		gameObject.transform.rotation = Quaternion.identity;

		base.Activate();

		m_ShakeStrength = 0.4f;

		SetTargets();

		// The durations are divided by the speed factor, and the timers advance by delta time
		// times that same factor. At speed 2, a drawn 3.5 becomes 1.75 and the circle lasts 0.875
		// real seconds.
		m_CircleDuration = Random.Range(CIRCLE_TIME_MIN, CIRCLE_TIME_MAX);
		m_CircleDuration /= Game.SpeedManager.SpeedPercentage;
		
		m_StrikeDuration = strikeDuration / Game.SpeedManager.SpeedPercentage;

		SwitchState(EState.Enter);
	}

	private void SetTargets() {
		// The attack lane is fixed here at activation. In the lane branch z is never set, so it
		// keeps 0 from Init; with no player the target keeps the chaser's x and y and gets z 10.
		if(Tuner.PromoMode || Game.PlayerManager.Player != null) {
			m_AttackTarget.y = 0f;

			ELevelPath attackPath;

			if(Tuner.PromoMode)
				attackPath = (ELevelPath)Random.Range(0, 3);
			else
				attackPath = Game.PlayerManager.Player.CurrentPath;

			m_AttackLane = attackPath;

			switch(attackPath) {
				case ELevelPath.Middle:
					m_AttackTarget.x = 0f;
					break;
				case ELevelPath.Left:
					m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Left);
					break;
				case ELevelPath.Right:
					m_AttackTarget.x = Game.Level.GetLevelPathX(ELevelPath.Right);
					break;
			}
		} else {
			m_AttackTarget = m_MyTransform.position;
			m_AttackTarget.z = 10f;
		}
	}

	public void SetHeight(EChaserHeight height) {
		m_Height = height;
	}

	/// <summary>
	/// Places the chaser 50 units behind the player and raised by its height slot; for Middle the
	/// chaser starts at the player's position plus (0, 17.5, -50). In promo mode the origin
	/// replaces the player.
	/// </summary>
	protected override void SetStartingPosition() {
		float offsetX = 0f;
		float offsetY = 0f;
		float offsetZ = -50f;

		switch(m_Height) {
			case EChaserHeight.Top:
				offsetY = 22f;
				break;
			case EChaserHeight.Middle:
				offsetY = 17.5f;
				break;
			case EChaserHeight.Bottom:
				offsetY = 13f;
				break;
		}

		if(Tuner.PromoMode)
			m_MyTransform.position = Vector3.zero;
		else {
			Transform charRefTransform = Game.PlayerManager.Player.MyTransform;

			m_MyTransform.position = charRefTransform.position;
		}

		Vector3 offsetPos = new Vector3(offsetX, offsetY, offsetZ);
		m_MyTransform.position += offsetPos;
	}

	protected override void SetCurves() {
		// A chaser in the right lane uses the right-side X curve; every other lane uses the left
		// one.
		if(m_ObjectPath == ELevelPath.Right)
			m_SelectedCurveX = rightSideCurve;
		else
			m_SelectedCurveX = leftSideCurve;

		// Rebuilds the list of approach curves minus the last one used: after curve 2 the list is
		// {1, 3}, and Random.Range(0, 2) picks index 0 or 1.
		s_ValidApproachIndexes.Clear();

		if(s_LastApproachIndex != 1)
			s_ValidApproachIndexes.Add(1);

		if(s_LastApproachIndex != 2)
			s_ValidApproachIndexes.Add(2);

		if(s_LastApproachIndex != 3)
			s_ValidApproachIndexes.Add(3);

		int index = Random.Range(0, s_ValidApproachIndexes.Count);
		int value = s_ValidApproachIndexes[index];
		s_LastApproachIndex = value;

		switch(value) {
			case 1:
				m_SelectedCurveZ = approachCurve1;
				break;
			case 2:
				m_SelectedCurveZ = approachCurve2;
				break;
			case 3:
				m_SelectedCurveZ = approachCurve3;
				break;
		}
	}

	protected override void DestroyWithExplosion() {
		base.DestroyWithExplosion();

		Game.ParticleManager.PlayExplosionShip(gameObject);

		if(m_BombExplode)
			Game.ParticleManager.PlayExplosionBombFragment(gameObject);

		Game.SoundManager.PlayExplosionObstacle(m_SilentExplosion);

		// The warning fades out only while it is still shown.
		if(m_LaneWarning != null && m_LaneWarning.gameObject.activeSelf)
			m_LaneWarning.FadeOut();

		SetRemove();
	}

	protected override void UpdateEvadeScore() {
		if(Tuner.PromoMode)
			return;

		if(Game.PlayerManager.PlayerKilled)
			return;

		// Pays the pass-by score once, when a striking chaser has dropped below y -4 without being
		// destroyed; after that a non-zero m_EvadeScore blocks further awards.
		if(m_EvadeScore == 0 && m_DestroyScore == 0 && !Game.PlayerManager.PlayerKilled && m_State == EState.Strike) {
			if(m_MyTransform.position.y < -4f) {

				int score = EnemyData.GetScorePassBy(m_Type, level);
				m_EvadeScore = score;
				Game.ScoreManager.AddScore(score);
			}
		}
	}

	private void SwitchState(EState state) {
		switch(state) {
			case EState.Enter:
				m_MoveTime = enterDuration;
				Game.SoundManager.PlayChaserEnter();
				break;
			case EState.Circle:
				m_CurrentPos = m_MyTransform.localPosition;
				m_MoveTime = m_CircleDuration;

				float warningDuration = m_CircleDuration;
				// The warning stays up for the whole circle and fades over a third of the strike
				// time, for example 1.5 when the scaled strike duration is 4.5.
				float warningFadeDuration = m_StrikeDuration / 3f;

				m_LaneWarning = Game.LaneWarningManager.ShowLaneWarning(m_AttackLane, warningDuration, warningFadeDuration);

				EnableCircling(m_MoveTime);
				break;
			case EState.Strike:
				m_StartPos = m_MyTransform.position;
				m_MoveTime = m_StrikeDuration;

				// The end point must be computed from the start position recorded just above; the
				// lane and height slot is released here, before the chaser is removed.
				SetStrikeEndPos();

				Game.EnemyManager.FreeChaserPlace(m_ObjectPath, m_Height);
				break;
			case EState.Leave:
				m_CurrentPos = m_MyTransform.position;
				if(m_LaneWarning != null)
					m_LaneWarning.gameObject.SetActive(false);
				break;
		}

		// Each state starts with an empty timer.
		m_MoveTimer = 0f;
		m_State = state;
	}
	
	protected override void UpdateCurves() {
		 // The base curve motion runs only while entering; UpdateMovement positions the chaser in
		 // every other state.
		 switch(m_State) {
			case EState.Enter:
				base.UpdateCurves();
				break;
		}
	}

	private void UpdateMovement() {
		float curSpeed = Game.SpeedManager.SpeedPercentage;

		m_MoveTimer += Time.deltaTime * curSpeed;

		// Clamping lets the equality test below match exactly when the state's time is used up.
		if(m_MoveTimer > m_MoveTime)
			m_MoveTimer = m_MoveTime;

		switch(m_State) {
			case EState.Circle:
				AddCircling();
				break;
			case EState.Strike:
				m_CurrentPos = Vector3.Lerp(m_StartPos, m_EndPos, m_MoveTimer / m_MoveTime);
				m_MyTransform.position = m_CurrentPos;
				break;
			case EState.Leave:
				// Leave has no timed end: the chaser moves forward at 20 units per second times
				// the speed factor, and no state switch follows it here.
				m_CurrentPos += Vector3.forward * Time.deltaTime * curSpeed * 20f;
				m_MyTransform.position = m_CurrentPos;
				break;
		}

		if(m_MoveTimer == m_MoveTime) {
			switch(m_State) {
				case EState.Enter:
					SwitchState(EState.Circle);
					break;
				case EState.Circle:
					// The strike waits until CirclingEnemy clears m_CirclingActive, which can
					// happen after the circle time has run out.
					if(!m_CirclingActive)
						SwitchState(EState.Strike);
					break;
				case EState.Strike:
					SetRemove();
					break;
			}
		}
	}

	private void SetStrikeEndPos() {
		Vector3 origin = m_MyTransform.position;
		Vector3 direction = (m_AttackTarget - m_MyTransform.position).normalized;
		
		// The end point is the first hit returned by a 2000-unit ray from the chaser toward the
		// attack target on the end-point layers; if nothing is hit, m_EndPos keeps its earlier
		// value.
		RaycastHit[] hitList = Physics.RaycastAll(origin, direction, 2000f, endPointLayer);

		if(hitList != null && hitList.Length > 0)
			m_EndPos = hitList[0].point;
	}

	public override bool CanBeTargeted() {
		if(base.CanBeTargeted()) {
			// While entering, the chaser can be targeted only when its x is within 3 units outside
			// the left and right lane positions.
			if(m_State == EState.Enter) {
				if(m_MyTransform.position.x < Game.Level.GetLevelPathX(ELevelPath.Left) - 3f || m_MyTransform.position.x > Game.Level.GetLevelPathX(ELevelPath.Right) + 3f)
					return(false);
				else
					return(true);
			} else
				return(true);
		} else
			return(false);
		
	}
}
