using Xunit;

// The debug and cheat settings of the Tuner, given at the start as the host takes them (FIELD=VALUE arguments).
public class TunerSettingsTests
{
  [Fact]
  public void CheatOrbsAndUnlockedShipsReplaceWhatTheSaveHolds()
  {
    Host.TunerSettings["cheatOrbs"] = "5000";
    Host.TunerSettings["cheatUnlockShips"] = "true";
    // The settings are cleared in finally, so the cheats never reach the next test, even when an
    // assert fails.
    try
    {
      Boot.Menus(() => SaveManager.SaveShipData());
      Assert.Equal(5000, SaveManager.GetOrbs());
      Assert.True(SaveManager.GetShip(EShipHull.Overlord).Purchased);
    }
    finally
    {
      Host.TunerSettings.Clear();
    }
  }
}
