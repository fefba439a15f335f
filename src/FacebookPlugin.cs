/*
 * Gives the game a lazily created singleton for Facebook login, player names and profile pictures.
 * Every call goes through InitFacebook, which queues its work until the SDK's one-time Init
 * finishes and runs it at once afterwards. Successful logins store the user id and token through
 * SetCredentials, which also fires OnUserIdSet a single time. Names and pictures fetched from the
 * Graph API are cached per id. Each callback receives an empty string or null when a request
 * fails.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FacebookPlugin {

    public delegate void onUserIdSet(string userId);

    /// <summary>
    /// One-shot listener: SetCredentials calls it and then sets it to null, so it must be assigned
    /// again to hear a later login.
    /// </summary>
    public onUserIdSet OnUserIdSet;

    class FacebookUser {
        public string Name;
        public Sprite Picture;
    }

    public string UserId {
        get {
            return m_userId;
        }
        private set {
            m_userId = value;
        }
    }

    public string AccessToken {
        get {
            return m_accessToken;
        }
        private set {
            m_accessToken = value;
        }
    }

    private static FacebookPlugin s_instance;
    /// <summary>
    /// Keyed by Facebook id; an entry appears on the first successful name or picture request, and
    /// its two fields fill in independently.
    /// </summary>
    private Dictionary<string, FacebookUser> m_cache = new Dictionary<string, FacebookUser>();
    private string m_userId = string.Empty;
    private string m_accessToken = string.Empty;
    /// <summary>
    /// Work waiting for FB.Init to finish; m_initCalled keeps Init from being called more than once
    /// while it is pending.
    /// </summary>
    private List<Action> m_doAfterInit = new List<Action>();
    private bool m_initCalled;

    public static FacebookPlugin GetInstance() {

        if (s_instance == null) {

            s_instance = new FacebookPlugin();
        }

        return s_instance;
    }


    private void InitFacebook(Action doAfterInit) {

        if(!Facebook.Unity.FB.IsInitialized) { 
                   
            // Every caller before initialisation is queued, including those that arrive after Init
            // was started, and they run in order in the Init callback.
            m_doAfterInit.Add(doAfterInit);

            if (!m_initCalled) {

                m_initCalled = true;
                // A user still logged in from an earlier session has the stored token's
                // credentials set before the queued actions run.
                Facebook.Unity.FB.Init(delegate {if (Facebook.Unity.FB.IsLoggedIn) {
                        Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
                        SetCredentials(token.UserId, token.TokenString);
                    }
                    foreach (Action toDO in m_doAfterInit) {
                        toDO();
                    }

                    // Cleared after the loop so the actions run once; later calls find
                    // IsInitialized true and skip the queue.
                    m_doAfterInit.Clear();
                });
            }
        }
        else {
            doAfterInit();
        }
    }

    private void SetCredentials(string userId, string accessToken) {

        UserId = userId;
        AccessToken = accessToken;
        if(OnUserIdSet != null) {
            OnUserIdSet(userId);
            OnUserIdSet = null;
        }
    }

    public void CheckLogin(DisposableAction<bool> loggedIn) {

        InitFacebook(delegate {

            loggedIn.Run(Facebook.Unity.FB.IsLoggedIn);
        });
    }

    public void Login(DisposableAction<bool> loggedIn) {

        InitFacebook(delegate {

            if (!Facebook.Unity.FB.IsLoggedIn) {
                // Only user_friends is requested; the callback reports the login state after the
                // dialog, which is false when the user does not log in.
                Facebook.Unity.FB.LogInWithReadPermissions(new string[] { "user_friends" }, delegate (Facebook.Unity.ILoginResult result) {

                    if (Facebook.Unity.FB.IsLoggedIn) {
                        SetCredentials(result.AccessToken.UserId, result.AccessToken.TokenString);
                    }

                    loggedIn.Run(Facebook.Unity.FB.IsLoggedIn);
                });
            }
            else {
                loggedIn.Run(Facebook.Unity.FB.IsLoggedIn);
            }

        });
    }

    public void Logout() {

        InitFacebook(delegate {

            Facebook.Unity.FB.LogOut();
        });
    }

    public void GetUserName(string fbID, DisposableAction<string> userName) {

        // A cached entry whose name is still empty, such as one created by a picture request,
        // triggers a fresh request.
        if (m_cache.ContainsKey(fbID) && !string.IsNullOrEmpty(m_cache[fbID].Name)) {
            userName.Run(m_cache[fbID].Name);
        }
        else {
            InitFacebook(delegate {

                Facebook.Unity.FB.API("/" + fbID, Facebook.Unity.HttpMethod.GET,  delegate (Facebook.Unity.IGraphResult result) {

                    string res = string.Empty;
                    try {
                        if (string.IsNullOrEmpty(result.Error)) {

                            if (!m_cache.ContainsKey(fbID)) {
                                m_cache[fbID] = new FacebookUser();
                            }

                            // A missing name key or a non-string value throws and ends in the
                            // catch, which leaves the name empty.
                            res = (string)result.ResultDictionary["name"];
                            m_cache[fbID].Name = res;
                        }
                    }
                    catch {
                        res = string.Empty;
                    }
                    // Called once, outside the try, so an exception in the callback is not taken
                    // for a failed request.
                    userName.Run(res);
                });
            });
        }
    }

    public void GetuserPicture(string fbID, DisposableAction<Sprite> sprite) {

        // An entry cached by a name request has no picture yet, so it still goes to the API.
        if (m_cache.ContainsKey(fbID) && m_cache [fbID].Picture != null) {
            sprite.Run (m_cache [fbID].Picture);
		} else {
			InitFacebook(delegate {
				Facebook.Unity.FB.API ("/" + fbID + "/picture?type=square", Facebook.Unity.HttpMethod.GET, delegate (Facebook.Unity.IGraphResult result) {
					Sprite res = null;
					try {
						if (string.IsNullOrEmpty (result.Error)) {

							if (!m_cache.ContainsKey (fbID)) {
								m_cache [fbID] = new FacebookUser ();
							}

							Texture2D texture = result.Texture;
							// Pivot is the centre, as Sprite.Create reads it: a 0 to 1 fraction.
							res = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
							m_cache [fbID].Picture = res;
						}
					} catch {
						res = null;
					}
					// Called once, outside the try, as in GetUserName.
					sprite.Run (res);
				});
        });
    }
		}

    public void FacebookInvite() {
        InitFacebook(delegate {

            Facebook.Unity.FB.Mobile.AppInvite(new Uri("https://fb.me/YOUR_APP_LINK_ID"));
        });
    }
}
