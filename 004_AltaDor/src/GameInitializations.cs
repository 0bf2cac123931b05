/*
 * Runs the menu's startup: it shows a loading panel, keeps the screen awake, picks the
 * localization language, starts the version checks and subscribes to multiplayer invitations. A
 * coroutine polls every 0.1 s until both version checks, platform setup and the first login are
 * done. It starts the login once the platform is ready, then turns on music, shows the intro on
 * first start and hides the loading panel. AfterStartInitializations is a later entry point that
 * checks the version and offers the tutorial once.
 */
using System.Collections;
using UnityEngine;
using AltaDor.Platform;

public class GameInitializations : MonoBehaviour{
    public GameObject LoadingPanel;
    public GameObject IntroPanel;
    public GameObject MusicObject;
    public UILabel VersionLabel;
    public UserLoginManager userLoginManager;
    public MenuController menuController;
    public TextAsset LocalizationAsset;
    public GameModeManager gameModeManager;

    void Start(){
        LoadingPanel.SetActive(true);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Localization.LoadCSV(LocalizationAsset, false);
        // The system language's enum name is used only if the CSV lists it as a known language;
        // otherwise English is used.
        string currentLanguage = Application.systemLanguage.ToString();
        bool languageKnown = false;

        Log.Debug("Localization initialized");
        foreach (string knownLanguage in Localization.knownLanguages){
            Log.Debug(knownLanguage);
            if (knownLanguage == currentLanguage){
                languageKnown = true;
            }
        }
        if (languageKnown){
            Localization.language = currentLanguage;
        }
        else{
            Log.Debug("Language unknown (" + currentLanguage + "). Defaulting to English.");
            Localization.language = "English";
        }

        VersionLabel.text = "v. " + GameConstants.CURRENT_MAYOR_VERSION + "." + GameConstants.CURRENT_MINOR_VERSION + "." + GameConstants.CURRENT_BUILD_VERSION;
        StartCoroutine(VersionCheck.GetVersionDataCoroutine());
        StartCoroutine(VersionCheck.GetOnlineDataCoroutine());
        StartCoroutine(WaitForInitializationsEnded());
        // Removing before adding keeps a single subscription even if Start runs again; OnDestroy
        // removes it when the scene is unloaded, so a reloaded scene's instance is the only one.
        Platform.OnReceiveMultiplayerInvitation -= OnlineInvitationDelegate;
        Platform.OnReceiveMultiplayerInvitation += OnlineInvitationDelegate;
    }

    void OnDestroy(){
        Platform.OnReceiveMultiplayerInvitation -= OnlineInvitationDelegate;
    }

    private IEnumerator WaitForInitializationsEnded(){
        // Ensures Login is called only once during the wait.
        bool loginStarted = false;
        yield return null;
        while (!GameConstants.OnlineVersionChecked || !GameConstants.VersionChecked || !Platform.IsPlatformInitialized() || !userLoginManager.firstLoginEnded){
            if (Platform.IsPlatformInitialized() && !loginStarted){
                loginStarted = true;
                Log.Debug("!!!Starting login!!!!");
                userLoginManager.Login();
            }
            yield return new WaitForSeconds(0.1f);
        }
        MusicObject.SetActive(true);
        if (menuController.FirstStart()){
            IntroPanel.SetActive(true);
        }
        LoadingPanel.SetActive(false);
    }

    public void AfterStartInitializations(){
        VersionCheck.CheckVersion();
        AskForTutorial();
    }

    private void AskForTutorial(){
        // The flag is set before the prompt, so the tutorial is offered only on the first run,
        // whatever the answer.
        if (PlayerPrefs.GetInt("ReturningPlayer", 0) == 0){
            PlayerPrefs.SetInt("ReturningPlayer", 1);
            Notification.Show(Localization.Get("NEW_PLAYER_TITLE"), Localization.Get("NEW_PLAYER_MESSAGE"),
                Notification.Type.Ok_Cancel, Localization.Get("YES"), Localization.Get("NO"), OpenTutorial);
        }
    }

    private void OpenTutorial(bool open){
        if (open){
            Application.LoadLevel("Tutorial");
        }
    }

    private void OnlineInvitationDelegate(string inviter, bool shouldAutoAccept){
        if (!shouldAutoAccept){
            // Without auto-accept the player is asked. Accepting switches to online mode,
            // disconnects the current multiplayer session and opens the character selector;
            // declining rejects the invitation.
            Notification.Show(Localization.Get("ONLINE_INVITATION_TITLE"), inviter + Localization.Get("ONLINE_INVITATION_TEXT"),
                Notification.Type.Ok_Cancel, Localization.Get("YES"), Localization.Get("NO"), (accept) => {
                    if (accept){
                        gameModeManager.SelectOnlineMode();
                        Platform.Multiplayer.Disconnect();
                        Application.LoadLevel("CharacterSelector");
                    }
                    else{
                        Platform.Multiplayer.RejectInvitation();
                    }
                });
        }else{
            // Auto-accepted invitations skip both the prompt and the disconnect.
            gameModeManager.SelectOnlineMode();
            Application.LoadLevel("CharacterSelector");
        }
    }
}
