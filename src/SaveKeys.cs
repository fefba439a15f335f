/*
 * Names the keys under which scores, settings and flags are saved through SecureData. SecureData
 * hashes each key string before storing it, so the string values decide where the data lives, not
 * the constant names. Changing a value means data saved under the old value is no longer found.
 */
using UnityEngine;

public class SaveKeys
{
    public const string SK_HIGHSCORE_SURVIVAL = "SK_HIGHSCORE_SURVIVAL";
    public const string SK_HIGHSCORE_TIMED = "SK_HIGHSCORE_TIMED";
    public const string SK_HIGHSCORE_BETA = "SK_HIGHSCORE_BETA";
    public const string SK_NOADS = "SK_NOADS";
    public const string SK_SOUND = "SK_SOUND";
    public const string SK_LANGUAGE = "SK_LANGUAGE";
    public const string SK_NOTIFICATION = "SK_NOTIFICATION";
    public const string SK_RECORDING = "SK_RECORDING";
    public const string SK_MENU_FROM_GAME = "SK_MENU_FROM_GAME";
    public const string SK_LAST_REWARDED_VIDEO_SHOWED = "SK_LAST_REWARDED_VIDEO_SHOWED";
    public const string SK_LAST_INTERSTITAL_SHOWED = "SK_LAST_INTERSTITAL_SHOWED";
    public const string SK_TUTORIAL_WATCHED = "SK_TUTORIAL_WATCHED";
    public const string SK_MAY_ASK_RATE = "SK_MAY_ASK_RATE";
    public const string SK_PLAYER_RATE_VALUE = "SK_PLAYER_RATE_VALUE";

    public const string SK_GC_DONT_AUTO_LOGIN = "SK_GC_DONT_AUTO_LOGIN";

    public const string SK_BACKGROUND_EQUIPPED = "SK_BACKGROUND_EQUIPPED";

    public const string SK_BUBBLE_SPRITE = "SK_BUBBLE_SPRITE";
}
