// Stand-in for the Google Play Games plug-in (a sign-in service): signs in a local player at once, keeps
// scores and achievement progress in memory, and prints what its UI would show. Reports before sign-in fail.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName => authenticated ? "Local player" : "";
        public Texture2D image => null;
        /// <summary>
        /// Sign-in succeeds at once with no prompt and cannot fail, while the plug-in can report
        /// false when the player cancels or the service cannot be reached.
        /// </summary>
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }
        public static bool DebugLogEnabled;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public ILocalUser localUser => user;

        /// <summary>
        /// The configuration is ignored here, while the plug-in builds its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }

        void Report<T>(Dictionary<string, T> store, string id, T value, Action<bool> callback)
        {
            if (user.authenticated) store[id] = value;
            callback(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback) => Report(scores, board, score, callback);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => Report(achievements, achievementID, progress, callback);
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) =>
            Report(achievements, achievementID, achievements.GetValueOrDefault(achievementID) + steps, callback);

        public void ShowLeaderboardUI() => Console.WriteLine("[play games] leaderboards: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));
        public void ShowLeaderboardUI(string leaderboardId) => Console.WriteLine("[play games] leaderboard " + leaderboardId + ": " + scores.GetValueOrDefault(leaderboardId));
        public void ShowAchievementsUI() => Console.WriteLine("[play games] achievements: " + string.Join(", ", achievements.Select(s => s.Key + " " + s.Value)));
    }
}
