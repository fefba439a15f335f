/*
 * Wraps Appodeal ads in a singleton component that survives scene loads. Awake configures the SDK
 * once, and banner and interstitial calls are skipped while the remove_ads item is owned.
 * Interstitials need two minutes since the last one appeared, measured with the device clock and a
 * SecureData timestamp. Rewarded videos need five minutes, checked against the device clock and
 * then against a time fetched from a server by a coroutine whose answer sets m_rewardVideoEnabled
 * on a later frame. The nested listener classes hold the caller's completion action until Appodeal
 * reports the ad shown or finished.
 */
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using System.Globalization;

using Analytics = UnityEngine.Analytics.Analytics;
using UnityEngine.Analytics;

public class AppodealPlugin : MonoBehaviour {
	
	private static AppodealPlugin s_instance;
	private UserSettings m_userSettings;

	private Interstital m_interstital = new Interstital();
	private RewardVideo m_rewardVideo = new RewardVideo();

	/// <summary>
	/// Set only by the server-confirmed check in CheckRewardVideo and cleared whenever the cooldown
	/// restarts.
	/// </summary>
	private bool m_rewardVideoEnabled;
	
	public static AppodealPlugin GetInstance()
	{
		if(s_instance == null)
		{
			var go = new GameObject("AppodealPlugin");
			go.AddComponent<AppodealPlugin>();
		}
		
		return s_instance;
	}

	private bool NoAds
	{
		get {return SoomlaPlugin.GetInstance().CheckItem("remove_ads");}
	}
	
	private void Awake()
	{
		if(s_instance == null)
		{
			
			s_instance = this;
			DontDestroyOnLoad(gameObject);
			
			m_userSettings = new UserSettings();
		
			string appKey = "YOUR_APPODEAL_APP_KEY";
			
			Appodeal.disableNetwork ("inmobi");
			Appodeal.disableNetwork ("unity_ads");
			Appodeal.disableNetwork ("yandex");
			
			Appodeal.disableLocationPermissionCheck ();
			Appodeal.initialize(appKey,Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
			
			// Interstitials and rewarded videos are cached on demand by the methods below; banners
			// auto-cache only while ads have not been removed.
			Appodeal.setAutoCache (Appodeal.INTERSTITIAL , false);
			Appodeal.setAutoCache (Appodeal.BANNER , !NoAds);
			Appodeal.setAutoCache (Appodeal.REWARDED_VIDEO , false);
			
			Appodeal.setInterstitialCallbacks (m_interstital);
			Appodeal.setRewardedVideoCallbacks (m_rewardVideo);
			
			// Registers the Facebook id now if already logged in, otherwise waits for OnUserIdSet;
			// OnDestroy removes that subscription.
			FacebookPlugin.GetInstance().CheckLogin(this.addAction<bool>((logged)=>{
				
				if (logged)
				{
					RegisterUserdId (FacebookPlugin.GetInstance().UserId);
				}
				else
				{
					FacebookPlugin.GetInstance().OnUserIdSet += RegisterUserdId;
				}
				
			}));

		}
	}
	
	public void RegisterUserdId(string userId)
	{
		m_userSettings.setFacebookId(userId);
	}
	
	public void ShowInterstital(DisposableAction completeAction)
	{
		if(!NoAds)
			m_interstital.ShowInterstital(completeAction);
	}

	public void ShowBanner(bool bottom)
	{
		if(NoAds)
			return;
		
		if(bottom)
		{
			Appodeal.show(Appodeal.BANNER_BOTTOM);
		}
		else
		{
			Appodeal.show (Appodeal.BANNER_TOP);
		}

	}

	public void HideBanner()
	{
		// Hides the banner wherever ShowBanner put it, top or bottom.
		Appodeal.hide (Appodeal.BANNER_TOP | Appodeal.BANNER_BOTTOM);
	}

	public void CheckRewardVideo(DisposableAction loadedVideo)
	{
		DateTime lastRewardedVideoTime;
		string lastRewardedVideo = SecureData.Get ("SK_LAST_REWARDED_VIDEO_SHOWED", string.Empty);

		if(m_rewardVideoEnabled)
		{
			// When the video is not loaded yet, the action is not run; a cache request is made and
			// a later call runs the action once loading has finished.
			if(!Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
				Appodeal.cache (Appodeal.REWARDED_VIDEO);
			else
				loadedVideo.Run();
		}
		else if(!string.IsNullOrEmpty(lastRewardedVideo) && DateTime.TryParse(lastRewardedVideo , out lastRewardedVideoTime))
		{
			// Example: stored 12:00 and device time 12:06 pass this check; if the server then
			// answers 12:04, only four minutes have passed and the video stays disabled.
			if((DateTime.UtcNow - lastRewardedVideoTime).TotalMinutes >= 5d )
			{
				
				StartCoroutine(ServerTime( new Action<DateTime>((date)=>{
					
					if((date - lastRewardedVideoTime).TotalMinutes >= 5d)
					{
						m_rewardVideoEnabled = true;
					}
					
				})));
				
			}
		}
		else
		{
			// No stored or parsable timestamp: start the five-minute cooldown from the server's
			// current time.
			UpdateLastRewardVideo();
		}
	}

	private void UpdateLastRewardVideo()
	{
		m_rewardVideoEnabled = false;

		// m_rewardVideoEnabled is cleared at once, but the timestamp is saved only if the server's
		// reply parses.
		StartCoroutine(ServerTime ((date)=>{
			SecureData.Save ("SK_LAST_REWARDED_VIDEO_SHOWED" , date.ToString());
		}));
	}

	private System.Collections.IEnumerator ServerTime(Action<DateTime> completed)
	{
		
		WWWForm form = new WWWForm ();
		form.AddField ("action", "getservertime");
		
		WWW www = new WWW ("https://time-server.example/bubbit/time.php", form);
		
		yield return www;
		
		DateTime date;
		
		// Any other reply text, including the empty text of a failed request, fails this parse, so
		// completed is never called.
		if( DateTime.TryParseExact(www.text ,"yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture,DateTimeStyles.None, out date) )
		{
			completed(date);
		}
	}

	public void ShowRewardVideo(DisposableAction completeAction)
	{
		m_rewardVideo.ShowRewardVideo (completeAction);
		// Showing restarts the cooldown, disabling further videos until CheckRewardVideo confirms
		// five minutes again.
		UpdateLastRewardVideo ();
	}

	private void OnDestroy()
	{
		FacebookPlugin.GetInstance().OnUserIdSet -= RegisterUserdId;
	}

	private class RewardVideo : IRewardedVideoAdListener
	{
		private DisposableAction m_actionCompleted;
		
		public void ShowRewardVideo(DisposableAction action)
		{
			m_actionCompleted = action;
			Appodeal.show(Appodeal.REWARDED_VIDEO);
		}
		
		public void onRewardedVideoLoaded()
		{
			Debug.Log("onRewardedVideoLoaded");
		}
		
		public void onRewardedVideoFailedToLoad()
		{
			Debug.Log("RewardedVideoFailedToLoad");
		}
		
		public void onRewardedVideoShown()
		{
			
		}
		
		public void onRewardedVideoFinished(int amount, string name)
		{
			if(m_actionCompleted != null)
			{
				// Runs once and is then cleared, so a repeated finish callback cannot run it
				// again.
				m_actionCompleted.Run();
				m_actionCompleted = null;
			}
		}
		
		public void onRewardedVideoClosed()
		{

		}
	}
	
	private class Interstital : IInterstitialAdListener
	{
		private DisposableAction m_actionCompleted;
		
		public void ShowInterstital(DisposableAction action)
		{
			
			string lastShowString = SecureData.Get("SK_LAST_INTERSTITAL_SHOWED" , string.Empty);
			
			DateTime lastShow = DateTime.UtcNow;
			
			// A missing or unparsable timestamp only starts the two-minute clock, so the first
			// call shows no ad.
			if(DateTime.TryParse(lastShowString , out lastShow))
			{
				if( (DateTime.UtcNow - lastShow).TotalMinutes >= 2 )
				{
					
					// If no interstitial is loaded, a cache request is made and this call's action
					// is never run.
					if(Appodeal.isLoaded(Appodeal.INTERSTITIAL) )
					{
						m_actionCompleted = action;
						Appodeal.show(Appodeal.INTERSTITIAL);
					}
					else
					{
						Appodeal.cache(Appodeal.INTERSTITIAL);
					}
				}
			}
			else
			{
				SecureData.Save("SK_LAST_INTERSTITAL_SHOWED" , DateTime.UtcNow.ToString());
			}
		}
		
		public void onInterstitialLoaded() {}
		
		public void onInterstitialFailedToLoad() {}
		
		public void onInterstitialShown()
		{
			// The cooldown counts from when the ad appears, and the caller's action runs at that
			// moment rather than on close.
			SecureData.Save("SK_LAST_INTERSTITAL_SHOWED" , DateTime.UtcNow.ToString());
			
			if(m_actionCompleted != null)
			{
				m_actionCompleted.Run();
				m_actionCompleted = null;
			}
		}
		
		public void onInterstitialClosed()
		{
			
			Appodeal.cache (Appodeal.INTERSTITIAL);
		}
		
		public void onInterstitialClicked() {}
	}
	

	

}
