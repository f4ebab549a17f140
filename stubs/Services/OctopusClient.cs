// Stand-in for OctopusClient, the game's own server client (the server can't be had here, as on a machine with no network): never connected, no leaderboard; play records and feedback kept in memory.
using System.Collections.Generic;

// Compiled with the game (src/Program.csproj): like the real client, it is the game's own persistent singleton,
// whose Instance is set in Awake; the boot scene holds it.
public class OctopusClient : MonoBehaviourSingletonPersistent<OctopusClient>
{
  // Never connected: the leaderboard stays null, as before the server first answers.
  public bool Connected;
  public LeaderboardPacket Leaderboard;
  public PlayRecord CurrentPlayRecord = new PlayRecord();

  public class LeaderboardPacket
  {
    public int top_my;
    public int top_mydistance;
    public List<ScoreRow> top_fbfriends = new List<ScoreRow>();

    public class ScoreRow
    {
      public string id;
      public int score;
      public int distance;
    }
  }

  // The record of one run, as the game reports it: with no server, nothing is kept or sent.
  public class PlayRecord
  {
    public void GameStart(string shipName)
    {
    }

    public void GameEndAndSend(string killedBy, float x, int distance, int score)
    {
    }

    public void SwipeLeft(float x, int distance)
    {
    }

    public void SwipeRight(float x, int distance)
    {
    }

    public void Tap(string target, float x, float y, int distance)
    {
    }

    public void AddOrb(float value, float x, int distance)
    {
    }

    public void ConsumeSecondChance(float x, int distance)
    {
    }

    public void ConsumeBoost(float x, int distance)
    {
    }

    public void ConsumeBomb(float x, int distance)
    {
    }

    public void ConsumeDrone(float x, int distance)
    {
    }

    public void ConsumeMagnet(float x, int distance)
    {
    }

    public void ConsumeMultiplier(float x, int distance)
    {
    }

    public void ConsumeShield(float x, int distance)
    {
    }
  }

  public class FeedbackPacket
  {
    // Every packet sent, kept here since there is no server to take it.
    public static readonly List<FeedbackPacket> Sent = new List<FeedbackPacket>();

    public string sender;
    public string message;

    public void Send()
    {
      Sent.Add(this);
    }
  }
}
