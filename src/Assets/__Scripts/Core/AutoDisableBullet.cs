/*
 * Deactivates its own game object once its position leaves a fixed box: x within ±500, y within
 * ±1000, z from -100 to 1000.
 */
using UnityEngine;

public class AutoDisableBullet : MonoBehaviour
{
	private Transform m_MyTransform;

	private void Start()
	{
		m_MyTransform = gameObject.transform;
	}

	private void Update()
	{
		if (gameObject.activeSelf)
		{
			if (m_MyTransform.position.x>=500f ||
			    m_MyTransform.position.x<=-500f ||
			    m_MyTransform.position.y>=1000f ||
			    m_MyTransform.position.y<=-1000f ||
			    m_MyTransform.position.z>=1000f ||
			    m_MyTransform.position.z<=-100f)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
