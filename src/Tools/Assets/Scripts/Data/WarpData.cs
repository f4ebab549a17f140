/*
 * Parses an XML asset into a list of WarpStruct entries, one per child of the root WarpData
 * element, in file order. The list is exposed through the static Data property once Start has run.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;

public class WarpData : MonoBehaviourSingletonPersistent<WarpData>
{
    public static List<WarpStruct> Data
    {
        get
        {
            return Instance.m_Data;
        }
    }

    [SerializeField]
    TextAsset m_TextFile;

    private List<WarpStruct> m_Data;

    void Start()
    {
        m_Data = new List<WarpStruct>();
        
        Dictionary<string, EPriceType> priceTypes = new Dictionary<string, EPriceType>();
        priceTypes.Add("Orbs", EPriceType.Orbs);
        priceTypes.Add("Cubes", EPriceType.Cubes);

        string xmlString = m_TextFile.ToString();
        XmlDocument xDocument = new XmlDocument();
        xDocument.LoadXml(xmlString);
        XmlNode root = xDocument.DocumentElement;
        XmlNodeList nodes = root.SelectNodes("/WarpData");
        foreach (XmlNode node in nodes)
        {
            XmlNodeList warps = node.ChildNodes;
            foreach (XmlNode warp in warps)
            {
                WarpStruct newWarpData;
                newWarpData = new WarpStruct();
                // Each child element is matched by name. Level and Price set integers from their
                // Value attribute, and Type sets the price type. Other names are ignored, and a
                // missing one leaves its field at the struct default.
                XmlNodeList values = warp.ChildNodes;
                foreach (XmlNode valueNode in values)
                {
                    string valueName = valueNode.Name;
                    
                    if (valueName.Equals("Level"))
                    {
                        // Int32.Parse throws on non-numeric text or values outside the int range,
                        // which aborts the whole load.
                        newWarpData.level = Int32.Parse(valueNode.Attributes["Value"].Value);
                    }
                    else if (valueName.Equals("Price"))
                    {
                        newWarpData.priceValue = Int32.Parse(valueNode.Attributes["Value"].Value);
                    }
                    else if (valueName.Equals("Type"))
                    {
                        string priceTypeName = valueNode.Attributes["Value"].Value;
                        // Matches case-sensitively against the two dictionary keys. Any other
                        // text, such as orbs in lower case, keeps the default Orbs.
                        EPriceType priceType = EPriceType.Orbs;
                        foreach (var priceTypeKvp in priceTypes)
                        {
                            if (priceTypeKvp.Key == priceTypeName)
                            {
                                priceType = priceTypeKvp.Value;
                                break;
                            }
                        }

                        newWarpData.priceType = priceType;
                    }
                }

                m_Data.Add(newWarpData);
            }
        }
    }


}
