// Stand-in for Facebook's servers: the accounts the FB_USER / FB_FRIENDS settings describe, tokens and the saved session.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity {

    /// <summary>
    /// The player is FB_USER ("id:Name", default "10001:Player"); friends are FB_FRIENDS
    /// ("id:Name,id:Name"). Settings are read at each use. A token is "token-" + the user id.
    /// </summary>
    internal static class FacebookServer {

        private const string TokenPrefix = "token-";

        public static KeyValuePair<string, string> Player {
            get {
                string setting = Environment.GetEnvironmentVariable("FB_USER");
                return Parse(string.IsNullOrEmpty(setting) ? "10001:Player" : setting);
            }
        }

        public static Dictionary<string, string> Friends {
            get {
                var friends = new Dictionary<string, string>();
                string setting = Environment.GetEnvironmentVariable("FB_FRIENDS") ?? string.Empty;
                foreach (string entry in setting.Split(',')) {
                    if (entry.Trim().Length > 0) {
                        var friend = Parse(entry);
                        friends[friend.Key] = friend.Value;
                    }
                }
                return friends;
            }
        }

        /// <summary>Name of the player or a friend; null for anyone else.</summary>
        public static string NameOf(string id) {
            if (Player.Key == id) {
                return Player.Value;
            }
            string name;
            return Friends.TryGetValue(id, out name) ? name : null;
        }

        public static string TokenFor(string userId) {
            return TokenPrefix + userId;
        }

        /// <summary>Id of the user a token was given to; null for a token this server never gave.</summary>
        public static string OwnerOfToken(string token) {
            if (token == null || !token.StartsWith(TokenPrefix) || token.Length == TokenPrefix.Length) {
                return null;
            }
            return token.Substring(TokenPrefix.Length);
        }

        // The device keeps the session of the account that logged in, so a restart with the same
        // FB_USER starts logged in.
        private static string SessionFile {
            get { return Path.Combine(Application.persistentDataPath, "fb_session.txt"); }
        }

        public static AccessToken RestoreSession() {
            if (File.Exists(SessionFile) && File.ReadAllText(SessionFile).Trim() == Player.Key) {
                return new AccessToken(Player.Key);
            }
            return null;
        }

        public static void SaveSession(string userId) {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(SessionFile, userId);
        }

        public static void ClearSession() {
            if (File.Exists(SessionFile)) {
                File.Delete(SessionFile);
            }
        }

        private static KeyValuePair<string, string> Parse(string entry) {
            int colon = entry.IndexOf(':');
            string id = (colon < 0 ? entry : entry.Substring(0, colon)).Trim();
            string name = colon < 0 ? id : entry.Substring(colon + 1).Trim();
            return new KeyValuePair<string, string>(id, name);
        }
    }
}
