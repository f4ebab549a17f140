/*
 * Confirmation popup for buying a ship perk upgrade with orbs. Init parents every lookup icon
 * under one holder and hides it, fills a table from consumable types to ship slots, sets the
 * localized texts, then runs the base PopUp init. OpenPerkConfirmation finds the next upgrade
 * level for the weapon or slot, fills the description, price and matching icon, and starts the
 * base Opening coroutine. Purchase applies a PerkUpgrade by raising the level, removing the orbs
 * from the save and from the game or menu display, and saving. It then plays the register sound
 * and hides the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuyConfirmationPopUp : PopUp
{
	[SerializeField]
	private PerkIconLookup[] iconLookups = null;

	[SerializeField]
	private GameObject iconItemParent = null;

	[SerializeField]
	private GameObject iconPriceOrb = null;

	[SerializeField]
	private GameObject iconPriceCube = null;

	[SerializeField]
	private tk2dTextMesh textConfirmation = null;

	[SerializeField]
	private tk2dTextMesh textDescription = null;

	[SerializeField]
	private tk2dTextMesh textBuy = null;

	[SerializeField]
	private tk2dTextMesh textPrice = null;

	[SerializeField]
	private MenuHub menuHub = null;

	/// <summary>
	/// Description parameters, in order: the ship name, the new level and the perk name.
	/// </summary>
	private string[] m_Params = null;

	private Premium m_PremiumItem = null;
	private EShipSlot m_SlotType = EShipSlot.Boost;
	private EConsumableType m_ConsumableType = EConsumableType.Boost;
	private int m_Price = 0;

	public enum EItemTypeToBuy
	{
		Premium,
		PerkUpgrade,
		Consumable,
		Ship
	}

	private EItemTypeToBuy m_ItemTypeToBuy = EItemTypeToBuy.Premium;

	/// <summary>
	/// Maps each consumable type to the ship slot of the same name. It is filled in Init.
	/// </summary>
	private Dictionary<EConsumableType, EShipSlot> m_DicConsumableType = null;

	public override void Init()
	{
		m_Params = new string[3];
		for (int i = 0; i < iconLookups.Length; i++)
		{
			GameObject icon = iconLookups[i].Icon;
			icon.transform.parent = iconItemParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			icon.SetActive(false);
		}

		m_DicConsumableType = new Dictionary<EConsumableType, EShipSlot>();
		m_DicConsumableType.Add(EConsumableType.Bomb,		EShipSlot.Bomb);
		m_DicConsumableType.Add(EConsumableType.Boost,		EShipSlot.Boost);
		m_DicConsumableType.Add(EConsumableType.Drone,		EShipSlot.Drone);
		m_DicConsumableType.Add(EConsumableType.Magnet,		EShipSlot.Magnet);
		m_DicConsumableType.Add(EConsumableType.Multiplier,	EShipSlot.Multiplier);;
		m_DicConsumableType.Add(EConsumableType.Shield,		EShipSlot.Shield);
		
		textConfirmation.text = TextData.GetText("TID_BUY_CONFIRMATION");
		TextVault.AddText("TID_BUY_CONFIRMATION", textConfirmation);

		textBuy.text = TextData.GetText("TID_BUY");
		TextVault.AddText("TID_BUY", textBuy);

		base.Init();
	}

	public IEnumerator OpenPerkConfirmation(ShipHull ship, EShipSlot slotType)
	{
		// Returns at once if the popup is already opening, so overlapping calls don't overwrite
		// the pending item.
		if (m_Opening)
		{
			yield break;
		}

		SetOpening();
		yield return new WaitForFixedUpdate();

		ShipUpgrade item = null;
		// Non-weapon slots keep EWeaponType.Max, and the icon match below compares weapon type
		// too.
		EWeaponType weaponType = EWeaponType.Max;
		int level = 0;
		if (slotType == EShipSlot.Weapon)
		{
			weaponType = ship.WeaponType;
			// The next level is the current level plus one. A weapon at level 2 looks up the
			// level-3 upgrade and shows "3" in the description.
			level = ship.GetWeaponLevel(weaponType) + 1;
			item = ShipUpgradeData.GetUpgradeItem(weaponType, level);
		}
		else
		{
			level = ship.GetSlotLevel(slotType) + 1;
			item = ShipUpgradeData.GetUpgradeItem(slotType, level);
		}
		yield return new WaitForFixedUpdate();

		int priceValue = item.Price;

		m_ItemTypeToBuy = EItemTypeToBuy.PerkUpgrade;
		m_SlotType = slotType;
		m_Price = priceValue;

		string description = TextData.GetText("TID_BUYING_PERK_UPGRADE");
		m_Params[0] = TextData.GetText(ship.Name);
		m_Params[1] = level.ToString();
		if (slotType == EShipSlot.Weapon)
		{
			m_Params[2] = TextData.GetPerkName(ship.WeaponType);
		}
		else
		{
			m_Params[2] = TextData.GetPerkName(slotType);
		}
		description = TextUtils.SetParameters(description, m_Params);

		yield return new WaitForFixedUpdate();

		// The price is always shown with the orb icon, which matches Purchase removing orbs.
		iconPriceOrb.SetActive(true);
		iconPriceCube.SetActive(false);
		
		textDescription.text = description;
		textPrice.text = priceValue.ToString();

		yield return new WaitForFixedUpdate();

		for (int i = 0; i < iconLookups.Length; i++)
		{
			// An icon matches only when both slot and weapon type are equal, so non-weapon lookups
			// match only if their weapon type is Max. Every other icon is hidden.
			if (iconLookups[i].SlotType == slotType &&
				iconLookups[i].WeaponType == weaponType)
			{
				iconLookups[i].Icon.SetActive(true);
			}
			else
			{
				iconLookups[i].Icon.SetActive(false);
			}
		}

		yield return new WaitForFixedUpdate();

		StartCoroutine("Opening");
	}

	private void Purchase()
	{
		// A non-null Game.Instance means a game is running. That decides whether the hull type and
		// orb display come from the save and the game-over popup or from the menu hub.
		bool inGame = false;
		if (Game.Instance != null)
		{
			inGame = true;
		}

		if (m_ItemTypeToBuy == EItemTypeToBuy.PerkUpgrade)
		{
			EShipHull hullType = EShipHull.Max;
			if (inGame)
			{
				hullType = SaveManager.PlayerShip.HullType;
			}
			else
			{
				hullType = menuHub.GetCurrentHullType();
			}

			if (m_SlotType == EShipSlot.Weapon)
			{
				SaveManager.IncreaseWeaponLevel(hullType);
			}
			else
			{
				SaveManager.IncreaseSlotLevel(hullType, m_SlotType);
			}

			// The orbs are taken after the level is raised. Both changes are saved together, and
			// PlayerPrefs.Save writes them out.
			SaveManager.RemoveOrbs(m_Price);
			if (inGame)
			{
				Game.PopUpManager.GameOver.RemoveOrbs(m_Price);
			}
			else
			{
				menuHub.RemoveOrbs(m_Price);
				menuHub.UpdateMenuElements();
				menuHub.UpdateMenuText();
			}
			SaveManager.SaveCurrency();
			SaveManager.SaveShipData();

			PlayerPrefs.Save();
		}

		// The sound and Hide run for every item type, including types for which nothing above
		// changes.
		if (inGame)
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
