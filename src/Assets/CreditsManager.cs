/*
 * Spawns pooled background structures and tracks the active ones, in one of two modes set by the
 * credits flag. In credits mode a countdown drained by Tuner.CreditsTunnelSpeed triggers each
 * spawn, and CanUpdate follows the CreditsManager's Active flag. In game mode a spawn fires once
 * Game.Level.TraveledDistance reaches m_DistanceToNext, or when a ForceSpawn request is set.
 * Activate arms the first spawn and each spawn schedules the next one.
 */
using UnityEngine;

public class StructureManager : MonoBehaviour 
{
	// Constants
	private const int IMMEDIATE_SPAWN_DISTANCE_MARGIN = 150;
	
	[SerializeField] private bool credits;
	[SerializeField] private PrefabStructures prefabStructures;
	
	// Private references
	private CreditsManager m_CreditsManager;
	
	// Privates
	private System.Collections.Generic.List<StructureScript> m_ActiveStructures;
	
	/// <summary>
	/// Traveled-distance threshold for the next game-mode spawn; it starts at 0, so if Activate has
	/// not run, the first eligible frame spawns.
	/// </summary>
	private int m_DistanceToNext;
	
	// For Credits
	private float m_SpawnTimer;
	private float m_SpawnTime;
	
	private bool m_ForceSpawn;
	
	#region Properties
	/// <summary>
	/// A one-shot request that the next game-mode spawn check honors and then clears; credits mode
	/// ignores it.
	/// </summary>
	public bool ForceSpawn
	{
		set
		{
			m_ForceSpawn = value;
		}
	}
	#endregion
	
	// Use this for initialization
	void Start () 
	{
		m_ActiveStructures = new System.Collections.Generic.List<StructureScript>();
		
		if (credits)
		{
			m_CreditsManager = GameObject.Find("CreditsManager").GetComponent<CreditsManager>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (CanUpdate())
		{
			bool spawn = false;
			
			if (credits)
			{
				m_SpawnTimer -= Time.deltaTime * Tuner.CreditsTunnelSpeed;
				if (m_SpawnTimer <= 0)
				{
					spawn = true;
				}
			}
			else
			{
				if (Game.Level.TraveledDistance >= m_DistanceToNext)
				{
					spawn = true;
				}
				
				if (m_ForceSpawn)
				{
					m_ForceSpawn = false;
					spawn = true;
				}
			}

			if (spawn)
			{
				// We'll try to spawn a structure 5 times, in case something fails
				int id;
				StructureScript structure = null;
				int tries = 5;
				// Makes up to five random picks; a null from the prefab lookup leads to another
				// pick, and if all five fail nothing spawns this round.
				for (int i = tries; i > 0; i--)
				{
					if (credits)
					{
						id = Random.Range(0, prefabStructures.StructureCount);
						structure = prefabStructures.GetStructure(id);
					}
					else
					{
						// One in four spawns will attempt to spawn a side thing
						if (Random.Range(1, 5) == 4)
						{
							// Integer Random.Range excludes its max, so this yields 1 or 2, an
							// even split between left and right side structures.
							if (Random.Range(1, 3) == 1)
							{
								id = Random.Range(0, prefabStructures.LeftStructureCount);
								structure = prefabStructures.GetLeftStructure(id);
							}
							else
							{
								id = Random.Range(0, prefabStructures.RightStructureCount);
								structure = prefabStructures.GetRightStructure(id);
							}
						}
						else
						{
							id = Random.Range(0, prefabStructures.StructureCount);
							structure = prefabStructures.GetStructure(id);
						}
					}
					
					if (structure != null)
					{
						structure.Activate();
						m_ActiveStructures.Add(structure);
						break;
					}
				}
				
				// The next spawn is rescheduled even when every try failed, so a failed round
				// waits a full interval.
				if (credits)
				{
					m_SpawnTimer = Random.Range(13.0f, 18.0f);
				}
				else
				{
					SetDistanceToNext(false);
				}
			}	
		}
	}
	
	public void Activate() 
	{
		if (credits)
		{
			// Set the spawn time
			m_SpawnTimer = 0;
		}
		else
		{
			SetDistanceToNext(true); 
		}
	}
	
	/// <summary>
	/// Removes only the first matching entry; a structure not in the list leaves it unchanged.
	/// </summary>
	public void RemoveActiveStructure(StructureScript structure)
	{
		for (int i = 0; i < m_ActiveStructures.Count; i++)
		{
			if (m_ActiveStructures[i] == structure)
			{
				m_ActiveStructures.RemoveAt(i);
				break;
			}
		}
	}
	
	public void ReturnAll()
	{
		if (m_ActiveStructures != null)
		{
			// The loop ends only if each ReturnObject call removes entry 0 from this list, as
			// RemoveActiveStructure does.
			while (m_ActiveStructures.Count > 0)
			{
				m_ActiveStructures[0].ReturnObject();
			}
		}
	}
	
	public void SetDistanceToNext(bool immediate)
	{
		if (credits) return;
		
		if (immediate)
		{
			// Places the first spawn 150 plus 0 to 599 units ahead, so between 150 and 749 units
			// from the current distance.
			m_DistanceToNext = Game.Level.TraveledDistance + IMMEDIATE_SPAWN_DISTANCE_MARGIN + Random.Range (0, 600);	
		}
		else
		{
			int dist = Random.Range(400, 600);
			// Faster tunnels shorten the gap: a multiplier of 1.5 gives a scaler of 0.5, turning a
			// roll of 500 into 250. At a multiplier of 2 or more, the unscaled roll is used.
			float scaler = 2 - Tuner.TunnelSpeedMultiplier;
			if (scaler > 0)
			{
				float newDist = dist * scaler;
				// Halves round away from zero, so 250.5 becomes 251.
				dist = (int)System.Math.Round(newDist, 0, System.MidpointRounding.AwayFromZero);
			}
			m_DistanceToNext = Game.Level.TraveledDistance + dist;
		}
	}
	
	private bool CanUpdate()
	{
		// Disable Background Buildings via the Tuner
		if (!Tuner.EnableBackgroundBuildings)
		{
			return false;
		}
		
		if (credits) 
		{
			return m_CreditsManager.Active;
		}
		else
		{
			if (Game.Instance == null || Game.Level == null)
			{
				return false;
			}
			
			if (Game.Paused)
			{
				return false;
			}
			
			if (Game.Level.LevelState != ELevelState.LevelProgress && Game.Level.LevelState != ELevelState.Warping)
			{
				return false;
			}
		}
		
		return true;
	}
}
