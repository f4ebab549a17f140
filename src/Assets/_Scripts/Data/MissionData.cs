/*
 * Loads mission templates from XML once, then sorts them into buckets by mission type for each run
 * and draws random missions. Reset must run before GetRandomMission. It checks whether the
 * player's weapon or drone can target trains, drops non-Dodge train missions when it cannot, and
 * rebuilds and shuffles the per-type lists and counts. GetRandomMission picks a type with
 * probability proportional to its bucket size, then a mission within that bucket.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class MissionData : MonoBehaviourSingletonPersistent< MissionData >
{
	[SerializeField] private TextAsset m_TextFile;
	private List< MissionStruct > 			m_Data;
	private List< MissionStruct >[]			m_Missions;
	private int[] 							m_TypeCount;
	private int 							m_MissionsTotal;
	private bool 							m_SupportTrains;

	private void Start()
	{
		m_Data = new List< MissionStruct >();
		// Seven buckets, one per mission type in dictionaryMissionType, indexed in Reset by the
		// type's enum value.
		m_Missions = new List< MissionStruct >[ 7 ];
		for( int i = 0 ; i < m_Missions.Length ; ++i )
		{
			m_Missions[ i ] = new List< MissionStruct >();
		}
		m_TypeCount = new int[ 7 ];

		Dictionary< string, EMissionType > dictionaryMissionType = new Dictionary< string, EMissionType >();
		dictionaryMissionType.Add( "Kill", EMissionType.Kill );
		dictionaryMissionType.Add( "Dodge", EMissionType.Dodge );
		dictionaryMissionType.Add( "Collect", EMissionType.Collect );
		dictionaryMissionType.Add( "Use", EMissionType.Use );
		dictionaryMissionType.Add( "NoUse", EMissionType.NoUse );
		dictionaryMissionType.Add( "NoCollect", EMissionType.NoCollect );
		dictionaryMissionType.Add( "Distance", EMissionType.Distance );

		Dictionary< string, EMissionTarget > dictionaryMissionTarget = new Dictionary< string, EMissionTarget >();
		dictionaryMissionTarget.Add( "Copter", EMissionTarget.Copter );
		dictionaryMissionTarget.Add( "Car", EMissionTarget.Car );
		dictionaryMissionTarget.Add( "Chaser", EMissionTarget.Chaser );
		dictionaryMissionTarget.Add( "Interceptor", EMissionTarget.Interceptor );
		dictionaryMissionTarget.Add( "Train", EMissionTarget.Train );
		dictionaryMissionTarget.Add( "Powerup", EMissionTarget.Powerup );
		dictionaryMissionTarget.Add( "Orb", EMissionTarget.Orb );
		dictionaryMissionTarget.Add( "Player", EMissionTarget.Player );

		string text = m_TextFile.ToString();
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml( text );
		XmlNode root = doc.DocumentElement;

		XmlNodeList containerList = root.SelectNodes( "/MissionData" );
		foreach( XmlNode containerNode in containerList )
		{
			XmlNodeList childNodeList = containerNode.ChildNodes;

			foreach( XmlNode childNode in childNodeList )
			{
				MissionStruct data;
				data = new MissionStruct();

				// Each mission node carries Type, Target, Count and Reward children; other child
				// names are ignored, and fields with no matching child keep their defaults.
				XmlNodeList statList = childNode.ChildNodes;
				foreach( XmlNode stat in statList )
				{
					string statName = stat.Name;

					if( statName.Equals( "Type" ) )
					{
						string value = stat.Attributes[ "Value" ].Value;
						// Unknown type names fall back to Collect, and unknown target names fall
						// back to Car.
						EMissionType type = EMissionType.Collect;
						foreach( KeyValuePair< string, EMissionType > pair in dictionaryMissionType )
						{
							if( pair.Key == value )
							{
								type = pair.Value;
								break;
							}
						}
						data.type = type;
					}
					else if( statName.Equals( "Target" ) )
					{
						string value = stat.Attributes[ "Value" ].Value;
						EMissionTarget target = EMissionTarget.Car;
						foreach( KeyValuePair< string, EMissionTarget > pair in dictionaryMissionTarget )
						{
							if( pair.Key == value )
							{
								target = pair.Value;
								break;
							}
						}
						data.target = target;
					}
					else if( statName.Equals( "Count" ) )
					{
						// A missing attribute or a non-numeric value throws here, which ends Start
						// before any later missions are added.
						int min = int.Parse( stat.Attributes[ "Min" ].Value );
						int max = int.Parse( stat.Attributes[ "Max" ].Value );
						data.countMin = min;
						data.countMax = max;
					}
					else if( statName.Equals( "Reward" ) )
					{
						int min = int.Parse( stat.Attributes[ "Min" ].Value );
						int max = int.Parse( stat.Attributes[ "Max" ].Value );
						data.rewardMin = min;
						data.rewardMax = max;
					}
				}

				m_Data.Add( data );
			}
		}
	}

	public void Reset()
	{
		CheckTrainSupport();

		for( int i = 0 ; i < m_TypeCount.Length ; ++i )
		{
			m_TypeCount[ i ] = 0;
		}

		for( int i = 0 ; i < m_Missions.Length ; ++i )
		{
			m_Missions[ i ].Clear();
		}
		
		m_MissionsTotal = 0;

		foreach( MissionStruct data in m_Data )
		{
			int index = (int)data.type;
			// Reduces to: keep every Dodge mission, and keep any other mission unless trains are
			// unsupported and its target is Train.
			if( data.type == EMissionType.Dodge ||
				( ( data.type != EMissionType.Dodge) && m_SupportTrains ) ||
				( ( data.type != EMissionType.Dodge ) && !m_SupportTrains && data.target != EMissionTarget.Train )
				)
			{
				m_Missions[ index ].Add( data );
				m_TypeCount[ index ]++;
				m_MissionsTotal++;
			}
		}

		for( int i = 0 ; i < m_Missions.Length ; ++i )
		{
			Shuffle( m_Missions[ i ] );
		}
	}

	public MissionStruct GetRandomMission()
	{
		// randomMission is a 1-based position in 1..m_MissionsTotal across all buckets laid end to
		// end.
		int randomMission = Random.Range( 0, m_MissionsTotal );
		randomMission++;

		int typeIndex = 0;
		int countIndex = 0;

		// Walks that position through m_TypeCount, moving to the next type whenever countIndex
		// passes the current bucket size; the while loop skips empty buckets. With counts [2,0,3]
		// and position 4, positions 1 and 2 stay in type 0, position 3 skips the empty type 1 into
		// type 2, and position 4 ends in type 2.
		for( int i = 1 ; i <= randomMission ; ++i )
		{
			countIndex++;
			while( countIndex > m_TypeCount[ typeIndex ] )
			{
				countIndex = 1;
				typeIndex++;
			}
		}

		// Only the type comes from the walk; the mission itself is a fresh random pick within that
		// bucket.
		int randomIndex = Random.Range( 0, m_Missions[ typeIndex ].Count );
		return m_Missions[ typeIndex ][ randomIndex ];
	}

	/// <summary>
	/// Sets m_SupportTrains when the current weapon's upgrade at its level lists Train as a target;
	/// only when it does not is a drone slot above level 0 checked the same way.
	/// </summary>
	private void CheckTrainSupport()
	{
		m_SupportTrains = false;
		ShipHull hull = SaveManager.PlayerShip;
		EWeaponType weaponType = hull.WeaponType;
		int level = hull.GetWeaponLevel( weaponType );
		ShipUpgrade item = ShipUpgradeData.GetUpgradeItem( weaponType, level );
		List< EObstacleType > targets = item.GetTargets();
		foreach( EObstacleType type in targets )
		{
			if( type ==  EObstacleType.Train )
			{
				m_SupportTrains = true;
				break;
			}
		}

		if( !m_SupportTrains )
		{
			int droneLevel = hull.GetSlotLevel( EShipSlot.Drone );
			if( droneLevel > 0 )
			{
				item = ShipUpgradeData.GetUpgradeItem( EShipSlot.Drone, droneLevel );
				targets = item.GetTargets();
				foreach( EObstacleType type in targets )
				{
					if( type ==  EObstacleType.Train )
					{
						m_SupportTrains = true;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// In-place Fisher–Yates shuffle; Random.Range excludes its upper int bound, so index covers i
	/// through the last element.
	/// </summary>
	private void Shuffle( List< MissionStruct > list )
	{
		for( int i = 0 ; i < list.Count ; ++i )
		{
			MissionStruct temp = list[ i ];
			int index = Random.Range( i, list.Count );
			list[ i ] = list[ index ];
			list[ index ] = temp;
		}
	}
}
