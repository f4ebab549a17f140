/*
 * Menu jobs run from the host's scripts, checked against what the screen showed at each `show`. A
 * test prepares the save through the callback given to Boot.Menus, then Shot.Play sends each
 * script line to Host.Command and takes a Shot at every `show`. The assertions pick shots by
 * index, so the number and order of `show` lines in each script must match the indexes the test
 * reads. A few tests pass their own line arrays instead of a script. The area test also swaps
 * EngineHost.SceneBuilder to record scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The menu jobs, each run by its own script of the host (host/scripts) on a save prepared as the script says.

// What the screen showed at a script's `show`: the texts on it, the popups open, the menu the hub is on and the menus
// moved in (as the menus themselves judge it), the ship in the hangar and the ship selected.
class Shot
{
  /// <summary>
  /// Field initializers run in the constructor, so every field is read at the moment `new Shot()`
  /// runs, which is the frame of the `show` line.
  /// </summary>
  public readonly List<string> Texts = Host.Shown();
  /// <summary>
  /// Every popup type except Invalid that the hub's PopUpManager reports visible, kept in enum
  /// order; tests comparing against a whole array depend on that order.
  /// </summary>
  public readonly List<EPopupType> Popups = Enum.GetValues(typeof(EPopupType)).Cast<EPopupType>()
    .Where(t => t != EPopupType.Invalid && MenuHub.Instance.PopUpManager.Visible(t)).ToList();
  public readonly EMenuType Menu = MenuHub.Instance.CurrentMenu;
  /// <summary>
  /// Names of the menus whose own AlmostMovedIn returns true, in ordinal order so the joined string
  /// is the same from run to run; it is an empty string when none qualify.
  /// </summary>
  public readonly string MenusIn = string.Join(",", UnityEngine.Object.FindObjectsOfType<MenuBase>()
    .Where(m => (bool)Scenes.Call(m, "AlmostMovedIn")).Select(m => m.name).OrderBy(n => n, StringComparer.Ordinal));
  public readonly EShipHull Ship = MenuHub.Instance.GetCurrentHullType();
  public readonly EShipHull Selected = ShipHullData.SelectedShip;

  // Runs the lines as the host does, taking a Shot at each `show`; stops where the script or the game quits.
  public static List<Shot> Play(IEnumerable<string> lines)
  {
    // An empty sequence of lines gives an empty list.
    var shots = new List<Shot>();
    foreach (string line in lines)
    {
      // Only the `show` check trims the line; every other line goes to Host.Command unchanged.
      if (line.Trim() == "show") shots.Add(new Shot());
      else if (!Host.Command(line)) break;
    }
    // After an early stop, only the shots taken so far come back, so a test that reads a later
    // index fails on the index, not on its assertion.
    return shots;
  }
}

public class HangarTests
{
  [Fact]
  public void SwipingBrowsesTheShipsAndSelectsAnOwnedOne()
  {
    // Aries is already owned, so the browse script lands on it and selects it instead of offering
    // to buy it.
    Boot.Menus(() => { SaveManager.SetPurchased(EShipHull.Aries); SaveManager.SaveShipData(); });
    List<Shot> shots = Shot.Play(Boot.Script("browse"));
    Assert.Contains("TextShipName(Clone): Aries", shots[0].Texts);
    Assert.Equal(EShipHull.Aries, shots[0].Selected);
    Assert.DoesNotContain("textBuyShipTitle: Buy", shots[0].Texts); // an owned ship: play, not buy
    Assert.Contains("TextShipName(Clone): 2R-ST", shots[1].Texts);
    Assert.Equal(EShipHull.Rusty, shots[1].Selected);
  }

  [Fact]
  public void BuyingAShipTakesItsOrbsAndSelectsItWithTheChosenWeapon()
  {
    // 3000 orbs are enough for Aries, so the script goes through weapon selection and purchase
    // instead of the orb shop.
    Boot.Menus(() => { SaveManager.AddOrbs(3000); SaveManager.SaveCurrency(); });
    List<Shot> shots = Shot.Play(Boot.Script("buyship"));
    Assert.Contains(EPopupType.SelectWeapon, shots[0].Popups);
    Assert.Contains(EPopupType.BuyShip, shots[1].Popups);
    ShipHull aries = SaveManager.GetShip(EShipHull.Aries);
    Assert.True(aries.Purchased);
    Assert.Equal(EWeaponType.Laser, aries.WeaponType);
    Assert.Equal(EShipHull.Aries, SaveManager.PlayerShip.HullType);
    // The price is read from the saved ship and not fixed here, so the test follows any change to
    // it; the orb text in the third shot must show the same remainder.
    Assert.Equal(3000 - aries.Price, SaveManager.GetOrbs());
    Assert.Contains("textOrbs: " + (3000 - aries.Price), shots[2].Texts);
  }

  [Fact]
  public void WithoutEnoughOrbsBuyingAShipOpensTheOrbShop()
  {
    Boot.Menus();
    // On an unprepared save the same buyship script cannot pay, so its first `show` finds only the
    // orb shop.
    List<Shot> shots = Shot.Play(Boot.Script("buyship"));
    Assert.Equal(new[] { EPopupType.Shop }, shots[0].Popups);
    Assert.Contains("textTitleSmall: You need 2500 more orbs", shots[1].Texts);
    Assert.False(SaveManager.GetShip(EShipHull.Aries).Purchased);
    Assert.Equal(EShipHull.Rusty, SaveManager.PlayerShip.HullType);
  }

  [Fact]
  public void UpgradingAPerkTakesItsPriceAndRaisesItsLevel()
  {
    Boot.Menus(() => { SaveManager.AddOrbs(3000); SaveManager.SaveCurrency(); });
    // Four shots: equip mode, perk upgrade popup, buy confirmation, then nothing open after
    // paying.
    List<Shot> shots = Shot.Play(Boot.Script("perks"));
    Assert.Equal(EShipEquipMode.Perks, MenuHub.Instance.ShipEquipMode);
    Assert.Contains(EPopupType.PerkUpgrade, shots[1].Popups);
    Assert.Contains(EPopupType.BuyConfirmation, shots[2].Popups);
    Assert.Empty(shots[3].Popups);
    ShipHull rusty = SaveManager.GetShip(EShipHull.Rusty);
    Assert.Equal(1, rusty.GetWeaponLevel(rusty.WeaponType));
    // The weapon goes from level 0 to 1 and exactly 300 orbs leave, which is the price text
    // checked in the third shot.
    Assert.Equal(3000 - 300, SaveManager.GetOrbs()); // the price the popups showed
    Assert.Contains("textPrice: 300", shots[2].Texts);
  }

  [Fact]
  public void TheBiographyAndALockedPerksInfoShowTheirTexts()
  {
    Boot.Menus();
    List<Shot> shots = Shot.Play(Boot.Script("bio"));
    Assert.Contains("BiographyName(Clone): 2R-ST", shots[0].Texts);
    Assert.Contains("BiographyDescription(Clone): An old scrap hauler with a small booster.", shots[0].Texts);
    Assert.False(MenuHub.Instance.ShipBiography.Active);
    Assert.Equal(new[] { EPopupType.PerkInfo }, shots[1].Popups);
    Assert.Contains("textName:  Wings", shots[1].Texts);
  }

  [Fact]
  public void BuyingABoosterTakesItsOrbsAndEquipsIt()
  {
    Boot.Menus(() => { SaveManager.AddOrbs(3000); SaveManager.SaveCurrency(); });
    List<Shot> shots = Shot.Play(Boot.Script("boosters"));
    Assert.Equal(new[] { EPopupType.BuyConsumable }, shots[0].Popups);
    Assert.Empty(shots[1].Popups);
    Assert.Equal(1, SaveManager.GetNumOfShipConsumables(EConsumableType.Bomb));
    Assert.Equal(3000 - 150, SaveManager.GetOrbs());
    Assert.Contains("textPrice: 150", shots[0].Texts);
  }
}

public class ShopTests
{
  [Fact]
  public void OrbsAreBoughtWithCubesAndFullLivesOpenTheFullLivesPopUp()
  {
    // 100 cubes pay for an orb pack; orbs start at 0 on this save, so after the purchase the orb
    // total equals the pack's value.
    Boot.Menus(() => { SaveManager.AddCubes(100); SaveManager.SaveCurrency(); });
    List<Shot> shots = Shot.Play(Boot.Script("shop"));
    Assert.Equal(new[] { EPopupType.Shop }, shots[0].Popups);
    Assert.DoesNotContain("textPrice: " + PremiumData.CubePremiums[0].PriceString, shots[0].Texts); // a cube pack's price
    Assert.Equal(new[] { EPopupType.BuyPremium }, shots[1].Popups);
    Premium second = PremiumData.OrbPremiums[1]; // the script picks the second pack
    Assert.Equal(2500, second.Value);
    Assert.Equal(second.Value, SaveManager.GetOrbs());
    Assert.Equal(100 - second.Price, SaveManager.GetCubes());
    Assert.Contains("textCubes: " + (100 - second.Price), shots[2].Texts);
    Assert.Equal(new[] { EPopupType.FullLives }, shots[3].Popups);
  }

  [Fact]
  public void TheCubePacksAreTheStoresAndBuyingOneUnpaidGivesNoCubes()
  {
    // A cube pack bought with no real payment completes must leave the 3 cubes unchanged, both in
    // the save and on the cube counter.
    Boot.Menus(() => { SaveManager.AddCubes(3); SaveManager.SaveCurrency(); });
    List<Shot> shots = Shot.Play(Boot.Script("cubes"));
    Assert.Equal(new[] { EPopupType.Shop }, shots[0].Popups);
    Assert.NotEmpty(PremiumData.CubePremiums);
    foreach (Premium pack in PremiumData.CubePremiums)
      Assert.Contains("textDescription: " + pack.Value + " cubes", shots[0].Texts);
    Assert.Equal(3, SaveManager.GetCubes());
    Assert.Contains("textCubes: 3", shots[1].Texts);
  }

  [Fact]
  public void WithALifeMissingTheLifeShopOpens()
  {
    // One life short, with the next one 600 s away, so no life comes back during the script; the
    // shop script's fourth `show` then finds the life shop instead of the full lives popup.
    Boot.Menus(() => { PlayerPrefs.SetInt("lives", 9); PlayerPrefs.SetInt("life_timer_seconds", 600); PlayerPrefs.SetString("last_time", DateTime.UtcNow.ToBinary().ToString()); });
    List<Shot> shots = Shot.Play(Boot.Script("shop"));
    Assert.Equal(new[] { EPopupType.Shop }, shots[3].Popups);
    Assert.Contains("textTitleBig: Buy lives", shots[3].Texts);
  }
}

public class DailyRewardTests
{
  static void LastRewardHoursAgo(double hours)
  {
    // Stores the time `hours` before now, UTC, as the text of DateTime.ToBinary, the same form the
    // lives tests use for last_time.
    PlayerPrefs.SetString("last_reward_time", DateTime.UtcNow.AddHours(-hours).ToBinary().ToString());
  }

  [Fact]
  public void TheRewardIsDueAfterItsHoursAndCollectedAsCubes()
  {
    // One hour past the normal wait, so the daily popup must be open at the script's first `show`.
    Boot.Menus(() => LastRewardHoursAgo(Tuner.DAILY_REWARD_NORMAL_TIME + 1));
    List<Shot> shots = Shot.Play(Boot.Script("daily"));
    Assert.Equal(new[] { EPopupType.DailyReward }, shots[0].Popups);
    Assert.Empty(shots[1].Popups);
    Assert.Equal(1, SaveManager.GetCubes());
    Assert.Equal(2, PlayerPrefs.GetInt("reward_value"));
    Assert.False(MonoBehaviourSingletonPersistent<DailyRewardManager>.Instance.IsReward);
  }

  [Fact]
  public void TheRewardIsNotDueBeforeItsHours()
  {
    // One hour short of the normal wait: no popup opens and no cube is added.
    Boot.Menus(() => LastRewardHoursAgo(Tuner.DAILY_REWARD_NORMAL_TIME - 1));
    List<Shot> shots = Shot.Play(Boot.Script("daily"));
    Assert.Empty(shots[0].Popups);
    Assert.Equal(0, SaveManager.GetCubes());
  }
}

public class LivesTests
{
  [Fact]
  public void ALifeIsRegainedWhenItsTimerRunsOut()
  {
    // The next life due in 20 s: after the boot (about 11 s) and the script's first look at 15 s, before its second at 25 s.
    Boot.Menus(() => { PlayerPrefs.SetInt("lives", 9); PlayerPrefs.SetInt("life_timer_seconds", 20); PlayerPrefs.SetString("last_time", DateTime.UtcNow.ToBinary().ToString()); });
    List<Shot> shots = Shot.Play(Boot.Script("lives"));
    Assert.Contains("textLives: 9/10", shots[0].Texts);
    Assert.Contains("textLives: 10/10", shots[1].Texts);
    Assert.Equal(10, PlayerPrefs.GetInt("lives"));
  }

  [Fact]
  public void WithNoLivesLeftPlayOpensTheNoLivesPopUpAndItsLifeShop()
  {
    // No lives, with the timer far off, so pressing play on Main must open the NoLives popup and
    // not start a run.
    Boot.Menus(() => { PlayerPrefs.SetInt("lives", 0); PlayerPrefs.SetInt("life_timer_seconds", 600); PlayerPrefs.SetString("last_time", DateTime.UtcNow.ToBinary().ToString()); });
    List<Shot> shots = Shot.Play(Boot.Script("nolives"));
    Assert.Equal(EMenuType.Main, shots[0].Menu);
    Assert.Equal(new[] { EPopupType.NoLives }, shots[0].Popups);
    Assert.Equal(new[] { EPopupType.Shop }, shots[1].Popups);
    Assert.Contains("textTitleBig: Buy lives", shots[1].Texts);
  }
}

public class AreaSelectionTests
{
  [Fact]
  public void LaunchingFromAnOpenAreaSpendsALifeAndLoadsTheRun()
  {
    Boot.Menus(() => PlayerPrefs.SetInt("player_level", 3)); // the second area open
    var loads = new List<string>();
    // Records every load in order and builds every scene but InGame, so the run scene is only
    // marked loaded.
    EngineHost.SceneBuilder = scene => { loads.Add(scene); if (scene != "InGame") Scenes.Build(scene); }; // the run itself is another job's
    List<Shot> shots = Shot.Play(Boot.Script("area"));
    Assert.Equal(EMenuType.AreaSelection, shots[0].Menu);
    Assert.Contains("textTitle: Select area", shots[0].Texts);
    // Only the last two loads are checked: Menus, then InGame.
    Assert.Equal(new[] { "Menus", "InGame" }, loads.Skip(loads.Count - 2));
    Assert.Equal("InGame", Application.loadedLevelName);
    Assert.Equal(1, AreaData.AreaIndex);
    // Launching spends one life out of the full count.
    Assert.Equal(SaveManager.PlayerLivesMax - 1, SaveManager.PlayerLives);
  }
}

public class OptionsTests
{
  [Fact]
  public void MusicAndSoundsTurnOffAndAboutShowsTheVersion()
  {
    Boot.Menus();
    // Stops at the first line that mentions OnLanguage, so this test leaves the language unchanged
    // and needs only the first two shots.
    List<Shot> shots = Shot.Play(Boot.Script("options").TakeWhile(l => !l.Contains("OnLanguage")));
    Assert.Equal(EMenuType.Options, shots[0].Menu);
    Assert.False(SaveManager.Music);
    Assert.False(SaveManager.Sounds);
    Assert.Equal(0, PlayerPrefs.GetInt("music_enabled"));
    Assert.Equal(0, PlayerPrefs.GetInt("sounds_enabled"));
    Assert.False(MenuHub.Instance.SoundManager.IsPlayingMusicMain);
    Assert.Equal(new[] { EPopupType.Info }, shots[1].Popups);
    Assert.Contains(shots[1].Texts, t => t.StartsWith("message: ") && t.Contains("Version " + VersionData.Version));
  }

  [Fact]
  public void TheLanguagePopUpSwitchesToChinese()
  {
    Boot.Menus();
    List<Shot> shots = Shot.Play(Boot.Script("options"));
    Assert.Equal(EFontData.CHS, TextData.SelectedFont);
    Assert.Equal((int)EFontData.CHS, PlayerPrefs.GetInt("language"));
    // The third shot still shows the English language label and the fourth the Chinese one, so the
    // label switches only after the popup's choice.
    Assert.Contains("textLanguage: " + TextData.GetText("TID_LANGUAGE", EFontData.EN), shots[2].Texts);
    Assert.Contains("textLanguage: " + TextData.GetText("TID_LANGUAGE", EFontData.CHS), shots[3].Texts);
  }

  [Fact]
  public void FacebookLogInFailsAndLeavesTheMenusUsable()
  {
    Boot.Menus();
    List<Shot> shots = Shot.Play(Boot.Script("facebook"));
    Assert.DoesNotContain("textLogIn: Log in", shots[1].Texts); // its button is off: no connection
    Assert.False(MenuHub.Instance.SharedAssets.IsShowingScoreBoardLoader);
    Assert.False(MenuHub.Instance.SharedAssets.IsBlockingButtons);
    Assert.False(MenuHub.Instance.SwipeLock);
  }
}

public class MenuNavigationTests
{
  [Fact]
  public void SwipesAndArrowButtonsMoveBetweenTheMenusAndTheShips()
  {
    Boot.Menus();
    // The first 15 s wait lets the boot finish before any swipe, and each 1.5 s wait lets the
    // menus move in before the `show`.
    List<Shot> shots = Shot.Play(new[] { "wait 15", "swipe down", "wait 1.5", "show", "swipe up", "wait 1.5", "show",
      "send MenuHub OnButtonUp", "wait 1.5", "show", "send MenuHub OnButtonDown", "wait 1.5", "show", "send MenuHub OnButtonRight", "wait 1.5", "show" });
    // Each entry is menu, moved-in menus and hangar ship: swipe down and up switch Options and
    // Main, the up and down buttons do the same, and the right button moves the hangar from Rusty
    // to Aries.
    Assert.Equal(new[] { "Options MenuOptions Rusty", "Main MenuMain Rusty", "Options MenuOptions Rusty", "Main MenuMain Rusty", "Main MenuMain Aries" },
      shots.Select(s => s.Menu + " " + s.MenusIn + " " + s.Ship));
  }

  [Fact]
  public void TheBackKeyLeavesTheOptionsAndOnMainQuits()
  {
    Boot.Menus();
    List<Shot> shots = Shot.Play(Boot.Script("back"));
    Assert.Equal(EMenuType.Main, shots[0].Menu);
    Assert.Equal("MenuMain", shots[0].MenusIn);
    // Back on Main, the back key asks the engine to quit.
    Assert.True(EngineHost.QuitRequested);
  }

  [Fact]
  public void TheBackKeyClosesAnOpenPopUpFirst()
  {
    Boot.Menus();
    // With the orb shop open, Escape only closes it: no popup remains and no quit is requested.
    List<Shot> shots = Shot.Play(new[] { "wait 15", "send MenuHub OpenOrbShop", "wait 1", "show", "key Escape", "wait 1", "show" });
    Assert.Equal(new[] { EPopupType.Shop }, shots[0].Popups);
    Assert.Empty(shots[1].Popups);
    Assert.False(EngineHost.QuitRequested);
  }
}
