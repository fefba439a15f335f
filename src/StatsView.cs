/*
 * Drives the in-game HUD. Start subscribes handlers to score, spawn-progress, life, level,
 * game-setup and recording events on singletons, and OnDestroy removes each of them. When a game
 * is set up, the view hides the recording button until the plugin reports it is ready, sets the
 * bubble sprite from the equipped skin, and switches the center panel between the survival level
 * layout and the timed layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsView : MonoBehaviour {
  [SerializeField]
  private Text m_score;
  [SerializeField]
  private Sprite m_fullHeart;
  [SerializeField]
  private Sprite m_emptyHeart;
  [SerializeField]
  private Image[] m_hearts;
  [SerializeField]
  private FilledTiledBar m_heartSpawnBar;
  [SerializeField]
  private Text m_levelLabel;
  [SerializeField]
  private GameObject m_timerGroup;
  [SerializeField]
  private GameObject m_levelGroup;
  [SerializeField]
  private GameObject m_timedPowerUpImage;
  [SerializeField]
  private GameObject m_heartPowerUpImage;
  [SerializeField]
  private FlashAnimation m_scoreFlashAnimation;
  [SerializeField]
  private FlashAnimation m_barFlashAnimation;
  [SerializeField]
  private GameObject m_recordingButton;
  [SerializeField]
  private Image m_recordingSprite;
  [SerializeField]
  private Image m_bubbleSprite;

  private GameManager m_gameManager { get { return GameManager.GetInstance(); } }
  private GameStats m_gameStats { get { return GameStats.GetInstance(); } }
  private HealthManager m_healthManager { get { return HealthManager.GetInstance(); } }
  private DifficultyManager m_difficultyManager { get { return DifficultyManager.GetInstance(); } }
  // Use this for initialization
  void Start() {
    // Each singleton is used directly here, so all of them must already exist when this Start
    // runs.
    m_gameStats.onScoreChanged += UpdateScore;
    m_gameStats.onScoreSpawnChanged += UpdateSpawnBar;
    m_healthManager.onLifeChanged += UpdateLives;
    m_difficultyManager.onLevelChanged += UpdateLevelLabel;

    m_gameManager.onSetupGame += SetupView;
    EveryplayPlugin.GetInstance().OnRecordingChanged += UpdateButtonColor;
  }

  private void SetupView(GameManager.kind gameKind) {
    // Hidden first, so it reappears only once the readiness callback runs.
    m_recordingButton.SetActive(false);
    EveryplayPlugin.GetInstance().CheckReadyForRecording(this.addAction(() => {
      m_recordingButton.SetActive(true);
    }));
    m_bubbleSprite.sprite = SkinController.GetInstance().GetSprite(SkinController.spriteKind.Normal);
    UpdateCenter(gameKind);
  }

  /// <summary>
  /// A kind other than Survival or Timed leaves all four objects as they were.
  /// </summary>
  private void UpdateCenter(GameManager.kind gameKind) {
    if (gameKind == GameManager.kind.Survival) {
      m_timerGroup.SetActive(false);
      m_levelGroup.SetActive(true);
      m_heartPowerUpImage.SetActive(true);
      m_timedPowerUpImage.SetActive(false);
    }
    else if (gameKind == GameManager.kind.Timed) {
      m_timerGroup.SetActive(true);
      m_levelGroup.SetActive(false);
      m_heartPowerUpImage.SetActive(false);
      m_timedPowerUpImage.SetActive(true);
    }
  }

  void UpdateScore(int score) {
    m_scoreFlashAnimation.Flash();
    m_score.text = score.ToString();
  }

  void UpdateLives(int lives) {
    // Hearts below index lives are full and the rest are empty. With 5 hearts and 3 lives, hearts
    // 0 to 2 are full and hearts 3 to 4 are empty, and lives of 0 or less empties every heart.
    for (int i = 0; i <= m_hearts.Length - 1; i++) {
      if (i <= lives - 1) {
        m_hearts[i].sprite = m_fullHeart;
      } else {
        m_hearts[i].sprite = m_emptyHeart;
      }
    }
  }

  void UpdateSpawnBar(int currentPoints, int totalPoints) {
    m_barFlashAnimation.Flash();
    // The cast makes this a float division. For example, 3 of 10 points gives 0.3, which a bar of
    // 6 divisions shows as 2 tile widths.
    m_heartSpawnBar.Amount = (float)currentPoints / totalPoints;
  }

  void UpdateLevelLabel(int level) {
    m_levelLabel.text = level.ToString();
  }

  /// <summary>
  /// Red while recording and white otherwise.
  /// </summary>
  void UpdateButtonColor(bool started) {
    if (started) {
      m_recordingSprite.color = Color.red;
    }
    else {
      m_recordingSprite.color = Color.white;
    }
  }

  /// <summary>
  /// Every handler added in Start is removed here, so events no longer reach a destroyed view.
  /// </summary>
  void OnDestroy() {
    m_gameStats.onScoreChanged -= UpdateScore;
    m_gameStats.onScoreSpawnChanged -= UpdateSpawnBar;
    m_healthManager.onLifeChanged -= UpdateLives;
    m_difficultyManager.onLevelChanged -= UpdateLevelLabel;
    m_gameManager.onSetupGame -= SetupView;
    EveryplayPlugin.GetInstance().OnRecordingChanged -= UpdateButtonColor;
  }
}
