/*
 * Loads localized strings from an XML asset into a list and serves them by text id in the selected
 * language, resolving Auto to a device-based choice. The same resolved language picks which tk2d
 * fonts are applied to text meshes and whether the Chinese sprite-collection textures are loaded.
 * The static helpers map game enums such as premium, consumable, weapon and ship slot types to
 * text ids and look them up through GetText. GetPerkType runs the other way, from a displayed name
 * back to a slot. Every static member goes through Instance, so the singleton must exist and Start
 * must have filled the list before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class TextData : MonoBehaviourSingletonPersistent<TextData>
{
    /// <summary>
    /// One row per text id. FI and HU are stored from the XML, but the getters read only EN and
    /// CHS.
    /// </summary>
    private struct TextStorage
    {
        public string tid;
        public string EN;
		public string FI;
		public string HU;
        public string CHS;
    };

    /// <summary>
    /// Setting this only stores the value. Textures and fonts already applied stay as they are
    /// until LoadTextures, SetFontData or SetLargeFontData runs again.
    /// </summary>
    public static EFontData SelectedFont
    {
        get
        {
            return Instance.m_SelectedFont;
        }

        set
        {
            Instance.m_SelectedFont = value;
        }
    }

    [SerializeField]
    TextAsset xmlFile;

    [SerializeField]
    tk2dFontData fontDataEN;
    [SerializeField]
    tk2dFontData fontDataLargeEN;
	[SerializeField]
	tk2dFontData fontDataCHS;
    [SerializeField]
    tk2dFontData fontDataLargeCHS;

    [SerializeField]
	tk2dSpriteCollectionData fontCollectionCHS;
    [SerializeField]
    tk2dSpriteCollectionData fontCollectionLargeCHS;

    private List<TextStorage> m_TextList;
    private EFontData m_SelectedFont;

    /// <summary>
    /// Four ids, picked at random by GetCheerTid.
    /// </summary>
    private string[] CHEER_TIDS = new string[]{
        "TID_CHEER_1",
        "TID_CHEER_2",
        "TID_CHEER_3",
        "TID_CHEER_4"
    };
	
	/// <summary>
	/// Expects a root TextData element whose children are named by text id. Their children are
	/// named by language code and carry a Text attribute, for example a TID_CUBES element holding
	/// an EN element. Unknown language codes are skipped, and a missing code leaves that field
	/// null. Duplicate ids are all added, but lookups return the first one. Texture loading runs
	/// after parsing and uses the language selected at that moment.
	/// </summary>
	void Start () 
	{
        m_TextList = new List<TextStorage>();
        
        string xmlString = xmlFile.ToString();
        XmlDocument xDocument = new XmlDocument();
		xDocument.LoadXml(xmlString);
		XmlNode root = xDocument.DocumentElement;
        XmlNodeList nodes = root.SelectNodes("/TextData");
        foreach ( XmlNode node in nodes )
       	{  
       		XmlNodeList textData = node.ChildNodes;
			foreach ( XmlNode data in textData )
			{
                TextStorage newTextStorage;
                newTextStorage = new TextStorage();
                newTextStorage.tid = data.Name;
				XmlNodeList textValues = data.ChildNodes;
				foreach ( XmlNode valueNode in textValues )
				{
					string languageType = valueNode.Name;
                    // The Attributes indexer returns null when Text is absent, so reading Value
                    // throws and stops the load.
                    string text = valueNode.Attributes["Text"].Value;
					if (languageType.Equals("EN"))
					{
                        newTextStorage.EN = text;
					}
					else if (languageType.Equals("FI"))
					{
						newTextStorage.FI = text;
					}
					else if (languageType.Equals("HU"))
					{
						newTextStorage.HU = text;
					}
                    else if (languageType.Equals("CHS"))
					{
						newTextStorage.CHS = text;
					}
				}
                
                //add struct to list
                m_TextList.Add(newTextStorage);
			}
        }

        LoadTextures();
	}

	/// <summary>
	/// Only mobile devices consult the system language, and of the listed cases only Chinese yields
	/// CHS. Every other language, and every non-mobile platform, gives EN.
	/// </summary>
	public EFontData GetAutoLanguage()
	{
		EFontData retVal = EFontData.EN;
		if (GameSettings.MobileDevice)
		{
			SystemLanguage lanType = Application.systemLanguage;
			switch (lanType)
			{
			case (SystemLanguage.Finnish):	
				retVal = EFontData.EN;
				break;

			case (SystemLanguage.Hungarian):	
				retVal = EFontData.EN;
				break;

			case (SystemLanguage.Chinese):	
				retVal = EFontData.CHS;
				break;

			case (SystemLanguage.Japanese):	
				retVal = EFontData.EN;
				break;

			case (SystemLanguage.Korean):	
				retVal = EFontData.EN;
				break;
			}
		}
		return retVal;
	}

    /// <summary>
    /// Always unloads both Chinese collections first, then reloads them only when the resolved
    /// language is CHS, so switching away from CHS leaves them unloaded.
    /// </summary>
    public static void LoadTextures()
    {
		Instance.fontCollectionCHS.UnloadTextures();
        Instance.fontCollectionLargeCHS.UnloadTextures();

        EFontData fontType = Instance.m_SelectedFont;
        if (fontType == EFontData.Auto)
		{
			fontType = Instance.GetAutoLanguage();
		}

        switch( fontType )
        {

		case EFontData.CHS:
			Instance.fontCollectionCHS.ReloadTextures();
            Instance.fontCollectionLargeCHS.ReloadTextures();
			break;
		
		default:
			break;

		}


    }

    /// <summary>
    /// Assigns the regular font for EN or CHS and commits. Any other resolved value returns without
    /// touching the mesh or committing.
    /// </summary>
    public static void SetFontData( tk2dTextMesh text )
	{
        EFontData fontType = Instance.m_SelectedFont;
        if (fontType == EFontData.Auto)
		{
			fontType = Instance.GetAutoLanguage();
		}

        switch( fontType )
		{
		case EFontData.EN:
			text.font = Instance.fontDataEN;
			break;

		case EFontData.CHS:
			text.font = Instance.fontDataCHS;
			break;

		default:
			return;
		}

		text.Commit();
	}

    /// <summary>
    /// Same selection as SetFontData, but with the large font variants.
    /// </summary>
    public static void SetLargeFontData( tk2dTextMesh text )
	{
        EFontData fontType = Instance.m_SelectedFont;
		if (fontType == EFontData.Auto)
		{
			fontType = Instance.GetAutoLanguage();
		}

        switch( fontType )
		{
		case EFontData.EN:
			text.font = Instance.fontDataLargeEN;
			break;
		
		case EFontData.CHS:
			text.font = Instance.fontDataLargeCHS;
			break;
        
		default:
			return;
		}

		text.Commit();
	}
    
    /// <summary>
    /// Searches all ids in order. It returns the id itself when the id is not found. A found id
    /// whose resolved language is neither EN nor CHS gives an empty string. The two-character
    /// sequence /n in stored text becomes the platform newline, so Line1/nLine2 comes back as two
    /// lines.
    /// </summary>
    public static string GetText(string tid)
    {
        EFontData fontType = Instance.m_SelectedFont;
		if ( fontType == EFontData.Auto )
		{
			fontType = Instance.GetAutoLanguage();
		}

        foreach (TextStorage textStorage in Instance.m_TextList)
        {
            if (textStorage.tid == tid)
            {
                string retVal = String.Empty;
                switch(fontType)
                {
					case EFontData.EN:
						retVal = textStorage.EN;
						break;
					case EFontData.CHS:
						retVal = textStorage.CHS;
						break;
                    default:
                        break;
                    
                }

                retVal = retVal.Replace("/n", System.Environment.NewLine);

                return retVal;
            }
        }

        return tid;
    }

    /// <summary>
    /// Same lookup as the other overload, but with an explicit language that bypasses SelectedFont
    /// and Auto.
    /// </summary>
    public static string GetText(string tid, EFontData fontType)
    {
        foreach (TextStorage textStorage in Instance.m_TextList)
        {
            if (textStorage.tid == tid)
            {
                string retVal = String.Empty;
                switch(fontType)
                {
                    case EFontData.EN:
                        retVal = textStorage.EN;
                        break;
                    case EFontData.CHS:
                        retVal = textStorage.CHS;
                        break;
                    default:
                        break;

                }

                retVal = retVal.Replace("/n", System.Environment.NewLine);

                return retVal;
            }
        }

        return tid;
    }

    /// <summary>
    /// Range with int bounds excludes 4, so the index is 0 to 3 and any of the four ids can come
    /// back.
    /// </summary>
    public static string GetCheerTid()
    {
        int index = UnityEngine.Random.Range(0, 4);
        return Instance.CHEER_TIDS[index];
    }

	/// <summary>
	/// This and the following name and description helpers return the text in the current language,
	/// or an empty string for an enum value with no case.
	/// </summary>
	public static string GetPremiumName(EPremiumType type)
	{
		switch (type)
		{
			case EPremiumType.Cubes:
				return GetText("TID_CUBES");

			case EPremiumType.Orbs:
				return GetText("TID_ORBS");

			case EPremiumType.ExtraLife:
				return GetText("TID_EXTRA_LIFE");

            case EPremiumType.FullLives:
                return GetText("TID_FULL_LIVES");

			default:
				return string.Empty;
		}
	}

	public static string GetConsumableName(EConsumableType type)
	{
		switch (type)
		{
			case EConsumableType.Bomb:
				return GetText("TID_PERK_NAME_BOMB");
					
			case EConsumableType.Boost:
				return GetText("TID_PERK_NAME_BOOSTER");

			case EConsumableType.Drone:
				return GetText("TID_PERK_NAME_DRONE");

			case EConsumableType.Magnet:
				return GetText("TID_PERK_NAME_MAGNET");

			case EConsumableType.Multiplier:
				return GetText("TID_PERK_NAME_MULTIPLIER");

			case EConsumableType.Shield:
				return GetText("TID_PERK_NAME_SHIELD");

			default:
				return string.Empty;
		}
	}

	public static string GetConsumableDescription(EConsumableType type)
	{
		switch (type)
		{
			case EConsumableType.Bomb:
				return GetText("TID_CONSUMABLE_DESCRIPTION_BOMB");

			case EConsumableType.Boost:
				return GetText("TID_CONSUMABLE_DESCRIPTION_BOOSTER");

			case EConsumableType.Drone:
				return GetText("TID_CONSUMABLE_DESCRIPTION_DRONE");

			case EConsumableType.Magnet:
				return GetText("TID_CONSUMABLE_DESCRIPTION_MAGNET");

			case EConsumableType.Multiplier:
				return GetText("TID_CONSUMABLE_DESCRIPTION_MULTIPLIER");

			case EConsumableType.Shield:
				return GetText("TID_CONSUMABLE_DESCRIPTION_SHIELD");

			default:
				return string.Empty;
		}
	}

    public static string GetWeaponName(EWeaponType weaponType)
    {
		switch (weaponType)
		{
			case EWeaponType.Laser:
				return GetText("TID_LASER_NAME");

			case EWeaponType.Plasma:
				return GetText("TID_PLASMA_NAME");

			default:
				return string.Empty;
		}
    }

	/// <summary>
	/// Compares against names in the current language, so it matches only text produced under the
	/// same language setting. The result is EShipSlot.Max when nothing matches.
	/// </summary>
	public static EShipSlot GetPerkType(string perkName)
	{
        if (perkName.Equals(GetText("TID_PLASMA_NAME")) || perkName.Equals(GetText("TID_LASER_NAME")))
        {
            return EShipSlot.Weapon;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_BOOSTER")))
        {
            return EShipSlot.Boost;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_DODGE")))
        {
            return EShipSlot.Dodge;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_DRONE")))
        {
            return EShipSlot.Drone;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_MAGNET")))
        {
            return EShipSlot.Magnet;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_MULTIPLIER")))
        {
            return EShipSlot.Multiplier;
        }
        else if (perkName.Equals(GetText("TID_PERK_NAME_SHIELD")))
        {
            return EShipSlot.Shield;
        }

        return EShipSlot.Max;
    }

    public static string GetPerkName(EShipSlot slotType)
    {
        switch (slotType)
        {
            case EShipSlot.Bomb:
                return GetText("TID_PERK_NAME_BOMB");

			case EShipSlot.Boost:
				return GetText("TID_PERK_NAME_BOOSTER");

			case EShipSlot.Dodge:
				return GetText("TID_PERK_NAME_DODGE");

			case EShipSlot.Drone:
				return GetText("TID_PERK_NAME_DRONE");

			case EShipSlot.Magnet:
				return GetText("TID_PERK_NAME_MAGNET");

			case EShipSlot.Multiplier:
				return GetText("TID_PERK_NAME_MULTIPLIER");

			case EShipSlot.Shield:
				return GetText("TID_PERK_NAME_SHIELD");

			default:
				return string.Empty;
        }
    }

    public static string GetPerkName(EWeaponType weaponType)
    {
        switch (weaponType)
        {
            case EWeaponType.Plasma:
                return TextData.GetText("TID_PLASMA_NAME");

            case EWeaponType.Laser:
                return TextData.GetText("TID_LASER_NAME");

            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// Bomb reads the consumable description id, while the other slots use TID_PERK_DESCRIPTION
    /// ids.
    /// </summary>
    public static string GetPerkDescription(EShipSlot slotType)
    {
        switch (slotType)
        {
			case EShipSlot.Bomb:
				return TextData.GetText("TID_CONSUMABLE_DESCRIPTION_BOMB");

			case EShipSlot.Boost:
				return TextData.GetText("TID_PERK_DESCRIPTION_BOOSTER");

            case EShipSlot.Dodge:
                return TextData.GetText("TID_PERK_DESCRIPTION_DODGE");

            case EShipSlot.Drone:
                return TextData.GetText("TID_PERK_DESCRIPTION_DRONE");

			case EShipSlot.Magnet:
				return TextData.GetText("TID_PERK_DESCRIPTION_MAGNET");

            case EShipSlot.Multiplier:
                return TextData.GetText("TID_PERK_DESCRIPTION_MULTIPLIER");

			case EShipSlot.Shield:
				return TextData.GetText("TID_PERK_DESCRIPTION_SHIELD");

            default:
                return String.Empty;
        }
    }

    public static string GetPerkDescription(EWeaponType weaponType)
    {
        switch (weaponType)
        {
            case EWeaponType.Plasma:
                return TextData.GetText("TID_PERK_DESCRIPTION_PLASMA");

            case EWeaponType.Laser:
                return TextData.GetText("TID_PERK_DESCRIPTION_LASER");

            default:
                return String.Empty;
        }
    }

    /// <summary>
    /// The result stays empty for weapon types other than Plasma and Laser.
    /// </summary>
    public static string GetPerkLiteInfo(EWeaponType weaponType)
    {
        string retVal = String.Empty;
        switch (weaponType)
        {
        case EWeaponType.Plasma:
            retVal = TextData.GetText("TID_PLASMA_EFFECT");
            break;

        case EWeaponType.Laser:
            retVal = TextData.GetText("TID_LASER_EFFECT");
            break;
        }
        return retVal;
    }

    /// <summary>
    /// Always reads the EN text, so the returned name does not change with the selected language.
    /// </summary>
    public static string GetShipFileName(string nameTid)
    {
        return GetText(nameTid, EFontData.EN);
    }
}
