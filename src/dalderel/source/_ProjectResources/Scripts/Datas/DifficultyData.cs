/*
 * Reads level timing, speed, orb and phase settings from an XML TextAsset in Start and exposes
 * them as static values on the persistent singleton. Several properties roll a fresh random value
 * on every read instead of returning a stored one, so callers that need a stable value should keep
 * the result. The default level speed is derived after parsing, from the level distance and the
 * maximum level time.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

public class DifficultyData : MonoBehaviourSingletonPersistent<DifficultyData> {

	[SerializeField] private TextAsset		m_XmlFile;

	private float m_MinLevelTime = 0;
	private float m_MaxLevelTime = 0;
	private float m_LevelSpeedDefault = 0;
	private float m_LevelSpeedIncrease = 0;

	private float m_MinOrbDistance = 0;

	private int m_OrbFieldFormationCountMin = 0;
	private int m_OrbFieldFormationCountMax = 0;

	/// <summary>
	/// Sized to three in Start and indexed by the orb color cast to int.
	/// </summary>
	private int[] m_OrbValues = null;

	// Level steps

	private float m_PhaseTimeHazardsMin = 0;
	private float m_PhaseTimeHazardsMax = 0;

	private float m_PhaseTimeTunnelMin = 0;
	private float m_PhaseTimeTunnelMax = 0;

	// First Encounters
	private int[] m_FirstEncounterOrbs = null;

	#region PROPERTIES

	public static float MinLevelTime { 
		get { return Instance.m_MinLevelTime; }
	}

	public static float MaxLevelTime { 
		get { return Instance.m_MaxLevelTime; }
	}

	public static float LevelSpeedDefault {
		get { return Instance.m_LevelSpeedDefault; }
	}

	public static float LevelSpeedIncrease { 
		get { return Instance.m_LevelSpeedIncrease; }
	}

	public static float MinOrbDistance {
		get { return Instance.m_MinOrbDistance; }
	}

	/// <summary>
	/// Each read rolls again. Adding 1 makes Max inclusive, because the integer Range excludes its
	/// upper bound, so Min 2 and Max 4 give 2, 3 or 4.
	/// </summary>
	public static int OrbFieldFormationCount { 
		get { return UnityEngine.Random.Range(Instance.m_OrbFieldFormationCountMin,Instance.m_OrbFieldFormationCountMax+1); }
	}

	public static int GetOrbValue(EOrbColor color){
		return Instance.m_OrbValues[(int)color];
	}

	// Phases
	public static float PhaseTimeHazards { 
		// The float Range includes both bounds, and each read gives a new duration.
		get { return UnityEngine.Random.Range(Instance.m_PhaseTimeHazardsMin,Instance.m_PhaseTimeHazardsMax); } 
	}
	
	// Tunnel
	public static float PhaseTimeTunnel { 
		get { return UnityEngine.Random.Range(Instance.m_PhaseTimeTunnelMin,Instance.m_PhaseTimeTunnelMax); } 
	}

	// First encounters
	public static int FirstEncounterOrb(EOrbColor type){
		// Colors not listed under FirstEncounters read 0.
		return Instance.m_FirstEncounterOrbs [(int)type];
	}
	
	#endregion
	
	#region INIT

	void Start () {

		float distance = 0;
		m_OrbValues = new int[3];
		m_FirstEncounterOrbs = new int[(int)EOrbColor.Max];
		// Only the Green and Red entries get values from the XML. All other entries keep zero.
		m_FirstEncounterOrbs [0] = 0;
	
		string content = m_XmlFile.ToString ();
		
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (content);
		
		XmlNode node = xmlDoc.DocumentElement;
		XmlNodeList headerNodeList = node.SelectNodes( "/DifficultyData" );
		foreach(XmlNode headerNode in headerNodeList){
			XmlNodeList childList = headerNode.ChildNodes;
			foreach( XmlNode childNode in childList ){
				if( childNode.Name == "LevelTime" ) {
					m_MinLevelTime = float.Parse(childNode.Attributes["Min"].Value, CultureInfo.InvariantCulture);
					m_MaxLevelTime = float.Parse(childNode.Attributes["Max"].Value, CultureInfo.InvariantCulture);
				} else if( childNode.Name == "LevelDistance" ){
					// Kept local because it only feeds the speed computed after the loop, so the
					// order of elements in the file does not matter.
					distance = float.Parse(childNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				} else if( childNode.Name == "LevelSpeedIncrease" ){
					m_LevelSpeedIncrease = float.Parse(childNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);

				} else if( childNode.Name == "MinOrbDistance" ){
					m_MinOrbDistance = float.Parse(childNode.Attributes["Value"].Value, CultureInfo.InvariantCulture);
				} else if( childNode.Name == "OrbFieldFormationCount" ){
					m_OrbFieldFormationCountMin = int.Parse(childNode.Attributes["Min"].Value);
					m_OrbFieldFormationCountMax = int.Parse(childNode.Attributes["Max"].Value);

				} else if( childNode.Name == "OrbValues" ){
					m_OrbValues [(int)EOrbColor.Blue] = int.Parse(childNode.Attributes["Blue"].Value);
					m_OrbValues [(int)EOrbColor.Green] = int.Parse(childNode.Attributes["Green"].Value);
					m_OrbValues [(int)EOrbColor.Red] = int.Parse(childNode.Attributes["Red"].Value);

				} else if( childNode.Name == "LevelPhaseTimes" ){

					XmlNodeList typesList = childNode.ChildNodes;
					foreach( XmlNode typesNode in typesList) {

						string type = typesNode.Attributes["Type"].Value;

						// Both bounds are parsed as integers for every entry, including types
						// other than Hazards and Tunnel. Those other types are then ignored.
						int minVal = int.Parse(typesNode.Attributes["Min"].Value);
						int maxVal = int.Parse(typesNode.Attributes["Max"].Value);
						if( type == "Hazards" ){
							m_PhaseTimeHazardsMin = minVal;
							m_PhaseTimeHazardsMax = maxVal;
						} else if (type == "Tunnel" ){
							m_PhaseTimeTunnelMin = minVal;
							m_PhaseTimeTunnelMax = maxVal;
						} 

					}


				} else if( childNode.Name == "FirstEncounters" ){
					XmlNodeList childList2 = childNode.ChildNodes;
					foreach( XmlNode childNode2 in childList2 ){

						string type = childNode2.Attributes["Type"].Value;
						// Distance must be a whole number. Entries with other Type values are
						// skipped.
						int value = int.Parse(childNode2.Attributes["Distance"].Value);

						if( type == "OrbGreen" ){
							m_FirstEncounterOrbs[(int)EOrbColor.Green] = value;
						} else if ( type == "OrbRed"){
							m_FirstEncounterOrbs[(int)EOrbColor.Red] = value;
						}
					}
				}
			}
		}

		// Example: a LevelDistance of 1200 and a LevelTime Max of 60 give a default speed of 20.
		// Without a LevelTime element the divisor stays 0, and the float division gives infinity
		// or NaN.
		m_LevelSpeedDefault = distance / m_MaxLevelTime;
	}
	
	#endregion

}
