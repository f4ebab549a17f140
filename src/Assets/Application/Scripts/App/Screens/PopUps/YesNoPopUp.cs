/*
 * Confirm pop-up. SetStats sets the message and makes each button send a named method message to a
 * target object when clicked. Back presses and releases the No button.
 */
using UnityEngine;

public class YesNoPopUp : PopUp 
{
	[SerializeField] private tk2dTextMesh textMessage;
	[SerializeField] private tk2dTextMesh textYes;
	[SerializeField] private tk2dTextMesh textNo;
	[SerializeField] private tk2dUIItem buttonYes;
	[SerializeField] private tk2dUIItem buttonNo;

	#region PUBLIC
	
	/// <summary>
	/// The button labels are looked up and registered with TextVault under their ids before the
	/// base setup runs.
	/// </summary>
	public override void Init()
	{
		textYes.text = TextData.GetText("TID_YES");
		textNo.text = TextData.GetText("TID_NO");
		TextVault.AddText("TID_YES", textYes);
		TextVault.AddText("TID_NO", textNo);
		
		base.Init();
	}

	public void SetStats(string description, GameObject messageTarget, string messageOnYesMethodName, string messageOnNoMethodName)
	{
		buttonYes.sendMessageTarget = messageTarget;
		buttonNo.sendMessageTarget = messageTarget;
		buttonYes.SendMessageOnClickMethodName = messageOnYesMethodName;
		buttonNo.SendMessageOnClickMethodName = messageOnNoMethodName;
		textMessage.text = description;
	}
	
	#endregion

	#region PRIVATE
	
	public override void ForceClose()
	{
		// Closing goes through the No button's press and release rather than hiding the pop-up
		// directly.
		buttonNo.isPressed = true;
		buttonNo.Release();
	}
	
	public override void Back()
	{
		ForceClose();
	}

	#endregion
}
