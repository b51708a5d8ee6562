// Stand-in for the Google Play Games plug-in, the sign-in, leaderboard and achievement service:
// sign-in succeeds; the best score per board and the reported achievements are kept and shown.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();

        public ILocalUser localUser => this;

        public bool authenticated { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here always succeeds at once, with no account or network, unlike the real
            // plug-in, which can fail and answers later.
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
            callback(true);
        }

        public void ReportProgress(string achievementId, double progress, Action<bool> callback)
        {
            achievements[achievementId] = progress;
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            // Prints the best score kept in memory instead of opening the leaderboard screen that
            // the real plug-in shows.
            Host.output.WriteLine("leaderboard " + board + ": " + (scores.TryGetValue(board, out long best) ? best.ToString() : "no score"));
        }

        public void ShowAchievementsUI()
        {
            Host.output.WriteLine("achievements: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value + "%")));
        }

        internal static void Reset()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = null;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
