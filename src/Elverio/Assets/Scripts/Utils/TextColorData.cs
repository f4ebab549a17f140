/*
 * Loads text colors from an XML asset into a static list and returns them by TextColor id. Only
 * the first instance to start parses the file; later instances see the static flag cleared and
 * reuse the list. Calling GetColor before any Start has run throws, because the list is still
 * null.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class TextColorData : MonoBehaviour 
{
    [SerializeField] private TextAsset xmlFile;

    /// <summary>
    /// Cleared at the end of Init, so the file is parsed once while the static state lasts.
    /// </summary>
    private static bool s_Init = true;
    private static List<ColorStorage> s_ColorList;

    struct ColorStorage
    {
        public string id;
        public Vector3 color;
    }

    void Start()
    {
        if (s_Init)
        {
            Init();
        }
    }

    void Init()
    {
        s_ColorList = new List<ColorStorage>();

        string xmlText = xmlFile.ToString();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlText);
        XmlNode xmlRoot = xmlDoc.DocumentElement;

        // Go to Data
        XmlNodeList xmlDataList = xmlRoot.SelectNodes("/TextColorData");
        foreach (XmlNode xmlData in xmlDataList)
        {
            XmlNodeList xmlDataChildList = xmlData.ChildNodes;
            foreach (XmlNode xmlItem in xmlDataChildList)
            {
                // New dataset for current value
                ColorStorage store;
                store = new ColorStorage();
                store.id = xmlItem.Name;
                string value = xmlItem.Attributes["Value"].Value;
                store.color = ColorUtils.GetColorFromValue(value);
                s_ColorList.Add(store);
            }
        }

        s_Init = false;
    }

    public static Color GetColor(TextColor colorId)
    {
        int colorIndex = (int)colorId;
        // Indexes by position, so the XML's child elements must follow TextColor's order; for
        // example, the third element serves the id whose integer value is 2.
        return ColorUtils.GetColorFromValue(s_ColorList[colorIndex].color);
    }
}
