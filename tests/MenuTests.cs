/*
 * Plays the menu flow through GameRun commands and checks the show text, statics read by name and
 * the prefs file written to DataDir. Most tests launch fresh, pick a language with InMenu, act,
 * then Relaunch from that run to see what was saved come back. Bubbles reads the background bubble
 * lines of a show as y and colour.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Launch, language, the main menu, the background and saved data, played through the player's
/// commands.
/// </summary>
public class MenuTests
{
    [Fact]
    public void FirstLaunchOpensThePickerOnARevealedScreenAndASavedLanguageAndSoundGoStraightToTheMenu()
    {
        using var game = GameRun.Launch();
        string shown = game.Do("wait 1", "show");
        Assert.Contains("scene: preload", shown);
        // The trailing newline makes LanguagePanel the only open panel, not just the first.
        Assert.Contains("panels: LanguagePanel\n", shown);

        game.Do("click LanguageMenu SwitchLanguage usa", "wait 2", "click Menu Options", "click Options SoundOnOff");

        using var again = game.Relaunch();
        shown = again.Do("wait 1", "show");
        Assert.Contains("scene: menu", shown);
        Assert.DoesNotContain("LanguagePanel", shown);
        // Sound was switched off in the first run, so a volume of 0 after the relaunch shows the
        // setting was reloaded.
        Assert.Equal(0f, again.Get("UnityEngine.AudioListener", "volume"));
    }

    [Fact]
    public void APickedLanguageLabelsTheMenuAndOutlivesARestartAndOptionsSwitchesIt()
    {
        using var game = GameRun.Launch();
        string shown = InMenu(game, "br");
        Assert.Contains("label SurvivalButtonLabel: Sobrevivência", shown);
        Assert.Contains("label Title: Jogue", shown);

        using var again = game.Relaunch();
        Assert.Contains("label SurvivalButtonLabel: Sobrevivência", again.Do("wait 1", "show"));

        // From Portuguese, Options switches to usa: the labels, the flag icon and the saved
        // SK_LANGUAGE all follow.
        shown = again.Do("click Menu Options", "click Options SwitchLanguage", "show");
        Assert.Contains("label SurvivalButtonLabel: Survival", shown);
        Assert.Contains("label OptionsTitle: options", shown);
        Assert.Contains("icon FlagIcon: flag_usa", shown);
        Assert.Equal("usa", again.Call("SecureData", "Get", "SK_LANGUAGE", ""));
    }

    [Fact]
    public void TheMenuOpensOnTheMainPanelWithTheTutorialOnTheFirstVisitOnlyAndEscapeClosesPanels()
    {
        using var game = GameRun.Launch();
        Assert.Contains("panels: MainPanel, TutorialPanel\n", InMenu(game));
        Assert.Contains("panels: MainPanel\n", game.Do("click TutorialView Hidetutorial", "show"));
        Assert.Contains("panels: MainPanel, OptionsPanel\n", game.Do("click Menu Options", "show"));
        Assert.Contains("panels: MainPanel\n", game.Do("key escape", "show"));

        using var again = game.Relaunch();
        // The tutorial was seen in the first run, so the relaunched menu opens without it.
        Assert.Contains("panels: MainPanel\n", again.Do("wait 1", "show"));
    }

    [Fact]
    public void BackgroundBubblesRiseInTheEquippedColourFlashOnExplosionAndReviveAndTakeAPowerUpsPaint()
    {
        using var game = GameRun.Launch();
        var before = Bubbles(InMenu(game));
        var after = Bubbles(game.Do("wait 0.5", "show"));
        Assert.NotEmpty(before);
        // Zip pairs bubbles in show order, and every one must be higher after half a second.
        Assert.All(before.Zip(after), pair => Assert.True(pair.Second.y > pair.First.y));
        Assert.All(after, b => Assert.Equal("RGBA(1.000, 1.000, 1.000, 0.300)", b.color));

        const string red = "background: RGBA(0.250, 0.000, 0.000, 1.000)";
        // Granting cs_bg_red is what lets Customize select it.
        game.Call("Soomla.Store.StoreInventory", "GiveItem", "cs_bg_red", 1);
        Assert.Contains(red, game.Do("click TutorialView Hidetutorial", "click Menu Customize", "click cs_bg_red SelectColor", "show"));
        Assert.Contains(red, game.Do("click Customize Dismiss", "click Menu SurvivalGame", "wait 2", "show"));

        object manager = game.Call("GameManager", "GetInstance");
        // Each flash turns the background white by 0.3 s and back to red by 0.7 s.
        foreach (string flash in new[] { "Explode", "ReviveGame" })
        {
            game.Invoke(manager, flash);
            Assert.Contains("background: RGBA(1.000, 1.000, 1.000, 1.000)", game.Do("wait 0.3", "show"));
            Assert.Contains(red, game.Do("wait 0.4", "show"));
        }

        // A double points bubble taken: the background bubbles are tinted for its 5 s.
        object spawner = game.Call("CircleSpawner", "GetInstance");
        // m_powerUps is private, so it is read by reflection with NonPublic | Instance. Its first
        // entry is the power-up spawned below.
        object doublePoints = ((IList)spawner.GetType().GetField("m_powerUps", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawner))[0];
        // Vector2 is built from game.Type, since the game's UnityEngine types are reached by name.
        // Activator picks the (float, float) constructor.
        game.Invoke(spawner, "SpawnCirclePowerUpAtLocation", Activator.CreateInstance(game.Type("UnityEngine.Vector2"), 0f, -600f), doublePoints);
        // Single both finds the spawned power-up circle and fails if any other circle carries one.
        object circle = ((IList)spawner.GetType().GetProperty("Circles").GetValue(spawner)).Cast<object>()
            .Single(c => c.GetType().GetProperty("PowerUp").GetValue(c) != null);
        game.Invoke(circle, "PickUpCircle");
        Assert.All(Bubbles(game.Do("wait 0.1", "show")), b => Assert.Equal("RGBA(1.000, 0.900, 0.500, 0.650)", b.color));
        Assert.All(Bubbles(game.Do("wait 5", "show")), b => Assert.Equal("RGBA(1.000, 1.000, 1.000, 0.300)", b.color));

        using var again = game.Relaunch();
        // The selected background colour is saved and shown again at the next start.
        Assert.Contains(red, again.Do("wait 1", "show"));
    }

    [Fact]
    public void SettingsAreSavedEncryptedAndReadBackAtTheNextStart()
    {
        using var game = GameRun.Launch();
        InMenu(game);
        game.Do("click Menu Options", "click Options NotificatoinOnOff");

        string prefs = File.ReadAllText(Path.Combine(game.DataDir, "playerprefs.txt"));
        // The prefs file must hold neither the key names nor the values set above in plain text:
        // the usa language and the notification switch's false.
        Assert.DoesNotContain("SK_", prefs);
        Assert.DoesNotContain("usa", prefs);
        Assert.DoesNotContain("false", prefs);

        using var again = game.Relaunch();
        string shown = again.Do("wait 1", "click Menu Options", "show");
        // After the restart, the notification off setting is read back and applied to both the
        // push subscription and the icon.
        Assert.Contains("[push] subscription player-1 off", shown);
        Assert.Contains("icon NotificationIcon: notification_off", shown);
    }

    // Picks a language on a first launch and waits for the menu.
    static string InMenu(GameRun game, string language = "usa")
    {
        return game.Do("wait 1", "click LanguageMenu SwitchLanguage " + language, "wait 2", "show");
    }

    static (int y, string color)[] Bubbles(string shown)
    {
        // The colour contains spaces, so (.*) takes everything up to the last " sprite=" on the
        // line. x is matched but not kept.
        return Regex.Matches(shown, @"^bubble x=-?\d+ y=(-?\d+) color=(.*) sprite=", RegexOptions.Multiline)
            .Select(m => (int.Parse(m.Groups[1].Value), m.Groups[2].Value)).ToArray();
    }
}
