/*
 * Collects a sender and a message from two text inputs and sends both as a client packet and as a
 * form post that also carries the device's unique identifier. Update re-checks the inputs every
 * frame while visible, and the submit button is enabled only while both are non-empty. Show clears
 * the inputs and reloads the localized labels on each opening. Submitting starts a coroutine that
 * waits for the form request and hides the popup whether or not it succeeded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FeedbackPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textFromTitle;
	[SerializeField]
	private tk2dTextMesh textFromEmpty;
	[SerializeField]
	private tk2dTextMesh textDetailsTitle;
	[SerializeField]
	private tk2dTextMesh textDetailsEmpty;
	[SerializeField]
	private tk2dTextMesh textCancel;
	[SerializeField]
	private tk2dTextMesh[] textSubmit;

	[SerializeField]
	private tk2dUITextInput inputFrom;
	[SerializeField]
	private tk2dUITextInput inputDetails;
	[SerializeField]
	private GameObject buttonSubmitActive;
	[SerializeField]
	private GameObject buttonSubmitDisabled;
	[SerializeField]
	private tk2dUIItem buttonCancel;

	// Feedback url
	private static string SEND_URL = "http://feedback.example/kaiku/feedback.php";

	protected override void Update()
	{
		if (Visible)
		{
			// Swapping the active and disabled submit objects keeps a submit from firing while
			// either field is blank.
			if (inputFrom.Text != string.Empty && inputDetails.Text != string.Empty)
			{
				buttonSubmitActive.SetActive(true);
				buttonSubmitDisabled.SetActive(false);
			}
			else
			{
				buttonSubmitActive.SetActive(false);
				buttonSubmitDisabled.SetActive(true);
			}
		}

		base.Update();
	}

	public override void ForceClose()
	{
		buttonCancel.isPressed = true;
		buttonCancel.Release();
	}

	public override void Show()
	{
		// Clearing the inputs here makes every opening start blank, so the next Update shows the
		// disabled submit button.
		inputFrom.Text = string.Empty;
		inputDetails.Text = string.Empty;
		textDescription.text = TextData.GetText("TID_FEEDBACK_DESCRIPTION");
		textFromTitle.text = TextData.GetText("TID_FEEDBACK_FROM");
		textFromEmpty.text = TextData.GetText("TID_FEEDBACK_TYPE_HERE");
		textDetailsTitle.text = TextData.GetText("TID_FEEDBACK_DETAILS");
		textDetailsEmpty.text = TextData.GetText("TID_FEEDBACK_TYPE_HERE");
		TextVault.AddText("TID_FEEDBACK_DESCRIPTION", textDescription);
		TextVault.AddText("TID_FEEDBACK_FROM", textFromTitle);
		TextVault.AddText("TID_FEEDBACK_TYPE_HERE", textFromEmpty);
		TextVault.AddText("TID_FEEDBACK_DETAILS", textDetailsTitle);
		TextVault.AddText("TID_FEEDBACK_TYPE_HERE", textDetailsEmpty);
		textCancel.text = TextData.GetText("TID_CANCEL");
		TextVault.AddText("TID_CANCEL", textCancel);

		for (int i = 0; i < textSubmit.Length; ++i)
		{
			textSubmit[i].text = TextData.GetText("TID_SUBMIT");
			TextVault.AddText("TID_SUBMIT", textSubmit[i]);
		}

		base.Show();
	}

	public override void Back()
	{
		OnCancel();
	}

	private void OnCancel()
	{
		// In a game, closing goes through the game instance instead of being hidden here.
		if (Game.Instance)
		{
			Game.Instance.CloseFeedbackPopUp();
		}
		else
		{
			Hide();
		}
	}

	private void OnSubmit()
	{
		// Just an experiment using Octopus.
		OctopusClient.FeedbackPacket packet = new OctopusClient.FeedbackPacket();
		packet.sender = inputFrom.Text;
		packet.message = inputDetails.Text;
		packet.Send();

		// Using WWW to send the Feedback to the server.
		WWWForm form = new WWWForm();
		form.AddField("from", inputFrom.Text);
		form.AddField("feedback", inputDetails.Text);
		form.AddField("deviceID", SystemInfo.deviceUniqueIdentifier);

		WWW www = new WWW(SEND_URL, form.data);
		StartCoroutine(WaitForRequest(www));
	}

	private IEnumerator WaitForRequest(WWW www)
	{
		// Yielding the request pauses the coroutine until the post finishes or fails.
		yield return www;

		if (Tuner.DebugFeedbackForm == true)
		{
			// check for errors
			if (string.IsNullOrEmpty(www.error))
			{
				if (Tuner.OutputGame)
				{
					Debug.Log("Feedback sent!: " + www.text);
				}
			}
			else
			{
				if (Tuner.OutputGame)
				{
					Debug.Log("WWW Error: " + www.error);
				}
			}
		}

		// Hide runs on success and on error alike, and the result is only logged when both debug
		// flags are set.
		Hide();
	}
}
