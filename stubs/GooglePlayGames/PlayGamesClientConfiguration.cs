// Stand-in for the Google Play Games plugin: PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi {

    public struct PlayGamesClientConfiguration {

        public class Builder {

            public PlayGamesClientConfiguration Build() {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
