using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Holds a hull's definition, its upgrade levels and its loaded consumables. The level dictionaries
/// are exposed directly, so callers can change them.
/// </summary>
public class ShipHull
{
	EShipHull m_HullType;
	EWeaponType m_WeaponType;
	Dictionary<EWeaponType, int> m_WeaponLevelCurrent;
	Dictionary<EShipSlot, int> m_SlotLevelCurrent;
	Dictionary<EShipSlot, int> m_SlotLevelMax;
	Dictionary<EConsumableType, int> m_ConsumableMax;
	string m_Name;
	string m_Description;
	int m_PriceValue;
	EPriceType m_PriceType;
	int m_ConsumableSlots;
	List<EConsumableType> m_Consumables;
	List<EConsumableType> m_SupportedConsumables;
	bool m_Purchased;

	public ShipHull()
	{
		m_SupportedConsumables = new List<EConsumableType>();
		
		// Set weapon
		m_WeaponType = EWeaponType.Plasma;
		m_WeaponLevelCurrent = new Dictionary<EWeaponType, int>();

		m_SlotLevelCurrent = new Dictionary<EShipSlot, int>();
		m_SlotLevelMax = new Dictionary<EShipSlot, int>();
		
		m_ConsumableMax = new Dictionary<EConsumableType, int>();
		
		// Weapon levels are seeded for the first two weapon values and slots for the first eight.
		// Other keys have no entry until they are set or loaded.
		for (int i=0; i<2; ++i)
		{
			EWeaponType typeWeapon = (EWeaponType)i;
			m_WeaponLevelCurrent.Add(typeWeapon, 0);
		}
		
		for (int i=0; i<8; ++i)
		{
			EShipSlot typeSlot = (EShipSlot)i;
			m_SlotLevelCurrent.Add(typeSlot, 0);
			// Max levels are seeded at 0 as well, so every seeded slot is present for
			// SetSupportedConsumables.
			m_SlotLevelMax.Add(typeSlot, 0);
		}

		m_Consumables = new List<EConsumableType>();
		
		m_Purchased = false;
	}
	
	/// <summary>
	/// Get or set the type of the hull
	/// </summary>
	public EShipHull HullType
	{
		get
		{
			return m_HullType;
		}
		set
		{
			m_HullType = value;
		}
	}
	
	/// <summary>
	/// Get or set the active weapon
	/// </summary>
	public EWeaponType WeaponType
	{
		get
		{
			return m_WeaponType;
		}
		set
		{
			m_WeaponType = value;
		}
	}
	
	/// <summary>
	/// Get the type and level of the current weapons
	/// </summary>
	public Dictionary<EWeaponType, int> WeaponLevelCurrent
	{
		get
		{
			return m_WeaponLevelCurrent;
		}
	}
	
	/// <summary>
	/// Get the type and level of the current slots
	/// </summary>
	public Dictionary<EShipSlot, int> SlotLevelCurrent
	{
		get
		{
			return m_SlotLevelCurrent;
		}
	}
	
	// <summary>
	/// Get the type of the spaces of the boat and its maximum level
	/// </summary>
	public Dictionary<EShipSlot, int> SlotLevelMax
	{
		get
		{
			return m_SlotLevelMax;
		}
	}
	
	// <summary>
	/// Get the type and ammount of consumables
	/// </summary>
	public Dictionary<EConsumableType, int> ConsumableMax
	{
		get
		{
			return m_ConsumableMax;
		}
	}
	
	/// <summary>
	/// Get or set the name of the hull
	/// </summary>
	public string Name
	{
		get
		{
			return m_Name;
		}
		set
		{
			m_Name = value;
		}
	}
	
	/// <summary>
	/// Get or set the description of the hull
	/// </summary>
	public string Description
	{
		get
		{
			return m_Description;
		}
		set
		{
			m_Description = value;
		}
	}
	
	/// <summary>
	/// Get or set the price of the hull
	/// </summary>
	public int Price
	{
		get
		{
			return m_PriceValue;
		}
		set
		{
			m_PriceValue = value;
		}
	}
	
	/// <summary>
	/// Get or set the price type of the hull
	/// </summary>
	public EPriceType PriceType
	{
		get
		{
			return m_PriceType;
		}
		set
		{
			m_PriceType = value;
		}
	}
	
	/// <summary>
	/// Get or set the ammount of consumables the hull can support
	/// </summary>
	public int ConsumableSlots
	{
		get
		{
			return m_ConsumableSlots;
		}
		set
		{
			m_ConsumableSlots = value;
		}
	}
	
	/// <summary>
	/// Get the consumables this hull supports for buying
	/// </summary>
	public List<EConsumableType> Consumables
	{
		get
		{
			return m_Consumables;
		}
	}
	
	/// <summary>
	/// Get or set if the hull was purchased
	/// </summary>
	public bool Purchased
	{
		get
		{
			return m_Purchased;
		}
		set
		{
			m_Purchased = value;
		}
	}
	
	
	/// <summary>
	/// Get the list of supported consumables by theis hull
	/// </summary>
	public List<EConsumableType> SupportedConsumables
	{
		get
		{
			return m_SupportedConsumables;
		}
	}
	
	/// <summary>
	/// Creates a list with all the supported consumables
	/// </summary>
	public void SetSupportedConsumables()
	{
		// Appends without clearing, so a second call adds duplicate entries. Slots with no
		// matching consumable are ignored.
		foreach (KeyValuePair<EShipSlot, int> slotPair in m_SlotLevelMax)
		{
			if (slotPair.Value > 0)
			{
				switch (slotPair.Key)
				{
					case EShipSlot.Bomb:
					{
						m_SupportedConsumables.Add(EConsumableType.Bomb);
						break;
					}
						
					case EShipSlot.Boost:
					{
						m_SupportedConsumables.Add(EConsumableType.Boost);
						break;
					}

					case EShipSlot.Drone:
					{
						m_SupportedConsumables.Add(EConsumableType.Drone);
						break;
					}
						
					case EShipSlot.Magnet:
					{
						m_SupportedConsumables.Add(EConsumableType.Magnet);
						break;
					}
						
					case EShipSlot.Multiplier:
					{
						m_SupportedConsumables.Add(EConsumableType.Multiplier);
						break;
					}
						
					case EShipSlot.Shield:
					{
						m_SupportedConsumables.Add(EConsumableType.Shield);
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Increase the level of a specific weapon
	/// </summary>
	public void IncreaseWeaponLevel(EWeaponType type)
	{
		// A missing weapon counts as level 0, so the first increase gives 1. The indexer adds the
		// key if it is absent. Nothing caps the level here.
		int level = 0;
		
		foreach (KeyValuePair<EWeaponType, int> weaponPair in m_WeaponLevelCurrent)
		{
			if (weaponPair.Key == type)
			{
				level = weaponPair.Value;
				break;
			}
		}
		
		// Increase level
		level++;
	
		m_WeaponLevelCurrent[type] = level;
	}
	
	/// <summary>
	/// Increase the level of a specific slot
	/// </summary>
	public void IncreaseSlotLevel(EShipSlot slot)
	{
		// A missing slot counts as level 0, and the indexer adds it. No check against SlotLevelMax
		// is made here.
		int level = 0;
		
		foreach (KeyValuePair<EShipSlot, int> slotPair in m_SlotLevelCurrent)
		{
			if (slotPair.Key == slot)
			{
				level = slotPair.Value;
				break;
			}
		}
		
		// Increase level
		level++;
		
		m_SlotLevelCurrent[slot] = level;
	}
	
	/// <summary>
	/// Read the level of a specific weapon type
	/// </summary>
	public int GetWeaponLevel(EWeaponType type)
	{
		// A weapon with no entry reads as 0 instead of throwing, unlike the dictionary indexer.
		foreach (KeyValuePair<EWeaponType, int> weaponPair in m_WeaponLevelCurrent)
		{
			if (weaponPair.Key == type)
			{
				return weaponPair.Value;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Get the level of a specific slot
	/// </summary>
	public int GetSlotLevel(EShipSlot slot)
	{
		foreach (KeyValuePair<EShipSlot, int> slotPair in m_SlotLevelCurrent)
		{
			if (slotPair.Key == slot)
			{
				return slotPair.Value;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Set the maximum level of a specific slot
	/// </summary>
	public void SetSlotLevelMax(EShipSlot slot, int level)
	{
		m_SlotLevelMax[slot] = level;
	}
	
	/// <summary>
	/// Get the maximum level of a specific slot
	/// </summary>
	public int GetSlotLevelMax(EShipSlot slot)
	{
		foreach (KeyValuePair<EShipSlot, int> slotPair in m_SlotLevelMax)
		{
			if (slotPair.Key == slot)
			{
				return slotPair.Value;
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Set the maximum ammount of a specific consumable
	/// </summary>
	public void SetConsumableMax(EConsumableType consumable, int level)
	{
		m_ConsumableMax[consumable] = level;
	}
	
	/// <summary>
	/// Get the maximum ammount of a specific consumable
	/// </summary>
	public int GetConsumableMax(EConsumableType consumable)
	{
		foreach (KeyValuePair<EConsumableType, int> consumablePair in m_ConsumableMax)
		{
			if (consumablePair.Key == consumable)
			{
				return consumablePair.Value;
			}
		}
		
		return 0;
	}

	/// <summary>
	/// Add a consumable
	/// </summary>
	public void AddConsumable(EConsumableType type)
	{
		// Get the ammount of consumables and the maximum we can buy
		int ammount = GetNumOfConsumable(type);
		int max = GetConsumableMax(type);
		
		// We can add if we don't reach the maximum
		if (ammount < max)
		{
			// Add the consumable
			m_Consumables.Add(type);
		}
	}

	/// <summary>
	/// Remove a consumable
	/// </summary>
	public void RemoveConsumable(EConsumableType type)
	{
		// Check the list
		for (int i=0; i<m_Consumables.Count; ++i)
		{
			if (m_Consumables[i] == type)
			{
				// Remove it and finish
				m_Consumables.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Get the number of a specific consumable
	/// </summary>
	public int GetNumOfConsumable(EConsumableType type)
	{
		int ammount = 0;
		
		for (int i=0; i<m_Consumables.Count; ++i)
		{
			if (m_Consumables[i] == type)
			{
				ammount++;
			}
		}
		
		return ammount;
	}
	
	/// <summary>
	/// Parameters reading and writing
	/// </summary>
	public string ReadParameters()
	{
		// Reset the string
		string text = string.Empty;
		
		// We start by appending the purchased parameter
		text += ((int)EParameterType.Purchased).ToString();
		text += (',');
		// bool.ToString gives "True" or "False", and AddParameters matches "True" exactly.
		text += (m_Purchased.ToString());
		text += (';');
		
		// Append the hull type parameter
		text += ((int)EParameterType.HullType).ToString();
		text += (',');
		text += ((int)m_HullType).ToString();
		text += (';');
		
		// Append the weapon type parameter
		text += ((int)EParameterType.WeaponType).ToString();
		text += (',');
		text += ((int)m_WeaponType).ToString();
		text += (';');
		
		// Append the weapon level parameter		
		int ammount = 0;
		text += ((int)EParameterType.WeaponLevels).ToString();
		text += (',');
		foreach (KeyValuePair<EWeaponType, int> pair in m_WeaponLevelCurrent)
		{
			if (ammount > 0)
				text += (',');
			
			string keyText = ((int)pair.Key).ToString();
			string valueText = pair.Value.ToString();
			
			text += keyText + ',' + valueText;
			
			ammount++;
		}
		
		text += (';');
		
		// Append the slot levels parameter		
		ammount = 0;
		text += ((int)EParameterType.SlotLevels).ToString();
		text += (',');
		foreach (KeyValuePair<EShipSlot, int> pair in m_SlotLevelCurrent)
		{
			if (ammount > 0)
				text += (',');
			
			string keyText = ((int)pair.Key).ToString();
			string valueText = pair.Value.ToString();
			
			text += keyText + ',' + valueText;
			
			ammount++;
		}
		
		// If there are consumables active
		if (m_Consumables.Count > 0)
		{
			text += (';');
				
			// Append the consumable boosts parameter		
			ammount = 0;
			text += ((int)EParameterType.Consumables).ToString();
			text += (',');
			foreach (EConsumableType pair in m_Consumables)
			{
				if (ammount > 0)
					text += (',');
				
				text += ((int)pair).ToString();

				ammount++;
			}
		}

		return text;
	}

	/// <summary>
	/// Clears levels and consumables before parsing. Any key missing from the data then stays
	/// absent. A malformed number or an empty string throws FormatException from int.Parse. A
	/// repeated key throws from Dictionary.Add.
	/// </summary>
	public void AddParameters(string data)
	{
		// Reset the dictionaries for levels
		m_WeaponLevelCurrent.Clear();
		m_SlotLevelCurrent.Clear();
		
		// Reset the array
		m_Consumables.Clear();

		// Split for how many parameters
		string[] parameters = data.Split(';');
		for (int i=0; i<parameters.Length; ++i)
		{
			// Now split for the data
			string[] splitData = parameters[i].Split(',');
			
			// Check the type of the data
			EParameterType type = (EParameterType)(int.Parse(splitData[0]));
			switch (type)
			{
				case EParameterType.Purchased:
				{
					// Any value other than "True" reads as not purchased.
					if (splitData[1] == "True")
					{
						m_Purchased = true;
					}
					else
					{
						m_Purchased = false;
					}
					
					break;
				}
				
				case EParameterType.HullType:
				{
					m_HullType = (EShipHull)(int.Parse(splitData[1]));
					break;
				}
				
				case EParameterType.WeaponType:
				{
					m_WeaponType = (EWeaponType)(int.Parse(splitData[1]));
					break;
				}
				
				case EParameterType.WeaponLevels:
				{
					// Reads key-value pairs after the tag, and a trailing unpaired entry is
					// skipped. Example: "3,0,1,1,0" gives weapon 0 at level 1 and weapon 1 at
					// level 0.
					for (int j=1; j<splitData.Length-1; j+=2)
					{
						EWeaponType weaponType = (EWeaponType)(int.Parse(splitData[j]));
						int weaponLevel = int.Parse(splitData[j+1]);
						
						m_WeaponLevelCurrent.Add(weaponType, weaponLevel);
					}
					
					break;
				}
				
				case EParameterType.SlotLevels:
				{
					for (int j=1; j<splitData.Length-1; j+=2)
					{
						EShipSlot slotType = (EShipSlot)(int.Parse(splitData[j]));
						int slotLevel = int.Parse(splitData[j+1]);
						
						m_SlotLevelCurrent.Add(slotType, slotLevel);
					}
					
					break;
				}
				
				case EParameterType.Consumables:
				{
					// Consumables are single values, so every entry after the tag is read.
					for (int j=1; j<splitData.Length; j++)
					{
						EConsumableType consumable = (EConsumableType)(int.Parse(splitData[j]));
					
						m_Consumables.Add(consumable);
					}
					
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Copy the parameters of another ship hull into this one
	/// </summary>
	public void Copy(ShipHull sourceHull)
	{
		// Clear the dictionaries or arrays
		m_WeaponLevelCurrent.Clear();
		m_SlotLevelCurrent.Clear();
		m_SlotLevelMax.Clear();
		m_ConsumableMax.Clear();
		m_SupportedConsumables.Clear();
		
		// Copy every parameter individually
		m_HullType = sourceHull.HullType;
		
		m_SlotLevelCurrent.Clear();
		m_SlotLevelMax.Clear();
		
		foreach (KeyValuePair<EWeaponType, int> pair in sourceHull.WeaponLevelCurrent)
		{
			m_WeaponLevelCurrent.Add(pair.Key, pair.Value);
		}

		foreach (KeyValuePair<EShipSlot, int> pair in sourceHull.SlotLevelCurrent)
		{
			m_SlotLevelCurrent.Add(pair.Key, pair.Value);
		}

		foreach (KeyValuePair<EShipSlot, int> pair in sourceHull.SlotLevelMax)
		{
			m_SlotLevelMax.Add(pair.Key, pair.Value);
		}
		
		foreach (KeyValuePair<EConsumableType, int> pair in sourceHull.ConsumableMax)
		{
			m_ConsumableMax.Add(pair.Key, pair.Value);
		}
		
		m_Name = sourceHull.Name;
		m_Description = sourceHull.Description;
		m_PriceValue = sourceHull.Price;
		m_PriceType = sourceHull.PriceType;
		m_ConsumableSlots = sourceHull.ConsumableSlots;

		foreach (EConsumableType consumable in sourceHull.SupportedConsumables)
		{
			m_SupportedConsumables.Add(consumable);
		}
	}

	/// <summary>
	/// Returns the first HullType record, or EShipHull.Max when none is present. A malformed record
	/// throws FormatException.
	/// </summary>
	public static EShipHull ReadHullType(string data)
	{
		// Split for how many parameters
		string[] parameters = data.Split(';');
		for (int i=0; i<parameters.Length; ++i)
		{
			// Now split for the data
			string[] splitData = parameters[i].Split(',');
			
			// Check the type of the data
			EParameterType type = (EParameterType)(int.Parse(splitData[0]));

			if (type == EParameterType.HullType)
			{
				return (EShipHull)(int.Parse(splitData[1]));	
			}
		}
		
		return EShipHull.Max;
	}

	/// <summary>
	/// Type of parameters readed or writed
	/// </summary>
	enum EParameterType
	{
		/// <summary>
		/// These numbers are written into saved strings. Reordering or inserting values changes how
		/// existing data is read.
		/// </summary>
		Purchased = 0,
		HullType,
		WeaponType,
		WeaponLevels,
		SlotLevels,
		Consumables
	}
}
