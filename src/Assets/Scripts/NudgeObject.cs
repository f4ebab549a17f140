using UnityEngine;

/////////////////////////////////////////////////////
/// The short push a shot gives the ship or a weapon: on EnableNudge the object jumps by the
/// nudge offset (local space) and eases back to where it was over the nudge time.
/////////////////////////////////////////////////////
public class NudgeObject : MonoBehaviour
{
	private Transform m_MyTransform;
	private Vector3 m_RestPosition;
	private Vector3 m_Nudge;
	private float m_MaxTime;
	private float m_Timer;
	private bool m_Nudging;

	public void SetNudge(float maxTime, float nudgeX, float nudgeY, float nudgeZ)
	{
		m_MaxTime = maxTime;
		m_Nudge = new Vector3(nudgeX, nudgeY, nudgeZ);
	}

	public void EnableNudge()
	{
		if (!m_Nudging)
		{
			m_MyTransform = gameObject.transform;
			m_RestPosition = m_MyTransform.localPosition;
		}

		m_Timer = 0.0f;
		m_Nudging = true;
		m_MyTransform.localPosition = m_RestPosition + m_Nudge;
	}

	private void Update()
	{
		if (!m_Nudging)
		{
			return;
		}

		if (Game.Paused)
		{
			return;
		}

		m_Timer += Time.deltaTime;

		float progress = 1.0f;
		if (m_MaxTime > 0.0f)
		{
			progress = Mathf.Clamp01(m_Timer / m_MaxTime);
		}

		m_MyTransform.localPosition = m_RestPosition + m_Nudge * (1.0f - progress);

		if (progress >= 1.0f)
		{
			m_Nudging = false;
		}
	}

	private void OnDisable()
	{
		// Don't leave the object pushed out when it goes away mid-nudge.
		if (m_Nudging)
		{
			m_MyTransform.localPosition = m_RestPosition;
			m_Nudging = false;
		}
	}
}
