/*
 * Lets the player choose between the Plasma and Laser weapons before a ship is bought. Init clones
 * one title and one description text per weapon from hidden templates and places the two icons
 * under their holders. Show resets the choice to Plasma. Each change goes through
 * UpdateWeaponInfo, which puts the matching texts on the HUD layer and the others on the hidden
 * layer, then swaps the icon. SelectWeapon saves the choice for the current hull, opens the
 * buy-ship pop-up with it and hides this one.
 */
using UnityEngine;

public class SelectWeaponPopUp : PopUp 
{
	[SerializeField] private TextStripe stripeTitle;
	[SerializeField] private tk2dTextMesh textTitle;
	[SerializeField] private tk2dTextMesh textDescription;
	[SerializeField] private tk2dTextMesh textSelect;

	[SerializeField] private GameObject parentPlasma;
	[SerializeField] private GameObject parentLaser;
	[SerializeField] private GameObject iconPlasma;
	[SerializeField] private GameObject iconLaser;
	[SerializeField] private MenuHub menuHub;

	/// <summary>
	/// The integer value of this weapon is used as the index into m_Titles and m_Descriptions. Init
	/// fills slot i from (EWeaponType)i, so the cast in UpdateWeaponInfo always finds the matching
	/// pair.
	/// </summary>
	private EWeaponType m_CurrentWeapon;
	private tk2dTextMesh[] m_Titles;
	private tk2dTextMesh[] m_Descriptions;
	
	#region PUBLIC
	
	public override void Init()
	{
		// init
		stripeTitle.Prepare();
		textSelect.text = TextData.GetText("TID_SELECT");
		TextVault.AddText("TID_SELECT", textSelect);

		// init content
		int maxCount = 2;
		// Two clones are made, one each for weapon values 0 and 1. Each sits at its template's
		// local position under the same parent, so both overlap and only their layers decide which
		// one shows.
		m_Titles = new tk2dTextMesh[ maxCount ];
		m_Descriptions = new tk2dTextMesh[ maxCount ];
		for(int i=0; i<maxCount; i++)
		{
			EWeaponType type = (EWeaponType)i;

			GameObject gameObjectTitle = (GameObject)Object.Instantiate( textTitle.gameObject );
			LoadingScreen.AddSceneItem(gameObjectTitle);
			gameObjectTitle.transform.parent = textTitle.gameObject.transform.parent;
			gameObjectTitle.transform.localPosition = textTitle.gameObject.transform.localPosition;
			gameObjectTitle.name = textTitle.gameObject.name;
			m_Titles[i] = gameObjectTitle.GetComponent<tk2dTextMesh>();
			m_Titles[i].text = TextData.GetPerkName(type);

			GameObject gameObjectDescription = (GameObject)Object.Instantiate( textDescription.gameObject );
			LoadingScreen.AddSceneItem(gameObjectDescription);
			gameObjectDescription.transform.parent = textDescription.gameObject.transform.parent;
			gameObjectDescription.transform.localPosition = textDescription.gameObject.transform.localPosition;
			gameObjectDescription.name = textDescription.gameObject.name;
			m_Descriptions[i] = gameObjectDescription.GetComponent<tk2dTextMesh>();
			m_Descriptions[i].text = TextData.GetPerkLiteInfo(type);
		}
		// The templates are hidden after cloning, so only the per-weapon copies stay in view.
		textTitle.gameObject.SetActive( false );
		textDescription.gameObject.SetActive( false );

		// init content weaponIcon
		iconPlasma.transform.parent = parentPlasma.transform;
		// Both icons are reparented and zeroed in position and rotation, so they take their
		// holder's placement.
		iconPlasma.transform.localPosition = Vector3.zero;
		iconPlasma.transform.localRotation = Quaternion.identity;
		iconLaser.transform.parent = parentLaser.transform;
		iconLaser.transform.localPosition = Vector3.zero;
		iconLaser.transform.localRotation = Quaternion.identity;

		base.Init();
	}
	
	public override void Show()
	{
		// Every Show starts back on Plasma, whatever was picked last time.
		m_CurrentWeapon = EWeaponType.Plasma;
		UpdateWeaponInfo();
		
		base.Show();
	}
	
	#endregion

	#region PRIVATE
	
	private void UpdateWeaponInfo() 
	{
		int index = (int)m_CurrentWeapon;
		for(int i=0; i<m_Titles.Length; i++)
		{
			if(i == index)
			{
				m_Titles[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
				m_Descriptions[i].gameObject.layer = LayerUtils.LAYER_ID_HUD;
			} else 	{
				m_Titles[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
				m_Descriptions[i].gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
			}
		}

		UpdateWeaponIcon();
	}
	
	private void UpdateWeaponIcon() 
	{
		// Both icons are switched off first. A weapon value other than Plasma or Laser leaves
		// neither showing.
		iconPlasma.SetActive(false);
		iconLaser.SetActive(false);

		switch(m_CurrentWeapon)
		{
		case EWeaponType.Plasma:
			iconPlasma.SetActive(true);
			break;
		case EWeaponType.Laser:
			iconLaser.SetActive(true);
			break;
		}
	}

	private void NextWeapon() 
	{
		// Toggles between the two weapons, so Laser goes back to Plasma, then refreshes the texts
		// and icon.
		switch(m_CurrentWeapon)
		{
		case EWeaponType.Plasma:
			m_CurrentWeapon = EWeaponType.Laser;
			break;
		case EWeaponType.Laser:
			m_CurrentWeapon = EWeaponType.Plasma;
			break;
		}

		UpdateWeaponInfo();
	}

	private void SelectWeapon() 
	{
		// The choice is saved against the hull currently selected in the menu hub before the
		// buy-ship coroutine starts. This pop-up hides right after starting it.
		EShipHull shipType = menuHub.GetCurrentHullType();
		SaveManager.SetWeaponType(shipType, m_CurrentWeapon);
		StartCoroutine(m_PopUpManager.BuyShip.Open(menuHub.GetCurrentShip(), m_CurrentWeapon));
		Hide();
	}
	
	public override void Enable()
	{
		stripeTitle.ShowStripe();
		base.Enable();
	}
	
	public override void Hide()
	{
		stripeTitle.HideStripe();
		base.Hide();
	}

	#endregion
}
