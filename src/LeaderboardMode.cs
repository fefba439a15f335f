/*
 * Leaderboard entry screen that checks login and then shows either a login prompt or the player's
 * survival and timed scores with a button for each board. ShowLeaderboardMode and LoginFacebook
 * both show the loading state and send the login result to DismissLoading, which starts LoadScore
 * when logged in. LoadScore waits for two leaderboard coroutines, each of which polls a flag set
 * by its callback. The score buttons fetch a board, hide this screen and hand the board to
 * LeaderboardView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderboardMode : MonoBehaviour {
  [SerializeField]
  private GameObject m_leaderboardMode;
  [SerializeField]
  private GameObject m_loginFacebookGroup;
  [SerializeField]
  private GameObject m_loading;
  [SerializeField]
  private GameObject m_buttonsGroup;
  [SerializeField]
  private Text m_timedScore;
  [SerializeField]
  private Text m_survivalScore;
  [SerializeField]
  private LeaderboardView m_leaderboardView;

  private FacebookPlugin m_facebookPlugin { get { return FacebookPlugin.GetInstance(); } }
  private LeaderboardController m_leaderboardController { get { return LeaderboardController.GetInstance(); } }

  public void ShowLeaderboardMode() {
    m_leaderboardMode.SetActive(true);
    ShowLoading();
    m_facebookPlugin.CheckLogin(this.addAction<bool>(DismissLoading));
  }

  public void HideLeaderboards() {
    m_leaderboardView.HideLeaderboard();
    HideLeaderboardMode();
  }

  public void HideLeaderboardMode() {
    m_leaderboardMode.SetActive(false);
  }

  void ShowLoading() {
    m_buttonsGroup.SetActive(false);
    m_loginFacebookGroup.SetActive(false);
    m_loading.SetActive(true);
  }

  /// <summary>
  /// Both groups are hidden first. When not logged in, the login prompt replaces the loading
  /// object, and when logged in, the loading object stays shown until the scores arrive.
  /// </summary>
  void DismissLoading(bool loggedIn) {
    m_loginFacebookGroup.SetActive(false);
    m_buttonsGroup.SetActive(false);
    if (!loggedIn) {
      m_loading.SetActive(false);
      m_loginFacebookGroup.SetActive(true);
    }
    else {
      // Skips loading if the screen was closed before the login result came back.
      if (m_leaderboardMode.activeSelf)
        StartCoroutine(LoadScore());
    }
  }

  public void LoginFacebook() {
    ShowLoading();
    m_facebookPlugin.Login(this.addAction<bool>(DismissLoading));
  }

  IEnumerator LoadScore() {
    // Both loads start at once and run side by side. Yielding a Coroutine waits until it ends, and
    // the second yield returns at once if that load already finished.
    var routine1 = StartCoroutine(LoadSurvivalLB());
    var routine2 = StartCoroutine(LoadTimedLB());
    yield return routine1;
    yield return routine2;
    // The buttons appear only after both scores are in, and if either callback never runs, the
    // loading object stays shown.
    m_loading.SetActive(false);
    m_buttonsGroup.SetActive(true);
  }

  IEnumerator LoadSurvivalLB() {
    bool finished = false;
    m_leaderboardController.GetLeaderboard(GameManager.kind.Survival, this.addAction<Leaderboard>((Leaderboard lb) => {
      m_survivalScore.text = lb.PlayerScore.Value.ToString();
      finished = true;
    }));
    // Checks once per frame until the callback sets the flag.
    while (!finished) {
      yield return null;
    }
  }

  IEnumerator LoadTimedLB() {
    bool finished = false;
    m_leaderboardController.GetLeaderboard(GameManager.kind.Timed, this.addAction<Leaderboard>((Leaderboard lb) => {
      m_timedScore.text = lb.PlayerScore.Value.ToString();
      finished = true;
    }));
    while (!finished) {
      yield return null;
    }
  }

  /// <summary>
  /// Fetches the board again instead of reusing the one loaded for the score text.
  /// </summary>
  public void TimedScoreButton() {
    m_leaderboardController.GetLeaderboard(GameManager.kind.Timed, this.addAction<Leaderboard>((Leaderboard lb) => {
      HideLeaderboardMode();
      m_leaderboardView.ShowLeaderboard(GameManager.kind.Timed, lb);
    }));
  }

  public void SurvivalScoreButton() {
    m_leaderboardController.GetLeaderboard(GameManager.kind.Survival, this.addAction<Leaderboard>((Leaderboard lb) => {
      HideLeaderboardMode();
      m_leaderboardView.ShowLeaderboard(GameManager.kind.Survival, lb);
    }));
  }
}
