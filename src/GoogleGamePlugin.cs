/*
 * Keeps one persistent Unity component that sets up Google Play Games as Unity's Social platform
 * and posts achievements and scores to it. Awake of the first instance configures and activates
 * the platform, then signs in automatically unless a saved flag says not to. Login records the
 * outcome in that flag, so a failed or refused sign-in stops automatic sign-in on later launches
 * until a manual Login succeeds. Posting is skipped silently when no user is signed in, while the
 * two UI methods sign in first.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GoogleGamePlugin : MonoBehaviour {

    private static GoogleGamePlugin s_instance;

    public static GoogleGamePlugin GetInstance() {

        if (s_instance == null) {

            var go = new GameObject("GoogleGamePlugin");
            go.AddComponent<GoogleGamePlugin>();
        }

        return s_instance;
    }

    private bool looged = false;

    void Awake() {
        if (s_instance == null) {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
            PlayGamesPlatform.InitializeInstance(config);

            PlayGamesPlatform.DebugLogEnabled = true;
            // Activate the Google Play Games platform
            PlayGamesPlatform.Activate();
            // The flag defaults to false, so the first launch tries to sign in.
            if(!SecureData.Get("SK_GC_DONT_AUTO_LOGIN", false)) { 
                Login(delegate (bool success) {
                    SecureData.Save("SK_GC_DONT_AUTO_LOGIN", !success);
                });
            }
        }
    }

    public void Login(Action<bool> doAfterInit) {
        if (!Social.localUser.authenticated) {
            // authenticate user:
            Social.localUser.Authenticate((bool success) => {
                SecureData.Save("SK_GC_DONT_AUTO_LOGIN", !success);
                doAfterInit(success);
            });
        }
        else {
            doAfterInit(true);
        }
    }

    /// <summary>
    /// Unity's ReportProgress takes a percentage, so the default of 100 reports the achievement as
    /// complete.
    /// </summary>
    public void PostAchievement(string id, float amount = 100f) {

        if (Social.localUser.authenticated) {
            Social.ReportProgress(id, amount, (bool success) => {

            });
        }
    }

    public void PostLeaderboard(GameManager.kind gameKind, int score) {

        if (Social.localUser.authenticated) {

            // Any kind other than Survival goes to the second leaderboard.
            string id = (gameKind == GameManager.kind.Survival) ? "YOUR_CLASSIC_LEADERBOARD_ID" : "YOUR_OTHER_LEADERBOARD_ID";

            Social.ReportScore(score, id, (bool success) => {
            });
        }

    }

    public void ShowLb() {

        Login(delegate (bool success) {

            if (success) {
                Social.ShowLeaderboardUI();
            }
        });
    }

    public void ShowAchiv() {
        Login(delegate (bool success) {

            if (success) {
              		Social.ShowAchievementsUI();
            }
        });
    }
}
