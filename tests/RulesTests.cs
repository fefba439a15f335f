/*
 * Loads the game without starting a run and calls its static classes by name through GameRun,
 * checking that a chosen language is saved and cycled, that SecureData reads values back and that
 * the leaderboard's local best comparison is strict.
 */
using Xunit;

/// <summary>
/// Rules the jobs rest on that need no running game.
/// </summary>
public class RulesTests
{
    [Fact]
    public void SetLanguageSavesThePrefixAndNextLanguageGoesOnFromItAndWraps()
    {
        using var game = GameRun.Load();
        object portuguese = game.Get("Localization", "Portuguese");

        game.Call("Localization", "SetLanguage", portuguese);
        // SetLanguage stores a prefix under SK_LANGUAGE; for Portuguese it is "br".
        Assert.Equal("br", game.Call("SecureData", "Get", "SK_LANGUAGE", ""));

        // From Portuguese the next language saves "usa", and one more step returns the same
        // Portuguese object, so the cycle holds two languages.
        game.Call("Localization", "NextLanguage");
        Assert.Equal("usa", game.Call("SecureData", "Get", "SK_LANGUAGE", ""));
        game.Call("Localization", "NextLanguage");
        Assert.Same(portuguese, game.Get("Localization", "CurrentLanguage"));
    }

    [Fact]
    public void SecureDataReadsBackWhatWasSavedAndTheDefaultForAnUnknownKey()
    {
        using var game = GameRun.Load();

        game.Call("SecureData", "Save", "SK_SOUND", false);
        game.Call("SecureData", "Save", "SK_LANGUAGE", "pt");

        // Get returns the saved value in its saved type, here a bool, and returns the default only
        // for a key never saved.
        Assert.Equal(false, game.Call("SecureData", "Get", "SK_SOUND", true));
        Assert.Equal("pt", game.Call("SecureData", "Get", "SK_LANGUAGE", "usa"));
        Assert.Equal("none", game.Call("SecureData", "Get", "SK_UNKNOWN", "none"));
    }

    [Fact]
    public void OnlyAScoreAboveTheStoredBestIsHigher()
    {
        using var game = GameRun.Load();
        object controller = game.Call("LeaderboardController", "GetInstance");
        object survival = System.Enum.Parse(game.Type("GameManager+kind"), "Survival");
        bool Higher(int points) => (bool)game.Invoke(controller, "HigherThanLocalScore", survival, points);

        // With nothing stored, 1 is higher and 0 is not, so the comparison is strictly greater.
        Assert.True(Higher(1));
        Assert.False(Higher(0));

        game.Call("SecureData", "Save", "SK_HIGHSCORE_SURVIVAL", "120");
        // The best is saved as the string "120"; 121 beats it and an equal 120 does not.
        Assert.True(Higher(121));
        Assert.False(Higher(120));
    }
}
