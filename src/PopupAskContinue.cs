/*
 * Offers a paid continue priced at 250 coins times the given count, with a five-second countdown
 * bar that cancels on its own when it empties. Confirm takes the coins and runs the confirm
 * callback. If the balance is short, the countdown pauses while a coin purchase is offered, and it
 * restarts from full after a purchase succeeds. Close clears both callbacks and stops every
 * coroutine, including the countdown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PopupAskContinue : MonoBehaviour {

	private Action m_confirm;
	private Action m_cancel;

	[SerializeField]
	private GameObject m_askConfirmationGroup;

	[SerializeField]
	private Image m_bar;

	private bool m_paused;

	[SerializeField]
	private Text m_title;

	[SerializeField]
	private Text m_description;

	[SerializeField]
	private Image m_icon;

	[SerializeField]
	private Sprite m_timeSprite;

	[SerializeField]
	private Sprite m_continueSprite;

	/// <summary>
	/// Price multiplier: 3 gives a price of 750 coins.
	/// </summary>
	private int m_times = 1;

	private SoomlaPlugin m_soomlaPlugin {

		get {

			return SoomlaPlugin.GetInstance();

		}

	}

	public void ShowAskContinue(Action confirm, Action cancel, bool timed, int times) {

		m_askConfirmationGroup.SetActive(true);

		m_times = times;

		m_confirm = confirm;
		m_cancel = cancel;

		m_title.text = timed ? Localization.CurrentLanguage.GetString("EXTRA_TIME") : Localization.CurrentLanguage.GetString("REVIVE");
		m_description.text = string.Format(Localization.CurrentLanguage.GetString("BUY_FOR"), (m_times * 250));
		m_icon.sprite = timed ? m_timeSprite : m_continueSprite;

		StartCoroutine(AutoDismiss());

	}

	/// <summary>
	/// Counts in milliseconds. Each unpaused frame adds deltaTime*1000, and the bar fill falls from
	/// 1 toward 0; at 60 fps that takes about 300 frames. Paused frames still yield but add
	/// nothing. When the time runs out, Cancel runs the cancel callback.
	/// </summary>
	private IEnumerator AutoDismiss() {

		m_paused = false;

		float mSeconds = 5000f;
		float timePassed = 0f;

		while(timePassed < mSeconds) {

			if (false == m_paused) {

				float deltaTime = 1000 * UnityEngine.Time.deltaTime;
				timePassed += deltaTime;

				m_bar.fillAmount = (1f - (timePassed / mSeconds));
				
			}
			yield return null;

		}

		Cancel();

	}

	private void Pause(bool pause) {

		m_paused = pause;

	}

	public void Confirm() {

		int price = m_times * 250;

		if (m_soomlaPlugin.ItemBalance("coins") >= price) {

			m_soomlaPlugin.TakeItem("coins", price);

			if (null != m_confirm) {

				m_confirm();

			}

			Close();

		} else {

			// The countdown is paused so it can't dismiss the offer while the purchase popups are
			// open.
			this.Pause(true);

			PopupController.GetInstance().Show(Localization.CurrentLanguage.GetString("NOT_ENOUGH"), () => {

				m_soomlaPlugin.BuyItem("coins_pack1", (payload) => {

					// After a successful purchase and the player's confirmation, the countdown
					// starts again from full.
					PopupController.GetInstance().Show(string.Format(Localization.CurrentLanguage.GetString("COINS_RECEIVED"), 5000), () => {

						this.RestartTimer();

					});

				}, (purchased) => {

					// Unpausing lets the original countdown continue from where it stopped.
					this.Pause(false);

				});

			}, () => {

				this.Pause(false);
				
			});

		}

	}

	/// <summary>
	/// All coroutines are stopped first so two countdowns never run at once.
	/// </summary>
	public void RestartTimer() {

		StopAllCoroutines();
		StartCoroutine(AutoDismiss());

	}

	public void Cancel() {

		if (null != m_cancel) {

			m_cancel();

		}

		Close();

	}

	private void Close() {

		m_confirm = null;
		m_cancel = null;

		m_askConfirmationGroup.SetActive(false);
		StopAllCoroutines();

	}

}
