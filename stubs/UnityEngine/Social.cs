// Stand-in for Unity's social API (UnityEngine.Social and UnityEngine.SocialPlatforms): forwards to the active platform; no online service.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievementDescription
    {
        string id { get; }
        string title { get; }
        string unachievedDescription { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        /// <summary>The platform calls go to; a fresh engine has one with no online service.</summary>
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new OfflinePlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
        {
            Active.LoadAchievementDescriptions(callback);
        }

        /// <summary>Host side: back to the platform with no online service.</summary>
        internal static void ResetState() { active = null; }

        /// <summary>No service behind it: the user never signs in, reports fail, there are no achievements.</summary>
        private sealed class OfflinePlatform : ISocialPlatform
        {
            private readonly OfflineUser user = new OfflineUser();

            public ILocalUser localUser { get { return user; } }

            public void ReportProgress(string achievementID, double progress, Action<bool> callback)
            {
                if (callback != null) callback(false);
            }

            public void LoadAchievementDescriptions(Action<IAchievementDescription[]> callback)
            {
                if (callback != null) callback(new IAchievementDescription[0]);
            }
        }

        private sealed class OfflineUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public bool underage { get { return false; } }

            public void Authenticate(Action<bool> callback)
            {
                if (callback != null) callback(false);
            }
        }
    }
}
