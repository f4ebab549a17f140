/*
 * Slides one sliced pillar half sideways. SetActive captures the current local position and
 * restarts the timer. Then each unpaused frame adds the curve value, evaluated at speed-scaled
 * time, to that start x. Reset stops it; the transform is cached in Start, so SetActive needs
 * Start to have run.
 */
using UnityEngine;

public class PillarPiece : MonoBehaviour
{	
	[SerializeField]
	private AnimationCurve m_AnimationCurveX;

	private Transform m_MyTransform;
	private Vector3 m_StartPos;
	private Vector3 m_TempVector;
	private float m_CurveTimer;
	private bool m_Active;

	void Start()
	{
		this.m_MyTransform = gameObject.transform;
		this.m_Active = false;
	}

	public void Reset()
	{
		this.m_Active = false;
	}

	public void SetActive()
	{
		this.m_StartPos = this.m_MyTransform.localPosition;
		this.m_CurveTimer = 0.0f;

		this.m_Active = true;
	}

	void Update()
	{
		if (!CanUpdate())
		{
			return;
		}

		if (this.m_Active)
		{
			this.m_CurveTimer += Time.deltaTime * Game.SpeedManager.SpeedPercentage;

			this.m_TempVector = this.m_StartPos;
			this.m_TempVector.x += this.m_AnimationCurveX.Evaluate(this.m_CurveTimer);

			this.m_MyTransform.localPosition = this.m_TempVector;
		}
	}

	#region Private methods
	private bool CanUpdate()
	{
		if (Game.Paused)
		{
			return false;
		}
		return true;
	}
	#endregion
}
