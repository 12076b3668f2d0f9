// Stand-in for the Google Play Games plug-in (GooglePlayGames): a local sign-in stand-in, no network, no services.
//
// Behaviour: Authenticate signs in a local player ("Local Player", id "local", not underage) and answers true.
// ReportProgress records the progress of an achievement the platform was told about and answers true; it answers
// false for an unknown id or before sign-in. LoadAchievementDescriptions answers the achievements it was told about.
//
// Host side (not Play Games API):
//   PlayGamesPlatform.AddAchievement(id, title, unachievedDescription)   what the game's console would hold.
//   PlayGamesPlatform.Instance.Reported                                  progress reported per achievement id.
// PlayGamesPlatform.ResetState() (internal) clears the instance, the achievements and DebugLogEnabled.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder() { }

            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    // Placeholder so that the namespace exists (the game imports it but uses nothing from it).
    internal static class NamespacePlaceholder { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = string.Empty;
            public string id { get; private set; } = string.Empty;
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                userName = "Local Player";
                id = "local";
                callback?.Invoke(true);
            }
        }

        private sealed class Description : IAchievementDescription
        {
            public string id { get; set; }
            public string title { get; set; }
            public string unachievedDescription { get; set; }
        }

        private static readonly List<Description> achievements = new List<Description>();
        private static PlayGamesPlatform instance;

        private readonly LocalPlayer player = new LocalPlayer();
        private readonly Dictionary<string, double> reported = new Dictionary<string, double>();

        private PlayGamesPlatform() { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        // Makes this platform the one Social talks to.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // Host side: an achievement as the game's console would hold it (a second call with the same id replaces it).
        public static void AddAchievement(string id, string title, string unachievedDescription)
        {
            achievements.RemoveAll(a => a.id == id);
            achievements.Add(new Description { id = id, title = title, unachievedDescription = unachievedDescription });
        }

        // Host-side read: the last progress reported for each achievement id.
        public IReadOnlyDictionary<string, double> Reported { get { return reported; } }

        public ILocalUser localUser { get { return player; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool known = achievements.Exists(a => a.id == achievementID);
            bool ok = player.authenticated && known;
            if (ok) reported[achievementID] = progress;
            callback?.Invoke(ok);
        }

        public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            callback?.Invoke(Array.ConvertAll(achievements.ToArray(), a => (IAchievementDescription)a));
        }

        internal static void ResetState()
        {
            instance = null;
            achievements.Clear();
            DebugLogEnabled = false;
        }
    }
}
