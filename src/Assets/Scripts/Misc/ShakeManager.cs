/*
 * Jitters GameObjects' local positions for a set time, then puts them back. The first Activate
 * call builds a pool of 20 Shake slots, and AddShake and RemoveShake need that to have run.
 * AddShake fills the first free slot. Each frame, Update counts down every active slot and, every
 * 0.05 seconds, places the object at its saved position plus a random x and y offset. When the
 * time runs out, or RemoveShake is called, the object goes back to its saved position and the slot
 * is freed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeManager : MonoBehaviour
{
	// Private data structures
	private struct Shake
	{
		public GameObject gameObject;
		public Transform transform;
		public Vector3 origPosition;
		public float strength;
		public float duration;
		public float pauseTime;
		public bool active;


	}
	// Private member variables
	private List<Shake> m_ShakeList;
	private Vector3 m_TempVector;
	private bool m_Initialized = false;


	static float PAUSE_TIME = 0.05f;

	// Public member functions
	public void Activate()
	{
		Init();
	}
	public void Clear()
	{
		if (m_ShakeList != null)
		{
			m_ShakeList.Clear();
		}
	}

	// Private member functions
	private void Init()
	{
		if (m_Initialized == false)
		{
			m_ShakeList = new List<Shake>();

			// The loop fills all 20 slots with inactive entries, so once every slot is active
			// AddShake does nothing.
			m_ShakeList.Capacity = 20;
			for (int i = 0; i < m_ShakeList.Capacity; i++)
			{
				Shake shake = new Shake();
				shake.active = false;
				m_ShakeList.Add(shake);
			}
			m_TempVector = new Vector3();
			m_Initialized = true;
		}
	}
	private void Update()
	{
		if (m_Initialized == false)
			return;
		
		if (Tuner.PromoMode == true)
		{
			return;
		}

		for (int i = 0; i < m_ShakeList.Count; i++)
		{
			if (m_ShakeList[i].active == true)
			{
				// Shake is a struct, so this is a copy that must be written back into the list
				// below.
				Shake shake = m_ShakeList[i];
				if (shake.duration > 0.0f)
				{
					shake.duration -= Time.deltaTime;
					shake.pauseTime -= Time.deltaTime;

					// pauseTime starts at zero, so the first frame moves the object at once. Each
					// offset is taken from origPosition, so it does not build up: with strength
					// 0.1, x and y each stay within 0.1 of the start.
					if (shake.pauseTime <= 0.0f)
					{
						shake.pauseTime = PAUSE_TIME;
						m_TempVector = shake.origPosition;
						float shakeAmount = UnityEngine.Random.Range(-shake.strength, shake.strength);
						m_TempVector.x += shakeAmount;
						shakeAmount = UnityEngine.Random.Range(-shake.strength, shake.strength);
						m_TempVector.y += shakeAmount;

						shake.transform.localPosition = m_TempVector;
					}
				}
				else
				{
					shake.transform.localPosition = shake.origPosition;
					shake.active = false;
				}
				m_ShakeList[i] = shake;
			}
		}
	}
	public void AddShake(GameObject obj, float strength, float duration)
	{
		for (int i = 0; i < m_ShakeList.Count; i++)
		{
			if (m_ShakeList[i].active == false)
			{
				Shake shake = m_ShakeList[i];
				shake.gameObject = obj;
				shake.transform = obj.transform;
				shake.origPosition = obj.transform.localPosition;
				shake.strength = strength;
				shake.duration = duration;
				shake.pauseTime = 0.0f;

				shake.active = true;
				m_ShakeList[i] = shake;
				return;
			}
		}
	}
	public void RemoveShake(GameObject obj)
	{
		for (int i = 0; i < m_ShakeList.Count; i++)
		{
			if (m_ShakeList[i].active == true)
			{
				// Only the first matching slot is cleared, so a second shake on the same object
				// keeps running.
				if (m_ShakeList[i].gameObject == obj)
				{
					Shake shake = m_ShakeList[i];
					shake.transform.localPosition = shake.origPosition;
					shake.active = false;
					m_ShakeList[i] = shake;
					return;
				}
			}
		}
	}
}
