/*
 * Checks rules in the game's own data types (missions, warp and resurrect prices, area locks, menu
 * flow) by reading the shipped files from a fresh save each time. Where the rule sits behind
 * private code, it is reached through reflection: a private nested enum is parsed by name, and a
 * private method is called through Scenes.Call.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The rules the game's own data types carry, read by their own readers.
public class MissionTests
{
  [Fact]
  public void AMissionIsDrawnWithinItsCountAndRewardRanges()
  {
    Boot.Fresh();
    UnityEngine.Random.InitState(3);
    MissionData.Instance.Reset();
    var go = new GameObject("MissionManager");
    go.SetActive(false);
    MissionManager manager = go.AddComponent<MissionManager>();
    // EDifficulty is private and nested, so "Hard" is parsed through reflection and passed to the
    // private CreateMission as a plain object.
    object hard = Enum.Parse(typeof(MissionManager).GetNestedType("EDifficulty", BindingFlags.NonPublic), "Hard");
    // 200 seeded draws: each mission's count and reward must lie within its row's min and max,
    // ends included.
    for (int i = 0; i < 200; i++)
    {
      MissionStruct row = MissionData.Instance.GetRandomMission();
      var mission = (Mission)Scenes.Call(manager, "CreateMission", hard, row);
      Assert.InRange(mission.count, row.countMin, row.countMax);
      Assert.InRange(mission.reward, row.rewardMin, row.rewardMax);
    }
  }

  [Fact]
  public void TrainKillsAreOfferedOnlyToAWeaponThatHitsTrains()
  {
    Boot.Fresh();
    UnityEngine.Random.InitState(3);
    // True if any of 300 draws is a kill mission aimed at trains.
    Func<bool> trainKill = () => Enumerable.Range(0, 300).Select(i => MissionData.Instance.GetRandomMission())
      .Any(m => m.type == EMissionType.Kill && m.target == EMissionTarget.Train);
    MissionData.Instance.Reset();
    Assert.False(trainKill()); // Rusty's plasma, level 0
    for (int i = 0; i < 3; i++) SaveManager.IncreaseWeaponLevel(EShipHull.Rusty);
    // Reset again after the weapon levels change, so that the draws that follow start from the new
    // levels.
    MissionData.Instance.Reset();
    Assert.True(trainKill()); // plasma level 3 hits trains
  }
}

public class PriceDataTests
{
  [Fact]
  public void WarpsReadTheirLevelPriceAndPriceType()
  {
    Boot.Fresh();
    // The last of the three warp rows.
    WarpStruct last = WarpData.Data[WarpData.Data.Count - 1];
    Assert.Equal(3, WarpData.Data.Count);
    Assert.Equal(8, last.level);
    Assert.Equal(3, last.priceValue);
    Assert.Equal(EPriceType.Cubes, last.priceType);
    Assert.Equal(EPriceType.Orbs, WarpData.Data[0].priceType);
  }

  [Fact]
  public void AResurrectPriceEndingInPercentIsAShare()
  {
    Boot.Fresh();
    ResurrectStruct share = ResurrectData.Data[0], cubes = ResurrectData.Data[1];
    Assert.True(share.percentage);
    Assert.Equal(50, share.priceValue);
    Assert.Equal(EPriceType.Orbs, share.priceType);
    Assert.False(cubes.percentage);
    Assert.Equal(5, cubes.priceValue);
    Assert.Equal(EPriceType.Cubes, cubes.priceType);
  }
}

public class AreaTests
{
  [Fact]
  public void AreasAboveThePlayersLevelAreLocked()
  {
    string save = Boot.Fresh();
    while (SaveManager.PlayerLevel < 5) SaveManager.CheckNextLevel(SaveManager.MaxExp - SaveManager.CurrentExp);
    SaveManager.SavePlayerStats();
    SaveManager.DisableTutorial();

    // Started again so that the menus build their area panels from the saved level.
    Boot.Again(save);
    Assert.True(Host.RunToMenus());
    var locked = UnityEngine.Object.FindObjectsOfType<AreaLockedPanel>().Select(p => p.GetComponentInChildren<tk2dTextMesh>().text);
    // Ordinal sorting compares character by character, so "11" and "15" come before "8".
    Assert.Equal(new[] { "Unlocks at level 11", "Unlocks at level 15", "Unlocks at level 8" }, locked.OrderBy(t => t, StringComparer.Ordinal));
    Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<AreaOpenPanel>().Length); // levels 1, 3 and 5
  }
}

public class MenuFlowTests
{
  [Fact]
  public void OfflineTheOptionsLeadNowhereUp()
  {
    Boot.Fresh();
    MenuFlowData.Instance.Init(); // as LoadingScreen does before the menus
    Assert.True(MenuFlowData.PrivateMode);
    // Offline, Options sits above Main; nothing is above Options, and nothing is below
    // ScoreBoardMain.
    Assert.Equal(EMenuType.Options, MenuFlowData.GetTarget(EMenuType.Main, EMenuDirection.Up));
    Assert.Equal(EMenuType.Main, MenuFlowData.GetTarget(EMenuType.Options, EMenuDirection.Down));
    Assert.Equal(EMenuType.Invalid, MenuFlowData.GetTarget(EMenuType.Options, EMenuDirection.Up));
    Assert.Equal(EMenuType.Invalid, MenuFlowData.GetTarget(EMenuType.ScoreBoardMain, EMenuDirection.Down));
  }
}
