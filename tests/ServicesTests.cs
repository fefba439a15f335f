/*
 * Plays the menu and runs while the game talks to its Facebook, push, scoreboard, billing and
 * Google Play Games layers, each of which prints a bracketed line such as [fb] or [push] into the
 * output the tests read. A test sets up its world first: server scores are written to a file in
 * the run's data directory, friends come from the FB_FRIENDS setting passed to InMenu, and push
 * players can be appended to a players file. The logged-in player has id 10001, which is why
 * server lines for 10001 become the player's own scores. PlaySurvival is the shared way to finish
 * a run with a chosen score.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Facebook, scoreboard, push notifications and Google Play Games, played through the menu and a run.
/// </summary>
public class ServicesTests
{
    /// <summary>
    /// Friend ids with display names, comma-separated id:name pairs; id 20000, used in the server
    /// scores, is not among them.
    /// </summary>
    private const string Friends = "FB_FRIENDS=10002:Ana,10003:Bruno";

    // Scores the server holds, "Kind<TAB>user<TAB>score" a line, filed under the game's name for the kind.
    private static void ServerScores(GameRun game, params string[] lines)
    {
        // WriteAllLines replaces the whole file, so each call sets the complete server state.
        File.WriteAllLines(Path.Combine(game.DataDir, "app42_scores.txt"), lines.Select(line =>
        {
            // The text before the first tab is parsed as a GameManager+kind and renamed through
            // GetScoreName, then the rest of the line, tab included, is appended unchanged; e.g.
            // "Survival\t10002\t40" becomes that name plus "\t10002\t40". A line without a tab
            // makes IndexOf return -1 and Substring throw.
            string kind = line.Substring(0, line.IndexOf('\t'));
            return game.Call("LeaderboardController", "GetScoreName", Enum.Parse(game.Type("GameManager+kind"), kind)) + line.Substring(kind.Length);
        }));
    }

    // A Survival run that scores the given points and ends by losing its lives.
    private static string PlaySurvival(GameRun game, int points)
    {
        string output = game.Do("click Menu SurvivalGame", "wait 5");
        // Points go straight into GameStats through AddScore; the 40 s wait that follows lets the
        // run lose its lives and reach the end screen, and both outputs are joined so assertions
        // see the whole run.
        game.Invoke(game.Call("GameStats", "GetInstance"), "AddScore", points);
        return output + game.Do("wait 40", "show");
    }

    [Fact]
    public void OptionsToggleSoundNotificationsLanguageAndFacebookAndOpenPages()
    {
        using var game = GameRun.InMenu();
        string shown = game.Do("click Menu Options", "show");
        // First opening of Options: subscribed, sound and notifications on, usa flag and logged
        // out.
        Assert.Contains("[push] subscription player-1 on", shown);
        Assert.Contains("icon SoundIcon: sound_on", shown);
        Assert.Contains("icon NotificationIcon: notification_on", shown);
        Assert.Contains("icon FlagIcon: flag_usa", shown);
        Assert.Contains("label FacebookButtonLabel: Login", shown);

        // One click each flips sound, notifications and language and logs in; the switch to br
        // also translates labels, which is why the button then reads Sair and, after logout,
        // Entrar.
        shown = game.Do("click Options SoundOnOff", "click Options NotificatoinOnOff", "click Options SwitchLanguage",
            "click Options LoginFacebook", "show");
        // Turning notifications off turns the push subscription off, and logging in tags the same
        // device with the Facebook id.
        Assert.Contains("[push] subscription player-1 off", shown);
        Assert.Contains("[fb] login 10001 Player", shown);
        Assert.Contains("[push] tag player-1 facebook_id=10001", shown);
        Assert.Contains("icon SoundIcon: sound_off", shown);
        Assert.Contains("icon NotificationIcon: notification_off", shown);
        Assert.Contains("icon FlagIcon: flag_br", shown);
        Assert.Contains("label OptionsTitle: Opções", shown);
        Assert.Contains("label FacebookButtonLabel: Sair", shown);

        string pages = game.Do("click Options RestorePurchases", "click Options ShowFacebookPage",
            "click Options ShowSupportPage", "click Options ShowEveryplayPage");
        Assert.Contains("[billing] restore", pages);
        Assert.Contains("[url] https://social.example/gamepage", pages);
        Assert.Contains("[url] https://support.example/", pages);
        Assert.Contains("[url] https://videos.example/gamepage", pages);

        shown = game.Do("click Options LoginFacebook", "show");
        Assert.Contains("[fb] logout", shown);
        Assert.Contains("label FacebookButtonLabel: Entrar", shown);
    }

    [Fact]
    public void PushRegistersOnceAndARestartLoggedInTagsTheSameDevice()
    {
        using var game = GameRun.Launch();
        string picked = game.Do("wait 1", "click LanguageMenu SwitchLanguage br", "click LanguageMenu SwitchLanguage usa", "wait 2");
        // Picking two languages in a row still registers push exactly once.
        Assert.Single(Regex.Matches(picked, @"\[push\] registered"));
        game.Do("click TutorialView Hidetutorial", "click Menu Options", "click Options NotificatoinOnOff",
            "click Options SoundOnOff", "click Options LoginFacebook");

        // Relaunch keeps saved data: the same player-1 registers again with notifications off, is
        // re-tagged with the Facebook id, and no second device id appears.
        using var again = game.Relaunch();
        string output = again.LaunchOutput + again.Do("wait 3", "click Menu Options", "show");
        Assert.Contains("[push] registered player-1 off", output);
        Assert.Contains("[push] tag player-1 facebook_id=10001", output);
        Assert.DoesNotContain("player-2", output);
        Assert.Contains("icon SoundIcon: sound_off", output);
        Assert.Contains("icon NotificationIcon: notification_off", output);
        // The label reads Logout in English because usa was the last language picked.
        Assert.Contains("label FacebookButtonLabel: Logout", output);
    }

    [Fact]
    public void LeaderboardsAskForLoginThenShowBestScoresAndRankedFriendsAndWorldLists()
    {
        using var game = GameRun.InMenu(Friends);
        // 10001 is the logged-in player; 20000 has the world best but is not a friend.
        ServerScores(game, "Survival\t10002\t40", "Survival\t10003\t90", "Survival\t20000\t500",
            "Survival\t10001\t55", "Timed\t10001\t33");

        string shown = game.Do("click Menu Leaderboards", "show");
        // Before login the leaderboards only prompt for Facebook.
        Assert.Contains("label LeaderboardLoginText: Click below to connect your Facebook", shown);

        shown = game.Do("click LeaderboardMode LoginFacebook", "wait 1", "show");
        Assert.DoesNotContain("LeaderboardLoginText", shown);
        // Each best score is the server's line for 10001 in that kind.
        Assert.Contains("label SurvivalBestScore: 55", shown);
        Assert.Contains("label TimedBestScore: 33", shown);

        shown = game.Do("click LeaderboardMode SurvivalScoreButton", "wait 1", "show");
        Assert.Contains("panels: MainPanel, LeaderboardPanel", shown);
        // The friends list ranks the player and friends by score, highest first, leaving out
        // 20000; carriage returns are removed so the multi-line text matches whatever line ending
        // the output uses.
        Assert.Contains("label LeaderboardTitle: Friends\nlabel CardRank: 1\nlabel CardName: Bruno\nlabel CardScore: 90\n"
            + "label CardRank: 2\nlabel CardName: Player\nlabel CardScore: 55\nlabel CardRank: 3\nlabel CardName: Ana\nlabel CardScore: 40\n",
            shown.Replace("\r", ""));

        shown = game.Do("click LeaderboardView GlobalLeaderboards", "show");
        Assert.Contains("label LeaderboardTitle: World\nlabel CardRank: 1\n", shown.Replace("\r", ""));
        // The world list includes every server score, 500 first, so it needs four cards.
        Assert.Contains("label CardScore: 500\nlabel CardRank: 2\nlabel CardName: Bruno\nlabel CardScore: 90\nlabel CardRank: 3\n"
            + "label CardName: Player\nlabel CardScore: 55\nlabel CardRank: 4\nlabel CardName: Ana\nlabel CardScore: 40\n", shown.Replace("\r", ""));

        // The world list needed a fourth card; back on the friends tab it is hidden again.
        shown = game.Do("click LeaderboardView FriendsLeaderboards", "show");
        Assert.Contains("label CardName: Ana\nlabel CardScore: 40\n", shown.Replace("\r", ""));
        Assert.DoesNotContain("CardRank: 4", shown);
    }

    [Fact]
    public void AFailedLoginKeepsTheLoginPromptAndLabel()
    {
        using var game = GameRun.InMenu();
        // FailNextLogin is a static field set by reflection; it is set again before the login from
        // Options.
        game.Type("Facebook.Unity.FB").GetField("FailNextLogin").SetValue(null, true);
        string shown = game.Do("click Menu Leaderboards", "click LeaderboardMode LoginFacebook", "wait 1", "show");
        Assert.Contains("[fb] login -> cancelled", shown);
        Assert.Contains("label LeaderboardLoginText:", shown);
        // A failed login leads to no push tag.
        Assert.DoesNotContain("[push] tag", shown);

        game.Type("Facebook.Unity.FB").GetField("FailNextLogin").SetValue(null, true);
        shown = game.Do("click Menu Options", "click Options LoginFacebook", "show");
        Assert.Contains("[fb] login -> cancelled", shown);
        Assert.Contains("label FacebookButtonLabel: Login", shown);
    }

    [Fact]
    public void BeatingAFriendAsksToNotifyThemAndTheWorldLeaderIsNotified()
    {
        using var game = GameRun.InMenu(Friends);
        // 20000 holds the world best of 50 and a friend holds 40; both get push players below so
        // notifications can reach them.
        ServerScores(game, "Survival\t20000\t50", "Survival\t10002\t40");
        File.AppendAllLines(Path.Combine(game.DataDir, "onesignal_players.txt"),
            new[] { "player-2\ton\tfacebook_id=10002", "player-3\ton\tfacebook_id=20000" });
        game.Do("click Menu Options", "click Options LoginFacebook", "click Options CloseOptions");

        string shown = PlaySurvival(game, 60);
        Assert.Contains("label EndGameScore: 60", shown);
        // The save line's second field is matched with \S+ because it is not fixed here.
        Assert.Matches(@"\[app42\] save \S+ Survival 10001 60", shown);
        Assert.Contains("[gpg] score YOUR_CLASSIC_LEADERBOARD_ID 60", shown);
        // Beating the world best notifies its holder at once, without asking.
        Assert.Contains("[push] notify 20000 -> player-3: en=Someone beat your world best score in the Survival mode", shown);
        // Beating a friend first asks in a popup; the name is wrapped in a colour tag.
        Assert.Contains("label PopupMessage: You beat <color=#00ff00ff>Ana</color> ! Would you like to send a notification?", shown);

        string sent = game.Do("click Popup Confirm");
        // Confirming sends one notification carrying both the English and the Portuguese text.
        Assert.Contains("[push] notify 10002 -> player-2: en=Hey! Player got your leaderboard position in the Survival mode!"
            + " | pt=Opa! Player pegou o seu lugar na pontuação no modo Survival!", sent);
    }

    [Fact]
    public void NobodyIsNotifiedForFriendsAlreadyBelowOrAWorldLeadThePlayerHolds()
    {
        using var game = GameRun.InMenu(Friends);
        // The player already holds the world best of 50 and the only friend on the server has 40,
        // so scoring 70 beats nobody new.
        ServerScores(game, "Survival\t10001\t50", "Survival\t10002\t40");
        game.Do("click Menu Options", "click Options LoginFacebook", "click Options CloseOptions");

        string shown = PlaySurvival(game, 70);
        Assert.Matches(@"\[app42\] save \S+ Survival 10001 70", shown);
        Assert.DoesNotContain("[push] notify", shown);
        Assert.DoesNotContain("label PopupMessage", shown);
        // The list shown after the run already ranks the player first with the new 70.
        Assert.Contains("label CardRank: 1\nlabel CardName: Player\nlabel CardScore: 70\n", shown.Replace("\r", ""));
    }

    [Fact]
    public void GooglePlayGamesSignsInThenOpensThePanelAndItsScreens()
    {
        using var game = GameRun.InMenu();
        string shown = game.Do("click Menu GC", "show");
        Assert.Contains("[gpg] sign-in ok", shown);
        Assert.Contains("panels: MainPanel, GameCenterPanel", shown);

        string screens = game.Do("click GameCenterView ShowGCLeaderboard", "click GameCenterView ShowGCAchievment");
        Assert.Contains("[gpg] leaderboards shown", screens);
        Assert.Contains("[gpg] achievements shown", screens);
    }

    [Fact]
    public void SignedOutOfGooglePlayGamesNoPanelOpensAndNothingIsPosted()
    {
        // This setting makes the Google Play Games sign-in refuse.
        using var game = GameRun.InMenu("GPG_REFUSE_SIGN_IN=1");
        string shown = game.Do("click Menu GC", "show");
        Assert.Contains("[gpg] sign-in refused", shown);
        Assert.DoesNotContain("GameCenterPanel", shown);

        string run = PlaySurvival(game, 60);
        Assert.Contains("label EndGameScore: 60", run);
        // Signed out, the run posts no achievement and no score.
        Assert.DoesNotContain("[gpg] achievement", run);
        Assert.DoesNotContain("[gpg] score", run);
    }

    [Fact]
    public void FacebookInviteSendsTheInviteLink()
    {
        using var game = GameRun.InMenu();
        Assert.Contains("[fb] invite https://fb.me/", game.Do("click Menu FacebookInvite"));
    }
}
