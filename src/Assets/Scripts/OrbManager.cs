/*
 * Spawns orbs in lanes during a level's hazard and orb-field phases. The Set methods arm the spawn
 * state. Update then counts a timer down and, when it expires, places either one line of blue orbs
 * or the next formation from a shuffled list that CreateFormations builds. Further formations
 * follow every 3.25 scaled seconds until m_FormationCount runs out. Start must run first because
 * it creates the lists that spawning and RemoveActiveOrb use. Every placed orb is kept in
 * m_ActiveOrbs, and the orb-field phase switches itself off only once that list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class OrbManager : MonoBehaviour 
{
	const int MAX_FIELDS_PER_LEVEL		    = 1;
	const int MAX_FORMATIONS_PER_RUN	    = 30;

	// Source list of formations
	List<OrbFormation>		m_Formations;
	int						m_FormationIndex;

	// Counters
	List<Orb>				m_ActiveOrbs;
	List<EOrbColor>			m_TempColors;

	int						m_MaxOrbCount;
	int						m_AverageOrbCount;

	// Orb generation
	float					m_SpawnTimer;
	float					m_HazardOrbsWaitTime;
	int						m_FormationCount;
	int						m_LevelFormationCounter;

	ELevelPath				m_LinePath;
	int						m_LineCount;

	bool					m_WaitToGenerate;
	bool					m_GenerateOrbLine;
	bool					m_AllowOrbZone;
	bool					m_ForceSpawnField;
	bool					m_Enabled;

	public int ActiveCount { get { return m_ActiveOrbs.Count; } }
	public List<Orb> ActiveOrbs { get { return m_ActiveOrbs; } }
	public bool IsEnabled { get { return m_Enabled; } set { m_Enabled = value; } }
	/// <summary>
	/// The counter is incremented by SetOrbFieldPhase and cleared by NextLevel, so this turns false
	/// once one field has been set in the current level.
	/// </summary>
	public bool AllowOrbField { get { return m_LevelFormationCounter < MAX_FIELDS_PER_LEVEL; } }
	public bool ForceSpawnField { get { return m_ForceSpawnField; } set { m_ForceSpawnField = value; } }
	public int MaxOrbCount { get { return m_MaxOrbCount; } }
	public int AverageOrbCount { get { return m_AverageOrbCount; } }

	void Start()
	{
		m_ActiveOrbs = new List<Orb>();
		m_TempColors = new List<EOrbColor>();
		Reset();
	}

	void Update() 
	{
		// In promo mode the level-state and player checks are skipped, but m_Enabled still gates
		// spawning.
		if( !Tuner.PromoMode )
		{
			if( !CanUpdate() )
				return;

			if( !Game.PlayerManager.Player )
				return;
		}

		if( !m_Enabled )
			return;

		// Timers run in speed-scaled time; at 0.5 the 3.25 s formation gap lasts 6.5 real seconds.
		float speedPercentage = Game.SpeedManager.SpeedPercentage;

		if( Game.Level.Phase == EZonePhase.HazardZone )
		{
			if( m_WaitToGenerate )
			{
				m_SpawnTimer -= Time.deltaTime * speedPercentage;
				if( m_SpawnTimer <= 0.0f )
				{
					if( m_GenerateOrbLine )
					{
						GenerateOrbLine(m_LinePath, m_LineCount);
						m_WaitToGenerate = false;
					}
					else
					{
						GenerateFormation();
						if( m_FormationCount > 0 )
						{
							SetFormationSpawnTimer();
						}
						else
						{
							m_WaitToGenerate = false;
						}
					}
				}
			}
			else
			{
				// Once spawning has finished, the hazard phase stays enabled for the wait time and
				// then disables itself.
				if( m_HazardOrbsWaitTime >= 0.0f )
					m_HazardOrbsWaitTime -= Time.deltaTime * speedPercentage;
				else
					m_Enabled = false;
			}
		}
		else if( Game.Level.Phase == EZonePhase.OrbField )
		{
			if( m_WaitToGenerate )
			{
				// Here the timer is only counted down while it is positive, unlike in the hazard
				// branch.
				if( m_SpawnTimer > 0.0f )
				{
					m_SpawnTimer -= Time.deltaTime * speedPercentage;
					if( m_SpawnTimer <= 0.0f )
					{
						GenerateFormation();
						if( m_FormationCount > 0 )
						{
							SetFormationSpawnTimer();
						}
						else
						{
							m_WaitToGenerate = false;
						}
					}
				}
			}
			else
			{
				if( ActiveCount == 0 )
					m_Enabled = false;
			}
		}
	}

	public void CreateFormations()
	{
		if( m_Formations == null )
			m_Formations = new List<OrbFormation>();

		m_Formations.Clear();

		// These track the largest and second-largest formation sizes; for sizes 5, 9 and 7 they
		// end as 9 and 7, giving MaxOrbCount 16 and AverageOrbCount 9.
		int maxOrbCount = 0;
		int maxOrbCount2 = 0;

		for( int i = 0; i < MAX_FORMATIONS_PER_RUN; ++i )
		{
			var formation = MonoBehaviourSingletonPersistent<OrbFormationData>.Instance.GetNextSingleColorFormation();
			// The formation is rewound before counting because GetOrbCount consumes its lines, and
			// rewound again afterwards so it is stored with its lines rewound.
			formation.Reset();

			int orbCount = GetOrbCount(formation);
			if( orbCount > maxOrbCount )
			{
				maxOrbCount2 = maxOrbCount;
				maxOrbCount = orbCount;
			}
			else if( orbCount > maxOrbCount2 )
			{
				maxOrbCount2 = orbCount;
			}

			formation.Reset();
			m_Formations.Add(formation);
		}

		ShuffleFormations(m_Formations);

		m_MaxOrbCount = maxOrbCount + maxOrbCount2;
		m_AverageOrbCount = maxOrbCount;
		m_FormationIndex = 0;
	}

	/// <summary>
	/// Each slot swaps with a random slot from itself to the end; Random.Range with ints excludes
	/// the upper bound.
	/// </summary>
	void ShuffleFormations(List<OrbFormation> list)
	{
		for( int i = 0; i < list.Count; ++i )
		{
			var temp = list[i];
			int randomIndex = Random.Range(i, list.Count);
			list[i] = list[randomIndex];
			list[randomIndex] = temp;
		}
	}

	/// <summary>
	/// Walks the formation's lines to the end, counting occupied lanes, and leaves it consumed.
	/// </summary>
	int GetOrbCount( OrbFormation formation )
	{
		int count = 0;
		while( formation.IsLinesAvailable() )
		{
			OrbLine line = formation.GetNextLine();

			if( line.LeftOccupied )
				count++;

			if( line.CenterOccupied )
				count++;

			if( line.RightOccupied )
				count++;
		}
		return count;
	}

	public void NextLevel()
	{
		// From level 2 on, a field is forced for the new level when the level just left had none.
		if( Game.Level.CurrentLevel > 1 )
		{
			if( m_LevelFormationCounter < MAX_FIELDS_PER_LEVEL )
				m_ForceSpawnField = true;
			else
				m_ForceSpawnField = false;
		}
		else
		{
			m_ForceSpawnField = false;
		}

		m_LevelFormationCounter = 0;
	}

	public void RemoveActiveOrb( Orb orb )
	{
		for( int i = 0; i < m_ActiveOrbs.Count; ++i )
		{
			if( m_ActiveOrbs[i] == orb )
			{
				m_ActiveOrbs.RemoveAt(i);
				break;
			}
		}
	}

	public void ReturnAll()
	{
		// Spawning is disabled first; the loop ends only if each ReturnObject takes entry 0 out of
		// this list.
		Reset();

		if( m_ActiveOrbs != null )
		{
			while( m_ActiveOrbs.Count > 0 )
		 		m_ActiveOrbs[0].ReturnObject();
		}
	}

	public void SetOrbFieldPhase( bool firstSpawn )
	{
		m_Enabled 			= true;
		m_FormationCount	= DifficultyData.OrbFieldFormationCount;
		// The first field spawns almost at once; later fields wait a quarter second.
		m_SpawnTimer		= firstSpawn ? 0.05f : 0.25f;
		m_WaitToGenerate	= true;
		m_ForceSpawnField   = false;

		m_LevelFormationCounter++;
	}

	public void SetHazardFormation( bool firstEncounter, int count, float spawnTime, float waitTime )
	{
		m_Enabled 			= true;
		m_FormationCount	= count;
		m_SpawnTimer		= spawnTime;
		m_HazardOrbsWaitTime= waitTime;
		m_WaitToGenerate	= true;
		m_GenerateOrbLine	= false;

		// The first encounter overrides the given spawn time with a near-immediate spawn.
		if( firstEncounter )
			m_SpawnTimer = 0.02f;
	}

	public void SetHazardOrbLine( bool firstEncounter, ELevelPath path, int count, float spawnTime, float waitTime )
	{
		m_Enabled 			= true;
		// A line is a one-shot spawn, so no formations are queued after it.
		m_FormationCount	= 0;
		m_SpawnTimer		= spawnTime;
		m_HazardOrbsWaitTime= waitTime;
		m_LinePath			= path;
		m_LineCount			= count;
		m_WaitToGenerate	= true;
		m_GenerateOrbLine	= true;

		if( firstEncounter )
			m_SpawnTimer = 0.02f;
	}

	void SetFormationSpawnTimer()
	{
		m_SpawnTimer = 3.25f;
	}

	public void GenerateOrbLine(ELevelPath path, int count)
	{
		int placedOrbs = 0;
		for(int i = 0; i < count; ++i)
		{
			// Each orb gets its own line index, so the orbs are spread in single file along one
			// lane.
			GenerateOrb(EOrbColor.Blue, path, i);
			++placedOrbs;
		}
	}

	void Reset()
	{
		m_SpawnTimer 			= 0.0f;
		m_HazardOrbsWaitTime 	= 0.0f;
		m_FormationCount		= 0;
		m_Enabled				= false;
		m_WaitToGenerate		= false;
		m_GenerateOrbLine		= false;
	}

	void GenerateFormation()
	{
		m_TempColors.Clear();
		
		int distance = Game.Level.TraveledDistance;

		var formation = m_Formations[m_FormationIndex];
		m_FormationIndex++;

		// The index wraps, so formations repeat in shuffled order after 30 spawns.
		if( m_FormationIndex == m_Formations.Count )
		{
			m_FormationIndex = 0;
		}

		formation.Reset();

		// Blue is always eligible, and green and red join once the traveled distance passes their
		// thresholds. One colour is then picked uniformly for the whole formation, so with all
		// three each has a 1/3 chance.
		m_TempColors.Add(EOrbColor.Blue);

		if( distance >= DifficultyData.FirstEncounterOrb(EOrbColor.Green) )
			m_TempColors.Add(EOrbColor.Green);

		if( distance >= DifficultyData.FirstEncounterOrb(EOrbColor.Red) )
			m_TempColors.Add(EOrbColor.Red);

		int randomColor = Random.Range(0, m_TempColors.Count);
		EOrbColor color = m_TempColors[randomColor];

		int lineIndex = 0;
		while( formation.IsLinesAvailable() )
		{
			OrbLine line = formation.GetNextLine();

			if( line.LeftOccupied )
				GenerateOrb(color, ELevelPath.Left, lineIndex);

			if( line.CenterOccupied )
				GenerateOrb(color, ELevelPath.Middle, lineIndex);

			if( line.RightOccupied )
				GenerateOrb(color, ELevelPath.Right, lineIndex);

			lineIndex++;
		}

		m_FormationCount--;
	}

	void GenerateOrb( EOrbColor color, ELevelPath path, int lineIndex )
	{
		Orb orb = Game.PrefabPickups.GetOrb(color);

		// If no orb of that colour is available, blue is tried; if that fails too, nothing is
		// placed or tracked.
		if( orb == null )
		{
			orb = Game.PrefabPickups.GetOrb(EOrbColor.Blue);
		}

		if( orb )
		{
			orb.SetPathAndDepth(path, ELevelDepth.MiddleLayer);
			orb.SetLineIndex(lineIndex);
			orb.SetAsTarget(false);
			// The orb starts at the origin, shifted along z to the camera's depth.
			orb.transform.position = Vector3.zero;
			orb.transform.position += Vector3.forward * Game.SceneCameraTransform.position.z;
			orb.Activate();

			var player = Game.PlayerManager.Player;
			if( player != null && player.MagnetActive )
			{
				// If the magnet is already active, set it here
				orb.SetMagnetized(Game.PlayerManager.Player.gameObject);
			}
			else
			{
				orb.RemoveMagnetized();
			}

			m_ActiveOrbs.Add(orb);
		}
	}

	bool CanUpdate()
	{
		// Spawning pauses while debug level time is on, without a game or level, when paused,
		// outside level progress, or near a level mark.
		if( Tuner.DebugLevelTime )
			return false;

		if( Game.Instance == null || Game.Level == null )
			return false;

		if( Game.Paused )
			return false;

		if( Game.Level.LevelState != ELevelState.LevelProgress )
			return false;

		if( Game.Level.CloseToLevelMark() )
			return false;

		return true;
	}
}
