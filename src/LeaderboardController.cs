using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardController
{
	private Dictionary<GameManager.kind, Leaderboard> m_leaderboards = new Dictionary<GameManager.kind, Leaderboard> ();

	/// <summary>
	/// Temporary object that runs the friends and world requests together, survives scene loads,
	/// and destroys itself when both finish.
	/// </summary>
	private class LeaderboardRunner : MonoBehaviour
	{
		public static void Create (GameManager.kind gameKind, Leaderboard leaderboard, System.Action<Leaderboard> onFinishedLeaderboard)
		{
			GameObject gameobject = new GameObject ("__ledaerboard_runner");
			LeaderboardRunner runner = gameobject.AddComponent <LeaderboardRunner> ();
			runner.StartCoroutine (runner.LoadLbs (gameKind, leaderboard, onFinishedLeaderboard));
		}

		private IEnumerator LoadLbs (GameManager.kind gameKind, Leaderboard leaderboard, System.Action<Leaderboard> onFinishedLeaderboard)
		{
			DontDestroyOnLoad (gameObject);
			Score playerScore = leaderboard.PlayerScore;
			Coroutine routine1 = StartCoroutine (GetFriendsLeaderboard (gameKind, (friendsLB) => {
				// Adiciona o usuario no leaderboard se ele não estiver lá
				if (!friendsLB.Exists (score => score.UserName.Equals (playerScore.UserName)))
					friendsLB.Add (playerScore);
				
				leaderboard.FriendsLeaderboard = friendsLB;
			}));
			Coroutine routine2 = StartCoroutine (GetWorldLeaderboard (gameKind, (worldLB) => {
				// Se tiver menos que o world limit, o usuario não está la
				if (worldLB.Count < m_app42Plugin.WOLRD_LIMIT && !worldLB.Exists (score => score.UserName.Equals (playerScore.UserName)))
					worldLB.Add (playerScore);
				
				leaderboard.WorldLeaderboard = worldLB;
			}));


			// Both requests were started above, so they run in parallel; the callback waits for
			// both.
			yield return routine1;

			yield return routine2;

			if (onFinishedLeaderboard != null)
				onFinishedLeaderboard (leaderboard);

			Destroy (gameObject);
		}

		private IEnumerator GetFriendsLeaderboard (GameManager.kind gameKind, System.Action<List<Score>> onFinishedLoading)
		{
			bool finished = false;
			List<Score> scoreList = new List<Score> ();

			m_app42Plugin.GetHighScoreFacebookFriends (LeaderboardController.GetScoreName (gameKind), m_facebookPlugin.AccessToken,
				(game) => {
					var list = game.GetScoreList ();

					for (int i = 0; i < list.Count; i++) {
						Score score = new Score ();
						score.UserName = list [i].userName;
						score.Value = (int)list [i].value;
						scoreList.Add (score);
					}

					finished = true;
				},
				(e) => {
					// Failure still finishes with an empty list so LoadLbs is never left waiting.
					finished = true;
				});

			while (!finished)
				yield return null;

			if (onFinishedLoading != null)
				onFinishedLoading (scoreList);
		}

		private IEnumerator GetWorldLeaderboard (GameManager.kind gameKind, System.Action<List<Score>> onFinishedLoading)
		{
			bool finished = false;
			List<Score> scoreList = new List<Score> ();

			m_app42Plugin.GetHighScore (LeaderboardController.GetScoreName (gameKind), 
				(game) => {
					var list = game.GetScoreList ();

					for (int i = 0; i < list.Count; i++) {
						Score score = new Score ();
						score.UserName = list [i].userName;
						score.Value = (int)list [i].value;
						scoreList.Add (score);
					}


					finished = true;
				},
				(e) => {
					finished = true;
				});

			while (!finished)
				yield return null;

			if (onFinishedLoading != null)
				onFinishedLoading (scoreList);
		}

		private FacebookPlugin m_facebookPlugin {
			get { return FacebookPlugin.GetInstance (); }
		}

		private App42Plugin m_app42Plugin {
			get { return App42Plugin.GetInstance (); }
		}
	}

	#region Singleton
	private static LeaderboardController
		s_instance = new LeaderboardController ();
	#endregion
	// braços
	private FacebookPlugin m_facebookPlugin {
		get { return FacebookPlugin.GetInstance (); }
	}

	private App42Plugin m_app42Plugin {
		get { return App42Plugin.GetInstance (); }
	}



	#region Inverios Methods
	public static LeaderboardController GetInstance ()
	{
		return s_instance;
	}

	private static string GetScoreName (GameManager.kind kind)
	{
		if (kind == GameManager.kind.Survival)
			return "Bubbler Survival";
		else if (kind == GameManager.kind.Timed)
			return "Bubbler Timed";
		// Any other kind gives an empty score name.
		return string.Empty;
	}

	private string GetLocalScoreSK (GameManager.kind gameKind)
	{
		string s = "SK_HIGHSCORE_SURVIVAL";
		if (gameKind == GameManager.kind.Timed)
			s = "SK_HIGHSCORE_TIMED";
		return s;
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Gets the leaderboard. 
	/// onLeaderboardsReceived is only called after conection with network/app 42 is ready
	/// </summary>
	/// <param name="gameKind">Game kind.</param>
	/// <param name="onLeaderboardsReceived">On leaderboards received.</param>
	public void GetLeaderboard (GameManager.kind gameKind, DisposableAction<Leaderboard> onLeaderboardsReceived)
	{
		// The cache entry is added only once loaded, so a second call during loading loads its own.
		if (!m_leaderboards.ContainsKey (gameKind)) {
			Leaderboard leaderboard = new Leaderboard ();
			// Carrega o player score no app42
			PlayerScore (gameKind, (playerScore) => {
				leaderboard.PlayerScore = playerScore;

				// The service value overwrites the local high score, even when lower.
				SecureData.Save (GetLocalScoreSK (gameKind), playerScore.Value.ToString ());

				// Carrega o leaderboard
				LeaderboardRunner.Create (gameKind, leaderboard, (lbUpdated) => {
					m_leaderboards [gameKind] = lbUpdated;
					// E retorna o callback
					if (onLeaderboardsReceived != null)
						onLeaderboardsReceived.Run (lbUpdated);
				});
			});
		} else {
			// Acertei | cached
			if (onLeaderboardsReceived != null)
				onLeaderboardsReceived.Run (m_leaderboards [gameKind]);
		}
	}

	/// <summary>
	/// Gets the player score.
	/// </summary>
	/// <param name="gameKind">Game kind.</param>
	/// <param name="onFinishedLoading">On finished loading.</param>
	private void PlayerScore (GameManager.kind gameKind, System.Action<Score> onFinishedLoading)
	{
		// Falls back to value 0 when the service returns no score or fails, so the callback always
		// runs.
		Score score = new Score ();
		score.UserName = m_facebookPlugin.UserId;

		m_app42Plugin.GetMyHighscore (GetScoreName (gameKind), m_facebookPlugin.UserId, (game) => {
			// Loga no App42 usando o id do FBK e pega o score que ele tem armazenado la
			if (game.scoreList.Count > 0)
				score.Value = (int)game.scoreList [0].value;



			if (onFinishedLoading != null)
				onFinishedLoading (score);
		}, (e) => {
			if (onFinishedLoading != null)
				onFinishedLoading (score);
		});
	}

	#endregion

	public void UpdatePlayerScore (GameManager.kind gameKind, int newPlayerScore)
	{
		if (m_leaderboards.ContainsKey (gameKind)) {
			// Atualiza o player score
			m_leaderboards [gameKind].PlayerScore.Value = newPlayerScore;

			var friendsLb = m_leaderboards [gameKind].FriendsLeaderboard;
			var worldLb = m_leaderboards [gameKind].WorldLeaderboard;

			// Atualiza o leaderboard deste usuario para refletir a nova pontuação
			// No leaderboard de amigos ele estará lá
			Score found = friendsLb.Find (s => s.UserName.Equals (m_facebookPlugin.UserId));
			// Assumes the player is in the friends list, which LoadLbs guarantees before the entry is
			// cached.
			found.Value = newPlayerScore;

			// Mas o player não estará necessariamente na lista de world, caso não tenha estourado a pontuação dela
			found = worldLb.Find (s => s.UserName.Equals (m_facebookPlugin.UserId));
			if (found != null)
				found.Value = newPlayerScore;
			else {
				// Atualizando o world LB. Se o Player tiver mais pontos que o ultimo, então 
				// substitui nele. Se o count for menor que o limite, adiciona normalmente
				if (worldLb.Count < m_app42Plugin.WOLRD_LIMIT) {
					worldLb.Add (m_leaderboards [gameKind].PlayerScore);
				} else if (newPlayerScore >= worldLb [worldLb.Count - 1].Value) {
					// Nova pontuação é maior que a do ultimo
					worldLb [worldLb.Count - 1] = m_leaderboards [gameKind].PlayerScore;
				}
			}

			// Ordena. Friends precisa ordenar pq não estará necessariamente ordenado
			friendsLb.Sort ((a, b) => {
				return b.Value.CompareTo (a.Value);
			});
			// World precisa ordenar pq o player pode ter sido colocado no final
			worldLb.Sort ((a, b) => {
				return b.Value.CompareTo (a.Value);
			});
		}
	}

	/// <summary>
	/// Envia o highscore para o App42
	/// </summary>
	/// <param name="gameKind">Game kind.</param>
	/// <param name="userId">User identifier.</param>
	/// <param name="score">Score.</param>
	public void SendHighscore (GameManager.kind gameKind, string userId, int score)
	{
		SecureData.Save (GetLocalScoreSK (gameKind), score.ToString ());
		App42Plugin.GetInstance ().SendhighScore (GetScoreName (gameKind), FacebookPlugin.GetInstance ().UserId, score);
	}

	public bool HigherThanLocalScore (GameManager.kind gameKind, int points)
	{
		string sk = GetLocalScoreSK (gameKind);
		int localscore = 0;
		// A missing or unparsable value counts as 0, so any positive score is higher.
		int.TryParse (SecureData.Get (sk, "0"), out localscore);

		return points > localscore;
	}

	/// <summary>
	/// Remove todos os leaderboards, utilizado quando um usuario faz login ou logout
	/// </summary>
	public void ResetLeaderboards ()
	{
		m_leaderboards.Clear ();
	}

	/// <summary>
	/// Remove todos os high scores armazenados localmenet deste user (personal highscore)
	/// Util para testes
	/// </summary>
	public void ResetLocalScores ()
	{
		// Also resets a third stored key besides the two mode keys used above.
		SecureData.Save ("SK_HIGHSCORE_BETA", 0.ToString ());
		SecureData.Save ("SK_HIGHSCORE_TIMED", 0.ToString ());
		SecureData.Save ("SK_HIGHSCORE_SURVIVAL", 0.ToString ());
	}
}
