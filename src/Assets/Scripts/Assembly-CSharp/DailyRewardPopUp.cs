using System.Collections;
using UnityEngine;

/// <summary>
/// Daily reward pop-up. Its texts are laid out in SetText before Opening enables it.
/// </summary>
public class DailyRewardPopUp : PopUp
{
	[SerializeField]
	private MenuHub menuHub;

	// Texts, icons...
	[SerializeField]
	private tk2dTextMesh textTitle;
	[SerializeField]
	private tk2dTextMesh textReward;
	[SerializeField]
	private tk2dTextMesh textNext;
	[SerializeField]
	private tk2dTextMesh textCollect;
	[SerializeField]
	private GameObject contentNext;
	[SerializeField]
	private GameObject iconRewardCube;
	[SerializeField]
	private GameObject iconNextCube;

	/// <summary>
	/// Stays false from Init until SetText has finished both icon layouts. GameOverPopUp polls it
	/// through IsTextReady.
	/// </summary>
	private bool m_TextReady;

	// Getters
	public bool IsTextReady
	{
		get { return m_TextReady; }
	}

	// Almost nothing left to init here.
	public override void Init()
	{
		textTitle.text = TextData.GetText("TID_DAILY_REWARD_TITLE");
		textCollect.text = TextData.GetText("TID_COLLECT");
		TextVault.AddText("TID_DAILY_REWARD_TITLE", textTitle);
		TextVault.AddText("TID_COLLECT", textCollect);

		// We need to know in GameOverPopUp when the contents are ready.
		m_TextReady = false;

		base.Init();
	}

	// Setting the right texts and passing the information to pass to the scene.
	public IEnumerator SetText()
	{
		// Passing this info to be able to save it to playerpref after collecting the reward.
		string rewardText = MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.CurrentReward.ToString();
		string nextText = TextData.GetText("TID_DAILY_REWARD_NEXT");
		nextText = TextUtils.SetParameter(nextText, MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.NextReward.ToString());

		textReward.text = rewardText + " ";
		IconUtils.SetTextWithIcon(textReward, iconRewardCube, TextAlign.ScreenCenter);
		// IconUtils.IsActive is shared state, so the second layout starts only after the first has
		// cleared it.
		while (IconUtils.IsActive == true)
		{
			yield return new WaitForFixedUpdate();
		}

		textNext.text = nextText;
		IconUtils.SetTextWithIcon(textNext, iconNextCube, TextAlign.ScreenCenter);
		while (IconUtils.IsActive == true)
		{
			yield return new WaitForFixedUpdate();
		}

		m_TextReady = true;
	}

	// Getting it to work from this part. Not sure if we could use yield with popupManager.
	public void OpenPopUp()
	{
		// For safety...
		if (m_Opening == true)
		{
			return;
		}

		// This is the only way it seems to always work.
		SetOpening();

		// Alternative instead of a while.
		StartCoroutine("Opening");
	}

	// Collect!!!
	private void Collect()
	{
		// The manager's Collect returns the reward value. It is added to the saved cubes and to
		// the menu counter.
		int rewardValue = MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.Collect();

		SaveManager.AddCubes(rewardValue);
		SaveManager.SaveCurrency();

		PlayerPrefs.Save();

		menuHub.AddCubes(rewardValue);
		menuHub.SoundManager.PlayCashRegister();

		Hide();
	}

	// What happen if the button back is pressed.
	public override void Back()
	{
		// Back collects too, so dismissing the pop-up always grants the reward.
		Collect();
	}

	// Overriding this to wait for the text to be loaded.
	protected override IEnumerator Opening()
	{
		// Shown at once, but input is enabled only after IsReady turns true.
		Show();

		while(IsReady() == false)
		{
			yield return new WaitForFixedUpdate();
		}

		Enable();
	}
}
