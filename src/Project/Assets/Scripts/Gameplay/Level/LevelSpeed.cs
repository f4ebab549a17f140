/*
 * Runs timed level speed transitions on top of the base Level. Each Set method records a start and
 * goal speed, a duration and a transition type; Update interpolates between them, adds a curve
 * offset for next-level and warp transitions, and pushes the result to the speed manager. When the
 * timer reaches the duration, warp and promo transitions apply their end effects, and on the next
 * frame the types handled there finish by clearing m_LevelSpeedChanging and, for some, switching
 * level state. Warps also interpolate the distance value and hold a short pause after arrival.
 * Boost methods first restore normal speed, then apply boost speed, black-warp dust and the
 * ItemBoosting state.
 */
using UnityEngine;

public enum ELevelSpeedType
{
	LevelStartBreak,
	NextLevel,
	Warp,
	IntroBreak,
	TutorialBreak,
	PromoSpeed
}

public class LevelSpeed : Level
{
	// declarations
	
	private const float WARP_STOP_EFFECT_TIME_MARGIN = 0.5f;
	/// <summary>
	/// Seconds a finished warp holds before the level switches to LevelStartPause.
	/// </summary>
	private const float AFTER_WARP_PAUSE_TIME = 1f;
	
	Vector3 m_LevelChangeSpeedStart = Vector3.zero;
	Vector3 m_LevelChangeSpeedGoal = Vector3.zero;
	Vector3 m_LevelSpeedChangeVector = Vector3.zero;
	
	Vector3 m_WarpDistanceStart = Vector3.zero;
	Vector3 m_WarpDistanceGoal = Vector3.zero;
	Vector3 m_WarpDistanceVector = Vector3.zero;
	
	float m_WarpPauseTime = 0f;
	bool m_ShowWarpStopEffect = false;

	// main methods
	
	protected override void Start()
	{
		m_LevelSpeedChanging = false;
		
		base.Start();
	}
	
	protected override bool Update()
	{
		if(base.Update() == false) return false;
		
		if(m_LevelSpeedChanging == true)
		{
			// The interpolation runs while the timer is below the duration; the else branch runs
			// on the following frame to finish the transition.
			if(m_LevelSpeedTimer < m_LevelSpeedTime)
			{
				m_LevelSpeedTimer += Time.deltaTime;
				
				// Clamping makes the timer hit the duration exactly, so the equality test below
				// fires once and time never exceeds 1. Example: duration 2, timer 1.98, delta 0.05
				// gives 2.03, clamped to 2, time 1.
				if(m_LevelSpeedTimer > m_LevelSpeedTime) m_LevelSpeedTimer = m_LevelSpeedTime;
				
				float time = m_LevelSpeedTimer / m_LevelSpeedTime;

				float distanceTraveled = 0f;
				
				// Only z carries a value; the vectors hold a scalar speed.
				m_LevelSpeedChangeVector = Vector3.Lerp(m_LevelChangeSpeedStart, m_LevelChangeSpeedGoal, time);
				distanceTraveled = m_LevelSpeedChangeVector.z;

				float levelChangeCurveValue = 0f;
				switch(m_LevelSpeedType)
				{
					case ELevelSpeedType.NextLevel:
						// Both curves are evaluated at elapsed seconds, not at the normalized
						// time.
						levelChangeCurveValue = Game.LevelEndSpeedCurve.Evaluate(m_LevelSpeedTimer);
						break;
					case ELevelSpeedType.Warp:
						levelChangeCurveValue = Game.LevelWarpSpeedCurve.Evaluate(m_LevelSpeedTimer);
						UpdateWarpColors();
						
						// Example: a 3-second warp plays the stop effect once the timer reaches
						// 2.5; clearing the flag limits it to one play.
						if(m_ShowWarpStopEffect == true && m_LevelSpeedTimer >= m_LevelSpeedTime - WARP_STOP_EFFECT_TIME_MARGIN)
						{
							Game.ParticleManager.PlayWarpStop();
							m_ShowWarpStopEffect = false;
						}
						break;
				}
				
				if(m_LevelSpeedType == ELevelSpeedType.Warp)
				{
					m_WarpDistanceVector = Vector3.Lerp(m_WarpDistanceStart, m_WarpDistanceGoal, time);
					// The distance value moves linearly from where the warp began to the warp
					// target.
					m_DistanceValue = m_WarpDistanceVector.z;
					m_DistanceRounded = Mathf.RoundToInt(m_DistanceValue);
				}
				
				// Final speed is the lerped speed plus the curve offset; for IntroBreak,
				// TutorialBreak and PromoSpeed the offset stays 0.
				distanceTraveled += levelChangeCurveValue;

				Game.SpeedManager.SetLevelSpeed(distanceTraveled);

				// change level timer over
				if(m_LevelSpeedTimer == m_LevelSpeedTime)
				{
					// Runs on the single frame where the clamped timer equals the duration.
					switch(m_LevelSpeedType)
					{
						case ELevelSpeedType.Warp:
							SetAfterWarpSpeed();
							SetAfterWarpColors();
							Game.CameraShake.SetWarpStopShake();
							Game.SoundManager.PlayWarpStop();
							break;
						case ELevelSpeedType.PromoSpeed:
							CalculateSpeed(false);
							break;
					}
				}
			}
			else
			{
				// Types without a case here, such as LevelStartBreak, stay in the changing state.
				switch(m_LevelSpeedType)
				{
					case ELevelSpeedType.IntroBreak:
						m_LevelSpeedChanging = false;
						break;
					case ELevelSpeedType.TutorialBreak:
						m_LevelSpeedChanging = false;
						SwitchState(ELevelState.LevelStartPause);
						break;
					case ELevelSpeedType.NextLevel:
						m_LevelSpeedChanging = false;
						// Passing false skips the setup block in SetLevelChangeBoost and only
						// reaches the base call.
						SetLevelChangeBoost(false);
						break;
					case ELevelSpeedType.Warp:
						// The pause uses Time.deltaTime, so the state changes about
						// AFTER_WARP_PAUSE_TIME seconds after arrival.
						m_WarpPauseTime -= Time.deltaTime;
						if(m_WarpPauseTime <= 0)
						{
							m_LevelSpeedChanging = false;
							SwitchState(ELevelState.LevelStartPause);
						}
						break;
					case ELevelSpeedType.PromoSpeed:
						m_LevelSpeedChanging = false;
						SwitchState(ELevelState.LevelProgress);
						break;
				}
			}
		}
		
		return true;
	}
	
	// methods
	
	protected override void SetIntroBreakSpeed()
	{
		// Starting from the current speed avoids a jump at the start of the transition.
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;

		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = DifficultyData.LevelSpeedDefault;
        // In the tutorial the goal becomes the tutorial speed instead of the default.
        if (SaveManager.IsTutorial())
            m_LevelChangeSpeedGoal.z = Game.SpeedManager.GetTutorialSpeed();
		
		m_LevelSpeedTime = LEVEL_INTRO_TIME_BACK_PAUSE;
		m_LevelSpeedTimer = 0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.IntroBreak;
	}
	
	public override void SetTutorialBreakSpeed()
	{
		SwitchState(ELevelState.GenericBoosting);
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;
		
		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = DifficultyData.LevelSpeedDefault;
		
		m_LevelSpeedTime = LEVEL_TUTORIAL_BREAK_TIME;
		m_LevelSpeedTimer = 0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.TutorialBreak;
	}
	
    protected override void SetLevelChangeBoost(bool enable)
	{
		base.SetLevelChangeBoost(enable);
		
		if(enable == true)
		{
			SwitchState(ELevelState.GenericBoosting);

			// Example: at level 3 the ramp targets the speed computed for level 4 over
			// LEVEL_SPEED_CHANGE_TIME.
			int nextLevel = m_CurrentLevel + 1;
			float speedNextLevel = Game.SpeedManager.CalculateLevelSpeed(nextLevel);
			
			m_LevelChangeSpeedStart = Vector3.zero;
			m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;

			m_LevelChangeSpeedGoal = Vector3.zero;
			m_LevelChangeSpeedGoal.z = speedNextLevel;
			
			m_LevelSpeedTime = LEVEL_SPEED_CHANGE_TIME;
			m_LevelSpeedTimer = 0f;
			m_LevelSpeedChanging = true;
			m_LevelSpeedType = ELevelSpeedType.NextLevel;
		}
	}
	
	protected override void SetPromoSpeedChange()
	{
		SwitchState(ELevelState.GenericBoosting);
		
		// Promo targets the current level's speed, not the next level's.
		int nextLevel = m_CurrentLevel;
		float speedLevel = Game.SpeedManager.CalculateLevelSpeed(nextLevel);
		
		m_LevelChangeSpeedStart = Vector3.zero;
		m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;

		m_LevelChangeSpeedGoal = Vector3.zero;
		m_LevelChangeSpeedGoal.z = speedLevel;
		
		m_LevelSpeedTime = PROMO_SPEED_CHANGE_TIME;
		m_LevelSpeedTimer = 0f;
		m_LevelSpeedChanging = true;
		m_LevelSpeedType = ELevelSpeedType.PromoSpeed;
	}

    public override bool SetWarp(int nextLevel)
	{
		if(base.SetWarp(nextLevel) == true)
		{
			m_LevelChangeSpeedStart = Vector3.zero;
			m_LevelChangeSpeedStart.z = Game.SpeedManager.CurrentLevelSpeed;

			m_LevelChangeSpeedGoal = Vector3.zero;
			// Start and goal are equal, so the warp's speed change comes entirely from the warp
			// curve.
			m_LevelChangeSpeedGoal.z = Game.SpeedManager.CurrentLevelSpeed;

			// Duration in seconds equals the levels skipped, capped at 5: from level 2 to 4 gives
			// 2 seconds, from 2 to 9 gives 7, capped to 5.
			int levelDistance = m_WarpLevel - m_PreviousLevel;
			if(levelDistance > 5) levelDistance = 5;

			m_LevelSpeedTimer = 0f;
			m_LevelSpeedTime = levelDistance;
			m_WarpPauseTime = AFTER_WARP_PAUSE_TIME;
			m_LevelSpeedChanging = true;
			m_ShowWarpStopEffect = true;
			m_LevelSpeedType = ELevelSpeedType.Warp;

			m_WarpDistanceStart = Vector3.zero;
			m_WarpDistanceStart.z = m_DistanceValue;

			m_WarpDistanceGoal = Vector3.zero;
			m_WarpDistanceGoal.z = m_DistanceTarget;
			return true;
		}
		
		return false;
	}

	public override void SetLevelSpeed(bool gameOver)
	{
		// Game over only hands off to the speed manager; dust and state are left unchanged here.
		if (gameOver == true)
			Game.SpeedManager.SetGameOverSpeed();
		else
			SetNormalSpeed();
	}

    public override void SetNormalSpeed()
    {
		CalculateSpeed(false);

		// Extreme speed keeps black-warp dust even at normal speed.
		if (m_ExtremeSpeed == false)
			SwitchDustMode(ELevelDustMode.Normal);
		else
			SwitchDustMode(ELevelDustMode.BlackWarp);

		Game.SceneCameraScript.ResetPanning();
		Game.PlayerManager.Player.DisableInvulnerability();
		
		// Only these two states return to LevelProgress; any other state is left as it is.
		switch(m_LevelState)
		{
			case ELevelState.ItemBoosting:
				SwitchState(ELevelState.LevelProgress);
				break;
			case ELevelState.ResurrectEffect:
				SwitchState(ELevelState.LevelProgress);
				Game.MissionManager.ReactivateMission(true);
				break;
		}
    }
	
	public override void SetCheatBoost()
	{
		// SetNormalSpeed runs first; its dust mode and speed are then overridden by the boost
		// settings below.
		SetNormalSpeed();
		Game.PlayerManager.Player.SetHyperDrive();
		Game.SpeedManager.SetBoostSpeed();
		SwitchDustMode(ELevelDustMode.BlackWarp);
		Game.SceneCameraScript.PanOutLevelChange();
		DisableHazards();

        MonoBehaviourSingletonPersistent<PocketData>.Instance.MoveToNextPocket();

		SwitchState(ELevelState.ItemBoosting);
	}
	
    public override void SetSpeedBoost(int distance)
    {
		SetNormalSpeed();
		Game.PlayerManager.Player.SetHyperDrive();
		Game.SpeedManager.SetBoostSpeed();

		// Example: at rounded distance 120 with a boost of 50, the boost target is 170.
		m_TravelBoostDistance = m_DistanceRounded + distance;

		SwitchDustMode(ELevelDustMode.BlackWarp);
		Game.SceneCameraScript.PanOutLevelChange();
		DisableHazards();
        MonoBehaviourSingletonPersistent<PocketData>.Instance.MoveToNextPocket();
		Game.SoundManager.PlayAfterburnPlayer(false);
		SwitchState(ELevelState.ItemBoosting);
    }
}
