/*
 * Drives the game's scripts through GameRun, whose Do plays text commands such as wait, show,
 * click and press, and whose Call, Invoke and Get reach game types and objects by name. Tests
 * check the text that show returns, parsed by Circles and Panels, or objects read back by
 * reflection through Prop and LiveNames. Each run is disposed by its using declaration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The engine and tween stand-ins running the game's own scripts as the engine would: the
/// transition tweens, scene loads, the circles' coroutines, pool and triggers, saved data.
/// </summary>
public class EngineTests
{
    [Fact]
    public void TransitionDismissHidesTheCoverAndBlackoutRunsItsActionOnceTheFadeIsDone()
    {
        using var game = GameRun.Launch();

        // First launch: Preload dismisses the cover, which stays up until its 0.2 s fade ends.
        Assert.Contains("Transition", Panels(game.Do("wait 0.1", "show")));
        Assert.DoesNotContain("Transition", Panels(game.Do("wait 0.2", "show")));

        int runs = 0;
        // A lambda has no type of its own, so the cast turns it into a delegate that Invoke can
        // hand to Blackout.
        game.Invoke(game.Call("TransitionEffect", "GeInstance"), "Blackout", (Action)(() => runs++));
        Assert.Contains("Transition", Panels(game.Do("wait 0.1", "show")));
        // At 0.1 s into the fade the action hasn't run. By 0.3 s it has run once, and a further
        // second proves it never runs again.
        Assert.Equal(0, runs);
        game.Do("wait 0.2");
        Assert.Equal(1, runs);
        game.Do("wait 1");
        Assert.Equal(1, runs);
    }

    [Fact]
    public void ASceneLoadKeepsTheDontDestroyOnLoadSingletonsAndReplacesTheOthers()
    {
        using var game = GameRun.Launch();
        game.Do("wait 1");
        object transition = game.Call("TransitionEffect", "GeInstance");
        object background = game.Call("BackgroundController", "GetInstance");
        object canvas = game.Call("CanvasSettings", "GetInstance");

        Assert.Contains("scene: menu", game.Do("click LanguageMenu SwitchLanguage usa", "wait 1", "show"));

        Assert.Same(transition, game.Call("TransitionEffect", "GeInstance"));
        Assert.Same(background, game.Call("BackgroundController", "GetInstance"));
        // CanvasSettings isn't carried over, so the menu's own copy replaces it, while the other
        // two stay the same objects.
        Assert.NotSame(canvas, game.Call("CanvasSettings", "GetInstance"));
        List<string> names = LiveNames(game);
        // Assert.Single with a value needs exactly one matching name, so the new scene mustn't
        // duplicate a kept singleton.
        Assert.Single(names, "TransitionEffect");
        Assert.Single(names, "BackgroundController");
        Assert.Single(names, "Canvas");
        Assert.DoesNotContain("Preload", names);
        Assert.Contains("Menu", names);

        // The preload scene loaded again goes on to the menu with one sound manager playing.
        game.Call("UnityEngine.SceneManagement.SceneManager", "LoadScene", "preload");
        Assert.Contains("scene: menu", game.Do("wait 2", "show"));
        Assert.Single(LiveNames(game), "SoundManager");
    }

    [Fact]
    public void ASetUpCircleRisesEachStepUntilKilledAndAnEmptyPoolCopiesThePrefab()
    {
        using var game = SurvivalWithoutSpawning();
        object spawner = game.Call("CircleSpawner", "GetInstance");
        // Spawns one 1-point circle at (-300, -600) and reads its y after waits of 0, 0.02 and 0.2
        // s. Single fails if any other circle is on the field.
        int[] Rise()
        {
            game.Spawn(-300, -600, 1);
            return new[] { "wait 0", "wait 0.02", "wait 0.2" }.Select(c => Circles(game.Do(c, "show")).Single().y).ToArray();
        }
        int[] first = Rise();
        Assert.True(first[0] < first[1] && first[1] < first[2], string.Join(" ", first));

        // Killed, it stops and goes back to the pool: the next spawn reuses it, moving once a step.
        object circle = ((IList)Prop(spawner, "Circles"))[0];
        game.Invoke(circle, "KillCircle");
        Assert.Empty(Circles(game.Do("wait 0.1", "show")));
        Assert.Equal(first, Rise());
        Assert.Same(circle, ((IList)Prop(spawner, "Circles"))[0]);

        // Six circles are pooled: the seventh is a copy of the prefab that rises and can be held.
        for (int i = 1; i < 7; i++)
            game.Spawn(-300 + 150 * (i % 5), i < 5 ? -600 : -450, 1);
        // The loop placed circles at x = -150, 0, 150, 300, -300, -150 (i % 5 is 0 at i = 5), with
        // y = -600 for the first four and -450 for the last two. Index 6 is therefore the second
        // Rise's circle plus six, one past the pool.
        object copy = ((IList)Prop(spawner, "Circles"))[6];
        object copyObject = Prop(copy, "gameObject");
        Assert.Equal("Circle(Clone)", Prop(copyObject, "name"));
        var before = Circles(game.Do("show"));
        var after = Circles(game.Do("wait 0.1", "show"));
        Assert.Equal(7, after.Count);
        // Zip pairs the two shows line by line, so this relies on show listing circles in the same
        // order each time.
        Assert.All(before.Zip(after), pair => Assert.True(pair.Second.y > pair.First.y));
        var clone = after[6];
        string pressed = game.Do($"press {clone.x} {clone.y}", "show", "release");
        // Exactly one circle must be Locked after the press. The trailing space in the prefix
        // keeps x=-15 from matching x=-150.
        Assert.StartsWith($"circle x={clone.x} ", pressed.Split('\n').Single(l => l.Contains("state=Locked")));
    }

    [Fact]
    public void TwoTouchingCirclesStartOneMerge()
    {
        using var game = SurvivalWithoutSpawning();
        game.Spawn(0, -600, 2);
        game.Spawn(0, -560, 3);

        // The circles (0, -600, 2 points) and (0, -560, 3 points) lie 40 apart. After a second,
        // one circle of 2 + 3 = 5 points remains and the score shows 5.
        string shown = game.Do("wait 1", "show");

        Assert.Contains("label ScoreLabel: 5", shown);
        Assert.Equal(5, Circles(shown).Single().points);
    }

    [Fact]
    public void SecureDataSavedInOneRunIsReadBackAfterARestartWithTheNextRunsSaves()
    {
        using var game = GameRun.Launch();
        game.Do("wait 1", "click LanguageMenu SwitchLanguage br", "wait 1");

        using var second = game.Relaunch();
        second.Call("SecureData", "Save", "SK_HIGHSCORE_SURVIVAL", "120");

        using var third = second.Relaunch();
        // The third run must see both, so the second run's save kept the first run's entry.
        Assert.Equal("br", third.Call("SecureData", "Get", "SK_LANGUAGE", ""));
        Assert.Equal("120", third.Call("SecureData", "Get", "SK_HIGHSCORE_SURVIVAL", "0"));
    }

    // In a Survival run with the spawner stopped, so that only the test's circles are on the field.
    static GameRun SurvivalWithoutSpawning()
    {
        var game = GameRun.InMenu();
        game.Do("click Menu SurvivalGame", "wait 1");
        game.Invoke(game.Call("CircleSpawner", "GetInstance"), "StopSpawn");
        return game;
    }

    /// <summary>
    /// Reads each line starting circle x= y= points= as signed integers. Multiline lets ^ match at
    /// every line start, and other lines are skipped.
    /// </summary>
    static List<(int x, int y, int points)> Circles(string shown)
    {
        return Regex.Matches(shown, @"^circle x=(-?\d+) y=(-?\d+) points=(-?\d+)", RegexOptions.Multiline)
            .Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value))).ToList();
    }

    static string[] Panels(string shown)
    {
        // The last panels line wins when one output holds several shows; Last throws if there is
        // none.
        string line = shown.Split('\n').Last(l => l.StartsWith("panels:"));
        return line.Substring("panels:".Length).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }

    static List<string> LiveNames(GameRun game)
    {
        return ((IEnumerable)game.Get("UnityEngine.EngineHost", "Objects")).Cast<object>()
            .Select(o => (string)Prop(o, "name")).ToList();
    }

    static object Prop(object target, string name)
    {
        // Public instance properties only. GetProperty gives null for an unknown name, which then
        // throws NullReferenceException.
        return target.GetType().GetProperty(name).GetValue(target);
    }
}
