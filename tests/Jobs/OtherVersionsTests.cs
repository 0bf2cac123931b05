// J34 to J37: the classes of other versions, run by their own callers on the engine stand-in (no menu or route of this
// version leads to them, so no scene of the host holds them).
using System;
using System.Collections.Generic;
using System.Reflection;
using GooglePlayGames;
using PlatformTools;
using UnityEngine;
using Xunit;
using Zenbevan;
using Tools = PlatformTools.Platform;

/// <summary>
/// Each test builds the objects of one class by hand on a fresh GameObject, and clears the static
/// state that class would carry over from an earlier test before using it.
/// </summary>
public class OtherVersionsTests : EngineTest
{
    /// <summary>Forgets a class's static fields, as a new process would.</summary>
    static void Forget(Type type)
    {
        // Only non-public static fields are visited, so public statics keep whatever value an
        // earlier test left in them.
        foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            // Constants cannot be written, and a value-type field cannot hold null, so only
            // reference-typed statics are set to null; a static bool or int keeps its value.
            if (!f.IsLiteral && !f.FieldType.IsValueType) f.SetValue(null, null);
        }
    }

    /// <summary>PlatformTools' Platform as a new process has it: not initialized, no platform chosen.</summary>
    static void ForgetPlatformTools()
    {
        // Both private statics are written by name through reflection; if a name no longer
        // matches, GetField returns null and the SetValue call on it throws, failing the test at
        // this point.
        typeof(Tools).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        typeof(Tools).GetField("CurrentPlatform", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Platforms.Disabled);
    }

    [Fact]
    public void J34_PlatformToolsRunsTheManagerItsSettingsChoose()
    {
        // Reset first, so the manager created next chooses its platform from its own fields rather
        // than from one left set by another test.
        ForgetPlatformTools();
        var tools = new GameObject("PlatformTools").AddComponent<PlatformToolsManager>();
        // The chained assignment turns on all three feature switches together.
        tools.AchievementsEnabled = tools.SocialLoginEnabled = tools.SaveGameEnabled = true;
        // PlayerprefsDummy keeps its state in PlayerPrefs, which is why the unlock can be read
        // back below straight from a PlayerPrefs key.
        tools.AndroidPlatform = Platforms.PlayerprefsDummy;
        // One engine frame lets the new component's start-up run, and the test expects the
        // platform to be set up from the fields above during it.
        EngineLoop.Frame();

        Tools.LogIn();
        Assert.Equal("DummyUser", Tools.GetUserName());
        // A hundred single increments are expected to reach the achievement's goal, so it reads as
        // unlocked and the dummy stores 1 under the key checked next.
        for (int i = 0; i < 100; i++) Tools.IncrementAchievement(Achievements.Kill100Moolk);
        Assert.True(Tools.IsAchievementUnlocked(Achievements.Kill100Moolk));
        Assert.Equal(1, PlayerPrefs.GetInt("AchDummyAchievedkill_100_moolk"));

        // A custom manager: PlayerPrefsDummyManager keeps saves under the configured folder.
        ForgetPlatformTools();
        // Here the manager type is handed to Initialize directly, with no PlatformToolsManager
        // component involved.
        Tools.Initialize(typeof(PlayerPrefsDummyManager));
        byte[] read = null;
        // The play time of TimeSpan.FromMinutes(2) is expected to be added as 2 × 60 = 120
        // seconds, the value then read from PlayTimeTotalSecsPlayer.
        Tools.WriteSaveGame("slot", new byte[] { 7, 8 }, TimeSpan.FromMinutes(2));
        // read stays null when the callback reports failure or never runs, so the equality check
        // below fails in both cases.
        Tools.ReadSaveGame("slot", (ok, data) => read = ok ? data : null);
        Assert.Equal(new byte[] { 7, 8 }, read);
        Assert.Equal(120, PlayerPrefs.GetFloat("PlayTimeTotalSecsPlayer"));

        // The manager Android builds get by default (Play Games): a read while nobody is logged in reports its failure.
        ForgetPlatformTools();
        // No AndroidPlatform is set on this component, so its default manager is used, with only
        // save games switched on.
        new GameObject("PlayGamesTools").AddComponent<PlatformToolsManager>().SaveGameEnabled = true;
        EngineLoop.Frame();
        // Nullable, so a callback that never runs leaves null, which Assert.False rejects just as
        // it rejects true.
        bool? cloudRead = null;
        Tools.ReadSaveGame("slot", (ok, data) => cloudRead = ok);
        Assert.False(cloudRead);
    }

    /// <summary>
    /// Records every call StatisticsManager passes on to it as one string, so the test can compare
    /// both the order and the kind of calls: a trailing plus marks the overload with parameters,
    /// and an "end " prefix marks EndTimedEvent.
    /// </summary>
    class Recorder : StatisticsInterface
    {
        public readonly List<string> Calls = new List<string>();
        public override void TrackEvent(string name, bool timed) { Calls.Add(name); }
        public override void TrackEvent(string name, Dictionary<string, string> parameters, bool timed) { Calls.Add(name + "+"); }
        public override void EndTimedEvent(string name, Dictionary<string, string> parameters) { Calls.Add("end " + name); }
        public override void OnStart() { Calls.Add("start"); }
        public override void OnStop() { Calls.Add("stop"); }
    }

    [Fact]
    public void J35_AdsStatisticsAndScoresTakeTheirDummyPaths()
    {
        AdsManager ads = AdsManager.Instance;
        ads.SetAds(new AdmobAds("banner", "interstitial"));
        int closed = 0;
        ads.OnInterstitialClosed += () => closed++;
        // Shown while AdsEnabled is still false and again after it is set; both calls are expected
        // to raise OnInterstitialClosed at once, so closed reaches 2.
        ads.ShowInterstitial();
        ads.AdsEnabled = true;
        ads.ShowInterstitial();
        Assert.Equal(2, closed);

        // The house interstitial: a touch on it after a second opens the link and closes the ad.
        var screen = new GameObject("AdCamera");
        // The Pro object sits 10 units in front of this camera at its centre, with a 4 by 4
        // collider, so a touch at the middle of the screen lands on it.
        screen.AddComponent<Camera>();
        var pro = new GameObject("Pro");
        pro.transform.SetParent(screen.transform, false);
        pro.transform.localPosition = new Vector3(0, 0, 10);
        pro.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
        pro.AddComponent<Interstitial>().androidLink = "market://details?id=pro";
        // 1.2 seconds pass first, so the touch comes after the first second, which the ad is
        // expected to wait through before it reacts.
        EngineLoop.Run(1.2f);
        Input.FeedTouches(new Touch { position = new Vector2(Screen.width / 2f, Screen.height / 2f), phase = TouchPhase.Began });
        EngineLoop.Frame();
        // The whole AdCamera object is expected to be switched off, and the close event raised a
        // third time.
        Assert.False(screen.activeSelf);
        Assert.Equal(3, closed);

        var recorder = new Recorder();
        // Three platform statistics classes are added next to the recorder; only the recorder's
        // calls are checked.
        StatisticsManager.Instance.AddStatistics(new FlurryStatistics("flurry"));
        StatisticsManager.Instance.AddStatistics(new Zenbevan.GoogleAnalytics("analytics"));
        StatisticsManager.Instance.AddStatistics(new ZombielibStatistics("zombielib"));
        StatisticsManager.Instance.AddStatistics(recorder);
        // Sent while StatisticsEnabled is still false, so it is expected not to reach the
        // recorder, which is why the expected calls begin with Match+.
        StatisticsManager.Instance.TrackEvent("Ignored", false);
        StatisticsManager.Instance.StatisticsEnabled = true;
        StatisticsManager.Instance.TrackEvent("Match", new Dictionary<string, string> { { "mode", "story" } }, true);
        StatisticsManager.Instance.EndTimedEvent("Match", new Dictionary<string, string>());
        // Pausing the engine is expected to reach the recorder as OnStop, the last of the three
        // recorded calls.
        EngineLoop.Pause(true);
        Assert.Equal(new[] { "Match+", "end Match", "stop" }, recorder.Calls);
        // A second manager (a reloaded scene's) goes; the first stays the only one.
        StatisticsManager duplicate = new GameObject("StatisticsManager").AddComponent<StatisticsManager>();
        EngineLoop.Frame();
        // Unity's overloaded == makes a destroyed component compare equal to null, so this checks
        // that the duplicate was destroyed during the frame.
        Assert.True(duplicate == null);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<StatisticsManager>());

        ScoresManager.Instance.AddScoreImplementation(new DefaultLeaderboards("key"));
        // Only the absence of logged errors is checked for the score sent through
        // DefaultLeaderboards.
        ScoresManager.Instance.SendHighscore("survival", 1200);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void J36_PlayGamesManagerLogsInAndOutThroughItsPanel()
    {
        StartServer();
        // Clears the reference statics of these three classes, so no object an earlier test left
        // in them is found again.
        Forget(typeof(PlayGamesPersistentData));
        Forget(typeof(GooglePlayOnlineListener));
        Forget(typeof(SocialFunctions));
        // Signs out first, so the manager starts from a signed-out Play Games instance.
        PlayGamesPlatform.Instance.SignOut();
        var manager = new GameObject("GooglePlayAvatar").AddComponent<GooglePlayGamesManager>();
        GameObject go = manager.gameObject;
        manager.StartGameLabel = Host.Build.Obj("StartGame", go, false);
        manager.WaitPanel = Host.Build.Obj("WaitPanel", go, false);
        manager.avatar = Host.Build.Obj<UITexture>("Avatar", go, null, false);
        manager.GooglePlayAvatarLogo = Host.Build.Obj<UI2DSprite>("Logo", go);
        manager.SmallUsername = Host.Build.Label(go, "Username", "SIGN_IN");
        Host.Build.Add<UILocalize>(manager.SmallUsername.gameObject);
        manager.NoAvatarLogo = Host.Build.Obj("NoAvatar", go);
        manager.LogOutPanel = Host.Build.Obj("LogOutPanel", go, false);
        // The panel's collider starts disabled; the first login click is expected to enable it.
        Host.Build.Add<BoxCollider2D>(manager.LogOutPanel).enabled = false;
        // The tween moves the log-out panel to y -100 over 0.3 s and stays off until it is played.
        // EventDelegate names LogoutPanelAnimationEnded as a string, so renaming that method
        // breaks this hook without any compile error.
        Host.Build.Add<TweenPosition>(manager.LogOutPanel, t => { t.to = new Vector3(0, -100, 0); t.duration = 0.3f; t.enabled = false; })
            .onFinished.Add(new EventDelegate(manager, "LogoutPanelAnimationEnded"));

        manager.Initialize();
        Assert.True(manager.StartGameLabel.activeSelf);
        Assert.True(manager.SessionInitialized);
        Assert.Equal(Settings.PlayerName, manager.SmallUsername.text);
        // The default of -1 tells an explicitly written 0 apart from a key that is absent.
        Assert.Equal(0, PlayerPrefs.GetInt("ReturningPlayer", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayGamesEnabled"));

        // A click after Initialize is expected to open the log-out panel, whose collider is
        // enabled once the 0.5 s run has let its animation finish; the same click after Logout
        // logs in again instead.
        manager.LoginClickAction();
        EngineLoop.Run(0.5f);
        Assert.True(manager.LogOutPanel.GetComponent<BoxCollider2D>().enabled);
        manager.Logout();
        EngineLoop.Run(0.5f);
        Assert.False(manager.LogOutPanel.activeSelf);
        Assert.True(manager.NoAvatarLogo.activeSelf);
        Assert.False(PlayGamesPersistentData.Instance.UserLogged);

        manager.LoginClickAction();
        // The wait panel is expected to be hidden again by the time the click returns, so the
        // login completes within the call.
        Assert.False(manager.WaitPanel.activeSelf);
        Assert.True(PlayGamesPersistentData.Instance.UserLogged);
    }

    [Fact]
    public void J37_ProfilePointsMoveAndNextLoadsGame()
    {
        // An empty Game scene is registered so that loading it can be seen through LoadedScene.
        EngineLoop.RegisterScene("Game", () => { });
        var profile = new GameObject("Profile");
        profile.AddComponent<AudioSource>();
        profile.AddComponent<ProfileControl>();
        EngineLoop.Frame();
        // GUI rects in percent of the screen, y from the top: a click at each one's middle.
        Action<float, float> click = (x, y) =>
        {
            // Each rect is given by its top-left corner in percent; adding 10 and 4 reaches the
            // middle of a rect 20 wide and 8 high, and y is flipped because mouse positions count
            // from the bottom. On an 800 by 600 screen, click(70, 5) gives x = 800 × 80 / 100 =
            // 640 and y = 600 × (1 − 0.09) = 546.
            Vector3 at = new Vector3(Screen.width * (x + 10) / 100, Screen.height * (1 - (y + 4) / 100));
            // Press and release are fed in separate frames, each followed by its own frame.
            Input.FeedMouse(at, 0, true);
            EngineLoop.Frame();
            Input.FeedMouse(at, 0, false);
            EngineLoop.Frame();
        };
        // The same click later loads Game, but here it is expected to leave the scene unloaded, as
        // the check after the other clicks shows.
        click(70, 5);
        // These clicks move points between the three pools; the resulting counts are read from
        // PlayerPrefs only once the second (70, 5) click has been made.
        for (int i = 0; i < 4; i++) click(80, 20);
        click(5, 20);
        click(80, 80);
        click(80, 80);
        Assert.Equal("", EngineLoop.LoadedScene);

        click(70, 5);
        Assert.Equal(5, PlayerPrefs.GetInt("p1_pointsPrimary"));
        Assert.Equal(2, PlayerPrefs.GetInt("p1_pointsSecondary"));
        Assert.Equal(3, PlayerPrefs.GetInt("p1_pointsSpecial"));
        Assert.Equal("Game", EngineLoop.LoadedScene);
    }
}
