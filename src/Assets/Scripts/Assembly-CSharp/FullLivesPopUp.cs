using UnityEngine;

/// <summary>
/// Message pop-up for lives already being full. Only its two texts are set here, and closing is
/// left to the base PopUp.
/// </summary>
public class FullLivesPopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh	textMessage;

	// Nothing we can't do with external event...
	[SerializeField]
	private tk2dTextMesh	textOk;

	// Almost nothing left to init here.
	public override void Init()
	{
		// texts
		textMessage.text = TextData.GetText("TID_HAS_FULL_LIVES");
		textOk.text = TextData.GetText("TID_OK");

		TextVault.AddText("TID_HAS_FULL_LIVES", textMessage);
		TextVault.AddText("TID_OK", textOk);

		base.Init();
	}
}
