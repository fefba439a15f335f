/*
 * Drives the coin store, the Customize panel, the Remove Ads button and the continue offer through
 * clicks, with coins given up front through the store plugin's GiveItem and billing switched to
 * paid by StoreBilling.SetPaid. StartInMenu is the common entry point, and WaitFor polls the game
 * until a panel or label appears, so tests that run a game can wait for an offer without knowing
 * its exact time. Several tests relaunch the game to check that purchases and the equipped colour
 * survive a restart.
 */
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The coin store, Customize, Remove Ads and the continue offer, played through the scenes.
/// Billing answers cancelled unless the test pays with StoreBilling.SetPaid.
/// </summary>
public class StoreTests
{
    /// <summary>
    /// Green marks the equipped colour's button, White every other owned one.
    /// </summary>
    private const string Green = "RGBA(0.000, 1.000, 0.000, 1.000)";
    private const string White = "RGBA(1.000, 1.000, 1.000, 1.000)";

    private static GameRun StartInMenu(int coins = 0)
    {
        var game = GameRun.InMenu();
        // Coins are only given for a positive count; 0 adds nothing.
        if (coins > 0)
            game.Invoke(game.Call("SoomlaPlugin", "GetInstance"), "GiveItem", "coins", coins);
        return game;
    }

    /// <summary>Plays on in steps of 0.2 s until `show` prints the text; returns that show.</summary>
    private static string WaitFor(GameRun game, string text, int seconds)
    {
        // seconds * 5 steps of 0.2 s cover the given game time, e.g. 40 gives 200 polls; running
        // out throws an xUnit failure naming the text.
        for (int step = 0; step < seconds * 5; step++)
        {
            string shown = game.Do("wait 0.2", "show");
            if (shown.Contains(text))
                return shown;
        }
        throw new Xunit.Sdk.XunitException("never shown: " + text);
    }

    [Fact]
    public void StoreShowsCoinsAndPricesAndOnlyAPaidPackAddsItsCoins()
    {
        using var game = StartInMenu();

        string store = game.Do("click Menu Store", "show");
        Assert.Contains("StorePanel", store);
        Assert.Contains("label StoreCoins: 0", store);
        Assert.Contains("label StorePack1Price: $0.99", store);
        Assert.Contains("label StorePack2Price: $1.99", store);
        Assert.Contains("label StorePack3Price: $4.99", store);

        // A cancelled buy changes no coins and leaves no loading label behind.
        string unpaid = game.Do("click Store BuyItem coins_pack2", "show");
        Assert.Contains("[billing] buy coins_pack2 -> cancelled", unpaid);
        Assert.Contains("label StoreCoins: 0", unpaid);
        Assert.DoesNotContain("StoreLoadingLabel", unpaid);

        game.Call("Soomla.Store.StoreBilling", "SetPaid", true);
        string paid = game.Do("click Store BuyItem coins_pack2", "show");
        Assert.Contains("[billing] buy coins_pack2 -> paid", paid);
        // The paid second pack adds 15000 coins.
        Assert.Contains("label StoreCoins: 15000", paid);
        Assert.DoesNotContain("StoreLoadingLabel", paid);

        // Buying remove_ads from the store hides the top banner and its store label, and costs no
        // coins.
        string noAds = game.Do("click Store BuyItem remove_ads", "show");
        Assert.Contains("[ad] banner top hidden", noAds);
        Assert.DoesNotContain("StoreRemoveAdsLabel", noAds);
        Assert.Contains("label StoreCoins: 15000", noAds);
    }

    [Fact]
    public void StoreRewardVideoGives400To599CoinsThenWaitsFiveMinutes()
    {
        using var game = StartInMenu();
        // The last video was long ago: the first opening asks the time server, the next shows the button.
        game.Call("SecureData", "Save", "SK_LAST_REWARDED_VIDEO_SHOWED", "2020-01-01 00:00:00");
        Assert.DoesNotContain("StoreRewardVideoLabel", game.Do("click Menu Store", "show"));
        Assert.Contains("label StoreRewardVideoLabel: Free Coins", game.Do("wait 1", "click Store Dismiss", "click Menu Store", "show"));

        string video = game.Do("click Store RewardVideo", "show");
        Assert.Contains("[ad] rewarded video shown", video);
        // The amount is read from the popup, then checked to lie between 400 and 599.
        int coins = int.Parse(Regex.Match(video, @"label PopupMessage: (\d+) coins received!").Groups[1].Value);
        Assert.InRange(coins, 400, 599);
        Assert.DoesNotContain("StoreRewardVideoLabel", video);
        // The trailing \n keeps e.g. 450 from matching a longer number.
        Assert.Contains("label StoreCoins: " + coins + "\n", game.Do("click Popup Confirm", "show"));
        // Reopening a moment later, the button stays hidden because five minutes have not passed.
        Assert.DoesNotContain("StoreRewardVideoLabel", game.Do("wait 1", "click Store Dismiss", "click Menu Store", "show"));
    }

    [Fact]
    public void CustomizeBuysALockedColourAfterConfirmingEquipsOwnedOnesAndSendsTooFewCoinsToTheStore()
    {
        using var game = StartInMenu(600);

        string customize = game.Do("click Menu Customize", "show");
        Assert.Contains("label CustomizeCoins: 600", customize);
        Assert.Contains("button cs_bg_black: " + Green, customize);
        // Grey and red lead the locked list; red is bought next.
        Assert.Contains("locked: cs_bg_grey, cs_bg_red,", customize);

        Assert.Contains("label PopupMessage: Confirm purchase?", game.Do("click cs_bg_red SelectColor", "show"));
        string bought = game.Do("click Popup Confirm", "show");
        // Red costs 500: 600 coins become 100, red is equipped and black turns White.
        Assert.Contains("label CustomizeCoins: 100", bought);
        Assert.Contains("button cs_bg_red: " + Green, bought);
        Assert.Contains("button cs_bg_black: " + White, bought);
        // With red owned, orange moves up into the locked list after grey.
        Assert.Contains("locked: cs_bg_grey, cs_bg_orange,", bought);
        Assert.Contains("background: RGBA(0.250, 0.000, 0.000, 1.000)", bought);

        // Grey costs more than the 100 coins left, so the popup refuses it.
        string tooFew = game.Do("click cs_bg_grey SelectColor", "show");
        Assert.Contains("label PopupMessage: Not enough coins.", tooFew);
        string store = game.Do("click Popup Confirm", "show");
        // Confirming the refusal opens the store with the coin total unchanged.
        Assert.Contains("panels: MainPanel, StorePanel\n", store);
        Assert.Contains("label StoreCoins: 100", store);

        // The equipped colour is saved: a restart paints it, and the owned black is equipped again.
        using var again = game.Relaunch();
        // After the restart red is still equipped and painted on the background.
        string restarted = again.Do("wait 3", "click Menu Customize", "show");
        Assert.Contains("button cs_bg_red: " + Green, restarted);
        Assert.Contains("background: RGBA(0.250, 0.000, 0.000, 1.000)", restarted);
        string black = again.Do("click cs_bg_black SelectColor", "show");
        Assert.Contains("button cs_bg_black: " + Green, black);
        Assert.Contains("button cs_bg_red: " + White, black);
        Assert.Contains("background: RGBA(0.000, 0.000, 0.000, 1.000)", black);
    }

    [Fact]
    public void RemoveAdsStaysUnpaidAndOncePaidTheButtonAndBannerGoForGood()
    {
        using var game = StartInMenu();

        string unpaid = game.Do("click Menu RemoveAds", "show");
        Assert.Contains("[billing] buy remove_ads -> cancelled", unpaid);
        Assert.Contains("label RemoveAdsButtonLabel: Remove Ads", unpaid);
        // A cancelled buy leaves no loading screen up.
        Assert.DoesNotContain("LoadingScreen", unpaid);

        game.Call("Soomla.Store.StoreBilling", "SetPaid", true);
        string paid = game.Do("click Menu RemoveAds", "show");
        Assert.Contains("[billing] buy remove_ads -> paid", paid);
        Assert.Contains("[ad] banner top hidden", paid);
        Assert.DoesNotContain("RemoveAdsButtonLabel", paid);
        Assert.DoesNotContain("LoadingScreen", paid);

        using var again = game.Relaunch();
        string restarted = again.LaunchOutput + again.Do("wait 3", "show");
        // After the paid restart the banner is never shown and the button stays gone.
        Assert.DoesNotContain("[ad] banner top shown", restarted);
        Assert.DoesNotContain("RemoveAdsButtonLabel", restarted);
    }

    [Fact]
    public void SurvivalOfferRevivesFor250TimesAskedAndAPackBoughtInItPaysTheNextOne()
    {
        using var game = StartInMenu(300);
        game.Do("click Menu SurvivalGame");

        string offer = WaitFor(game, "AskContinuePanel", 40);
        Assert.Contains("label AskContinueTitle: Revive", offer);
        Assert.Contains("label AskContinueDescription: Buy for 250", offer);
        // The offer appears once the last life is lost.
        Assert.Contains("lives: 0", offer);
        string revived = game.Do("click PopupAskContinue Confirm", "show");
        Assert.Contains("panels: GameplayGroup\n", revived);
        Assert.Contains("lives: 3", revived);
        // Reviving restores 3 lives and starts from a board with no circles.
        Assert.DoesNotContain("circle ", revived);

        // 50 coins left: the second offer costs 500 and leads to the coin pack.
        Assert.Contains("Buy for 500", WaitFor(game, "AskContinuePanel", 40));
        // The 3 s wait stays inside the offer's 5 s; with 50 coins the 500 price is refused.
        Assert.Contains("label PopupMessage: Not enough coins.", game.Do("wait 3", "click PopupAskContinue Confirm", "show"));
        game.Call("Soomla.Store.StoreBilling", "SetPaid", true);
        // The paid first pack gives 5000 coins.
        string pack = game.Do("click Popup Confirm", "show");
        Assert.Contains("[billing] buy coins_pack1 -> paid", pack);
        Assert.Contains("label PopupMessage: 5000 coins received!", pack);

        // Confirming starts the 5 s again: 4 s on, the offer is still open and now paid.
        Assert.Contains("AskContinuePanel", game.Do("click Popup Confirm", "wait 4", "show"));
        // With 5050 coins the second revive goes through and lives are back to 3.
        string second = game.Do("click PopupAskContinue Confirm", "show");
        Assert.Contains("panels: GameplayGroup\n", second);
        Assert.Contains("lives: 3", second);
    }

    [Fact]
    public void TimedOfferAdds30SecondsAndUnansweredForFiveSecondsEndsTheRun()
    {
        using var game = StartInMenu(250);
        game.Do("click Menu TimedGame");

        string offer = WaitFor(game, "AskContinuePanel", 70);
        Assert.Contains("label AskContinueTitle: Extra Time (30 secs)", offer);
        Assert.Contains("label AskContinueDescription: Buy for 250", offer);
        // The Timed offer appears when the timer reaches 0.
        Assert.Contains("timer: 0", offer);
        string more = game.Do("click PopupAskContinue Confirm", "show");
        Assert.Contains("panels: GameplayGroup\n", more);
        // The 30 added seconds already read 29 by the next show.
        Assert.Contains("timer: 29", more);

        // No coins left, but a second offer comes as one was taken; the unpaid pack gives nothing,
        // and the countdown stands still while the popup is open.
        Assert.Contains("Buy for 500", WaitFor(game, "AskContinuePanel", 35));
        // 4 s pass before Confirm; the 3 s with the popup open are not counted, so the offer is
        // still up.
        Assert.Contains("Not enough coins.", game.Do("wait 4", "click PopupAskContinue Confirm", "wait 3", "show"));
        string unpaid = game.Do("click Popup Confirm", "show");
        Assert.Contains("[billing] buy coins_pack1 -> cancelled", unpaid);
        Assert.Contains("AskContinuePanel", unpaid);

        // 1.5 s more makes 4 + 1.5 = 5.5 s of countdown, past the 5 s, so the run ends on the end
        // screen.
        string over = game.Do("wait 1.5", "show");
        Assert.Contains("panels: GameplayGroup, EndGamePanel\n", over);
        // The end screen shows no coins, as the only 250 went on the first extra time.
        Assert.Contains("label EndGameCoinsTotal: 0", over);
    }

    [Fact]
    public void NoOfferUnder250CoinsAndUnder100Points()
    {
        // 249 coins is one short of the 250 price, so no offer is made and the run goes straight
        // to the end screen with its coins untouched.
        using var game = StartInMenu(249);
        game.Do("click Menu SurvivalGame");

        string over = WaitFor(game, "lives: 0", 40);
        Assert.Contains("panels: GameplayGroup, EndGamePanel\n", over);
        Assert.Contains("label EndGameCoinsTotal: 249", over);
    }
}
