/*
 * Regenerates player lives on a persistent countdown. On Start, Init catches up on time elapsed
 * since the saved last play time, granting one life per full period, then a coroutine ticks the
 * timer every fixed update using real time. Static fields hold the remaining seconds, the minutes
 * and seconds for display and a 0 to 1 gauge fraction, while SaveManager holds the life count and
 * the saved timer. Idle means lives are full and the timer is -1, Active counts down, and
 * ForceIdle has no case in the loop, so it freezes the countdown while the gauge keeps updating.
 */
using UnityEngine;
using System;
using System.Collections;

public class LifeTimeUpdater : MonoBehaviourSingletonPersistent<LifeTimeUpdater>
{
	public enum EState
	{
		Idle,
		Active,
		ForceIdle
	}

	private static EState s_State = EState.Idle;
	public static float ResetTimerSeconds { get { return s_ResetTimerSeconds; } }
	private static float s_ResetTimerSeconds = 0;
	public static int TimerMinutes { get { return s_TimerMinutes; } }
	private static int s_TimerMinutes = 0;
	public static int TimerSeconds { get { return s_TimerSeconds; } }
	private static int s_TimerSeconds = 0;
	public static float LifeCaugePercent { get { return s_LifeCaugePercent; } }
	private static float s_LifeCaugePercent;

	void Start()
	{
		Init();
		StartCoroutine("UpdateLogic");
	}

	public static void SetState(EState state)
	{
		s_State = state;
	}

	public static void ResetTimer()
	{
		// One full period in seconds; if LIFE_TIMER_MINUTES_MAX were 30, this would be 1800.
		s_ResetTimerSeconds = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
	}

	public static void InvalidateTimer()
	{
		// -1 marks no running timer; the gauge clamps it to 0 and shows full.
		s_ResetTimerSeconds = -1;
	}

	public void Init()
	{
		// Must run before the state choice below, because it can grant lives.
		UpdateTimeSinceLastPlay();

		// set the default life count

		if (SaveManager.PlayerLives > SaveManager.PlayerLivesMax)
		{
			SaveManager.PlayerLives = SaveManager.PlayerLivesMax;
		}

        if (SaveManager.PlayerLives == SaveManager.PlayerLivesMax)
        {
            SetState(EState.Idle);
        }
        else
        {
            SetState(EState.Active);
        }

		UpdateLifeCounter();
		UpdateLifeCaugePercent();
	}

	private void UpdateTimeSinceLastPlay()
	{
		s_ResetTimerSeconds = SaveManager.LifeTimerSeconds;

		// see how much time has passed since play and if more than one life was obtained

		if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
		{
			long lastTimeLong = SaveManager.LastPlayTime;
			// LastPlayTime is read as a DateTime.ToBinary value.
			DateTime lastTime = DateTime.FromBinary(lastTimeLong);
			DateTime now = DateTime.UtcNow;

			// subtract time and update our timer

			TimeSpan timeDiff = now.Subtract(lastTime);
			// Abs makes a clock set backwards still count as elapsed time instead of adding time
			// back.
			float passedSeconds = (float)Math.Abs(timeDiff.TotalSeconds);
			s_ResetTimerSeconds -= passedSeconds;
			s_ResetTimerSeconds = (int)Math.Round(s_ResetTimerSeconds, 0, MidpointRounding.AwayFromZero);
		
			// see if we added anymore lives

			int lifeTimeSeconds = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
			// Example with an 1800-second period: a saved 300 minus 4000 elapsed gives -3700, then
			// -1900, -100 and 1700, granting three lives, or fewer if the maximum is reached
			// first.
			while (s_ResetTimerSeconds <= 0)
			{
				if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
				{
					break;
				}

				// we gained a life
				SaveManager.GainLife();

				// calculate remaining time diff
				s_ResetTimerSeconds += lifeTimeSeconds;
			}
		}

		// dont let our reset timer get below 0

		if (s_ResetTimerSeconds <= 0)
		{
			// Any non-positive leftover becomes the -1 marker.
			s_ResetTimerSeconds = -1;
		}

		// invalidate the timer when lives are full

		if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
		{
			s_ResetTimerSeconds = -1;
		}
	}

	private void UpdateLifeCounter()
	{
		// get our total minutes and seconds its this max value then clamp

		int totalSeconds = 0;

		if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
		{
			s_TimerMinutes = 0;
			s_TimerSeconds = 0;
		}
		else
		{
			// Example: 125.4 rounds to 125, giving 2 minutes 5 seconds. With lives full,
			// totalSeconds stays 0 and 0 is saved.
			totalSeconds = (int)Math.Round(s_ResetTimerSeconds, 0, MidpointRounding.AwayFromZero);
			s_TimerMinutes = totalSeconds / 60;
			s_TimerSeconds = totalSeconds - (s_TimerMinutes * 60);
		}

		// update in save manager

		SaveManager.LifeTimerSeconds = totalSeconds;
	}

	private void UpdateLifeCaugePercent()
	{
		float totalTimerSeconds = Tuner.LIFE_TIMER_MINUTES_MAX * 60;
		// Example: with an 1800-second period and 450 left, 0.25 becomes a gauge of 0.75.
		float currentTimerSeconds = Math.Max(0, s_ResetTimerSeconds);
        s_LifeCaugePercent = currentTimerSeconds / totalTimerSeconds;
        s_LifeCaugePercent = 1f - s_LifeCaugePercent;

		if (s_LifeCaugePercent < 0f)
		{
			s_LifeCaugePercent = 0f;
		}

		if (s_LifeCaugePercent > 1f)
		{
			s_LifeCaugePercent = 1f;
		}
	}

	// logic

	private IEnumerator UpdateLogic()
	{
		// time passed

		float pastTime = Time.realtimeSinceStartup;

		// Loops for the life of the persistent object, once per fixed update.
		while (true)
		{
			switch (s_State)
			{
				case EState.Idle:
					if (SaveManager.PlayerLives < SaveManager.PlayerLivesMax)
					{
						ResetTimer();
						SetState(EState.Active);
						// Resetting pastTime keeps time spent idle from being subtracted from the
						// fresh period.
						pastTime = Time.realtimeSinceStartup;
					}
					else
					{
						s_ResetTimerSeconds = -1;
					}

					break;

				case EState.Active:
					if (SaveManager.PlayerLives >= SaveManager.PlayerLivesMax)
					{
						SetState(EState.Idle);
					}
					else
					{
						// realtimeSinceStartup ignores timeScale, so the countdown continues while
						// the game is paused.
						s_ResetTimerSeconds -= (Time.realtimeSinceStartup - pastTime);
						pastTime = Time.realtimeSinceStartup;

						if (s_ResetTimerSeconds <= 0)
						{
							// Any overshoot below zero is dropped; the new period starts full.
							ResetTimer();
							SaveManager.GainLife();
						}

						UpdateLifeCounter();
					}

					break;
			}

			// update

			UpdateLifeCaugePercent();

			// wait until next update

			yield return new WaitForFixedUpdate();
		}
	}
}
