using UnityEngine;

/** Warnings at the left or right edge of the screen for enemies about to come in from that side. */
public class SideWarningManager : MonoBehaviour
{
	[SerializeField] private GameObject sideWarningPrefab;
	[SerializeField] private int warningCount;
	[SerializeField] private float fadeOutTime;
	[SerializeField] private float screenMargin;

	private WarningFader[][] m_SideWarnings;
	private Vector3 m_TempVector;

	/** Creates the warning objects of both sides. */
	public void Init()
	{
		m_SideWarnings = new WarningFader[2][];

		for (int i = 0; i < m_SideWarnings.Length; i++)
		{
			m_SideWarnings[i] = new WarningFader[warningCount];

			for (int j = 0; j < warningCount; j++)
			{
				GameObject newWarning = (GameObject)GameObject.Instantiate(sideWarningPrefab);
				LoadingScreen.AddSceneItem(newWarning);
				newWarning.name = "SideWarning_" + i + "_" + j;

				WarningFader newWarningScript = newWarning.GetComponent<WarningFader>();
				newWarningScript.Init();

				m_SideWarnings[i][j] = newWarningScript;
			}
		}

		// Free up memory.
		sideWarningPrefab = null;
	}

	/** Shows a warning at the given side of the screen for duration seconds. */
	public void ShowWarning(ESideWarningPosition position, float duration)
	{
		int i = (int)position;
		for (int j = 0; j < m_SideWarnings[i].Length; j++)
		{
			WarningFader warning = m_SideWarnings[i][j];
			if (warning.gameObject.activeSelf == false)
			{
				warning.gameObject.transform.position = GetSidePosition(position, warning.gameObject.transform.position.z);
				warning.Duration = duration;
				warning.Activate(fadeOutTime);
				break;
			}
		}
	}

	private Vector3 GetSidePosition(ESideWarningPosition position, float depth)
	{
		// The middle of the screen's edge, in the HUD.
		m_TempVector.x = screenMargin;
		if (position == ESideWarningPosition.Right)
		{
			m_TempVector.x = Screen.width - screenMargin;
		}
		m_TempVector.y = Screen.height / 2f;
		m_TempVector.z = 0f;

		m_TempVector = Game.HudCamera.ScreenToWorldPoint(m_TempVector);
		m_TempVector.z = depth;

		return m_TempVector;
	}
}
