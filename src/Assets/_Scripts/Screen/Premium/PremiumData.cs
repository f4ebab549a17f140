/*
 * Reads premium offers from an XML text asset at Start and sorts them into static lists by item
 * type. Each child of the root PremiumData element supplies ItemType, PriceType, Value and Price
 * attributes. The enum names must match exactly, and a missing attribute or a non-integer number
 * throws.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System;

public class PremiumData : MonoBehaviourSingletonPersistent<PremiumData> 
{
	[SerializeField]
	TextAsset								m_XmlFile;
	
	/// <summary>
	/// The lists are created with the object, so the properties return empty lists before Start.
	/// </summary>
	List<Premium> 						    m_OrbPremiums = new List<Premium>();
	List<Premium> 						    m_CubePremiums = new List<Premium>();
	List<Premium> 						    m_ExtraLifePremiums = new List<Premium>();
	List<Premium> 						    m_FullLifePremiums = new List<Premium>();	
	
	public static List<Premium>				OrbPremiums { get { return Instance.m_OrbPremiums; } }
	public static List<Premium>				CubePremiums { 
		get { return Instance.m_CubePremiums; } 
		set { Instance.m_CubePremiums = value; }
	}
	public static List<Premium>				ExtraLifePremiums { get { return Instance.m_ExtraLifePremiums; } }
	public static List<Premium>				FullLifePremiums { get { return Instance.m_FullLifePremiums; } }
	
	void Start () 
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(m_XmlFile.ToString());
		
		XmlNode rootNode = xmlDoc.DocumentElement;
		XmlNodeList elems = rootNode.SelectNodes("/PremiumData");
		
		foreach(XmlNode elem in elems)
		{
			XmlNodeList nodes = elem.ChildNodes;
			foreach(XmlNode node in nodes)
			{
				// PriceString keeps the Price attribute text exactly as written, alongside the
				// parsed integer.
				Premium premium = new Premium
				{
					ItemType = (EPremiumType)Enum.Parse(typeof(EPremiumType), node.Attributes["ItemType"].Value),
					PriceType = (EPriceType)Enum.Parse(typeof(EPriceType), node.Attributes["PriceType"].Value),
					Value = int.Parse(node.Attributes["Value"].Value),
					Price = int.Parse(node.Attributes["Price"].Value),
					PriceString = node.Attributes["Price"].Value
				};
				// Price types other than Orbs and Cubes leave PriceSprite unset.
				switch (premium.PriceType)
				{
					case EPriceType.Orbs:
						premium.PriceSprite = "icon_orb_blue";
						break;
					case EPriceType.Cubes:
						premium.PriceSprite = "icon_cube";
						break;             
				}
				
				// No item type here fills m_CubePremiums, which changes only through the
				// CubePremiums setter; item types other than Orbs, ExtraLife and FullLives are
				// dropped.
				switch(premium.ItemType)
				{
				case EPremiumType.Orbs:
					m_OrbPremiums.Add(premium);
					break;
				case EPremiumType.ExtraLife:
					m_ExtraLifePremiums.Add(premium);
					break;
				case EPremiumType.FullLives:
					m_FullLifePremiums.Add(premium);
					break;
				}
			}
		}
		
	}	
}
