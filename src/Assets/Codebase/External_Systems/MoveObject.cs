/*
 * Runs timed moves and rotations as coroutines on a single registered component reached through
 * Use. Each coroutine advances a fraction from 0 to 1 per step, does not advance it while
 * Game.Paused is set, and interpolates from the start value to the end value.
 */
using System.Collections;
using UnityEngine;

public class MoveObject : MonoBehaviour
{
	private static MoveObject use;
	public static MoveObject Use
	{
		get
		{
			return use;
		}
	}
	
	private void Awake ()
	{
		// A later instance leaves Use pointing at the first one, and only logs when
		// Tuner.OutputGame is true.
		if (use)
		{
			if (Tuner.OutputGame == true)
			{
				 Debug.Log("Only one instance of the MoveObject script in a scene is allowed");	
			}
			return;
		}	
		use = this;
	}
	
    /// <summary>
    /// endPos is an offset added to the current world position, not a target position.
    /// </summary>
    public void Translation(Transform thisTransform, Vector3 endPos, float moveValue, MoveType moveType)
	{
        StartCoroutine(TranslationCoroutine(thisTransform, thisTransform.position, thisTransform.position + endPos, moveValue, moveType, false));
	}

    public void Translation(Transform thisTransform, Vector3 endPos, float moveValue, MoveType moveType, bool ignoreTimeScale)
    {
        StartCoroutine(TranslationCoroutine(thisTransform, thisTransform.position, thisTransform.position + endPos, moveValue, moveType, ignoreTimeScale));
    }

    public void Rotation(Transform thisTransform, Vector3 degrees, float time)
    {
        StartCoroutine(RotationCoroutine(thisTransform, degrees, time));
    }
	
	private IEnumerator TranslationCoroutine(Transform thisTransform, Vector3 startPos, Vector3 endPos, float moveValue, MoveType moveType, bool ignoreTimeScale)
	{
		// With TypeTime, moveValue is the duration in seconds; otherwise it is a speed. For
		// example, a distance of 10 at moveValue 5 gives a rate of 0.5 and finishes in 2 seconds.
		float rate = (moveType == MoveType.TypeTime) ? 1.0f/moveValue : 1.0f/Vector3.Distance(startPos, endPos) * moveValue;
		float t = 0.0f;
		while (t < 1.0f)
		{		
            if (!Game.Paused)
            {
                if (ignoreTimeScale)
                {
                    t += Time.unscaledDeltaTime * rate;
                }
                else
                {
                    t += Time.deltaTime * rate;
                }

                thisTransform.position = Vector3.Lerp(startPos, endPos, t);
            }

			// Unscaled moves step every frame; scaled moves step on fixed updates.
			yield return ignoreTimeScale ? null : new WaitForFixedUpdate();
		}
	}

    private IEnumerator RotationCoroutine(Transform thisTransform, Vector3 degrees, float time)
    {
        Quaternion startRotation = thisTransform.rotation;
        // Multiplying on the right applies the Euler angles in the object's local axes. Slerp and
        // Lerp clamp t, so the last step lands exactly on the end value.
        Quaternion endRotation = thisTransform.rotation * Quaternion.Euler(degrees);
        float rate = 1.0f / time;
        float t = 0.0f;
        while (t < 1.0f)
        {
            if (!Game.Paused)
            {
                t += Time.deltaTime * rate;
                thisTransform.rotation = Quaternion.Slerp(startRotation, endRotation, t);
            }

            yield return new WaitForFixedUpdate();
        }
    }
}
