/*
 * Shows a set of localized post messages that each quote the new score, one visible at a time, and
 * can send the visible one to a social feed. SetStats marks the pop-up as opening and starts a
 * coroutine that fills every message. Reset then makes the first message visible before the pop-up
 * is enabled. ChangeText cycles which message sits on the HUD layer, and Post sends the text at
 * m_Index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewRecordPostPopUp : PopUp
{
	[SerializeField]
	private TextStripe stripeMaxLives;
	[SerializeField]
	private tk2dTextMesh textTitle;
	[SerializeField]
	private tk2dTextMesh[] textPost;

	/// <summary>
	/// Index into textPost of the message on the HUD layer, which is the text Post sends.
	/// </summary>
	private int m_Index;

	private string[] tids = new string[] { "TID_HIGHSCORE_POST_1", "TID_HIGHSCORE_POST_2", "TID_HIGHSCORE_POST_3" };

	public override void Init()
	{
		textTitle.text = TextData.GetText("TID_HIGHSCORE_POST_TITLE");
		TextVault.AddText("TID_HIGHSCORE_POST_TITLE", textTitle);

		base.Init();
	}

	public void SetStats(int score)
	{
		SetOpening();

		StartCoroutine(UpdateStats(score));
	}

	private IEnumerator UpdateStats(int score)
	{
		string scoreString = score.ToString();

		string postString = null;
		for (int i = 0; i < textPost.Length; ++i)
		{
			postString = TextData.GetText(tids[i]);
			postString = TextUtils.SetParameter(postString, scoreString);
			postString = TextUtils.SurroundWithQuotationMarks(postString);
			textPost[i].text = postString;

			yield return new WaitForFixedUpdate();
		}

		Reset();

		Enable();
		stripeMaxLives.HideStripe();
	}

	private void Reset()
	{
		// Set to -1 so that the increment in ChangeText lands on 0, the first message.
		m_Index = -1;
		ChangeText();
	}

	private void ChangeText()
	{
		++m_Index;

		// Wraps around. With three texts, index 2 advances to 3 and resets to 0.
		if (m_Index >= textPost.Length)
		{
			m_Index = 0;
		}

		for (int i = 0; i < textPost.Length; ++i)
		{
			if (i == m_Index)
			{
				textPost[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
			}
			else
			{
				textPost[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			}
		}
	}

	private void Change()
	{
		ChangeText();
	}

	private void Post()
	{
		SocialNetworking.PostToFacebookFeed(textPost[m_Index].text);
		Hide();
	}

	private void Cancel()
	{
		Hide();
	}
}
