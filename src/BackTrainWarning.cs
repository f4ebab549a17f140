/*
 * Animates a warning icon that sweeps from a start position to an end position in three phases,
 * Slow, Normal and Fast, each lasting about a third of the duration given to Activate. Init must
 * run first, because it hides the icon and sizes the per-phase arrays from waves. Activate then
 * fills each phase's sweep time and sweep count and starts the Slow phase through NextState.
 * Update drives the sweeps until the Fast phase runs out, after which the icon is hidden again.
 */
using UnityEngine;

public class BackTrainWarning : MonoBehaviour {
    public enum EState
	{
		Slow		= 0,
		Normal		= 1,
		Fast		= 2,
		Idle		= 3
	}

    [SerializeField]
    private int[]       waves;

    private GameObject  m_Icon;
    private Vector3     m_StartPos;
    private Vector3     m_EndPos;
    private float[]     m_MoveTimes;
    private float       m_MoveTimer;
    private EState      m_State;
    private int[]       m_IconCounts;
    private bool        m_Active;

    public bool Active { get { return m_Active; } }
    public EState State { get { return m_State; } }

    public void Init(GameObject icon, Vector3 startPos, Vector3 endPos)
    {
        m_Icon = icon;
        m_Icon.layer = LayerUtils.LAYER_ID_HIDDEN;
        m_StartPos = startPos;
        m_EndPos = endPos;

        int waveEntryCount = waves.Length;
        m_MoveTimes  = new float[waveEntryCount];
        m_IconCounts = new int[waveEntryCount];
        m_State = EState.Idle;
        m_Active = false;
    }

    public void Activate(float duration)
    {
        // Example: duration 9 with waves {2, 3, 4} gives trainTime 3, sweep times 1.5, 1 and 0.75,
        // and counts 2, 3 and 4, so each phase lasts about 3 seconds. waves needs entries at
        // indexes 0 to 2, the values of Slow, Normal and Fast.
        float trainTime = duration * (1.0f / 3.0f);
        for (int i = 0; i < m_MoveTimes.Length; ++i)
        {
            m_MoveTimes[i]  = trainTime / waves[i];
            m_IconCounts[i] = waves[i];
        }

        m_Icon.layer = LayerUtils.LAYER_ID_DEFAULT;
        NextState();
    }

	void Update()
	{
        if (!m_Active)
        {
            return;
        }
        
        int stateIndex = (int)m_State;
		float moveTime = m_MoveTimes[stateIndex];
        if (m_MoveTimer < moveTime)
		{
            float speedPercentage = Game.SpeedManager.SpeedPercentage;
            m_MoveTimer += Time.deltaTime * speedPercentage;

            if (m_MoveTimer > moveTime)
            {
                m_MoveTimer = moveTime;
            }

            float percentage = m_MoveTimer / moveTime;
			m_Icon.transform.position = Vector3.Lerp(m_StartPos, m_EndPos, percentage);
        }
		else
		{
            m_MoveTimer = 0.0f;
			m_Icon.transform.position = m_StartPos;
			// The count runs to -1 rather than 0 because NextState primes the timer to the full
			// move time. The first frame of a phase therefore lands here and spends one decrement
			// before any sweep starts.
			m_IconCounts[stateIndex]--;
            if (m_IconCounts[stateIndex] == -1)
            {
                NextState();
            }
		}
	}

	void NextState()
    {
        switch (m_State)
        {
			case EState.Idle:
				m_State = EState.Slow;
                m_Active = true;
				break;
			case EState.Slow:
				m_State = EState.Normal;
				break;
			case EState.Normal:
				m_State = EState.Fast;
				break;
			case EState.Fast:
                // finished
				m_Icon.layer = LayerUtils.LAYER_ID_HIDDEN;
				m_State = EState.Idle;
				m_Active = false;
				break;
        }

		if (m_State != EState.Idle)
		{
			int stateIndex = (int)m_State;
			m_MoveTimer = m_MoveTimes[stateIndex];
		}
    }
}
