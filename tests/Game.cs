using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

// Types commands into the start (example/), as a player would, and hands back what it printed.
static class Game
{
    public const string StartMatch = "tap PickCountry 3\ntap goToActoveGame";
    // 3 saves or 3 goals, then time for the game-over panel and the end of the clip.
    public static readonly string Win = Points("catcher", 3) + "wait 5";
    public static readonly string Lose = Points("goal", 3) + "wait 5";

    public static string Play(params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process game = Process.Start(start);
        game.StandardInput.Write(string.Join("\n", commands) + "\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        game.WaitForExit();
        return output;
    }

    // A puck comes at most 8 seconds after the one before, so each wait brings one to hit.
    public static string Points(string target, int count)
    {
        return string.Concat(Enumerable.Repeat("wait 8\nhit " + target + "\n", count));
    }

    // What was printed before the first `show`, then each screen with what followed it.
    public static string[] Screens(string output)
    {
        return output.Split("-- screen --");
    }

    public static int Count(string output, string text)
    {
        return Regex.Matches(output, Regex.Escape(text)).Count;
    }
}
