/*
 * An upgrade pop-up for one perk of a ship. It shows the icon, name, description, level, and the
 * effect now and at the next level with its price, or only the maxed effect when no level is left.
 * Open runs as a coroutine: it stores the ship and slot for OnBuy, moves the matching icon under
 * perkIcon and fills the texts across several fixed-update frames. The overridden Opening then
 * waits for IconUtils before Show and Enable. CanAfford and SkipToBuyConfirmation work out the
 * next-level price on their own without opening the pop-up. OnBuy routes to the buy confirmation
 * or to the orb shop.
 */
using UnityEngine;
using System.Collections;

public class PerkUpgradePopUp : PopUp
{
	[SerializeField]
	private PerkIconLookup[] perkLookup;
	[SerializeField]
	private GameObject perkIcon;
	[SerializeField]
	private tk2dTextMesh perkName;
	[SerializeField]
	private tk2dTextMesh perkDescription;
	[SerializeField]
	private tk2dTextMesh perkLevel;
	[SerializeField]
	private tk2dTextMesh textPrice;
	[SerializeField]
	private tk2dTextMesh textBuy;
	[SerializeField]
	private tk2dTextMesh[] textPowerNow;
	[SerializeField]
	private tk2dTextMesh[] textPowerNext;
	[SerializeField]
	private tk2dTextMesh[] textPowerMaxed;
	[SerializeField]
	private GameObject[] divider;
	[SerializeField]
	private GameObject buttonBuy;
	[SerializeField]
	private GameObject buttonOK;

	/// <summary>
	/// Ship and slot kept from the last Open, so OnBuy can start the confirmation for them.
	/// </summary>
	private ShipHull m_ShipHull;
	private EShipSlot m_SlotType;

	/// <summary>
	/// Next-level price set by Open. A maxed perk leaves it unchanged.
	/// </summary>
	private int m_Price;
	/// <summary>
	/// Read once in Init from the first current-power text's y. It becomes the plus and minus
	/// spacing for two-line effects.
	/// </summary>
	private float m_PowerTextOffsetY;

	public override void Init()
	{
		// Icons are detached and hidden up front, so only the icon Open picks is ever visible.
		HideIcons();

		m_PowerTextOffsetY = textPowerNow[0].transform.localPosition.y;
		textBuy.text = TextData.GetText("TID_BUY");

		TextVault.AddText("TID_BUY", textBuy);

		base.Init();
	}

	public IEnumerator Open(ShipHull ship, EShipSlot slotType)
	{
		// A second call while the pop-up is already opening returns at once without changing
		// anything.
		if (m_Opening == true)
		{
			yield break;
		}

		SetOpening();
		yield return new WaitForFixedUpdate();

		m_ShipHull = ship;
		m_SlotType = slotType;

		HideIcons();
		yield return new WaitForFixedUpdate();

		// For the weapon slot, the icon and texts follow the ship's equipped weapon type. Other
		// slots match on slot type alone.
		EWeaponType weaponType = ship.WeaponType;

		string name = string.Empty;
		string description = string.Empty;

		if (slotType == EShipSlot.Weapon)
		{
			for (int i = 0; i < perkLookup.Length; ++i)
			{
				if (perkLookup[i].SlotType == EShipSlot.Weapon)
				{
					if (perkLookup[i].WeaponType == weaponType)
					{
						GameObject icon = perkLookup[i].Icon;
						icon.transform.parent = perkIcon.transform;
						icon.transform.localPosition = Vector3.zero;
						icon.transform.localScale = Vector3.one;
						icon.SetActive(true);
						// Stops at the first match so that one icon is attached. If nothing
						// matches, no icon is shown.
						break;
					}
				}
			}

			yield return new WaitForFixedUpdate();

			name = TextData.GetPerkName(weaponType);
			yield return new WaitForFixedUpdate();

			description = TextData.GetPerkDescription(weaponType);
			yield return new WaitForFixedUpdate();
		}
		else
		{
			for (int i = 0; i < perkLookup.Length; ++i)
			{
				if (perkLookup[i].SlotType == slotType)
				{
					GameObject icon = perkLookup[i].Icon;
					icon.transform.parent = perkIcon.transform;
					icon.transform.localPosition = Vector3.zero;
					icon.transform.localScale = Vector3.one;
					icon.SetActive(true);
					break;
				}
			}

			yield return new WaitForFixedUpdate();

			name = TextData.GetPerkName(slotType);
			yield return new WaitForFixedUpdate();

			description = TextData.GetPerkDescription(slotType);
			yield return new WaitForFixedUpdate();
		}

		perkName.text = name;
		perkDescription.text = description;

		// Example: slot level 2 of max 5 gives next level 3 and the label 3/5. For weapons, the
		// current level is replaced by the weapon's own level while the maximum stays the slot's.
		int currentLevel = ship.GetSlotLevel(slotType);
		int nextLevel = currentLevel + 1;
		int maxLevel = ship.GetSlotLevelMax(slotType);

		// Override for weapons.
		if (m_SlotType == EShipSlot.Weapon)
		{
			currentLevel = ship.GetWeaponLevel(ship.WeaponType);
			nextLevel = currentLevel + 1;
		}

		// At maximum level the Buy button is swapped for OK, and only the maxed effect rows remain
		// visible.
		if (currentLevel == maxLevel)
		{
			buttonBuy.SetActive(false);
			buttonOK.SetActive(true);

			for (int i = 0; i < textPowerNow.Length; ++i)
			{
				textPowerNow[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < textPowerNext.Length; ++i)
			{
				textPowerNext[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < textPowerMaxed.Length; ++i)
			{
				textPowerMaxed[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < divider.Length; ++i)
			{
				divider[i].SetActive(false);
			}

			yield return new WaitForFixedUpdate();

			ShipUpgrade upgrade = null;
			if (m_SlotType == EShipSlot.Weapon)
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, maxLevel);
			}
			else
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(slotType, maxLevel);
			}

			string[] effectText = ShipUpgradeData.GetEffectText(upgrade);
			bool multiLines = effectText.Length == 2;

			if (multiLines == true)
			{
				m_TempVector = textPowerMaxed[0].transform.localPosition;
				m_TempVector.y = m_PowerTextOffsetY;
				textPowerMaxed[0].transform.localPosition = m_TempVector;

				m_TempVector = textPowerMaxed[1].transform.localPosition;
				m_TempVector.y = -m_PowerTextOffsetY;
				textPowerMaxed[1].transform.localPosition = m_TempVector;

				textPowerMaxed[0].text = effectText[0];
				textPowerMaxed[1].text = effectText[1];
			}
			else
			{
				m_TempVector = textPowerMaxed[0].transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerMaxed[0].transform.localPosition = m_TempVector;

				textPowerMaxed[0].text = effectText[0];
				textPowerMaxed[1].gameObject.SetActive(false);
			}

			// The maxed label repeats the maximum, for example 5/5.
			perkLevel.text = maxLevel.ToString() + "/" + maxLevel.ToString();
		}
		else
		{
			buttonBuy.SetActive(true);
			buttonOK.SetActive(false);

			for (int i = 0; i < textPowerNow.Length; ++i)
			{
				textPowerNow[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < textPowerNext.Length; ++i)
			{
				textPowerNext[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < textPowerMaxed.Length; ++i)
			{
				textPowerMaxed[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < divider.Length; ++i)
			{
				divider[i].SetActive(true);
			}

			yield return new WaitForFixedUpdate();

			ShipUpgrade upgrade = null;
			if (m_SlotType == EShipSlot.Weapon)
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, currentLevel);
			}
			else
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(slotType, currentLevel);
			}

			string[] effectText = ShipUpgradeData.GetEffectText(upgrade);

			// multiLines is taken from the current level's effect and also drives the layout of
			// the next-level rows below.
			bool multiLines = effectText.Length == 2;
			if (multiLines == true)
			{
				m_TempVector = textPowerNow[0].transform.localPosition;
				m_TempVector.y = m_PowerTextOffsetY;
				textPowerNow[0].transform.localPosition = m_TempVector;

				m_TempVector = textPowerNow[1].transform.localPosition;
				m_TempVector.y = -m_PowerTextOffsetY;
				textPowerNow[1].transform.localPosition = m_TempVector;

				m_TempVector = divider[0].transform.localPosition;
				m_TempVector.y = m_PowerTextOffsetY;
				divider[0].transform.localPosition = m_TempVector;

				m_TempVector = divider[1].transform.localPosition;
				m_TempVector.y = -m_PowerTextOffsetY;
				divider[1].transform.localPosition = m_TempVector;

				textPowerNow[0].text = effectText[0];
				textPowerNow[1].text = effectText[1];
			}
			else
			{
				m_TempVector = textPowerNow[0].transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerNow[0].transform.localPosition = m_TempVector;

				textPowerNow[0].text = effectText[0];
				textPowerNow[1].gameObject.SetActive(false);

				m_TempVector = divider[0].transform.localPosition;
				m_TempVector.y = 0.0f;
				divider[0].transform.localPosition = m_TempVector;

				divider[1].SetActive(false);
			}

			yield return new WaitForFixedUpdate();

			if (m_SlotType == EShipSlot.Weapon)
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, nextLevel);
			}
			else
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
			}

			effectText = ShipUpgradeData.GetEffectText(upgrade);

			yield return new WaitForFixedUpdate();

			if (multiLines == true)
			{
				m_TempVector = textPowerNext[0].transform.localPosition;
				m_TempVector.y = m_PowerTextOffsetY;
				textPowerNext[0].transform.localPosition = m_TempVector;
				
				m_TempVector = textPowerNext[1].transform.localPosition;
				m_TempVector.y = -m_PowerTextOffsetY;
				textPowerNext[1].transform.localPosition = m_TempVector;

				textPowerNext[0].text = effectText[0];
				textPowerNext[1].text = effectText[1];
			}
			else
			{
				m_TempVector = textPowerNext[0].transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerNext[0].transform.localPosition = m_TempVector;

				textPowerNext[0].text = effectText[0];
				textPowerNext[1].gameObject.SetActive(false);
			}

			yield return new WaitForFixedUpdate();

			// Price of the next level, kept for the orb check in OnBuy.
			m_Price = upgrade.Price;

			perkLevel.text = nextLevel.ToString() + "/" + maxLevel.ToString();
			textPrice.text = upgrade.Price.ToString();
		}

		yield return new WaitForFixedUpdate();

		StartCoroutine("Opening");
	}

	/// <summary>
	/// Returns true for a fully upgraded perk, and otherwise whether saved orbs cover the next
	/// level's price. Example: 120 orbs against a price of 150 gives false.
	/// </summary>
	public bool CanAfford(ShipHull ship, EShipSlot slotType)
	{
		int currentLevel = ship.GetSlotLevel(slotType);
		int maxLevel = ship.GetSlotLevelMax(slotType);

		if (slotType == EShipSlot.Weapon)
		{
			currentLevel = ship.GetWeaponLevel(ship.WeaponType);
		}

		if (currentLevel == maxLevel)
		{
			// Counted as affordable when it's fully upgraded.
			return true;
		}

		int nextLevel = currentLevel + 1;
		if (slotType == EShipSlot.Weapon)
		{
		currentLevel = ship.GetWeaponLevel(ship.WeaponType);
		nextLevel = currentLevel + 1;
		}

		ShipUpgrade upgrade = null;
		if (slotType == EShipSlot.Weapon)
		{
			EWeaponType weaponType = ship.WeaponType;
			upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, nextLevel);
		}
		else
		{
			upgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
		}

		int playerOrbs = SaveManager.GetOrbs();

		return playerOrbs >= upgrade.Price;
	}

	/// <summary>
	/// Opens the buy confirmation directly when orbs cover the next level's price. Otherwise it
	/// does nothing, and this pop-up is not shown in either case.
	/// </summary>
	public void SkipToBuyConfirmation(ShipHull ship, EShipSlot slotType)
	{
		int currentLevel = ship.GetSlotLevel(slotType);
		int nextLevel = currentLevel + 1;

		if (slotType == EShipSlot.Weapon)
		{
		currentLevel = ship.GetWeaponLevel(ship.WeaponType);
		nextLevel = currentLevel + 1;
		}

		ShipUpgrade upgrade = null;
		if (slotType == EShipSlot.Weapon)
		{
			EWeaponType weaponType = ship.WeaponType;
			upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, nextLevel);
		}
		else
		{
			upgrade = ShipUpgradeData.GetUpgradeItem(slotType, nextLevel);
		}

		int price = upgrade.Price;

		int playerOrbs = SaveManager.GetOrbs();
		if (playerOrbs >= price)
		{
			StartCoroutine(m_PopUpManager.BuyConfirmation.OpenPerkConfirmation(ship, slotType));
		}
	}

	private void HideIcons()
	{
		for (int i = 0; i < perkLookup.Length; ++i)
		{
			// Remove icons from parent.
			perkLookup[i].Icon.transform.parent = null;

			// Then hide them.
			perkLookup[i].Icon.SetActive(false);
		}
	}

	/// <summary>
	/// Compares saved orbs with m_Price from the last Open. It opens the confirmation, or the orb
	/// shop with that price, and hides this pop-up either way.
	/// </summary>
	private void OnBuy()
	{
		int playerOrbs = SaveManager.GetOrbs();
		if (playerOrbs >= m_Price)
		{
			// Confirm with buy screen before buying.
			StartCoroutine(m_PopUpManager.BuyConfirmation.OpenPerkConfirmation(m_ShipHull, m_SlotType));
		}
		else
		{
			// Open to the shop when we don't have enough orbs.
			StartCoroutine(m_PopUpManager.Shop.Open(ShopPopUp.ECategory.Orbs, m_Price));
		}

		Hide();
	}

	private void OnOK()
	{
		Hide();
	}

	/// <summary>
	/// Replaces the base opening: waits for IconUtils, calls Show, waits until IsReady, then calls
	/// Enable.
	/// </summary>
	protected override IEnumerator Opening()
	{
		// Wait for the perks to be removed from their parent transform before opening.
		while (IconUtils.IsActive == true)
		{
			yield return new WaitForFixedUpdate();
		}

		Show();

		while (IsReady() == false)
		{
			yield return new WaitForFixedUpdate();
		}

		Enable();
	}
}
