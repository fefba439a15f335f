// Stand-in for Facebook's servers: the accounts the FB_USER / FB_FRIENDS settings describe, every account that logged in, tokens and the saved session.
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

        /// <summary>Name of the player, a friend or an account that logged in here; null for anyone else.</summary>
        public static string NameOf(string id) {
            if (Player.Key == id) {
                return Player.Value;
            }
            string name;
            if (Friends.TryGetValue(id, out name)) {
                return name;
            }
            return Accounts.TryGetValue(id, out name) ? name : null;
        }

        // The accounts that logged in on this data folder, "id:Name" a line.
        private static string AccountsFile {
            get { return Path.Combine(Application.persistentDataPath, "fb_accounts.txt"); }
        }

        private static Dictionary<string, string> Accounts {
            get {
                var accounts = new Dictionary<string, string>();
                if (File.Exists(AccountsFile)) {
                    foreach (string line in File.ReadAllLines(AccountsFile)) {
                        var account = Parse(line);
                        accounts[account.Key] = account.Value;
                    }
                }
                return accounts;
            }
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
            var accounts = Accounts;
            accounts[userId] = Player.Value;
            var lines = new List<string>();
            foreach (var account in accounts) {
                lines.Add(account.Key + ":" + account.Value);
            }
            File.WriteAllLines(AccountsFile, lines);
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
