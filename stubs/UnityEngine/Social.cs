// Stand-in for Unity's Social API and Game Center: a local, in-memory store; sign-in always succeeds and reported
// achievements are kept until reset.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        void ReportProgress(Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public bool completed => percentCompleted >= 100.0;
            public void ReportProgress(Action<bool> callback) => Social.ReportProgress(id, percentCompleted, callback);
        }

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
        }

        static readonly List<Achievement> reported = new List<Achievement>();
        static LocalUser user = new LocalUser();

        public static ILocalUser localUser => user;
        public static IAchievement CreateAchievement() => new Achievement();

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var copy = new IAchievement[reported.Count];
            for (int i = 0; i < copy.Length; i++)
                copy[i] = new Achievement { id = reported[i].id, percentCompleted = reported[i].percentCompleted };
            callback?.Invoke(copy);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var a = reported.Find(x => x.id == achievementID);
            if (a == null) reported.Add(a = new Achievement { id = achievementID });
            a.percentCompleted = progress;
            callback?.Invoke(true);
        }

        internal static void ResetAchievements() => reported.Clear();

        /// <summary>
        /// Not part of Unity's Social API: empties the store, puts in a fresh signed-out user and
        /// sets the completion banner flag back to false.
        /// </summary>
        internal static void Clear()
        {
            reported.Clear();
            user = new LocalUser();
            SocialPlatforms.GameCenter.GameCenterPlatform.completionBanner = false;
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    using System;

    public static class GameCenterPlatform
    {
        /// <summary>
        /// Unity offers no such property; here it records the value last passed to
        /// ShowDefaultAchievementCompletionBanner so it can be read back.
        /// </summary>
        public static bool completionBanner { get; internal set; }
        public static void ShowDefaultAchievementCompletionBanner(bool value) => completionBanner = value;
        public static void ResetAllAchievements(Action<bool> callback) { Social.ResetAchievements(); callback?.Invoke(true); }
    }
}
