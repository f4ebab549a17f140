/*
 * Reads the WarpDistance cheat value from a serialized XML asset when the persistent singleton
 * starts, and exposes it statically.
 */
using System;
using UnityEngine;
using System.Xml;

public class CheatData : MonoBehaviourSingletonPersistent<CheatData>
{
    #region Serialized Fields

    [SerializeField]
    private TextAsset xmlFile;

    #endregion

    #region Private Fields

    private int m_WarpDistance;

    #endregion

    #region Properties

    public static int WarpDistance {
        get { return MonoBehaviourSingletonPersistent<CheatData>.Instance.m_WarpDistance; }
    }

    #endregion

    #region Unity Methods

    void Start()
    {
        // - grab the xml data as a string
        string xmlString = xmlFile.ToString();

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(xmlString);

        XmlNode root = doc.DocumentElement;
        XmlNodeList baseNodeList = root.SelectNodes("/CheatData");
        foreach (XmlNode baseNode in baseNodeList)
        {
            XmlNodeList childList = baseNode.ChildNodes;
            foreach (XmlNode node in childList)
            {
                // Only WarpDistance children of the CheatData root are read; with duplicates the
                // last wins, and without one the value stays 0.
                if (node.Name == "WarpDistance")
                {
                    // A missing Value attribute or a non-integer value throws here.
                    m_WarpDistance = Int32.Parse(node.Attributes["Value"].Value);
                }
            }
        }
    }

    #endregion
}
