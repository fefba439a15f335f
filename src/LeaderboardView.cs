/*
 * Leaderboard list with Friends and Global tabs, both drawn from one Leaderboard object.
 * ShowLeaderboard stores the board and game kind, builds the card pool on first use and opens the
 * Friends tab. Each tab switch rebuilds the list: it records the loaded tab, updates the titles
 * and button colors, returns every card to the pool, fills one card per score and scrolls to the
 * top.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LeaderboardView : MonoBehaviour {
  [SerializeField]
  private ColorBlock m_activeColor;
  [SerializeField]
  private ColorBlock m_defaultColor;
  [SerializeField]
  private Button m_friendsButton;
  [SerializeField]
  private Button m_globalButton;
  [SerializeField]
  private GameObject m_leaderboardRoot;
  [SerializeField]
  private Text m_gameNameText;
  [SerializeField]
  private Text m_titleLeaderbordText;
  [SerializeField]
  private ScrollRect m_cardsScrollRect;
  [SerializeField]
  private Transform m_cardParent;
  [SerializeField]
  private GameObject m_cardPrefab;
  [SerializeField]
  List<LeaderboardCard> m_cards;
  private Pool<LeaderboardCard> m_cardsPool;

  GameManager.kind m_leaderboardKind;
  Leaderboard m_leaderboard;
  KIND m_leaderboardLoaded;

  public void ShowLeaderboard(GameManager.kind gameKind, Leaderboard leaaderboard) {
    // Created lazily, on the first show, so the pool exists before any tab fills cards.
    if(m_cardsPool == null)
      m_cardsPool = Pool<LeaderboardCard>.CreatePool(m_cards, m_cardPrefab, m_cardParent);
    m_leaderboardKind = gameKind;
    m_leaderboard = leaaderboard;
    m_leaderboardRoot.SetActive(true);

    // Reset so that FriendsLeaderboards rebuilds the list from the new board even when Friends was
    // the last tab shown.
    m_leaderboardLoaded = KIND.NONE;
    FriendsLeaderboards();
  }

  public void HideLeaderboard() {
    m_leaderboardRoot.SetActive(false);
  }

  public void FriendsLeaderboards() {
    // Switching to the tab that is already shown does nothing.
    if (m_leaderboardLoaded == KIND.FRIENDS)
      return;
    m_leaderboardLoaded = KIND.FRIENDS;
    // Runs after m_leaderboardLoaded is set, because the title depends on that value.
    AdjustText();
    m_friendsButton.colors = m_activeColor;
    m_globalButton.colors = m_defaultColor;
    ClearCards();
    SetupCards(m_leaderboard.FriendsLeaderboard);
    // A value of 1 is the top of a ScrollRect's vertical range.
    m_cardsScrollRect.verticalNormalizedPosition = 1f;
  }

  public void GlobalLeaderboards() {
    if (m_leaderboardLoaded == KIND.GLOBAL)
      return;
    m_leaderboardLoaded = KIND.GLOBAL;
    AdjustText();
    m_friendsButton.colors = m_defaultColor;
    m_globalButton.colors = m_activeColor;
    ClearCards();
    SetupCards(m_leaderboard.WorldLeaderboard);
    m_cardsScrollRect.verticalNormalizedPosition = 1f;
  }

  void SetupCards(List<Score> leaderboard) {
    for (int i = 0; i < leaderboard.Count; i++) {
      var card = m_cardsPool.GetObject();
      var score = leaderboard[i];
      card.gameObject.SetActive(true);
      // The rank passed is the score's position as found by IndexOf, counted from 0.
      card.SetupCard(leaderboard.IndexOf(score), score.UserName, score.Value.ToString(), string.Empty);
    }
  }

  void ClearCards() {
    m_cardsPool.DeactivateWholePool();
    // The serialized cards are hidden as well as the pooled ones.
    foreach (var card in m_cards) {
      card.gameObject.SetActive(false);
    }
  }

  void AdjustText() {
    // Either text may be left unassigned and is then skipped.
    if(m_gameNameText != null)
      m_gameNameText.text = m_leaderboardKind == GameManager.kind.Survival ? Localization.CurrentLanguage.GetString("SURVIVAL_GAME") : Localization.CurrentLanguage.GetString("TIMED_GAME");
    if(m_titleLeaderbordText != null)
      m_titleLeaderbordText.text = m_leaderboardLoaded == KIND.FRIENDS ? Localization.CurrentLanguage.GetString("FRIENDS") : Localization.CurrentLanguage.GetString("WORLD");
  }

  enum KIND {
    NONE,
    FRIENDS,
    GLOBAL
  }
}
