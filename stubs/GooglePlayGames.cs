// Stand-in for Google Play Games: a local player whose sign-in succeeds on the next frame, with
// the scores (the highest per leaderboard) and achievements reported kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public static bool DebugLogEnabled;
        readonly Dictionary<string, PlayerScore> scores = new Dictionary<string, PlayerScore>();
        readonly List<string> achievements = new List<string>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in always succeeds here, one frame later; the real plugin can fail or ask the
            // player.
            Engine.Invoke(() => { authenticated = true; callback(true); });
        }

        public void SignOut()
        {
            authenticated = false;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated && score > Kept(board).value)
            {
                // Rank is fixed at 1 and the user at "local" in this stub, unlike the real
                // leaderboard service.
                scores[board] = new PlayerScore { date = DateTime.Now, leaderboardID = board, rank = 1, userID = "local", value = score };
            }
            // The callback runs at once, while the real plugin answers only after the server call.
            callback(authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated && progress >= 100 && !achievements.Contains(achievementID)) achievements.Add(achievementID);
            callback(authenticated);
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            Engine.Invoke(() => callback(new LeaderboardScoreData { Valid = authenticated, Id = leaderboardId, PlayerScore = Kept(leaderboardId) }));
        }

        PlayerScore Kept(string board)
        {
            return scores.TryGetValue(board, out PlayerScore kept) ? kept : new PlayerScore { leaderboardID = board, userID = "local" };
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboards: " + string.Join(", ", scores.Values.Select(s => s.leaderboardID + " " + s.value)));
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Debug.Log("Leaderboard " + leaderboardId + ": " + Kept(leaderboardId).value);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + string.Join(", ", achievements));
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { PlayerCentered }
    public enum LeaderboardCollection { Public }
    public enum LeaderboardTimeSpan { AllTime }

    public class PlayerScore
    {
        public DateTime date;
        public string leaderboardID;
        public int rank;
        public string userID;
        public long value;
        public string formattedValue { get { return value.ToString(); } }
    }

    public class LeaderboardScoreData
    {
        public bool Valid;
        public string Id;
        public PlayerScore PlayerScore;
    }
}
