using System;
using System.Linq;
using System.Reflection;
using Xunit;

/// <summary>
/// Survival and Timed runs and the pause, played through the gameplay scene. GAME_SEED fixes where
/// the circles rise, so presses and drags land on them.
/// </summary>
public class RunTests
{
    static string[] Circles(string show) => show.Split('\n').Where(l => l.StartsWith("circle ")).ToArray();

    [Fact]
    public void SurvivalMergeScoresTheSumAndRespawnsUnderTenAndTenExplodesTheBoard()
    {
        using var game = GameRun.Playing("SurvivalGame", 3);
        string start = game.Do("wait 6", "show");
        Assert.Contains("lives: 3", start);
        Assert.Contains("label LevelLabel: 1", start);
        Assert.Equal(3, Circles(start).Length);
        Assert.Contains("circle x=-192 y=132 points=1 state=Free", start);

        // Press the top circle, drag across the right one (the target) and swing it onto the bottom one.
        Assert.Contains("circle x=-192 y=134 points=1 state=Locked", game.Do("press -192 132", "show"));
        Assert.Contains("x=242 y=-239 points=1 state=Free", game.Do("move 242 -244", "show"));
        Assert.Contains("state=Controlling", game.Do("wait 3", "show"));
        string merged = game.Do("move -27 -190", "wait 0.1", "show");
        Assert.Contains("label ScoreLabel: 2", merged);
        Assert.Contains("label LevelLabel: 2", merged);
        Assert.Equal(new[] { "x=-192 y=364 points=1", "x=-262 y=-549 points=1", "x=-25 y=-181 points=2" },
            Circles(merged).Select(l => l.Substring(7, l.IndexOf(" state") - 7)));

        // The centre circle, freed by the release, escapes at the top.
        Assert.Contains("lives: 2", game.Do("release", "wait 2", "show"));

        // A 9 from the game's spawner onto the 1 at x -262: 10 scores itself and every circle left.
        game.Spawn(-262, -240, 9);
        string exploded = game.Do("wait 0.1", "show");
        Assert.Contains("label ScoreLabel: 15", exploded);
        Assert.Empty(Circles(exploded));
    }

    [Fact]
    public void ASkullMergeAndAnEscapeCostALifeAndTheLastLifeEndsTheRun()
    {
        using var game = GameRun.Playing("SurvivalGame", 1);
        // Lock the power-up circle, take the skull as target and swing it onto the 1 above it.
        string hit = game.Do("wait 8.6", "press -203 -260", "move 130 -637", "wait 0.1", "move 109 130", "wait 0.2", "show");
        Assert.Contains("lives: 2", hit);
        Assert.Contains("label ScoreLabel: 0", hit);
        Assert.Equal(new[] { "circle x=266 y=549 points=1 state=Free powerup=none skull=no sprite=bubble_regular_normal",
            "circle x=-203 y=-216 points=0 state=Free powerup=SlowMotion skull=no sprite=bubble_regular_normal" }, Circles(hit));

        Assert.Contains("lives: 1", game.Do("release", "wait 1", "show"));
        string over = game.Do("wait 6", "show");
        Assert.Contains("lives: 0", over);
        Assert.Contains("panels: GameplayGroup, EndGamePanel", over);
        Assert.Contains("label EndGameMode: Survival", over);
    }

    [Fact]
    public void TimedRunCountsDownRedAtTheEndLosesNoLifeAndEndsAtZero()
    {
        using var game = GameRun.Playing("TimedGame", 1);
        string start = game.Do("wait 1", "show");
        Assert.Contains("timer: 59\n", start);
        Assert.Contains("circle x=266 y=-545", start);

        string escaped = game.Do("wait 9", "show");
        Assert.Contains("timer: 50\n", escaped);
        Assert.DoesNotContain("x=266 ", escaped);
        Assert.Contains("lives: 3", escaped);

        Assert.Contains("timer: 50\n", game.Do("click GameManager PauseButton", "wait 3", "show"));
        Assert.Contains("timer: 10\n", game.Do("click GameManager PauseButton", "wait 40", "show"));
        Assert.Contains("timer: 9 red\n", game.Do("wait 1", "show"));

        string over = game.Do("wait 10", "show");
        Assert.Contains("timer: 0", over);
        Assert.Contains("panels: GameplayGroup, EndGamePanel", over);
        Assert.Contains("label EndGameMode: Timed", over);
    }

    [Fact]
    public void PauseStopsCirclesSpawningAndLevelsUntilResumedAndMenuLeavesTheRun()
    {
        using var game = GameRun.Playing("SurvivalGame", 1);
        string paused = game.Do("wait 7.9", "click GameManager PauseButton", "show");
        Assert.Contains("panels: GameplayGroup, PausePanel", paused);
        Assert.Equal(3, Circles(paused).Length);

        // Nothing moves, no circle is born, the level-up due at 8 s waits and a tap locks nothing.
        string later = game.Do("wait 5", "tap 109 13", "show");
        Assert.Equal(Circles(paused), Circles(later));
        Assert.Contains("label LevelLabel: 1", later);

        string resumed = game.Do("click GameManager PauseButton", "wait 1", "show");
        Assert.Contains("panels: GameplayGroup\n", resumed);
        Assert.Contains("label LevelLabel: 2", resumed);
        Assert.Equal(4, Circles(resumed).Length);
        Assert.DoesNotContain(Circles(paused)[0], resumed);

        string menu = game.Do("click GameManager PauseButton", "click GameManager ReturnMenu", "wait 2", "show");
        Assert.Contains("scene: menu", menu);
        Assert.Contains("panels: MainPanel\n", menu);

        // The circles, skulls and numbered ones alike, went with the scene and no longer hear skin changes.
        object skins = game.Call("SkinController", "GetInstance");
        var changed = (Delegate)skins.GetType().GetField("OnSpriteChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(skins);
        Assert.DoesNotContain(changed.GetInvocationList(), d => d.Target.GetType().Name.StartsWith("CircleView"));
    }
}
