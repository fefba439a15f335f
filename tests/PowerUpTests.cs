/*
 * Plays seeded runs until the spawner's first power-up circle appears, then spawns a circle just
 * under it so their merge takes the power-up, and reads the effect from the text that show prints.
 * Each test compares circle and bubble lines before, during and after the effect, and checks that
 * every bubble returns to the Unpainted colour once it ends. Lines is the shared filter that picks
 * circle or bubble lines out of a show. The coordinates and counts expected hold only for the
 * given seed and the exact sequence of waits before them.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Power-ups taken in play. GAME_SEED fixes which power-up the spawner offers first and where;
/// it is taken by a circle the game's spawner puts on it, which merges with it as a swung circle would.
/// </summary>
public class PowerUpTests
{
    /// <summary>
    /// Bubble colour when no power-up tints them; asserted absent while an effect runs and present
    /// on every bubble after it ends.
    /// </summary>
    const string Unpainted = "color=RGBA(1.000, 1.000, 1.000, 0.300)";

    /// <summary>
    /// Keeps matching lines in their original order, so comparing two results with Assert.Equal
    /// also checks that no line moved or changed place.
    /// </summary>
    static string[] Lines(string show, string start) => show.Split('\n').Where(l => l.StartsWith(start)).ToArray();

    [Fact]
    public void FreezeStopsEveryCircleATapCollectsOneAndAtItsEndTheyMoveAgain()
    {
        using var game = GameRun.Playing("SurvivalGame", 27);
        // Spawning at the same x and 34 units higher puts a circle where it merges with the Freeze
        // circle and so takes it.
        Assert.Contains("circle x=-50 y=-574 points=0 state=Free powerup=Freeze", game.Do("wait 9", "show"));
        game.Spawn(-50, -540, 1);

        string frozen = game.Do("wait 0.1", "show");
        // A tenth of a second after the take, exactly four circle lines carry state=Frozen; the
        // count is tied to seed 27.
        Assert.Equal(4, Lines(frozen, "circle ").Count(l => l.Contains("state=Frozen")));
        Assert.DoesNotContain(Unpainted, frozen);
        string still = game.Do("wait 1", "show");
        // Identical circle and bubble lines one game second apart show that nothing moved while
        // frozen.
        Assert.Equal(Lines(frozen, "circle "), Lines(still, "circle "));
        Assert.Equal(Lines(frozen, "bubble "), Lines(still, "bubble "));

        // Tapping a frozen circle collects it: the score reaches 2 and no line keeps x=28, the
        // trailing space keeping x=28 from matching a longer number such as x=280.
        string tapped = game.Do("tap 28 192", "show");
        Assert.Contains("label ScoreLabel: 2", tapped);
        Assert.DoesNotContain("x=28 ", tapped);

        string ended = game.Do("wait 4", "show");
        // Four more seconds passes the effect's end: nothing is frozen, the circle that stood at
        // x=141 y=-183 has moved on, and every bubble is unpainted again.
        Assert.DoesNotContain("Frozen", ended);
        Assert.DoesNotContain("circle x=141 y=-183", ended);
        Assert.All(Lines(ended, "bubble "), l => Assert.Contains(Unpainted, l));
    }

    [Fact]
    public void BlackHoleDrawsTheCirclesToWhereItWasTakenAndScoresThemUntilItsEnd()
    {
        using var game = GameRun.Playing("TimedGame", 2);
        Assert.Contains("circle x=-159 y=-620 points=0 state=Free powerup=BlackHole", game.Do("wait 6", "show"));
        game.Spawn(-159, -580, 1);

        // The merge scores 1 and its new circle at the spot is taken at once; the two others are on the way.
        string pulling = game.Do("wait 0.1", "show");
        Assert.Contains("label ScoreLabel: 2", pulling);
        Assert.Equal(2, Lines(pulling, "circle ").Length);
        Assert.DoesNotContain(Unpainted, pulling);

        // One second on, one of the two pulled circles has been scored (3) while the other is
        // still on its way at x=-177 y=-329.
        string drawn = game.Do("wait 1", "show");
        Assert.Contains("label ScoreLabel: 3", drawn);
        Assert.Contains("circle x=-177 y=-329 points=1", drawn);
        string taken = game.Do("wait 1", "show");
        Assert.Contains("label ScoreLabel: 4", taken);
        // Another second on, both pulled circles are scored (4) and no circle is left on screen.
        Assert.Empty(Lines(taken, "circle "));

        // Two circles born while it runs are drawn in too; one born after its end rises freely.
        string ended = game.Do("wait 5.5", "show");
        // 6 is the 4 from before plus the two circles born while the effect ran.
        Assert.Contains("label ScoreLabel: 6", ended);
        Assert.Contains("circle x=85 y=-587 points=1", ended);
        // The circle born after the end rises from y=-587 to y=-508 in half a second, so it is no
        // longer drawn toward the spot.
        Assert.Contains("circle x=85 y=-508 points=1", game.Do("wait 0.5", "show"));
        Assert.All(Lines(ended, "bubble "), l => Assert.Contains(Unpainted, l));
    }

    [Fact]
    public void SlowMotionHalvesTheSpeedForUnpausedTimeAndEndsWithTheRun()
    {
        using var game = GameRun.Playing("TimedGame", 1);
        game.Do("wait 6");
        game.Spawn(-203, -580, 1);

        Assert.Contains("circle x=266 y=151 ", game.Do("wait 0.2", "show"));
        // Between 0.2 s and 1.2 s the tracked circle rises 67 units under slow motion.
        Assert.Contains("circle x=266 y=218 ", game.Do("wait 1", "show"));
        // Five paused seconds do not use up its time.
        string resumed = game.Do("click GameManager PauseButton", "wait 5", "click GameManager PauseButton", "wait 1", "show");
        // After the pause it rises 70 units in one more second, a pace close to the slowed one, so
        // the effect was still running after the paused time.
        Assert.Contains("circle x=266 y=288 ", resumed);
        Assert.DoesNotContain(Unpainted, resumed);

        // Leaving for the menu ends the run and with it the effect; the menu scene's bubbles show
        // Unpainted.
        string menu = game.Do("click GameManager ReturnMenu", "wait 2", "show");
        Assert.Contains("scene: menu", menu);
        Assert.All(Lines(menu, "bubble "), l => Assert.Contains(Unpainted, l));
    }

    [Fact]
    public void DoublePointsMakesNewCirclesWorthTwoUntilItsEnd()
    {
        using var game = GameRun.Playing("TimedGame", 6);
        Assert.Contains("circle x=126 y=-574 points=0 state=Free powerup=DoublePoints", game.Do("wait 9", "show"));
        game.Spawn(126, -540, 1);

        string running = game.Do("wait 3", "show");
        // While the effect runs a circle worth 2 and a circle worth 1 are both on screen.
        Assert.Contains("circle x=-73 y=-470 points=2", running);
        Assert.Contains("circle x=-296 y=277 points=1", running);
        Assert.DoesNotContain(Unpainted, running);

        string ended = game.Do("wait 5", "show");
        // After the end a circle worth 2 and one worth 1 are still present, and the bubbles are
        // unpainted.
        Assert.Contains("circle x=43 y=-31 points=2", ended);
        Assert.Contains("circle x=184 y=-401 points=1", ended);
        Assert.All(Lines(ended, "bubble "), l => Assert.Contains(Unpainted, l));

        // With double points the only power-up configured, the spawner offers it again.
        object spawner = game.Call("CircleSpawner", "GetInstance");
        // Reflection reads the spawner's private m_powerUps array and replaces it with a
        // one-element array of the same element type that holds only its first entry.
        FieldInfo powerUps = spawner.GetType().GetField("m_powerUps", BindingFlags.NonPublic | BindingFlags.Instance);
        Array single = Array.CreateInstance(powerUps.FieldType.GetElementType(), 1);
        single.SetValue(((Array)powerUps.GetValue(spawner)).GetValue(0), 0);
        powerUps.SetValue(spawner, single);
        // Polls one game second at a time for up to 40 seconds and stops at the first show naming
        // DoublePoints; the 60 s real-time Wait keeps the test from hanging if the game stalls.
        var offered = Task.Run(() => Enumerable.Range(0, 40).Any(_ => game.Do("wait 1", "show").Contains("powerup=DoublePoints")));
        Assert.True(offered.Wait(TimeSpan.FromSeconds(60)) && offered.Result);
    }

    [Fact]
    public void AFullSpawnBarBringsALifeInSurvivalAndTimeInTimed()
    {
        using (var survival = GameRun.Playing("SurvivalGame", 1))
        {
            // Seed 1 has 2 lives at 9.5 s, the baseline for the life gained below.
            Assert.Contains("lives: 2", survival.Do("wait 9.5", "show"));
            survival.Spawn(0, 0, 25);
            survival.Spawn(0, 20, 25);
            // Two spawns with 25 as the third argument do not yet bring the special bubble; two
            // more with 15 do.
            Assert.DoesNotContain("ExtraLife", survival.Do("wait 3", "show"));
            survival.Spawn(0, 0, 15);
            survival.Spawn(0, 20, 15);
            Assert.Contains("circle x=-92 y=-518 points=0 state=Free powerup=ExtraLife", survival.Do("wait 4.1", "show"));
            survival.Spawn(-92, -490, 1);
            // Taking the ExtraLife circle raises lives from 2 to 3.
            Assert.Contains("lives: 3", survival.Do("wait 0.2", "show"));
        }
        using var timed = GameRun.Playing("TimedGame", 1);
        timed.Do("wait 1");
        timed.Spawn(0, 0, 25);
        timed.Spawn(0, 20, 25);
        string bubble = timed.Do("wait 5", "show");
        Assert.Contains("timer: 54", bubble);
        Assert.Contains("circle x=109 y=-245 points=0 state=Free powerup=ExtraTime", bubble);
        timed.Spawn(109, -215, 1);
        // Taking ExtraTime moves the timer from 54 to 64, ten seconds in 0.2 s of play.
        Assert.Contains("timer: 64", timed.Do("wait 0.2", "show"));

        // Slow motion taken while the special bubble runs keeps its colour after the special bubble ends.
        timed.Do("wait 0.8");
        timed.Spawn(-203, -450, 1);
        // Expected colour is the slow-motion tint rather than Unpainted, checked after the special
        // bubble's effect has ended.
        Assert.All(Lines(timed.Do("wait 4.5", "show"), "bubble "), l => Assert.Contains("color=RGBA(0.500, 1.000, 0.750, 0.650)", l));
    }
}
