/*
 * Builds the list of default ship hulls from an XML text asset when the component starts, and
 * serves it through static members on the single instance. Start first sets up tables that turn
 * the XML's text keys into hull, slot, consumable and price enums. It then reads one ShipHull per
 * child element of the ShipHullData root and fills it from that child's own child elements.
 * GetDefaultHull and GetRandomHull search the loaded list, so they return useful results only
 * after Start has run; before then the list is null and the search throws.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ShipHullData : MonoBehaviourSingletonPersistent<ShipHullData> 
{
    /// <summary>
    /// XML source that Start reads once; its root element must be named ShipHullData or no hulls
    /// are loaded.
    /// </summary>
    [SerializeField] private TextAsset xmlFile;
    private List<ShipHull> m_DefaultShipHulls;
    /// <summary>
    /// Only stored and returned through SelectedShip; nothing else in this class reads it.
    /// </summary>
    private EShipHull m_SelectedShip;

    public static EShipHull SelectedShip
    {
        get { return Instance.m_SelectedShip; }
        set { Instance.m_SelectedShip = value; }
    }

    public static List<ShipHull> DefaultShips
    {
        get { return Instance.m_DefaultShipHulls; }
    }

    void Start()
    {
        m_DefaultShipHulls = new List<ShipHull>();

        // Init xml readable ship hull types
        Dictionary<string, EShipHull> hullTypes = new Dictionary<string, EShipHull>();
        // Keys are the exact Name values found in the XML. A Name with no entry here leaves the
        // hull's HullType as ShipHull sets it by default.
        hullTypes.Add("TID_SHIP_NAME_2R-ST", EShipHull.Rusty);
        hullTypes.Add("TID_SHIP_NAME_ARIES", EShipHull.Aries);
        hullTypes.Add("TID_SHIP_NAME_LEO", EShipHull.Leo);
        hullTypes.Add("TID_SHIP_NAME_PISCES", EShipHull.Pisces);
        hullTypes.Add("TID_SHIP_NAME_SAGITTARIUS", EShipHull.Sagittarius);
        hullTypes.Add("TID_SHIP_NAME_TAURUS", EShipHull.Taurus);
        hullTypes.Add("TID_SHIP_NAME_GHOST", EShipHull.Ghost);
        hullTypes.Add("TID_SHIP_NAME_GLIDER", EShipHull.Glider);
        hullTypes.Add("TID_SHIP_NAME_REGENT", EShipHull.Regent);
        hullTypes.Add("TID_SHIP_NAME_OVERLORD", EShipHull.Overlord);

        // Init xml readable slot types
        Dictionary<string, EShipSlot> slotTypes = new Dictionary<string, EShipSlot>();
        // Element names that may appear under PerkLevelMax, where the XML name Speed maps to the
        // Boost slot. Dictionary.Add throws on a repeated key, so each name can appear only once.
        slotTypes.Add("Weapon", EShipSlot.Weapon);
        slotTypes.Add("Dodge", EShipSlot.Dodge);
        slotTypes.Add("Bomb", EShipSlot.Bomb);
        slotTypes.Add("Speed", EShipSlot.Boost);
        slotTypes.Add("Drone", EShipSlot.Drone);
        slotTypes.Add("Magnet", EShipSlot.Magnet);
        slotTypes.Add("Multiplier", EShipSlot.Multiplier);
        slotTypes.Add("Shield", EShipSlot.Shield);

        // Init xml readable consumable types
        Dictionary<string, EConsumableType> consumableTypes = new Dictionary<string, EConsumableType>();
        // Element names that may appear under ConsumableMax. Weapon and Dodge have no entry here,
        // so such elements fall back to EConsumableType.Max below.
        consumableTypes.Add("Bomb", EConsumableType.Bomb);
        consumableTypes.Add("Speed", EConsumableType.Boost);
        consumableTypes.Add("Drone", EConsumableType.Drone);
        consumableTypes.Add("Magnet", EConsumableType.Magnet);
        consumableTypes.Add("Multiplier", EConsumableType.Multiplier);
        consumableTypes.Add("Shield", EConsumableType.Shield);
        
        // Init xml readable payment types
        Dictionary<string, EPriceType> priceTypes = new Dictionary<string, EPriceType>();
        // Values allowed in a hull's Type element; any other value falls back to Orbs below.
        priceTypes.Add("Orbs", EPriceType.Orbs);
        priceTypes.Add("Cubes", EPriceType.Cubes);

        // Read xml
        string xmlText = xmlFile.ToString();
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, the parser does not fetch external entities or DTDs while loading.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlText);
        XmlNode xmlRoot = xmlDoc.DocumentElement;

        // Go to Data
        XmlNodeList xmlDataList = xmlRoot.SelectNodes("/ShipHullData");
        foreach (XmlNode xmlData in xmlDataList)
        {
            XmlNodeList xmlDataChildList = xmlData.ChildNodes;
            // Each child of the root becomes one hull, in file order, and that order is the order
            // GetDefaultHull and GetRandomHull search.
            foreach (XmlNode xmlItem in xmlDataChildList)
            {
                // New dataset for current value
                ShipHull hull = new ShipHull();

                // Go through the children to set pull the values
                XmlNodeList xmlHullList = xmlItem.ChildNodes;
                foreach (XmlNode xmlHull in xmlHullList)
                {
                    // Every property element carries its data in a Value attribute. If that
                    // attribute is missing, the indexer returns null and reading .Value throws,
                    // which aborts the rest of the load. Elements with any other name are ignored.
                    string nodeName = xmlHull.Name;
                    // Name of the ship
                    if (nodeName.Equals("Name"))
                    {
                        // Set readable name
                        hull.Name = xmlHull.Attributes["Value"].Value;

                        // Get enum value corresponding to name
                        foreach (KeyValuePair<string, EShipHull> entry in hullTypes)
                        {
                            // This linear scan acts as a key lookup, and the stored Name doubles
                            // as the key: for example, TID_SHIP_NAME_LEO gives EShipHull.Leo.
                            if (entry.Key == hull.Name)
                            {
                                hull.HullType = entry.Value;
                                break;
                            }
                        }
                    }
                    // Description of the ship
                    else if (nodeName.Equals("Description"))
                    {
                        hull.Description = xmlHull.Attributes["Value"].Value;
                    }
                    // Price of the ship
                    else if(nodeName.Equals("Price"))
                    {
                        // int.Parse throws FormatException on non-numeric text, which stops this
                        // hull and every later one from loading.
                        hull.Price = int.Parse(xmlHull.Attributes["Value"].Value);
                    }
                    // Price type of the ship
                    else if(nodeName.Equals("Type"))
                    {
                        // Kept when the Value matches neither Orbs nor Cubes.
                        EPriceType priceType = EPriceType.Orbs;
                        string value = xmlHull.Attributes["Value"].Value;

                        // Get enum value corresponding to price type
                        foreach (KeyValuePair<string, EPriceType> entry in priceTypes)
                        {
                            if (entry.Key == value)
                            {
                                priceType = entry.Value;
                                break;
                            }
                        }
                        hull.PriceType = priceType;
                    }
                    // Available consumable slots of the ship
                    else if(nodeName.Equals("ConsumableSlots"))
                    {
                        hull.ConsumableSlots = int.Parse(xmlHull.Attributes["Value"].Value);
                    }
                    // Max levels of the available slots
                    else if(nodeName.Equals("PerkLevelMax"))
                    {
                        // Go through perk slots for value
                        XmlNodeList xmlPerkList = xmlHull.ChildNodes;

                        // Each child's element name picks the slot and its Value gives the max
                        // level; for example, an element named Speed with Value 2 sets the Boost
                        // slot's max level to 2.
                        foreach (XmlNode xmlPerk in xmlPerkList)
                        {
                            // An unknown element name falls through as EShipSlot.Max and is still
                            // passed to SetSlotLevelMax.
                            EShipSlot slotType = EShipSlot.Max;
                            string value = xmlPerk.Name;

                            // Get slot type of current slot
                            foreach (KeyValuePair<string, EShipSlot> entrySlot in slotTypes)
                            {
                                if (entrySlot.Key == value)
                                {
                                    slotType = entrySlot.Value;
                                    break;
                                }
                            }

                            // Get max value, convert string to int
                            int maxVal = int.Parse(xmlPerk.Attributes["Value"].Value);

                            // Set max value to hull
                            hull.SetSlotLevelMax(slotType, maxVal);
                        }
                    }
                    // Consumable startup values
                    else if(nodeName.Equals("ConsumableMax"))
                    {
                        // Go through consumable slots for value
                        XmlNodeList xmlConsumableList = xmlHull.ChildNodes;
                        
                        foreach (XmlNode xmlConsumable in xmlConsumableList)
                        {
                            // An unknown name, including Weapon or Dodge, reaches SetConsumableMax
                            // as EConsumableType.Max.
                            EConsumableType consumableType = EConsumableType.Max;
                            string value = xmlConsumable.Name;

                            // Get slot type of current slot
                            foreach (KeyValuePair<string, EConsumableType> entryConsumable in consumableTypes)
                            {
                                if (entryConsumable.Key == value)
                                {
                                    consumableType = entryConsumable.Value;
                                    break;
                                }
                            }

                            // Get max value, convert string to int
                            int maxVal = int.Parse(xmlConsumable.Attributes["Value"].Value);

                            // Set starting value as max
                            hull.SetConsumableMax(consumableType, maxVal);
                        }
                    }
                }
                // Runs only after every property element of this hull has been read, so it sees
                // all values set above regardless of element order.
                hull.SetSupportedConsumables();
                
                // Add to hull list
                m_DefaultShipHulls.Add(hull);
            }
        }
    }

    /// <summary>
    /// Gets the default ship
    /// </summary>
    /// <param name="hullType">Hull type.</param>
    /// <returns>The default hull.</returns>
    public static ShipHull GetDefaultHull(EShipHull hullType)
    {
        // Linear search that returns the first hull with the given type, or null when no loaded
        // hull has it, so callers must check for null.
        foreach (ShipHull hull in Instance.m_DefaultShipHulls)
        {
            if (hullType == hull.HullType)
                return hull;
        }

        return null;
    }

    /// <summary>
    /// Gets a random default ship
    /// </summary>
    /// <returns>The random hull.</returns>
    public static ShipHull GetRandomHull()
    {
        // Unity's integer Random.Range excludes the upper bound, so this casts a value from 0 to 9
        // to EShipHull. When no loaded hull has that type, the method returns null.
        EShipHull randomHullType = (EShipHull)Random.Range(0,10);

        foreach (ShipHull hull in Instance.m_DefaultShipHulls)
        {
            if(randomHullType == hull.HullType)
                return hull;
        }
        
        return null;
    }
}
