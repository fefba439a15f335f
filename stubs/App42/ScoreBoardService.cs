// Stand-in for the App42 cloud SDK: ScoreBoardService, with the scores kept in a file as the server keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.shephertz.app42.paas.sdk.csharp.game {

    /// <summary>
    /// Every saved score is a line "game TAB user TAB score" of app42_scores.txt in
    /// Application.persistentDataPath. Rankings use each user's best score, highest first (ties in
    /// the order the scores were reached). Answers come at once; failures go to OnException.
    /// </summary>
    public class ScoreBoardService {

        internal ScoreBoardService() {
        }

        private static string ScoresFile {
            get { return Path.Combine(Application.persistentDataPath, "app42_scores.txt"); }
        }

        public void SaveUserScore(string gameName, string userName, double gameScore, App42CallBack callBack) {
            if (Blank(gameName, "Game Name", callBack) || Blank(userName, "User Name", callBack)) {
                return;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            string score = gameScore.ToString(CultureInfo.InvariantCulture);
            File.AppendAllText(ScoresFile, gameName + "\t" + userName + "\t" + score + "\n");
            Console.WriteLine("[app42] save " + gameName + " " + userName + " " + score);

            var saved = new Game();
            saved.scoreList.Add(new Game.Score { userName = userName, value = gameScore });
            callBack.OnSuccess(saved);
        }

        public void GetHighestScoreByUser(string gameName, string userName, App42CallBack callBack) {
            if (Blank(gameName, "Game Name", callBack) || Blank(userName, "User Name", callBack)) {
                return;
            }
            Answer(Best(gameName, user => user == userName, 1), callBack,
                "Scores for the user '" + userName + "' in the game '" + gameName + "' do not exist");
        }

        public void GetTopNRankers(string gameName, int max, App42CallBack callBack) {
            if (Blank(gameName, "Game Name", callBack) || NotPositive(max, callBack)) {
                return;
            }
            Answer(Best(gameName, user => true, max), callBack,
                "Scores for the game '" + gameName + "' do not exist");
        }

        public void GetTopNRankersFromFacebook(string gameName, string fbAccessToken, int max, App42CallBack callBack) {
            if (Blank(gameName, "Game Name", callBack) || Blank(fbAccessToken, "Facebook Access Token", callBack) || NotPositive(max, callBack)) {
                return;
            }
            string owner = Facebook.Unity.FacebookServer.OwnerOfToken(fbAccessToken);
            if (owner == null) {
                callBack.OnException(new UnauthorizedAccessException("Invalid Facebook access token"));
                return;
            }
            var friends = Facebook.Unity.FacebookServer.Friends;
            Answer(Best(gameName, user => user == owner || friends.ContainsKey(user), max), callBack,
                "Scores of the user '" + owner + "' and friends in the game '" + gameName + "' do not exist");
        }

        /// <summary>Best score of each chosen user in a game, highest first, at most max of them.</summary>
        private static List<Game.Score> Best(string gameName, Func<string, bool> chosen, int max) {
            // Per user: the best score and the line where it was first reached.
            var best = new Dictionary<string, KeyValuePair<Game.Score, int>>();
            string[] lines = File.Exists(ScoresFile) ? File.ReadAllLines(ScoresFile) : new string[0];
            for (int i = 0; i < lines.Length; i++) {
                string[] fields = lines[i].Split('\t');
                double value;
                if (fields.Length == 3 && fields[0] == gameName && chosen(fields[1])
                    && double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                    && (!best.ContainsKey(fields[1]) || value > best[fields[1]].Key.value)) {
                    best[fields[1]] = new KeyValuePair<Game.Score, int>(new Game.Score { userName = fields[1], value = value }, i);
                }
            }
            return best.Values.OrderByDescending(p => p.Key.value).ThenBy(p => p.Value)
                .Take(max).Select(p => p.Key).ToList();
        }

        private static void Answer(List<Game.Score> scores, App42CallBack callBack, string notFound) {
            if (scores.Count == 0) {
                // Not-found answers come as a KeyNotFoundException in this stub; App42 reports
                // them as an App42NotFoundException.
                callBack.OnException(new KeyNotFoundException(notFound));
                return;
            }
            var game = new Game();
            game.scoreList = scores;
            callBack.OnSuccess(game);
        }

        private static bool Blank(string value, string name, App42CallBack callBack) {
            if (string.IsNullOrEmpty(value)) {
                callBack.OnException(new ArgumentException(name + " parameter can not be blank"));
                return true;
            }
            return false;
        }

        private static bool NotPositive(int max, App42CallBack callBack) {
            if (max <= 0) {
                callBack.OnException(new ArgumentException("Max must be greater than zero"));
                return true;
            }
            return false;
        }
    }
}
