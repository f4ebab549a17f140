/*
 * Drives the level's phase sequence on top of the dust and speed layers: while the level state is
 * LevelProgress, Update starts a first phase, counts down a phase timer scaled by the speed
 * percentage, and checks the current sub-phase every frame. SwitchPhase promotes the queued next
 * phase and at once draws the one after it, so m_NextPhase always holds a look-ahead pick. In a
 * hazard zone, encounters come one at a time from the PocketData singleton and go to the enemy or
 * orb manager; a new one is requested once IsEncounter reports the previous one is no longer
 * enabled. Activate creates the list GetRandomPhase draws from.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelPhase : LevelDust
{
	// declarations
	
    private EZonePhase m_Phase = 0;
    private EZonePhase m_NextPhase = 0;
    private EHazardZonePhase m_SubPhaseHazardZone = 0;
    private List<EZonePhase> m_PhaseRandomList = null;
    private float m_PhaseTimer = 0f;

	// properties

	public EZonePhase Phase
	{
		get { return m_Phase; }
	}

	// main methods

	public override void Activate()
	{
		// The list is reused across activations. Clearing it and resetting both phases to None
		// makes the next LevelProgress frame start a fresh sequence through SwitchPhase.
		if(m_PhaseRandomList == null) m_PhaseRandomList = new List<EZonePhase>();
		else m_PhaseRandomList.Clear();

		m_Phase = EZonePhase.None;
		m_NextPhase = EZonePhase.None;
		// Invalid makes IsEncounter return false and StopEncounter do nothing until SetSubPhase
		// assigns a real encounter.
		m_SubPhaseHazardZone = EHazardZonePhase.Invalid;
	
		base.Activate();
	}

    protected override bool Update()
    {
		// A false result from the dust or speed layers also skips this frame's phase logic.
		if(base.Update() == false) return false;
    	
		if(m_LevelState == ELevelState.LevelProgress)
        {
            // None is only present right after Activate, so this starts the first phase.
            if (m_Phase == EZonePhase.None) SwitchPhase();
            else
            {
				// The timer only counts down while positive. Scaling by speed percentage stretches
				// it: at 0.5, a 10-second phase lasts 20 seconds of game time.
				if(m_PhaseTimer > 0f)
				{				
					float speedPercentage = Game.SpeedManager.SpeedPercentage;
					m_PhaseTimer -= Time.deltaTime * speedPercentage;
				}

                UpdateSubPhase();
            }
        }
		
		return true;
	}

	// methods

    protected override void SwitchPhase()
    {
        if (m_NextPhase == EZonePhase.None) m_Phase = GetRandomPhase(EZonePhase.None);
        else m_Phase = m_NextPhase;

        // GetRandomPhase switches on m_Phase, which was just assigned above, so this draws the
        // phase to follow the new one.
        m_NextPhase = GetRandomPhase(m_Phase);

        switch (m_Phase)
        {
            // Only hazard zones set a duration; an orb field leaves the timer as it was and ends
            // when the orb manager disables itself.
            case EZonePhase.HazardZone:
                m_PhaseTimer = DifficultyData.PhaseTimeHazards;
                break;
        }

        switch (m_Phase)
        {
			case EZonePhase.HazardZone:
				SetSubPhase(EZonePhase.HazardZone);
				break;
			case EZonePhase.OrbField:
				Game.OrbManager.SetOrbFieldPhase(m_FirstSpawn);
				break;
        }
		
		// Cleared after setup, so only the first SwitchPhase call after the flag is set passes
		// true to the managers; later SetSubPhase calls within the phase pass false.
		m_FirstSpawn = false;
    }
	
    /// <summary>
    /// Builds a weighted pool and returns one entry uniformly. After a hazard zone with orb fields
    /// allowed but not forced, the pool is HazardZone, OrbField, HazardZone, so an orb field
    /// follows one time in three; after None or OrbField the result is always HazardZone.
    /// </summary>
    private EZonePhase GetRandomPhase(EZonePhase current)
    {
        m_PhaseRandomList.Clear();
		
        switch (m_Phase)
        {
			case EZonePhase.None:
				m_PhaseRandomList.Add(EZonePhase.HazardZone);
				break;
            case EZonePhase.HazardZone:
				if(Game.OrbManager.AllowOrbField == true)
				{
					if(Game.OrbManager.ForceSpawnField == true)
					{
						m_PhaseRandomList.Add(EZonePhase.OrbField);
					}
					else
					{
						m_PhaseRandomList.Add(EZonePhase.HazardZone);
						m_PhaseRandomList.Add(EZonePhase.OrbField);
						m_PhaseRandomList.Add(EZonePhase.HazardZone);
					}
				}
				else m_PhaseRandomList.Add(EZonePhase.HazardZone);
                break;
            case EZonePhase.OrbField:
                m_PhaseRandomList.Add(EZonePhase.HazardZone);
                break;
        }
		
        // The int overload of Random.Range excludes the upper bound, giving an index from 0 to
        // Count - 1.
        return m_PhaseRandomList[Random.Range(0, m_PhaseRandomList.Count)];
    }

    private void UpdateSubPhase()
    {
		if (m_Phase == EZonePhase.OrbField)
        {
            // The orb field lasts exactly as long as the orb manager stays enabled.
            if (Game.OrbManager.IsEnabled == false) SwitchPhase();
        }
		else if (m_Phase == EZonePhase.HazardZone && IsEncounter() == false)
        {
			// A hazard zone ends only when its timer has run out, no encounter is enabled, and
			// PocketData reports a next pocket; otherwise the next encounter is requested at once.
			if (m_PhaseTimer <= 0 && MonoBehaviourSingletonPersistent<PocketData>.Instance.IsNextPocket() == true) SwitchPhase();
			else SetSubPhase(EZonePhase.HazardZone);
        }
    }

    private void SetSubPhase(EZonePhase mainPhase)
    {
		if(mainPhase == EZonePhase.HazardZone)
		{
			// With this tuner flag on, nothing spawns and the previous sub-phase value is kept.
			if (Tuner.DebugLevelTime == true)
				return;

			// Reset first so that if PocketData has no encounter, IsEncounter returns false and
			// the next frame asks again.
			m_SubPhaseHazardZone = EHazardZonePhase.Invalid;

            var encounter = MonoBehaviourSingletonPersistent<PocketData>.Instance.GetNextEncounter();

			if (encounter.type == EHazardZonePhase.Invalid)
				return;

			// assign the rest of the fields
			m_SubPhaseHazardZone = encounter.type;
			var path = encounter.path;
			var depth = encounter.depth;
			var level = encounter.level;
			var length = encounter.length;
			var count = encounter.count;
			var spawnTime = encounter.spawnTime;
			var waitTime = encounter.waitTime;

            switch (m_SubPhaseHazardZone)
            {
				case EHazardZonePhase.Car:
				case EHazardZonePhase.Copter:
				case EHazardZonePhase.Pillar:
				case EHazardZonePhase.RoadBlock:
				case EHazardZonePhase.TrainFront:
				case EHazardZonePhase.TrainBack:
				case EHazardZonePhase.Interceptor:
				case EHazardZonePhase.Chaser:
                case EHazardZonePhase.Crate:
                    // Every enemy type shares one manager call that receives all the encounter
                    // fields.
                    Game.EnemyManager.Enable(m_FirstSpawn, m_SubPhaseHazardZone, path, depth, level, length, count, spawnTime, waitTime);
                    break;
                case EHazardZonePhase.Orb:
                    // Orb encounters use only path, count and timing: a Rand path gives a
                    // formation, any other path a line along that path.
                    if (path == ELevelPath.Rand)
                        Game.OrbManager.SetHazardFormation(m_FirstSpawn, count, spawnTime, waitTime);
                    else
                        Game.OrbManager.SetHazardOrbLine(m_FirstSpawn, path, count, spawnTime, waitTime);

                    break;
            }
        }
    }
	
    /// <summary>
    /// True while any of the eight listed enemy types has an active instance; Crate and orb
    /// encounters are not counted.
    /// </summary>
    private bool IsHostiles()
    {
        if (Game.EnemyManager.ActiveCount(EHazardZonePhase.Car) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.Chaser) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.Copter) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.Interceptor) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.Pillar) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.RoadBlock) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.TrainFront) == 0 &&
			Game.EnemyManager.ActiveCount(EHazardZonePhase.TrainBack) == 0) return false;

        return true;
    }

	/// <summary>
	/// Invalid and any type without a case return false, which lets UpdateSubPhase move on.
	/// </summary>
	private bool IsEncounter()
	{
		bool encounter = false;
		switch(m_SubPhaseHazardZone)
		{
			case EHazardZonePhase.Car:
			case EHazardZonePhase.Copter:
			case EHazardZonePhase.Pillar:
			case EHazardZonePhase.RoadBlock:
			case EHazardZonePhase.TrainFront:
			case EHazardZonePhase.TrainBack:
			case EHazardZonePhase.Interceptor:
			case EHazardZonePhase.Chaser:
            case EHazardZonePhase.Crate:
				encounter = Game.EnemyManager.IsEnabled(m_SubPhaseHazardZone);
				break;
			case EHazardZonePhase.Orb:
				encounter = Game.OrbManager.IsEnabled;
				break;
		}
		return encounter;
	}

	/// <summary>
	/// Turns off only the manager that owns the current encounter type; with Invalid nothing
	/// changes.
	/// </summary>
	protected override void StopEncounter()
	{
		switch(m_SubPhaseHazardZone)
		{
			case EHazardZonePhase.Car:
			case EHazardZonePhase.Copter:
			case EHazardZonePhase.Pillar:
			case EHazardZonePhase.RoadBlock:
			case EHazardZonePhase.TrainFront:
			case EHazardZonePhase.TrainBack:
			case EHazardZonePhase.Interceptor:
			case EHazardZonePhase.Chaser:
            case EHazardZonePhase.Crate:
				Game.EnemyManager.SetActive(m_SubPhaseHazardZone, false);
				break;
			case EHazardZonePhase.Orb:
				Game.OrbManager.IsEnabled = false;
				break;
		}
	}
}
