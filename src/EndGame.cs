/*
 * Runs the results screen shown when a round ends. ShowEndGame fills in the score, mode and coin
 * reward, credits the coins, and plays a reusable tween that slides the panel in. When the tween
 * completes, ShowEndGameAnimationEnded checks ads and the Facebook login. It then hands off to
 * FacebookLoginCallback and ComputeScore, which may prompt for or send push notifications to other
 * players. Awake builds both tween sequences once, so it must run before ShowEndGame or
 * HideEndGame. m_numberOfRetries persists across rounds and decides when an interstitial is
 * requested.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class EndGame : MonoBehaviour {

	[SerializeField]
	private GameObject m_endGameGroup;

	[SerializeField]
	private Image m_blockScreen;

	[SerializeField]
	private Transform m_contentArea;

	[SerializeField]
	private GameObject m_rewardVideoButton;

	[SerializeField]
	private GameObject m_loading;

	[SerializeField]
	private GameObject m_facebookGroup;

	[SerializeField]
	private LeaderboardView m_leaderboard;

	[SerializeField]
	private TakeScreenshot m_takeScreenshot;

	[SerializeField]
	private GameObject m_replayButton;

	[SerializeField]
	private GameObject m_loadingCanvas;

	[SerializeField]
	private Text m_gameModeText;

	[SerializeField]
	private Text m_score;

	[SerializeField]
	private Text m_receivedCoinsText;

	[SerializeField]
	private Text m_totalCoinsText;

	/// <summary>
	/// Authored local position of the content, captured in Awake and used as the on-screen target
	/// of the fade-in.
	/// </summary>
	private Vector2 m_defaultContentPosition;
	
	/// <summary>
	/// Both sequences are replayed with Rewind and Play on every show or hide instead of being
	/// rebuilt.
	/// </summary>
	private Sequence m_fadeInSequence;
	private Sequence m_fadeOutSequence;

	/// <summary>
	/// Goes up by one on each ShowEndGame; from 2 on, an interstitial is requested, and only the
	/// ad's callback resets it to 0.
	/// </summary>
	private int m_numberOfRetries;

	/// <summary>
	/// Each accessor below fetches its singleton on every read, so no reference is cached in this
	/// component.
	/// </summary>
	private GameManager m_gameManager {

		get {

			return GameManager.GetInstance();

		}

	}

	private GameStats m_gameStats {

		get {

			return GameStats.GetInstance();

		}

	}

	private SoomlaPlugin m_soomlaPlugin {

		get {

			return SoomlaPlugin.GetInstance();

		}

	}

	private FacebookPlugin m_facebookPlugin {

		get {

			return FacebookPlugin.GetInstance();

		}

	}

	private OneSignalPlugin m_oneSignalPlugin {

		get {

			return OneSignalPlugin.GetInstance();

		}

	}

	private LeaderboardController m_leaderboardController {

		get {

			return LeaderboardController.GetInstance();

		}

	}

	private TransitionEffect m_transitionEffect {

		get {

			return TransitionEffect.GeInstance();

		}

	}

	private GoogleGamePlugin m_googleGamePlugin {

		get {

			return GoogleGamePlugin.GetInstance();

		}

	}

	/// <summary>
	/// Looked up on the screenshot watermark each time it is read.
	/// </summary>
	private ScreenshotView m_screenshotView {

		get {

			return m_takeScreenshot.m_watermark.GetComponent<ScreenshotView>();

		}

	}

	private void Awake() {

		// Both sequences are built once and replayed; the content waits one screen below its place
		// while the results screen is hidden.
		m_defaultContentPosition = m_contentArea.localPosition;
		Vector2 hiddenContentPosition = m_defaultContentPosition + new Vector2(0f, -Screen.height);
		// The authored alpha is kept as the fade-in target before it is zeroed, so the overlay
		// starts fully transparent.
		float blockScreenAlpha = m_blockScreen.color.a;

		m_contentArea.localPosition = hiddenContentPosition;
		m_blockScreen.color = new Color(m_blockScreen.color.r, m_blockScreen.color.g, m_blockScreen.color.b, 0f);

		m_fadeInSequence = DOTween.Sequence();
		m_fadeInSequence.Append(m_blockScreen.DOFade(blockScreenAlpha, 0.3f));
		// Inserted at time 0 so the slide runs alongside the 0.3s fade; the sequence lasts 0.5s,
		// the longer of the two.
		m_fadeInSequence.Insert(0f, m_contentArea.DOLocalMove(m_defaultContentPosition, 0.5f).SetEase(Ease.OutBack));
		m_fadeInSequence.OnComplete(() => {

			StartCoroutine(ShowEndGameAnimationEnded());

		});
		// With auto-kill off the sequence survives completion, so it can be reused; Pause stops it
		// from playing as soon as it is created.
		m_fadeInSequence.SetAutoKill(false);
		m_fadeInSequence.Pause();

		m_fadeOutSequence = DOTween.Sequence();
		m_fadeOutSequence.Append(m_blockScreen.DOFade(0f, 0.3f));
		m_fadeOutSequence.Insert(0f, m_contentArea.DOLocalMove(hiddenContentPosition, 0.3f).SetEase(Ease.InBack));
		// The group is deactivated only after the slide-out finishes.
		m_fadeOutSequence.OnComplete(HardHideGame);
		m_fadeOutSequence.SetAutoKill(false);
		m_fadeOutSequence.Pause();

	}

	public void ShowEndGame() {

		// Achievements are posted first, from the final score.
		this.CheckAchievments();

		m_numberOfRetries++;

		// Stays hidden until the ad callback, requested after the fade-in, reports a reward video.
		m_rewardVideoButton.SetActive(false);
		m_endGameGroup.SetActive(true);

		bool hasReplay = EveryplayPlugin.GetInstance().HasReplay();
		m_replayButton.SetActive(hasReplay);

		int score = m_gameStats.Score;

		m_score.text = score.ToString();

		m_screenshotView.Setup(m_gameManager.Kind, score);

		m_gameModeText.text = (m_gameManager.Kind == GameManager.kind.Survival ? 
			Localization.CurrentLanguage.GetString("SURVIVAL_GAME") : 
			Localization.CurrentLanguage.GetString("TIMED_GAME")
		);

		int coinsReceived = 0;

		// The reward is score*(1/sqrt(score)+0.6), truncated, then capped at score-1. Score 100
		// gives 100*0.7=70, so 70. Score 4 gives 4.4, truncated to 4, capped to 3. Score 1 gives
		// 1.6, truncated to 1, capped to 0. Scores of zero or less give nothing.
		if (score > 0) {

			coinsReceived = Mathf.Min(score - 1, (int)(score * (Mathf.Pow(score, -.5f) + 0.6f)));

		}

		// The reward is added to the balance read before GiveItem, so the label already shows the
		// new total.
		m_totalCoinsText.text = (m_soomlaPlugin.ItemBalance("coins") + coinsReceived).ToString();
		m_receivedCoinsText.text = "+" + coinsReceived.ToString();

		m_soomlaPlugin.GiveItem("coins", coinsReceived);

		// A loading indicator replaces the Facebook group and leaderboard until
		// FacebookLoginCallback settles them.
		this.ShowLoading();

		// Rewind returns the sequence to its start state (alpha 0, content one screen down) so a
		// repeated show animates from scratch.
		m_fadeInSequence.Rewind();
		m_fadeInSequence.Play();

	}

	/// <summary>
	/// Runs when the fade-in completes. It waits one frame, then starts the asynchronous ad and
	/// login checks, whose callbacks arrive later.
	/// </summary>
	private IEnumerator ShowEndGameAnimationEnded() {

		yield return null;

		AppodealPlugin.GetInstance().CheckRewardVideo(this.addAction(() => {
			
			m_rewardVideoButton.SetActive(true);

		}));

		m_facebookPlugin.CheckLogin(this.addAction<bool>((logged) => 
			FacebookLoginCallback(logged))
		);

		// Requests an interstitial on every second end screen; the counter resets only if the ad
		// callback fires.
		if (m_numberOfRetries >= 2) {

			AppodealPlugin.GetInstance().ShowInterstital(this.addAction(() => {

				m_numberOfRetries = 0;

			}));

		}

		AppodealPlugin.GetInstance().ShowBanner(false);

		// The score for the current mode is posted to the leaderboard on every end screen,
		// whatever the login state.
		m_googleGamePlugin.PostLeaderboard(m_gameManager.Kind, m_gameStats.Score);

	}

	/// <summary>
	/// One mode achievement is always posted (Survival or the other kind). A score of exactly 123
	/// posts another, and the thresholds at 50, 150, 300, 450 and 600 are cumulative. A score of
	/// 320 posts the 50, 150 and 300 ones. Each is posted with a value of 100.
	/// </summary>
	private void CheckAchievments() {

		int score = m_gameStats.Score;

		if (GameManager.kind.Survival == m_gameManager.Kind) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_1", 100f);

		} else {

            m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_2", 100f);

		}

		if (123 == score) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_3", 100f);

		}

		if (score >= 50) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_4", 100f);

		}

		if (score >= 150) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_5", 100f);

		}

		if (score >= 300) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_6", 100f);

		}

		if (score >= 450) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_7", 100f);

		}

		if (score >= 600) {

			m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_8", 100f);

		}


	}

	/// <summary>
	/// Also the completion handler of the fade-out sequence.
	/// </summary>
	public void HardHideGame() {
		
		m_endGameGroup.SetActive(false);
		
	}

	/// <summary>
	/// Only starts the animation; the group is deactivated when it completes.
	/// </summary>
	public void HideEndGame() {

		m_fadeOutSequence.Rewind();
		m_fadeOutSequence.Play();

	}

	/// <summary>
	/// After a successful explicit login, local scores are reset before the shared callback fetches
	/// the leaderboard.
	/// </summary>
	public void LoginFacebook() {

		this.ShowLoading();

		m_facebookPlugin.Login(this.addAction<bool>((logged) => {

			if (logged) {

				m_leaderboardController.ResetLocalScores();

			}

			FacebookLoginCallback(logged);

		}));

	}

	/// <summary>
	/// Shared by the automatic check after the fade-in and by the login button. In both cases
	/// replay recording stops a second later. When logged in, the loading indicator stays until the
	/// leaderboard arrives; otherwise the login group is shown and the leaderboard hidden.
	/// </summary>
	private void FacebookLoginCallback(bool logged) {
		
		StartCoroutine(StopRecording());

		if(logged) {

			m_facebookGroup.SetActive(false);

			m_leaderboardController.GetLeaderboard(m_gameManager.Kind, this.addAction<Leaderboard>((leaderboards) => {
				m_loading.SetActive(false);
				this.ComputeScore(leaderboards);
				
			}));


		} else {
			
			m_loading.SetActive(false);
			m_facebookGroup.SetActive(true);
			m_leaderboard.HideLeaderboard();
		}

	}
	
	/// <summary>
	/// The one-second wait runs in a coroutine, so the login callback returns at once.
	/// </summary>
	private IEnumerator StopRecording() {
		
		yield return new WaitForSeconds(1);

		EveryplayPlugin.GetInstance().StopRecording();

	}
	
	private void ShowLoading() {
		
		m_loading.SetActive(true);
		m_facebookGroup.SetActive(false);
		m_leaderboard.HideLeaderboard();
		
	}

	/// <summary>
	/// The score is sent, friends and the world leader are checked, and the stored score is updated
	/// only when HigherThanLocalScore passes. The leaderboard is shown in either case. The
	/// screenshot rank is the index of the friends entry whose UserName equals the Facebook user
	/// id, or -1 if none matches.
	/// </summary>
	private void ComputeScore(Leaderboard leaderboards) {

		GameManager.kind gameKind = m_gameManager.Kind;

		int localScore = m_gameStats.Score;

		if (m_leaderboardController.HigherThanLocalScore(gameKind, localScore)) {


			m_leaderboardController.SendHighscore(gameKind, m_facebookPlugin.UserId, localScore);


			List<Score> friends_lb = leaderboards.FriendsLeaderboard;

			List<Score> leaderboard = leaderboards.WorldLeaderboard;

			HigherThanFriend(friends_lb, localScore);

			FirstOnScores(leaderboard, localScore);

			m_leaderboardController.UpdatePlayerScore(gameKind, localScore);

			m_leaderboard.ShowLeaderboard(gameKind, leaderboards);

		} else {

			m_leaderboard.ShowLeaderboard(gameKind, leaderboards);

		}

		m_screenshotView.AdjustRank(leaderboards.FriendsLeaderboard.FindIndex(score => score.UserName.Equals(m_facebookPlugin.UserId)));

	}
	
	/// <summary>
	/// Scans friends in list order and stops at the player's own entry, so only friends listed
	/// above the player count. The first one with a lower value is chosen. With [A:500, B:300,
	/// player, C:100] and a local score of 400, A is skipped and B is chosen. An empty list does
	/// nothing.
	/// </summary>
	private void HigherThanFriend(List<Score> friends_lb, int localScore) {

		if (friends_lb.Count > 0) {

			Score closeTarget = null;

			for (int i = 0; i < friends_lb.Count; i++) {

				if (friends_lb[i].UserName == m_facebookPlugin.UserId) { break; }

				if (localScore > friends_lb[i].Value) {

					closeTarget = friends_lb[i];

					break;

				}

			}

			if (null != closeTarget) {

				this.AskNotificationPopup(closeTarget.UserName);

			}

		}

	}

	/// <summary>
	/// The world leader is notified only when that entry isn't the player and the local score beats
	/// its value. The message is built in English and Portuguese with the game kind filled in.
	/// </summary>
	private void FirstOnScores(List<Score> leaderboard, int localScore) {

		GameManager.kind gameKind = m_gameManager.Kind;

		if (leaderboard.Count > 0) {

			if (!leaderboard[0].UserName.Equals(m_facebookPlugin.UserId)) {

				if (localScore > leaderboard[0].Value) {

					var actions = new Dictionary<string, string> () {

						{"en" , string.Format(Localization.English.GetString("REMOVED_FROM_TOP"), gameKind)},
						{"pt" , string.Format(Localization.Portuguese.GetString("REMOVED_FROM_TOP"), gameKind)}

					};

					m_oneSignalPlugin.SendNotification(leaderboard[0].UserName, actions);

				}


			}

		}

	}

	/// <summary>
	/// Resolves the friend's name, then asks with a green-colored name. On confirm it resolves the
	/// player's own name and sends the friend a two-language notification. The cancel action does
	/// nothing.
	/// </summary>
	private void AskNotificationPopup(string fbId) {

		GameManager.kind gameKind = m_gameManager.Kind;

		m_facebookPlugin.GetUserName(fbId, this.addAction<string>(delegate(string userName) {

				string coloredName = "<color=#00ff00ff>" + userName + "</color>";

				string message = Localization.CurrentLanguage.GetString("ASK_SEND_NOTIFICATION_FRIEND");

				message = string.Format(message, coloredName);

				PopupController.GetInstance().Show(message, () => {

					RateMyApp.IncreasePlayerValue();

					m_facebookPlugin.GetUserName(m_facebookPlugin.UserId, this.addAction<string>((myName) => {

						var eventActions = new Dictionary<string, string> () {

							{"en" , string.Format(Localization.English.GetString("FB_FRIEND_GOT_YOUR_SCORE"), myName, gameKind)},
							{"pt" , string.Format(Localization.Portuguese.GetString("FB_FRIEND_GOT_YOUR_SCORE"), myName, gameKind)}

						};

						m_oneSignalPlugin.SendNotification(fbId, eventActions);

					}));

				}, () => {

				});

			}

		));

	}

	/// <summary>
	/// Restarts the same mode straight away while the fade-out is still playing.
	/// </summary>
	public void RetryButton() {

		Analytics.CustomEvent("EndGame", new System.Collections.Generic.Dictionary<string, object> { {"navigation.button", "retry"} });

		this.HideEndGame();

		m_gameManager.StartGame(m_gameManager.Kind);

	}

	/// <summary>
	/// The menu is loaded only from the blackout transition's callback.
	/// </summary>
	public void MenuButton() {

		Analytics.CustomEvent("EndGame", new System.Collections.Generic.Dictionary<string, object> { {"navigation.button", "menu"} });

		m_transitionEffect.Blackout(() => {
			
			m_gameManager.ReturnMenu();

		});

	}
	
	/// <summary>
	/// The share text is built from the score and the localized mode name. After the screenshot
	/// callback, scores above 10 also open the rate prompt.
	/// </summary>
	public void TakeScreenshot() {

		string gameMode = (m_gameManager.Kind == GameManager.kind.Survival ? 
			Localization.CurrentLanguage.GetString("SURVIVAL_GAME") : 
			Localization.CurrentLanguage.GetString("TIMED_GAME")
		);

		string shareText = string.Format(Localization.CurrentLanguage.GetString("SCREENSHOT_TEXT"), m_gameStats.Score, gameMode);
		
		m_takeScreenshot.Screenshot(shareText, this.addAction(() => {

			RateMyApp.IncreasePlayerValue();

            int score = m_gameStats.Score;
            if (score > 10)
            {
                RateMyApp.ShowRateMyapp();
            }

		}));

	}

	public void EveryplayButton() {

		EveryplayPlugin.GetInstance().ShareReplay();

	}

	/// <summary>
	/// On the ad callback the button hides, and 400 to 599 coins are granted, since the integer
	/// Random.Range excludes its maximum. The total label refreshes only when the popup is
	/// confirmed, and the achievement is posted then too.
	/// </summary>
	public void WatchVideo() {

		AppodealPlugin.GetInstance().ShowRewardVideo(this.addAction(delegate {
			
			m_rewardVideoButton.SetActive(false);

			int rewardValue = UnityEngine.Random.Range(400, 600);
			m_soomlaPlugin.GiveItem("coins", rewardValue);

			PopupController.GetInstance().Show(string.Format(Localization.CurrentLanguage.GetString("COINS_RECEIVED"), rewardValue), () => {

				m_totalCoinsText.text = (m_soomlaPlugin.ItemBalance("coins")).ToString();

				m_googleGamePlugin.PostAchievement("YOUR_ACHIEVEMENT_ID_9", 100f);

			});
			
		}));

	}

}
