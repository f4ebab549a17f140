using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// A run (and its InGameFinalOrbs) in the InGame scene, as the player plays it from the start.

// The run launched from the menus as run.txt does it (the area, the launch, the taps through the intro), Random seeded
// at the start so that the run repeats.
static class RunLaunch
{
  // With seed 2 and no steering the first gate ends the run at about 100 m, with no orbs and no cubes to resurrect with:
  // the game over popup comes at once. Returns false if it doesn't open.
  public static bool ToGameOver(System.Action prepare = null)
  {
    Boot.Run(2, prepare);
    // False if the game over popup is not open within 40 s.
    return EngineHost.RunUntil(() => Game.PopUpManager.GameOver.IsOpen, 40f);
  }
}

public class TutorialRunTests
{
  // What the player does at each hint: steer to the orbs, tap the car, steer from the train, swipe across the gate.
  static readonly Dictionary<ETutorialStep, System.Action> s_Acts = new Dictionary<ETutorialStep, System.Action>
  {
    [ETutorialStep.OrbLeftHint] = () => Host.Swipe("left"),
    [ETutorialStep.OrbRightHint] = () => Host.Swipe("right"),
    [ETutorialStep.CarHint] = () =>
    {
      // The car is tapped at its screen point, worked out from the game camera.
      Vector3 car = Game.SceneCameraGame.WorldToScreenPoint(Game.EnemyManager.ActiveCars[0].MyTransform.position);
      Host.Tap(car.x, car.y);
    },
    [ETutorialStep.TrainHint] = () => Host.Swipe("right"),
    [ETutorialStep.GateHint] = () => Host.Swipe("down"),
  };

  [Fact]
  public void TheFirstStartsTutorialIsSteeredAndShotToItsEndAndTheRunGoesOn()
  {
    Boot.Fresh();
    Random.InitState(1);
    var steps = new List<ETutorialStep>();
    EngineHost.RunUntil(() => Game.Instance != null && Game.Tutorial.Active, 30f);
    // Each pass records two entries, so the 40 cap bounds the loop at 20 acts if a hint keeps
    // coming back.
    while (SaveManager.IsTutorial() && steps.Count < 40
      && EngineHost.RunUntil(() => !SaveManager.IsTutorial() || s_Acts.ContainsKey(Game.Tutorial.TutorialStep), 30f))
    {
      // RunUntil also returns once the tutorial has ended, and then there is no hint to act on.
      if (!SaveManager.IsTutorial()) break;
      steps.Add(Game.Tutorial.TutorialStep);
      s_Acts[Game.Tutorial.TutorialStep]();
      // Read right after the act, so the expected list requires each act to move the step on at
      // once.
      steps.Add(Game.Tutorial.TutorialStep);
    }

    // Each hint answered once, each by the step it leads to (steering and the car's tap worked the first time), and the
    // tutorial ended by itself.
    Assert.Equal(new[] { ETutorialStep.OrbLeftHint, ETutorialStep.OrbLeftCollect, ETutorialStep.OrbRightHint, ETutorialStep.OrbRightCollect,
      ETutorialStep.CarHint, ETutorialStep.CarShoot, ETutorialStep.TrainHint, ETutorialStep.TrainDodge, ETutorialStep.GateHint,
      ETutorialStep.GateExplosion }, steps);
    Assert.False(SaveManager.IsTutorial());
    Assert.False(Game.Tutorial.Active);
    Assert.Equal(0, PlayerPrefs.GetInt("tutorial"));
    // A normal run follows: its stage title, then distance.
    int distance = Game.Level.TraveledDistance;
    // Distance must grow after the tutorial, in LevelProgress.
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.LevelProgress && Game.Level.TraveledDistance > distance, 15f));
  }

  [Fact]
  public void AMissedCarCrashesIntoTheShipAndTheTutorialShowsItAgain()
  {
    Boot.Fresh();
    Random.InitState(1);
    EngineHost.RunUntil(() => Game.Instance != null && Game.Tutorial.Active, 30f);
    foreach (ETutorialStep hint in new[] { ETutorialStep.OrbLeftHint, ETutorialStep.OrbRightHint })
    {
      Assert.True(EngineHost.RunUntil(() => Game.Tutorial.TutorialStep == hint, 30f));
      s_Acts[hint]();
    }
    // The car's hint let lapse: the car comes on down the middle lane into the ship, and the tutorial gives it again.
    Assert.True(EngineHost.RunUntil(() => Game.Tutorial.TutorialStep == ETutorialStep.CarHint, 30f));
    // The ship must be killed before the car hint counts as shown again.
    Assert.True(EngineHost.RunUntil(() => Game.PlayerManager.PlayerKilled, 30f));
    Assert.True(EngineHost.RunUntil(() => Game.Tutorial.TutorialStep == ETutorialStep.CarHint, 30f));
    Assert.True(SaveManager.IsTutorial());
  }
}

public class LaunchedRunTests
{
  [Fact]
  public void ARunFromTheMenusShowsItsStageTitleAndChangesStageByDistance()
  {
    Boot.Invincible(() => Boot.Run(2)); // the ship unsteered lives to stage 2
    Assert.True(Game.Level.IntroPhase || Game.Level.LevelState == ELevelState.LevelStartPause);
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.LevelStartTitle, 10f));
    Assert.Contains(Host.Shown(), t => t.EndsWith(": Stage 1"));

    // Enemies and gates come as area 1's pockets say; orbs collected. Stage 2 starts after its 600 m.
    var seen = new HashSet<EHazardZonePhase>();
    Assert.True(EngineHost.RunUntil(() =>
    {
      foreach (EHazardZonePhase type in System.Enum.GetValues(typeof(EHazardZonePhase)))
        if (Game.EnemyManager.ActiveCount(type) > 0) seen.Add(type);
      return Game.Level.CurrentLevel == 2;
    }, 60f));
    // Stage 2 starts at 600 m. Up to 20 m of travel is allowed before the change is seen.
    Assert.InRange(Game.Level.TraveledDistance, 600, 620);
    // The HUD counter shows the same distance as the level.
    Assert.Contains("CounterDigit: " + Game.Level.TraveledDistance, Host.Shown()); // the HUD's distance counter
    Assert.Contains(EHazardZonePhase.Car, seen);
    Assert.Contains(EHazardZonePhase.Pillar, seen);
    Assert.True(Game.PlayerManager.OrbsPerRun > 0);
  }
}

// Death, the resurrect offer let lapse, the final orbs, the game over popup and its ways out.
public class GameOverRunTests
{
  static int Counter(string stripe)
  {
    // Reads the counter's last value through three private fields: stripe, counter, value.
    return (int)Scenes.Get(Scenes.Get(Scenes.Get(Game.FinalOrbsCounter, stripe), "m_Counter"), "m_LastValue");
  }

  [Fact]
  public void TheFinalOrbsKeepTheRunsOrbsAndHandOnToTheGameOverAndExit()
  {
    // 100 orbs and 10 cubes saved (the resurrect offer affordable), a high score the run won't beat.
    // The ship invincible until its first orbs are in, however the run goes; then it flies on unsteered to its end.
    Boot.Invincible(() => Boot.Run(11, () => { SaveManager.AddOrbs(100); SaveManager.AddCubes(10); SaveManager.SaveCurrency(); PlayerPrefs.SetInt("player_score", 1000000); }));
    Assert.True(EngineHost.RunUntil(() => Game.PlayerManager.OrbsPerRun > 0, 120f));
    // Invincibility is switched off through the Tuner's field once orbs are in, so the unsteered
    // ship can die.
    Scenes.Set(Tuner.Instance, "cheatInvincible", false);
    Assert.True(EngineHost.RunUntil(() => Game.Level.LevelState == ELevelState.ResurrectScreen, 60f));
    int orbs = (int)Game.PlayerManager.OrbsPerRun;
    Assert.True(orbs > 0);

    // The offer lapses: the run's orbs and the total they go into show, then count up into the total.
    var stripe = (TextStripe)Scenes.Get(Game.FinalOrbsCounter, "stripeCollectedCounter");
    Assert.True(EngineHost.RunUntil(() => stripe.IsShowing(), 10f));
    Assert.Equal(orbs, Counter("stripeCollectedCounter"));
    // Before counting up, the total still shows the 100 saved orbs, and the save holds 100 too.
    Assert.Equal(100, Counter("stripeTotalCounter"));
    Assert.Equal(100, PlayerPrefs.GetInt("collected_orbs"));

    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.GameOver.IsOpen, 15f));
    Assert.Equal(100 + orbs, Counter("stripeTotalCounter"));
    Assert.Equal(100 + orbs, PlayerPrefs.GetInt("collected_orbs"));
    // The resurrect offer lapsed, so the 10 cubes are untouched.
    Assert.Equal(10, SaveManager.GetCubes());

    Host.Command("send GameOverPopUp OnExit");
    Assert.True(Boot.BackInMenus());
    Assert.Equal(EMenuType.Main, MenuHub.Instance.CurrentMenu);
    Assert.Equal(100 + orbs, SaveManager.GetOrbs());
  }

  [Fact]
  public void RetrySpendsALifeAndStartsANewRunWithoutTheIntro()
  {
    Assert.True(RunLaunch.ToGameOver());
    int lives = SaveManager.PlayerLives;
    Host.Command("send GameOverPopUp OnRetry");
    bool intro = false;
    Assert.True(EngineHost.RunUntil(() =>
    {
      // Intro is tracked on every poll, so a single frame of intro fails the test.
      intro |= Game.Level.IntroPhase;
      return Game.Level.LevelState == ELevelState.LevelProgress && Game.Level.TraveledDistance > 0;
    }, 20f));
    Assert.False(intro);
    Assert.Equal("InGame", EngineHost.LoadedScene);
    // Retry spends one life.
    Assert.Equal(lives - 1, SaveManager.PlayerLives);
  }

  [Fact]
  public void UpgradeGoesBackToTheMenusPerkScreen()
  {
    Assert.True(RunLaunch.ToGameOver());
    Host.Command("send GameOverPopUp OnUpgrade");
    Assert.True(Boot.BackInMenus());
    Assert.True(EngineHost.RunUntil(() => MenuHub.Instance.ShipEquipMode == EShipEquipMode.Perks, 5f));
  }
}

// A first death: the new record and level up popups before the game over, the high score and level saved.
public class NewRecordRunTests
{
  [Fact]
  public void AFirstDeathShowsTheNewRecordAndLevelUpAndSavesThem()
  {
    // One experience point short of level 2 (its 1000): any points level up.
    string save = Boot.Run(4, () => PlayerPrefs.SetInt("current_exp", 999));
    // The popup must have finished opening before its score and texts are read.
    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.NewRecord.IsOpen && !Game.PopUpManager.NewRecord.IsOpening, 60f));
    int score = (int)Scenes.Get(Game.PopUpManager.NewRecord, "m_NewScore");
    Assert.True(score > 0);
    Assert.Contains("textNewRecord: " + score + " points", Host.Shown());
    Assert.False(Game.PopUpManager.GameOver.IsOpen);

    Host.Command("send NewRecordPopUp Continue");
    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.LevelUp.IsOpen && !Game.PopUpManager.LevelUp.IsOpening, 10f));
    Host.Command("send LevelupPopUp Continue");
    Assert.True(EngineHost.RunUntil(() => Game.PopUpManager.GameOver.IsOpen, 10f));

    // Saved: the program started again on the save reads them back.
    Boot.Again(save);
    Assert.Equal(score, PlayerPrefs.GetInt("player_score"));
    Assert.Equal(2, PlayerPrefs.GetInt("player_level"));
  }
}

// Pickups: a booster pickup shot in a run goes to the ship's boosters.
public class PickupRunTests
{
  [Fact]
  public void APickupShotInARunGivesItsBoosterToTheShip()
  {
    Boot.Invincible(() => Boot.Run(2));
    // Shoot at each pickup on screen (a tap at its screen point) until one has reached the ship.
    Assert.True(EngineHost.RunUntil(() =>
    {
      // Copied first, since a tap can remove a pickup while the list is being walked.
      foreach (Pickup pickup in Game.PickupManager.ActivePickups.ToList())
      {
        Vector3 at = Game.SceneCameraGame.WorldToScreenPoint(pickup.MyTransform.position);
        // Only points in front of the camera (z > 0) and inside the screen are tapped.
        if (at.z > 0f && at.x > 0f && at.x < Screen.width && at.y > 0f && at.y < Screen.height) Host.Tap(at.x, at.y);
      }
      // Succeeds once the ship holds any booster.
      return SaveManager.PlayerShip.Consumables.Count > 0;
    }, 150f));
  }
}
