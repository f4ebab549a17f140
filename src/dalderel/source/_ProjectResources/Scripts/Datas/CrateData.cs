/*
 * Parses crate settings from XML in Start and answers two weighted random questions. IsEmpty
 * decides whether a crate holds anything, and GetCrate then picks which content it holds by
 * cumulative probability. Both read the root's Empty and Container weights, so Start must have run
 * first.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

public class CrateData : MonoBehaviourSingletonPersistent<CrateData> {

	[SerializeField] private TextAsset		crateData;

	private List<CrateContent>	m_CrateTypes;

	private float m_EmptyProbability;
	private float m_ContainerProbability;
	private float m_MaxProbability;

	#region PROPERTIES

	public static List<CrateContent> CrateTypes {
		get { return MonoBehaviourSingletonPersistent<CrateData>.Instance.m_CrateTypes; }
	}

	#endregion

	#region INIT

	void Start () {

		m_CrateTypes = new List<CrateContent>();

		Dictionary<string,ECrateType> dicTypes = new Dictionary<string, ECrateType>();
		dicTypes.Add( "Orb",ECrateType.Orb);
		dicTypes.Add( "Cube",ECrateType.Cube);

		string content = crateData.ToString ();
		
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (content);
		
		XmlNode node = xmlDoc.DocumentElement;
		XmlNodeList headerNodeList = node.SelectNodes( "/CrateData" );
		// Every child of the root becomes a crate entry and must carry Type, Value and Probability
		// attributes. An unknown Type falls back to Orb.
		foreach(XmlNode headerNode in headerNodeList){

			// Get root attributes
			m_EmptyProbability = float.Parse( headerNode.Attributes["Empty"].Value, CultureInfo.InvariantCulture);
			m_ContainerProbability = float.Parse( headerNode.Attributes["Container"].Value, CultureInfo.InvariantCulture);
			m_MaxProbability = (m_EmptyProbability + m_ContainerProbability );
			
			// Get itens
			XmlNodeList childList = headerNode.ChildNodes;
			foreach( XmlNode childNode in childList ){
				
				CrateContent levelcrate = new CrateContent();
				
				// Crate Type
				string val = childNode.Attributes["Type"].Value;
				ECrateType crateType = ECrateType.Orb;
				foreach(KeyValuePair<string, ECrateType> kvp in dicTypes){
					if( kvp.Key == val){
						crateType  = kvp.Value;
						break;
					}
				}
				levelcrate.type = crateType;
				
				// Value
				levelcrate.value = int.Parse(childNode.Attributes["Value"].Value);
				
				// Probability
				levelcrate.probability = float.Parse( childNode.Attributes["Probability"].Value, CultureInfo.InvariantCulture );
				
				// Add crate
				m_CrateTypes.Add(levelcrate);
			}
		}
	}
	
	#endregion


	#region FUNCTIONS 

	public static bool IsEmpty(){

		// The Empty weight as a share of the total. Example: Empty 30 and Container 70 give 0.3,
		// so a roll of 0.25 reports empty and a roll of 0.31 does not.
		float probEmpty = Instance.m_EmptyProbability / Instance.m_MaxProbability;
		float random = UnityEngine.Random.Range(0f, 1f);
		if( random <= probEmpty ){
			return true;
		}
		return false;
	}

	public static CrateContent GetCrate(){

		// Rolls within the Container weight and returns the first entry whose running sum of
		// probabilities reaches the roll. Example: with entries 50 and 20 and a Container of 70, a
		// roll of 60 passes 50, reaches 70 and picks the second entry.
		float max = UnityEngine.Random.Range( 0f, Instance.m_ContainerProbability );
		float counter = 0;
		for (int i = 0; i < Instance.m_CrateTypes.Count; i++) {
			CrateContent crate = Instance.m_CrateTypes[i];
			counter = counter + crate.probability;
			if( max <= counter ){

				return crate;
			}
		}

		// Return first crate
		return Instance.m_CrateTypes[0];
	}
	 
	#endregion

}
