/*
 * Spawns copter thieves carrying pickups on a random timer and tracks the active thieves and their
 * pickups. Update spawns only while the level is in progress and not near a level mark, and the
 * timer counts down only while no thief is active. A successful spawn starts a new random delay,
 * while a failed one retries after three seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickupManager : MonoBehaviour
{
    private const float CHECK_FAILED_TIMER = 3f;

    private List<CopterThief> m_ActiveThiefs;
    private List<Pickup> m_ActivePickups;
    private float m_RandomSpawnTimer;
    private bool m_HazardEnabled;
    private bool m_WaitToGenerate;

    public int ActiveCount
    {
        // A thief and its pickup are added together in Generate, so each spawn adds two to this
        // count.
        get { return m_ActiveThiefs.Count + m_ActivePickups.Count; }
    }

    public List<CopterThief> ActiveThiefs
    {
        get { return m_ActiveThiefs; }
    }

    public List<Pickup> ActivePickups
    {
        get { return m_ActivePickups; }
    }

    void Start()
    {
        m_ActiveThiefs = new List<CopterThief>();
        m_ActivePickups = new List<Pickup>();

        SetRandomTimer();
    }

    void Update()
    {
        if (!CanUpdate()) return;

        if (m_RandomSpawnTimer <= 0f)
        {
            if (Generate())
            {
                SetRandomTimer();
            }
            else
            {
                m_RandomSpawnTimer = CHECK_FAILED_TIMER;
            }
        }
        else if (m_ActiveThiefs.Count == 0)
        {
            // Scaled by game speed, so the countdown slows when the game slows.
            m_RandomSpawnTimer -= Time.deltaTime * Game.SpeedManager.SpeedPercentage;
        }
    }

    /// <summary>
    /// Removes only the first entry with that reference; an object that is not in the list is
    /// ignored.
    /// </summary>
    public void RemoveActiveThief(CopterThief thief)
    {
        for (int i = 0; i < m_ActiveThiefs.Count; ++i)
        {
            if (m_ActiveThiefs[i] == thief)
            {
                m_ActiveThiefs.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveActivePickup(Pickup pickup)
    {
        for (int i = 0; i < m_ActivePickups.Count; ++i)
        {
            if (m_ActivePickups[i] == pickup)
            {
                m_ActivePickups.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// Index 0 is read again on each pass, so these loops end only if each ReturnObject call
    /// removes that entry from its list.
    /// </summary>
    public void ReturnAll()
    {
        if (m_ActiveThiefs != null)
        {
            while (m_ActiveThiefs.Count > 0)
            {
                m_ActiveThiefs[0].ReturnObject();
            }
        }
        if (m_ActivePickups != null)
        {
            while (m_ActivePickups.Count > 0)
            {
                m_ActivePickups[0].ReturnObject();
            }
        }
    }

    private void SetRandomTimer()
    {
        m_RandomSpawnTimer = ConsumableData.GetRandomSpawnTime();
    }

    private bool Generate()
    {
        EConsumableType type = ConsumableData.GetRandomSpawnType();
        return Generate(type);
    }

    private bool Generate(EConsumableType type)
    {
        // Picks one of the first three path values at random, since the upper bound of 3 is
        // exclusive.
        ELevelPath path = (ELevelPath)UnityEngine.Random.Range(0, 3);
        return Generate(type, path);
    }

    private bool Generate(EConsumableType type, ELevelPath path)
    {
        Vector3 position = Vector3.zero;
        // Spawns at the camera's current depth, on the x and y origin.
        position += Vector3.forward * Game.SceneCameraTransform.position.z;

        CopterThief copter = Game.PrefabPickups.GetCopterThief(type);
        ELevelDepth depth = ELevelDepth.MiddleLayer;

        // A null copter from the prefab source makes the spawn fail, and Update then retries after
        // CHECK_FAILED_TIMER.
        if (copter != null)
        {
            copter.SetPath(path);
            copter.SetDepth(depth);
            copter.SetAsTarget(false);

            copter.transform.position = position;
            copter.Activate();

            m_ActiveThiefs.Add(copter);
            m_ActivePickups.Add(copter.Pickup);

            return true;
        }

        return false;
    }

    private bool CanUpdate()
    {
        if (Tuner.DebugLevelTime) return false;

        if (Game.Instance == null || Game.Level == null) return false;
        if (Game.Paused) return false;
        if (Game.Level.LevelState != ELevelState.LevelProgress) return false;
        if (Game.Level.CloseToLevelMark()) return false;

        return true;
    }
}
