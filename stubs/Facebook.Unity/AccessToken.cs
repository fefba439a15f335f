// Stand-in for the Facebook SDK for Unity: AccessToken of the logged-in user.
namespace Facebook.Unity {

    public class AccessToken {

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; private set; }

        public string TokenString { get; private set; }

        internal AccessToken(string userId) {
            UserId = userId;
            TokenString = FacebookServer.TokenFor(userId);
        }
    }
}
