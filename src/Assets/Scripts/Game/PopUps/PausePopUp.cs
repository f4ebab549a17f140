/*
 * A pause menu that localizes its title and buttons in Init, hides the exit button during the
 * tutorial, and resumes play on Back through Game.OnPauseDisabled.
 */
using UnityEngine;

public class PausePopUp : PopUp
{
	[SerializeField]
	private tk2dTextMesh textTitle;
	[SerializeField]
	private tk2dTextMesh textContinue;
	[SerializeField]
	private tk2dTextMesh textExit;
	[SerializeField]
	private GameObject buttonContinue;
	[SerializeField]
	private GameObject buttonExit;

	public override void Init()
	{
		textTitle.text = TextData.GetText("TID_PAUSE_MENU");
		textContinue.text = TextData.GetText("TID_CONTINUE");
		textExit.text = TextData.GetText("TID_EXIT");

		TextVault.AddText("TID_PAUSE_MENU", textTitle);
		TextVault.AddText("TID_CONTINUE", textContinue);
		TextVault.AddText("TID_EXIT", textExit);

		base.Init();
	}

	public override void Show()
	{
		// Hide the quit button while tutorial is active.
		buttonExit.SetActive(true);
        // The button is first reset to visible so an earlier hide does not carry over. It is
        // hidden only when the saved tutorial flag is on and Game.TutorialSegment is false.
        if (Game.TutorialSegment == false && SaveManager.IsTutorial() == true)
		{
			buttonExit.SetActive(false);
		}

		base.Show();
	}

	public override void Back()
	{
		Game game = Game.Instance;
		game.OnPauseDisabled();
	}
}
