/*
 * Loads a menu navigation map from XML that records, for each source menu, which menu a move Up,
 * Down, Left or Right leads to. Init picks one of two XML assets depending on online availability,
 * parses it into MenuFlow entries and records the choice in PrivateMode. GetTarget answers lookups
 * from that list, so Init must run before it.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MenuFlowData : MonoBehaviourSingletonPersistent< MenuFlowData >
{
	[SerializeField] private TextAsset m_GlobalMenus;
	[SerializeField] private TextAsset m_GlobalPrivateMenus;
	[SerializeField] private TextAsset m_ChinaMenus;

	private List< MenuFlow > m_FlowList;

	private bool m_Init = true;
	private bool m_PrivateMode;

	public static bool PrivateMode { get { return Instance.m_PrivateMode; } } 

	/// <summary>
	/// Can be called repeatedly: the list is created only on the first call and cleared on every
	/// call, so each call rebuilds the map from scratch.
	/// </summary>
	public void Init()
	{
		if( m_Init )
		{
			m_FlowList = new List< MenuFlow >();
			m_Init = false;
		}
		m_FlowList.Clear();

		Dictionary< string, EMenuType > dictionaryType = new Dictionary< string, EMenuType >();
		dictionaryType.Add( "Main", EMenuType.Main );
		dictionaryType.Add( "Options", EMenuType.Options );
		dictionaryType.Add( "Leaderboard", EMenuType.ScoreBoardMain );
		dictionaryType.Add( "AreaSelection", EMenuType.AreaSelection );

		Dictionary< string, EMenuDirection > dictionaryDirection = new Dictionary< string, EMenuDirection >();
		dictionaryDirection.Add( "Up", EMenuDirection.Up );
		dictionaryDirection.Add( "Down", EMenuDirection.Down );
		dictionaryDirection.Add( "Left", EMenuDirection.Left );
		dictionaryDirection.Add( "Right", EMenuDirection.Right );

		string text;
		// The global layout needs a connection, Facebook support and a non-null leaderboard;
		// failing any of these selects the private layout and sets PrivateMode.
		if( ConnectionTester.Connection && SocialNetworking.IsFacebookSupported() && OctopusClient.Instance.Leaderboard != null )
		{
			text = m_GlobalMenus.ToString();
			m_PrivateMode = false;
		}
		else
		{
			text = m_GlobalPrivateMenus.ToString();
			m_PrivateMode = true;
		}

		XmlDocument doc = new XmlDocument();
		// A null resolver keeps LoadXml from fetching external DTDs or entities.
		doc.XmlResolver = null;
		doc.LoadXml( text );
		XmlNode root = doc.DocumentElement;

		// The path is absolute, so nodes load only when the root element is named MenuFlowData;
		// each child of that root names a source menu.
		XmlNodeList containerList = root.SelectNodes( "/MenuFlowData" );
		foreach( XmlNode containerNode in containerList )
		{
			XmlNodeList nodeList = containerNode.ChildNodes;

			string nodeName;

			foreach( XmlNode node in nodeList )
			{
				nodeName = node.Name;
				// Menu names missing from the dictionary default to Main, for both sources and
				// targets; an unknown direction defaults to Up.
				EMenuType source = EMenuType.Main;
				foreach( KeyValuePair< string, EMenuType > pair in dictionaryType )
				{
					if( pair.Key == nodeName )
					{
						source = pair.Value;
						break;
					}
				}

				MenuFlow flow;

				flow = new MenuFlow();
				flow.source = source;

				// One slot per direction, indexed by the direction's enum value, so those values
				// must lie in 0..3. Directions not listed stay Invalid, and a repeated direction
				// keeps its last target.
				EMenuType[] targets = new EMenuType[ 4 ];
				for( int i = 0 ; i < targets.Length ; ++i )
				{
					targets[ i ] = EMenuType.Invalid;
				}

				XmlNodeList childNodeList = node.ChildNodes;
				
				foreach( XmlNode childNode in childNodeList )
				{
					string direction = childNode.Attributes[ "Direction" ].Value;
					EMenuDirection directionType = EMenuDirection.Up;
					foreach( KeyValuePair< string, EMenuDirection > pair in dictionaryDirection )
					{
						if( pair.Key == direction )
						{
							directionType = pair.Value;
							break;
						}
					}
					int index = (int)directionType;

					string target = childNode.Attributes[ "Target" ].Value;
					EMenuType targetType = EMenuType.Main;
					foreach( KeyValuePair< string, EMenuType > pair in dictionaryType )
					{
						if( pair.Key == target )
						{
							targetType = pair.Value;
							break;
						}
					}

					targets[ index ] = targetType;
				}

				flow.targets = targets;

				m_FlowList.Add( flow );
			}
		}
	}

	/// <summary>
	/// Uses the first flow whose source matches; returns Invalid when no flow has this source or
	/// when that flow's slot for the direction was never set.
	/// </summary>
	public static EMenuType GetTarget( EMenuType source, EMenuDirection direction )
	{
		foreach( MenuFlow flow in Instance.m_FlowList )
		{
			if( flow.source == source )
			{
				int index = (int)direction;
				return flow.targets[ index ];
			}
		}

		return EMenuType.Invalid;
	}
}
