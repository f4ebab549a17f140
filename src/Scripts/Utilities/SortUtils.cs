/*
 * Comparison functions for List.Sort over friends, upgrades, pockets, obstacles, premium items and
 * hulls. Each returns a negative, zero or positive result. Name sorts and most numeric sorts are
 * ascending, while the score and fire-rate sorts put the larger value first.
 */
using System;
using UnityEngine;
using static SocialNetworking;

public class SortUtils
{
	public static int SortByName( FacebookUser o1, FacebookUser o2 )
	{
		return o1.name.CompareTo( o2.name );
	} 

	public static int SortByName( FriendWithScore o1, FriendWithScore o2 )
	{
		return o1.friend.name.CompareTo( o2.friend.name );
	} 
	
	public static int SortByName( FriendItemPanel o1, FriendItemPanel o2 )
	{
		return o1.Name.CompareTo( o2.Name );
	} 

	/// <summary>
	/// The reversed results put higher scores first: scores 10 and 30 sort as 30, then 10.
	/// </summary>
	public static int SortByScore( FriendWithScore o1, FriendWithScore o2 )
	{
		if( o1.score < o2.score ) return 1;
		if( o1.score > o2.score ) return -1;
		return 0;
	}
	
	public static int SortByFriendScore( FriendItemPanel o1, FriendItemPanel o2 )
	{
		if( o1.Score < o2.Score ) return 1;
		if( o1.Score > o2.Score ) return -1;
		return 0;
	}
	
	public static int SortByPrice( ShipUpgrade o1, ShipUpgrade o2 )
	{
		return o1.Price.CompareTo( o2.Price );
	}
	
	public static int SortByLevel( ShipUpgrade o1, ShipUpgrade o2 )
	{
		return o1.Level.CompareTo( o2.Level );
	} 
	
	public static int SortByEffectValue( ShipUpgrade o1, ShipUpgrade o2 )
	{
		return o1.EffectValue.CompareTo( o2.EffectValue );
	}
	
	/// <summary>
	/// The arguments are swapped so the largest fire rate comes first.
	/// </summary>
	public static int SortByFireRate( ShipUpgrade o1, ShipUpgrade o2 )
	{
		return o2.FireRate.CompareTo( o1.FireRate );
	}
	
	public static int SortByMinDistance( Pocket o1, Pocket o2 )
	{
		return o1.DistanceMin.CompareTo( o2.DistanceMin );
	}
	
	/// <summary>
	/// Orders by world z ascending, so the obstacle with the smallest z comes first.
	/// </summary>
	public static int SortByDistance( ObstacleScript o1, ObstacleScript o2 )
	{
		Vector3 pos1 = o1.gameObject.transform.position;
		return pos1.z.CompareTo( o2.gameObject.transform.position.z );
	}
	
	public static int SortByDistance( FriendDistanceData o1, FriendDistanceData o2 )
	{
		return o1.distance.CompareTo( o2.distance );
	}
	
	public static int SortByPremiumValue( Premium o1, Premium o2 )
	{
		if( o1.Value < o2.Value ) return -1;
		if( o1.Value > o2.Value ) return 1;
		return 0;
	}
	
	/// <summary>
	/// Ranks by the priority index from Tuner, lowest index first.
	/// </summary>
	public static int SortByEnemyPriorityOrder( ObstacleScript o1, ObstacleScript o2 )
	{
		int p1 = Tuner.GetEnemyPriorityIndex( o1 );
		int p2 = Tuner.GetEnemyPriorityIndex( o2 );
		return p1.CompareTo( p2 );
	}
	
	public static int SortByShipHullPriceValue( ShipHull o1, ShipHull o2 )
	{
		return o1.Price.CompareTo( o2.Price );
	}
}
