/*
 * Loads encounter pockets for six areas from JSON text assets at Start and, during play, hands out
 * their encounters one pocket at a time. ResetAreaPockets fills the valid list for the current
 * area. GetNextEncounter drains the current pocket and then calls SetNextPocket, which picks a
 * random valid pocket whose distance range holds the traveled distance and moves it to the used
 * list. Reset returns used pockets to the valid pool. The GetMax methods scan an area's pockets to
 * size enemy pools ahead of time.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;

public class PocketData : MonoBehaviourSingletonPersistent<PocketData>
{
	/// <summary>
	/// Added to any nonzero maximum returned by the GetMax methods; a zero result stays zero.
	/// </summary>
	const int 							EXTRA_ENEMY_COUNT = 4;
	
	[SerializeField]
	TextAsset[] area1;
	[SerializeField]
	TextAsset[] area2;
	[SerializeField]
	TextAsset[] area3;
	[SerializeField]
	TextAsset[] area4;
	[SerializeField]
	TextAsset[] area5;
	[SerializeField]
	TextAsset[] area6;
	
	/// <summary>
	/// One list per area, index 0 for area1 through 5 for area6, kept in file order and not changed
	/// after Start.
	/// </summary>
	List<Pocket>[]						m_AreaPockets;
	/// <summary>
	/// Pockets still open for selection; m_UsedPockets holds those picked since the last Reset, and
	/// m_TempPockets is the filtered candidate list rebuilt for each pick.
	/// </summary>
	List<Pocket>						m_ValidPockets;
	List<Pocket> 						m_UsedPockets;
	List<Pocket>						m_TempPockets;

	Pocket								m_CurrentPocket;
	Encounter 							m_EmptyEncounter;
	/// <summary>
	/// Whether the last picked pocket held only one enemy type, stored in m_SingleTypePocketEnemy,
	/// so the next pick can avoid repeating that type.
	/// </summary>
	bool								m_SingleTypePocket;
	EHazardZonePhase					m_SingleTypePocketEnemy;

	Dictionary<string, EHazardZonePhase> m_HazardDictionary;
	
	void Start () 
	{
		// Returned when no pocket can be served; its type is Invalid and all its counts and times
		// are zero.
		m_EmptyEncounter = new Encounter(EHazardZonePhase.Invalid, ELevelPath.Rand, ELevelDepth.MiddleLayer, 0, 0, 0, 0, 0);
		m_HazardDictionary = new Dictionary<string, EHazardZonePhase>();
		m_HazardDictionary.Add("Gate", EHazardZonePhase.Pillar);
		m_HazardDictionary.Add("Block", EHazardZonePhase.RoadBlock);
		m_HazardDictionary.Add("Car", EHazardZonePhase.Car);
		m_HazardDictionary.Add("Copter", EHazardZonePhase.Copter);
		m_HazardDictionary.Add("TrainFront", EHazardZonePhase.TrainFront);
		m_HazardDictionary.Add("TrainBack", EHazardZonePhase.TrainBack);
		m_HazardDictionary.Add("Chaser", EHazardZonePhase.Chaser);
		m_HazardDictionary.Add("Interceptor", EHazardZonePhase.Interceptor);
		m_HazardDictionary.Add("Orb", EHazardZonePhase.Orb);
		m_HazardDictionary.Add("Crate", EHazardZonePhase.Crate);
				
		m_AreaPockets = new List<Pocket>[6]{
			new List<Pocket>(), 
			new List<Pocket>(), 
			new List<Pocket>(),
			new List<Pocket>(),
			new List<Pocket>(),
			new List<Pocket>()
		};
		
		m_ValidPockets = new List<Pocket>();
		m_UsedPockets = new List<Pocket>();
		m_TempPockets = new List<Pocket>();
		
		Pocket pocket;
		
		for(int i=0; i<m_AreaPockets.Length; i++)
		{
			TextAsset[] areaData = null;
			switch(i+1)
			{
			case 1:
				areaData = area1;
				break;
			case 2:
				areaData = area2;
				break;
			case 3:
				areaData = area3;
				break;
			case 4:
				areaData = area4;
				break;
			case 5:
				areaData = area5;
				break;
			case 6:
				areaData = area6;
				break;
			}
			
			for(int k=0; k<areaData.Length; k++)
			{
				string file = areaData[k].ToString();
				List<object> json = Json.Deserialize(file) as List<object>;
				
				// The header row sets the distance range for every pocket in the file: the minimum
				// is a string and the maximum a number, which MiniJSON yields as long.
				List<object> row = json[0] as List<object>;
				int distMin = int.Parse(row[0] as string);
				int distMax = (int)((long)row[1]);
								
				pocket = null;
				
				// A row with an empty first cell starts a new pocket and stores the previous one.
				// The first row after the header must therefore be such a row, and a pocket is
				// kept only if another empty row follows it.
				for(int j=1; j<json.Count; ++j)
				{
					row = json[j] as List<object>;
					string pocketCheck = row[0] as string;
					
					if(pocketCheck.Equals(string.Empty))
					{
						if(pocket != null)
						{
							m_AreaPockets[i].Add(pocket);
						}
						
						pocket = new Pocket();
						pocket.Init();
						pocket.DistanceMin = distMin;
						pocket.DistanceMax = distMax;
						
						continue;
					}
					else
					{
						pocket.AddEncounter(CreateEncounter(row));
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns a row of [type, level, path, length, count, spawnTime, waitTime] into an Encounter.
	/// Integer cells must arrive as long, while both times go through Convert.ToSingle, so whole
	/// and fractional numbers both work. Unknown type names stay Invalid.
	/// </summary>
	Encounter CreateEncounter(List<object> row)
	{
		string typeString = row[0] as string;
		EHazardZonePhase type = EHazardZonePhase.Invalid;
		foreach(KeyValuePair<string, EHazardZonePhase> val in m_HazardDictionary)
		{
			if(val.Key == typeString)
			{
				type = val.Value;
				break;
			}
		}
		
		int level = (int)((long)row[1]);
		
		string pathString = row[2] as string;
		// Center and Middle both map to Middle; any other text gives Rand.
		ELevelPath path = ELevelPath.Count;
		if(pathString.Equals("Left"))
			path = ELevelPath.Left;
		else if(pathString.Equals("Right"))
			path = ELevelPath.Right;
		else if(pathString.Equals("Center") || pathString.Equals("Middle"))
			path = ELevelPath.Middle;
		else
			path = ELevelPath.Rand;
		
		int length = (int)((long)row[3]);
		
		int count =  (int)((long)row[4]);
		
		float spawnTime = System.Convert.ToSingle(row[5]);
		float waitTime = System.Convert.ToSingle(row[6]);
		
		// Only Copter encounters go on the top layer.
		ELevelDepth depth = ELevelDepth.MiddleLayer;
		
		switch(type)
		{
		case EHazardZonePhase.Copter:
			depth = ELevelDepth.TopLayer;
			break;
		}
		
		Encounter e = new Encounter
		(type, path, depth, level, length, count, spawnTime, waitTime);
		
		return e;
	}
	
	/// <summary>
	/// Consecutive pockets that share a distance range form a group. Each pocket sums count over
	/// encounters of the given type and level, each group keeps its largest sum, and the result is
	/// the largest group value plus EXTRA_ENEMY_COUNT. Because this takes the maximum of maxima, it
	/// equals the largest single-pocket sum: sums of 3 and 5 in one group and 2 in another give 5 +
	/// 4 = 9.
	/// </summary>
	public int GetMaxEnemyCount(EHazardZonePhase type, int level, int areaIndex)
	{
		List<Pocket> pockets = m_AreaPockets[areaIndex];
		
		int groupDistMin = -1;
		int groupDistMax = -1;
		
		int enemyCount = 0;
		int biggestCountInGroup = 0;
		
		for(int i=0; i<pockets.Count; i++)
		{
			if(pockets[i].DistanceMin != groupDistMin || pockets[i].DistanceMax != groupDistMax)
			{
				groupDistMin = pockets[i].DistanceMin;
				groupDistMax = pockets[i].DistanceMax;
				
				if(enemyCount > biggestCountInGroup)
				{
					biggestCountInGroup = enemyCount;
				}
				
				enemyCount = 0;
			}
			
			int localCount = 0;
			
			List<Encounter> encounters = pockets[i].Encounters;
			for(int j=0; j<encounters.Count; j++)
			{
				if(encounters[j].type == type)
				{
					if(encounters[j].level == level)
					localCount += encounters[j].count;
				}
			}
			
			if(localCount > enemyCount)
			{
				enemyCount = localCount;
			}
		}
		
		if(enemyCount > biggestCountInGroup)
		{
			biggestCountInGroup = enemyCount;
		}
		
		if(biggestCountInGroup > 0)
		{
			biggestCountInGroup += EXTRA_ENEMY_COUNT;
		}
		
		return biggestCountInGroup;
	}

	/// <summary>
	/// Same scan as the overload above, except an encounter counts only when its path is Rand or
	/// equals the given path, so random-lane enemies are counted for every lane.
	/// </summary>
	public int GetMaxEnemyCount(EHazardZonePhase type, ELevelPath path, int level, int areaIndex)
	{
		List<Pocket> pockets = m_AreaPockets[areaIndex];

		int groupDistMin = -1;
		int groupDistMax = -1;
		
		int enemyCount = 0;
		int biggestCountInGroup = 0;

		for(int i=0; i<pockets.Count; i++)
		{
			if(pockets[i].DistanceMin != groupDistMin || pockets[i].DistanceMax != groupDistMax)
			{
				groupDistMin = pockets[i].DistanceMin;
				groupDistMax = pockets[i].DistanceMax;
				
				if(enemyCount > biggestCountInGroup)
				{
					biggestCountInGroup = enemyCount;
				}
				
				enemyCount = 0;
			}

			int localCount = 0;
		
			List<Encounter> encounters = pockets[i].Encounters;
			for(int j=0; j<encounters.Count; j++)
			{
				if(encounters[j].type == type)
				{
					if(encounters[j].level == level && (encounters[j].path == ELevelPath.Rand || encounters[j].path == path))
					{
						localCount += encounters[j].count;
					}
				}
			}

			if(localCount > enemyCount)
			{
				enemyCount = localCount;
			}
		}

		if(enemyCount > biggestCountInGroup)
		{
			biggestCountInGroup = enemyCount;
		}		
		
		if(biggestCountInGroup > 0)
		{
			biggestCountInGroup += EXTRA_ENEMY_COUNT;
		}
			
		return biggestCountInGroup;
	}
	
	/// <summary>
	/// Reverse selects TrainBack encounters and otherwise TrainFront; their counts for the matching
	/// level are summed, with the same per-pocket maximum plus EXTRA_ENEMY_COUNT.
	/// </summary>
	public int GetMaxTrainEngineCount(bool reverse, int level, int areaIndex)
	{
		List<Pocket> pockets = m_AreaPockets[areaIndex];
		
		int groupDistMin = -1;
		int groupDistMax = -1;
		
		int enemyCount = 0;
		int biggestCountInGroup = 0;
				
		for(int i=0; i<pockets.Count; i++)
		{
			if(pockets[i].DistanceMin != groupDistMin || pockets[i].DistanceMax != groupDistMax)
			{
				groupDistMin = pockets[i].DistanceMin;
				groupDistMax = pockets[i].DistanceMax;

				if(enemyCount > biggestCountInGroup)
				{
					biggestCountInGroup = enemyCount;
				}
				
				enemyCount = 0;
			}
			
			int localCount = 0;
			List<Encounter> encounters = pockets[i].Encounters;
			
			for(int j=0; j<encounters.Count; j++)
			{
				if(reverse)
				{
					if(encounters[j].type == EHazardZonePhase.TrainBack)
					{
						if(encounters[j].level == level)
						localCount += encounters[j].count;
					}
				}
				
				if(!reverse)
				{
					if(encounters[j].type == EHazardZonePhase.TrainFront)
					{
						if(encounters[j].level == level)
						localCount += encounters[j].count;
					}	
				}
			}

			if(localCount > enemyCount)
			{
				enemyCount = localCount;
			}
		}

		if(enemyCount > biggestCountInGroup)
		{
			biggestCountInGroup = enemyCount;
		}		
		
		if(biggestCountInGroup > 0)
		{
			biggestCountInGroup += EXTRA_ENEMY_COUNT;
		}
			
		return biggestCountInGroup;
	}
	
	/// <summary>
	/// Works like GetMaxTrainEngineCount but weights each train by its length, so two trains of
	/// length 3 in one pocket give 6, returned as 10.
	/// </summary>
	public int GetMaxTrainCargoCount(bool reverse, int level, int areaIndex)
	{
		List<Pocket> pockets = m_AreaPockets[areaIndex];
		
		int groupDistMin = -1;
		int groupDistMax = -1;
		
		int carCount = 0;
		int biggestCountInGroup = 0;
				
		for(int i=0; i<pockets.Count; i++)
		{
			if(pockets[i].DistanceMin != groupDistMin || pockets[i].DistanceMax != groupDistMax)
			{
				groupDistMin = pockets[i].DistanceMin;
				groupDistMax = pockets[i].DistanceMax;

				if(carCount > biggestCountInGroup)
				{
					biggestCountInGroup = carCount;
				}
				
				carCount = 0;
			}
			
			int localCount = 0;
			List<Encounter> encounters = pockets[i].Encounters;
			for(int j=0; j<encounters.Count; j++)
			{
				if(reverse)
				{
					if(encounters[j].type == EHazardZonePhase.TrainBack)
					{
						if(encounters[j].level == level)
						localCount += encounters[j].count * encounters[j].length;
					}
				}
				
				if(!reverse)
				{
					if(encounters[j].type == EHazardZonePhase.TrainFront)
					{
						if(encounters[j].level == level)
						localCount += encounters[j].count * encounters[j].length;
					}	
				}
			}

			if(localCount > carCount)
			{
				carCount = localCount;
			}
		}

		if(carCount > biggestCountInGroup)
		{
			biggestCountInGroup = carCount;
		}		
		
		if(biggestCountInGroup > 0)
		{
			biggestCountInGroup += EXTRA_ENEMY_COUNT;
		}
			
		return biggestCountInGroup;
	}
	
	/// <summary>
	/// True when the next GetNextEncounter call will choose a new pocket.
	/// </summary>
	public bool IsNextPocket()
	{
		if(m_CurrentPocket == null)
		{
			return true;
		}
		else if(!m_CurrentPocket.EncounterLeft())
		{
			return true;
		}	
		
		return false;
	}
	
	/// <summary>
	/// Serves from the current pocket while it has encounters left. Otherwise it picks a new pocket
	/// and serves that pocket's first encounter, or returns m_EmptyEncounter when no pocket fits or
	/// the chosen one is empty.
	/// </summary>
	public Encounter GetNextEncounter()
	{
		if(m_CurrentPocket != null && m_CurrentPocket.EncounterLeft())
		{
			return m_CurrentPocket.GetNextEncounter();
		}
		else
		{
			SetNextPocket();
			if(m_CurrentPocket == null)
			{
				return m_EmptyEncounter;
			}
			
			if(m_CurrentPocket.EncounterLeft())
			{
				return m_CurrentPocket.GetNextEncounter();
			}
			else
			{
				return m_EmptyEncounter;
			}
		}
	}
	
	/// <summary>
	/// Drops the current pocket even if it still has encounters, so the next GetNextEncounter call
	/// picks a new one.
	/// </summary>
	public void MoveToNextPocket()
	{
		if(m_CurrentPocket != null)
		{
			m_CurrentPocket = null;
		}
	}
	
	void SetNextPocket()
	{
		m_CurrentPocket = null;
		
		bool tempPocketsEmpty = false;
		// With at most one valid pocket left, used pockets rejoin the pool before the pick; the
		// flag records that this Reset has already run.
		if(m_ValidPockets.Count <= 1)
		{
			Reset();
			tempPocketsEmpty = true;
		}
		
		int randPocketIndex = -1;
		SetTempPockets();
		randPocketIndex = GetRandomPocketIndex();

		// If nothing fits the traveled distance and no Reset has run yet, used pockets are
		// recycled and the pick is tried once more.
		if(randPocketIndex == -1 && !tempPocketsEmpty)
		{
			Reset();
			SetTempPockets();
			randPocketIndex = GetRandomPocketIndex();
		}
		
		if(randPocketIndex != -1)
		{
			m_CurrentPocket = m_TempPockets[randPocketIndex];
			// The chosen pocket moves from the valid list to the used list, so it cannot be picked
			// again until the next Reset.
			for(int i=0; i<m_ValidPockets.Count; i++)
			{
				if(m_ValidPockets[i] == m_TempPockets[randPocketIndex])
				{
					m_UsedPockets.Add(m_ValidPockets[i]);
					m_ValidPockets.RemoveAt(i);
				}
			}
			CheckPocketVariation();
		}
	}
	
	void SetTempPockets()
	{
		m_TempPockets.Clear();
		
		// After a single-type pocket, candidates with the same single enemy type are left out; if
		// that leaves none, every valid pocket becomes a candidate.
		if(m_SingleTypePocket)
		{
			for(int i=0; i<m_ValidPockets.Count; ++i)
			{
				if(m_ValidPockets[i].GetSingleTypeEnemy() != m_SingleTypePocketEnemy)
					m_TempPockets.Add(m_ValidPockets[i]);
			}
			
			if(m_TempPockets.Count == 0)
			{
				for(int i=0; i<m_ValidPockets.Count; ++i)
				{
					m_TempPockets.Add(m_ValidPockets[i]);
				}
			}
		}	
		else
		{
			for(int i=0; i<m_ValidPockets.Count; ++i)
			{
				m_TempPockets.Add(m_ValidPockets[i]);
			}
		}
	}
	
	void CheckPocketVariation()
	{
		// Any value other than Invalid turns the repeat filter on for the next pick.
		m_SingleTypePocketEnemy = m_CurrentPocket.GetSingleTypeEnemy();

		switch(m_SingleTypePocketEnemy)
		{
		case EHazardZonePhase.Invalid:
			m_SingleTypePocket = false;
			break;
		default:
			m_SingleTypePocket = true;
			break;
		}
	}
	
	/// <summary>
	/// Call this on entering an area. It copies the pockets of AreaData.AreaIndex into the valid
	/// list, then lets Reset sort them and clear the single-type filter.
	/// </summary>
	public void ResetAreaPockets()
	{
		int areaIndex = AreaData.AreaIndex;
		
		m_UsedPockets.Clear();
		m_ValidPockets.Clear();
		m_TempPockets.Clear();

		for(int i=0; i<m_AreaPockets[areaIndex].Count; i++)
		{
			m_ValidPockets.Add(m_AreaPockets[areaIndex][i]);
		}
		Reset();
	}
	
	/// <summary>
	/// Resets each used pocket before it rejoins the valid list, then sorts with
	/// SortUtils.SortByMinDistance; GetRandomPocketIndex relies on that order to find a run of
	/// fitting pockets.
	/// </summary>
	void Reset()
	{
		while(m_UsedPockets.Count > 0)
		{
			Pocket pocket = m_UsedPockets[0];
			pocket.Reset();
			m_ValidPockets.Add(pocket);
			m_UsedPockets.RemoveAt(0);
		}
		
		m_ValidPockets.Sort(SortUtils.SortByMinDistance);
		
		m_CurrentPocket = null;

		m_SingleTypePocketEnemy = EHazardZonePhase.Invalid;
		m_SingleTypePocket = false;
	}
	
	/// <summary>
	/// Takes the first and last candidate indices whose range holds Game.Level.TraveledDistance and
	/// picks uniformly between them. For pockets 0-300, 200-600, 400-900 and 1000-2000 at distance
	/// 500, indices 1 and 2 fit, and Random.Range(1, 3) returns one of them. Returns -1 when none
	/// fits. Promo mode ignores distance.
	/// </summary>
	int GetRandomPocketIndex()
	{
		int rangeMin = -1;
		int rangeMax = -1;
		
		if(Tuner.PromoMode)
		{
			rangeMin = 0;
			rangeMax = m_TempPockets.Count - 1;
		}
		else
		{
			int dist = Game.Level.TraveledDistance;
			
			for(int i=0; i<m_TempPockets.Count; i++)
			{
				if(m_TempPockets[i].DistanceMin <= dist && m_TempPockets[i].DistanceMax >= dist)
				{
					if(rangeMin == -1)
					{
						rangeMin = i;
					}
					rangeMax = i;
				}
			}

			if(rangeMin == -1 || rangeMax == -1)
			{
				return -1;	
			}
		}
		
		// The int overload excludes its upper bound, hence the plus one.
		return Random.Range(rangeMin, rangeMax+1);
	}
}
