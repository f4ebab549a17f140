/*
 * Draws a full-screen black tk2d sprite and animates its alpha to darken or clear the view,
 * through static members that all act on the single Instance. Start builds the sprite transparent
 * and hidden, then places it at a camera's x and y. A caller picks a length with a preset setter
 * or SetFadeDuration, then runs Fade, directly or through CreateFade. Fade stores the direction in
 * m_State and waits for ShowFade, which reads that state and m_FadeDurationSeconds each frame to
 * set the alpha and, when fading in, the progress flags. At the end m_State returns to
 * EFade.Count, so IsFading reads false again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class BlackScreenFader1 : MonoBehaviourSingletonPersistent<BlackScreenFader1>
{
	private const string c_CameraOrthoName = "CameraOrtho";

	private const string c_CameraCreditsName = "CameraCredits";

	/// <summary>
	/// The fader's z is always this value; only x and y are copied from the camera in SetPosition.
	/// </summary>
	private static float FADER_POS_Z = -295f;

	private static float SCENE_LOAD_FADE_DURATION = 0.4f;

	private static float FAST_FADE_DURATION = 0.5f;

	private static float NORMAL_FADE_DURATION = 1f;

	private static float MENU_IN_FADE_DURATION = 1.5f;

	private static float MENU_LAUNCH_FADE_DURATION = 2.5f;

	private static float VERY_SLOW_FADE_DURATION = 3f;

	private static float INTRO_FADE_DURATION = 3.5f;

	/// <summary>
	/// FULL_ALPHA_MAX and HALF_ALPHA_MAX are the peak alphas for a full and a partial fade, chosen
	/// in Fade by isFullFade.
	/// </summary>
	private static float FULL_ALPHA_MAX = 1f;

	private static float HALF_ALPHA_MAX = 0.55f;

	[SerializeField]
	public tk2dSpriteCollectionData spriteAtlas;

	private tk2dSprite m_SpriteBlack;

	private bool m_Initialized;

	private bool m_FullFadedIn;

	private bool m_HalfFadedIn;

	private bool m_QuarterFadedIn;

	/// <summary>
	/// EFade.Count is the idle value: IsFading is false only while m_State holds it, and Fade
	/// writes it back when a fade ends.
	/// </summary>
	private EFade m_State = EFade.Count;

	/// <summary>
	/// Read by the next ShowFade run and kept for later fades until a setter overwrites it.
	/// </summary>
	private float m_FadeDurationSeconds = BlackScreenFader1.NORMAL_FADE_DURATION;

	/// <summary>
	/// The three progress flags are cleared at the start of every ShowFade run, in either
	/// direction, but are set only while fading in, so after a fade out they all read false.
	/// </summary>
	public static bool FullFadedIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FullFadedIn;
		}
	}

	public static bool HalfFadedIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_HalfFadedIn;
		}
	}

	public static bool QuarterFadedIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_QuarterFadedIn;
		}
	}

	private void Start()
	{
		this.InitFader();
	}

	/// <summary>
	/// The sprite is built before it is placed; m_Initialized becomes true even when spriteAtlas is
	/// null and no sprite was made.
	/// </summary>
	private void InitFader()
	{
		this.CreateBlackSprite();
		this.SetPosition();
		this.m_Initialized = true;
	}

	private void SetPosition()
	{
		// Follows CameraOrtho, falling back to CameraCredits when CameraOrtho is not found or is
		// itself switched off.
		GameObject gameObject = GameObject.Find("CameraOrtho");
		if (gameObject == null || !gameObject.activeSelf)
		{
			gameObject = GameObject.Find("CameraCredits");
		}
		Vector3 position = gameObject.transform.position;
		position.z = BlackScreenFader1.FADER_POS_Z;
		base.transform.position = position;
	}

	private void CreateBlackSprite()
	{
		tk2dSpriteCollectionData tk2dSpriteCollectionData = this.spriteAtlas;
		// Without an atlas no sprite is created, m_SpriteBlack stays null and the object is not
		// deactivated here.
		if (tk2dSpriteCollectionData != null)
		{
			tk2dSprite tk2dSprite = base.gameObject.AddComponent<tk2dSprite>();
			tk2dSprite.name = "BlackFade";
			tk2dSprite.SetSprite(tk2dSpriteCollectionData, tk2dSpriteCollectionData.GetSpriteIdByName("panel_color_black"));
			// Units per screen pixel: twice halfTargetHeight divided by the screen height in
			// pixels.
			float num = tk2dSpriteCollectionData.halfTargetHeight * 2f / Screen.height;
			// uvs[0] and uvs[3] are used as opposite corners, so their span times the texture size
			// gives the sprite's size in texture pixels.
			Vector2 vector = tk2dSprite.GetCurrentSpriteDef().uvs[0];
			Vector2 vector2 = tk2dSprite.GetCurrentSpriteDef().uvs[3];
			float num2 = (vector2.x - vector.x) * (float)tk2dSprite.GetComponent<Renderer>().material.mainTexture.width;
			float num3 = (vector2.y - vector.y) * (float)tk2dSprite.GetComponent<Renderer>().material.mainTexture.height;
			// Screen size over sprite size, times units per pixel, times 1.5 on each axis.
			// Example: 1920x1080 screen, halfTargetHeight 540 (num = 1), 32-pixel-wide sprite: x =
			// 1920 / 32 * 1 * 1.5 = 90.
			Vector3 scale = new Vector3((float)Screen.width / num2 * num * 1.5f, (float)Screen.height / num3 * num * 1.5f, 1f);
			tk2dSprite.scale = scale;
			// The transform triples the object again, on top of the sprite scale.
			base.gameObject.transform.localScale *= 3f;
			// The sprite starts at alpha 0 and the object is switched off, so nothing shows until
			// a fade activates it.
			tk2dSprite.color = new Color(0f, 0f, 0f, 0f);
			tk2dSprite.Build();
			base.gameObject.SetActive(false);
			this.m_SpriteBlack = tk2dSprite;
		}
	}

	public static void CreateFade(EFade fade)
	{
		// The object is activated first because Unity cannot start a coroutine on an inactive
		// GameObject; CreateFade always fades to full alpha.
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.gameObject.SetActive(true);
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.StartCoroutine(BlackScreenFader1.Fade(fade, true));
	}

	public static bool Initialized
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_Initialized;
		}
	}

	public static bool IsFading
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State != EFade.Count;
		}
	}

	public static bool IsFadingIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State == EFade.In;
		}
	}

	public static bool IsFadingOut
	{
		get
		{
			return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State == EFade.Out;
		}
	}

	/// <summary>
	/// The presets and SetFadeDuration only store a length: a ShowFade already running keeps its
	/// own countdown but divides by the new value.
	/// </summary>
	public static void MenuInFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.MENU_IN_FADE_DURATION;
	}

	public static void MenuLaunchFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.MENU_LAUNCH_FADE_DURATION;
	}

	public static void IntroFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.INTRO_FADE_DURATION;
	}

	public static void NormalFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.NORMAL_FADE_DURATION;
	}

	public static void FastFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.FAST_FADE_DURATION;
	}

	public static void VerySlowFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.VERY_SLOW_FADE_DURATION;
	}

	public static void SceneLoadFadeDuration()
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = BlackScreenFader1.SCENE_LOAD_FADE_DURATION;
	}

	/// <summary>
	/// The value is stored as given, with no range check.
	/// </summary>
	public static void SetFadeDuration(float duration)
	{
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_FadeDurationSeconds = duration;
	}

	/// <summary>
	/// Run as a coroutine; it yields until ShowFade finishes, so a caller yielding on it resumes
	/// once the alpha has reached its end value.
	/// </summary>
	public static IEnumerator Fade(EFade fade, bool isFullFade = true)
	{
		if (fade == EFade.In)
		{
			// Only a fade in re-reads the camera position, so the sprite is placed over the camera
			// as it is now rather than at Start.
			MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.SetPosition();
		}
		// m_State must be set before ShowFade starts, because ShowFade picks its alpha curve from
		// it on every frame.
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State = fade;
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.gameObject.SetActive(true);
		if (isFullFade)
		{
			yield return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.StartCoroutine(MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.ShowFade(BlackScreenFader1.FULL_ALPHA_MAX));
		}
		else
		{
			yield return MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.StartCoroutine(MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.ShowFade(BlackScreenFader1.HALF_ALPHA_MAX));
		}
		// A finished fade in leaves alpha 0, so the object is switched off; after a fade out it
		// stays on, covering the screen at the peak alpha.
		switch (MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State)
		{
		case EFade.In:
			MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.gameObject.SetActive(false);
			break;
		case EFade.Out:
			break;
		}
		MonoBehaviourSingletonPersistent<BlackScreenFader1>.Instance.m_State = EFade.Count;
		yield break;
	}

	/// <summary>
	/// Counts the time left down by unscaled time, so the fade keeps its speed when Time.timeScale
	/// is 0 or slowed.
	/// </summary>
	private IEnumerator ShowFade(float alpha)
	{
		float maxAlpha = alpha;
		float currentAlpha = 0f;
		float duration = this.m_FadeDurationSeconds;
		this.m_FullFadedIn = false;
		this.m_HalfFadedIn = false;
		this.m_QuarterFadedIn = false;
		while (true)
		{
			duration -= Time.unscaledDeltaTime;
			duration = ((duration <= 0f) ? 0f : duration);
			if (this.m_State == EFade.In)
			{
				// Thresholds on time left: with a 1 s fade, the quarter flag sets at 0.75 s left,
				// the half flag at 0.5 s and the full flag at 0.
				if (duration <= this.m_FadeDurationSeconds * 0.75f)
				{
					this.m_QuarterFadedIn = true;
				}
				if (duration <= this.m_FadeDurationSeconds / 2f)
				{
					this.m_HalfFadedIn = true;
				}
				if (duration <= 0f)
				{
					this.m_FullFadedIn = true;
				}
			}
			// Out raises alpha from 0 to maxAlpha, In lowers it from maxAlpha to 0, and
			// EFade.Count follows the Out curve. Example: 1 s fade, maxAlpha 1, 0.3 s gone so 0.7
			// s left: Out gives 1 - 0.7 = 0.3, In gives 0.7.
			if (this.m_State == EFade.Out)
			{
				currentAlpha = maxAlpha - maxAlpha * (duration / this.m_FadeDurationSeconds);
			}
			else if (this.m_State == EFade.In)
			{
				currentAlpha = maxAlpha * (duration / this.m_FadeDurationSeconds);
			}
			else if (this.m_State == EFade.Count)
			{
				currentAlpha = maxAlpha - maxAlpha * (duration / this.m_FadeDurationSeconds);
			}
			this.m_SpriteBlack.color = new Color(0f, 0f, 0f, currentAlpha);
			// The last colour write uses duration 0, so the loop ends with the curve's exact end
			// value.
			if (duration <= 0f)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
}
