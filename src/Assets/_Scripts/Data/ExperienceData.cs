/*
 * Static formulas for experience thresholds, the end-of-run score bonus and level-up rewards.
 */
using UnityEngine;

public class ExperienceData 
{
	/// <summary>
	/// Level 1 uses Tuner.DefaultLevelUpExp directly, but a level n above 1 multiplies it by 1.25 n
	/// times; with a base of 100, level 2 gives 100, 125, 156.25, rounded to 156.
	/// </summary>
	public static int GetExpMax( int level )
	{
		if( level < 1 )
		{
			return 0;
		}
		if( level == 1 )
		{
			return Tuner.DefaultLevelUpExp;
		}

		float sum = Tuner.DefaultLevelUpExp;
		for( int i = 1 ; i <= level ; ++i )
		{
			sum *= 1.25f;
			sum = (float)System.Math.Round( sum, 10, System.MidpointRounding.AwayFromZero );
		}

		int value = (int)System.Math.Round( sum, 0, System.MidpointRounding.AwayFromZero );
		return value;
	}

	/// <summary>
	/// Adds 1% per player level: level 25 gives 1.25, so 1000 points become 1250.
	/// </summary>
	public static float GetEndScoreMultiplier()
	{
		int playerLevel = SaveManager.PlayerLevel;
		return ( 1.0f + ( playerLevel / 100.0f ) );
	}

	public static int GetMultipliedScore( int totalScore )
	{
		float multiplier = GetEndScoreMultiplier();
		float finalScore = totalScore * multiplier;
		int returnValue = (int)System.Math.Round( finalScore, 0, System.MidpointRounding.AwayFromZero );

		return returnValue;
	}

	public static int GetLevelUpOrbs( int level )
	{
		return ( 150 * level );
	}

	public static int GetLevelUpCubes( int level )
	{
		return 1;
	}
}
