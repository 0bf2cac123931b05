/*
 * Restores the menu panel the player last had open when this scene loads again, using a static
 * singleton that keeps the last panel name across scene loads. A null name means a first start, so
 * the scene stays as set up with its intro. LastMenuChange records names and Awake reads them
 * back.
 */
using UnityEngine;
using Zaltavex.Util;

public class MenuControllerPersistent
{
	private static MenuControllerPersistent _instance;

	public string lastMenu;

	public static MenuControllerPersistent instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new MenuControllerPersistent();
			}

			return _instance;
		}
	}
}

public class MenuController : MonoBehaviour
{
	string lastMenuPanel;
	public GameObject introPanel, mainMenuPanel, fightPanel, difficultyPanel;
	public GameObject randomTitle;
	public GameObject teethCounter;
	public GameObject googlePlayAvatar;
	public UISprite onlineSprite;
	public UILabel onlineLabel;
	public RemoveAdsStoreController AdsButton;

	MenuControllerPersistent persistentData;
	
	public GameModeManager gameModeManager;

	/// <summary>
	/// The back key (Escape) quits the app only while the stored panel is the main menu; elsewhere
	/// it does nothing here.
	/// </summary>
	void Update()
	{
		//if(Back button pressed)
		if(persistentData.lastMenu == "MainMenuPanel" && Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	void Awake()
	{
		persistentData = MenuControllerPersistent.instance;
		
		if(persistentData.lastMenu != null)
		{	

			// On a return visit the intro is skipped: tweens are switched off and the avatar is
			// placed at its tween start; the main menu case then moves it to its tween end.
			AdsButton.ShowNoAds();
			
			introPanel.SetActive(false);
			
			randomTitle.SetActive(true);
			teethCounter.SetActive(true);
			googlePlayAvatar.SetActive(true);
			googlePlayAvatar.GetComponent<TweenPosition>().enabled = false;
			googlePlayAvatar.transform.localPosition = googlePlayAvatar.GetComponent<TweenPosition>().from;


			TweenPosition[] tpPostitions = randomTitle.GetComponents<TweenPosition>();
			foreach(var tp in tpPostitions)
			{
				tp.enabled = false;
			}
			// Cases must match the transform names stored by LastMenuChange; HistoryPanel reopens
			// the difficulty panel, and any other name opens no panel.
			switch (persistentData.lastMenu)
			{
			case "MainMenuPanel":
				mainMenuPanel.SetActive(true);
				googlePlayAvatar.transform.localPosition = googlePlayAvatar.GetComponent<TweenPosition>().to;
				break;
			case "FightPanel":
				fightPanel.SetActive(true);
				gameModeManager.EnableContinueOption();
				break;
			case "HistoryPanel":
				difficultyPanel.SetActive(true);
				break;
			}
		}
	}

	public void LastMenuChange(GameObject menuPanel)
	{
		persistentData.lastMenu = menuPanel.transform.name;
	}

	public bool FirstStart()
	{
		return MenuControllerPersistent.instance.lastMenu == null;
	}
	
}
