/*
 * Plays whole matches through Game.Play and checks the printed screens and log lines. Each test
 * builds one command script, mostly starting with StartMatch, and splits the output with Screens.
 * Index 0 holds what was printed before the first show, and index n holds the nth screen plus any
 * lines that later commands printed before the next show. Where a line is expected therefore
 * depends on where the shows sit in the script.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

public class MatchTests
{
    [Fact]
    public void MatchStartHidesPanelsAndFiresAPuckAfterOneGameSecond()
    {
        // The puck must be absent after 1.9 seconds and present after 2.1, so its launch falls
        // between those two points.
        string output = Play(StartMatch, "show", "wait 1.9", "show", "wait 0.2", "show");
        string[] screens = Screens(output);
        Assert.Contains("PanelPads (hidden)", screens[1]);
        Assert.Contains("PanelCatcherHint (hidden)", screens[1]);
        Assert.DoesNotContain("PanelGameOver", screens[1]);
        Assert.DoesNotContain("PanelRate", screens[1]);
        Assert.DoesNotContain("puck at", screens[2]);
        Assert.Contains("puck at", screens[3]);
        // Counted over the whole run, which includes the menu start's own show of this ad type,
        // checked in MenuTests.
        Assert.Equal(2, Count(output, "Appodeal: show ad type 8"));
        Assert.Contains("leaderboard id: CgkI14qiw-EOEAIQBA", output);
    }

    [Fact]
    public void DraggedGearFollowsTheFingerAndRulesOutTheTerminator()
    {
        string output = Play(StartMatch, "drag catcher 1 2.5", "show", Win);
        // The drag sets x and y to the finger position while z stays at 0.5.
        Assert.Contains("catcher at (1, 2.5, 0.5)", output);
        Assert.Contains("achievement_like_a_pro", output);
        // A win without the drag unlocks the terminator, as
        // WinReportsTheScoreAndUnlocksAchievements shows, so moving the catcher is what rules it
        // out.
        Assert.DoesNotContain("achievement_terminator", output);
    }

    [Theory]
    [InlineData("catcher", "effect saveEffect", "sound crowdSound", "1:0")]
    [InlineData("goal", "effect goalEffect", "sound goalSound", "0:1")]
    public void SaveAndGoalPlayTheirEffectAndCount(string target, string effect, string sound, string score)
    {
        // The effect and sound print before the first show, so they land in screens[0]; the title
        // reads saves:goals.
        string[] screens = Screens(Play(StartMatch, Points(target, 1), "show"));
        Assert.Contains(effect, screens[0]);
        Assert.Contains(sound, screens[0]);
        Assert.Contains("ScoreTitle \"" + score + "\"", screens[1]);
    }

    [Fact]
    public void MatchEndsAtThreeOfEitherCountAndNotBefore()
    {
        // The third goal follows the first show, so its end-of-match analytics line, -1 for a
        // loss, lands in screens[1], and screens[0] must have none.
        string[] screens = Screens(Play(StartMatch, Points("catcher", 2), Points("goal", 2), "show", Points("goal", 1), "wait 5", "show"));
        Assert.Contains("ScoreTitle \"2:2\"", screens[1]);
        Assert.DoesNotContain("PanelGameOver", screens[1]);
        Assert.DoesNotContain("GameAnalytics", screens[0]);
        Assert.Contains("GameAnalytics: Country:Canada = -1", screens[1]);
        Assert.Contains("GameOverText \"You lose!\"", screens[2]);
        Assert.Contains("SavesText \"Saves: 2\"", screens[2]);
        Assert.Contains("GoalsText \"Goals: 3\"", screens[2]);
    }

    [Fact]
    public void PuckArrivingAfterTheEndCountsNothing()
    {
        // Four pucks are out by 26 seconds; the fourth hit comes after the third save ended the match.
        string output = Play(StartMatch, "wait 27", string.Concat(Enumerable.Repeat("hit catcher\n", 4)), "wait 5", "show");
        Assert.Contains("ScoreTitle \"3:0\"", Screens(output)[1]);
        Assert.Equal(1, Count(output, "GameAnalytics"));
        Assert.Equal(1, Count(output, "games won"));
    }

    [Fact]
    public void ClipRecordsFromTheSecondSaveAndStopsAtEachPoint()
    {
        string output = Play(StartMatch, Points("catcher", 1), "show", Points("catcher", 1), "show", Points("goal", 1), "show", Points("catcher", 1), "wait 5", "show");
        // Gathers, for each of the first four parts, the words after each recording line; the
        // fifth part, the last screen, is dropped. The first save records nothing, the second
        // starts a clip, the goal stops and restarts it, and the last save ends the match and only
        // stops.
        string[] clips = Screens(output).Take(4).Select(part => string.Join(" ", Regex.Matches(part, "Everyplay: recording (\\w+)").Select(m => m.Groups[1].Value))).ToArray();
        Assert.Equal(new[] { "", "started", "stopped started", "stopped" }, clips);
    }

    [Fact]
    public void WinReportsTheScoreAndUnlocksAchievements()
    {
        string output = Play(StartMatch, Win, "show");
        string screen = Screens(output)[1];
        Assert.Contains("GameOverText \"You win!\"", screen);
        Assert.Contains("ScoreText \"Score: 3\"", screen);
        Assert.Contains("ButtonShare", screen);
        Assert.Contains("GameAnalytics: Country:Canada = 3", output);
        Assert.Contains("Update Score Success", output);
        Assert.Contains("games won = 1", output);
        Assert.Contains("achievement_like_a_pro", output);
        Assert.Contains("achievement_terminator", output);
        // That achievement comes with a loss, as LossReportsNothingAndHidesTheShareButton shows.
        Assert.DoesNotContain("achievement_are_you_there", output);
    }

    [Fact]
    public void LossReportsNothingAndHidesTheShareButton()
    {
        string output = Play(StartMatch, Lose, "show");
        string screen = Screens(output)[1];
        Assert.Contains("GameOverText \"You lose!\"", screen);
        Assert.Contains("ScoreText \"\"", screen);
        Assert.DoesNotContain("ButtonShare", screen);
        Assert.DoesNotContain("Update Score", output);
        Assert.DoesNotContain("games won", output);
        Assert.Contains("achievement_are_you_there", output);
        Assert.DoesNotContain("achievement_like_a_pro", output);
    }

    [Fact]
    public void WinsAddToTheStoredTotal()
    {
        string output = Play(StartMatch, Win, "tap GoToStartMenu", StartMatch, Points("goal", 1), Win, "tap GoToStartMenu", "tap ShowCurLeaderboard");
        // The first win stores 3; the second match ends 3:1 and adds 2, saves minus goals, so the
        // stored total is 3 + 2 = 5.
        Assert.Contains("cur score = 3, to add: 2", output);
        Assert.Contains("Leaderboard CgkI14qiw-EOEAIQBA: 5", output);
    }

    [Fact]
    public void SignedOutMatchReportsNoScoreAndNoAchievement()
    {
        string output = Play("wait 0.1", "tap OnLogOut", StartMatch, Win);
        Assert.Contains("AddScoreToLeaderBoard Update Score Fail", output);
        // With the player logged out before the match, a win gives a failed score update and no
        // achievement line at all.
        Assert.DoesNotContain("achievement_", output);
    }

    [Fact]
    public void RatePanelShowsAtExactlyTwoWinsAndAchievementsOnce()
    {
        // Only the second of three wins brings the rate panel; closing it opens no store page, and
        // each achievement prints once though earned three times.
        string output = Play(StartMatch, Win, "show", "tap restartGame", Win, "show", "tap CloseRateGame", "show", "tap restartGame", Win, "show");
        string[] screens = Screens(output);
        Assert.DoesNotContain("PanelRate", screens[1]);
        Assert.Contains("PanelRate", screens[2]);
        Assert.DoesNotContain("PanelRate", screens[3]);
        Assert.DoesNotContain("PanelRate", screens[4]);
        Assert.DoesNotContain("OpenURL", output);
        Assert.Equal(1, Count(output, "achievement_like_a_pro"));
        Assert.Equal(1, Count(output, "achievement_terminator"));
    }

    [Fact]
    public void RateOpensTheStorePageAndClosesThePanel()
    {
        string[] screens = Screens(Play(StartMatch, Win, "tap restartGame", Win, "tap RateGame", "show"));
        // With only one show at the end, the store link printed by the rate tap lands in
        // screens[0].
        Assert.Contains("OpenURL market://details?id=com.lordatix.hockey", screens[0]);
        Assert.DoesNotContain("PanelRate", screens[1]);
    }

    [Fact]
    public void RealFanUnlocksOnTheTenthMatchInARow()
    {
        // Restarts never return to the menu; the line must come once, after the games-played count
        // reaches 10.
        string output = Play(StartMatch, string.Join("\n", Enumerable.Repeat(Lose + "\ntap restartGame", 10)));
        Assert.Equal(1, Count(output, "achievement_real_fan"));
        Assert.True(output.IndexOf("achievement_real_fan") > output.IndexOf("games played: 10"));
    }

    [Fact]
    public void NomadUnlocksAfterAllFifteenCountries()
    {
        // One lost match per country index 0 to 14, back to the menu each time; real fan stays
        // locked, so menu returns break the run of ten.
        string output = Play(string.Concat(Enumerable.Range(0, 15).Select(i => "tap PickCountry " + i + "\ntap goToActoveGame\n" + Lose + "\ntap GoToStartMenu\n")));
        Assert.Equal(1, Count(output, "achievement_nomad"));
        Assert.True(output.IndexOf("achievement_nomad") > output.IndexOf("Country:World"));
        Assert.DoesNotContain("achievement_real_fan", output);
    }

    [Fact]
    public void RestartClearsTheCountersAndTheDragAndRestartsTheGun()
    {
        // After the restart the score reads 0:0, no hit reports a missing puck, so the gun fires
        // again, and the terminator unlocks, so the drag was cleared.
        string output = Play(StartMatch, "drag catcher 1 1", Lose, string.Concat(Enumerable.Repeat("hit missZone\n", 6)), "tap restartGame", "show", Win);
        string[] screens = Screens(output);
        Assert.Contains("ScoreTitle \"0:0\"", screens[1]);
        Assert.DoesNotContain("PanelGameOver", screens[1]);
        Assert.DoesNotContain("no active puck", screens[1]);
        Assert.Contains("achievement_like_a_pro", screens[1]);
        Assert.Contains("achievement_terminator", screens[1]);
    }

    [Fact]
    public void InterstitialShowsOnRestartsOneFourAndSeven()
    {
        // Seven restarts must show this ad type three times; only the count is checked, not which
        // restarts show it.
        Assert.Equal(3, Count(Play(StartMatch, string.Concat(Enumerable.Repeat("tap restartGame\n", 7))), "Appodeal: show ad type 1"));
    }

    [Fact]
    public void ShareSendsCountryAndScore()
    {
        // Canada comes from country index 3 in StartMatch, and 3 is the score of a win without
        // goals.
        Assert.Contains("Everyplay: sharing country Canada, score 3", Play(StartMatch, Win, "tap ShareRecording"));
    }

    [Theory]
    [InlineData("tap GoToStartMenu")]
    [InlineData("escape")]
    public void MenuButtonAndBackKeyReturnToTheMenu(string command)
    {
        Assert.Contains("index = 3", Play(StartMatch, command));
    }

    [Fact]
    public void TutorialShowsTheCatcherThenThePadsThenReturnsToTheMenu()
    {
        // A visible panel prints its bare name and a newline, a hidden one the (hidden) suffix.
        // The catcher hint waits through 60 seconds for a catcher hit, the pads hint follows 7
        // seconds later, and 10 seconds after the pads hit the menu's ButtonHTP appears.
        string[] screens = Screens(Play("tap goToTutorialGame", "wait 2.1", "show", "wait 60", "hit catcher", "show", "wait 7", "show", "hit pads", "show", "wait 10", "show"));
        Assert.Contains("PanelCatcherHint\n", screens[1]);
        Assert.Contains("PanelPadsHint (hidden)", screens[1]);
        Assert.Contains("PanelCatcherHint (hidden)", screens[2]);
        Assert.Contains("PanelPadsHint\n", screens[3]);
        Assert.Contains("PanelPadsHint (hidden)", screens[4]);
        Assert.Contains("ScoreTitle", screens[4]);
        Assert.Contains("ButtonHTP", screens[5]);
    }

    [Fact]
    public void MissedPuckCountsNoMoreFadesAndIsDestroyed()
    {
        // The first miss-zone hit takes the puck out of play, so the second one and the catcher
        // hit find no active puck and the score stays 0:0; the puck2 entry is fading 6.5 seconds
        // on and is gone 1.6 seconds later.
        string[] screens = Screens(Play(StartMatch, "wait 3", "hit missZone", "hit missZone", "hit catcher", "wait 6.5", "show", "wait 1.6", "show"));
        Assert.Equal(2, Count(screens[0], "no active puck"));
        Assert.Contains("ScoreTitle \"0:0\"", screens[1]);
        Assert.Contains("puck2 (alpha", screens[1]);
        Assert.DoesNotContain("(alpha", screens[2]);
    }

    [Fact]
    public void PuckHittingTheBoardsPlaysTheHitSound()
    {
        string output = Play(StartMatch, "wait 3", "hit boards");
        Assert.Contains("rump!", output);
        Assert.Contains("sound hitSound", output);
    }
}
