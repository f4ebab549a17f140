/*
 * Gives an enemy a side-to-side looping offset around the local position it holds when
 * EnableCircling is called. UpdateCircling runs after the base update each frame and builds the
 * offset one leg at a time, and the subclass applies it with AddCircling. SetNextDistance and
 * SetSlerpHeight set up each new leg. Legs get shorter as the total time runs, and once that time
 * is spent circling stops at the end of a leg on the side chosen for the lane.
 */
using UnityEngine;

public class CirclingEnemy : ObstacleScript {
	private float m_Margin;

	private Vector3 m_DistanceStart;
	private Vector3 m_DistanceGoal;

	private Vector2 m_DistanceTimeMin;
	private Vector2 m_DistanceTimeMax;
	private float m_DistanceTime;
	private float m_DistanceTimer;

	private float m_MainTime;
	private float m_MainTimer;
	
	private Vector3 m_NormalPosition;
	private Vector3 m_CurrentPosition;

	protected bool m_CirclingActive;
	private bool m_LoopFinished;

	public override void Init() {
		m_DistanceStart = new Vector3();
		m_DistanceGoal = new Vector3();

		switch(m_Type) {
			case EObstacleType.Chaser:
				// Only chasers get a margin and leg times here: the swing is 2 to 5 units wide,
				// and a leg shrinks from 1 to 0.5 timer units over the circling time.
				m_Margin = Random.Range(2f, 5f);
				
				m_DistanceTimeMin.x = 1f;
				m_DistanceTimeMax.x = 0.5f;
				break;
		}

		base.Init();
	}

	public override void Activate() {
		m_CirclingActive = false;

		base.Activate();
	}

	protected override bool Update() {
		if(!base.Update())
			return(false);

		UpdateCircling();

		return(true);
	}

	protected void EnableCircling(float totalTime) {
		m_MainTime = totalTime;
		m_MainTimer = 0f;

		m_NormalPosition = m_MyTransform.localPosition;
		m_CurrentPosition = Vector3.zero;
		
		m_DistanceStart = Vector3.zero;
		m_DistanceGoal = Vector3.zero;

		SetNextDistance();

		// Enable after everything is set
		m_CirclingActive = true;
	}

	protected void AddCircling() {
		m_TempVector = m_NormalPosition;
		m_TempVector.x += m_CurrentPosition.x;
		m_TempVector.y += m_CurrentPosition.y;
		m_TempVector.z += m_CurrentPosition.z;

		m_MyTransform.localPosition = m_TempVector;
	}

	private void UpdateCircling() {
		if(!m_CirclingActive)
			return;

		float curSpeed = Game.SpeedManager.SpeedPercentage;

		m_MainTimer += Time.deltaTime * curSpeed;

		if(m_MainTimer > m_MainTime)
			m_MainTimer = m_MainTime;

		if(m_LoopFinished) {
			m_TempVector = m_DistanceGoal;
			m_TempVector.y = 0f;

			m_CurrentPosition.x = m_TempVector.x;
			m_CurrentPosition.y = m_TempVector.y;
			m_CurrentPosition.z = m_TempVector.z;

			// Once the total time is spent, a chaser stops after it ends a leg at +margin in the
			// middle lane or at -margin in the right lane; otherwise it keeps swinging.
			if(m_MainTimer == m_MainTime) {
				if(m_Type == EObstacleType.Chaser) {
					if(m_ObjectPath == ELevelPath.Middle && m_DistanceGoal.x > 0f)
						m_CirclingActive = false;
					else if(m_ObjectPath == ELevelPath.Right && m_DistanceGoal.x < 0f)
						m_CirclingActive = false;
					else
						SetNextDistance();
				}
			} else
				SetNextDistance();
		} else {
			m_TempVector = Vector2.Lerp(m_DistanceTimeMin, m_DistanceTimeMax, (m_MainTimer / m_MainTime));
			m_DistanceTime = m_TempVector.x;

			float tempDistanceTime = m_DistanceTime;

			// The first leg goes from zero out to one side, which is half the distance of later
			// legs, so it takes half the time and moves in a straight line.
			if(m_DistanceStart.x == 0f)
				tempDistanceTime = (tempDistanceTime / 2f);

			m_DistanceTimer += Time.deltaTime * curSpeed;

			if(m_DistanceTimer > tempDistanceTime)
				m_DistanceTimer = tempDistanceTime;

			if(m_DistanceStart.x == 0f)
				m_TempVector = Vector3.Lerp(m_DistanceStart, m_DistanceGoal, (m_DistanceTimer / tempDistanceTime));
			else
				m_TempVector = Vector3.Slerp(m_DistanceStart, m_DistanceGoal, (m_DistanceTimer / tempDistanceTime));

			m_CurrentPosition.x = m_TempVector.x;
			m_CurrentPosition.y = m_TempVector.y;
			m_CurrentPosition.z = m_TempVector.z;

			if(m_DistanceTimer == tempDistanceTime) {
				m_LoopFinished = true;
			}
		}
	}

	private void SetNextDistance() {
		m_LoopFinished = false;

		m_DistanceTimer = 0f;

		m_DistanceStart.x = m_DistanceGoal.x;

		// A leg that starts at zero goes to the side set by the lane; after that each leg goes to
		// the opposite side.
		if(m_DistanceStart.x == 0f) {
			if(m_Type == EObstacleType.Chaser) {
				if(m_ObjectPath == ELevelPath.Middle)
					m_DistanceGoal.x = m_Margin;
				else if(m_ObjectPath == ELevelPath.Right)
					m_DistanceGoal.x = -m_Margin;
			}
		} else {
			if(m_DistanceGoal.x < 0f)
				m_DistanceGoal.x = m_Margin;
			else
				m_DistanceGoal.x = -(m_Margin);
		}

		SetSlerpHeight();	
	}

	private void SetSlerpHeight() {
		if(m_DistanceStart.x == 0f) {
			m_DistanceStart.y = 0f;
			m_DistanceGoal.y = 0f;
		} else if(m_Type == EObstacleType.Chaser) {
			if(m_ObjectPath == ELevelPath.Middle) {
				// For the middle lane with margin 3, the leg to -3 bends down and the leg back to
				// 3 bends up, so the two legs together trace a loop; the right lane has the
				// opposite signs.
				if(m_DistanceGoal.x > 0f) {
					m_DistanceStart.y = 0.1f;
					m_DistanceGoal.y = 0.1f;
				} else {
					m_DistanceStart.y = -0.1f;
					m_DistanceGoal.y = -0.1f;
				}
			} else if(m_ObjectPath == ELevelPath.Right) {
				if(m_DistanceGoal.x > 0f) {
					m_DistanceStart.y = -0.1f;
					m_DistanceGoal.y = -0.1f;
				} else {
					m_DistanceStart.y = 0.1f;
					m_DistanceGoal.y = 0.1f;
				}
			}
		}
			
		m_DistanceStart.z = 0f;
		m_DistanceGoal.z = 0f;
	}

}
