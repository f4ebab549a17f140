/*
 * Blinks flickerLight on and off forever from a coroutine started on each enable, holding each
 * phase for minFlickerSpeed when steadyFlicker is set, else for a fresh random time between the
 * min and max speeds.
 */
using UnityEngine;
using System.Collections;

public class FlickerLightScript : MonoBehaviour
{
	public Light flickerLight;
	public bool steadyFlicker;
	
	public float minFlickerSpeed = 0.1f;
	public float maxFlickerSpeed = 0.3f;
	
	private float waitTime;
	
	void OnEnable ()
	{
		StartCoroutine(Flicker());
	}
	
	IEnumerator Flicker()
	{
		if (steadyFlicker)
		{
			waitTime = minFlickerSpeed;
		}
		
		while (true)
		{
			flickerLight.enabled = true;
			if (!steadyFlicker)
			{
				waitTime = Random.Range(minFlickerSpeed, maxFlickerSpeed);
			}
			yield return new WaitForSeconds(waitTime);
			flickerLight.enabled = false;
			if (!steadyFlicker)
			{
				waitTime = Random.Range(minFlickerSpeed, maxFlickerSpeed);
			}
			yield return new WaitForSeconds(waitTime);
		}
	}
}
