/*
 * Drives a ship transform through a short run of randomly ordered rotation and scale poses, ending
 * on a given final pose. Start shuffles the serialized rotations and splits the fixed duration
 * into equal steps. Activate sets up the first step, and each Update interpolates that step and
 * calls ChangeRotation when it completes, until the total time runs out.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuLaunchPoses : MonoBehaviour
{
	private const float SEGMENT_DURATION = 1.162f; // Duration of the take over animation.

	[SerializeField]
	private int stepCount;
	[SerializeField]
	private float scaleMin;
	[SerializeField]
	private float scaleMax;

	[SerializeField]
	private Vector3[] stepRotations;

	private List<Vector3> m_Rotations;

	private Transform m_ShipTransform;

	private Vector3 m_TempVector;

	private Vector3 m_FinalRotation;
	private Vector3 m_FinalScale;

	private Vector3 m_CurrentRotation;
	private Vector3 m_RotationStart;
	private Vector3 m_RotationGoal;

	private Vector3 m_CurrentScale;
	private Vector3 m_ScaleStart;
	private Vector3 m_ScaleGoal;

	private Vector3 m_DefaultScale;

	private float m_TotalTime;
	private float m_StepTime;
	private float m_Timer;

	private int m_StepCounter;

	private bool m_Active;

	#region UnityCallbacks
	private void Start()
	{
		m_TempVector = new Vector3();

		m_RotationStart = new Vector3();
		m_RotationGoal = new Vector3();

		m_ScaleStart = new Vector3();
		m_ScaleGoal = new Vector3();

		m_Rotations = new List<Vector3>();
		for (int i = 0; i < stepRotations.Length; ++i)
			m_Rotations.Add(stepRotations[i]);
		ShuffleRotations(m_Rotations);

		m_TotalTime = SEGMENT_DURATION;
		// For example, stepCount 4 gives 1.162 / 4 = 0.2905 s per step.
		m_StepTime = m_TotalTime/stepCount;
	}

	private void Update()
	{
		if (!m_Active)
			return;

		m_TotalTime -= Time.deltaTime;
		m_Timer += Time.deltaTime;

		// Clamping lets the exact equality test below fire once the step is complete.
		if (m_Timer > m_StepTime)
			m_Timer = m_StepTime;
			
		float percentage = m_Timer/m_StepTime;

		m_TempVector = Vector3.Lerp(m_RotationStart, m_RotationGoal, percentage);
		m_ShipTransform.localRotation = Quaternion.Euler(m_TempVector);
		m_CurrentRotation = m_TempVector;

		m_TempVector = Vector3.Lerp(m_ScaleStart, m_ScaleGoal, percentage);
		m_ShipTransform.localScale = m_TempVector;
		m_CurrentScale = m_TempVector;

		if (m_TotalTime <= 0f)
			m_Active = false;
		else if (m_Timer == m_StepTime)
			ChangeRotation();
	}
	#endregion

	#region Public Methods
	public void Activate(Transform shipTransform, Vector3 startRotation, Vector3 finalRotation, 
	                     Vector3 startScale, Vector3 finalScale, Vector3 defaultScale)
	{
		m_DefaultScale = defaultScale;
		m_ShipTransform = shipTransform;
		m_FinalRotation = finalRotation;
		m_FinalScale = finalScale;
		m_CurrentRotation = startRotation;
		m_CurrentScale = startScale;
		// Activate must come after Start, which creates the rotation list.
		ChangeRotation();
		m_Active = true;
	}
	#endregion

	private void ChangeRotation()
	{
		m_Timer = 0f;

		m_StepCounter++;

		// rotations
		m_RotationStart = m_CurrentRotation;
		// The last step targets the final rotation and scale. Earlier steps pop the next shuffled
		// rotation, so stepRotations needs at least stepCount - 1 entries, or the list index
		// throws.
		if (m_StepCounter == stepCount)
			m_RotationGoal = m_FinalRotation;
		else
		{
			m_RotationGoal = m_Rotations[0];
			m_Rotations.RemoveAt(0);
		}

		// scales
		m_ScaleStart = m_CurrentScale;
		if (m_StepCounter == stepCount)
			m_ScaleGoal = m_FinalScale;
		else
		{
			// An intermediate scale is (random factor + 3) times the default scale per axis:
			// factor 0.5 with default (1, 2, 1) gives (3.5, 7, 3.5).
			float factor = Random.Range(scaleMin, scaleMax);
			m_ScaleGoal.x = factor + 3f;
			m_ScaleGoal.y = factor + 3f;
			m_ScaleGoal.z = factor + 3f;
			m_ScaleGoal.x *= m_DefaultScale.x;
			m_ScaleGoal.y *= m_DefaultScale.y;
			m_ScaleGoal.z *= m_DefaultScale.z;
		}
	}

	private void ShuffleRotations(List<Vector3> list)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			Vector3 temp = list[i];
			// The integer Random.Range excludes its upper bound, so each slot swaps with itself or
			// a later slot, which is a Fisher–Yates shuffle.
			int random = UnityEngine.Random.Range(i, list.Count);
			list[i] = list[random];
			list[random] = temp;
		}
	}
}
