// Stand-in for the Appodeal ads SDK: UserSettings, the user data sent to the ad server.
using System;

namespace AppodealAds.Unity.Api {

    public class UserSettings {

        public UserSettings setFacebookId(string facebookId) {
            Console.WriteLine("[ad] user facebook id " + facebookId);
            return this;
        }
    }
}
