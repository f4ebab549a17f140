/*
 * Loads every ship upgrade level from an XML text asset into one flat list when the component
 * starts, and offers static lookups, effect-text formatting and price queries over that list. Each
 * child of the ShipUpgradeData root describes one item with Type and EffectText attributes, and
 * each of that item's children is one level that becomes its own ShipUpgrade. Weapon items such as
 * Plasma and Laser keep SlotType at EShipSlot.Max and are told apart by WeaponType, while slot
 * items keep WeaponType at EWeaponType.Max. The lookups and GetNextCheapestUpgradePrice rely on
 * this split. All static members read the instance's list, so they need Start to have run first.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class ShipUpgradeData : MonoBehaviourSingletonPersistent<ShipUpgradeData> 
{
    #region Static Variables
    [SerializeField]
    private TextAsset m_UpgradeFile;
    /// <summary>
    /// Flat list holding every level of every item in file order; each lookup returns the first
    /// entry that matches its keys.
    /// </summary>
    private List<ShipUpgrade> m_ShipUpgrades;
    /// <summary>
    /// Single-entry separator array that GetEffectText reuses to split text on the line marker.
    /// </summary>
    private string [] m_Parameter;
    /// <summary>
    /// Four parameter slots that GetEffectText fills before substituting them into the effect text.
    /// The array lives on the instance and every call shares it.
    /// </summary>
    private string [] m_Parameters;

    /// <summary>
    /// Separator used to split the comma-separated Targets value.
    /// </summary>
    private static string[] TARGETS_SEPARATOR = { "," };
    private const char SEPARATOR_VALUE = ',';   // text separator value

    // Max level for a slot expected by game
    public static int UPGRADE_LEVEL_MAX = 4;

    public static List<ShipUpgrade> Upgrades
    {
        get { return Instance.m_ShipUpgrades; }
    }
    #endregion

    void Start()
    {
        // Sizes match GetEffectText's use: one separator and at most four parameters, at indices 0
        // to 3.
        m_Parameter = new string[1];
        m_Parameters = new string[4];
        m_ShipUpgrades = new List<ShipUpgrade>();

        // Init xml readable slot types
        Dictionary<string, EShipSlot> slotTypes = new Dictionary<string, EShipSlot>();
        // Values allowed in an item's Type attribute. In this file the Dodge slot is named Wing.
        slotTypes.Add("Weapon", EShipSlot.Weapon);
        slotTypes.Add("Wing", EShipSlot.Dodge);
        slotTypes.Add("Boost", EShipSlot.Boost);
        slotTypes.Add("Drone", EShipSlot.Drone);
        slotTypes.Add("Magnet", EShipSlot.Magnet);
        slotTypes.Add("Multiplier", EShipSlot.Multiplier);
        slotTypes.Add("Shield", EShipSlot.Shield);

        // Init xml readable weapon types
        Dictionary<string, EWeaponType> weaponTypes = new Dictionary<string, EWeaponType>();
        // A Type matching one of these marks a weapon item. Neither name is in the slot table, so
        // that item's SlotType stays Max.
        weaponTypes.Add("Plasma", EWeaponType.Plasma);
        weaponTypes.Add("Laser", EWeaponType.Laser);
        
        // Init xml readable obstacle types
        Dictionary<string, EObstacleType> targetTypes = new Dictionary<string, EObstacleType>();
        // Pickup stands for consumables
        targetTypes.Add("Consumable", EObstacleType.Pickup);
        // Target names are matched exactly, and any other name in a Targets list is skipped.
        targetTypes.Add("Car", EObstacleType.Car);
        targetTypes.Add("Copter", EObstacleType.Copter);
        targetTypes.Add("Train", EObstacleType.Train);
        targetTypes.Add("Chaser", EObstacleType.Chaser);
        targetTypes.Add("Interceptor", EObstacleType.Interceptor);

        // Read xml
        string xmlText = m_UpgradeFile.ToString();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external entities or DTDs.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlText);
        XmlNode xmlRoot = xmlDoc.DocumentElement;

        // Go to Data
        XmlNodeList xmlDataList = xmlRoot.SelectNodes("/ShipUpgradeData");
        foreach (XmlNode xmlData in xmlDataList)
        {
            XmlNodeList xmlDataChildList = xmlData.ChildNodes;
            foreach (XmlNode xmlItem in xmlDataChildList)
            {
                // Get the type of the item, it's the same for all levels in subcategory
                string typeName = xmlItem.Attributes["Type"].Value;
                // Each item element needs both the Type and the EffectText attribute. If either is
                // missing, the indexer returns null and .Value throws, which ends the load.
                string effectText = xmlItem.Attributes["EffectText"].Value;
                // Stays Max when Type names a weapon or an unknown value.
                EShipSlot slotType = EShipSlot.Max;
                foreach (KeyValuePair<string, EShipSlot> entry in slotTypes)
                {
                    if (entry.Key == typeName)
                    {
                        slotType = entry.Value;
                        break;
                    }
                }

                // In case of weapon type, get weapon type
                EWeaponType wpnType = EWeaponType.Max;
                // Checked independently of the slot table. The two tables share no keys, so an
                // item gets a slot type or a weapon type but never both.
                foreach (KeyValuePair<string, EWeaponType> entry in weaponTypes)
                {
                    if (entry.Key == typeName)
                    {
                        wpnType = entry.Value;
                        break;
                    }
                }

                // Loop through for the upgrade levels of the current item type
                XmlNodeList xmlUpgradesList = xmlItem.ChildNodes;
                // Each child is one level, and every level produces a separate ShipUpgrade that
                // carries the item's shared slot, weapon type and effect text.
                foreach (XmlNode xmlUpgrade in xmlUpgradesList)
                {
                    // New dataset for current value
                    ShipUpgrade shipUpgrade = new ShipUpgrade();

                    // Set data defined for all items
                    shipUpgrade.SlotType = slotType;
                    shipUpgrade.WeaponType = wpnType;
                    shipUpgrade.EffectText = effectText;
                    
                    // Set upgrade level
                    shipUpgrade.Level = int.Parse(xmlUpgrade.Attributes["Value"].Value);

                    // Set up default values that may be overwritten from xml
                    shipUpgrade.NormalCoolDownSpeed = -1;
                    // Go through the children to fill values
                    XmlNodeList xmlEquipmentList = xmlUpgrade.ChildNodes;
                    // NormalCoolDownSpeed was preset to -1 just above, so a level without that
                    // element keeps -1, while other fields keep ShipUpgrade's defaults. Element
                    // names are compared exactly and unknown ones are ignored.
                    foreach (XmlNode xmlEquipment in xmlEquipmentList)
                    {
                        // Name
                        if (xmlEquipment.Name == "Name")
                        {
                            // Name defined. Set readable (g)name
                            shipUpgrade.Name = xmlEquipment.Attributes["Value"].Value;
                        }
                        // Description
                        else if (xmlEquipment.Name == "Description")
                        {
                            // Set readable (g)descr
                            shipUpgrade.Description = xmlEquipment.Attributes["Value"].Value;
                        }
                        // Price
                        else if (xmlEquipment.Name == "Price")
                        {
                            // Convert and set readable price
                            shipUpgrade.Price = int.Parse(xmlEquipment.Attributes["Value"].Value);
                        }
                        // Duration time of powerups
                        else if(xmlEquipment.Name == "EffectTime")
                        {
                            // Floats are parsed with the invariant culture, so a value like 1.5
                            // reads as 1.5 even on devices whose locale uses a decimal comma. The
                            // int fields are parsed with the current culture.
                            shipUpgrade.EffectTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Generic whichever value item takes. Shield = distance
                        else if (xmlEquipment.Name == "EffectValue")
                        {
                            shipUpgrade.EffectValue = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Weapon damage
                        else if (xmlEquipment.Name == "Damage")
                        {
                            shipUpgrade.Damage = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Shoot heat
                        else if(xmlEquipment.Name == "HeatPoints")
                        {
                            shipUpgrade.HeatPoints = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Pause after shoot
                        else if (xmlEquipment.Name == "OverHeatPauseTime")
                        {
                            shipUpgrade.OverheatPauseTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Overheat cooldown time
                        else if (xmlEquipment.Name == "OverHeatCoolDownTime")
                        {
                            shipUpgrade.OverheatCoolDownTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Normal cooldown speed
                        else if (xmlEquipment.Name == "NormalCoolDownSpeed")
                        {
                            shipUpgrade.NormalCoolDownSpeed = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Boss rotation time for laser
                        else if(xmlEquipment.Name == "RotationTime")
                        {
                            shipUpgrade.RotationTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Time lased can shoot in seconds
                        else if(xmlEquipment.Name == "ShootTime")
                        {
                            shipUpgrade.ShootTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Overheat time for laser
                        else if(xmlEquipment.Name == "OverDriveTime")
                        {
                            shipUpgrade.OverDriveTime = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Drone bullets
                        else if(xmlEquipment.Name == "Bullets")
                        {
                            shipUpgrade.Bullets = int.Parse(xmlEquipment.Attributes["Value"].Value);
                        }
                        // Drone bullet speed
                        else if(xmlEquipment.Name == "BulletSpeed")
                        {
                            shipUpgrade.BulletSpeed = float.Parse(xmlEquipment.Attributes["Value"].Value, CultureInfo.InvariantCulture);
                        }
                        // Targets for weapon upgrades
                        else if(xmlEquipment.Name == "Targets")
                        {
                            // For example, the value Car,Train splits into Car and Train and both
                            // are added. A part that matches no key is skipped, and a part
                            // repeated in the list is passed to AddTarget once for each
                            // occurrence.
                            string[] targets = TextUtils.SplitText(xmlEquipment.Attributes["Value"].Value, TARGETS_SEPARATOR);
                            foreach (string target in targets)
                            {
                                foreach (KeyValuePair<string, EObstacleType> entry in targetTypes)
                                {
                                    if(entry.Key == target)
                                    {
                                        shipUpgrade.AddTarget(entry.Value);
                                        break;
                                    }
                                }
                            }
                        }

                    }

                    // Set upgrade damage values
                    shipUpgrade.SetDamage();

                    // Set upgrade fire rate
                    shipUpgrade.SetFireRate();

                    // Set upgrade heat point
                    shipUpgrade.SetHeatPoints();
                    
                    m_ShipUpgrades.Add(shipUpgrade);
                }
            }
        }
    }

    #region Static Methods
    /// <summary>
    /// Gets the upgrade item from specific ship slot and level
    /// </summary>
    /// <param name="slotType">Slot type.</param>
    /// <param name="level">Level.</param>
    public static ShipUpgrade GetUpgradeItem(EShipSlot slotType, int level)
    {
        // Returns the first upgrade with this slot and level, or null. Weapon items are stored
        // with SlotType Max, so asking for EShipSlot.Weapon finds only items whose Type is
        // literally Weapon; Plasma and Laser levels need the weapon-type overload.
        ShipUpgrade upgrade = null;
        foreach (ShipUpgrade up in Instance.m_ShipUpgrades)
        {
            if(up.SlotType == slotType && up.Level == level)
            {
                upgrade = up;
                break;
            }
        }
        return upgrade;
    }

    /// <summary>
    /// Gets the upgrade item from weapon type and level
    /// </summary>
    /// <returns>The upgrade item.</returns>
    /// <param name="weaponType">Weapon type.</param>
    /// <param name="level">Level.</param>
    public static ShipUpgrade GetUpgradeItem(EWeaponType weaponType, int level)
    {
        // Same first-match search, keyed by weapon type. Passing EWeaponType.Max would match slot
        // items, because they all carry that value.
        ShipUpgrade upgrade = null;
        foreach (ShipUpgrade up in Instance.m_ShipUpgrades)
        {
            if (up.WeaponType == weaponType && up.Level == level)
            {
                upgrade = up;
                break;
            }
        }
        return upgrade;
    }

    /// <summary>
    /// Gets the targets for given upgrade
    /// </summary>
    /// <returns>The upgrade targets.</returns>
    /// <param name="slotType">Slot type.</param>
    /// <param name="level">Level.</param>
    public static List<EObstacleType> GetUpgradeTargets(EShipSlot slotType, int level)
    {
        // Falls back to a new list of Car, Copter, Chaser and Interceptor when no upgrade has this
        // slot and level, or when its GetTargets returns null. Train and Pickup are not part of
        // the fallback.
        List<EObstacleType> targets = null;
        ShipUpgrade upgradeToCheck = null;
        foreach (ShipUpgrade upgrade in Instance.m_ShipUpgrades)
        {            
            if (upgrade.SlotType == slotType && upgrade.Level == level)
            {
                upgradeToCheck = upgrade;
                break;
            }
        }
        if (upgradeToCheck != null)
        {
            targets = upgradeToCheck.GetTargets();
        }
        if(targets == null)
        {
            targets = new List<EObstacleType>();
            targets.Add(EObstacleType.Car);
            targets.Add(EObstacleType.Copter);
            targets.Add(EObstacleType.Chaser);
            targets.Add(EObstacleType.Interceptor);
        }

        return targets;
    }

    /// <summary>
    /// Builds the display lines for an upgrade by filling parameters into its EffectText according
    /// to the upgrade's kind, then splitting the result on the literal /n marker. Shield upgrades
    /// replace the text with the meters text instead.
    /// </summary>
    public static string[] GetEffectText(ShipUpgrade upgrade)
    {
        string text = upgrade.EffectText;

        string duration;
        string fireRate;

        // SlotType Max marks a weapon item, so this branch handles Plasma and Laser levels.
        if (upgrade.SlotType == EShipSlot.Max)
        {
            switch (upgrade.WeaponType)
            {
                // Plasma effect text shows damage and heat
                case EWeaponType.Plasma:
                    // HeatPoints is scaled by 100 for display; for example, 0.25 shows as 25.
                    float heat = upgrade.HeatPoints;
                    heat *= 100;
                    Instance.m_Parameters[0] = upgrade.Damage.ToString();
                    Instance.m_Parameters[1] = TextData.GetText("TID_DAMAGE");
                    Instance.m_Parameters[2] = heat.ToString();
                    Instance.m_Parameters[3] = TextData.GetText("TID_HEAT");
                    break;
                // Laser effect text shows damage and fire rate
                case EWeaponType.Laser:
                    // FireRate is substituted into the rounds-per-second text, and the result
                    // fills the third parameter.
                    fireRate = TextData.GetText("TID_ROUNDS_PER_SECOND");
                    fireRate = TextUtils.SetParameter(fireRate, upgrade.FireRate.ToString());
                    Instance.m_Parameters[0] = upgrade.Damage.ToString();
                    Instance.m_Parameters[1] = TextData.GetText("TID_DAMAGE");
                    Instance.m_Parameters[2] = fireRate;
                    break;
            }
        }
        // Drone effect text shows duration and fire rate
        else if(upgrade.SlotType == EShipSlot.Drone)
        {
            // Drone lines use the meters-with-value text filled with EffectTime, followed by the
            // fire rate text.
            duration = TextData.GetText("TID_METERS_WITH_VALUE");
            duration = TextUtils.SetParameter(duration, upgrade.EffectTime.ToString());

            fireRate = TextData.GetText("TID_ROUNDS_PER_SECOND");
            fireRate = TextUtils.SetParameter(fireRate, upgrade.FireRate.ToString());
            Instance.m_Parameters[0] = duration;
            Instance.m_Parameters[1] = fireRate;
        }
        // Show how long the shield shields
        else if(upgrade.SlotType == EShipSlot.Shield)
        {
            // The item's EffectText is discarded. The meters text filled with EffectValue is split
            // and returned directly, skipping the SetParameters step below.
            text = TextData.GetText("TID_METERS_WITH_VALUE");
            text = TextUtils.SetParameter(text, upgrade.EffectValue.ToString());
            Instance.m_Parameter[0] = "/n";
            string[] effectTextParams = TextUtils.SplitText(text, Instance.m_Parameter);
            return effectTextParams;
        }
        else
        {
            // The condition is equivalent to EffectTime <= 0. Instant effects show only
            // EffectValue; timed ones show time and then value, so EffectTime 10 with EffectValue
            // 2 fills slots 0 and 1 with 10 and 2.
            if (upgrade.EffectTime == 0 || upgrade.EffectTime < 0)
            {
                Instance.m_Parameters[0] = upgrade.EffectValue.ToString();
            }
            else
            {
                Instance.m_Parameters[0] = upgrade.EffectTime.ToString();
                Instance.m_Parameters[1] = upgrade.EffectValue.ToString();
            }
        }

        // Substitutes the parameter slots into the text, then splits on the literal /n marker into
        // one string per display line.
        text = TextUtils.SetParameters(text, Instance.m_Parameters);
        Instance.m_Parameter[0] = "/n";
        string[] effectTextsParams = TextUtils.SplitText(text, Instance.m_Parameter);
        return effectTextsParams;
    }

    /// <summary>
    /// Returns the cheapest next upgrade across all of the player's ships from SaveManager, or -1
    /// when no ship has one. Results of -1 are ignored, so per-ship results of 300, -1 and 150 give
    /// 150.
    /// </summary>
    public static int GetNextCheapestUpgradePrice()
	{
		int cheapestPrice = -1;
		List<ShipHull> shipHulls = SaveManager.PlayerShips;
		foreach (ShipHull hull in shipHulls)
		{
            int hullCheapestPrice = GetNextCheapestUpgradePrice(hull);
            if (hullCheapestPrice != -1 && (cheapestPrice == -1 || hullCheapestPrice < cheapestPrice))
			{
                cheapestPrice = hullCheapestPrice;
			}
		}
		return cheapestPrice;
	}

    /// <summary>
    /// Returns the cheapest next-level upgrade for one ship, or -1 when the ship is not purchased
    /// or every slot is already at its max.
    /// </summary>
    public static int GetNextCheapestUpgradePrice(ShipHull ship)
    {
        int cheapestPrice = -1;
        
        if (ship.Purchased)
        {
            // Walks every slot index below EShipSlot.Max. Bomb is skipped, and slots whose max
            // level is 0 or less are treated as absent.
            for (int n=0; n < (int)EShipSlot.Max; n++)
            {
                EShipSlot slotType = (EShipSlot)n;
                
                // No upgrades for bombs
                if (slotType == EShipSlot.Bomb)
                {
                    continue;
                }

                int maxLevel = ship.GetSlotLevelMax(slotType);
                if (maxLevel > 0)
                {
                    int curLevel = ship.GetSlotLevel(slotType);
                    if (curLevel < maxLevel)
                    {
                        // Only the very next level counts; for example, current level 2 with max 4
                        // looks up the price of level 3.
                        int level = curLevel+1;
                        ShipUpgrade upgrade = null;
                        // Weapon levels are stored by weapon type rather than slot, so the ship's
                        // weapon type selects them.
                        if (slotType == EShipSlot.Weapon)
                        {
                            EWeaponType weaponType = ship.WeaponType;
                            upgrade = GetUpgradeItem(weaponType, level);
                        }
                        else
                        {
                            upgrade = GetUpgradeItem(slotType, level);
                        }
                        int price = upgrade.Price;
                        if (cheapestPrice == -1 || price < cheapestPrice)
                        {
                            cheapestPrice = price;
                        }
                    }
                }
            }
        }
        
        return cheapestPrice;
    }
    #endregion
}
