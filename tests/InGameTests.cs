using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Pause, warp, resurrect, booster, mission, feedback, promo and timed launches, and the HUD effects (SpriteScale,
// HudOverCharge): each job played from the start as a person plays it, through the host's scripts where one exists.

// A run launched from the menus as run.txt launches it (the area, the launch, the taps through the intro), on a menus save
// with what prepare adds, Random seeded so the run repeats.
static class Runs
{
  // Frames until the popup is open (moving in or visible).
  public static bool Open(PopUp popup, float maxSeconds = 10f)
  {
    return EngineHost.RunUntil(() => popup.IsOpen, maxSeconds);
  }

  public static string State(MissionManager missions)
  {
    return Scenes.Get(missions, "m_CurrentState").ToString();
  }
}

// A host script played a part at a time: the test runs its lines up to a line, checks, and goes on.
class ScriptPlayer
{
  readonly string[] m_Lines;
  int m_Next;

  public ScriptPlayer(string name) { m_Lines = Boot.Script(name); }

  // Runs the lines before the next one that reads so (that line not run).
  public void To(string line)
  {
    int at = Array.IndexOf(m_Lines, line, m_Next);
    Assert.True(at >= 0, "no line " + line);
    Host.Run(m_Lines.Skip(m_Next).Take(at - m_Next));
    m_Next = at;
  }

  // Runs that line (the next one), or, for a fixed wait the test replaces by a condition, passes it.
  public void Run(string line) { To(line); Host.Command(line); m_Next++; }
  public void Pass(string line) { To(line); m_Next++; }
  public void ToEnd() { Host.Run(m_Lines.Skip(m_Next)); m_Next = m_Lines.Length; }
}

public class PauseTests
{
  [Fact]
  public void ResumingWaitsForTheCountdownAndQuittingSavesTheRunsOrbs()
  {
    var script = new ScriptPlayer("pause");
    Boot.Invincible(() => Boot.Menus()); // the run lasts until its first orbs are in, however it goes
    UnityEngine.Random.InitState(1);
    script.Pass("wait 6"); // the launch; then, for the fixed wait, until the first orbs are in
    Assert.True(EngineHost.RunUntil(() => Game.PlayerManager.OrbsPerRun > 0, 120f));

    script.To("show");
    Assert.True(Game.Paused);
    Assert.Contains("textTitle: Paused", Host.Shown());

    script.Run("send Game OnPauseDisabled");
    Assert.True(Game.Paused);
    Assert.Equal(UnPauseMechanic.EState.FadingIn, Game.UnPauseMechanic.State);
    int frames = -1;
    Assert.True(EngineHost.RunUntil(() => { frames++; return !Game.Paused; }, 5f));
    // Four steps, each scaling in over half its share of the music's fade time.
    Assert.True(frames * EngineHost.FrameTime >= SoundManager.GetFadeTime(EMusicFadeTime.Normal) * 0.5f, "countdown frames " + frames);
    Assert.Equal(UnPauseMechanic.EState.Invalid, Game.UnPauseMechanic.State);

    script.Pass("wait 4");
    script.To("show");
    Assert.Contains("textMessage: Quit this run?", Host.Shown());
    int orbs = (int)Game.PlayerManager.OrbsPerRun;
    script.ToEnd();
    Assert.True(Host.MenusUp());
    Assert.Equal(orbs, SaveManager.GetOrbs());
    Assert.Equal(orbs, PlayerPrefs.GetInt("collected_orbs"));
  }
}

public class BackKeyTests
{
  [Fact]
  public void TheBackKeyInARunAsksToQuitAndItsNoGoesBackToThePause()
  {
    Boot.Run(2);
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.LevelProgress, 20f));
    Host.Command("key Escape");
    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.Visible(EPopupType.ExitConfirmation), 3f));
    Assert.True(Game.Paused);
    Assert.Contains("textMessage: Quit this run?", Host.Shown());

    Host.Command("key Escape");
    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.Visible(EPopupType.Pause), 3f));
    Assert.False(Game.PopUpManager.Visible(EPopupType.ExitConfirmation));
  }
}

public class WarpTests
{
  [Fact]
  public void TheWarpTakenAtTheStartPaysItsPriceAndStartsAtItsStage()
  {
    Boot.Run(2, () => { SaveManager.AddOrbs(1000); SaveManager.SaveCurrency(); SaveManager.BestStage = 5; SaveManager.SaveBestStage(); });
    Assert.True(Runs.Open(Game.PopUpManager.LevelWarp));
    Assert.Equal(ELevelState.LevelWarpScreen, Game.Level.LevelState);
    List<string> shown = Host.Shown();
    Assert.Contains("TextLevel: Stage 3", shown);
    Assert.Contains("TextPrice: 300", shown);
    Assert.Contains("TextLevel: Stage 5", shown);

    Host.Command("send LevelWarpPopUp Warp ButtonWarp1");
    Assert.Equal(1000 - 300, SaveManager.GetOrbs());
    Assert.Equal(ELevelState.Warping, Game.Level.LevelState);
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.LevelProgress, 30f));
    Assert.Equal(3, Game.Level.CurrentLevel);
    Assert.InRange(Game.Level.TraveledDistance, 1200, 1210);
  }
}

public class InterceptorTests
{
  [Fact]
  public void FromStageEightTheInterceptorsComeAndFlyWithoutErrors()
  {
    Host.TunerSettings["cheatWarp"] = "true";
    Boot.Invincible(() => Boot.Run(2));
    Assert.True(Runs.Open(Game.PopUpManager.LevelWarp));
    Host.Command("send LevelWarpPopUp Warp ButtonWarp3");
    Assert.True(EngineHost.RunUntil(() => Game.EnemyManager.ActiveInterceptors.Count > 0, 120f));
    EngineHost.RunSeconds(5f);
    Assert.Empty(EngineHost.Errors);
  }
}

public class ResurrectTests
{
  [Fact]
  public void TakingTheResurrectOfferPaysItsCubesAndTheRunGoesOn()
  {
    Boot.Run(2, () => { SaveManager.AddCubes(10); SaveManager.SaveCurrency(); });
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.ResurrectScreen, 60f)); // no steering: a crash
    Assert.True(Runs.Open(Game.PopUpManager.Resurrect));
    Assert.Contains("TextPrice: 5", Host.Shown());

    Host.Command("send ResurrectPopUp Resurrect ButtonResurrect1");
    Assert.Equal(5, SaveManager.GetCubes());
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.LevelProgress, 10f));
    Assert.False(Game.PlayerManager.PlayerKilled);
    int distance = Game.Level.TraveledDistance;
    EngineHost.RunSeconds(1f);
    Assert.True(Game.Level.TraveledDistance > distance);
  }
}

public class BoosterTests
{
  [Fact]
  public void ABombUsedFromItsSlotIsSpentAndClearsTheEnemies()
  {
    Boot.Invincible(() => Boot.Run(4, () => { SaveManager.AddShipConsumable(EConsumableType.Bomb); SaveManager.SaveShipData(); }));
    Assert.True(EngineHost.RunUntil(() => Game.EnemyManager.ActiveCars.Count > 0, 30f));

    List<Car> cars = Game.EnemyManager.ActiveCars.ToList();
    Host.Command("send PlayerManager OnConsumableBomb");
    Assert.Equal(0, SaveManager.GetNumOfShipConsumables(EConsumableType.Bomb));
    Assert.True(EngineHost.RunUntil(() => Game.BombManager.Active && Time.timeScale < 0.5f, 3f)); // the slow motion
    // Far ahead still: blown up, not passed.
    Assert.True(EngineHost.RunUntil(() => !cars.Any(Game.EnemyManager.ActiveCars.Contains), 2f));
    Assert.True(EngineHost.RunUntil(() => !Game.BombManager.Active, 3f));
  }
}

public class MissionRunTests
{
  [Fact]
  public void AMissionIsGivenAndCompletedInARun()
  {
    Boot.Invincible(() => Boot.Run(2));
    var missions = Game.MissionManager;
    Assert.True(EngineHost.RunUntil(() => Runs.State(missions) == "OnGoing", 30f));
    var mission = (Mission)Scenes.Get(missions, "m_ActiveMission");
    Assert.True(mission.reward > 0);
    float orbs = 0f;
    Assert.True(EngineHost.RunUntil(() => { bool done = Runs.State(missions) == "Completed"; if (!done) orbs = Game.PlayerManager.OrbsPerRun; return done; }, 60f));
    Assert.True(Game.PlayerManager.OrbsPerRun >= orbs + mission.reward); // the reward, on the frame it completed
    EngineHost.Frame();
    Assert.Contains(Host.Shown(), t => t.EndsWith(": Mission completed!"));
  }

  [Fact]
  public void DyingDuringTheLastMissionOfItsDifficultyHidesItsStripesWithoutErrors()
  {
    // One mission a difficulty: the ongoing one is the last, its detail stripes already gone.
    Host.TunerSettings["missionsPerSession"] = "3";
    Boot.Invincible(() => Boot.Run(2));
    Assert.True(EngineHost.RunUntil(() => Runs.State(Game.MissionManager) == "OnGoing", 30f));
    Scenes.Set(Tuner.Instance, "cheatInvincible", false);
    Assert.True(EngineHost.RunUntil(() => Game.PlayerManager.PlayerKilled, 60f));
    EngineHost.RunSeconds(1f);
    Assert.Empty(EngineHost.Errors);
  }

  [Fact]
  public void WhenNoQueuedMissionCanBeGivenNoneIsGivenAndTheRunGoesOn()
  {
    // One mission a difficulty: seed 1 makes stage 5's a Use Bomb mission, and the ship has no bomb.
    Host.TunerSettings["missionsPerSession"] = "3";
    Host.TunerSettings["cheatWarp"] = "true";
    Boot.Invincible(() => Boot.Run(1));
    Assert.True(Runs.Open(Game.PopUpManager.LevelWarp));
    Host.Command("send LevelWarpPopUp Warp ButtonWarp2");
    Assert.True(EngineHost.RunUntil(() => Runs.State(Game.MissionManager) == "Incoming", 60f));
    Assert.True(EngineHost.RunUntil(() => Runs.State(Game.MissionManager) != "Incoming", 10f));
    EngineHost.RunSeconds(1f);
    Assert.Empty(EngineHost.Errors);
    Assert.Equal("Waiting", Runs.State(Game.MissionManager));
  }
}

public class FeedbackTests
{
  [Fact]
  public void TheFeedbackFromTheGameOverIsSentToTheServer()
  {
    OctopusClient.FeedbackPacket.Sent.Clear();
    Boot.Run(2);
    PopupManager popups = Game.PopUpManager;
    // No steering: a gate ends the run at once, with no record nor level up, and the game over popup opens.
    Assert.True(Runs.Open(popups.GameOver, 40f));

    // The feedback script from the game over on: the form opened, filled in as typed, sent.
    Host.Run(Boot.Script("feedback").SkipWhile(l => l != "send Game OnFeedback"));
    OctopusClient.FeedbackPacket sent = Assert.Single(OctopusClient.FeedbackPacket.Sent);
    Assert.Equal("pilot@example.com", sent.sender);
    Assert.Equal("Great game, more ships please", sent.message);
    Assert.True(Runs.Open(popups.GameOver));
  }
}

// The other builds: the promo build's launcher and the timed launch into a run.
public class PromoTests
{
  [Fact]
  public void ThePromoBuildGoesFromItsMenusToThePromoRun()
  {
    Host.Launch = "promo";
    try
    {
      Boot.Menus();
      Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "PromoInGame" && Game.Instance != null
        && Game.Level.LevelState == ELevelState.LevelProgress, 60f));
      Assert.True(Tuner.PromoMode);
      EngineHost.RunSeconds(10f);
      Assert.Empty(EngineHost.Errors);
    }
    finally
    {
      Host.Launch = "";
    }
  }

  [Fact]
  public void TheTimedLaunchStartsARunAfterItsWait()
  {
    Host.Launch = "timed";
    try
    {
      Boot.Fresh();
      Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "InGame" && Game.Instance != null
        && Game.Level.LevelState == ELevelState.IntroChasing, 30f));
    }
    finally
    {
      Host.Launch = "";
    }
  }
}

// The HUD effects' rules, through the game's own callers in a run.
public class HudEffectTests
{
  [Fact]
  public void AStripeScalesInToItsSizeOverItsScaleTime()
  {
    Boot.Run(2);
    // The stage title: its stripe scales in from nothing when Level shows it.
    TextStripe title = null;
    Assert.True(EngineHost.RunUntil(() => (title = UnityEngine.Object.FindObjectsOfType<TextStripe>()
      .FirstOrDefault(s => s.name == "StripeLevelTitle_01" && s.IsShowing())) != null, 15f));
    var scaler = (SpriteScale)Scenes.Get(title, "m_StripeScaler");
    Assert.True(scaler.Active);
    var scales = new List<float>();
    while (scaler.Active && scales.Count < 100)
    {
      scales.Add(scaler.transform.localScale.x);
      EngineHost.Frame();
    }
    float full = scaler.transform.localScale.x;
    Assert.True(full > 0f);
    Assert.True(scales[0] < full * 0.5f, "first " + scales[0]);
    for (int i = 1; i < scales.Count; i++) Assert.True(scales[i] > scales[i - 1]);
    Assert.InRange(scales.Count * EngineHost.FrameTime, scaler.scaleTime - EngineHost.FrameTime, scaler.scaleTime + EngineHost.FrameTime);
  }

  [Fact]
  public void TheOverchargeFillsAsEnemiesAreShotAndDrainsAway()
  {
    Host.TunerSettings["enableOverChargeMode"] = "true";
    Boot.Invincible(() => Boot.Run(2));
    // Shooting each car in sight (a tap on it) until the meter is full.
    for (float t = 0f; t < 90f && !Game.PlayerManager.OverCharge; t += 0.1f)
    {
      EngineHost.RunSeconds(0.1f);
      foreach (Car car in Game.EnemyManager.ActiveCars.ToList())
      {
        Vector3 p = Game.SceneCameraGame.WorldToScreenPoint(car.transform.position);
        if (p.z > 0f && p.x > 0f && p.x < Screen.width && p.y > 100f && p.y < Screen.height - 100f) Host.Tap(p.x, p.y);
      }
    }
    Assert.True(Game.PlayerManager.OverCharge);
    Assert.True(EngineHost.RunUntil(() => !Game.PlayerManager.OverCharge, 11f));
    Assert.False(Game.PlayerManager.PlayerKilled);
  }
}

