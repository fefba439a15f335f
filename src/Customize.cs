/*
 * Customization panel that shows the coin balance and supplies the selected and unselected button
 * colors its item buttons use. Show refreshes the balance each time the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class Customize : MonoBehaviour {
  [SerializeField]
  private Store m_store;
  [SerializeField]
  private GameObject m_root;
  [SerializeField]
  private Text m_coinsAmount;
  [SerializeField]
  private ColorBlock m_selectedColor;
  [SerializeField]
  public ColorBlock m_unselectedColor;

  private BackgroundController m_backgroundController { get { return BackgroundController.GetInstance(); } }
  private SoomlaPlugin m_soomlaPlugin { get { return SoomlaPlugin.GetInstance(); } }

  public void Show() {
    m_root.SetActive(true);
    UpdateCoins();
  }

  public void Dismiss() {
    m_root.SetActive(false);
  }

  /// <summary>
  /// Opens the store first, then hides this panel.
  /// </summary>
  public void ShowCoinStore() {
    m_store.Show();
    Dismiss();
  }

  /// <summary>
  /// Item buttons also call this after a purchase, so the shown balance follows the spent coins.
  /// </summary>
  public void UpdateCoins() {
    m_coinsAmount.text = m_soomlaPlugin.ItemBalance("coins").ToString();
  }

  public ColorBlock GetColor(bool selected) {
    return selected ? m_selectedColor : m_unselectedColor;
  }
}
