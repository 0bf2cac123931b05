// J18 and J19: achievements, leaderboards and the save game through Platform, on the Dummy types and on the
// GooglePlay types over the Play Games stand-in, with the platform set up by the Intro scene.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using AltaDor.Platform;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using Xunit;
using Zaltavex.Util;

/// <summary>
/// Each test runs against both the Dummy and the GooglePlay platform where it can, starting the
/// game at Intro and restarting it as a fresh process to check what survives.
/// </summary>
public class PlatformServicesTests : EngineTest
{
    /// <summary>
    /// The same name is used for the local file under DataFolder and for the cloud saved game.
    /// </summary>
    const string SaveFile = "randomfighters.sav";
    // Statistics, skins and state of the five playable characters.
    static readonly string Characters = string.Concat(System.Linq.Enumerable.Repeat("s\nk\nc\n", 5));

    public PlatformServicesTests()
    {
        // Cleared both here and in Dispose, so no test sees the platform or sign-in another test
        // left behind.
        NewProcess();
    }

    public override void Dispose()
    {
        NewProcess();
        base.Dispose();
    }

    /// <summary>Forgets the static state a new process would not have (the platform, its first login, teeth, the Play Games sign-in).</summary>
    static void NewProcess()
    {
        ForgetStatics(typeof(Platform), typeof(PlatformManager), typeof(UserLoginManager));
        PlayGamesPlatform.Instance.SignOut();
        StoreVirtualizer.setTeeth(0);
    }

    /// <summary>Starts the game at Intro and waits for its platform and first login (with the save read).</summary>
    static void Start(string platform)
    {
        StartGame("Intro", platform);
        // Waits up to 10 seconds; when RunUntil gives up it returns false, and the assertion fails
        // instead of the test hanging.
        Assert.True(EngineLoop.RunUntil(() => Platform.IsPlatformInitialized() && UnityEngine.Object.FindObjectOfType<UserLoginManager>().firstLoginEnded, 10));
    }

    /// <summary>Quits (PlayerPrefs saved) and starts again as a new process would.</summary>
    static void Restart(string platform)
    {
        // The order matters: Quit saves PlayerPrefs, the statics are then cleared, and the saved
        // prefs are loaded back before starting again, as a new process would find them.
        EngineLoop.Quit();
        EngineLoop.Reset();
        NewProcess();
        PlayerPrefs.Load();
        Start(platform);
    }

    [Theory]
    [InlineData("Dummy")]
    [InlineData("GooglePlay")]
    public void AchievementsAndSurvivalScoreReachThePlatform(string platform)
    {
        Start(platform);
        PlayerPrefs.SetString("Mode", "Survival");
        PlayerPrefs.SetInt("SurvivalPoints", 7);
        var functions = Host.Build.Obj<MatchControllerFunctions>("Match", null, f => f.variables = Host.Build.Add<Variables>(f.gameObject), false);
        // The three counters are set to -1 before CalculateAnimations runs; on Dummy,
        // PerfectOneTurn is then expected to be unlocked.
        functions.variables.counterPrimary = functions.variables.counterSecondary = functions.variables.counterSpecial = -1;
        var offline = Host.Build.Obj<MatchControllerOffline>("Offline", null, o => o.matchControllerFunctions = functions, false);
        offline.gameObject.SetActive(true);
        // Console output is captured in log, with Debug.Quiet off and debug-level logging, so the
        // platform's log lines can be searched afterwards; both settings are restored before
        // Restart.
        TextWriter console = Console.Out;
        bool quiet = UnityEngine.Debug.Quiet;
        var log = new StringWriter();
        Console.SetOut(log);
        UnityEngine.Debug.Quiet = false;
        AltaDor.Log.DebugLevel = AltaDor.LogLevel.LogDebug;

        // CalculateAnimations is private, so it is called through reflection with no arguments.
        typeof(MatchControllerFunctions).GetMethod("CalculateAnimations", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(functions, null);
        Platform.UnlockAchievement(Achievements.DefeatMoolk);
        Platform.IncrementAchievement(Achievements.Complete1000Attacks);
        // Ends the offline Survival match with the 7 points set above, the score the GooglePlay
        // branch expects in its leaderboard line.
        offline.OwnEndMatch(false);
        Platform.ShowAchievements();
        Platform.ShowAllLeaderboards();
        Console.SetOut(console);
        UnityEngine.Debug.Quiet = quiet;
        Restart(platform);

        Assert.True(Platform.IsAchievementUnlocked(Achievements.DefeatMoolk));
        if (platform == "Dummy")
        {
            // On Dummy the single increment is kept as incrementalValue 1, in the array indexed by
            // the enum value.
            Assert.Equal(1, Platform.Achievements.achievements[(int)Achievements.Complete1000Attacks].incrementalValue);
            Assert.True(Platform.IsAchievementUnlocked(Achievements.PerfectOneTurn));
            Assert.Contains("Platform [Dummy]: ReportScore()", log.ToString());
            Assert.Contains("Platform [Dummy]: ShowAchievements()", log.ToString());
            Assert.Contains("Platform [Dummy]: ShowAllLeaderboards()", log.ToString());
        }
        else
        {
            // The Play Games data is a text file per user under DataFolder/playgames, one
            // tab-separated line per entry, with the kind, the id and its values.
            string store = File.ReadAllText(Path.Combine(Settings.DataFolder, "playgames", PlayGamesPlatform.Instance.GetUserId() + ".txt"));
            Assert.Contains("achievement\tACHIEVEMENT_ID_PLACEHOLDER_2\t100\t0", store);
            Assert.Contains("achievement\tACHIEVEMENT_ID_PLACEHOLDER_10\t0\t1", store);
            Assert.Contains("achievement\tACHIEVEMENT_ID_PLACEHOLDER_9\t0\t1", store);
            Assert.Contains("score\tLEADERBOARD_ID_PLACEHOLDER_2\t7", store);
            Assert.Contains("Play Games achievements: ", log.ToString());
            Assert.Contains("Play Games leaderboards: ", log.ToString());
        }
    }

    [Theory]
    [InlineData("Dummy")]
    [InlineData("GooglePlay")]
    public void SaveGameWrittenAndReadBackOnTheNextStart(string platform)
    {
        Start(platform);
        // Teeth, the chosen character, and one character's statistics, skins and state are all
        // set, so that each can be checked after the wipe and restart.
        StoreVirtualizer.setTeeth(42);
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", CharacterTypeToPrefab.CharacterType.XRaptor);
        PlayerPrefs.SetString("GlobalStatistics", "wins=3");
        PlayerPrefs.SetString("VinnieStatistics", "hits=9");
        PlayerPrefs.SetString("VinnieSkins", "1,0");
        PlayerPrefs.SetString("Vinnie", "unlocked");
        bool? written = null;
        Platform.OnSaveDataWritten += (file, ok) => written = ok;

        // DeleteAll runs after the write, so the values can only come back through the save read
        // on the next start.
        SaveGameFunctions.SavePlayerPrefsToCloud();
        Assert.True(written);
        PlayerPrefs.DeleteAll();
        Restart(platform);

        Assert.Equal(42, StoreVirtualizer.getTeeth());
        Assert.Equal(CharacterTypeToPrefab.CharacterType.XRaptor, PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType"));
        Assert.Equal("wins=3", PlayerPrefs.GetString("GlobalStatistics"));
        Assert.Equal("hits=9", PlayerPrefs.GetString("VinnieStatistics"));
        Assert.Equal("1,0", PlayerPrefs.GetString("VinnieSkins"));
        Assert.Equal("unlocked", PlayerPrefs.GetString("Vinnie"));
        // After a save with content is read, ReturningPlayer is expected to be 1.
        Assert.Equal(1, PlayerPrefs.GetInt("ReturningPlayer"));
    }

    [Fact]
    public void GooglePlayReadsTheCloudSaveWhenThereIsNoLocalFile()
    {
        // Signs in and commits a saved game before the game starts, so Intro's first login finds
        // only the cloud copy.
        PlayGamesPlatform.Instance.Authenticate(ok => { });
        // The committed data holds version 5, then teeth 17, an empty line, the global statistics
        // wins=1, and then the character lines.
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(SaveFile, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseOriginal,
            (status, game) => PlayGamesPlatform.Instance.SavedGame.CommitUpdate(game, new SavedGameMetadataUpdate.Builder().Build(), Encoding.UTF8.GetBytes("5\n17\n\nwins=1\n" + Characters), (s, g) => { }));

        Start("GooglePlay");

        Assert.Equal(17, StoreVirtualizer.getTeeth());
        Assert.Equal("wins=1", PlayerPrefs.GetString("GlobalStatistics"));
        // Reading from the cloud is expected not to create the local file.
        Assert.False(File.Exists(Path.Combine(Settings.DataFolder, SaveFile)));

        // Logged out, with no local file, the read reports its failure.
        bool? read = null;
        Platform.OnSaveDataRead += (file, ok, data) => read = ok;
        // After logging out, with no local file, the read has no source, and read is expected to
        // end up false.
        Platform.MainUser.Logout();
        SaveGameFunctions.LoadPlayerPrefsFromCloud();
        Assert.False(read);
    }

    [Fact]
    public void SaveVersionsFourAndFiveReadEmptyMarksNewAndOlderWipes()
    {
        // The version 4 layout has one more line than version 5: version, showAds, teeth, an empty
        // line, the global statistics, then three lines for each of the five characters. Here
        // showAds is 0, teeth 5, and each character's third line, c, is stored as its state, for
        // example under Fightonator.
        SaveGameFunctions.ReadSaveFile(Encoding.UTF8.GetBytes("4\n0\n5\n\nstats\n" + Characters));
        Assert.Equal(0, PlayerPrefs.GetInt("showAds"));
        Assert.Equal(5, StoreVirtualizer.getTeeth());
        Assert.Equal("stats", PlayerPrefs.GetString("GlobalStatistics"));
        Assert.Equal("c", PlayerPrefs.GetString("Fightonator"));

        // An empty save is expected to mark a new player, writing ReturningPlayer as 0.
        SaveGameFunctions.ReadSaveFile(new byte[0]);
        Assert.Equal(0, PlayerPrefs.GetInt("ReturningPlayer", -1));

        // Version 3 is older than 4 and is expected to wipe the prefs, removing both keys written
        // by the reads above.
        SaveGameFunctions.ReadSaveFile(Encoding.UTF8.GetBytes("3\n1\n8\n"));
        Assert.False(PlayerPrefs.HasKey("GlobalStatistics"));
        Assert.False(PlayerPrefs.HasKey("ReturningPlayer"));
    }

    [Fact]
    public void IncrementalAchievementStopsAtItsGoalAndUnlocks()
    {
        // 99 is stored before the start, so one increment reaches the goal of 100; the second
        // increment must not go past it.
        PlayerPrefs.SetInt("AchDummyIncCountkill_100_moolk", 99);
        Start("Dummy");

        Platform.IncrementAchievement(Achievements.Kill100Moolk);
        Platform.IncrementAchievement(Achievements.Kill100Moolk);

        Assert.Equal(100, PlayerPrefs.GetInt("AchDummyIncCountkill_100_moolk"));
        Assert.Equal(1, PlayerPrefs.GetInt("AchDummyAchievedkill_100_moolk"));
        Assert.True(Platform.IsAchievementUnlocked(Achievements.Kill100Moolk));
    }

    [Fact]
    public void CallsBeforeInitializationAreRefused()
    {
        // With DataFolder as the current directory, a save written to a relative path would show
        // up in the File.Exists check.
        Directory.SetCurrentDirectory(Settings.DataFolder);
        Platform.IncrementAchievement(Achievements.Kill100Moolk);
        Platform.UnlockAchievement(Achievements.DefeatMoolk);
        SaveGameFunctions.SavePlayerPrefsToCloud();

        Assert.False(Platform.IsAchievementUnlocked(Achievements.DefeatMoolk));
        Assert.Null(Platform.MainUser);
        // No call made before initialization may write any PlayerPrefs.
        Assert.Empty(PlayerPrefs.All());
        Assert.False(File.Exists(SaveFile));
    }
}
