/*
 * Pools firework particle systems and launches them at random on-screen positions after random
 * pauses. Init builds the pool once from the prefabs, and Activate arms a run with a launch count
 * and a pause range. While active, Update launches from the free list and moves finished systems
 * from the playing list back to the free list. Stop and Clear end the run, so each pooled system
 * moves between the two lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Fireworks : MonoBehaviour
{
	#region Public properties
	
	public bool Active
	{
		get
		{
			return m_Active;
		}
	}
	
	#endregion

	#region Private fields

	#region From Unity
	
	[SerializeField]
	private Camera targetCamera;

    [SerializeField]
    private int poolCount = 2;

    [SerializeField]
    private GameObject[] prefabs;
    	
	#endregion
	
	#region From code
	
	private SoundManager m_SoundManager;
	private List<ParticleSystem> m_Free;
	private List<ParticleSystem> m_Playing;
	private Vector3 m_TempVector;
	
	private int m_CountTarget;
	private int m_Counter;
	private float m_MinPause;
	private float m_MaxPause;
	private float m_PauseTimer;
	private bool m_Active;
	private bool m_WaitToStop;
	private bool m_EnableSound;
    private bool m_Initialized;
	
	#endregion
	
	#endregion

	
	#region Private, protected methods
    /// <summary>
    /// Runs once. It builds prefabs.Length times poolCount systems: for example, 3 prefabs with
    /// poolCount 2 give 6 systems named firework_1 to firework_6. It then drops the prefab array,
    /// so later calls do nothing.
    /// </summary>
    public void Init()
	{
        if (m_Initialized == false)
        {
            m_SoundManager = GameObject.Find("SoundManager").GetComponent<SoundManager>();
            m_TempVector = new Vector3();

            m_Free = new List<ParticleSystem>();
            m_Playing = new List<ParticleSystem>();

            for ( int j = 0; j < prefabs.Length; ++j )
            {
                for (int i = 0; i < poolCount; ++i)
                {
                    GameObject go = Instantiate(prefabs[j]) as GameObject;
                    LoadingScreen.AddSceneItem(go);
                    if (go != null)
                    {
                        go.name = "firework_" + (m_Free.Count + 1);

                        ParticleSystem p = go.GetComponent<ParticleSystem>();
                        m_Free.Add(p);
                    }
                }
            }
            Shuffle(m_Free);
            m_Active = false;
            m_WaitToStop = false;
            prefabs = null;
            m_Initialized = true;
        }
	}

    /// <summary>
    /// Stops first so playing systems return to the free list, then drops both lists. The null
    /// checks in Update keep it from launching or recycling afterwards.
    /// </summary>
    public void Clear()
    {
        Stop();
        m_Free = null;
        m_Playing = null;
    }
	
	/// <summary>
	/// Swaps each slot with a random slot at or after it. The int overload of Range excludes its
	/// upper bound, so rnd runs from i to Count-1.
	/// </summary>
	private void Shuffle(List<ParticleSystem> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			var tmp = list[i];
			var rnd = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[rnd];
			list[rnd] = tmp;
		}
	}
	
	/// <summary>
	/// Reports false while the game is paused, which freezes the launch timer but not the recycling
	/// of finished systems in Update.
	/// </summary>
	private bool IsActive()
	{
		if (!m_Active)
		{
			return false;
		}
	
		if (Game.Instance != null && Game.Paused)
		{
			return false;
		}
		
		return true;
	}
	
	#endregion
	
	#region Public methods

	/// <summary>
	/// Ignored while a run is active. A count of zero or less means no launch limit. The timer
	/// starts at zero, so the first firework goes off on the next active frame.
	/// </summary>
	public void Activate(int count, float minPause, float maxPause, bool sound)
	{
		if (m_Active)
		{
			return;
		}
		
		m_Counter = 0;
		m_CountTarget = count;
		m_MinPause = minPause;
		m_MaxPause = maxPause;
		m_PauseTimer = 0.0f;
		m_EnableSound = sound;
        m_Active = true;	
	}
	
	/// <summary>
	/// Halts every playing system at once and returns it to the free list without waiting for it to
	/// finish.
	/// </summary>
	public void Stop()
	{
		m_Active = false;
		m_Counter = 0;
		m_CountTarget = 0;
		
		if (m_Playing.Count > 0)
		{
			for (int i = 0; i < m_Playing.Count; ++i)
			{
				if (m_Playing[i] != null)
				{
					var p = m_Playing[i];
					p.Stop();
					m_Free.Add(p);
				}
			}
			
			m_Playing.Clear();
		}
	}
	
	#endregion
	
	#region Ticking methods
	
	private void Update()
	{
		if (m_Initialized == false)
		{	
			return;
		}

		if (IsActive())
		{
			// Once the count is reached, no more fireworks launch. The run stays active until
			// every launched firework has died and been recycled below.
			if (m_WaitToStop)
			{
				if (m_Playing == null)
				{
					m_WaitToStop = false;
					m_Active = false;
				}
				else if (m_Playing.Count == 0)
				{
					m_WaitToStop = false;
					m_Active = false;
				}
			}
			else
			{
				m_PauseTimer -= Time.deltaTime;
				
				if (m_PauseTimer <= 0.0f)
				{
					// With no free system the timer stays at or below zero, so a launch happens on
					// the first frame after one is recycled.
					if (m_Free != null && m_Free.Count > 0)
					{
						m_PauseTimer = UnityEngine.Random.Range(m_MinPause, m_MaxPause);
						var index = UnityEngine.Random.Range(0, m_Free.Count);
						var f = m_Free[index];
						f.transform.position = GetPosition();
						f.Play();
						
						if (m_EnableSound)
						{
							m_SoundManager.PlayFirework();
						}
						
						m_Free.RemoveAt(index);
						m_Playing.Add(f);
						m_Counter++;
						
						// For example, with count 5 the fifth launch sets m_WaitToStop.
						if (m_CountTarget > 0 && m_Counter == m_CountTarget)
						{
							m_WaitToStop = true;
						}
					}
				}
			}
		}
		
		// Runs even when inactive or paused. The index advances only when the entry is kept,
		// because RemoveAt shifts the next entry into slot i.
		if (m_Playing != null && m_Playing.Count > 0)
		{
			for (int i = 0; i < m_Playing.Count;)
			{
				if (!m_Playing[i].IsAlive())
				{
					var dead = m_Playing[i];
					m_Playing.RemoveAt(i);
					m_Free.Add(dead);
				}
				else
				{
					++i;
				}
			}
		}
	}
	
	#endregion
	
	/// <summary>
	/// Converts the screen's bottom-left and top-right corners to world space and picks x and y
	/// inside them with a 5-unit margin on each side. The z value is a tuning depth that differs
	/// while a level is being played with the player alive and the game not over. The vector field
	/// is reused, but Vector3 is a struct, so the caller gets a copy.
	/// </summary>
	private Vector3 GetPosition()
	{
		Vector3 min = targetCamera.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
		Vector3 max = targetCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0.0f));
		m_TempVector.x = UnityEngine.Random.Range(min.x + 5.0f, max.x - 5.0f);
		m_TempVector.y = UnityEngine.Random.Range(min.y + 5.0f, max.y - 5.0f);

        if (Game.Instance && !Game.PlayerManager.PlayerKilled && !Game.IsGameOver())
        {
            m_TempVector.z = Tuner.FireworksDepthInGameLevel;
        }
        else
        {
            m_TempVector.z = Tuner.FireworksDepth;
        }
		
		return m_TempVector;
	}
}
