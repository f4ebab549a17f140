/*
 * Save and progress rules checked straight on SaveManager, Premium and ExperienceData, without the
 * menus. Boot.Fresh starts on an empty save and returns it; Boot.Again restarts the program on
 * that save, so anything asserted after it must have been written to PlayerPrefs.
 */
using UnityEngine;
using Xunit;

// Progress saved to PlayerPrefs, the shop's purchase check, the player's experience.
public class ProgressTests
{
  [Fact]
  public void ShipBoughtAndUpgradedSurvivesARestart()
  {
    string save = Boot.Fresh();
    // What BuyShipPopUp and BuyConfirmationPopUp do on a purchase.
    SaveManager.SetPurchased(EShipHull.Aries);
    SaveManager.SetWeaponType(EShipHull.Aries, EWeaponType.Laser);
    ShipHullData.SelectedShip = EShipHull.Aries;
    SaveManager.IncreaseWeaponLevel(EShipHull.Aries);
    SaveManager.IncreaseSlotLevel(EShipHull.Aries, EShipSlot.Shield);
    SaveManager.SaveShipData();
    // Flushes PlayerPrefs before the restart reads them back.
    PlayerPrefs.Save();

    Boot.Again(save);
    ShipHull ship = SaveManager.GetShip(EShipHull.Aries);
    Assert.Equal(EShipHull.Aries, ShipHullData.SelectedShip);
    Assert.True(ship.Purchased);
    Assert.Equal(EWeaponType.Laser, ship.WeaponType);
    Assert.Equal(1, ship.GetWeaponLevel(EWeaponType.Laser));
    Assert.Equal(1, ship.GetSlotLevel(EShipSlot.Shield));
    Assert.Equal(2, ship.GetSlotLevelMax(EShipSlot.Shield));
    Assert.False(SaveManager.GetShip(EShipHull.Leo).Purchased);
  }

  [Fact]
  public void ALifeIsBoughtWithCubesOnlyWhenOneIsMissingAndTheCubesStaySpent()
  {
    string save = Boot.Fresh();
    Premium life = PremiumData.ExtraLifePremiums[0];
    SaveManager.AddCubes(life.Price);
    SaveManager.SaveCurrency();
    // With every life present a life cannot be bought; losing one makes it purchasable.
    SaveManager.RefillAllLives();
    Assert.False(life.CanPurchase());
    SaveManager.LoseLife();
    Assert.True(life.CanPurchase());

    life.Purchase();
    Boot.Again(save);
    Assert.Equal(SaveManager.PlayerLivesMax, SaveManager.PlayerLives);
    Assert.Equal(0, SaveManager.GetCubes());
  }

  [Fact]
  public void CubePriceNeedsThatManyCubes()
  {
    Boot.Fresh();
    Premium orbs = PremiumData.OrbPremiums[0];
    Assert.Equal(EPriceType.Cubes, orbs.PriceType);
    // Adds just the difference, so the cubes equal the price exactly; one fewer fails the check.
    SaveManager.AddCubes(orbs.Price - SaveManager.GetCubes());
    Assert.True(orbs.CanPurchase());
    SaveManager.RemoveCubes(1);
    Assert.False(orbs.CanPurchase());
  }

  [Fact]
  public void LevelUpExpGrowsByAQuarterEachLevel()
  {
    Boot.Fresh();
    Assert.Equal(Tuner.DefaultLevelUpExp, ExperienceData.GetExpMax(1));
    Assert.Equal(1563, ExperienceData.GetExpMax(2)); // 1000 * 1.25^2, rounded
    Assert.Equal(1953, ExperienceData.GetExpMax(3));
  }

  [Fact]
  public void ReachingTheMaxExpRaisesTheLevelAndTheEndScoreMultiplier()
  {
    Boot.Fresh();
    Assert.Equal(1, SaveManager.PlayerLevel);
    // At level 1 the score is raised by 1%: 1000 becomes 1010; at level 2 the multiplier is 1.02.
    Assert.Equal(1010, ExperienceData.GetMultipliedScore(1000));
    int maxBefore = SaveManager.MaxExp;
    // Gives exactly the experience still missing to reach MaxExp, so the level rises by one and
    // the next level's max adds onto MaxExp.
    Assert.True(SaveManager.CheckNextLevel(SaveManager.MaxExp - SaveManager.CurrentExp));
    Assert.Equal(2, SaveManager.PlayerLevel);
    Assert.Equal(maxBefore + ExperienceData.GetExpMax(2), SaveManager.MaxExp);
    Assert.Equal(1.02, ExperienceData.GetEndScoreMultiplier(), 5);
  }
}
