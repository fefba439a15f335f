/*
 * Fills a shareable score card with the game name, the score in the default color, and the
 * player's picture. The picture loads as soon as the login check passes, or later once a user id
 * arrives. AdjustRank shows a medal for top ranks and tints the card by rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotView : MonoBehaviour {

  [SerializeField]
  private Text m_gameNameText;
  [SerializeField]
  private Color m_defaulScoreColor;
  [SerializeField]
  private Text m_scoreText;
  [SerializeField]
  private GameObject m_facebookGroup;
  [SerializeField]
  private Image m_facebookImage;
  [SerializeField]
  private Image m_medal;
  [SerializeField]
  private Sprite[] m_medalSprites;
  [SerializeField]
  private Color[] colors;
  [SerializeField]
  private Graphic[] coloredGraphics;

  private FacebookPlugin m_facebookPlugin {get {return FacebookPlugin.GetInstance();}}
	
  public void Setup(GameManager.kind gameKind, int score) {
    m_gameNameText.text = gameKind == GameManager.kind.Survival ? Localization.CurrentLanguage.GetString("SURVIVAL_GAME") : Localization.CurrentLanguage.GetString("TIMED_GAME");
    // Stays hidden until a picture sprite arrives.
    m_facebookGroup.SetActive(false);
    m_scoreText.color = m_defaulScoreColor;
    m_scoreText.text = score.ToString();
    m_facebookPlugin.CheckLogin(this.addAction<bool>((bool logged) => {
      if (logged) {
        UpdatePicture(m_facebookPlugin.UserId);
      } else {
        // When not logged in, the picture loads later once a user id is set; subscribed once per
        // view and removed in OnDestroy.
        m_facebookPlugin.OnUserIdSet -= UpdatePicture;
        m_facebookPlugin.OnUserIdSet += UpdatePicture;
      }
    }));
  }

  void UpdatePicture(string userId) {
    // Loading a picture hides the medal. It shows again only if AdjustRank is later called with an
    // index that has a medal sprite.
    m_medal.gameObject.SetActive(false);
    FacebookPlugin.GetInstance().GetuserPicture(userId, this.addAction<Sprite>((Sprite sprite) => {
      // A null sprite leaves the picture group hidden.
      if (sprite != null) {
        m_facebookImage.sprite = sprite;
        m_facebookGroup.SetActive(true);
      }
    }));
  }

  public void AdjustRank(int index) {
    // Medals exist only for indices below the sprite count, and beyond that the medal keeps its
    // current state.
    if (index < m_medalSprites.Length) {
      m_medal.gameObject.SetActive(true);
      m_medal.sprite = m_medalSprites[index];
    }
    // Colors cycle with the index: with 3 colors, index 4 uses color 1.
    var colorIndex = index % colors.Length;
    foreach (var graphic in coloredGraphics) {
      graphic.color = colors[colorIndex];
    }
  }

  /// <summary>
  /// Removes the handler that Setup may have added.
  /// </summary>
  void OnDestroy() {
    m_facebookPlugin.OnUserIdSet -= UpdatePicture;
  }
}
