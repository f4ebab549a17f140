/*
 * Every test here starts from Boot.Fresh, so each data class has read its file during the boot
 * frames before the test asks it anything. Some tests then seed Random so that draws come out the
 * same each run, and some reach private fields through Scenes.Set and Scenes.Get to put a class
 * into a chosen state. Values are checked against the rows of the shipped files, so changing a
 * data file can break these tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Each data file read by its own class, and the parsing rules the jobs rest on.
public class DataFileTests
{
  [Fact]
  public void EveryDataFileIsReadByItsClassWithoutError()
  {
    // Boot.Fresh runs frames until SaveManager.Initialized, so any error from reading a file is
    // already in EngineHost.Errors here.
    Boot.Fresh();
    Assert.Empty(EngineHost.Errors);
    Assert.NotEqual("TID_BACK", TextData.GetText("TID_BACK"));
    Assert.False(string.IsNullOrEmpty(VersionData.Version));
    Assert.Equal(6, AreaData.AreaCount);
    Assert.Equal(10, ShipHullData.DefaultShips.Select(s => s.HullType).Distinct().Count());
    Assert.NotNull(ShipUpgradeData.GetUpgradeItem(EShipSlot.Shield, 4));
    Assert.Equal(6, ConsumableData.Consumables.Count);
    Assert.NotEmpty(CrateData.CrateTypes);
    Assert.True(DifficultyData.LevelSpeedDefault > 0f);
    Assert.True(ColorData.Instance.GamePocketCount > 0);
    Assert.NotEqual(TextColorData.GetColor(TextColor.White), TextColorData.GetColor(TextColor.Golden));
    Assert.NotEmpty(WarpData.Data);
    Assert.NotEmpty(ResurrectData.Data);
    Assert.NotEmpty(PremiumData.OrbPremiums);
    Assert.NotEmpty(PremiumData.ExtraLifePremiums);
    Assert.NotEmpty(PremiumData.FullLifePremiums);
    Assert.True(CheatData.WarpDistance > 0);
    Assert.True(EnemyData.GetHealth(EObstacleType.Train, 6) > 0f);
    Assert.True(OrbFormationData.Instance.GetNextSingleColorFormation().IsLinesAvailable());
    Assert.DoesNotContain("TID_", HintData.Instance.GetNextHint());
    // These calls assert nothing themselves: they pass if they neither throw nor log an error,
    // which the last line checks.
    MissionData.Instance.Reset();
    MissionData.Instance.GetRandomMission();
    MenuFlowData.Instance.Init();
    // With the tutorial marked done, frames run to the menus, where a SoundManager can be found
    // and asked for a clip.
    SaveManager.DisableTutorial();
    Assert.True(Host.RunToMenus());
    Assert.NotNull(UnityEngine.Object.FindObjectOfType<SoundManager>().GetAudioClip("sfx_click"));
    Assert.Empty(EngineHost.Errors);
  }

  [Fact]
  public void AShipReadsItsPriceSlotsAndMaxima()
  {
    Boot.Fresh();
    ShipHull regent = ShipHullData.GetDefaultHull(EShipHull.Regent);
    Assert.Equal(150, regent.Price);
    Assert.Equal(EPriceType.Cubes, regent.PriceType);
    Assert.Equal(3, regent.ConsumableSlots);
    Assert.Equal(4, regent.GetSlotLevelMax(EShipSlot.Shield));
    Assert.Equal(0, regent.GetSlotLevelMax(EShipSlot.Magnet));
    Assert.Equal(3, regent.GetConsumableMax(EConsumableType.Multiplier));
    Assert.Equal(new[] { EConsumableType.Bomb, EConsumableType.Multiplier, EConsumableType.Shield }, regent.SupportedConsumables.OrderBy(c => c));
    Assert.Equal(1, ShipHullData.GetDefaultHull(EShipHull.Rusty).GetSlotLevelMax(EShipSlot.Boost)); // "Speed" in the file
  }

  [Fact]
  public void APocketIsChosenFromTheDistanceBandTheShipIsIn()
  {
    Boot.Fresh();
    UnityEngine.Random.InitState(7);
    // The Game is kept inactive and given a LevelPhase through its private m_Level, so that the
    // test can set the distance by hand.
    var go = new GameObject("Game");
    go.SetActive(false);
    Game.Instance = go.AddComponent<Game>();
    LevelPhase level = go.AddComponent<LevelPhase>();
    Scenes.Set(Game.Instance, "m_Level", level);
    PocketData pockets = PocketData.Instance;
    pockets.ResetAreaPockets();
    // For each distance (0, then 2000, then 5000), the next pocket chosen must have DistanceMin <=
    // distance <= DistanceMax.
    foreach (int distance in new[] { 0, 2000, 5000 })
    {
      Scenes.Set(level, "m_DistanceRounded", distance);
      pockets.MoveToNextPocket();
      pockets.GetNextEncounter();
      var pocket = (Pocket)Scenes.Get(pockets, "m_CurrentPocket");
      Assert.InRange(distance, pocket.DistanceMin, pocket.DistanceMax);
    }
  }

  [Fact]
  public void ATextIsGivenInTheChosenLanguageWithItsParameters()
  {
    Boot.Fresh();
    TextData.SelectedFont = EFontData.EN;
    // SetParameter fills the text's one parameter: "8" gives "Unlocks at level 8"; the line break
    // in the about text comes out as Environment.NewLine.
    Assert.Equal("Unlocks at level 8", TextUtils.SetParameter(TextData.GetText("TID_AREA_LOCKED"), "8"));
    Assert.Equal("Next life: 4m 05s", TextUtils.SetParameters(TextData.GetText("TID_LIFE_TIME"), new[] { "4", "05" }));
    Assert.Equal("Version 1.0" + Environment.NewLine + "Thank you for playing!", TextUtils.SetParameter(TextData.GetText("TID_ABOUT_TELECOM"), "1.0"));
    // The same ids are asked again with CHS selected, to show that the selected font decides which
    // language's text is given.
    TextData.SelectedFont = EFontData.CHS;
    Assert.Equal("8级解锁", TextUtils.SetParameter(TextData.GetText("TID_AREA_LOCKED"), "8"));
    Assert.Equal("下一条生命：4分05秒", TextUtils.SetParameters(TextData.GetText("TID_LIFE_TIME"), new[] { "4", "05" }));
  }

  [Fact]
  public void EnemyRowsGiveEachKindAndLevelItsValues()
  {
    Boot.Fresh();
    Assert.Equal(5f, EnemyData.GetHealth(EObstacleType.Chaser, 3));
    Assert.Equal(2400, EnemyData.GetScoreDestroy(EObstacleType.Train, 6));
    Assert.Equal(2f, EnemyData.GetOrbsPassBy(EObstacleType.RoadBlock, 1));
    Assert.Equal(0.15f, EnemyData.GetOverdrive(EObstacleType.Copter, 1));
  }

  [Fact]
  public void EveryEnemyAPocketBringsHasARow()
  {
    Boot.Fresh();
    // Each enemy phase a pocket can count, paired with the obstacle kind whose row gives it
    // health.
    var kinds = new[] { (EHazardZonePhase.Car, EObstacleType.Car), (EHazardZonePhase.Copter, EObstacleType.Copter),
      (EHazardZonePhase.Chaser, EObstacleType.Chaser), (EHazardZonePhase.Interceptor, EObstacleType.Interceptor) };
    // In every area and at levels 1 to 6, an enemy that a pocket can bring (a count above 0) must
    // have health above 0 at that level; trains are counted with both values of the first
    // argument.
    for (int area = 0; area < AreaData.AreaCount; area++)
      for (int level = 1; level <= 6; level++)
      {
        foreach (var (phase, obstacle) in kinds)
          if (PocketData.Instance.GetMaxEnemyCount(phase, level, area) > 0) Assert.True(EnemyData.GetHealth(obstacle, level) > 0f, obstacle + " " + level);
        if (PocketData.Instance.GetMaxTrainEngineCount(false, level, area) + PocketData.Instance.GetMaxTrainEngineCount(true, level, area) > 0)
          Assert.True(EnemyData.GetHealth(EObstacleType.Train, level) > 0f, "Train " + level);
      }
  }

  [Fact]
  public void CratesAreEmptyOrFilledByTheirProbabilities()
  {
    Boot.Fresh();
    UnityEngine.Random.InitState(5);
    const int n = 20000;
    int empty = 0, cubes = 0, fifty = 0;
    // IsEmpty and GetCrate are drawn separately on each pass, so cubes and fifty are counted over
    // all n crates, not only the ones that aren't empty.
    for (int i = 0; i < n; i++)
    {
      if (CrateData.IsEmpty()) empty++;
      CrateContent crate = CrateData.GetCrate();
      if (crate.type == ECrateType.Cube) cubes++;
      else if (crate.value == 50) fifty++;
    }
    // Each range allows 0.03 either side of its centre: 0.5, 0.1 and 0.4.
    Assert.InRange(empty / (double)n, 0.47, 0.53);  // Empty 0.5 of Empty + Container
    Assert.InRange(cubes / (double)n, 0.08, 0.12);  // 0.05 of the Container's 0.5
    Assert.InRange(fifty / (double)n, 0.37, 0.43);  // 0.2 of 0.5
  }

  [Fact]
  public void BoostersHaveTheirPricesAndSpawnTimes()
  {
    Boot.Fresh();
    Assert.Equal(200, ConsumableData.GetConsumablePriceValue(EConsumableType.Drone));
    Assert.Equal(100, ConsumableData.GetConsumablePriceValue(EConsumableType.Boost));
    Assert.Equal(EPriceType.Orbs, ConsumableData.GetConsumablePriceType(EConsumableType.Shield));
    // Every spawn time drawn must lie between 15 and 30 seconds, ends included; 100 draws are
    // tried.
    for (int i = 0; i < 100; i++) Assert.InRange(ConsumableData.GetRandomSpawnTime(), 15f, 30f);
  }
}
