/*
 * Holds the level speed both as a value and as a percentage of DifficultyData.LevelSpeedDefault,
 * and runs timed speed shifts that drive Time.timeScale or the music pitch from animation curves.
 * SetSpeedShift picks the shift's duration, zeroes the timer and applies the curve at time 0 at
 * once. Update then advances the timer in real time until it reaches the duration, runs the
 * end-of-shift cleanup and returns to None. Only one shift runs at a time, so starting another
 * replaces it.
 */
using UnityEngine;

public class SpeedManager : MonoBehaviour 
{	
	// Serialized
	[SerializeField] private AnimationCurve playerExplosionCurve;
	[SerializeField] private AnimationCurve boosterActivationCurve;
	[SerializeField] private AnimationCurve shieldLevelMusicUpCurve;
	[SerializeField] private AnimationCurve shieldLevelMusicDownCurve;
	[SerializeField] private AnimationCurve riskyDodgeCurve;
	[SerializeField] private AnimationCurve bigScoreKillCurve;
	[SerializeField] private AnimationCurve tutorialSlowDownCurve;
	[SerializeField] private AnimationCurve tutorialSpeedUpCurve;
	
	// Privates
	private float m_CurrentLevelSpeed;	// The current speed of the level 
	/// <summary>
	/// Snapshot taken by SaveOriginalSpeed and restored by ResetOriginalSpeed.
	/// </summary>
	private float m_OriginalLevelSpeed;	// The original speed of the level 
	private float m_SpeedPercentage;		// Used as a percentage multiplier on top of level speed
	private float m_OriginalSpeedPercentage;	// Used as a percentage multiplier for areas
	/// <summary>
	/// Duration of the running shift, set per type in SwitchSpeedShift; m_SpeedShiftTimer counts
	/// from 0 up to it.
	/// </summary>
	private float m_SpeedShiftTime;
	private float m_SpeedShiftTimer;
	private ESpeedShift m_SpeedShiftType;
	
	#region Properties
    public float CurrentLevelSpeed
    {
        get 
		{ 
			return m_CurrentLevelSpeed; 
		}
    }
	
	public float SpeedPercentage
	{
		get
		{
			return m_SpeedPercentage;
		}
		set
		{
			m_SpeedPercentage = value;
		}
	}
	
	public float OriginalSpeedPercentage
	{
		get { return m_OriginalSpeedPercentage; }
	}
	
	public bool SpeedShift
	{
		get 
		{ 
			return (m_SpeedShiftType != ESpeedShift.None); 
		}
	}
	
	public ESpeedShift SpeedShiftType
	{
		get 
		{ 
			return m_SpeedShiftType; 
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		m_SpeedShiftType = ESpeedShift.None;
		
		SetDefaultLevelSpeed();
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateSpeedShift(true);
	}
		
	public void Reset()
	{
		Time.timeScale = 1.0f;
		// Keeps the physics step proportional to timeScale, from a base of 0.02 s.
		Time.fixedDeltaTime = 0.02f * Time.timeScale;
		
		SwitchSpeedShift(ESpeedShift.None);
	}
	
	private	void UpdateSpeedShift(bool advance)
	{
		if (m_SpeedShiftType != ESpeedShift.None)
		{
			if (advance)
			{
				// Update timer
				m_SpeedShiftTimer += Time.deltaTime * (1.0f / Time.timeScale);
				if (m_SpeedShiftTimer > m_SpeedShiftTime)
				{
					// Clamping lets the exact equality check below end the shift.
					m_SpeedShiftTimer = m_SpeedShiftTime;	
				}
			}
			
			// Update speed
			switch (m_SpeedShiftType)
			{
			case ESpeedShift.PlayerExplosion:
				{
					Time.timeScale = playerExplosionCurve.Evaluate(m_SpeedShiftTimer);
					break;
				}
			case ESpeedShift.BoosterActivation:
				{
					Time.timeScale = boosterActivationCurve.Evaluate(m_SpeedShiftTimer);
					break;
				}
			case ESpeedShift.RiskyDodge:
				{
					Time.timeScale = riskyDodgeCurve.Evaluate(m_SpeedShiftTimer);
					break;
				}
			case ESpeedShift.BigScoreKill:
				{
					Time.timeScale = bigScoreKillCurve.Evaluate(m_SpeedShiftTimer);
					break;
				}
			case ESpeedShift.ShieldLevelMusicUp:
				{
					float val = shieldLevelMusicUpCurve.Evaluate(m_SpeedShiftTimer);
					Game.SoundManager.SetMusicPitch(val);
					
					break;
				}
			case ESpeedShift.ShieldLevelMusicDown:
				{
					float val = shieldLevelMusicDownCurve.Evaluate(m_SpeedShiftTimer);
					Game.SoundManager.SetMusicPitch(val);
					
					break;
				}
			case ESpeedShift.TutorialSlowDown:
				{
					Time.timeScale = tutorialSlowDownCurve.Evaluate(m_SpeedShiftTimer);
					break;	
				}
			case ESpeedShift.TutorialSpeedUp:
				{
					Time.timeScale = tutorialSpeedUpCurve.Evaluate(m_SpeedShiftTimer);
					break;	
				}
			}
			
			// Music shifts change only the pitch, so they leave the physics step alone.
			if ((m_SpeedShiftType != ESpeedShift.ShieldLevelMusicUp) &&
				(m_SpeedShiftType != ESpeedShift.ShieldLevelMusicDown))
			{
				Time.fixedDeltaTime = 0.02f * Time.timeScale;
			}
			
			// Shifts other than the two handled here end with timeScale at their curve's final
			// value.
			if (m_SpeedShiftTimer == m_SpeedShiftTime)
			{
				if (m_SpeedShiftType == ESpeedShift.RiskyDodge)
				{
					Game.PlayerManager.ActivateScreenEffect(EScreenEffect.RiskyDodge, false);
					Game.SoundManager.SetSilentMusic(false);
				}
				else if (m_SpeedShiftType == ESpeedShift.BoosterActivation)
				{
					Time.timeScale = 1.0f;
					Time.fixedDeltaTime = 0.02f * Time.timeScale;
					
					Game.SoundManager.SetSilentMusic(false);
				}
				
				// Ending the shift calls UpdateSpeedShift again, which does nothing once the type
				// is None.
				SwitchSpeedShift(ESpeedShift.None);
			}
		}
	}
	
	private void SwitchSpeedShift(ESpeedShift type)
	{
		// None matches no case, so the previous duration is kept, and no shift reads it while none
		// runs.
		switch (type)
		{
		case ESpeedShift.PlayerExplosion:
			{
				m_SpeedShiftTime = Tuner.PlayerExplosionTime;
				break;
			}
		case ESpeedShift.BoosterActivation:
			{
				m_SpeedShiftTime = Tuner.BoosterActivationTime;
				break;
			}
		case ESpeedShift.RiskyDodge:
			{
				m_SpeedShiftTime = Tuner.RiskyDodgeTime;
				break;
			}
		case ESpeedShift.BigScoreKill:
			{
				m_SpeedShiftTime = Tuner.BigScoreKillTime;
				break;
			}
		case ESpeedShift.ShieldLevelMusicUp:
			{
				m_SpeedShiftTime = Tuner.ShieldMusicSpeedTime;
				break;
			}
		case ESpeedShift.ShieldLevelMusicDown:
			{
				m_SpeedShiftTime = Tuner.ShieldMusicSpeedTime;
				break;
			}
		case ESpeedShift.TutorialSlowDown:
			{
				// A 1000 s slow-down holds until another shift replaces it.
				m_SpeedShiftTime = 1000.0f;
				break;
			}
		case ESpeedShift.TutorialSpeedUp:
		{
				m_SpeedShiftTime = 0.2f;
				break;
			}
		}

		m_SpeedShiftTimer = 0.0f;
			
		m_SpeedShiftType = type;
		
		// Applies the curve at time 0 without advancing the timer, so the effect starts this
		// frame.
		UpdateSpeedShift(false);
	}
	
	public void SetSpeedShift(ESpeedShift type)
	{
		SwitchSpeedShift(type);
	}
	
	public void SetLevelSpeed(float speed)
	{
		m_CurrentLevelSpeed = speed;
		
		// For example, a default of 10 and a speed of 15 give 1.5, which is kept as the original
		// percentage; an area multiplier of 2 then makes SpeedPercentage 3.
		m_SpeedPercentage = (speed / DifficultyData.LevelSpeedDefault);
		m_OriginalSpeedPercentage = m_SpeedPercentage;
		m_SpeedPercentage *= AreaData.SpeedMultiplier;
	}
	
	public void SetDefaultLevelSpeed()
	{
		SetLevelSpeed(DifficultyData.LevelSpeedDefault);	
	}
	
	public void SetBoostSpeed()
	{
		// Adds ten times the default to the current speed, so repeated boosts stack.
		float boostSpeed = m_CurrentLevelSpeed + (10 * DifficultyData.LevelSpeedDefault);
		SetLevelSpeed(boostSpeed);
	}
	
	public void SetGameOverSpeed()
	{
		float gameOverSpeed = DifficultyData.LevelSpeedDefault / 2;
		SetLevelSpeed(gameOverSpeed);
	}
	
	public void SetIntroSpeed()
	{
		float speed = DifficultyData.LevelSpeedDefault + (Tuner.IntroSpeedMultiplier * DifficultyData.LevelSpeedIncrease);
		SetLevelSpeed(speed);
	}
	
	public void SetTutorialSpeed()
	{
		SetLevelSpeed(GetTutorialSpeed());
	}
	
	public float GetTutorialSpeed()
	{
		float speed = DifficultyData.LevelSpeedDefault + (Tuner.TutorialSpeedMultiplier * DifficultyData.LevelSpeedIncrease);
		return speed;
	}
	
	public float CalculateLevelSpeed(int targetLevel)
	{
		float speed = DifficultyData.LevelSpeedDefault;
		float increase = DifficultyData.LevelSpeedIncrease;
		
		float newSpeed = speed;
		int divisor = 2;
		
		// Level 0 or 1 returns the default. Each later level adds (divisor + increase) / divisor,
		// with divisor starting at 2, so an increase of 1 at level 3 adds 1.5 and then 4/3, about
		// 2.83 in all.
		for (int i = 0; i < targetLevel; i++)
		{
			if (i != 0)
			{
				float temp = (divisor + increase) / divisor;
				newSpeed += temp;
				
				divisor++;
			}
		}
		
		return newSpeed;
	}
	
	private void SaveOriginalSpeed()
	{
		m_OriginalLevelSpeed = m_CurrentLevelSpeed;
	}
	
	private void ResetOriginalSpeed()
	{
		SetLevelSpeed(m_OriginalLevelSpeed);
	}
}
