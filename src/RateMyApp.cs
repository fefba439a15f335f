/*
 * Counts player actions in SecureData and asks the player once to rate the app after the count
 * passes 50. IncreasePlayerValue bumps the counter and ShowRateMyapp checks it. Both stop for good
 * once the player answers the prompt either way, because each answer clears the may-ask flag and
 * logs an analytics event recording the choice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class RateMyApp
{

    public static void IncreasePlayerValue()
    {
        bool mayAskForRate = SecureData.Get(SaveKeys.SK_MAY_ASK_RATE, true);

        if (mayAskForRate)
        {
            int rateValue = 0;
            // A missing or unparsable stored value leaves rateValue at 0, so the count restarts
            // from 1.
            int.TryParse(SecureData.Get(SaveKeys.SK_PLAYER_RATE_VALUE, "0"), out rateValue);

            rateValue++;

            SecureData.Save(SaveKeys.SK_PLAYER_RATE_VALUE, rateValue.ToString());
        }
    }

    public static void ShowRateMyapp()
    {
        bool mayAskForRate = SecureData.Get(SaveKeys.SK_MAY_ASK_RATE, true);

        if (mayAskForRate)
        {
            int rateValue = 0;
            int.TryParse(SecureData.Get(SaveKeys.SK_PLAYER_RATE_VALUE, "0"), out rateValue);

            // The check is strictly greater, so the prompt first appears after the 51st increment.
            if (rateValue > 50)
            {
                PopupController
                    .GetInstance()
                    .Show(Localization.CurrentLanguage.GetString("RATE_MY_APP"),
                    () =>
                    {
                        Analytics.CustomEvent("RateMyApp", new Dictionary<string, object>
                          {
                            { "rated", "true" }
                          });
                        SecureData.Save(SaveKeys.SK_MAY_ASK_RATE, false);
                        Application.OpenURL(GameConstants.StoreLink);
                    },
                    () =>
                    {
                        Analytics.CustomEvent("RateMyApp", new Dictionary<string, object>
                          {
                            { "rated", "false" }
                          });
                        SecureData.Save(SaveKeys.SK_MAY_ASK_RATE, false);
                    });
            }
        }
    }
}
