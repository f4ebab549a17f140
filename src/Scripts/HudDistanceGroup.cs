/*
 * Picks and drives the distance HUD during a level. Activate chooses the social widgets (player,
 * closest friend ahead, best) when a connection, leaderboard data and a Facebook login are all
 * present, and the non-social widget otherwise. In social mode, SetFriends builds a
 * distance-ranked list from leaderboard friends plus the player, with names and pictures from the
 * Facebook friends. Update then rotates which widget is faded in every Tuner.DistanceStayTime
 * seconds, through SetNextState and SwitchState. GetClosestData, GetBestData and GetData read
 * entries back from that list.
 */
using System.Collections.Generic;
using UnityEngine;

public struct FriendDistanceData
{
	public Texture2D profileImage;
	public string id;
	public string name;
	public int distance;
	public int ranking;
	
	/// <summary>
	/// The argument is not read. Unlike default(FriendDistanceData), this constructor gives empty
	/// strings and -1 for distance and ranking.
	/// </summary>
	public FriendDistanceData(int param)
	{
        id = string.Empty;
        name = string.Empty;
        distance = -1;
        ranking = -1;
		profileImage = null;
	}
}

public class HudDistanceGroup : MonoBehaviour
{
	private const float DISTANCE_TO_NEXT_MIN = 1f;
	[SerializeField] private HudDistanceNoSocial playerDistanceNoSocial;
	[SerializeField] private HudDistanceSocial playerDistance;
	[SerializeField] private HudDistanceSocial closestDistance;
	[SerializeField] private HudDistanceSocial bestDistance;
	[SerializeField] private FriendShip friendShip;
	/// <summary>
	/// Which widget is faded in; stays Invalid in non-social mode.
	/// </summary>
	private EDistanceType m_State;
	private float m_StateTimer;
	/// <summary>
	/// Friend widget shown most recently, used by SetNextState to alternate between Closest and
	/// Best.
	/// </summary>
	private EDistanceType m_LastFriendState;
	private int m_PlayerBestDistance;
	private int m_PlayerRankUp;
	private List<FriendDistanceData> m_FriendsWithDistance;
	private FriendDistanceData m_NextClosestFriend;
	private bool m_EnableSocial;
	public EDistanceType State
	{
		get
		{
			return (m_State);
		}
	}
	public HudDistanceSocial PlayerDistance
	{
		get
		{
			return (playerDistance);
		}
	}
	public HudDistanceSocial ClosestDistance
	{
		get
		{
			return (closestDistance);
		}
	}
	public HudDistanceSocial BestDistance
	{
		get
		{
			return (bestDistance);
		}
	}
	public FriendShip FriendShip
	{
		get
		{
			return (friendShip);
		}
	}
	public int PlayerBestDistance
	{
		get
		{
			return (m_PlayerBestDistance);
		}
		set
		{
			// Only raises the stored best; lower values are ignored.
			if (value > m_PlayerBestDistance)
			{
				m_PlayerBestDistance = value;
			}
		}
	}
	public FriendDistanceData NextClosestFriend
	{
		get
		{
			return (m_NextClosestFriend);
		}
	}
	public int PlayerRankUp
	{
		get
		{
			return (m_PlayerRankUp);
		}
	}
	public void Activate()
	{
		// Promo mode hides all four widgets, and Update then does nothing.
		if (Tuner.PromoMode)
		{
			playerDistanceNoSocial.gameObject.SetActive(false);
			playerDistance.gameObject.SetActive(false);
			closestDistance.gameObject.SetActive(false);
			bestDistance.gameObject.SetActive(false);
			return;
		}
		m_State = EDistanceType.Invalid;
		m_EnableSocial = false;
		m_EnableSocial = ConnectionTester.Connection && IsLeaderboard() && FB.IsLoggedIn;
		if (m_EnableSocial)
		{
			playerDistance.gameObject.SetActive(true);
			closestDistance.gameObject.SetActive(true);
			bestDistance.gameObject.SetActive(true);
			playerDistanceNoSocial.gameObject.SetActive(false);
			m_PlayerRankUp = 0;
			m_PlayerBestDistance = OctopusClient.Instance.Leaderboard.top_mydistance;
			SetFriends();
			playerDistance.Init();
			playerDistance.Activate();
			closestDistance.Init();
			bestDistance.Init();
			// A count above 1 means at least one friend besides the player's own entry; otherwise
			// both friend widgets are hidden at once.
			if (m_FriendsWithDistance.Count > 1)
			{
				bestDistance.Activate();
				closestDistance.Activate();
			}
			else
			{
				closestDistance.SetFade(false, true);
				bestDistance.SetFade(false, true);
			}
			playerDistance.SetFade(true, true);
			m_State = EDistanceType.Player;
			m_LastFriendState = m_State;
			m_StateTimer = Tuner.DistanceStayTime;
		}
		else
		{
			playerDistance.gameObject.SetActive(false);
			closestDistance.gameObject.SetActive(false);
			bestDistance.gameObject.SetActive(false);
			playerDistanceNoSocial.gameObject.SetActive(true);
			playerDistanceNoSocial.Init();
			playerDistanceNoSocial.Activate();
		}
	}
	private void Update()
	{
		if (Tuner.PromoMode)
		{
			return;
		}
		if (m_EnableSocial)
		{
			// While the shown friend widget sparkles, the timer is frozen, so that widget stays up
			// until the sparkle ends.
			if ((m_State == EDistanceType.Closest) && (closestDistance.State == EDistanceState.Sparkling))
			{
				return;
			}
			if ((m_State == EDistanceType.Best) && (bestDistance.State == EDistanceState.Sparkling))
			{
				return;
			}
			if (Game.Level.LevelState == ELevelState.LevelProgress)
			{
				if (!Game.Paused)
				{
					m_StateTimer -= Time.deltaTime;
					if (m_StateTimer <= 0f)
					{
						SetNextState();
					}
				}
			}
			else if (Game.Level.LevelState == ELevelState.LevelGoalCollect)
			{
				// Once the goal is collected, the player widget is forced back, and the rotation
				// stops because the timer only runs during LevelProgress.
				if ((m_FriendsWithDistance.Count > 0) && (m_State != EDistanceType.Player))
				{
					SwitchState(EDistanceType.Player);
				}
			}
		}
	}
	public void Clear(bool includeFriends)
	{
		if (m_EnableSocial)
		{
			playerDistance.Clear();
		}
		else
		{
			playerDistanceNoSocial.Clear();
		}
		closestDistance.Clear();
		bestDistance.Clear();
		if (includeFriends && (m_FriendsWithDistance != null))
		{
			m_FriendsWithDistance.Clear();
			m_FriendsWithDistance = null;
		}
	}
	public void IncreasePlayerRank()
	{
		++m_PlayerRankUp;
	}
	public void ResetShownDistance()
	{
		if (m_EnableSocial)
		{
			m_LastFriendState = EDistanceType.Player;
			SwitchState(EDistanceType.Player);
		}
	}
	public void SwitchState(EDistanceType state)
	{
		SwitchState(state, false);
	}
	public void SwitchState(EDistanceType state, bool immediate)
	{
		// The timer restarts even when the state ends up unchanged.
		m_StateTimer = Tuner.DistanceStayTime;
		switch (state)
		{
			// A requested friend widget in the Invalid state is replaced by the other friend
			// widget if that one is Active, and by Player otherwise. For example, Closest with
			// closestDistance Invalid and bestDistance Active becomes Best.
			case EDistanceType.Closest:
				if (closestDistance.State == EDistanceState.Invalid)
				{
					if (bestDistance.State == EDistanceState.Active)
					{
						state = EDistanceType.Best;
					}
					else
					{
						state = EDistanceType.Player;
					}
				}
				break;
			case EDistanceType.Best:
				if (bestDistance.State == EDistanceState.Invalid)
				{
					if (closestDistance.State == EDistanceState.Active)
					{
						state = EDistanceType.Closest;
					}
					else
					{
						state = EDistanceType.Player;
					}
				}
				break;
		}
		if (m_State == state)
		{
			return;
		}
		// Fades out the current widget before fading in the new one; immediate skips the
		// transition.
		switch (m_State)
		{
			case EDistanceType.Player:
				playerDistance.SetFade(false, immediate);
				break;
			case EDistanceType.Closest:
				closestDistance.SetFade(false, immediate);
				break;
			case EDistanceType.Best:
				bestDistance.SetFade(false, immediate);
				break;
		}
		switch (state)
		{
			case EDistanceType.Player:
				playerDistance.SetFade(true, immediate);
				break;
			case EDistanceType.Closest:
				closestDistance.SetFade(true, immediate);
				m_LastFriendState = EDistanceType.Closest;
				break;
			case EDistanceType.Best:
				bestDistance.SetFade(true, immediate);
				m_LastFriendState = EDistanceType.Best;
				break;
		}
		m_State = state;
	}
	private void SetNextState()
	{
		// The cycle runs Player, Closest, Player, Best, Player, Closest and so on. Before any
		// friend widget is shown m_LastFriendState is Player, so Closest comes first.
		switch (m_State)
		{
			case EDistanceType.Player:
				if ((m_LastFriendState == EDistanceType.Player) || (m_LastFriendState == EDistanceType.Best))
				{
					SwitchState(EDistanceType.Closest);
				}
				else if (m_LastFriendState == EDistanceType.Closest)
				{
					SwitchState(EDistanceType.Best);
				}
				break;
			case EDistanceType.Closest:
			case EDistanceType.Best:
				SwitchState(EDistanceType.Player);
				break;
		}
	}
	public bool GetClosestData()
	{
		// Compares against the larger of this run's distance and the stored best. With 120
		// traveled and a best of 150, a friend needs more than 151. The first match is the nearest
		// one ahead only if the list is in ascending order, as SetFriends's ranking assumes.
		int distance = (int)Game.Level.TraveledDistance;
		if (OctopusClient.Instance.Leaderboard.top_mydistance > distance)
		{
			distance = OctopusClient.Instance.Leaderboard.top_mydistance;
		}
		foreach (FriendDistanceData friend in m_FriendsWithDistance)
		{
			// Linear search
			if (friend.distance > distance + DISTANCE_TO_NEXT_MIN)
			{
				m_NextClosestFriend = friend;
				return (true);
			}
		}
		return (false);
	}
	public FriendDistanceData GetBestData()
	{
		// After SetFriends the list holds at least the player's entry, and its last element is the
		// one ranked 1.
		int lastIdx = m_FriendsWithDistance.Count - 1;
		return (m_FriendsWithDistance[lastIdx]);
	}
	public FriendDistanceData GetData(string id)
	{
		for (int i = 0; i < m_FriendsWithDistance.Count; ++i)
		{
			if (m_FriendsWithDistance[i].id.Equals(id))
			{
				return (m_FriendsWithDistance[i]);
			}
		}
		// An unknown id falls back to the first entry, the lowest in the sort.
		return (m_FriendsWithDistance[0]);
	}
	private void SetFriends()
	{
		// A reused list is cleared; Clear(true) drops it, so a new one is made here.
		if (m_FriendsWithDistance == null)
		{
			m_FriendsWithDistance = new List<FriendDistanceData>();
		}
		else
		{
			m_FriendsWithDistance.Clear();
		}
		// Add player's friends
		List<OctopusClient.LeaderboardPacket.ScoreRow> friends = OctopusClient.Instance.Leaderboard.top_fbfriends;
		foreach (var friend in friends)
		{
			// Keeps only friends at least 1 past the player's best: with a best of 150, a friend
			// at 151 is added and one at 150 is not.
			if (friend.distance >= m_PlayerBestDistance + DISTANCE_TO_NEXT_MIN)
			{
				FriendDistanceData friendDistanceData = new FriendDistanceData(0);
				friendDistanceData.id = friend.id;
				friendDistanceData.distance = friend.distance;
				m_FriendsWithDistance.Add(friendDistanceData);
			}
		}
		// Add player also to this list
		SocialNetworking.FacebookUser player = SocialNetworking.Instance.facebookMe;
		FriendDistanceData playerData = new FriendDistanceData(0);
		playerData.id = player.id;
		playerData.profileImage = player.profileImage;
		playerData.name = TextUtils.GetSocialName(player.name);
		playerData.distance = OctopusClient.Instance.Leaderboard.top_mydistance;
		m_FriendsWithDistance.Add(playerData);
		// Add data
		if (m_FriendsWithDistance.Count > 0)
		{
			// Ranks are given from the end, so the last entry gets rank 1. Distances 160, 200 and
			// 300 in ascending order get ranks 3, 2 and 1.
			m_FriendsWithDistance.Sort(SortUtils.SortByDistance);
			// Set Rankings - that's why increasing sorting
			int rank = 1;
			for (int i = m_FriendsWithDistance.Count - 1; i >= 0; --i)
			{
				FriendDistanceData friendDistanceData = m_FriendsWithDistance[i];
				friendDistanceData.ranking = rank;
				++rank;
				m_FriendsWithDistance[i] = friendDistanceData;
			}
			Dictionary<string, SocialNetworking.FacebookUser> facebookFriends = SocialNetworking.Instance.facebookFriends;
			for (int i = 0; i < m_FriendsWithDistance.Count; ++i)
			{
				FriendDistanceData friendDistanceData = m_FriendsWithDistance[i];
				// Search friend
				foreach (SocialNetworking.FacebookUser facebookFriend in facebookFriends.Values)
				{
					if (facebookFriend.id.Equals(friendDistanceData.id))
					{
						// Add texture
						friendDistanceData.profileImage = facebookFriend.profileImage;
						friendDistanceData.name = TextUtils.GetSocialName(facebookFriend.name);
						m_FriendsWithDistance[i] = friendDistanceData; // Because friendDistanceData is struct, so value must be changed manually
						break;
					}
				}
			}
		}
	}
	public bool IsLeaderboard()
	{
		// Each check fails with false and, when Tuner.OutputGame is on, writes a log line.
		if (OctopusClient.Instance == null)
		{
			if (Tuner.OutputGame)
			{
				Debug.Log("Main menu: OctopusClient not started!");
			}
			return (false);
		}
		if (!OctopusClient.Instance.Connected)
		{
			if (Tuner.OutputGame)
			{
				Debug.Log("Main menu: Not connected to server!");
			}
			return (false);
		}
		if (OctopusClient.Instance.Leaderboard == null)
		{
			if (Tuner.OutputGame)
			{
				Debug.Log("Main menu: No Leaderboard data!");
			}
			return (false);
		}
		return (true);
	}
}
