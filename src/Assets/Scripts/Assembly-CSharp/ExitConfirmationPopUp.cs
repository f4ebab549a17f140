/*
 * Shows a localized yes/no exit confirmation and closes it by simulating a press and release on
 * the No button, so outside closes and the back action reuse whatever that button does.
 */
using UnityEngine;

public class ExitConfirmationPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh	textMessage;
	[SerializeField]
	private tk2dTextMesh	textYes;
	[SerializeField]
	private tk2dTextMesh	textNo;
	[SerializeField]
	private tk2dUIItem		buttonNo;

	// Almost nothing left to init here.
	public override void Init()
	{
		// texts
		textMessage.text = TextData.GetText("TID_INGAME_EXIT_CONFIRMATION");
		textYes.text = TextData.GetText("TID_YES");
		textNo.text = TextData.GetText("TID_NO");

		TextVault.AddText("TID_INGAME_EXIT_CONFIRMATION", textMessage);
		TextVault.AddText("TID_YES", textYes);
		TextVault.AddText("TID_NO", textNo);

		base.Init();
	}

	// Close it from external class.
	public override void ForceClose()
	{
		buttonNo.isPressed = true;
		buttonNo.Release();
	}

	/// <summary>
	/// Back takes the same simulated No press.
	/// </summary>
	public override void Back()
	{
		ForceClose();
	}
}
