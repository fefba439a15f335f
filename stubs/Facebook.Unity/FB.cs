// Stand-in for the Facebook SDK for Unity: the FB entry points (init, login, logout, graph API, app invite).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {

    /// <summary>
    /// Answers at once (the real SDK answers later; FacebookPlugin copes with both).
    /// Graph paths known: "/{id}" (name of the player, a friend or an account that logged in here)
    /// and "/{id}/picture..." (a blank 50x50 texture), both only while logged in.
    /// </summary>
    public static class FB {

        /// <summary>Test hook: when set, the next login fails as if the user cancelled it; cleared by that login.</summary>
        public static bool FailNextLogin;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete) {
            IsInitialized = true;
            AccessToken.CurrentAccessToken = FacebookServer.RestoreSession();
            if (onInitComplete != null) {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
            CheckInitialized();
            var result = new FacebookResult();
            if (FailNextLogin) {
                FailNextLogin = false;
                result.Error = "User cancelled login";
                Console.WriteLine("[fb] login -> cancelled");
            }
            else {
                var player = FacebookServer.Player;
                AccessToken.CurrentAccessToken = new AccessToken(player.Key);
                FacebookServer.SaveSession(player.Key);
                result.AccessToken = AccessToken.CurrentAccessToken;
                Console.WriteLine("[fb] login " + player.Key + " " + player.Value);
            }
            if (callback != null) {
                callback(result);
            }
        }

        public static void LogOut() {
            CheckInitialized();
            if (IsLoggedIn) {
                AccessToken.CurrentAccessToken = null;
                FacebookServer.ClearSession();
                Console.WriteLine("[fb] logout");
            }
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback) {
            CheckInitialized();
            var result = new FacebookResult();
            string path = query.Split('?')[0].Trim('/');
            string[] parts = path.Split('/');
            string name = FacebookServer.NameOf(parts[0]);

            if (!IsLoggedIn) {
                result.Error = "An active access token must be used to query information about the user";
            }
            else if (name == null) {
                result.Error = "Object with ID '" + parts[0] + "' does not exist";
            }
            else if (parts.Length == 1) {
                result.ResultDictionary = new Dictionary<string, object> { { "id", parts[0] }, { "name", name } };
            }
            else if (parts.Length == 2 && parts[1] == "picture") {
                result.Texture = new Texture2D(50, 50);
            }
            else {
                result.Error = "Unknown path components: /" + path;
            }

            if (callback != null) {
                callback(result);
            }
        }

        public static class Mobile {

            public static void AppInvite(Uri appLinkUrl) {
                CheckInitialized();
                Console.WriteLine("[fb] invite " + appLinkUrl);
            }
        }

        private static void CheckInitialized() {
            if (!IsInitialized) {
                throw new InvalidOperationException("FB.Init() has not been called");
            }
        }
    }
}
