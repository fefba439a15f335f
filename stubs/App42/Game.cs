// Stand-in for the App42 cloud SDK: the Game response with its score list.
using System.Collections.Generic;

namespace com.shephertz.app42.paas.sdk.csharp.game {

    public class Game {

        public class Score {
            public string userName;
            public double value;
        }

        public IList<Score> scoreList = new List<Score>();

        public IList<Score> GetScoreList() {
            return scoreList;
        }
    }
}
