// J2 splash, J3 menu start-up, J4 navigation and game modes, J5 notifications, J25 debug console and J26 language,
// through the host's Splash and Intro builders; then the version rules and the notification's two types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using AltaDor.Platform;
using Host;
using UnityEngine;
using Xunit;

public class MenuTests : EngineTest
{
    public MenuTests()
    {
        // What a new process would not have: the platform, the last menu, the version checks.
        ForgetStatics(typeof(Platform), typeof(PlatformManager));
        // The Intro scene reopens the panel named here, so it is cleared before each test;
        // AStoryWinOffersContinueAndOnlineNeedsALogin sets it to "FightPanel" after this
        // constructor has run.
        MenuControllerPersistent.instance.lastMenu = null;
        // The chained assignment sets all three flags to false, so the update theory's check that
        // VersionChecked became true only passes if the version check itself set it.
        GameConstants.VersionChecked = GameConstants.OnlineVersionChecked = GameConstants.UpdateNeeded = false;
        // The debug console test reads the teeth count after its commands, so every test starts
        // from zero.
        StoreVirtualizer.setTeeth(0);
    }

    /// <summary>The Intro scene after its start-up (loading panel gone).</summary>
    static void StartIntro()
    {
        // StartIntro fails the test unless the loading panel is gone within 5 seconds of game
        // time, so callers can go straight to the menu panels.
        StartGame("Intro");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI Root/Camera/LoadingPanel") == null, 5));
    }

    /// <summary>
    /// Game.Run returns the host's answer as a string, so a click the host answers with an error
    /// fails the test at the click instead of at a later assertion.
    /// </summary>
    static void Click(string path) { Assert.DoesNotContain("error", Game.Run("click " + path)); }

    /// <summary>
    /// Game.Find is used here instead of GameObject.Find, and the text is read from the UILabel
    /// component on that object.
    /// </summary>
    static string Label(string path) { return Game.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void SplashLoadsIntroAfterItsTime()
    {
        StartGame("Splash");
        // The two runs bracket the splash time: the scene is still Splash after 1.8 seconds and
        // has become Intro by 2.2 seconds.
        EngineLoop.Run(1.8f);
        Assert.Equal("Splash", EngineLoop.LoadedScene);
        EngineLoop.Run(0.4f);
        Assert.Equal("Intro", EngineLoop.LoadedScene);
    }

    [Fact]
    public void MenuStartsUpThenOffersTheTutorialOnce()
    {
        StartGame("Intro");
        // The loading panel is still present right after the start, which shows that start-up
        // takes more than the first frame.
        Assert.NotNull(GameObject.Find("UI Root/Camera/LoadingPanel"));
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI Root/Camera/LoadingPanel") == null, 5));

        Assert.Equal("English", Localization.language);
        Assert.Equal("v. 1.4.0", Label("UI Root/Camera/Version"));
        // The Updated* constants hold the version parts 1, 4 and 0 that the label shows as "v.
        // 1.4.0", plus an online version of 4.
        Assert.Equal(new[] { 1, 4, 0, 4 }, new[] { GameConstants.UpdatedMayorVersion, GameConstants.UpdatedMinorVersion, GameConstants.UpdatedBuildVersion, GameConstants.UpdatedOnlineVersion });
        Assert.True(Platform.MainUser.UserIsLogged());
        // The cast fails the test unless the platform this run set up provides DummyAchievements.
        Assert.NotNull(((DummyAchievements)Platform.Achievements).achievements);
        Assert.True(UnityEngine.Object.FindObjectOfType<UserLoginManager>().firstLoginEnded);
        Assert.NotNull(GameObject.Find("Music"));
        Click("UI Root/Camera/IntroPanel/Start");
        Assert.Equal("Welcome!", Label("UI Root/Camera/NotificationPanel(Clone)/Window/Title"));
        // The first press of Start shows the Welcome notice and sets ReturningPlayer to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("ReturningPlayer"));
        Click("UI Root/Camera/NotificationPanel(Clone)/Window/Cancel");

        // AfterStartInitializations is called directly and followed by one frame, and the Welcome
        // notice must not come back, because it is offered only once.
        UnityEngine.Object.FindObjectOfType<GameInitializations>().AfterStartInitializations();
        EngineLoop.Frame();
        Assert.Null(GameObject.Find("UI Root/Camera/NotificationPanel(Clone)"));
        Assert.NotNull(GameObject.Find("UI Root/Camera/MainMenuPanel"));
    }

    [Theory]
    [InlineData("1.3.9", false)]
    [InlineData("1.4.0", false)]
    [InlineData("1.4.1", true)]
    [InlineData(null, false)]
    public void AnUpdateIsOfferedOnlyWhenTheServerVersionIsNewer(string served, bool needed)
    {
        StartGame("Intro");
        // The listener gets a free port, and ALTADOR_SERVER is pointed at that port for the
        // version check.
        int port = FreePorts();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        // When no version is served, the listener is never started, so the check gets no answer;
        // the expected result is then no update, with VersionChecked still true.
        if (served != null)
        {
            listener.Start();
            // The task serves exactly one request, whose body is the version followed by a
            // newline, and then closes the response.
            Task.Run(() =>
            {
                HttpListenerContext c = listener.GetContext();
                byte[] body = System.Text.Encoding.UTF8.GetBytes(served + "\n");
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            });
        }
        Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + port);
        try
        {
            // Calling MoveNext until it returns false runs the coroutine to its end on the test
            // thread, without the engine loop.
            for (var check = VersionCheck.GetVersionDataCoroutine(); check.MoveNext();) { }
        }
        finally
        {
            // The finally block points the game back at the usual server on ServerPort even if the
            // check throws, so later tests are not left on a closed port.
            Environment.SetEnvironmentVariable("ALTADOR_SERVER", "127.0.0.1:" + ServerPort);
            listener.Close();
        }

        Assert.True(GameConstants.VersionChecked);
        // The menu is at 1.4.0, so only 1.4.1 is newer: 1.3.9 and 1.4.0 both give false.
        Assert.Equal(needed, GameConstants.UpdateNeeded);
        // CheckVersion shows the notification panel only when UpdateNeeded is true.
        VersionCheck.CheckVersion();
        Assert.Equal(needed, GameObject.Find("UI Root/Camera/NotificationPanel(Clone)") != null);
    }

    [Fact]
    public void MenuNavigationStoresTheModeAndEscapeQuitsOnTheMainMenu()
    {
        StartIntro();
        Click("UI Root/Camera/IntroPanel/Start");
        Click("UI Root/Camera/MainMenuPanel/Fight");
        // Opening the fight panel records it as lastMenu, which is the value that the selector's
        // Escape and Intro's reopening both rely on.
        Assert.Equal("FightPanel", MenuControllerPersistent.instance.lastMenu);
        // Continue is absent because ContinueFromMenu was never set.
        Assert.Null(GameObject.Find("UI Root/Camera/FightPanel/Continue"));
        Click("UI Root/Camera/FightPanel/Story");
        Game.Run("click UI Root/Camera/HistoryPanel/OhMyTeeth");
        // Choosing a story difficulty stores the Offline mode and the button's name as the
        // difficulty, then loads CharacterSelector.
        Assert.Equal("Offline", PlayerPrefs.GetString("Mode"));
        Assert.Equal("OhMyTeeth", PlayerPrefs.GetString("Difficulty"));
        Assert.Equal("CharacterSelector", EngineLoop.LoadedScene);

        // One press, one step: the selector goes back to the last panel, the tutorial to the main menu, which quits.
        Game.Run("key Escape");
        Click("UI Root/Camera/HistoryPanel/Back");
        Click("UI Root/Camera/FightPanel/Back");
        Click("UI Root/Camera/MainMenuPanel/Tutorial");
        Assert.Equal("Tutorial", EngineLoop.LoadedScene);
        Game.Run("key Escape");
        // In the tutorial, the first Escape returns to the main menu instead of quitting, and the
        // intro panel is skipped on that return.
        Assert.False(EngineLoop.QuitRequested);
        Assert.NotNull(GameObject.Find("UI Root/Camera/MainMenuPanel"));
        Assert.Null(GameObject.Find("UI Root/Camera/IntroPanel"));
        Game.Run("key Escape");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void AStoryWinOffersContinueAndOnlineNeedsALogin()
    {
        // ContinueFromMenu together with a lastMenu of "FightPanel" makes Intro open directly on
        // the fight panel, with Continue shown and the Boton3 background.
        PlayerPrefs.SetInt("ContinueFromMenu", 1);
        MenuControllerPersistent.instance.lastMenu = "FightPanel";
        StartIntro();
        Assert.NotNull(GameObject.Find("UI Root/Camera/FightPanel/Continue"));
        Assert.Equal("Boton3", Game.Find("UI Root/Camera/FightPanel/Background").GetComponent<UISprite>().spriteName);

        // After logout, the Online button still stores the Online mode, but it shows "Not signed
        // in" and stays on Intro.
        Platform.MainUser.Logout();
        Click("UI Root/Camera/FightPanel/Online");
        Assert.Equal("Online", PlayerPrefs.GetString("Mode"));
        Assert.Equal("Not signed in", Label("UI Root/Camera/NotificationPanel(Clone)/Window/Title"));
        Assert.Equal("Intro", EngineLoop.LoadedScene);
    }

    [Fact]
    public void NotificationAnswersThroughItsCallbackAndGoes()
    {
        StartGame("Intro");
        var answers = new List<bool>();
        // Show returns the panel's GameObject, and answers.Add receives true for Accept and false
        // for Cancel.
        GameObject panel = Notification.Show("Title", "Text", Notification.Type.Ok_Cancel, "Yes", "No", answers.Add);
        // The panel gets half a second of game time before its labels are read or clicked.
        EngineLoop.Run(0.5f);
        Assert.Equal("No", Label("UI Root/Camera/NotificationPanel(Clone)/Window/Cancel/Label"));
        Click("UI Root/Camera/NotificationPanel(Clone)/Window/Accept");

        Assert.Equal(new[] { true }, answers);
        Assert.Null(GameObject.Find("UI Root/Camera/NotificationPanel(Clone)"));
        // The == operator is used here because Unity's overloaded equality is true for a destroyed
        // object, while the reference itself is still set, so Assert.Null would fail.
        Assert.True(panel == null);
    }

    [Fact]
    public void OkHidesCancelAndCancelAnswersFalse()
    {
        StartGame("Intro");
        var answers = new List<bool>();
        GameObject ok = Notification.Show("Title", "Text", Notification.Type.Ok, "Fine", "No", answers.Add);
        NotificationManager nm = ok.GetComponent<NotificationManager>();
        // With Type.Ok the Cancel button is inactive, and Accept is moved to x 0 and carries the
        // accept text "Fine".
        Assert.False(nm.CancelButton.activeSelf);
        Assert.Equal(0f, nm.AcceptButton.transform.localPosition.x);
        Assert.Equal("Fine", nm.AcceptButton.GetComponentInChildren<UILabel>().text);
        Game.Run("click UI Root/Camera/NotificationPanel(Clone)/Window/Accept");

        Notification.Show("Title", "Text", Notification.Type.Ok_Cancel, "Yes", "No", answers.Add);
        EngineLoop.Run(0.5f);
        Click("UI Root/Camera/NotificationPanel(Clone)/Window/Cancel");
        // The first true comes from the Ok panel's Accept, and false comes from Cancel on the
        // second panel.
        Assert.Equal(new[] { true, false }, answers);
        Assert.Null(GameObject.Find("UI Root/Camera/NotificationPanel(Clone)"));
    }

    [Fact]
    public void DebugConsoleOpensAfterFiveClicksAndRunsCommands()
    {
        StartIntro();
        // Four clicks on the version label do not open the console; the fifth click does.
        for (int i = 0; i < 4; i++) Click("UI Root/Camera/Version");
        Assert.Null(GameObject.Find("UI Root/Camera/DebugConsole"));
        Click("UI Root/Camera/Version");
        Game.Run("input ConsoleInput teeth 50");
        Assert.Equal(50, StoreVirtualizer.getTeeth());
        // A valid command sets the teeth count and closes the console.
        Assert.Null(GameObject.Find("UI Root/Camera/DebugConsole"));

        for (int i = 0; i < 5; i++) Click("UI Root/Camera/Version");
        // A non-numeric argument returns an answer starting with "error" and leaves the console
        // open.
        Assert.StartsWith("error", Game.Run("input ConsoleInput teeth many"));
        Assert.NotNull(GameObject.Find("UI Root/Camera/DebugConsole"));
        // Round is set just before resetaccount, so an empty PlayerPrefs shows the reset clears
        // keys written at any time, and the save file in the data folder is truncated to zero
        // bytes.
        PlayerPrefs.SetInt("Round", 3);
        Game.Run("input ConsoleInput resetaccount");
        Assert.Equal(0, StoreVirtualizer.getTeeth());
        Assert.Empty(PlayerPrefs.All());
        Assert.Equal(0, new FileInfo(Path.Combine(Settings.DataFolder, "randomfighters.sav")).Length);
    }

    [Fact]
    public void LanguagePopupSwitchesTheMenuTexts()
    {
        StartIntro();
        // The intro tap text is a TextMesh, not a UILabel, so it is read directly here instead of
        // through Label.
        Assert.Equal("Tap to start", Game.Find("UI Root/Camera/IntroPanel/TapText").GetComponent<TextMesh>().text);
        Click("UI Root/Camera/IntroPanel/Start");
        UIPopupList list = Game.Find("UI Root/Camera/MainMenuPanel/Language").GetComponent<UIPopupList>();
        Assert.Equal(new[] { "English", "Spanish" }, list.items);
        Assert.Equal("English", list.value);

        // Selecting Spanish in the popup changes Localization.language, and the Fight button's
        // label becomes "Luchar".
        Game.Run("select Language Spanish");
        Assert.Equal("Spanish", Localization.language);
        Assert.Equal("Luchar", Label("UI Root/Camera/MainMenuPanel/Fight/Label"));
    }
}
