using System.Linq;
using Xunit;

/// <summary>
/// The tutorial, played in the menu scene as the player builds it.
/// </summary>
public class TutorialTests
{
    // What the screen shows every 0.2 s for `seconds`, run together.
    static string Watch(GameRun game, float seconds)
    {
        return string.Concat(Enumerable.Range(0, (int)(seconds / 0.2f)).Select(_ => game.Do("wait 0.2", "show")));
    }

    // Each part shows up after the one before it.
    static void InOrder(string text, params string[] parts)
    {
        int at = 0;
        foreach (string part in parts)
        {
            at = text.IndexOf(part, at);
            Assert.True(at >= 0, "not in order: " + part);
            at += part.Length;
        }
    }

    static string[] Lines(string text)
    {
        return text.Split('\n');
    }

    [Fact]
    public void FourStepsWithTextTipArrowsAndLoopingClipsAndClosingStopsThem()
    {
        using var game = GameRun.Launch();
        game.Do("wait 1", "click LanguageMenu SwitchLanguage usa");

        // Step 1 opens by itself: the hand draws the line from the start bubble to the end
        // bubble, which is selected with its ring; then all resets and plays again.
        string step1 = Watch(game, 6f);
        Assert.Contains("label TutorialText: Connect to be able to move the bubbles around", step1);
        Assert.Contains("label TutorialTip: TIP: Connected bubbles have their speed slowed!", step1);
        Assert.Contains("arrows: TutorialNext", Lines(step1));
        Assert.Contains("clip Clip1Hand x=0 y=0 sprite=hand", step1);
        InOrder(step1, "clip Clip1EndBubble x=150 y=0 sprite=bubble_normal", "clip Clip1Line x=-150 y=0 length=300",
            "clip Clip1Hand x=150 y=0 sprite=hand", "clip Clip1Indicator", "clip Clip1Line x=-150 y=0 length=0",
            "clip Clip1Hand x=-150 y=0 sprite=hand", "clip Clip1Indicator");

        // Step 2: a bubble merges into the other, 1 becomes 2, again and again.
        string step2 = game.Do("click TutorialView NextStep") + Watch(game, 6f);
        Assert.Contains("label TutorialText: Merge 2 bubbles to increase your score", step2);
        Assert.Contains("label TutorialTip: TIP: Bubbles higher than 10 points will clear the board!", step2);
        Assert.Contains("arrows: TutorialNext, TutorialPrev", Lines(step2));
        InOrder(step2, "label Clip2Points: 1", "label Clip2Points: 2", "label Clip2FloatingScore: +2", "label Clip2Points: 1", "label Clip2Points: 2");

        // Step 3: the skull bubble empties the heart, again and again.
        string step3 = game.Do("click TutorialView NextStep") + Watch(game, 6f);
        Assert.Contains("label TutorialText: Avoid the skull bubbles, or you will lose a heart", step3);
        Assert.Contains("label TutorialTip: TIP: You can collide two skull bubbles safely!", step3);
        Assert.Contains("arrows: TutorialNext, TutorialPrev", Lines(step3));
        InOrder(step3, "clip Clip3Heart x=0 y=0 sprite=heart_full", "clip Clip3Heart x=0 y=0 sprite=heart_empty",
            "clip Clip3Heart x=0 y=0 sprite=heart_full", "clip Clip3Heart x=0 y=0 sprite=heart_empty");

        // Step 4: the bubbles flow one after another into the spinning power-up, round and round.
        string step4 = game.Do("click TutorialView NextStep") + Watch(game, 4f);
        Assert.Contains("label TutorialText: Special bubbles cause power ups to activate", step4);
        Assert.Contains("label TutorialTip: TIP: Bubbles thrown out of sight (sides) are discarded!", step4);
        Assert.Contains("arrows: TutorialPrev", Lines(step4));
        InOrder(step4, "clip Clip4Bubble1", "clip Clip4Bubble2", "clip Clip4Bubble3", "clip Clip4Bubble1", "clip Clip4Bubble2");
        Assert.DoesNotContain("Clip3", step4);

        // Prev walks back.
        Assert.Contains("label TutorialText: Avoid the skull bubbles, or you will lose a heart", game.Do("click TutorialView PrevStep", "show"));

        // Closed on any step, it reopens on step 1 with only its clip playing from the start.
        foreach (string steps in new[] { "", "click TutorialView NextStep", "click TutorialView EnableStepIndex 3" })
        {
            Assert.DoesNotContain("clip ", game.Do(steps, "click TutorialView Hidetutorial", "wait 3", "show"));
            string reopened = game.Do("click Menu Tutorial", "wait 0.2", "show");
            Assert.Contains("label TutorialText: Connect to be able to move the bubbles around", reopened);
            Assert.Equal(new[] { "clip Clip1StartBubble x=-150 y=0 sprite=bubble_selected", "clip Clip1EndBubble x=150 y=0 sprite=bubble_normal",
                "clip Clip1Line x=-150 y=0 length=0", "clip Clip1Hand x=-150 y=0 sprite=hand" },
                Lines(reopened).Where(line => line.StartsWith("clip ")));
        }
    }
}
