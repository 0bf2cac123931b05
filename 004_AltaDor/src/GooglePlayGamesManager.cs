/*
 * Connects the menu UI to Google Play Games sign-in. Initialize sets up and activates the platform
 * and the online-listener singleton the first time it runs, then signs in silently. Later calls
 * find the flag in PlayGamesPersistentData and only restore the signed-in UI. Login authenticates,
 * loads cloud prefs and fills in the avatar and name. The wait panel is shown only for
 * user-started logins and is hidden once the save game has been read. LoginClickAction and the
 * tween callback slide a logout panel in and out, and Logout resets the UI.
 */
using UnityEngine;
using System.Collections;

using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;


public class GooglePlayGamesManager : MonoBehaviour
{
	private PlayGamesPersistentData persistentData;
	
	public GameObject StartGameLabel;
	public GameObject WaitPanel;
	public UITexture avatar;
	public UI2DSprite GooglePlayAvatarLogo;
	public UILabel SmallUsername;
	public GameObject NoAvatarLogo;
	
	public GameObject LogOutPanel;
	private bool logoutPanelVisible = false;
	
	public bool SessionInitialized = false;
	public bool automaticLogin = false;
	
	public void Initialize()
	{
		// PlayGamesPersistentData.Instance is the shared store for the initialized and logged-in
		// flags, so they stay the same when this component is rebuilt on a new scene.
		persistentData = PlayGamesPersistentData.Instance;
		if(!PlayGamesPersistentData.Instance.playGamesInitialized)
		{
			Debug.Log("Initializing Google Play Games");
	
			//Activate the Google Play Games platform
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
				.EnableSavedGames().Build();
			
			PlayGamesPlatform.InitializeInstance(config);
			GooglePlayOnlineListener.InitializeInstance();
			PlayGamesPlatform.Activate();
			
			// A silent first login leaves automaticLogin true, so Login and DisableWaitPanel never
			// show or hide the wait panel. The start label appears whether or not the login
			// succeeds.
			if(!PlayGamesPersistentData.Instance.UserLogged)
			{
				automaticLogin = true;
				Login(success =>
				{
					StartGameLabel.SetActive(true);
				});
			}
			else
			{
				Debug.Log("User already logged");
				StartGameLabel.SetActive(true);
			}
			PlayerPrefs.SetInt("PlayGamesEnabled", 1);
			
			// Set only after platform activation, so a second Initialize call goes to the else
			// branch and never activates the platform twice.
			PlayGamesPersistentData.Instance.playGamesInitialized = true;
		}
		else
		{
			Debug.Log("Google Play Games already initialized");
			if(PlayGamesPersistentData.Instance.UserLogged)
			{
				GetLoggedUI();
			}
			
		}
	}
	
	public void ShowRanking()
	{
		if(!PlayGamesPersistentData.Instance.UserLogged)
		{
			Notification.Show(Localization.Get("NOT_LOGGED"), Localization.Get("MESSAGE_NOT_LOGGED_RANKINGS"));
		}
		else
		{
			SocialFunctions.ShowRanking();
		}
	}
	public void ShowAchievements()
	{
		if(!PlayGamesPersistentData.Instance.UserLogged)
		{
			Notification.Show(Localization.Get("NOT_LOGGED"), Localization.Get("MESSAGE_NOT_LOGGED_ACHIEVEMENTS"));
		}
		else
		{
			SocialFunctions.ShowAchievements();
		}
	}
	
	
	/// <summary>
	/// For a logged-in user the button toggles the logout panel instead of logging in again.
	/// </summary>
	public void LoginClickAction()
	{
		if(!PlayGamesPersistentData.Instance.UserLogged)
		{
			Login();
		}
		else
		{
			if(logoutPanelVisible == true)
			{
				hideLogoutPanel();
			}
			else
			{
				// The panel is activated before the forward tween plays. LogoutPanelAnimationEnded
				// enables its collider only after the panel has finished sliding in.
				LogOutPanel.SetActive(true);
				logoutPanelVisible = true;
				LogOutPanel.GetComponent<TweenPosition>().Play();
			}
		}
	}
	
	/// <summary>
	/// Called when the logout panel tween ends in either direction. logoutPanelVisible tells which
	/// direction just finished: visible enables clicks, hidden deactivates the panel.
	/// </summary>
	public void LogoutPanelAnimationEnded()
	{
		if(logoutPanelVisible == true)
		{
			LogOutPanel.GetComponent<BoxCollider2D>().enabled = true;
		}
		else
		{
			LogOutPanel.SetActive(false);
		}
	}
	
	private void hideLogoutPanel()
	{
		// The collider is disabled before the reverse tween, so the panel cannot be clicked while
		// it slides out.
		LogOutPanel.GetComponent<BoxCollider2D>().enabled = false;
		logoutPanelVisible = false;
		LogOutPanel.GetComponent<TweenPosition>().PlayReverse();
	}
	
	public void Login(System.Action<bool> onEnd = null)
	{
		// Manual logins show the wait panel. Automatic ones stay silent, and DisableWaitPanel
		// follows the same rule.
		if(!automaticLogin)
		{
			WaitPanel.SetActive(true);
		}
		Social.localUser.Authenticate((bool success) => {
			if(success)
			{
				Debug.Log("User successfully logged");
				PlayGamesPersistentData.Instance.UserLogged = true;
				
				// Subscribed before the cloud load starts, so the read-complete event cannot be
				// missed. DisableWaitPanel removes itself, which makes it a one-shot handler.
				SocialFunctions.OnSaveGameRead += DisableWaitPanel;
				SocialFunctions.LoadPlayerPrefsFromCloud();
				
				GetLoggedUI();
			}
			else
			{
				Debug.LogWarning("Google Play Games login failed");
				// On failure the wait panel is closed at once because no save read will follow.
				DisableWaitPanel();
			}
			// onEnd receives the authentication result after the UI work above.
			if(onEnd != null) onEnd(success);
		});
	}
	
	void GetLoggedUI()
	{
		string profileUrl = PlayGamesPlatform.Instance.GetUserImageUrl();
		if(profileUrl != string.Empty && profileUrl != null)
		{
			StartCoroutine(loadImageFromUrl(profileUrl, (Texture2D image) =>
			{
				// Radius and centre come from half the image size. A 96x96 avatar gives r = 48 and
				// centre (48,48), so the corner pixel (0,0) at squared distance 4608 > 2304
				// becomes transparent.
				image = RoundifyTexture(image.height, image.width, image.width / 2, image.width / 2, image.height / 2, image);
				avatar.mainTexture = image;
				GooglePlayAvatarLogo.color = new Color(0f, 0.81f, 0.04f);
				NoAvatarLogo.SetActive(false);
				avatar.gameObject.SetActive(true);
			}));
			
		}
		// UILocalize is turned off so that localization does not overwrite the player's display
		// name. Logout turns it back on.
		SmallUsername.gameObject.GetComponent<UILocalize>().enabled = false;
		SmallUsername.text = PlayGamesPlatform.Instance.GetUserDisplayName();
	}
	
	public void DisableWaitPanel()
	{
		SocialFunctions.OnSaveGameRead -= DisableWaitPanel;
		if(!automaticLogin)
		{
			WaitPanel.SetActive(false);
		}
		SessionInitialized = true;
		// Clearing automaticLogin here makes every later Login call show the wait panel.
		automaticLogin = false;
	}
	
	public void Logout()
	{
		PlayGamesPlatform.Instance.SignOut();
		PlayGamesPersistentData.Instance.UserLogged = false;
		GooglePlayAvatarLogo.color = new Color(0.275f, 0.275f, 0.275f);
		NoAvatarLogo.SetActive(true);
		avatar.gameObject.SetActive(false);
		SmallUsername.gameObject.GetComponent<UILocalize>().enabled = true;
		
		hideLogoutPanel();
	}
	
	///////////////////////////////////////
	///Image loading
	//////////////////////////////////////
    
    IEnumerator loadImageFromUrl(string url, System.Action<Texture2D> onFinished = null)
    {
		Texture2D image = new Texture2D(1, 1, TextureFormat.ARGB32, true, true);
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			yield return null;
		}
		// The coroutine polls once per frame until the download finishes. The callback runs only
		// when the request reports no error, and the request is disposed either way.
		www.LoadImageIntoTexture(image);
		
		if(onFinished != null && string.IsNullOrEmpty(www.error)) onFinished(image);
		www.Dispose();
    }
	
	/// <summary>
	/// Returns a roundified texture
	/// </summary>
	/// <param name='h'>
	/// Height
	/// </param>
	/// <param name='w'>
	/// Width
	/// </param>
	/// <param name='r'>
	/// Raddius
	/// </param>
	/// <param name='cx'>
	/// Center x
	/// </param>
	/// <param name='cy'>
	/// Center Y
	/// </param>
	/// <param name='sourceTex'>
	/// Source tex
	/// </param>
	private Texture2D RoundifyTexture(int h, int w, float r, float cx, float cy, Texture2D sourceTex)
	{
		// GetPixels returns pixels row by row from the bottom-left. This matches the order of k
		// below only when the source is exactly w by h, which GetLoggedUI ensures by passing the
		// texture's own size.
		Color[] pix = sourceTex.GetPixels(0, 0, sourceTex.width, sourceTex.height);
		Texture2D destTex = new Texture2D(w, h);
		
		for(int k=0;k< (h*w); k++)
		{
		    // k is split into row dy and column dx. With w = 4 and k = 9, dy = 2 and dx = 1.
		    int dy = Mathf.FloorToInt((float)k/((float)w));
		    int dx = Mathf.FloorToInt((float)k-(dy*w));
			
		    // Pixels inside or on the circle are copied. All others become fully transparent.
		    if(r*r >= ( (dx-cx)*(dx-cx) + (dy-cy)*(dy-cy) ))
		    {
		        destTex.SetPixel(dx, dy, pix[k]);
		    }
		    else
		    {
		        destTex.SetPixel(dx, dy, Color.clear);
		    }
		}
		// Apply uploads the SetPixel changes to the GPU, so the texture shows them.
		destTex.Apply();
		
		return destTex;
	}
}
