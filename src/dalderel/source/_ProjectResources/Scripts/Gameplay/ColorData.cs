/*
 * Loads color palettes from an XML TextAsset in Start: game pockets chosen by level, credits
 * pockets chosen by index, and a pile of menu colors. Game colors cycle through the pockets as the
 * level rises, through GetGamePocketIndex. Menu colors are dealt without repeats. Each draw moves
 * a color to the used list, and when the pile runs out ResetMenuColors returns the used colors,
 * shuffles the pile and puts the first menu color back on top. The getters are instance members,
 * so callers reach them through the singleton instance.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class ColorData : MonoBehaviourSingletonPersistent<ColorData> {

	[SerializeField] private TextAsset m_XmlFile;

	private List<ColorPocket> m_GamePockets;
	private List<ColorPocket> m_CreditsPockets;

	private List<Vector3> m_MenuColors;
	private List<Vector3> m_UsedMenuColors;

	/// <summary>
	/// The first menu ColorPocket in the file. GetMenuColor(true) returns it, and ResetMenuColors
	/// keeps it at the front of the pile.
	/// </summary>
	private Vector3 m_FirstMenuColor;


	#region Properties

	public int GamePocketCount {
		get { return m_GamePockets.Count; }
	}

	public int CreditsPocketCount {
		get { return m_CreditsPockets.Count; }
	}

	#endregion

	#region Init

	void Start () {

		// Instantiate Lists
		m_GamePockets = new List<ColorPocket> ();
		m_CreditsPockets = new List<ColorPocket> ();
		m_MenuColors = new List<Vector3> ();
		m_UsedMenuColors = new List<Vector3> ();
	
		// Read Data
		string content = m_XmlFile.ToString ();
		XmlDocument xmlDoc = new XmlDocument ();
		xmlDoc.LoadXml (content);
		XmlNode node = xmlDoc.DocumentElement;
		XmlNodeList headerNodeList = node.SelectNodes( "/ColorData" );
		// Ensures only the first menu color seen becomes m_FirstMenuColor.
		bool firstColor = true;

		foreach( XmlNode headerNode in headerNodeList ){
			XmlNodeList propsList = headerNode.ChildNodes;
			foreach( XmlNode propertyNode in propsList ){
				if( propertyNode.Name == "GamePockets" ){
					XmlNodeList childList = propertyNode.ChildNodes;
					foreach( XmlNode childNode in childList ){
						if( childNode.Name == "ColorPocket" ){
							ColorPocket pocket = ReadPocketData( childNode );
							m_GamePockets.Add( pocket );
						}
					}
				} else if( propertyNode.Name == "CreditsPockets" ) {
					XmlNodeList childList = propertyNode.ChildNodes;
					foreach( XmlNode childNode in childList ){
						if( childNode.Name == "ColorPocket" ){
							ColorPocket pocket = ReadPocketData( childNode );
							m_CreditsPockets.Add( pocket );
						}
					}
				} else if( propertyNode.Name == "MenuPockets" ) {
					XmlNodeList childList = propertyNode.ChildNodes;
					foreach( XmlNode childNode in childList ){
						if( childNode.Name == "ColorPocket" ){
							Vector3 col = ColorUtils.GetColorFromValue( childNode.Attributes["Value"].Value );
							m_MenuColors.Add( col );
							if( firstColor ){
								m_FirstMenuColor = col;
								firstColor = false;
							}
						}
					}
				}
			}
		}

		// Reset to first color in list
		ResetMenuColors ();
	}
	
	#endregion


	#region Lists

	public Vector3 GetColorGameBackground( int currentLevel ){
		// Levels below 1 are clamped because GetGamePocketIndex returns -1 for them.
		if( currentLevel < 1 ){
			currentLevel = 1;
		}
		int pocket = GetGamePocketIndex( currentLevel );
		return m_GamePockets [pocket].background;
	}

	public Vector3 GetColorGameForeground( int currentLevel ){
		if( currentLevel < 1 ){
			currentLevel = 1;
		}
		int pocket = GetGamePocketIndex( currentLevel );
		return m_GamePockets [pocket].foreground;
	}

	public Vector3 GetColorGameStructure( int currentLevel ){
		if( currentLevel < 1 ){
			currentLevel = 1;
		}
		int pocket = GetGamePocketIndex( currentLevel );
		return m_GamePockets [pocket].structure;
	}

	public Vector3 GetColorGameEffect( int currentLevel ){
		if( currentLevel < 1 ){
			currentLevel = 1;
		}
		int pocket = GetGamePocketIndex( currentLevel );
		return m_GamePockets [pocket].effect;
	}

	/// <summary>
	/// No wrapping or clamping happens here, so the index must lie within the game pocket list.
	/// </summary>
	public Vector3 GetColorGameBackgroundWithIndex( int index ){
		return m_GamePockets [index].background;
	}

	public Vector3 GetColorGameForegroundWithIndex( int index ){
		return m_GamePockets [index].foreground;
	}
	public Vector3 GetColorGameStructureWithIndex( int index ){
		return m_GamePockets [index].structure;
	}
	public Vector3 GetColorGameEffectWithIndex( int index ){
		return m_GamePockets [index].effect;
	}

	public Vector3 GetColorCreditsBackground( int index ){
		return m_CreditsPockets [index].background;
	}

	public Vector3 GetColorCreditsForeground( int index ){
		return m_CreditsPockets [index].foreground;
	}

	public Vector3 GetColorCreditsStructure( int index ){
		return m_CreditsPockets [index].structure;
	}

	public Vector3 GetColorCreditsEffect( int index ){
		return m_CreditsPockets [index].effect;
	}

	/// <summary>
	/// Text1 and Text2 are optional in the XML. A pocket without them returns the ColorPocket
	/// default.
	/// </summary>
	public Vector3 GetColorCreditsText1( int index ){
		return m_CreditsPockets [index].text1;
	}
	public Vector3 GetColorCreditsText2( int index ){
		return m_CreditsPockets [index].text2;
	}

	/// <summary>
	/// With first set, returns the first menu color and leaves the pile untouched. Otherwise it
	/// draws a random color, which can also be the first color at index 0, and moves it to the used
	/// list. Emptying the pile triggers a reset, so the next draw has colors again.
	/// </summary>
	public Vector3 GetMenuColor( bool first ){
		

		if (first) {
			return m_FirstMenuColor;
		} else {
		
			int ind = UnityEngine.Random.Range (0, m_MenuColors.Count);
			Vector3 col = m_MenuColors [ind];
			m_UsedMenuColors.Add (m_MenuColors [ind]);
			m_MenuColors.RemoveAt (ind);

			if (m_MenuColors.Count == 0) {
				ResetMenuColors ();
			}

			return col;
		}
	}


	/// <summary>
	/// Merges the used colors back, shuffles, then removes the first occurrence of the first color
	/// and reinserts it at index 0. When called from Start the used list is empty, so it only
	/// shuffles the parsed colors. If no menu colors were read, the pile ends up holding only the
	/// default m_FirstMenuColor.
	/// </summary>
	public void ResetMenuColors(){
		for (int i = 0; i < m_UsedMenuColors.Count; i++) {
			m_MenuColors.Add( m_UsedMenuColors[i]);
		}
		m_UsedMenuColors.Clear ();

		// Shuffle again
		ShuffleColors( m_MenuColors );

		// Remove first color from list
		for (int i = 0; i < m_MenuColors.Count; i++) {
			// Unity's Vector3 equality is approximate. Only one match is removed, so a duplicate
			// of the first color stays in its shuffled place.
			if( m_MenuColors[i] == m_FirstMenuColor){
				m_MenuColors.RemoveAt(i);
				break;
			}
		}

		// Put first color at the top of pile
		m_MenuColors.Insert(0, m_FirstMenuColor );
	}

	/// <summary>
	/// A forward Fisher–Yates shuffle: each slot swaps with a random slot at or after it, since the
	/// integer Range excludes list.Count.
	/// </summary>
	void ShuffleColors( List<Vector3> list ){
		for (var i = 0; i < list.Count; i++) {
			Vector3 tempVec = list[i];
			
			int randomIndex = UnityEngine.Random.Range(i, list.Count);  
			list[i] = list[randomIndex];
			list[randomIndex] = tempVec;
		}
	}

	private ColorPocket ReadPocketData(XmlNode node){
		ColorPocket pocket = new ColorPocket ();

		// These four attributes are required. If one is missing, the indexer returns null and
		// reading Value throws.
		pocket.background = ColorUtils.GetColorFromValue(node.Attributes [ "Background" ].Value);
		pocket.foreground = ColorUtils.GetColorFromValue(node.Attributes [ "Foreground" ].Value);
		pocket.structure = ColorUtils.GetColorFromValue(node.Attributes [ "Structure" ].Value);
		pocket.effect = ColorUtils.GetColorFromValue(node.Attributes [ "Effect" ].Value);

		if (node.Attributes ["Text1"] != null) {
			pocket.text1 = ColorUtils.GetColorFromValue(node.Attributes [ "Text1" ].Value);
		}
		if (node.Attributes ["Text2"] != null) {
			pocket.text2 = ColorUtils.GetColorFromValue(node.Attributes [ "Text2" ].Value);
		}
		return pocket;
	}

	#endregion

	#region Functions

	/// <summary>
	/// Steps once per level and wraps back to 1 after passing the pocket count, so for levels of 1
	/// and up the result equals (level - 1) modulo the count. Example: with three pockets, level 5
	/// steps through 1, 2, 3, 1, 2 and returns 1. Levels below 1 skip the loop and return -1.
	/// </summary>
	public int GetGamePocketIndex( int level ){

		// Calculate color array index
		int ind = 0;
		for (int i = 1; i <= level; i++) {
			ind = ind + 1; // next color pocket
			
			if( ind > m_GamePockets.Count ){
				ind = 1;
			}
		}
		int ret = ind - 1;
		return ret;

	}

	#endregion

}
