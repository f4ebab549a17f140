/*
 * Holds per-enemy stats and per-area spawn caps in a singleton that survives scene loads. Start
 * builds one Data row for each obstacle type and level: six levels for Car, Copter, Train,
 * Interceptor and Chaser, and one level for the rest. It then overwrites those rows from a JSON
 * table, and the static getters search the rows by type and level. Separately, the three
 * SetEnemyCountPerAreas methods copy maximum counts from PocketData into jagged arrays indexed
 * [area][levelIndex]. The max-count getters read those arrays at the current AreaData.AreaIndex,
 * so each setter must run before its matching getters.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyData : MonoBehaviourSingletonPersistent<EnemyData>
{
	/// <summary>
	/// Stats for one obstacle type at one level; the getters find a row by matching both type and
	/// level.
	/// </summary>
	struct Data 
	{
		public EObstacleType type;
		public int level;
		public float health;
		public float orbsDestroy;
		public float orbsPassBy;
		public int scoreDestroy;
		public int scorePassBy;
		public float overdrive;

		/// <summary>
		/// Sets the values a row keeps when the JSON has no entry for it: Invalid type, level 1,
		/// health 1, and zero orbs, score and overdrive.
		/// </summary>
		public Data( int param )
		{
			type = EObstacleType.Invalid;
			level = 1;
			health = 1.0f;
			orbsDestroy = 0.0f;
			orbsPassBy = 0.0f;
			scoreDestroy = 0;
			scorePassBy = 0;
			overdrive = 0.0f;
		}
	}

	/// <summary>
	/// Number of levels stored for the leveled enemy types, and the length of each per-area count
	/// array filled from PocketData, except the pillar and roadblock arrays, which hold one entry.
	/// </summary>
	private const int LEVEL_MAX = 6;

	/// <summary>
	/// JSON array of rows, each read by Start as [typeName, level, health, orbsDestroy, orbsPassBy,
	/// scoreDestroy, scorePassBy, overdrive].
	/// </summary>
	[SerializeField] private TextAsset	jsonData;
	private List< Data >								m_EnemyData;
	/// <summary>
	/// Maps the type names used in the JSON to obstacle types; "Consumable" maps to Pickup and
	/// "Roadblock" to RoadBlock, and GetType falls back to Invalid for other names.
	/// </summary>
	private Dictionary< string, EObstacleType > m_DictionaryObstacleType;
	
	/// <summary>
	/// Caps indexed [areaIndex][levelIndex], where levelIndex is level minus one; each table stays
	/// null until the SetEnemyCountPerAreas method that fills it has run.
	/// </summary>
	private int[][] m_CarCountPerArea;
	private int[][] m_CopterCountPerArea;
	private int[][] m_ChaserCountPerArea;
	private int[][] m_InterceptorCountPerArea;
	/// <summary>
	/// Pillar and roadblock caps, one table per lane; each area's inner array has a single element,
	/// so only levelIndex 0 exists.
	/// </summary>
	private int[][] m_PillarCenterCountPerArea;
	private int[][] m_PillarLeftCountPerArea;
	private int[][] m_PillarRightCountPerArea;
	private int[][] m_RoadblockCenterCountPerArea;
	private int[][] m_RoadblockLeftCountPerArea;
	private int[][] m_RoadblockRightCountPerArea;
	/// <summary>
	/// Train caps split into engine or cargo and front or back; the reverse flag in the getters
	/// selects the back tables.
	/// </summary>
	private int[][] m_TrainFrontEngineCountPerArea;
	private int[][] m_TrainBackEngineCountPerArea;
	private int[][] m_TrainFrontCargoCountPerArea;
	private int[][] m_TrainBackCargoCountPerArea;

	private void Start()
	{
		m_DictionaryObstacleType = new Dictionary< string, EObstacleType >();
		m_DictionaryObstacleType.Add( "Consumable", EObstacleType.Pickup );
		m_DictionaryObstacleType.Add( "Car", EObstacleType.Car );
		m_DictionaryObstacleType.Add( "Copter", EObstacleType.Copter );
		m_DictionaryObstacleType.Add( "Chaser", EObstacleType.Chaser );
		m_DictionaryObstacleType.Add( "Interceptor", EObstacleType.Interceptor );
		m_DictionaryObstacleType.Add( "Train", EObstacleType.Train );
		m_DictionaryObstacleType.Add( "Pillar", EObstacleType.Pillar );
		m_DictionaryObstacleType.Add( "Roadblock", EObstacleType.RoadBlock );

		// Seed a default row for every type and level before reading the JSON, so each JSON row
		// has a slot to overwrite and rows absent from the JSON still answer with defaults.
		m_EnemyData = new List< Data >();
		foreach( KeyValuePair< string, EObstacleType > pair in m_DictionaryObstacleType )
		{
			EObstacleType type = pair.Value;
			// Types not listed below (Pickup, Pillar, RoadBlock) get a single level-1 row.
			int countMax = 1;
			switch( type )
			{
				case EObstacleType.Car:
				case EObstacleType.Copter:
				case EObstacleType.Train:
				case EObstacleType.Interceptor:
				case EObstacleType.Chaser:
					countMax = LEVEL_MAX;
					break;
			}

			for( int i = 1 ; i <= countMax ; ++i )
			{
				Data d = new Data( 0 );
				d.type = type;
				d.level = i;
				m_EnemyData.Add( d );
			}
		}

		string s = jsonData.ToString();
		// MiniJSON returns nested List<object> values, and whole numbers come back boxed as long,
		// hence the (long) unboxing before each int cast.
		List< object > list = MiniJSON.Json.Deserialize( s ) as List< object >;
		for( int i = 0 ; i < list.Count ; ++i )
		{
			List< object > subList = list[ i ] as List< object >;
			EObstacleType obstacleType = GetType( subList[ 0 ] as string );
			int level = (int)(long)subList[ 1 ];
			// Finds the seeded slot for this type and level; GetDataIndex returns -1 when no slot
			// matches, for example for a name that resolves to Invalid.
			int index = GetDataIndex( obstacleType, level );
			// Data is a struct, so d is a copy; writing it back into the list below is what stores
			// the edits.
			Data d = m_EnemyData[ index ];
			// Health, orbs and score columns are read as whole numbers and then stored in their
			// fields, so a health of 3 becomes 3.0f.
			d.health = (int) (long)subList[ 2 ];
			d.orbsDestroy = (int) (long)subList[ 3 ];
			d.orbsPassBy = (int) (long)subList[ 4 ];
			d.scoreDestroy = (int) (long)subList[ 5 ];
			d.scorePassBy = (int) (long)subList[ 6 ];
			// Convert.ToSingle accepts both the long and double forms MiniJSON produces, so
			// overdrive can be written as 2 or 0.5.
			d.overdrive = System.Convert.ToSingle( subList[ 7 ] );
			m_EnemyData[ index ] = d;
		}
	}

	/// <summary>
	/// Cap for Car, Copter, Chaser or Interceptor in the current area; levelIndex is zero-based, so
	/// level 3 reads index 2. Any other type returns 0, and SetEnemyCountPerAreas1 must have run
	/// first.
	/// </summary>
	public int GetEnemyMaxCount( EObstacleType type, int levelIndex )
	{
		int areaIndex = AreaData.AreaIndex;
		switch( type )
		{
			case EObstacleType.Car:
				return m_CarCountPerArea[ areaIndex ][ levelIndex ];

			case EObstacleType.Copter:
				return m_CopterCountPerArea[ areaIndex ][ levelIndex ];

			case EObstacleType.Chaser:
				return m_ChaserCountPerArea[ areaIndex ][ levelIndex ];

			case EObstacleType.Interceptor:
				return m_InterceptorCountPerArea[ areaIndex ][ levelIndex ];
		}

		return 0;
	}

	/// <summary>
	/// Lane-aware cap for Pillar and RoadBlock, where Middle, Left and Right each read their own
	/// table and any other type or path returns 0. SetEnemyCountPerAreas2 must have run first, and
	/// levelIndex must be 0 because those tables hold one entry per area.
	/// </summary>
	public int GetEnemyMaxCount( EObstacleType type, ELevelPath path, int levelIndex )
	{
		int areaIndex = AreaData.AreaIndex;
		switch( type )
		{
			case EObstacleType.Pillar:
				if( path == ELevelPath.Middle )
				{
					return m_PillarCenterCountPerArea[ areaIndex ][ levelIndex ];
				}
				else if( path == ELevelPath.Left )
				{
					return m_PillarLeftCountPerArea[ areaIndex ][ levelIndex ];

				}
				else if( path == ELevelPath.Right )
				{
					return m_PillarRightCountPerArea[ areaIndex ][ levelIndex ];
				}

				break;

			case EObstacleType.RoadBlock:
				if( path == ELevelPath.Middle )
				{
					return m_RoadblockCenterCountPerArea[ areaIndex ][ levelIndex ];
				}
				else if( path == ELevelPath.Left )
				{
					return m_RoadblockLeftCountPerArea[ areaIndex ][ levelIndex ];
				}
				else if( path == ELevelPath.Right )
				{
					return m_RoadblockRightCountPerArea[ areaIndex ][ levelIndex ];
				}
				
				break;
		}

		return 0;
	}

	/// <summary>
	/// reverse true reads the back-engine table and false the front one; both are filled by
	/// SetEnemyCountPerAreas3.
	/// </summary>
	public int GetTrainEngineMaxCount( bool reverse, int levelIndex )
	{
		int areaIndex = AreaData.AreaIndex;
		if( reverse )
		{
			return m_TrainBackEngineCountPerArea[ areaIndex ][ levelIndex ];
		}
		else
		{
			return m_TrainFrontEngineCountPerArea[ areaIndex ][ levelIndex ];
		}
	}

	/// <summary>
	/// Same front/back split as GetTrainEngineMaxCount, applied to cargo cars.
	/// </summary>
	public int GetTrainCargoMaxCount( bool reverse, int levelIndex )
	{
		int areaIndex = AreaData.AreaIndex;
		if( reverse )
		{
			return m_TrainBackCargoCountPerArea[ areaIndex ][ levelIndex ];
		}
		else
		{
			return m_TrainFrontCargoCountPerArea[ areaIndex ][ levelIndex ];
		}
	}

	/// <summary>
	/// Rebuilds the four leveled enemy tables from PocketData for every area, sizing the outer
	/// arrays from AreaData.AreaCount at the time of the call.
	/// </summary>
	public void SetEnemyCountPerAreas1()
	{
		int areaCount = AreaData.AreaCount;
		m_CarCountPerArea = new int[ areaCount ][];
		m_CopterCountPerArea = new int[ areaCount ][];
		m_ChaserCountPerArea = new int[ areaCount ][];
		m_InterceptorCountPerArea = new int[ areaCount ][];
		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaCar = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				// PocketData takes a one-based level while the slot is zero-based: slot 0 holds
				// level 1 and slot 5 holds level 6.
				int level = levelIndex + 1;
				countPerAreaCar[ levelIndex ] = ( PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Car, level, areaIndex ) );
			}

			m_CarCountPerArea[ areaIndex ] = countPerAreaCar;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaCopter = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaCopter[ levelIndex ] = ( PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Copter, level, areaIndex ) );
			}

			m_CopterCountPerArea[ areaIndex ] = countPerAreaCopter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaChaser = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaChaser[ levelIndex ] = ( PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Chaser, level, areaIndex ) );
			}

			m_ChaserCountPerArea[ areaIndex ] = countPerAreaChaser;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaInterceptor = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaInterceptor[ levelIndex ] = ( PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Interceptor, level, areaIndex ) );
			}

			m_InterceptorCountPerArea[ areaIndex ] = countPerAreaInterceptor;
		}
	}

	/// <summary>
	/// Pillar and roadblock caps are read only at level 1, one table per lane, for every area.
	/// </summary>
	public void SetEnemyCountPerAreas2()
	{
		int areaCount = AreaData.AreaCount;
		m_PillarCenterCountPerArea = new int[ areaCount ][];
		m_PillarLeftCountPerArea = new int[ areaCount ][];
		m_PillarRightCountPerArea = new int[ areaCount ][];
		m_RoadblockCenterCountPerArea = new int[ areaCount ][];
		m_RoadblockLeftCountPerArea = new int[ areaCount ][];
		m_RoadblockRightCountPerArea = new int[ areaCount ][];
		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			// A one-element array per area keeps the same [area][levelIndex] shape as the other
			// tables.
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Pillar, ELevelPath.Middle, 1, areaIndex );

			m_PillarCenterCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Pillar, ELevelPath.Left, 1, areaIndex );

			m_PillarLeftCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.Pillar, ELevelPath.Right, 1, areaIndex );

			m_PillarRightCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.RoadBlock, ELevelPath.Middle, 1, areaIndex );

			m_RoadblockCenterCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.RoadBlock, ELevelPath.Left, 1, areaIndex );

			m_RoadblockLeftCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaPillarCenter = new int[ 1 ];
			countPerAreaPillarCenter[ 0 ] = PocketData.Instance.GetMaxEnemyCount( EHazardZonePhase.RoadBlock, ELevelPath.Right, 1, areaIndex );

			m_RoadblockRightCountPerArea[ areaIndex ] = countPerAreaPillarCenter;
		}
	}

	/// <summary>
	/// Fills the four train tables for levels 1 to LEVEL_MAX, calling PocketData with reverse false
	/// for the front tables and true for the back tables.
	/// </summary>
	public void SetEnemyCountPerAreas3()
	{
		int areaCount = AreaData.AreaCount;
		m_TrainFrontEngineCountPerArea = new int[ areaCount ][];
		m_TrainBackEngineCountPerArea = new int[ areaCount ][];
		m_TrainFrontCargoCountPerArea = new int[ areaCount ][];
		m_TrainBackCargoCountPerArea = new int[ areaCount ][];
		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaTrain = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaTrain[ levelIndex ] = ( PocketData.Instance.GetMaxTrainEngineCount( false, level, areaIndex ) );
			}

			m_TrainFrontEngineCountPerArea[ areaIndex ] = countPerAreaTrain;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaTrain = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;

				countPerAreaTrain[ levelIndex ] = ( PocketData.Instance.GetMaxTrainEngineCount( true, level, areaIndex ) );
			}

			m_TrainBackEngineCountPerArea[ areaIndex ] = countPerAreaTrain;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaTrain = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaTrain[ levelIndex ] = PocketData.Instance.GetMaxTrainCargoCount( false, level, areaIndex );
			}

			m_TrainFrontCargoCountPerArea[ areaIndex ] = countPerAreaTrain;
		}

		for( int areaIndex = 0 ; areaIndex < areaCount ; ++areaIndex )
		{
			int[] countPerAreaTrain = new int[ LEVEL_MAX ];
			for( int levelIndex = 0 ; levelIndex < LEVEL_MAX ; ++levelIndex )
			{
				int level = levelIndex + 1;
				countPerAreaTrain[ levelIndex ] = PocketData.Instance.GetMaxTrainCargoCount( true, level, areaIndex );
			}

			m_TrainBackCargoCountPerArea[ areaIndex ] = countPerAreaTrain;
		}
	}

	/// <summary>
	/// Linear lookup of a JSON type name; an unknown name yields Invalid instead of the exception a
	/// dictionary indexer would throw.
	/// </summary>
	private EObstacleType GetType( string name )
	{
		foreach( KeyValuePair< string, EObstacleType > pair in m_DictionaryObstacleType )
		{
			if( pair.Key == name )
			{
				return pair.Value;
			}
		}

		return EObstacleType.Invalid;
	}

	/// <summary>
	/// Index of the first row with this type and level, or -1 when none exists.
	/// </summary>
	private int GetDataIndex( EObstacleType type, int level )
	{
		for( int i = 0 ; i < m_EnemyData.Count ; ++i )
		{
			if( m_EnemyData[ i ].type == type )
			{
				if( m_EnemyData[ i ].level == level )
				{
					return i;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Pickup always reports health 1 whatever its level; other types return their stored health,
	/// or 0 when no row matches.
	/// </summary>
	public static float GetHealth( EObstacleType type, int level )
	{
		if( type == EObstacleType.Pickup )
		{
			return 1.0f;
		}

		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.health;
			}
		}

		return 0.0f;
	}

	/// <summary>
	/// This getter and the ones after it scan the singleton's rows and return the first
	/// type-and-level match, or 0 when the pair is unknown, for example Pillar at level 2, since
	/// only level 1 is seeded.
	/// </summary>
	public static float GetOrbsDestroy( EObstacleType type, int level )
	{
		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.orbsDestroy;
			}
		}

		return 0.0f;
	}

	public static float GetOrbsPassBy( EObstacleType type, int level )
	{
		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.orbsPassBy;
			}
		}

		return 0.0f;
	}

	public static int GetScoreDestroy( EObstacleType type, int level )
	{
		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.scoreDestroy;
			}
		}

		return 0;
	}

	public static int GetScorePassBy( EObstacleType type, int level )
	{
		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.scorePassBy;
			}
		}

		return 0;
	}

	public static float GetOverdrive( EObstacleType type, int level )
	{
		foreach( Data data in MonoBehaviourSingletonPersistent< EnemyData >.Instance.m_EnemyData )
		{
			if( type == data.type && level == data.level )
			{
				return data.overdrive;
			}
		}

		return 0.0f;
	}
}
