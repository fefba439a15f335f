using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent push singleton. GetInstance creates a GameObject, whose Awake sets s_instance.
/// The player is registered for push once, tagged with their Facebook id as soon as it is known,
/// so a notification sent to that Facebook id reaches them.
/// </summary>
public class OneSignalPlugin : MonoBehaviour {

	private static OneSignalPlugin s_instance;

	private const string FACEBOOK_TAG = "facebook_id";

	private string m_appId = "YOUR_ONESIGNAL_APP_ID";

	private bool m_registered;

	public static OneSignalPlugin GetInstance()
	{
		if(s_instance == null)
		{
			var go = new GameObject("OneSignalPlugin");
			go.AddComponent<OneSignalPlugin>();
		}

		return s_instance;
	}

	private void Awake()
	{
		if(s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	/// <summary>
	/// Called on every language change; only the first call registers.
	/// </summary>
	public void RegisterPush()
	{
		if(m_registered)
			return;

		m_registered = true;

		OneSignal.StartInit(m_appId).EndInit();

		FacebookPlugin.GetInstance().CheckLogin(this.addAction<bool>((logged)=>{

			if (logged)
			{
				RegisterFacebookId (FacebookPlugin.GetInstance().UserId);
			}
			else
			{
				// OnUserIdSet fires once and is then cleared, so the id is tagged at the next login.
				FacebookPlugin.GetInstance().OnUserIdSet += RegisterFacebookId;
			}

		}));
	}

	private void RegisterFacebookId(string facebookId)
	{
		OneSignal.SendTag(FACEBOOK_TAG, facebookId);
	}

	public void SetSubscription(bool on)
	{
		OneSignal.SetSubscription(on);
	}

	/// <summary>
	/// Sends the texts, keyed by language prefix ("en", "pt"), to the player tagged with the
	/// Facebook id.
	/// </summary>
	public void SendNotification(string facebookId, Dictionary<string, string> textsByLanguagePrefix)
	{
		var filter = new Dictionary<string, string>() {
			{"field" , "tag"},
			{"key" , FACEBOOK_TAG},
			{"relation" , "="},
			{"value" , facebookId}
		};

		var notification = new Dictionary<string, object>() {
			{"contents" , textsByLanguagePrefix},
			{"filters" , new List<Dictionary<string, string>>() { filter }}
		};

		OneSignal.PostNotification(notification, (response)=>{ }, (response)=>{
			Debug.Log("Notification not sent: " + response["errors"]);
		});
	}

	private void OnDestroy()
	{
		FacebookPlugin.GetInstance().OnUserIdSet -= RegisterFacebookId;
	}
}
