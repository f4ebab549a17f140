using UnityEngine;
using System.Collections;

// This class is used to manage doing camera lerps and pans from one position
// and rotation to another. This class will take 2 cameras and pan from one to the 
// next. and visa versa. This can be a straight 180 degree spin on its axis 
// or visa versa. this can be used to do a wipe in that one camera can be the 
// main backing and a different render texture maipulated to display on top of 
// the mesh like a ui type element.
public class CameraToCameraPan : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until then, and the last instance started replaces earlier ones.
	/// </summary>
	public static CameraToCameraPan Use;

	private Vector3 m_StartRotation;
	private Vector3 m_TargetRotation;
	private Vector3 m_PositionChange;
	private Vector3 m_RotationChange;

	#region Properties
	
	public Vector3 PositionChange
	{
		get { return m_PositionChange; }
	}

	public Vector3 RotationChange
	{
		get { return m_RotationChange; }
	}

	#endregion

	private void Start()
	{
		Use = this;

		m_PositionChange = Vector3.zero;
		m_RotationChange = Vector3.zero;
	}

	// pan from one camera to another
	public void StartCameraPan(Camera sourceCamera, Camera targetCamera, float duration)
	{
		StartCameraPan(sourceCamera, targetCamera, duration, true);
	}

	// pan from one camera to another
	public void StartCameraPan(Camera sourceCamera, Camera targetCamera, float duration, bool rotation)
	{
		Vector3 startPosition = sourceCamera.transform.position;
		// eulerAngles come back in the range 0 to 360.
		Vector3 startRotation = sourceCamera.transform.rotation.eulerAngles;
		Vector3 targetPosition = targetCamera.transform.position;
		Vector3 targetRotation = targetCamera.transform.rotation.eulerAngles;

		// FixRotation stores its results in fields, which are read back on the next lines.
		FixRotation(startRotation, targetRotation);

		startRotation = m_StartRotation;
		targetRotation = m_TargetRotation;
		// Only the camera-to-camera overloads update PositionChange and RotationChange.
		m_PositionChange = (targetPosition - startPosition);
		m_RotationChange = (targetRotation - startRotation);

		StartCoroutine(Panning(
			sourceCamera.transform,
			duration,
			rotation,
			startPosition,
			targetPosition,
			startRotation,
			targetRotation
		));
	}

	// pan from one camera to another
	public void StartCameraPan(Camera sourceCamera, Vector3 positionChange, Vector3 rotationChange, float duration)
	{
		StartCameraPan(sourceCamera, positionChange, rotationChange, duration, true);
	}

	// pan from one camera to another
	public void StartCameraPan(Camera sourceCamera, Vector3 positionChange, Vector3 rotationChange, float duration, bool rotation)
	{
		Vector3 startPosition = sourceCamera.transform.position;
		Vector3 startRotation = sourceCamera.transform.rotation.eulerAngles;
		Vector3 targetPosition = startPosition + positionChange;
		// The rotation offset is added as given, without the 360-degree adjustment.
		Vector3 targetRotation = startRotation + rotationChange;

		StartCoroutine(Panning(
			sourceCamera.transform,
			duration,
			rotation,
			startPosition,
			targetPosition,
			startRotation,
			targetRotation
		));
	}

	// fix rotation
	private void FixRotation(Vector3 startRotation, Vector3 targetRotation)
	{
		// make sure camera doesn't spin in wrong direction
		if ((startRotation.x > 180.1f) && (targetRotation.x < 179.9f))
		{
			// When the two angles sit on opposite sides of 180, the target is shifted by 360 so
			// the lerp passes through 0. Example: start 350 and target 10 give target 370, a
			// 20-degree turn. Values within 0.1 of 180 are left as they are.
			targetRotation.x = targetRotation.x + 360.0f;
		}
		else if ((startRotation.x < 179.9f) && (targetRotation.x > 180.1f))
		{
			targetRotation.x = targetRotation.x - 360.0f;
		}

		if ((startRotation.y > 180.1f) && (targetRotation.y < 179.9f))
		{
			targetRotation.y = targetRotation.y + 360.0f;
		}
		else if ((startRotation.y < 179.9f) && (targetRotation.y > 180.1f))
		{
			targetRotation.y = targetRotation.y - 360.0f;
		}

		if ((startRotation.z > 180.1f) && (targetRotation.z < 179.9f))
		{
			targetRotation.z = targetRotation.z + 360.0f;
		}
		else if ((startRotation.z < 179.9f) && (targetRotation.z > 180.1f))
		{
			targetRotation.z = targetRotation.z - 360.0f;
		}

		// save rotation
		m_StartRotation = startRotation;
		m_TargetRotation = targetRotation;
	}

	// do the panning
	private IEnumerator Panning(
		Transform transform,
		float time,
		bool rotation,
		Vector3 startPosition,
		Vector3 targetPosition,
		Vector3 startRotation,
		Vector3 targetRotation
	)
	{
		// A duration of zero or less skips the loop and leaves the camera where it is.
		float duration = time;
		float timer = 0f;

		while (timer < duration)
		{
            // Paused frames add no time, so the pan resumes where it stopped.
            if (Game.Paused)
            { }
            else
            {
                timer += Time.deltaTime;
                // rate can pass 1 on the last step. Slerp and Lerp clamp it, so the pan ends
                // exactly on the target.
                float rate = timer / duration;
                // Slerp treats positions as vectors from the world origin, so the path curves
                // around the origin instead of running straight.
                transform.position = Vector3.Slerp(startPosition, targetPosition, rate);

                if (rotation)
                {
                    Vector3 euler = Vector3.Lerp(startRotation, targetRotation, rate);
                    transform.rotation = Quaternion.Euler(euler);
                }
            }

			yield return new WaitForFixedUpdate();
		}
	}
}
