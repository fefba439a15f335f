// Stand-in for the Google Play Games plugin: PlayGamesPlatform, the social platform that signs in and posts scores and achievements.
using System;
using System.Globalization;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

    /// <summary>
    /// Sign-in answers yes unless the setting GPG_REFUSE_SIGN_IN is 1. Scores, achievements and the
    /// screens need a signed-in user; otherwise reports answer false and screens do not open.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform {

        /// <summary>
        /// This has no effect in this stub; in the plugin it turns on the plugin's debug logging.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        private static PlayGamesPlatform s_instance;

        private LocalUser m_localUser = new LocalUser();

        private PlayGamesPlatform() {
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) {
            // The configuration is ignored in this stub; the plugin builds its client from it.
            s_instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate() {
            if (s_instance == null) {
                s_instance = new PlayGamesPlatform();
            }
            Social.Active = s_instance;
            return s_instance;
        }

        public ILocalUser localUser {
            get { return m_localUser; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            if (m_localUser.authenticated) {
                Console.WriteLine("[gpg] achievement " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            }
            if (callback != null) {
                callback(m_localUser.authenticated);
            }
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            if (m_localUser.authenticated) {
                Console.WriteLine("[gpg] score " + board + " " + score);
            }
            if (callback != null) {
                callback(m_localUser.authenticated);
            }
        }

        public void ShowAchievementsUI() {
            if (m_localUser.authenticated) {
                Console.WriteLine("[gpg] achievements shown");
            }
        }

        public void ShowLeaderboardUI() {
            if (m_localUser.authenticated) {
                Console.WriteLine("[gpg] leaderboards shown");
            }
        }

        private class LocalUser : ILocalUser {

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback) {
                if (!authenticated) {
                    authenticated = Environment.GetEnvironmentVariable("GPG_REFUSE_SIGN_IN") != "1";
                    Console.WriteLine(authenticated ? "[gpg] sign-in ok" : "[gpg] sign-in refused");
                }
                if (callback != null) {
                    callback(authenticated);
                }
            }
        }
    }
}
