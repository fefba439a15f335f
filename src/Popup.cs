/*
 * A one-message popup that keeps the confirm and cancel callbacks passed to Show. It runs the
 * matching one when its button is pressed, then clears both and hides itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

	[SerializeField]
	private Text m_message;

	[SerializeField]
	private GameObject m_cancelButton;

	private Action m_confirm;
	private Action m_cancel;

	public void Awake() {

		Close();

	}

	/// <summary>
	/// The cancel button appears only when a cancel callback is supplied.
	/// </summary>
	public void Show(string message, Action confirm, Action cancel) {

		gameObject.SetActive(true);

		if (null != cancel) {

			m_cancelButton.SetActive(true);

		} else { 

			m_cancelButton.SetActive(false);

		}

		m_message.text = message;
		m_confirm = confirm;
		m_cancel = cancel;
		
	}

	public void Confirm() {

		if (null != m_confirm) {

			m_confirm();

		}



		Close();

	}

	public void Cancel() {

		if (null != m_cancel) {

			m_cancel();

		}

		Close();

	}

	/// <summary>
	/// The callbacks are cleared so a later press can't run an action from an earlier Show.
	/// </summary>
	public void Close() {

		m_confirm = null;
		m_cancel = null;

		gameObject.SetActive(false);

	}

}
