using System.Collections;
using UnityEngine;

/// <summary>
/// Confirmation pop-up for buying a ship hull. It shows the shared menu ship fitted with the chosen
/// weapon.
/// </summary>
public class BuyShipPopUp : PopUp
{
	[SerializeField]
	private GameObject shipParent;
	[SerializeField]
	private GameObject parentPlasma;
	[SerializeField]
	private GameObject parentLaser;
	[SerializeField]
	private GameObject iconPlasma;
	[SerializeField]
	private GameObject iconLaser;
	[SerializeField]
	private MenuWeaponLookup[] weapons;
	[SerializeField]
	private GameObject iconPriceOrb;
	[SerializeField]
	private GameObject iconPriceCube;
	[SerializeField]
	private tk2dTextMesh textName;
	[SerializeField]
	private tk2dTextMesh textDescription;
	[SerializeField]
	private tk2dTextMesh textWeapon;
	[SerializeField]
	private tk2dTextMesh textBuy;
	[SerializeField]
	private tk2dTextMesh textPrice;

	[SerializeField]
	private MenuHub menuHub;

	private ShipHull m_ShipHull;
	private int m_Price;
	/// <summary>
	/// Set by Purchase. Update polls it until the menu ship has finished loading, then saves and
	/// closes.
	/// </summary>
	private bool m_FinalizingPurchase				= false;

	// Init.
	public override void Init()
	{
		textBuy.text = TextData.GetText("TID_BUY");
		TextVault.AddText("TID_BUY", textBuy);

		// The weapon icons are parented once to their holders, with zero offset and no rotation.
		iconPlasma.transform.parent = parentPlasma.transform;
		iconPlasma.transform.localPosition = Vector3.zero;
		iconPlasma.transform.localRotation = Quaternion.identity;
		iconLaser.transform.parent = parentLaser.transform;
		iconLaser.transform.localPosition = Vector3.zero;
		iconLaser.transform.localRotation = Quaternion.identity;
		
		base.Init();
	}

	// Update
	protected override void Update()
	{
		// in order to do stuff after purchase.
		base.Update();

		// Saving, menu refresh and closing wait until CreateShip has finished, so currency removed
		// in Purchase is persisted only here.
		if (m_FinalizingPurchase == true && menuHub.MenuShips.LoadingShip == false)
		{
			m_FinalizingPurchase = false;

			SaveManager.SaveCurrency();
			SaveManager.SaveShipData();
			PlayerPrefs.Save();

			menuHub.UpdateMenuElements();
			menuHub.UpdateMenuText();
			menuHub.SoundManager.PlayCashRegister();

			Hide();
		}
	}

	// Alternative to the Show.
	public IEnumerator Open(ShipHull ship, EWeaponType weaponType)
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

		// Getting some texts managed.
		string name = TextData.GetText(ship.Name);
		string description = TextData.GetText(ship.Description);
		string weapon = TextData.GetWeaponName(weaponType);

		yield return new WaitForFixedUpdate();

		m_ShipHull = ship;
		// Deactivate the price icons just in case for the people buying dirty ships!
		iconPriceOrb.SetActive(false); 
		iconPriceCube.SetActive(false); 
		EPriceType priceType = ship.PriceType;
		int priceValue = ship.Price;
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

		// Using this to display the right info
		textName.text = name;
		textWeapon.text = weapon;
		textDescription.text  = description;
		textPrice.text = priceValue.ToString();

		yield return new WaitForFixedUpdate();

		// Moving the menu ship to the right position.
		menuHub.MenuShips.MiniShipTransform.parent = shipParent.transform;
		menuHub.MenuShips.MiniShipTransform.localRotation = Quaternion.identity;
		menuHub.MenuShips.MiniShipTransform.localScale = menuHub.MenuShips.MiniShipScale * Tuner.PopUpShipScaleMultiplier;
		menuHub.MenuShips.MiniShipTransform.localPosition = menuHub.MenuShips.MiniShipOffset;
		menuHub.MenuShips.MiniShipTransform.gameObject.layer = LayerUtils.LAYER_ID_PLAYER;

		yield return new WaitForFixedUpdate();

		// Set the right weapon for the ship...
		for (int i = 0; i < weapons.Length; ++i)
		{
			if (weapons[i].WeaponType == weaponType)
			{
				weapons[i].WeaponObject.SetActive(true);
			}
			else
			{
				weapons[i].WeaponObject.SetActive(false);
			}
		}

		// I'm not sure why, but we need to delay here to set the ship properly...
		yield return new WaitForFixedUpdate();

		// Alternative instead of a while.
		StartCoroutine("Opening");
	}

	// Purchase and go back to the ship selection screen.
	private void Purchase()
	{
		// Adding the closing loader.
		m_SharedAssets.ShowLoaderPopUpClose();

		// The purchased type comes from the menu's current hull, while the price comes from
		// m_ShipHull. Both must refer to the same ship.
		EShipHull type = menuHub.GetCurrentHullType();
		// inform menu that this ship type is purchased.
		SaveManager.SetPurchased(type);
		// change the selected ship in the menu.
		ShipHullData.SelectedShip = type;

		EPriceType priceType = m_ShipHull.PriceType;
		int price = m_ShipHull.Price;
		switch (priceType)
		{
			case EPriceType.Orbs:
				// We have to remove the orbs here from playerpref and then update the menu.
				SaveManager.RemoveOrbs(price);
				menuHub.RemoveOrbs(price);
				break;
			case EPriceType.Cubes:
				// Same as above.
				SaveManager.RemoveCubes(price);
				menuHub.RemoveCubes(price);
				break;
		}
	
		// Rebuilds the menu ship. Update finishes the purchase once LoadingShip turns false.
		StartCoroutine(menuHub.MenuShips.CreateShip(true));

		// To do stuff after purchase...
		m_FinalizingPurchase = true;
	}

	public override void Back()
	{
		// Back returns to weapon selection instead of simply closing.
		StartCoroutine(m_PopUpManager.Show(EPopupType.SelectWeapon));

		Hide();
	}
}
