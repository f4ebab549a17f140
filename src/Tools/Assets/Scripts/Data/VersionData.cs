/*
 * Reads the Version attribute of the root VersionData element from an XML asset at Start and
 * exposes it through the static Version property. It also passes the value to GA.SettingsGA.Build.
 * Version is null until Start has run.
 */
using UnityEngine;
using System.Xml;

public class VersionData : MonoBehaviourSingletonPersistent<VersionData>
{
    public static string Version
    {
        get
        {
            return Instance.m_Version;
        }
    }

    [SerializeField]
    TextAsset m_XmlFile;

    private string m_Version;

    void Start()
    {
        string xmlString = m_XmlFile.ToString();
        XmlDocument xDocument = new XmlDocument();
		xDocument.LoadXml(xmlString);
		XmlNode root = xDocument.DocumentElement;
		XmlNode mainNode = root.SelectSingleNode("/VersionData");
        m_Version = mainNode.Attributes["Version"].Value;

        GA.SettingsGA.Build = m_Version;
    }
}
