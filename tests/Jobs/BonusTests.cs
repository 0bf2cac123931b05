// J14 the bonus round, through the host's SearchingMatch and Bonus builders: the clock, the car hurt and
// broken (BonusWin), and time running out while the last animations play (BonusLoose once they end).
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Zaltavex.Util;
using Type = CharacterTypeToPrefab.CharacterType;

public class BonusTests : EngineTest
{
    const string Tile = "UI Root/Camera/Grid_Tiles/Grid/Tile(Clone)";

    /// <summary>Story matchmaking after three wins loads Bonus; then the combos are shown and the grid takes taps.</summary>
    static MatchControllerFunctions Bonus()
    {
        // A player comes through the menu, which sets the platform up.
        StartGame("Intro");
        Assert.True(EngineLoop.RunUntil(() => AltaDor.Platform.Platform.IsPlatformInitialized(), 10));
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", Type.Dinnamite);
        PlayerPrefs.SetString("Mode", "Offline");
        PlayerPrefs.SetString("TurnOrder", "First");
        PlayerPrefs.SetString("enemiesWon", ",Vinnie,Kassandra,XRaptor");
        Game.Load("SearchingMatch");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "Bonus", 5));
        var match = Object.FindObjectOfType<MatchControllerFunctions>();
        Assert.True(EngineLoop.RunUntil(() => match.Playing && GameObject.Find(Tile + 24) != null, 12));
        return match;
    }

    /// <summary>Taps the tiles of the combos named, then misses until the turn's ten taps are used.</summary>
    static void Turn(params string[] combos)
    {
        IList<int> all = Enumerable.Range(0, 25).ToList();
        var taps = new List<int>();
        foreach (string kind in new[] { "Primary", "Secondary", "Special" })
        {
            IList<int> combo = PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movement" + kind);
            all = all.Except(combo).ToList();
            if (combos.Contains(kind)) taps.AddRange(combo);
        }
        foreach (int t in taps.Concat(all).Take(10).ToList()) Game.Click(Game.Find(Tile + t));
    }

    static string TimeLeft() { return Game.Find("UI Root/Camera/TimeLabel").GetComponent<UILabel>().text; }

    [Fact]
    public void PerfectTurnsBreakTheCarBeforeTheTimeRunsOut()
    {
        MatchControllerFunctions match = Bonus();
        GameObject car = match.gameFighterGOP2;
        Assert.Equal("Bonus(Clone)", car.name);
        int before = int.Parse(TimeLeft());
        Game.Run("wait 2");
        Assert.Equal(before - 2, int.Parse(TimeLeft()));

        // Dinnamite's perfect turn: 2 + 3 + 4 points and two free points; the car has 25 and shakes when hit.
        PlayerFighter life = car.GetComponent<PlayerFighter>();
        ShakeEffect shake = match.gameFighterPivotPlayer2.GetComponent<ShakeEffect>();
        Turn("Primary", "Secondary", "Special");
        Assert.True(EngineLoop.RunUntil(() => shake.enabled, 6));
        Assert.True(EngineLoop.RunUntil(() => life.LifePoints < 25, 3));
        Assert.Equal(14, life.LifePoints);
        Assert.True(EngineLoop.RunUntil(() => match.Playing, 6));
        Turn("Primary", "Secondary", "Special");
        Assert.True(EngineLoop.RunUntil(() => life.LifePoints < 14, 6));
        Assert.True(EngineLoop.RunUntil(() => match.Playing, 6));
        Turn("Primary", "Secondary", "Special");
        Assert.True(EngineLoop.RunUntil(() => life.LifePoints == 0, 6));
        Assert.True(car.transform.Find("DamageEffect").gameObject.activeSelf);
        Game.Run("wait 1");
        Assert.Equal(new[] { "idle", "attack1", "attack2" }, car.GetComponent<Animator>().history);

        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "EndOfMatch", 10));
        Assert.Equal("BonusWin", PlayerPrefs.GetString("Match_Result"));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TimeRunningOutWhileTheAnimationsPlayLosesOnceTheyEnd()
    {
        MatchControllerFunctions match = Bonus();
        Animator player = match.gameFighterGOP1.GetComponent<Animator>();
        player.clipLengths["attack1"] = 3;
        PlayerFighter car = match.gameFighterGOP2.GetComponent<PlayerFighter>();
        Turn("Primary");
        Assert.True(EngineLoop.RunUntil(() => player.currentState == "attack1", 4));
        Object.FindObjectOfType<BonusModeOffline>().BonusTime = 0;

        Assert.True(EngineLoop.RunUntil(() => TimeLeft() == "0", 1.5f));
        Assert.False(PlayerPrefs.HasKey("TeethGained"));
        Assert.Equal(25, car.LifePoints);
        // The animations end: the turn's damage (Dinnamite's primary combo, 2) still reaches the car, then the match ends.
        Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.HasKey("TeethGained"), 3));
        Assert.Equal(23, car.LifePoints);
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "EndOfMatch", 10));
        Assert.Equal("BonusLoose", PlayerPrefs.GetString("Match_Result"));
    }
}
