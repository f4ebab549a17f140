using System.Collections;
using UnityEngine;

/// <summary>
/// Confirmation pop-up for a Premium shop item. It shows the item icon, the price icon and the
/// price string.
/// </summary>
public class BuyPremiumPopUp : PopUp
{
	// We need these to display the right icons and values (for buying orbs)
	[SerializeField]
	private GameObject iconItemOrb;
	[SerializeField]
	private GameObject iconItemLife;
	[SerializeField]
	private GameObject iconPriceOrb;
	[SerializeField]
	private GameObject iconPriceCube;
	[SerializeField]
	private tk2dTextMesh textName;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textBuy;
	[SerializeField]
	private tk2dTextMesh textPrice;

	[SerializeField]
	private MenuHub menuHub;

	// We need this
	private Premium m_PremiumItem;

	// Init.
	public override void Init()
	{
		textBuy.text = TextData.GetText("TID_BUY");
		TextVault.AddText("TID_BUY", textBuy);

		base.Init();
	}

	// Opening
	public IEnumerator Open(Premium item)
	{
		// in case we want to open while we're already openning. is it possible?
		if (m_Opening == true)
		{
			yield break;
		}

		// This is the only way it seems to always work.
		SetOpening();

		// Just checking the behaviour
		yield return new WaitForFixedUpdate();

		// Variables.
		m_PremiumItem = item;
		EPremiumType itemType = item.ItemType;
		string name = TextData.GetPremiumName(itemType);
		// Item types without a case here, such as Cubes, keep an empty description.
		string description = string.Empty;

		switch (itemType)
		{
			// Normal descriptions.
			case EPremiumType.ExtraLife:
				description = TextData.GetText("TID_BUYING_EXTRA_LIFE");
				break;
			case EPremiumType.FullLives:
				description = TextData.GetText("TID_BUYING_FULL_LIVES");
				break;
			case EPremiumType.Orbs:
				description = TextData.GetText("TID_BUYING_ORBS");
				// For orbs, the item's Value fills the description's parameter.
				description = TextUtils.SetParameter(description, item.Value.ToString());
				break;
		}

		yield return new WaitForFixedUpdate();

		// Setting cubes or orbs depending on the price.
		iconPriceOrb.SetActive(false);
		iconPriceCube.SetActive(false);

		// We have to wait once more before getting the text size.
		yield return new WaitForFixedUpdate();

		EPriceType priceType = item.PriceType;
		switch (priceType)
		{
			case EPriceType.Orbs:
				iconPriceOrb.SetActive(true);
				break;
			case EPriceType.Cubes:
				iconPriceCube.SetActive(true);
				break;
		}

		yield return new WaitForFixedUpdate();

		textName.text = name;
		textDescription.text = description;
		// The price shown is the item's PriceString, not its numeric Price.
		textPrice.text = item.PriceString;

		yield return new WaitForFixedUpdate();

		// Setting lives or orbs
		iconItemOrb.SetActive(false);
		iconItemLife.SetActive(false);

		// A Cubes item shows no item icon, since only life and orb icons exist here.
		switch (itemType)
		{
			case EPremiumType.ExtraLife:
			case EPremiumType.FullLives:
				iconItemLife.SetActive(true);
				break;
			case EPremiumType.Orbs:
				iconItemOrb.SetActive(true);
				break;
		}

		// I wish that we could reduce this a bit but it's really needed
		yield return new WaitForFixedUpdate();

		// Alternative instead of a while.
		StartCoroutine("Opening");
	}

	// Purchase procedure.
	private void Purchase()
	{
		bool isInGame = false;
		if (Game.Instance != null)
		{
			isInGame = true;
		}

		// The item applies its own purchase. The in-game branch below only mirrors the change on
		// the GameOver pop-up's counters.
		m_PremiumItem.Purchase(null);

		if (PopUpManager.CheckForcedPremiumItem() == false)
		{
			CheckForcedPurchaseScreen();
		}

		if (isInGame == true)
		{
			GameOverPopUp gameOverPopUp = Game.PopUpManager.GameOver;

			// Common values for both cases...
			EPremiumType type = m_PremiumItem.ItemType;
			EPriceType priceType = m_PremiumItem.PriceType; 
			int value = m_PremiumItem.Value;
			int price = m_PremiumItem.Price;
			switch (priceType)
			{
				case EPriceType.Cubes:
					gameOverPopUp.RemoveCubes(price);
					break;
				case EPriceType.Orbs:
					gameOverPopUp.RemoveOrbs(price);
					break;
			}

			// Update the GameOver popup's resources if it was bought in game.
			switch (type)
			{
				case EPremiumType.Cubes:
					gameOverPopUp.AddCubes(value);
					break;
				case EPremiumType.Orbs:
					gameOverPopUp.AddOrbs(value);
					break;
				case EPremiumType.ExtraLife:
					gameOverPopUp.AddLives(1);
					break;
				case EPremiumType.FullLives:
					// FullLives adds the gap to the maximum. For example, a max of 5 with 2 left
					// adds 3 lives.
					int numLives = SaveManager.PlayerLivesMax - SaveManager.PlayerLives;
					gameOverPopUp.AddLives(numLives);
					break;
			}
		}

		// Sound at the end...
		if (isInGame == true)
		{
			Game.SoundManager.PlayCashRegister();
		}
		else
		{
			menuHub.SoundManager.PlayCashRegister();
		}

		Hide();
	}

	/// <summary>
	/// Requires Open to have run at least once, since m_PremiumItem is only set there. Returns to
	/// the shop tab that matches the item.
	/// </summary>
	public override void Back()
	{
		// Back to the corresponding tab, depending on what item the player is buying.
		EPremiumType type = m_PremiumItem.ItemType;
		switch(type)
		{
			case EPremiumType.ExtraLife:
			case EPremiumType.FullLives: 
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Lives);
				break;
			case EPremiumType.Cubes: 
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Cubes);
				break;
			case EPremiumType.Orbs: 
				m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs);
				break;
		}
		
		Hide();
	}
}
