/*
 * Loads the list of game areas from a serialized XML asset on Start and keeps the selected one,
 * exposing both through static accessors on the persistent singleton. Each child element of the
 * AreaData root becomes one GameArea, with its values read from that element's own children.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using System.Globalization;

public class AreaData : MonoBehaviourSingletonPersistent<AreaData>
{
    #region Serialized Fields

    [SerializeField]
    private TextAsset xmlFile;

    #endregion

    #region Private Fields

    private List<GameArea> m_AreaList;

    private GameArea m_SelectedArea;

    #endregion


    #region Properties

    /// <summary>
    /// Each static accessor goes through Instance and reads fields filled in Start, so Start must
    /// have run before any is used.
    /// </summary>
    public static float ColorOffset
    {
        get { return MonoBehaviourSingletonPersistent<AreaData>.Instance.m_SelectedArea.colorOffset; }
    }

    public static float SpeedMultiplier
    {
        get { return MonoBehaviourSingletonPersistent<AreaData>.Instance.m_SelectedArea.speedMultiplier; }
    }

    public static int AreaIndex
    {
        get { return MonoBehaviourSingletonPersistent<AreaData>.Instance.m_SelectedArea.areaIndex; }
    }

    public static int AreaCount
    {
        get { return MonoBehaviourSingletonPersistent<AreaData>.Instance.m_AreaList.Count; }
    }

    #endregion


    #region Getters / Setters

    public static List<GameArea> GetAreas()
    {
        return MonoBehaviourSingletonPersistent<AreaData>.Instance.m_AreaList;
    }

    public static void SetSelectedArea(GameArea data)
    {
        MonoBehaviourSingletonPersistent<AreaData>.Instance.m_SelectedArea = data;
    }

    #endregion


    #region Unity Methods

    void Start()
    {
        m_AreaList = new List<GameArea>();

        // - grab the xml data as a string
        string xmlString = xmlFile.ToString();

        XmlDocument doc = new XmlDocument();
        // With no resolver, external resources the XML refers to, such as a DTD, aren't fetched.
        doc.XmlResolver = null;
        doc.LoadXml(xmlString);

        XmlNode root = doc.DocumentElement;
        XmlNodeList baseNodeList = root.SelectNodes("/AreaData");
        int areaIndex = 0;
        foreach (XmlNode baseNode in baseNodeList)
        {
            XmlNodeList childList = baseNode.ChildNodes;
            foreach (XmlNode node in childList)
            {
                GameArea data;
                data = new GameArea();
                // The element name is stored as nameTid, and indexes follow document order
                // starting at 0.
                data.nameTid = node.Name;
                data.areaIndex = areaIndex;
                ++areaIndex;

                XmlNodeList grandChildList = node.ChildNodes;

                foreach (XmlNode childNode in grandChildList)
                {
                    string childNodeName = childNode.Name;
                    // Every grandchild needs a Value attribute or this throws; names other than
                    // the three below are ignored, and fields they don't set keep their defaults.
                    string childNodeValue = childNode.Attributes["Value"].Value;
                    if (childNodeName.Equals("RequiredLevel"))
                    {
                        data.requiredLevel = int.Parse(childNodeValue);
                    }
                    else if (childNodeName.Equals("ColorOffset"))
                    {
                        data.colorOffset = float.Parse(childNodeValue, CultureInfo.InvariantCulture);
                    }
                    else if (childNodeName.Equals("SpeedMultiplier"))
                    {
                        data.speedMultiplier = float.Parse(childNodeValue, CultureInfo.InvariantCulture);
                    }
                }

                m_AreaList.Add(data);
            }
        }
        // The first area is selected by default; an XML with no areas makes this index throw.
        m_SelectedArea = m_AreaList[0];
    }

    #endregion
}
