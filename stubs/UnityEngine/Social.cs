// Stands in for the sign-in and achievements services (UnityEngine.Social, UnityEngine.SocialPlatforms,
// GooglePlayGames) and for UnityEngine.Analytics. Nothing leaves the machine: the user is "not signed in"
// unless a test's own call signs them in, and what the game reports is kept so that it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }

        private class LocalUser : ILocalUser
        {
            public bool authenticated { get; internal set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = SignedIn;
                callback(authenticated);
            }
        }

        private static readonly LocalUser _user = new LocalUser();
        private static readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

        /// <summary>Whether the next sign-in succeeds: false ("not signed in") unless a test's own call sets it.</summary>
        public static bool SignedIn { get; set; }
        /// <summary>How many times the platform's achievements list was shown.</summary>
        public static int AchievementsShown { get; private set; }
        public static ILocalUser localUser => _user;

        public static void ShowAchievementsUI() { AchievementsShown++; }
        public static void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(_progress.Select(p => (IAchievement)new Achievement { id = p.Key, percentCompleted = p.Value }).ToArray());

        /// <summary>Keeps the achievement's progress (the highest reported), as the platform would.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _progress[achievementID] = Math.Max(progress, _progress.TryGetValue(achievementID, out double old) ? old : 0);
            callback?.Invoke(_user.authenticated);
        }

        /// <summary>The progress kept for an achievement, or -1 when none was reported.</summary>
        public static double GetProgress(string achievementID) => _progress.TryGetValue(achievementID, out double p) ? p : -1;

        public static void Reset() { SignedIn = false; _user.authenticated = false; _progress.Clear(); AchievementsShown = 0; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>The events the game sent, in order.</summary>
        public static readonly List<(string name, Dictionary<string, object> data)> Events = new List<(string, Dictionary<string, object>)>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add((customEventName, new Dictionary<string, object>(eventData)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled { get; set; }
        public static bool Activated { get; private set; }
        public static PlayGamesClientConfiguration Configuration { get; private set; }
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Configuration = configuration; }
        public static PlayGamesPlatform Activate() { Activated = true; return new PlayGamesPlatform(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
