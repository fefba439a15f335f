/*
 * Creates one object on first use, which initializes the App42 SDK with a key pair and builds a
 * scoreboard service, then routes score saves and leaderboard queries through that service. Each
 * query wraps the caller's success and failure delegates in a fresh App42DefaultCallBack, so
 * results arrive as Game objects. The save passes null delegates, so its outcome only shows up as
 * a logged exception.
 */
using UnityEngine;

public class App42Plugin {

	public static App42Plugin s_instance;

	private com.shephertz.app42.paas.sdk.csharp.game.ScoreBoardService m_scoreBoardService;

	private string m_apiKey = "YOUR_APP42_API_KEY";
	private string m_secret = "YOUR_APP42_SECRET_KEY";

	/// <summary>
	/// Row counts for the world and Facebook friends queries; they are read on every call, so
	/// changing them affects only later requests.
	/// </summary>
	public int WOLRD_LIMIT = 10;
	public int FRIENDS_LIMIT = 25;

	private App42Plugin()
	{
		// The SDK is initialized before the service is built, and GetInstance reaches this
		// constructor only while s_instance is null, so this runs once unless that public field is
		// cleared.
		com.shephertz.app42.paas.sdk.csharp.App42API.Initialize(m_apiKey,m_secret);

		m_scoreBoardService = com.shephertz.app42.paas.sdk.csharp.App42API.BuildScoreBoardService();
	}

	public static App42Plugin GetInstance()
	{
		if(s_instance == null)
		{
			s_instance = new App42Plugin();
		}
		
		return s_instance;
	}

	public void SendhighScore(string level ,string user, int points)
	{
		m_scoreBoardService.SaveUserScore(level , user , points , new App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>(null,null));
	}

	public void GetHighScore(string level, App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnSuccessDelegate success, App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnExceptionDelegate exception)
	{
		m_scoreBoardService.GetTopNRankers(level, WOLRD_LIMIT , new App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>(success,exception));
	}

	public void GetHighScoreFacebookFriends(string level, string fbAccessToken , App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnSuccessDelegate success, App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnExceptionDelegate exception)
	{
		m_scoreBoardService.GetTopNRankersFromFacebook(level , fbAccessToken , FRIENDS_LIMIT , new App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>(success,exception));
	}

	public void GetMyHighscore(string level, string userName, App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnSuccessDelegate success, App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>.OnExceptionDelegate exception)
	{

		m_scoreBoardService.GetHighestScoreByUser(level , userName , new App42DefaultCallBack<com.shephertz.app42.paas.sdk.csharp.game.Game>(success,exception));
	}
}
