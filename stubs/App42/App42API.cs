// Stand-in for the App42 cloud SDK: App42API setup and the App42CallBack interface.
using System;

namespace com.shephertz.app42.paas.sdk.csharp {

    public interface App42CallBack {
        void OnSuccess(object response);
        void OnException(Exception e);
    }

    public static class App42API {

        private static string s_apiKey;

        public static void Initialize(string apiKey, string secretKey) {
            // secretKey is ignored here; App42 signs its requests with it.
            s_apiKey = apiKey;
        }

        public static game.ScoreBoardService BuildScoreBoardService() {
            if (s_apiKey == null) {
                throw new InvalidOperationException("App42API.Initialize has not been called");
            }
            return new game.ScoreBoardService();
        }
    }
}
