/*
 * Shows a ship's maximum ability levels as a row of perk icons and opens a perk info popup when a
 * slot is clicked. Init caches the lookup icon transforms and the home positions of the slots, and
 * must run before Hide or Show. Show first hides everything by shifting it 2000 units right. It
 * then fills consecutive slots with the dodge icon, the ship's weapon icon and each other perk
 * that has a positive max level, moving each used slot back home. Two dictionaries map each slot's
 * object name to what it shows, and OnClick reads them back.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockedShipPerks : MonoBehaviour 
{
	// Public references
	[SerializeField] private PopupManager popUpManager;
	[SerializeField] private Vector3 iconScale;
	[SerializeField] private PerkIconLookup[] perkLookup;
	[SerializeField] private GameObject[] perkIcon;
	[SerializeField] private HudCounter[] perkLevel;
	[SerializeField] private tk2dTextMesh textTitle;
	
	// Privates
	private Dictionary<string, EShipSlot> m_DicSlotTypes;
	private Dictionary<string, EWeaponType> m_DicWeaponTypes;
	
	private Transform[] lookupIconTransform;
	private Transform[] iconParentTransform;
	/// <summary>
	/// Home local positions of the slots, restored when Show uses a slot after Hide has shifted it
	/// away.
	/// </summary>
	private Vector3[] iconParentPosition;
	
	// Use this for initialization
	public void Init () 
	{
		m_DicSlotTypes = new Dictionary<string, EShipSlot>();
		m_DicWeaponTypes = new Dictionary<string, EWeaponType>();
		
		// Grab the transform of the element within the perk lookup
		lookupIconTransform = new Transform[perkLookup.Length];
		for (int i = 0; i < perkLookup.Length; i++)
		{
			lookupIconTransform[i] = perkLookup[i].Icon.transform;
			
			MeshRenderer meshRender = perkLookup[i].Icon.GetComponentInChildren <MeshRenderer>();
			if (meshRender.sharedMaterial.mainTexture != null)
			{
				int texSize = meshRender.sharedMaterial.mainTexture.width;
			}
		}
		
		// Grab all the transforms from the ship hull
		iconParentTransform = new Transform[perkIcon.Length];
		iconParentPosition = new Vector3[perkIcon.Length];
		for (int i = 0; i < perkIcon.Length; i++)
		{
			iconParentTransform[i] = perkIcon[i].transform;
			iconParentPosition[i] = perkIcon[i].transform.localPosition;
		}
	}
	
	// Use this for initialization
	public void SetText () 
	{
		// Fetches the localized title and registers the mesh with TextVault under the same key.
		textTitle.text = TextData.GetText("TID_MAX_ABILITIES");
        TextVault.AddText("TID_MAX_ABILITIES", textTitle);
	}
	
	public void Hide()
	{
		textTitle.gameObject.layer = LayerUtils.LAYER_ID_HIDDEN;
		
		for (int i = 0; i < perkLookup.Length; i++)
		{
			// Icons are unparented so each can be reattached to whichever slot it fills on the
			// next Show.
			perkLookup[i].Icon.transform.parent = null;
			
			lookupIconTransform[i].localPosition += (Vector3.right * 2000);
		}

		for (int i = 0; i < iconParentTransform.Length; i++)
		{
			iconParentTransform[i].localPosition += (Vector3.right * 2000);
		}
		
		for (int j = 0; j < perkLevel.Length; j++)
		{
			perkLevel[j].Hide();
		}
	}
	
	public void Show(ShipHull ship)
	{
		Hide();
		
		m_DicSlotTypes.Clear();
		m_DicWeaponTypes.Clear();
		
		textTitle.gameObject.layer = LayerUtils.LAYER_ID_HUD;
		
		// Get all the levels and types for this ship
		Dictionary<EShipSlot, int> levels = ship.SlotLevelMax;
		
		// Find out how many valid slots exist
		int validSlots = 0;
		// Counts the perks other than weapon and dodge that have a positive max level; this count
		// picks the layout.
		foreach (KeyValuePair<EShipSlot, int> kvp in levels)
		{
			EShipSlot slotType = kvp.Key;
			if (slotType != EShipSlot.Weapon && slotType != EShipSlot.Dodge && kvp.Value > 0)
			{
				validSlots++;	
			}
		}
		
		// Find the start position
		int parentIndex = -1;
		
		// Layouts by count: three perks use slots 0 to 4, two use 5 to 8 and one uses 9 to 11,
		// each starting with dodge and then weapon.
		if (validSlots == 3)
		{
			parentIndex = 0;
		}
		
		if (validSlots == 2)
		{
			parentIndex = 5;
		}
		else if (validSlots == 1)
		{
			parentIndex = 9;
		}
		
		int slotLevel = 0;
		
		// First we will go for the dodge
		for (int i = 0; i < perkLookup.Length; i++)
		{
			if (perkLookup[i].SlotType == EShipSlot.Dodge)
			{
				lookupIconTransform[i].parent = iconParentTransform[parentIndex];
				lookupIconTransform[i].localPosition = Vector3.zero;
				lookupIconTransform[i].localScale = iconScale;
				
				iconParentTransform[parentIndex].localPosition = iconParentPosition[parentIndex];
				
				slotLevel = ship.GetSlotLevelMax(EShipSlot.Dodge);
				perkLevel[parentIndex].SetValue(slotLevel);
				perkLevel[parentIndex].Show();
				
				m_DicSlotTypes.Add(perkIcon[parentIndex].name, EShipSlot.Dodge);
				m_DicWeaponTypes.Add(perkIcon[parentIndex].name, EWeaponType.Max);

				perkIcon[parentIndex].GetComponent<tk2dUITweenItem>().OnEnable();
				perkIcon[parentIndex].GetComponent<tk2dUISoundItem>().OnEnable();
				
				break;
			}
		}
		
		// Now let's get the weapon, depending on the ship
		parentIndex++;
		
		EWeaponType weaponType = ship.WeaponType;
		// Matches the lookup entry for both the weapon slot and this ship's specific weapon type.
		for (int i = 0; i < perkLookup.Length; i++)
		{
			if (perkLookup[i].SlotType == EShipSlot.Weapon && perkLookup[i].WeaponType == weaponType)
			{
				lookupIconTransform[i].parent = iconParentTransform[parentIndex];
				lookupIconTransform[i].localPosition = Vector3.zero;
				lookupIconTransform[i].localScale = iconScale;
				
				iconParentTransform[parentIndex].localPosition = iconParentPosition[parentIndex];
				
				slotLevel = ship.GetSlotLevelMax(EShipSlot.Weapon);
				perkLevel[parentIndex].SetValue(slotLevel);
				perkLevel[parentIndex].Show();
				
				m_DicSlotTypes.Add(perkIcon[parentIndex].name, EShipSlot.Weapon);
				m_DicWeaponTypes.Add(perkIcon[parentIndex].name, weaponType);

				perkIcon[parentIndex].GetComponent<tk2dUITweenItem>().OnEnable();
				perkIcon[parentIndex].GetComponent<tk2dUISoundItem>().OnEnable();
				
				break;
			}
		}
		
		parentIndex++;
		
		// Get the non-weapon, non-dodge perks and go through them
		foreach (KeyValuePair<EShipSlot, int> kvp in levels)
		{
			EShipSlot slotType = kvp.Key;
			if (slotType != EShipSlot.Weapon && slotType != EShipSlot.Dodge)
			{
				slotLevel = kvp.Value;
				
				if (slotLevel > 0)
				{
					int prefabIndex = 0;
				
					// Uses the first lookup entry with this slot type.
					for (prefabIndex = 0; prefabIndex < perkLookup.Length; prefabIndex++)
					{
						if (perkLookup[prefabIndex].SlotType == slotType)
						{
							break;
						}
					}
					
					lookupIconTransform[prefabIndex].parent = perkIcon[parentIndex].transform;
					lookupIconTransform[prefabIndex].localPosition = Vector3.zero;
					lookupIconTransform[prefabIndex].localScale = iconScale;
					
					// Slot of node
					iconParentTransform[parentIndex].localPosition = iconParentPosition[parentIndex];
					
					// Level of slot
					if (slotType == EShipSlot.Bomb)
					{
						slotLevel = 0;	
					}
					perkLevel[parentIndex].SetValue(slotLevel);
					perkLevel[parentIndex].Show();
					
					m_DicSlotTypes.Add(perkIcon[parentIndex].name, slotType);
					m_DicWeaponTypes.Add(perkIcon[parentIndex].name, EWeaponType.Max);

					perkIcon[parentIndex].GetComponent<tk2dUITweenItem>().OnEnable();
					perkIcon[parentIndex].GetComponent<tk2dUISoundItem>().OnEnable();
					
					// Only the perks that are shown take a slot, which keeps the filled slots
					// contiguous.
					parentIndex++;
				}	
			}
		}
	}
	
	/// <summary>
	/// Finds what the clicked slot shows by its object name. A name the last Show did not set
	/// yields Max for both types, which is passed to the popup as it is.
	/// </summary>
	private void OnClick(tk2dUIItem item)
	{
		EShipSlot slotType = EShipSlot.Max;
		foreach (KeyValuePair<string, EShipSlot> kvp in m_DicSlotTypes)
		{
			if (kvp.Key == item.name)
			{
				slotType = kvp.Value;
				break;
			}
		}
		
		EWeaponType weaponType = EWeaponType.Max;
		foreach (KeyValuePair<string, EWeaponType> kvp in m_DicWeaponTypes)
		{
			if (kvp.Key == item.name)
			{
				weaponType = kvp.Value;
				break;
			}
		}
		
		StartCoroutine(popUpManager.PerkInfo.OpenPopUp(slotType, weaponType));
	}
}
