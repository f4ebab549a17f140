using UnityEngine;
using Xunit;

// The credits, opened from the menus, scroll over the tunnel and end back in the menus.
public class CreditsTests
{
  // From the menus (the tutorial done) the credits open, and frames run until their text scrolls.
  static void OpenCredits()
  {
    string save = Boot.Fresh();
    SaveManager.DisableTutorial();
    Boot.Again(save);
    Assert.True(Host.RunToMenus());
    Host.Command("send MenuHub OpenCredits");
    CreditsManager credits = null;
    // The credits are looked up again on each frame until one exists and its text scrolls, for at
    // most 20 seconds.
    Assert.True(EngineHost.RunUntil(() => (credits = Object.FindObjectOfType<CreditsManager>()) != null && credits.ScrollText, 20f));
  }

  [Fact]
  public void TheCreditsScrollOverTheTunnelAndATapEndsThem()
  {
    OpenCredits();
    Host.Command("wait 2");
    Assert.Contains("CreditsTitle(Clone): Lead Programmer", Host.Shown());
    Assert.NotEmpty(Object.FindObjectsOfType<WorldBuildTunnelPiece>());

    // A tap ends the credits before their text has scrolled to the end.
    Host.Command("tap 320 480");
    Assert.True(Boot.BackInMenus(15f));
    // Ended by a tap, so the easter egg stays off.
    Assert.False(Tuner.EnableKaikuEasterEgg);
    Assert.Empty(EngineHost.Errors);
  }

  [Fact]
  public void ScrollingToTheEndTurnsOnTheKaikuEasterEgg()
  {
    OpenCredits();
    // No tap: the credits scroll to their end, which can take up to a minute.
    Assert.True(Boot.BackInMenus(60f));
    Assert.True(Tuner.EnableKaikuEasterEgg);
    Assert.Empty(EngineHost.Errors);
  }
}
