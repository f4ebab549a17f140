/*
 * Loads consumable items and spawn-time bounds from an XML TextAsset once in Start, then serves
 * them through static accessors on the persistent singleton. ReadData fills m_Consumables and the
 * spawn range using the two name-to-enum dictionaries built just before it, so those dictionaries
 * must exist before it runs. SetRandomTypes builds the pool of consumable types the current hull
 * can use, and GetRandomSpawnType draws from that pool, so the pool must be built before any draw.
 * Price lookups scan the parsed list by type.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ConsumableData : MonoBehaviourSingletonPersistent<ConsumableData> {

	private const char SEPARATOR_VALUE = ',';
	 
	[SerializeField] private TextAsset		m_DataFile;

	private float							m_SpawnTimeMin = 0;
	private float							m_SpawnTimeMax = 0;
	/// <summary>
	/// Null until Start runs, so Consumables and the lookups have nothing to work with before then.
	/// </summary>
	private List<Consumable>				m_Consumables = null;
	private List<EConsumableType>			m_RandomTypes = null;
	private Dictionary<string,EConsumableType>	m_DicConsumableType = null;
	private Dictionary<string,EPriceType>		m_DicPriceType = null;

	#region PROPERTIES

	public static List<Consumable> Consumables {
		get { return Instance.m_Consumables; }
	}
	
	#endregion
	
	#region INIT

	void Start () {

		m_Consumables = new List<Consumable>();
		m_RandomTypes = new List<EConsumableType>();

		m_DicConsumableType = new Dictionary<string, EConsumableType>();
		m_DicConsumableType.Add( "Bomb",EConsumableType.Bomb);
		m_DicConsumableType.Add( "Boost",EConsumableType.Boost);
		m_DicConsumableType.Add( "Drone",EConsumableType.Drone);
		m_DicConsumableType.Add( "Magnet",EConsumableType.Magnet);
		m_DicConsumableType.Add( "Multiplier",EConsumableType.Multiplier);
		m_DicConsumableType.Add( "Shield",EConsumableType.Shield);

		m_DicPriceType = new Dictionary<string, EPriceType>();
		m_DicPriceType.Add("Cubes",EPriceType.Cubes);
		m_DicPriceType.Add("Orbs",EPriceType.Orbs);

		ReadData ();
	}
	
	#endregion

	#region METHODS

	/// <summary>
	/// Rebuilds the spawn pool from scratch. A type joins only if the hull's matching slot has a
	/// maximum level above zero. In promo mode a random hull is used instead of the saved player
	/// ship. Example: a hull with only Bomb and Shield slots yields the pool [Bomb, Shield].
	/// </summary>
	public static void SetRandomTypes(){
		Instance.m_RandomTypes.Clear();

		ShipHull hull = null;
		if( Tuner.PromoMode){
			hull = ShipHullData.GetRandomHull();
		}else{
			hull = SaveManager.PlayerShip;
		}

		// Walks every enum value below Max by casting the loop index, which relies on the types
		// being numbered from zero without gaps.
		for (int i = 0; i < (int)EConsumableType.Max; i++) {
			EConsumableType type = (EConsumableType)i;

			switch( type ){
			case EConsumableType.Bomb : if( hull.GetSlotLevelMax(EShipSlot.Bomb) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Bomb); } break;
			case EConsumableType.Boost : if( hull.GetSlotLevelMax(EShipSlot.Boost) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Boost); } break;
			case EConsumableType.Drone : if( hull.GetSlotLevelMax(EShipSlot.Drone) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Drone); } break;
			case EConsumableType.Magnet : if( hull.GetSlotLevelMax(EShipSlot.Magnet) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Magnet); } break;
			case EConsumableType.Multiplier : if( hull.GetSlotLevelMax(EShipSlot.Multiplier) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Multiplier); } break;
			case EConsumableType.Shield : if( hull.GetSlotLevelMax(EShipSlot.Shield) > 0){ Instance.m_RandomTypes.Add(EConsumableType.Shield); } break;
			}
		}
	}

	/// <summary>
	/// Needs at least one type in the pool. The integer Range excludes its upper bound, so with two
	/// entries ind is 0 or 1.
	/// </summary>
	public static EConsumableType GetRandomSpawnType(){
		int ind = Random.Range (0, Instance.m_RandomTypes.Count );
		EConsumableType type = Instance.m_RandomTypes [ind];
		return type;
	}

	public static float GetRandomSpawnTime (){
		return Random.Range (Instance.m_SpawnTimeMin, Instance.m_SpawnTimeMax);
	}

	/// <summary>
	/// Returns the price of the first item with this type, or 0 when no item matches.
	/// </summary>
	public static int GetConsumablePriceValue( EConsumableType type ){
		foreach (Consumable item in Instance.m_Consumables) {
			if( item.ItemType == type){
				return item.Price;
			}
		}
		return 0;
	}

	public static EPriceType GetConsumablePriceType( EConsumableType type ){
		foreach (Consumable item in Instance.m_Consumables) {
			if( item.ItemType == type){
				return item.PriceType;
			}
		}
		// Fallback when no parsed item has this type.
		return EPriceType.Orbs;
	}

	public static EConsumableType GetConsumableType( EShipSlot slotType ){
		switch (slotType) {
		case EShipSlot.Bomb: return EConsumableType.Bomb;
		case EShipSlot.Boost: return EConsumableType.Boost;
		case EShipSlot.Drone: return EConsumableType.Drone;
		case EShipSlot.Magnet: return EConsumableType.Magnet;
		case EShipSlot.Multiplier: return EConsumableType.Multiplier;
		case EShipSlot.Shield: return EConsumableType.Shield;
		}
		// Max is the result for a slot with no consumable counterpart.
		return EConsumableType.Max;
	}

	private void ReadData(){
		string content = m_DataFile.ToString ();
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (content);
		
		XmlNode node = xmlDoc.DocumentElement;
		XmlNodeList headerNodeList = node.SelectNodes( "/ConsumableData" );
		foreach(XmlNode headerNode in headerNodeList){

			XmlNodeList childList = headerNode.ChildNodes;
			foreach( XmlNode childNode in childList ){

				// Spawn time
				if( childNode.Name.Equals( "SpawnTime" )){
					// Min and Max are read as whole numbers with int.Parse and stored as floats,
					// so a decimal value here fails to parse.
					m_SpawnTimeMin = int.Parse(childNode.Attributes["Min"].Value);
					m_SpawnTimeMax = int.Parse(childNode.Attributes["Max"].Value);
				}

				// Item
				else if( childNode.Name.Equals( "Item" )){

					Consumable consumable = new Consumable();

					// Type
					string val = childNode.Attributes["Name"].Value;
					// An unmatched Name leaves ItemType at the Consumable default.
					foreach(KeyValuePair<string, EConsumableType> kvp in m_DicConsumableType){
						if( kvp.Key == val){
							consumable.ItemType = kvp.Value;
							break;
						}
					}

					// - Price & Type

					XmlNodeList attList = childNode.ChildNodes;
					foreach( XmlNode attributeNode in attList ){

						if( attributeNode.Name == "Price"){
							consumable.Price = int.Parse( attributeNode.Attributes["Value"].Value );
						}
						else if ( attributeNode.Name == "Type"){
							val = attributeNode.Attributes["Value"].Value;
							// Keys are unique, so at most one entry matches even without a break.
							// An unknown Value leaves PriceType unchanged.
							foreach(KeyValuePair<string, EPriceType> kvp in m_DicPriceType){
								if( kvp.Key == val){
									consumable.PriceType = kvp.Value;
								}
							}
						}
					}

					// Add Consumable
					m_Consumables.Add(consumable);
				}
			}
		}

	}

	#endregion

}
