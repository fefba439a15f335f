using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Game over, the rate prompt, replay recording and the ads of the menu, the results screen and
/// the store, played through the scenes as the player builds them.
/// </summary>
public class EndGameTests
{
    // A Survival run in English with the tutorial closed; `before` runs on the fresh data first.
    static GameRun StartRun(Action<GameRun> before = null)
    {
        var game = GameRun.Launch();
        before?.Invoke(game);
        game.ToMenu().Do("click Menu SurvivalGame", "wait 2");
        return game;
    }

    // The run's points, as merges would add them.
    static void Score(GameRun game, int points)
    {
        game.Invoke(game.Call("GameStats", "GetInstance"), "AddScore", points);
    }

    // The circles escaping at the top take the three lives; the results screen fades in and settles.
    static string PlayToGameOver(GameRun game)
    {
        return game.Do("wait 16", "show");
    }

    static void SaveTimeAgo(GameRun game, string key, int minutes)
    {
        game.Call("SecureData", "Save", key, DateTime.UtcNow.AddMinutes(-minutes).ToString());
    }

    [Fact]
    public void GameOverShowsTheRunPostsItAndRetryOrMenuGoOn()
    {
        using var game = StartRun();
        Score(game, 60);
        string over = PlayToGameOver(game);

        Assert.Contains("EndGamePanel", over);
        Assert.Contains("label EndGameMode: Survival", over);
        Assert.Contains("label EndGameScore: 60", over);
        Assert.Contains("label EndGameCoinsReceived: +43", over);
        Assert.Contains("label EndGameCoinsTotal: 43", over);
        Assert.Contains("[gpg] achievement YOUR_ACHIEVEMENT_ID_1 100", over);
        Assert.Contains("[gpg] achievement YOUR_ACHIEVEMENT_ID_4 100", over);
        Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_5", over);
        Assert.Contains("[gpg] score YOUR_CLASSIC_LEADERBOARD_ID 60", over);
        Assert.Contains("label EndGameFacebookText: Click below to connect your Facebook", over);

        string ranked = game.Do("click EndGame LoginFacebook", "wait 1", "show");
        Assert.Matches(@"\[app42\] save \S+ Survival 10001 60", ranked);
        Assert.Contains("LeaderboardPanel", ranked);
        Assert.Contains("label CardScore: 60", ranked);
        Assert.DoesNotContain("EndGameFacebookText", ranked);

        // The shared image keeps the rank that came with the rankings: first, gold, the first colour.
        Assert.Contains("watermark: medal=medal_gold color=RGBA(0.200, 0.600, 1.000, 1.000)", game.Do("click EndGame TakeScreenshot", "show"));

        string retried = game.Do("click EndGame RetryButton", "wait 1", "show");
        Assert.DoesNotContain("EndGamePanel", retried);
        Assert.Contains("label ScoreLabel: 0", retried);
        Assert.Contains("lives: 3", retried);

        PlayToGameOver(game);
        Assert.Contains("scene: menu", game.Do("click EndGame MenuButton", "wait 2", "show"));
    }

    [Fact]
    public void ShareWritesAPngAndTheRatePromptComesOnceAfterFiftyCountedVisitsAndShares()
    {
        // 48 earlier visits; the menu visit makes 49.
        using var game = StartRun(g => g.Call("SecureData", "Save", "SK_PLAYER_RATE_VALUE", "48"));
        Score(game, 20);
        PlayToGameOver(game);

        string shared = game.Do("click EndGame TakeScreenshot", "show");
        Match share = Regex.Match(shared, @"\[share\] text=Check this out! Playing \S+ I scored 20 on Survival mode!(\S+) file=(\S+\.png) link=(\S+)");
        Assert.True(share.Success, shared);
        Assert.Equal(share.Groups[3].Value, share.Groups[1].Value);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(share.Groups[2].Value).Take(4));
        Assert.Contains("label WatermarkScore: 20", shared);
        Assert.DoesNotContain("Nice score!", shared);

        string asked = game.Do("click EndGame TakeScreenshot", "show");
        Assert.Contains("label PopupMessage: Nice score!\\nCould you, please, take some seconds to give us your rating?", asked);
        Assert.Contains("[url] " + share.Groups[3].Value, game.Do("click Popup Confirm"));
        Assert.DoesNotContain("Nice score!", game.Do("click EndGame TakeScreenshot", "show"));
    }

    [Fact]
    public void RecordingStartsPausesResumesAndLeavesAReplayToShare()
    {
        using var game = StartRun();
        Assert.Contains("record: white", game.Do("show"));

        string started = game.Do("click GameManager StartRecording", "show");
        Assert.Contains("[everyplay] recording started", started);
        Assert.Contains("record: red", started);
        string paused = game.Do("click GameManager StartRecording", "show");
        Assert.Contains("[everyplay] recording paused", paused);
        Assert.Contains("record: white", paused);
        string resumed = game.Do("click GameManager StartRecording", "show");
        Assert.Contains("[everyplay] recording resumed", resumed);
        Assert.Contains("record: red", resumed);

        string over = PlayToGameOver(game);
        Assert.Contains("[everyplay] metadata gamekind=Survival, score=0", over);
        Assert.Contains("[everyplay] recording stopped", over);
        Assert.Contains("label EndGameReplayLabel: Replay", over);
        Assert.Contains("[everyplay] sharing screen", game.Do("click EndGame EveryplayButton"));

        // A run not recorded leaves no replay.
        game.Do("click EndGame RetryButton");
        Assert.DoesNotContain("EndGameReplay", PlayToGameOver(game));

        // Logged out, the shared image waits for a login to show the picture: once after two game
        // overs, and not at all once the scene is left.
        int PictureWaits() => (game.Type("FacebookPlugin").GetField("OnUserIdSet").GetValue(game.Call("FacebookPlugin", "GetInstance")) as Delegate)
            ?.GetInvocationList().Count(d => d.Target.GetType().Name == "ScreenshotView") ?? 0;
        Assert.Equal(1, PictureWaits());
        game.Do("click EndGame MenuButton", "wait 2");
        Assert.Equal(0, PictureWaits());
    }

    [Fact]
    public void BannerShowsOutOfPlayInterstitialAndRewardVideoKeepTheirPace()
    {
        using var game = StartRun(g => {
            SaveTimeAgo(g, "SK_LAST_INTERSTITAL_SHOWED", 3);
            SaveTimeAgo(g, "SK_LAST_REWARDED_VIDEO_SHOWED", 10);
        });
        string first = PlayToGameOver(game);
        Assert.Contains("[ad] banner top shown", first);
        Assert.DoesNotContain("[ad] interstitial shown", first);
        Assert.Contains("label EndGameRewardVideoLabel: Free Coins", first);

        string watched = game.Do("click EndGame WatchVideo", "show");
        Assert.Contains("[ad] rewarded video shown", watched);
        Assert.DoesNotContain("EndGameRewardVideo", watched);
        int reward = int.Parse(Regex.Match(watched, @"label PopupMessage: (\d+) coins received!").Groups[1].Value);
        Assert.InRange(reward, 400, 599);
        Assert.Contains("label EndGameCoinsTotal: " + reward, game.Do("click Popup Confirm", "show"));

        // The second game over (the continue offer, now affordable, turned down) shows an
        // interstitial, the last one being 3 minutes ago; the video just watched keeps the reward
        // off for 5 minutes.
        string second = game.Do("click AppodealPlugin ShowBanner true", "click EndGame RetryButton", "wait 16", "click PopupAskContinue Cancel", "wait 1", "show");
        Assert.Contains("[ad] banner top hidden", second);
        Assert.Contains("[ad] banner bottom hidden", second);
        Assert.Contains("[ad] interstitial shown", second);
        Assert.DoesNotContain("EndGameRewardVideo", second);

        // Back in the menu the interstitial is tried again, too soon.
        string menu = game.Do("click EndGame MenuButton", "wait 2", "show");
        Assert.Contains("scene: menu", menu);
        Assert.DoesNotContain("[ad] interstitial shown", menu);
    }
}
