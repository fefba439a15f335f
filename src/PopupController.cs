/*
 * Singleton kept across scene loads that shows one confirmation popup, with an optional cancel
 * action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupController : MonoBehaviour {
  private static PopupController s_instance;
  [SerializeField]
  Popup m_confirmationPopup;

  public static PopupController GetInstance() {
    return s_instance;
  }

  void Awake() {
    // Only the first instance becomes the singleton and is kept across loads. A later instance
    // stays alive but is never returned by GetInstance.
    if (s_instance == null) {
      s_instance = this;
      DontDestroyOnLoad(gameObject);
    }
  }

  public void Show(string message, Action confirm) {
    m_confirmationPopup.Show(message, confirm, null);
  }

  public void Show(string message, Action confirm, Action cancel) {
    m_confirmationPopup.Show(message, confirm, cancel);
  }
  
}
