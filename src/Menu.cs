/*
 * Drives the main menu scene. Start prepares ads and the remove-ads button, shows the tutorial on
 * first launch and, once the screen transition finishes, either shows an interstitial or counts a
 * visit for the rating prompt. Buttons call the public methods, which open panels, start a game
 * mode after a blackout transition, or run the purchase and sign-in flows. MainMenu closes every
 * panel and is also bound to Escape.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Menu : MonoBehaviour {

	[SerializeField]
	private GameObject m_mainMenu;

	[SerializeField]
	private GameObject m_loadingScreen;

	[SerializeField]
	private TutorialView m_tutorial;

	[SerializeField]
	private Options m_options;

	[SerializeField]
	private LeaderboardMode m_leaderboardMode;

	[SerializeField]
	private Store m_store;

	[SerializeField]
	private GameCenterView m_gc;

	[SerializeField]
	private Customize m_customize;

	[SerializeField]
	private GameObject m_removeAds;

	private SoomlaPlugin m_soomlaPlugin
	{
		get { return SoomlaPlugin.GetInstance(); }
	}

	private TransitionEffect m_transitionEffect
	{
		get {return TransitionEffect.GeInstance();}
	}

	private IEnumerator Start()
	{
	
		// The empty action means a ready video goes unused here; the call only moves the
		// reward-video cooldown and caching along.
		AppodealPlugin.GetInstance().CheckRewardVideo(this.addAction( () =>{}));

		m_removeAds.SetActive(!m_soomlaPlugin.CheckItem("remove_ads"));

		MainMenu();

		yield return null;

		if(SecureData.Get("SK_TUTORIAL_WATCHED" , false) == false)
		{
			m_tutorial.ShowTutorial();
			SecureData.Save("SK_TUTORIAL_WATCHED" , true);
		}

		m_transitionEffect.Dismiss(this.addAction( () =>{

			// SK_MENU_FROM_GAME is consumed here, so only the first menu visit after a game can
			// show an interstitial, and that visit does not count toward RateMyApp.
			if(SecureData.Get("SK_MENU_FROM_GAME" , false))
			{
				AppodealPlugin.GetInstance().ShowInterstital(this.addAction(()=>{}));
				SecureData.Save("SK_MENU_FROM_GAME" , false);
			}
			else
			{
				RateMyApp.IncreasePlayerValue();
			}

			// false selects the top banner position.
			AppodealPlugin.GetInstance().ShowBanner(false);
		}));
	}
	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			MainMenu();
		}
	}

	public void MainMenu()
	{
		m_tutorial.Hidetutorial();
		m_options.CloseOptions();
		
		m_mainMenu.SetActive(true);
		m_leaderboardMode.HideLeaderboards();
		m_store.Dismiss();
		m_gc.Hide();
		m_customize.Dismiss();
	}

	public void TimedGame()
	{
		m_transitionEffect.Blackout(()=>{ SceneController.LoadGameplay(GameManager.kind.Timed);});
	}

	public void SurvivalGame()
	{
		m_transitionEffect.Blackout(()=>{ SceneController.LoadGameplay(GameManager.kind.Survival);});
	}

	public void Leaderboards()
	{
		m_leaderboardMode.ShowLeaderboardMode();
	}

	public void Options()
	{
		m_options.ShowOptions();
	}

	public void Tutorial()
	{
		m_tutorial.ShowTutorial();
	}

	private void ShowLoadingScreen()
	{
		m_loadingScreen.SetActive(true);
	}

	public void DismissLoadingScreen()
	{
		m_loadingScreen.SetActive(false);
	}

	public void FacebookInvite()
	{
		FacebookPlugin.GetInstance().FacebookInvite();
	}

	public void Store()
	{
		m_store.Show();
	}

	public void Customize()
	{
		m_customize.Show();
	}

	public void RemoveAds()
	{
		ShowLoadingScreen();
		// The first callback hides the banner and this button; the second records the purchased
		// value as an analytics event and closes the loading screen opened above.
		m_soomlaPlugin.BuyItem("remove_ads",(result)=>{
			AppodealPlugin.GetInstance().HideBanner();
			m_removeAds.SetActive(false);
		},(purchased)=>{
			UnityEngine.Analytics.Analytics.CustomEvent("Purchase" , new Dictionary<string, object>{{"remove_ads" , purchased.ToString()}});
			DismissLoadingScreen();
		});
	}

	public void GC()
	{
		GoogleGamePlugin.GetInstance().Login((sucess)=>{
			if(sucess)
			{
				m_gc.Show();
			}
		});
	}
}
