/*
 * Exercises the start menu through Game.Play: start-up services, sign-in, country choice,
 * leaderboards and the back key, checked against the parts returned by Screens.
 */
using Xunit;
using static Game;

public class MenuTests
{
    [Fact]
    public void MenuStartSetsUpAdsPlayGamesAndThePanel()
    {
        // screens[0] holds the start-up ad and caching lines; screens[1] is the menu plus what
        // follows the trip into a match and back, where the cached interstitial is shown;
        // screens[2] is the menu after that return, with the country panel up.
        string[] screens = Screens(Play("wait 0.1", "show", "tap PickCountry 3", "tap goToActoveGame", "tap GoToStartMenu", "show"));
        Assert.Contains("Appodeal: initialized for ad types 133", screens[0]);
        Assert.Contains("Appodeal: show ad type 8", screens[0]);
        Assert.Contains("Chartboost: interstitial cached for Home Screen", screens[0]);
        Assert.Contains("ButtonLogin [gps]", screens[1]);
        Assert.Contains("Chartboost: interstitial shown at Home Screen", screens[1]);
        Assert.Contains("Logged in", screens[1]);
        Assert.Contains("PanelCountry", screens[2]);
        Assert.DoesNotContain("PanelGPS", screens[2]);
    }

    [Fact]
    public void SignInButtonSignsInOrOpensThePlayGamesPanel()
    {
        // The first tap signs in and opens no panel; the second, already signed in, opens the
        // sign-in panel in place of the country panel; after log-out a third tap signs in again,
        // giving two success lines.
        string output = Play("tap OnGPSButtonPressed", "show", "tap OnGPSButtonPressed", "show", "tap OnLogOut", "tap OnGPSButtonPressed", "show", "wait 0.1");
        string[] screens = Screens(output);
        Assert.DoesNotContain("PanelGPS", screens[1]);
        Assert.Contains("PanelGPS", screens[2]);
        Assert.DoesNotContain("PanelCountry", screens[2]);
        Assert.Equal(2, Count(output, "Login Sucess"));
    }

    [Fact]
    public void PickedCountryAloneIsDisabledAndKeptAcrossScenes()
    {
        // A picked country's button is disabled while others, such as USA, print bare; the
        // leaderboard line printed after a match and a return still names index 3, so the pick
        // survives scene changes.
        string[] screens = Screens(Play("tap PickCountry 0", "tap PickCountry 3", "show", StartMatch, "tap GoToStartMenu", "tap ShowCurLeaderboard"));
        Assert.Contains("ButtonCanada (disabled)", screens[1]);
        Assert.Contains("ButtonUSA\n", screens[1]);
        Assert.Contains("ButtonPlay", screens[1]);
        Assert.Contains("ButtonCountryStats", screens[1]);
        Assert.Contains("cur leaderboard 3, CgkI14qiw-EOEAIQBA", screens[1]);
    }

    [Theory]
    [InlineData("tap PickCountry 3\ntap goToActoveGame", "False")]
    [InlineData("tap goToTutorialGame", "True")]
    public void PlayAndHowToPlayLoadTheGameInTheirMode(string taps, string tutorial)
    {
        string output = Play(taps, "show");
        Assert.Contains("isTutorialGameMode=" + tutorial, output);
        Assert.Contains("ScoreTitle", Screens(output)[1]);
    }

    [Fact]
    public void LeaderboardNeedsAPickedCountry()
    {
        // Before a country is picked the current-leaderboard tap prints nothing, so only the tap
        // after picking index 3 yields a leaderboard line, with 0; the all-leaderboards and
        // achievements taps need no country.
        string output = Play("wait 0.1", "tap ShowCurLeaderboard", "tap ShowAllLeaderboards", "tap ShowAchievements", "tap PickCountry 3", "tap ShowCurLeaderboard");
        Assert.Equal(1, Count(output, "Leaderboard CgkI"));
        Assert.Contains("Leaderboard CgkI14qiw-EOEAIQBA: 0", output);
        Assert.Contains("Leaderboards: ", output);
        Assert.Contains("Achievements: ", output);
    }

    [Fact]
    public void SignedOutLeaderboardShowsTheLoginMessageForThreeSecondsAfterTheLastTap()
    {
        // The message appears at 0 s; a second tap at 2 s restarts its three-second timer, so it
        // is still up at 4 s and gone at 5.1 s, 3.1 s after the last tap.
        string output = Play("wait 0.1", "tap OnLogOut", "tap PickCountry 3", "tap ShowCurLeaderboard", "show", "wait 2", "tap ShowCurLeaderboard", "wait 2", "show", "wait 1.1", "show");
        string[] screens = Screens(output);
        Assert.Contains("LoginMsg", screens[1]);
        Assert.Contains("LoginMsg", screens[2]);
        Assert.DoesNotContain("LoginMsg", screens[3]);
        Assert.DoesNotContain("Leaderboard CgkI", output);
    }

    [Fact]
    public void BackKeyLeavesThePlayGamesPanelThenQuits()
    {
        // The first escape closes the sign-in panel back to the country panel; the second quits,
        // so the program ends before the last show and Screens returns only two parts.
        string output = Play("wait 0.1", "tap OnGPSButtonPressed", "escape", "show", "escape", "show");
        string[] screens = Screens(output);
        Assert.Contains("PanelCountry", screens[1]);
        Assert.DoesNotContain("PanelGPS", screens[1]);
        Assert.Contains("Application.Quit", screens[1]);
        Assert.Equal(2, screens.Length);
    }
}
