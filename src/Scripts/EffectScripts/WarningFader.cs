using UnityEngine;

/** A warning sign (over a lane, at a side of the screen) that shows for Duration seconds,
 *  then fades out and hides itself. An inactive object is a free warning.
 */
public class WarningFader : MonoBehaviour
{
	private enum EState
	{
		Showing,
		FadingOut
	}

	private tk2dSprite[] m_Sprites;
	private Color[] m_Colors;
	private EState m_State;
	private float m_Duration;
	private float m_FadeOutTime;
	private float m_Timer;

	public float Duration
	{
		set { m_Duration = value; }
	}

	/** Finds the sprites to fade and hides the warning. */
	public void Init()
	{
		m_Sprites = gameObject.GetComponentsInChildren<tk2dSprite>(true);
		m_Colors = new Color[m_Sprites.Length];
		for (int i = 0; i < m_Sprites.Length; i++)
		{
			m_Colors[i] = m_Sprites[i].color;
		}

		gameObject.SetActive(false);
	}

	/** Shows the warning for Duration seconds, then fades it out over fadeOutTime. */
	public void Activate(float fadeOutTime)
	{
		m_FadeOutTime = fadeOutTime;
		m_Timer = m_Duration;
		m_State = EState.Showing;
		SetAlpha(1.0f);
		gameObject.SetActive(true);
	}

	/** Starts fading out now. */
	public void FadeOut()
	{
		if (m_State == EState.FadingOut)
		{
			return;
		}

		m_Timer = m_FadeOutTime;
		m_State = EState.FadingOut;
	}

	/** Hides the warning at once. */
	public void Clear()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (Game.Paused)
		{
			return;
		}

		m_Timer -= Time.deltaTime;

		switch (m_State)
		{
		case EState.Showing:
			if (m_Timer <= 0.0f)
			{
				FadeOut();
			}
			break;
		case EState.FadingOut:
			if (m_Timer <= 0.0f)
			{
				Clear();
			}
			else
			{
				SetAlpha(m_Timer / m_FadeOutTime);
			}
			break;
		}
	}

	private void SetAlpha(float alpha)
	{
		for (int i = 0; i < m_Sprites.Length; i++)
		{
			Color color = m_Colors[i];
			color.a *= alpha;
			m_Sprites[i].color = color;
		}
	}
}
