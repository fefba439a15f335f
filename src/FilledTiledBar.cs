using UnityEngine;

public class FilledTiledBar : MonoBehaviour {

  RectTransform m_rectTransform;
  [SerializeField]
  RectTransform m_background;
  [SerializeField]
  Vector2 m_spriteSize;
  [SerializeField]
  float m_amount;
  [SerializeField]
  bool m_flashWhenUpdated;
  int divisions;

  // Use this for initialization
  public void Start() {
    m_rectTransform = GetComponent<RectTransform>();
    // Rounds the background down to a whole number of sprite tiles, e.g. width 250 with 40-wide
    // sprites gives 6 divisions and a 240-wide background.
    divisions = (int)(m_background.rect.width / m_spriteSize.x);
    m_background.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, divisions * m_spriteSize.x);
    AdjustBar();
  }

  public float Amount {
    set {
      m_amount = value;
      AdjustBar();
    }
    get { return m_amount; }
  }

  void AdjustBar() {
    // The bar always shows at least one tile and never more than the background: amount 0 gives
    // one sprite width, amount 0.5 of 6 divisions gives 4 widths, amount 1 gives 6.
    int currentDivisions = Mathf.Min((int)(divisions * m_amount), divisions - 1);
    var width = m_spriteSize.x + currentDivisions * m_spriteSize.x;
    m_rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
  }
}
