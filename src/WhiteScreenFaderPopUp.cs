/*
 * Flashes a white full-screen tk2d sprite over the view through a single Instance: Start builds it
 * transparent and hidden and places it at CameraOrtho's x and y. CreateFade or Fade writes the
 * direction to m_State and m_PreviousState, activates the object and waits for ShowFade, which
 * moves the alpha along a curve chosen from m_State each frame. A fade in ends at alpha 0 and
 * switches the object off, while a fade out leaves it on at the peak alpha. No member here changes
 * the duration, and no progress flags are kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

public class WhiteScreenFaderPopUp : MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>
{
	private const string c_CameraOrthoName = "CameraOrtho";

	/// <summary>
	/// The z is always this value; x and y follow CameraOrtho.
	/// </summary>
	private static float FADER_POS_Z = -128f;

	/// <summary>
	/// The only value m_FadeDurationSeconds takes, since no member writes it.
	/// </summary>
	private static float NORMAL_FADE_DURATION = 0.25f;

	private static float FULL_ALPHA_MAX = 1f;

	/// <summary>
	/// Peak alpha when Fade is called with isFullFade false.
	/// </summary>
	private static float HALF_ALPHA_MAX = 0.5f;

	[SerializeField]
	public tk2dSpriteCollectionData spriteAtlas;

	private tk2dSprite m_SpriteWhite;

	private bool m_Initialized;

	private EFade m_State = EFade.Count;

	/// <summary>
	/// Keeps the last direction after m_State returns to EFade.Count; read by WasFadingIn and
	/// WasFadingOut.
	/// </summary>
	private EFade m_PreviousState = EFade.Count;

	private float m_FadeDurationSeconds = WhiteScreenFaderPopUp.NORMAL_FADE_DURATION;

	private void Start()
	{
		this.InitFader();
	}

	private void InitFader()
	{
		this.CreateWhiteSprite();
		this.SetPosition();
		this.m_Initialized = true;
	}

	private void SetPosition()
	{
		// Only CameraOrtho is looked up, with no fallback camera.
		GameObject gameObject = GameObject.Find("CameraOrtho");
		Vector3 position = gameObject.transform.position;
		position.z = WhiteScreenFaderPopUp.FADER_POS_Z;
		base.transform.position = position;
	}

	private void CreateWhiteSprite()
	{
		tk2dSpriteCollectionData tk2dSpriteCollectionData = this.spriteAtlas;
		if (tk2dSpriteCollectionData != null)
		{
			tk2dSprite tk2dSprite = base.gameObject.AddComponent<tk2dSprite>();
			tk2dSprite.name = "WhiteFade";
			tk2dSprite.SetSprite(tk2dSpriteCollectionData, tk2dSpriteCollectionData.GetSpriteIdByName("panel_color_white"));
			// Units per screen pixel: twice halfTargetHeight over the screen height.
			float num = tk2dSpriteCollectionData.halfTargetHeight * 2f / Screen.height;
			Vector2 vector = tk2dSprite.GetCurrentSpriteDef().uvs[0];
			Vector2 vector2 = tk2dSprite.GetCurrentSpriteDef().uvs[3];
			float num2 = (vector2.x - vector.x) * (float)tk2dSprite.GetComponent<Renderer>().material.mainTexture.width;
			float num3 = (vector2.y - vector.y) * (float)tk2dSprite.GetComponent<Renderer>().material.mainTexture.height;
			// Screen size over sprite size in texture pixels, times units per pixel, times 1.5.
			// Example: 800-pixel screen width, num 1, 8-pixel sprite: 800 / 8 * 1.5 = 150.
			Vector3 scale = new Vector3((float)Screen.width / num2 * num * 1.5f, (float)Screen.height / num3 * num * 1.5f, 1f);
			tk2dSprite.scale = scale;
			// The transform multiplies that by 80.
			base.gameObject.transform.localScale *= 80f;
			// White at alpha 0 with the object switched off, so nothing shows until a fade.
			tk2dSprite.color = new Color(1f, 1f, 1f, 0f);
			tk2dSprite.Build();
			base.gameObject.SetActive(false);
			this.m_SpriteWhite = tk2dSprite;
		}
	}

	public static void CreateFade(EFade fade)
	{
		// Activated first because a coroutine cannot start on an inactive object; CreateFade
		// always uses full alpha.
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.gameObject.SetActive(true);
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.StartCoroutine(WhiteScreenFaderPopUp.Fade(fade, true));
	}

	public static bool Initialized
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_Initialized;
		}
	}

	public static bool IsFading
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State != EFade.Count;
		}
	}

	public static bool IsFadingIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State == EFade.In;
		}
	}

	public static bool IsFadingOut
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State == EFade.Out;
		}
	}

	public static bool WasFadingIn
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_PreviousState == EFade.In;
		}
	}

	public static bool WasFadingOut
	{
		get
		{
			return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_PreviousState == EFade.Out;
		}
	}

	/// <summary>
	/// isFullFade has no default here: true peaks at 1, false at 0.5.
	/// </summary>
	public static IEnumerator Fade(EFade fade, bool isFullFade)
	{
		if (fade == EFade.In)
		{
			MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.SetPosition();
		}
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State = fade;
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_PreviousState = fade;
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.gameObject.SetActive(true);
		if (isFullFade)
		{
			yield return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.StartCoroutine(MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.ShowFade(WhiteScreenFaderPopUp.FULL_ALPHA_MAX));
		}
		else
		{
			yield return MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.StartCoroutine(MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.ShowFade(WhiteScreenFaderPopUp.HALF_ALPHA_MAX));
		}
		// A fade in ends transparent and hides the object; a fade out keeps it on at the peak
		// alpha.
		switch (MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State)
		{
		case EFade.In:
			MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.gameObject.SetActive(false);
			break;
		case EFade.Out:
			break;
		}
		MonoBehaviourSingletonPersistent<WhiteScreenFaderPopUp>.Instance.m_State = EFade.Count;
		yield break;
	}

	private IEnumerator ShowFade(float alpha)
	{
		float maxAlpha = alpha;
		float currentAlpha = 0f;
		// Alpha moves linearly over the 0.25 s. Example: 0.1 s gone so 0.15 s left, full alpha:
		// Out gives 1 - 0.6 = 0.4, In gives 0.6.
		float duration = this.m_FadeDurationSeconds;
		while (true)
		{
			// Unscaled time keeps the flash running when Time.timeScale is 0.
			duration -= Time.unscaledDeltaTime;
			duration = ((duration <= 0f) ? 0f : duration);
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
			this.m_SpriteWhite.color = new Color(1f, 1f, 1f, currentAlpha);
			// The final frame writes the end value with duration 0 before the loop stops.
			if (duration <= 0f)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		yield break;
	}
}
