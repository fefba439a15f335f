/*
 * Coin and ad-removal store panel. Show refreshes the ad-removal offer, the balance, the pack
 * prices and the reward-video button from the plugins. BuyItem shows a loading overlay during a
 * purchase and, on success, updates the balance or removes ads. RewardVideo grants a random amount
 * of coins after a video.
 */
using UnityEngine;
using UnityEngine.UI;

public class Store : MonoBehaviour {
  [SerializeField]
  private GameObject m_store;
  [SerializeField]
  private GameObject m_removeAds;
  [SerializeField]
  private Text m_coinAmount;
  [SerializeField]
  private Text m_noAdsPrice;
  [SerializeField]
  private Text m_coinsPack1Price;
  [SerializeField]
  private Text m_coinsPack2Price;
  [SerializeField]
  private Text m_coinsPack3Price;
  [SerializeField]
  private GameObject m_loading;
  [SerializeField]
  private GameObject m_rewardVideoButton;

  private SoomlaPlugin m_soomlaPlugin { get { return SoomlaPlugin.GetInstance(); } }

  public void Show() {
    m_store.SetActive(true);
    // The remove-ads offer is shown only while that item is not yet owned.
    m_removeAds.SetActive(!m_soomlaPlugin.CheckItem("remove_ads"));
    m_loading.SetActive(false);
    UpdateAmount();
    m_coinsPack1Price.text = m_soomlaPlugin.GetStorePrice("coins_pack1");
    m_coinsPack2Price.text = m_soomlaPlugin.GetStorePrice("coins_pack2");
    m_coinsPack3Price.text = m_soomlaPlugin.GetStorePrice("coins_pack3");
    CheckVideoReward();
  }

  void UpdateAmount() {
    m_coinAmount.text = m_soomlaPlugin.ItemBalance("coins").ToString();
  }

  public void BuyItem(string itemId) {
    m_loading.SetActive(true);
    m_soomlaPlugin.BuyItem(itemId, (string result) => {
      // Buying ad removal hides the banner and the offer instead of refreshing the coin count.
      if (itemId.Equals("remove_ads")) {
        AppodealPlugin.GetInstance().HideBanner();
        m_removeAds.SetActive(false);
      }
      else
        UpdateAmount();
    }, (bool purchased) => {
      // The second callback takes a purchased flag, logs it as a Purchase analytics event, and is
      // the only place the loading overlay is hidden.
      UnityEngine.Analytics.Analytics.CustomEvent("Purchase", new System.Collections.Generic.Dictionary<string, object>
      {
        { "remove_ads", purchased.ToString() }
      });
      m_loading.SetActive(false);
    });
  }

  public void Dismiss() {
    // Stops the coroutines running on this component before hiding the panel.
    StopAllCoroutines();
    m_store.SetActive(false);
  }

  void CheckVideoReward() {
    AppodealPlugin.GetInstance().CheckRewardVideo(this.addAction(() => {
      m_rewardVideoButton.SetActive(true);
    }));
  }

  public void RewardVideo() {
    AppodealPlugin.GetInstance().ShowRewardVideo(this.addAction(() => {
      m_rewardVideoButton.SetActive(false);
      // Unity's integer Random.Range excludes its maximum, so the grant is between 400 and 599
      // coins.
      var quantity = Random.Range(400, 600);
      m_soomlaPlugin.GiveItem("coins", quantity);
      // The balance refresh and the achievement post are passed as the popup's confirm action.
      PopupController.GetInstance().Show(string.Format(Localization.CurrentLanguage.GetString("COINS_RECEIVED"), quantity), () => {
        UpdateAmount();
        GoogleGamePlugin.GetInstance().PostAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 100f);
      });
    }));
  }
}
