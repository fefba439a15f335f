// Stand-in for the Unity engine: Social and the UnityEngine.SocialPlatforms interfaces it forwards to.
using System;

namespace UnityEngine.SocialPlatforms {

    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine {

    /// <summary>Forwards every call to the active platform (set by the platform's own activation).</summary>
    public static class Social {

        /// <summary>
        /// Starts null, so each call below throws until a platform sets it, whereas Unity's
        /// Social.Active falls back to a default platform.
        /// </summary>
        public static SocialPlatforms.ISocialPlatform Active { get; set; }

        public static SocialPlatforms.ILocalUser localUser {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback) {
            Active.ReportScore(score, board, callback);
        }

        public static void ShowAchievementsUI() {
            Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI() {
            Active.ShowLeaderboardUI();
        }
    }
}
