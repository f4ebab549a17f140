/*
 * Fills in and lays out an info pop-up for one perk, chosen by ship slot or, when weaponType is
 * not EWeaponType.Max, by weapon. Init parents every perk icon under iconParent and hides it.
 * OpenPopUp runs as a coroutine: it marks the pop-up as opening and sets the name and description.
 * It then shows the matching icon and waits for IconUtils to centre the title. Finally it fills
 * the current and maximum effect rows from ShipUpgradeData and starts the base Opening coroutine.
 * Work is spread over frames with WaitForFixedUpdate, and m_TempVector is reused for each position
 * change.
 */
using UnityEngine;
using System.Collections;

public class PerkInfoPopUp : PopUp
{
	/// <summary>
	/// Vertical spacing for two-line effects: the first line goes to +5 and the second to -5.
	/// </summary>
	private const float POWER_LEVEL_TEXT_OFFSET = 5.0f;
	/// <summary>
	/// Description y used when the power rows are shown. With no rows (the bomb slot), the
	/// description is centred at 0.
	/// </summary>
	private const float DESCRIPTION_TEXT_OFFSET = -20.3f;

	[SerializeField]
	private MenuHub menuHub;
	[SerializeField]
	private PerkIconLookup[] iconLookups;
	[SerializeField]
	private GameObject iconParent;
	[SerializeField]
	private tk2dTextMesh textName;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textMaxIncrease;
	[SerializeField]
	private tk2dTextMesh[] textPowerNow;
	[SerializeField]
	private tk2dTextMesh[] textPowerMax;
	[SerializeField]
	private GameObject[] divider;
	[SerializeField]
	private tk2dTextMesh textButton;

	public override void Init()
	{
		for (int i = 0; i < iconLookups.Length; ++i)
		{
			GameObject icon = iconLookups[i].Icon;
			icon.transform.parent = iconParent.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;
			icon.SetActive(false);
		}

		textButton.text = TextData.GetText("TID_OK");
		textMaxIncrease.text = TextData.GetText("TID_MENU_PERK_INFO_MAX_INCREASE");

		TextVault.AddText("TID_OK", textButton);
		TextVault.AddText("TID_MENU_PERK_INFO_MAX_INCREASE", textMaxIncrease);

		base.Init();
	}

	/// <summary>
	/// Returns at once if the pop-up is already opening, so a repeated call during an open is
	/// ignored. An icon is shown only when both its slot type and its weapon type match.
	/// </summary>
	public IEnumerator OpenPopUp(EShipSlot slotType, EWeaponType weaponType)
	{
		if (m_Opening == true)
		{
			yield break;
		}

		SetOpening();

		yield return new WaitForFixedUpdate();

		bool canBeUpgraded = true;
		// Bomb perks have no upgrade rows, so later steps hide the power texts and dividers and
		// centre the description.
		if (slotType == EShipSlot.Bomb)
		{
			canBeUpgraded = false;
		}

		string name = null;
		string description = null;
		// EWeaponType.Max here means no weapon is chosen, so the name and description come from
		// the slot type.
		if (weaponType != EWeaponType.Max)
		{
			name = TextData.GetPerkName(weaponType);
			description = TextData.GetPerkDescription(weaponType);
		}
		else
		{
			name = TextData.GetPerkName(slotType);
			description = TextData.GetPerkDescription(slotType);
		}

		yield return new WaitForFixedUpdate();

		textName.text = " " + name;
		textDescription.text = description;

		yield return new WaitForFixedUpdate();

		if (canBeUpgraded == true)
		{
			m_TempVector = textDescription.gameObject.transform.localPosition;
			m_TempVector.y = DESCRIPTION_TEXT_OFFSET;
			textDescription.gameObject.transform.localPosition = m_TempVector;
		}
		else
		{
			m_TempVector = textDescription.gameObject.transform.localPosition;
			m_TempVector.y = 0.0f;
			textDescription.gameObject.transform.localPosition = m_TempVector;
		}

		yield return new WaitForFixedUpdate();

		// Hide the present perk icons and only show icons corresponding to this perk.
		for (int i = 0; i < iconLookups.Length; ++i)
		{
			if (iconLookups[i].SlotType == slotType && iconLookups[i].WeaponType == weaponType)
			{
				iconLookups[i].Icon.SetActive(true);
			}
			else
			{
				iconLookups[i].Icon.SetActive(false);
			}
		}

		// Layout the title text and icon so they are centered.
		IconUtils.SetTextWithIcon(textName, iconParent, TextAlign.ScreenCenter, true);

		// Wait until the icon utils are done their work, or there will be problems!
		while (IconUtils.IsActive == true)
		{
			yield return new WaitForFixedUpdate();
		}

		if (canBeUpgraded == false)
		{
			textMaxIncrease.gameObject.SetActive(false);
			for (int i = 0; i < textPowerNow.Length; ++i)
			{
				textPowerNow[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < textPowerMax.Length; ++i)
			{
				textPowerMax[i].gameObject.SetActive(false);
			}
			for (int i = 0; i < divider.Length; ++i)
			{
				divider[i].SetActive(false);
			}
		}
		else
		{
			// Levels come from the ship currently selected in menuHub. For the weapon slot, the
			// current level is the given weapon's level, while the maximum is always the slot's.
			ShipHull ship = menuHub.GetCurrentShip();
			int currentLevel = ship.GetSlotLevel(slotType);
			int maxLevel = ship.GetSlotLevelMax(slotType);
			if (slotType == EShipSlot.Weapon)
			{
				currentLevel = ship.GetWeaponLevel(weaponType);
			}

			textMaxIncrease.gameObject.SetActive(true);
			for (int i = 0; i < textPowerNow.Length; ++i)
			{
				textPowerNow[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < textPowerMax.Length; ++i)
			{
				textPowerMax[i].gameObject.SetActive(true);
			}
			for (int i = 0; i < divider.Length; ++i)
			{
				divider[i].SetActive(true);
			}

			ShipUpgrade upgrade = null;
			if (slotType == EShipSlot.Weapon)
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, currentLevel);
			}
			else
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(slotType, currentLevel);
			}
			// The effect text has one or two lines. The second row and its divider are kept only
			// when there are two lines.
			string[] effectText = ShipUpgradeData.GetEffectText(upgrade);

			yield return new WaitForFixedUpdate();

			textPowerNow[0].text = effectText[0];
			if (effectText.Length == 2)
			{
				textPowerNow[1].text = effectText[1];
			}
			else
			{
				textPowerNow[1].gameObject.SetActive(false);
				divider[1].SetActive(false);
			}

			yield return new WaitForFixedUpdate();

			// Two lines are placed at +POWER_LEVEL_TEXT_OFFSET and -POWER_LEVEL_TEXT_OFFSET around
			// the row centre (+5 and -5). A single line sits at y 0.
			if (effectText.Length == 2)
			{
				m_TempVector = textPowerNow[0].gameObject.transform.localPosition;
				m_TempVector.y = POWER_LEVEL_TEXT_OFFSET;
				textPowerNow[0].gameObject.transform.localPosition = m_TempVector;

				m_TempVector = textPowerNow[1].gameObject.transform.localPosition;
				m_TempVector.y = -POWER_LEVEL_TEXT_OFFSET;
				textPowerNow[1].gameObject.transform.localPosition = m_TempVector;

				m_TempVector = divider[0].gameObject.transform.localPosition;
				m_TempVector.y = POWER_LEVEL_TEXT_OFFSET;
				divider[0].gameObject.transform.localPosition = m_TempVector;

				m_TempVector = divider[1].gameObject.transform.localPosition;
				m_TempVector.y = -POWER_LEVEL_TEXT_OFFSET;
				divider[1].gameObject.transform.localPosition = m_TempVector;
			}
			else
			{
				m_TempVector = textPowerNow[0].gameObject.transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerNow[0].gameObject.transform.localPosition = m_TempVector;

				m_TempVector = divider[0].gameObject.transform.localPosition;
				m_TempVector.y = 0.0f;
				divider[0].gameObject.transform.localPosition = m_TempVector;
			}

			// A second lookup at maxLevel fills the column that shows the effect at full upgrade.
			if (slotType == EShipSlot.Weapon)
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(weaponType, maxLevel);
			}
			else
			{
				upgrade = ShipUpgradeData.GetUpgradeItem(slotType, maxLevel);
			}
			effectText = ShipUpgradeData.GetEffectText(upgrade);

			yield return new WaitForFixedUpdate();

			textPowerMax[0].text = effectText[0];
			if (effectText.Length == 2)
			{
				textPowerMax[1].text = effectText[1];
			}
			else
			{
				textPowerMax[1].gameObject.SetActive(false);
			}

			if (effectText.Length == 2)
			{
				m_TempVector = textPowerMax[0].gameObject.transform.localPosition;
				m_TempVector.y = POWER_LEVEL_TEXT_OFFSET;
				textPowerMax[0].gameObject.transform.localPosition = m_TempVector;
				
				m_TempVector = textPowerMax[1].gameObject.transform.localPosition;
				m_TempVector.y = -POWER_LEVEL_TEXT_OFFSET;
				textPowerMax[1].gameObject.transform.localPosition = m_TempVector;
			}
			else
			{
				m_TempVector = textPowerMax[0].gameObject.transform.localPosition;
				m_TempVector.y = 0.0f;
				textPowerMax[0].gameObject.transform.localPosition = m_TempVector;
			}
		}

		yield return new WaitForFixedUpdate();

		// The base Opening coroutine is started by name only after all content and layout are set.
		StartCoroutine("Opening");
	}
}
