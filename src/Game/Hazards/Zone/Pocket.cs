/*
 * Holds an ordered queue of hazard encounters for one zone segment, with a minimum and maximum
 * distance stored alongside, and hands the encounters out one at a time. Init must run first,
 * because it creates the list that AddEncounter fills and every other member reads. A cursor walks
 * the list. GetNextEncounter returns the entry at the cursor and advances it, EncounterLeft
 * reports whether entries remain, FirstEncounter reports whether none has been taken yet, and
 * Reset rewinds the cursor without clearing the list. GetSingleTypeEnemy ignores the cursor and
 * scans the whole list.
 */
using System.Collections.Generic;

public struct Encounter
{
    public EHazardZonePhase type;
    public ELevelPath path;
    public ELevelDepth depth;
    public int level;
    public int length;
    public int count;
    public float spawnTime;
    public float waitTime;

    /// <summary>
    /// Each parameter maps one to one onto a field, and hazardType fills type.
    /// </summary>
    public Encounter(EHazardZonePhase hazardType, ELevelPath path, ELevelDepth depth, int level, int length, int count, float spawnTime, float waitTime)
    {
        this.type = hazardType;
        this.path = path;
        this.depth = depth;
        this.level = level;
        this.length = length;
        this.count = count;
        this.spawnTime = spawnTime;
        this.waitTime = waitTime;
    }
}

public class Pocket
{
    List<Encounter> m_Encounters;
    /// <summary>
    /// Index of the entry the next GetNextEncounter call returns. It equals the list count once
    /// every entry has been taken.
    /// </summary>
    int m_EncounterIndex;
    int m_DistanceMin;
    int m_DistanceMax;

    public int DistanceMin { get { return m_DistanceMin; } set { m_DistanceMin = value; } }
    public int DistanceMax { get { return m_DistanceMax; } set { m_DistanceMax = value; } }    
    public int EncounterCount { get { return m_Encounters.Count; } }
    public List<Encounter> Encounters { get { return m_Encounters; } }

    public void Init()
    {
        m_Encounters = new List<Encounter>();
        m_EncounterIndex = 0;
    }

    public bool FirstEncounter()
    {
        return m_EncounterIndex == 0;
    }

    public bool EncounterLeft()
    {
        return m_EncounterIndex < m_Encounters.Count;
    }

    public void Reset()
    {
        m_EncounterIndex = 0;
    }

    public void AddEncounter(Encounter encounter)
    {
        m_Encounters.Add(encounter);
    }

    public void AddEncounter(EHazardZonePhase type, ELevelPath path, ELevelDepth depth, int level, int length, int count, float spawnTime, float waitTime)
    {
        Encounter encounter = new Encounter(type, path, depth, level, length, count, spawnTime, waitTime);
        m_Encounters.Add(encounter);
    }

	public Encounter GetNextEncounter()
	{
        // Reading at index Count throws ArgumentOutOfRangeException, so EncounterLeft is the test
        // to make before calling this.
        Encounter encounter = m_Encounters[m_EncounterIndex];

        m_EncounterIndex++;

		return encounter;
	}

    /// <summary>
    /// Returns the shared enemy type when every encounter that is not a crate or an orb has the
    /// same type, with Car and Copter counted as one type; otherwise returns Invalid. Example: Car,
    /// Crate, Copter returns Car, the first type seen. A list holding only crates and orbs returns
    /// Invalid.
    /// </summary>
    public EHazardZonePhase GetSingleTypeEnemy()
    {
        bool moreThanOneType = false;
        EHazardZonePhase typeEnemy = EHazardZonePhase.Invalid;

        foreach (Encounter encounter in m_Encounters)
        {
            if (moreThanOneType)
                break;

            // If not set the first enemy type, do it
            if (typeEnemy == EHazardZonePhase.Invalid && encounter.type != EHazardZonePhase.Crate && encounter.type != EHazardZonePhase.Orb)
            {
                typeEnemy = encounter.type;
            }
            else
            {
                EHazardZonePhase actualType = encounter.type;

                // Check that current encounter is not crate nor orb
                if (actualType != EHazardZonePhase.Crate && actualType != EHazardZonePhase.Orb)
                {
                    switch (typeEnemy)
                    {
                        // Ground and aerial enemies count as the same type
                        case EHazardZonePhase.Car:
                        case EHazardZonePhase.Copter:
                        {
                            if (actualType != EHazardZonePhase.Car && actualType != EHazardZonePhase.Copter)
                            {
                                moreThanOneType = true;
                            }

                            break;
                        }
                        // Any reference type other than Car or Copter must match exactly.
                        default:
                        {
                            if (typeEnemy != actualType)
                            {
                                moreThanOneType = true;
                            }

                            break;
                        }
                    }
                }
            }
        }
		
		if(moreThanOneType)
			return EHazardZonePhase.Invalid;
			
		return typeEnemy;
    }
}
