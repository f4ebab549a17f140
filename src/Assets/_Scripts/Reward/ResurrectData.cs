/*
 * Reads an XML text asset once at Start into a list of resurrect prices, exposed through the
 * static Data property, which stays null until Start has run. Each child of the root ResurrectData
 * element becomes one ResurrectStruct, filled from its Price and Type children in document order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class ResurrectData : MonoBehaviourSingletonPersistent<ResurrectData> 
{
	[SerializeField]
	TextAsset							m_TextFile;
	
	List<ResurrectStruct>				m_Data;

	public static List<ResurrectStruct> Data {
		get { return Instance.m_Data; }
	}
	
	void Start ()
	{
		m_Data = new List<ResurrectStruct>();
		
		Dictionary<string, EPriceType> typeFinder = new Dictionary<string, EPriceType>();
		typeFinder.Add("Orbs", EPriceType.Orbs);
		typeFinder.Add("Cubes", EPriceType.Cubes);
		
		string text = m_TextFile.ToString();
			
		XmlDocument xmlDoc = new XmlDocument();
		// No external resources are resolved while the asset is parsed.
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(text);
		
		XmlNode rootNode = xmlDoc.DocumentElement;
		// The absolute path matches only when the root element is named ResurrectData; any other
		// root name yields no entries.
		XmlNodeList elems = rootNode.SelectNodes("/ResurrectData");
		
		foreach(XmlNode elem in elems)
		{
			XmlNodeList nodes = elem.ChildNodes;
			foreach(XmlNode node in nodes)
			{
				ResurrectStruct rs = new ResurrectStruct();
				
				XmlNodeList childNodes = node.ChildNodes;
				foreach(XmlNode childNode in childNodes)
				{
					string nodeName = childNode.Name;

					if(nodeName.Equals("Price"))
					{
						string val = childNode.Attributes["Value"].Value;
						rs.percentage = false;
						// A value such as "25%" keeps only the digits before the first percent
						// sign, giving 25 with percentage set; text that is not an integer after
						// this step makes int.Parse throw.
						if(val.Contains("%"))
						{
							rs.percentage = true;
							string valString = string.Empty;
							
							for(int i=0; i<val.Length; i++)
							{
								if(val[i] == '%')
									break;
								valString += val[i];
							}
							val = valString;
						}
						
						rs.priceValue = int.Parse(val);
					}
					else if(nodeName.Equals("Type"))
					{
						string typeString = childNode.Attributes["Value"].Value;

						// Names missing from typeFinder fall back to Orbs.
						EPriceType type = EPriceType.Orbs;
						foreach(KeyValuePair<string, EPriceType> val in typeFinder)
						{
							if(val.Key == typeString)
							{
								type = val.Value;
								break;
							}
						}
	
						rs.priceType = type;
					}
					
				}
				
				m_Data.Add(rs);
			}
		}
	}
	
}
