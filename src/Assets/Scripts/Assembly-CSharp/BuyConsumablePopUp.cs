using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pop-up for buying one consumable. When the ship already holds the maximum of that type, it shows
/// an OK-only view instead of the buy view.
/// </summary>
public class BuyConsumablePopUp : PopUp
{
	// We use this to add a y space between texts.
	private const float POWER_LEVEL_MARGIN_Y = 5.0f;
	/// <summary>
	/// The description sits at TOP_Y when no upgrade lines are shown. It drops to BOTTOM_Y to make
	/// room for the power texts.
	/// </summary>
	private const float DESCRIPTION_TOP_Y = -14.71045f;
	private const float DESCRIPTION_BOTTOM_Y = -30.81946f;

	[SerializeField]
	private PerkIconLookup[] iconLookups;
	[SerializeField]
	private GameObject iconItemParent;
	[SerializeField]
	private GameObject iconPriceOrb;
	[SerializeField]
	private GameObject iconPriceCube;
	[SerializeField]
	private GameObject buttonBack;
	[SerializeField]
	private tk2dTextMesh textNameSide;
	[SerializeField]
	private tk2dTextMesh textNameCenter;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textBuy;
	[SerializeField]
	private tk2dTextMesh textPrice;
	[SerializeField]
	private tk2dTextMesh textOK;
	[SerializeField]
	private tk2dTextMesh[] textPowerNow;

	[SerializeField]
	private MenuHub menuHub;

	// We need some values here.
	private EConsumableType m_ConsumableType;
	private int m_Price;

	/// <summary>
	/// Maps each consumable to the ship slot whose icon and upgrade level the pop-up displays.
	/// </summary>
	private Dictionary<EConsumableType, EShipSlot>		m_DicConsumableType;

	// Init.
	public override void Init()
	{
		// Common icon Init
		for (int i = 0; i < iconLookups.Length; ++i)
		{
			// Each icon is reparented once under the shared holder, zeroed and hidden. Open later
			// activates only the one matching the slot.
			GameObject icon = iconLookups[i].Icon;
			icon.transform.parent = iconItemParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			icon.SetActive(false);
		}

		// we need this...
		m_DicConsumableType = new Dictionary<EConsumableType, EShipSlot>();
		// Dictionary.Add throws on a duplicate key, so Init must run only once per instance.
		m_DicConsumableType.Add(EConsumableType.Bomb, EShipSlot.Bomb);
		m_DicConsumableType.Add(EConsumableType.Boost, EShipSlot.Boost);
		m_DicConsumableType.Add(EConsumableType.Drone, EShipSlot.Drone);
		m_DicConsumableType.Add(EConsumableType.Magnet, EShipSlot.Magnet);
		m_DicConsumableType.Add(EConsumableType.Multiplier, EShipSlot.Multiplier);
		m_DicConsumableType.Add(EConsumableType.Shield, EShipSlot.Shield);

		// default text
		textOK.text = TextData.GetText("TID_OK");
		TextVault.AddText("TID_OK", textOK);

		textBuy.text = TextData.GetText("TID_BUY");
		TextVault.AddText("TID_BUY", textBuy);

		base.Init();
	}

	// Opening
	public IEnumerator Open(EConsumableType type)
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
		m_ConsumableType = type;
		// Outside a running Game, the menu's current ship is used. Inside a game, the saved player
		// ship is used.
		ShipHull ship = null;
		if (Game.Instance == null)
		{
			// A bomb could be bought from the menu GameOver and opened from the pause pop up.
			ship = menuHub.GetCurrentShip();
		}
		else
		{
			ship = SaveManager.PlayerShip;
		}

		// Deactivating all texts
		textOK.gameObject.SetActive(false);
		// Every mode text is hidden first, so only the texts of the branch chosen below end up
		// visible.
		textBuy.gameObject.SetActive(false);
		textPrice.gameObject.SetActive(false);
		textNameSide.gameObject.SetActive(false);
		textNameCenter.gameObject.SetActive(false);

		// Setting texts
		textNameSide.text = TextData.GetConsumableName(type);
		textNameCenter.text = TextData.GetConsumableName(type);
		textDescription.text = TextData.GetConsumableDescription(type);

		// We do the icon check later on
		buttonBack.SetActive(false);

		// We get the icons ready now.
		int currentCount = ship.GetNumOfConsumable(type);
		int maxCount = ship.GetConsumableMax(type);
		iconPriceCube.SetActive(false);
		iconPriceOrb.SetActive(false);

		// we have to wait to get the text size.
		// This will prevent the icon from covering the text.
		yield return new WaitForFixedUpdate();

		// Check if the player has the max items of this kind.
		// If so, show the OK instead.
		if (currentCount == maxCount)
		{
			// Only an exact match with the maximum selects the OK view. Any other count, including
			// one above the maximum, gets the buy view.
			textOK.gameObject.SetActive(true);

			// Centering the text.
			textNameCenter.gameObject.SetActive(true);
		}
		else
		{
			buttonBack.SetActive(true);

			// Setting prices
			int priceValue = ConsumableData.GetConsumablePriceValue(type);
			EPriceType priceType = ConsumableData.GetConsumablePriceType(type);

			// Saving this in case we make the purchase
			m_Price = priceValue;

			// A price type other than Orbs or Cubes leaves both price icons hidden.
			switch (priceType)
			{
				case EPriceType.Orbs:
					iconPriceOrb.SetActive(true);
					break;
				case EPriceType.Cubes:
					iconPriceCube.SetActive(true);
					break;
			}

			// Activating the BUY mode
			textBuy.gameObject.SetActive(true);
			textPrice.gameObject.SetActive(true);
			textNameSide.gameObject.SetActive(true);

			textPrice.text = priceValue.ToString();
		}

		// this is not heavy and needed since we changed the texts
		yield return new WaitForFixedUpdate();

		// Activating the correct icon
		EShipSlot slotType = EShipSlot.Max;
		// If no entry matches, slotType stays EShipSlot.Max, and only an icon lookup tagged Max
		// would be shown.
		foreach (KeyValuePair<EConsumableType, EShipSlot> pair in m_DicConsumableType)
		{
			if (pair.Key == type)
			{
				slotType = pair.Value;
				break;
			}
		}
	
		// Enable the matching icon, disable all others.
		for (int i = 0; i < iconLookups.Length; ++i)
		{
			if (iconLookups[i].SlotType == slotType)
			{
				iconLookups[i].Icon.SetActive(true);
			}
			else
			{
				iconLookups[i].Icon.SetActive(false);
			}
		}

		// Just in case...
		yield return new WaitForFixedUpdate();

		// Gather this info to Get the current upgrade level.
		EWeaponType weaponType = ship.WeaponType;
		// For the weapon slot, the weapon's own level replaces the slot level.
		int currentLevel = ship.GetSlotLevel(slotType);
		if (slotType == EShipSlot.Weapon)
		{
			currentLevel = ship.GetWeaponLevel(weaponType);
		}

		// Setting upgrade level
		ShipUpgrade upgrade = null;
		if (slotType == EShipSlot.Weapon)
		{
			upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, currentLevel);
		}
		else
		{
			upgrade = ShipUpgradeData.GetUpgradeItem(slotType, currentLevel);
		}

		// A null upgrade hides both power lines and leaves the description at DESCRIPTION_TOP_Y.
		bool isUpgrade = (upgrade != null);

		textPowerNow[0].gameObject.SetActive(isUpgrade);
		textPowerNow[1].gameObject.SetActive(isUpgrade);

		// Just in case...
		yield return new WaitForFixedUpdate();

		// If there is an upgrade, we still have some work to do...
		if (isUpgrade == true)
		{
			// Set the text.
			string[] effectText = ShipUpgradeData.GetEffectText(upgrade);

			textPowerNow[0].text = effectText[0];

			// With exactly two effect lines, both are shown. Any other length shows only the
			// first.
			if (effectText.Length == 2)
			{
				textPowerNow[1].text = effectText[1];
			}
			else
			{
				textPowerNow[1].gameObject.SetActive(false);
			}

			// Adjust the texts' position
			if(effectText.Length == 2)
			{
				// Two lines are placed at y = +5 and y = -5 around the centre. A single line sits
				// at y = 0.
				m_TempVector = textPowerNow[0].gameObject.transform.localPosition;
				m_TempVector.y = POWER_LEVEL_MARGIN_Y;
				textPowerNow[0].gameObject.transform.localPosition = m_TempVector;

				m_TempVector = textPowerNow[1].gameObject.transform.localPosition;
				m_TempVector.y = -POWER_LEVEL_MARGIN_Y;
				textPowerNow[1].gameObject.transform.localPosition = m_TempVector;
			}
			else
			{
				m_TempVector = textPowerNow[0].gameObject.transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerNow[0].gameObject.transform.localPosition = m_TempVector;
			}
		}

		// Just in case all this is not enough...
		yield return new WaitForFixedUpdate();

		// Change the y position of the description depending on whether there's an upgrade or not.
		float descriptionY = DESCRIPTION_TOP_Y;
		// With an upgrade, the description moves from y = -14.71 down to y = -30.82.
		if (isUpgrade == true)
		{
			descriptionY = DESCRIPTION_BOTTOM_Y;
		}
		m_TempVector = textDescription.gameObject.transform.localPosition;
		m_TempVector.y = descriptionY;
		textDescription.gameObject.transform.localPosition = m_TempVector;

		// If we don't do this, we get a weird result once in a while.
		yield return new WaitForFixedUpdate();

		// Alternative instead of a while.
		StartCoroutine("Opening");
	}

	// Purchase procedure.
	private void Purchase()
	{
		// The maximum is checked again, so a purchase made when the stock is already full only
		// closes the pop-up.
		bool isInGame = true;
		ShipHull ship = null;
		if (Game.Instance == null)
		{
			// A bomb could be bought from the menu GameOver and opened from the pause pop up.
			isInGame = false;
			ship = menuHub.GetCurrentShip();
		}
		else
		{
			ship = SaveManager.PlayerShip;
		}

		int currentCount = ship.GetNumOfConsumable(m_ConsumableType);
		int maxCount = ship.GetConsumableMax(m_ConsumableType);

		if (currentCount == maxCount)
		{
			Hide();
		}
		else
		{
			SaveManager.AddShipConsumable(m_ConsumableType);
			// m_Price is the value stored by the last Open that reached the buy branch.
			SaveManager.RemoveOrbs(m_Price);

			// The saved value and the on-screen counter are separate. In game, the GameOver
			// pop-up's counter is reduced; in the menu, the menu hub's counter is reduced and the
			// menu refreshed.
			if (isInGame == true)
			{
				// We need to use the Remove function.
				Game.PopUpManager.GameOver.RemoveOrbs(m_Price);
			}
			else
			{
				// The remove function handles dirty values so now we have to call the save function.
				menuHub.RemoveOrbs(m_Price);
				menuHub.UpdateMenuElements();
				menuHub.UpdateMenuText();
			}
	
			// Currency and ship data are persisted only after both updates. PlayerPrefs.Save
			// writes them to disk.
			SaveManager.SaveCurrency();
			SaveManager.SaveShipData();
			PlayerPrefs.Save();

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
	}
}
