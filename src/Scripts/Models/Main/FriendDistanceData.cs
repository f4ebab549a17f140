/*
 * Pairs a Facebook friend with their distance score and a float distance.
 */
using UnityEngine;
using SocialNetworking;

public struct FriendDistanceData
{
	public FacebookUser user;
	public FriendDistance score;
	public float distance;
}
