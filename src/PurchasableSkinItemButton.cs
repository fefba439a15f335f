/*
 * Buy-or-equip button for one customization item, named by itemId and flagged as either a skin or
 * a background. Start unlocks the button if the item is already owned, subscribes to the skin
 * controller's select and unselect events, and marks the button selected if it matches the
 * equipped background or bubble form. SelectColor equips an owned item, offers the coin store when
 * the item can't be afforded, or else confirms, buys and then equips it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PurchasableSkinItemButton : MonoBehaviour {
  [SerializeField]
  Customize m_customize;
  [SerializeField]
  string itemId;
  [SerializeField]
  GameObject m_lock;
  [SerializeField]
  GameObject m_coins;
  [SerializeField]
  bool isSkin;
  [SerializeField]
  Button m_button;
  /// <summary>
  /// These statics are never used.
  /// </summary>
  static Action rs;
  static Action rt;

  private SkinController m_skinController { get { return SkinController.GetInstance(); } }
  private SoomlaPlugin m_soomlaPlugin { get { return SoomlaPlugin.GetInstance(); } }
  private PopupController m_popupController { get { return PopupController.GetInstance(); } }

  void Start() {
    if (m_soomlaPlugin.CheckItem(itemId)) {
      UnlockColor();
    }
    m_skinController.OnSelect += SelectButton;
    m_skinController.OnUnselect += UnselectButton;
    // Both equipped ids are tried, since this one class serves both skins and backgrounds.
    SelectButton(m_skinController.EquippedBG());
    SelectButton(m_skinController.EquippedBubbleForm());
  }

  void SelectButton(string id) {
    if (itemId.Equals(id)) {
      m_button.colors = m_customize.GetColor(true);
    }
  }

  void UnselectButton(string id) {
    if (itemId.Equals(id)) {
      m_button.colors = m_customize.GetColor(false);
    }
  }

  public void SelectColor() {
    if (m_soomlaPlugin.CheckItem(itemId)) {
      if (isSkin)
        m_skinController.SetupSkin(itemId, true);
      else
        m_skinController.SetupBackground(itemId, true);
    }
    else if (!m_soomlaPlugin.CanAfford(itemId)) {
      // Confirming this popup closes the customize panel and opens the coin store, and cancelling
      // it does nothing.
      PopupController.GetInstance().Show(Localization.CurrentLanguage.GetString("NOT_ENOUGH"), () => {
        m_customize.Dismiss();
        m_customize.ShowCoinStore();
      }, () => { });
      
    }
    else {
      m_popupController.Show("Confirm purchase?", () => {
        m_soomlaPlugin.BuyItem(itemId, (string payload) => {
          // The lock is removed only once BuyItem reports the purchase done.
          UnlockColor();
          m_customize.UpdateCoins();
          // Runs again now that the item is owned, so this time it takes the first branch and
          // equips the item.
          SelectColor();
        }, null);
      },() => { });
    }
  }

  public void UnlockColor() {
    m_lock.SetActive(false);
    m_coins.SetActive(false);
  }

  /// <summary>
  /// Removes the handlers added in Start.
  /// </summary>
  void OnDestroy() {
    m_skinController.OnSelect -= SelectButton;
    m_skinController.OnUnselect -= UnselectButton;
  }
}
