/*
 * Shows the name and description of one ship over a background that fades in and out. Init clones
 * a name text and a description text for each default ship and hides the whole object. Open moves
 * the object to the HUD layer, keeps only the chosen ship's texts visible and starts a fade in.
 * Close starts a fade out. Update drives each fade through UpdateFadeState, and a finished fade
 * out puts the object back on the hidden layer and clears Active.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipBiography : MonoBehaviour
{
	private enum EFadeState
	{
		Wait,
		FadeIn,
		FadeOut
	}

	/// <summary>
	/// Background alpha reached at the end of a fade in, while the text always fades in to full
	/// alpha.
	/// </summary>
	[SerializeField]
	private float alphaMax;

	[SerializeField]
	private tk2dClippedSprite background;

	[SerializeField]
	private GameObject textNamePrefab;

	/// <summary>
	/// Holds one entry per default ship, filled in list order, so an index into
	/// ShipHullData.DefaultShips also indexes this array and textDescription.
	/// </summary>
	private tk2dTextMesh[] textName;

	[SerializeField]
	private GameObject textDescriptionPrefab;

	private tk2dTextMesh[] textDescription;

	/// <summary>
	/// Only the x component of these vectors is read, and it holds an alpha that can be blended
	/// with Vector3.Lerp.
	/// </summary>
	private Vector3 m_AlphaStart;
	private Vector3 m_AlphaGoal;
	
	private Vector3 m_TextAlphaStart;
	private Vector3 m_TextAlphaGoal;
	
	private Vector3 m_TempVector;

	private float m_AlphaTimer1;
	private float m_AlphaTimer2;
	private float m_BackgroundAlpha;
	private float m_TextAlpha;

	private int m_ShipIndex;
	private bool m_Active;

	private EFadeState m_FadeState;

	public bool Active
	{
		get { return m_Active; }
		set { m_Active = value; }
	}

	/// <summary>
	/// Init must run only once, before Open, because SetText disables the prefabs and clears their
	/// references.
	/// </summary>
	public void Init()
	{
		SetText();

		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);


		m_FadeState = EFadeState.Wait;

		m_BackgroundAlpha = 0f;
		m_TextAlpha = 0f;
		m_ShipIndex = 0;
		m_Active = false;
	}

	private void Update()
	{
		UpdateFadeState(true);
	}

	private void SetText()
	{
		List<ShipHull> ships = ShipHullData.DefaultShips;

		textName = new tk2dTextMesh[ships.Count];
		textDescription = new tk2dTextMesh[ships.Count];

		for (int i = 0; i < ships.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(textNamePrefab, textNamePrefab.transform.position, Quaternion.identity);
			LoadingScreen.AddSceneItem(go);
			go.transform.parent = textNamePrefab.transform.parent;
			textName[i] = go.GetComponent<tk2dTextMesh>();
			textName[i].wordWrapWidth = 585;
			textName[i].text = TextData.GetText(ships[i].Name);
			TextVault.AddText(ships[i].Name, textName[i]);

			go = (GameObject)Instantiate(textDescriptionPrefab, textDescriptionPrefab.transform.position, Quaternion.identity);
			LoadingScreen.AddSceneItem(go);
			go.transform.parent = textDescriptionPrefab.transform.parent;
			textDescription[i] = go.GetComponent<tk2dTextMesh>();
			textDescription[i].wordWrapWidth = 585;
			textDescription[i].text = TextData.GetText(ships[i].Description);
			TextVault.AddText(ships[i].Description, textDescription[i]);
		}

		textNamePrefab.gameObject.SetActive(false);
		textDescriptionPrefab.gameObject.SetActive(false);

		textNamePrefab = null;
		textDescriptionPrefab = null;
	}

	/// <summary>
	/// Finds the ship by Name, stores its position as m_ShipIndex for the fade, and puts the texts
	/// of every other ship on the hidden layer. If no name matches, m_ShipIndex keeps its previous
	/// value.
	/// </summary>
	public void Open(ShipHull ship)
	{
		LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HUD);
		List<ShipHull> ships = ShipHullData.DefaultShips;

		for (int i = 0; i < ships.Count; i++)
		{
			if (ships[i].Name.Equals(ship.Name))
			{
				m_ShipIndex = i;
				textName[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				textDescription[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
			}
			else
			{
				textName[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				textDescription[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			}
		}

		SwitchFadeState(EFadeState.FadeIn);
		m_Active = true;
	}


	public void Close()
	{
		SwitchFadeState(EFadeState.FadeOut);
	}

	/// <summary>
	/// Each fade starts from the alpha currently shown, so a Close in the middle of a fade in
	/// reverses from that point instead of jumping.
	/// </summary>
	private void SwitchFadeState(EFadeState state)
	{
		switch (state)
		{
			case EFadeState.FadeIn:

				m_AlphaStart = new Vector3(m_BackgroundAlpha, 0, 0);

				m_AlphaGoal = new Vector3(alphaMax, 0, 0);

				m_TextAlphaStart = new Vector3(m_TextAlpha, 0, 0);
				m_TextAlphaGoal = Vector3.one;
				break;

			case EFadeState.FadeOut:

				m_AlphaStart = new Vector3(m_BackgroundAlpha, 0, 0);
				m_AlphaGoal = Vector3.zero;

				m_TextAlphaStart = new Vector3(m_TextAlpha, 0, 0);
				m_TextAlphaGoal = Vector3.zero;
				break;
		}

		m_AlphaTimer1 = 0f;
		m_AlphaTimer2 = 0f;
		m_FadeState = state;

		// At zero progress, passing false writes the start alphas without using any of this
		// frame's time.
		UpdateFadeState(false);
	}

	private void UpdateFadeState(bool advance)
	{
		if (m_FadeState == EFadeState.Wait)
		{
			return;
		}

		float fadeTime = Tuner.MenuTransitionTime;

		if (advance)
		{
			m_AlphaTimer1 += Time.deltaTime;

			if (m_AlphaTimer1 > fadeTime)
			{
				m_AlphaTimer1 = fadeTime;
			}

			// Progress runs at full speed for the first 15% of the fade and then slows by the
			// fraction still left. For example, with a fade time of 1 and 0.02 s frames, both
			// timers are 0.14 after seven frames, and on the eighth, progress gains 0.02 × 0.86 =
			// 0.0172.
			if (m_AlphaTimer1 >= fadeTime * 0.15f)
			{
				float ratio = 1.0f - (m_AlphaTimer2 / fadeTime);
				m_AlphaTimer2 += Time.deltaTime * ratio;
			}
			else
			{
				m_AlphaTimer2 += Time.deltaTime;
			}

			if (m_AlphaTimer2 > fadeTime)
			{
				m_AlphaTimer2 = fadeTime;
			}
		}

		m_TempVector = Vector3.Lerp(m_AlphaStart, m_AlphaGoal, m_AlphaTimer2 / fadeTime);

		m_BackgroundAlpha = m_TempVector.x;


		Color spriteColor = background.color;
		spriteColor.a = m_BackgroundAlpha;

		background.color = spriteColor;

		m_TempVector = Vector3.Lerp(m_TextAlphaStart, m_TextAlphaGoal, m_AlphaTimer2 / fadeTime);

		m_TextAlpha = m_TempVector.x;

		spriteColor = textName[m_ShipIndex].color;
		spriteColor.a = m_TextAlpha;
		textName[m_ShipIndex].color = spriteColor;
		
		spriteColor = textDescription[m_ShipIndex].color;
		spriteColor.a = m_TextAlpha;
		textDescription[m_ShipIndex].color = spriteColor;


		// Progress only creeps toward fadeTime, so it counts as done within 0.01 of it. Only a
		// finished fade out hides the object.
		if ((float)m_AlphaTimer2 >= fadeTime - 0.01f)
		{
			if (m_FadeState == EFadeState.FadeOut)
			{
				LayerUtils.SetLayerRecursively(gameObject, LayerUtils.LAYER_NAME_HIDDEN);

				m_Active = false;
			}

			m_FadeState = EFadeState.Wait;
		}
	}
}
