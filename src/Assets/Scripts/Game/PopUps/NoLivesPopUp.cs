/*
 * Tells the player they have no lives and offers the lives shop or a way back. Init wires the
 * buttons' click messages, Show fills and registers the localized texts, and ForceClose imitates a
 * back-button press.
 */
using UnityEngine;

public class NoLivesPopUp : PopUp
{
	[SerializeField]
	private GameObject playerLives;
	[SerializeField]
	private tk2dUIItem buttonShop;
	[SerializeField]
	private tk2dUIItem buttonBack;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textBack;

	public override void Init()
	{
		buttonShop.sendMessageTarget = gameObject;
		buttonShop.SendMessageOnClickMethodName = "OnLifeShop";

		// Without a Game instance the back button closes this pop-up itself. Otherwise the click
		// goes to the Game object's CloseNoLivesPopUp.
		if (Game.Instance == null)
		{
			buttonBack.sendMessageTarget = gameObject;
			buttonBack.SendMessageOnClickMethodName = "OnBack";
		}
		else
		{
			buttonBack.sendMessageTarget = Game.Instance.gameObject;
			buttonBack.SendMessageOnClickMethodName = "CloseNoLivesPopUp";
		}

		base.Init();
	}

	public override void ForceClose()
	{
		buttonBack.isPressed = true;
		buttonBack.Release();
	}

	public override void Show()
	{
		textDescription.text = TextData.GetText("TID_HAS_NO_LIVES");
		textBack.text = TextData.GetText("TID_BACK");

		TextVault.AddText("TID_HAS_NO_LIVES", textDescription);
		TextVault.AddText("TID_BACK", textBack);

		base.Show();
	}

	private void OnLifeShop()
	{
		m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
		Hide();
	}

	private void OnBack()
	{
		Hide();
	}
}
