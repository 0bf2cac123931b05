// J9 offline matchmaking, J10 attack turns, J11 defense turns, J12 match end and rewards and J13 the
// end-of-match screen, through the host's SearchingMatch, Game and EndOfMatch builders; then the rules they
// rest on: the opponent choice, the damage through defense, and experience and levels up to the cap.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AltaDor.Platform;
using Host;
using UnityEngine;
using Xunit;
using Zaltavex.Util;
using Type = CharacterTypeToPrefab.CharacterType;

public class MatchTests : EngineTest
{
    /// <summary>
    /// Every scene object the tests look up sits under this UI root, so paths built from it match
    /// only objects in the Game and menu scenes' UI.
    /// </summary>
    const string Ui = "UI Root/Camera/";
    /// <summary>
    /// A grid tile's path takes its index, 0 to 24, appended. Match waits for tile 24 as the sign
    /// that the whole grid has been built.
    /// </summary>
    const string Tile = Ui + "Grid_Tiles/Grid/Tile(Clone)";

    public MatchTests()
    {
        // Static state a new process would not have: the platform, the teeth, another test's language.
        ForgetStatics(typeof(Platform), typeof(PlatformManager));
        // Zero teeth at the start lets the win test compare the teeth gained with the whole
        // balance.
        StoreVirtualizer.setTeeth(0);
        // Label texts are compared in English, so the language another test left behind must not
        // carry over.
        Localization.language = "English";
    }

    /// <summary>The prefs a character selection leaves (Dinnamite), with the enemies met so far.</summary>
    static void Selected(string mode, string enemiesWon = "")
    {
        // The fighter type goes through PuppyPlayerPrefs serialization while the other selection
        // prefs are plain strings.
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", Type.Dinnamite);
        PlayerPrefs.SetString("Mode", mode);
        PlayerPrefs.SetString("Difficulty", "Normal");
        // Each met enemy in this list has a leading comma, as in ",Vinnie,Kassandra". The default
        // "" means no enemy has been met yet.
        PlayerPrefs.SetString("enemiesWon", enemiesWon);
    }

    /// <summary>SearchingMatch, then Game until the combos have been shown and the grid takes taps.</summary>
    static MatchControllerFunctions Match()
    {
        // The first call boots the engine into SearchingMatch. A later call in the same test, as
        // in the survival test, loads it into the running game instead.
        if (EngineLoop.LoadedScene == "") StartGame("SearchingMatch");
        else Game.Load("SearchingMatch");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "Game", 5));
        var match = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>();
        // Playing alone is not enough, because the tiles may not exist yet. Tile 24 being found
        // means the tap targets are in place.
        Assert.True(EngineLoop.RunUntil(() => match.Playing && Shown(Tile + 24), 12));
        return match;
    }

    /// <summary>
    /// Each of player one's combos is a list of tile indices kept in prefs under "p1_movement"
    /// followed by the kind: Primary, Secondary or Special.
    /// </summary>
    static IList<int> Combo(string kind) { return PuppyPlayerPrefs.Deserialize<IList<int>>("p1_movement" + kind); }

    static IEnumerable<int> Misses(int count)
    {
        // This gives the lowest-numbered tiles that belong to no combo, in ascending order.
        // Tapping them scores nothing. If fewer free tiles exist than asked for, Take returns
        // fewer.
        return Enumerable.Range(0, 25).Except(Combo("Primary").Concat(Combo("Secondary")).Concat(Combo("Special"))).Take(count);
    }

    static void Tap(IEnumerable<int> tiles)
    {
        // ToList evaluates a deferred query such as Misses once, so the tiles are fixed before the
        // first click changes the match.
        foreach (int t in tiles.ToList()) Game.Click(Game.Find(Tile + t));
    }

    static string Text(string name) { return Game.Find(name).GetComponent<UILabel>().text; }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden or destroyed object counts as not
    /// shown.
    /// </summary>
    static bool Shown(string name) { return GameObject.Find(name) != null; }

    [Fact]
    public void StoryMatchmakingShowsTheRoundAndBothFightersThenLoadsGame()
    {
        Selected("Offline");
        PlayerPrefs.SetInt("Round", 2);
        StartGame("SearchingMatch");
        // The menu's music, kept from the menu, goes when the match starts.
        GameObject music = Build.Obj<AudioSource>("Music").gameObject;
        // Marking the music DontDestroyOnLoad makes it outlive the scene change the way the menu's
        // music would.
        Build.Add<DontDestroyOnLoadMusic>(music);
        Game.Run("wait 0.5");
        Assert.True(music.GetComponent<AudioSource>().isPlaying);

        Type enemy = PuppyPlayerPrefs.Deserialize<Type>("EnemyCharacterType");
        // The screen shows the stored round plus one: a stored 2 appears as "Round 3".
        Assert.Equal("Round 3", Text("Round"));
        Assert.Equal("Dinnamite", Text("PlayerName"));
        Assert.Equal("Level 1", Text("PlayerRank"));
        Assert.Equal(enemy.ToString(), Text("EnemyName"));
        Assert.Equal("Level 1", Text("EnemyRank"));
        Assert.NotEqual(Type.Dinnamite, enemy);
        // The chosen enemy is added to the met list while the search is running, before any fight.
        Assert.Equal("," + enemy, PlayerPrefs.GetString("enemiesWon"));
        Assert.True(Shown(Ui + "PanelCentral/EnemyPivot/" + enemy + "(Clone)"));
        Game.Run("wait 3");
        Assert.Equal("Game", EngineLoop.LoadedScene);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(music == null);
    }

    [Theory]
    [InlineData("Offline", ",Vinnie,Kassandra,XRaptor", Type.Bonus, 1, "Bonus")]
    [InlineData("Offline", ",Vinnie,Kassandra,XRaptor,Bonus", Type.Fightonator, 4, "Game")]
    [InlineData("Offline", ",Vinnie,Kassandra,XRaptor,Bonus,Fightonator", Type.Moolk, 5, "Game")]
    [InlineData("Survival", ",Vinnie,Kassandra", Type.Void, 3, "Game")]
    public void NextOpponentFollowsTheModeAndGrowsWithItsLevel(string mode, string met, Type expected, int level, string scene)
    {
        Selected(mode, met);
        // Kassandra is stored as the previous enemy. The survival row can then check that the last
        // enemy is not picked again.
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", Type.Kassandra);
        StartGame("SearchingMatch");
        Game.Run("wait 3.5");

        Type enemy = PuppyPlayerPrefs.Deserialize<Type>("EnemyCharacterType");
        // Void is used here as a marker for "no fixed enemy". In survival the test only rules out
        // Kassandra, Moolk and Bonus.
        if (expected != Type.Void) Assert.Equal(expected, enemy);
        else Assert.True(enemy != Type.Kassandra && enemy != Type.Moolk && enemy != Type.Bonus);
        // The first four comma fields of nextEnemyStats are three stat points and the level. In
        // the Fightonator row the level is 4 and the points also add up to 4, while Bonus has
        // level 1 and 0 points.
        int[] stats = PlayerPrefs.GetString("nextEnemyStats").Split(',').Take(4).Select(int.Parse).ToArray();
        Assert.Equal(level, stats[3]);
        Assert.Equal(expected == Type.Bonus ? 0 : level, stats[0] + stats[1] + stats[2]);
        Assert.Equal(met + "," + enemy, PlayerPrefs.GetString("enemiesWon"));
        // After a three-and-a-half-second wait, meeting Bonus leads to the Bonus scene and every
        // other enemy leads to Game.
        Assert.Equal(scene, EngineLoop.LoadedScene);
    }

    [Fact]
    public void AttackTurnFlipsTilesCountsCombosAndHitsTheEnemy()
    {
        Selected("Offline");
        MatchControllerFunctions match = Match();
        PlayerFighter enemy = match.gameFighterGOP2.GetComponent<PlayerFighter>();
        float life = enemy.LifePoints;

        // One combo shows AttackSprite and a second combo shows ComboSprite. Both combos plus five
        // misses use up all ten touches, so the label then reads "0/10".
        Tap(Combo("Primary"));
        Assert.True(Shown("AttackSprite"));
        Tap(Combo("Secondary"));
        Assert.True(Shown("ComboSprite"));
        Tap(Misses(5));
        Assert.Equal("0/10", Text("TouchesLabel"));
        Game.Run("wait 0.5");
        // Half a second after the last touch, each tile is flipped: combo tiles show that combo's
        // icon, misses show the error icon, and the secondary combo's first tile flashes.
        Assert.Equal("Icono_Primary", Game.Find(Tile + Combo("Primary")[0] + "/Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("Icono_Error", Game.Find(Tile + Misses(1).First() + "/Icon").GetComponent<UISprite>().spriteName);
        Assert.True(Shown(Tile + Combo("Secondary")[0] + "/Flash"));

        // Two combos: their points (2 and 3) and one for the second combo; the enemy has no defense yet.
        Assert.True(EngineLoop.RunUntil(() => enemy.LifePoints < life, 4));
        // The damage is 2 + 3 + 1 = 6, taken in full.
        Assert.Equal(life - 6, enemy.LifePoints);
        Assert.Contains("attack_combo2", match.gameFighterGOP1.GetComponent<Animator>().history);
        // The slider shows life as a fraction of totalLifePoints. Approximately allows for float
        // rounding.
        Assert.True(EngineLoop.RunUntil(() => Mathf.Approximately(match.enemyLifeSlider.value, enemy.LifePoints / enemy.totalLifePoints), 5));
    }

    [Theory]
    [InlineData(4f, 7f)]
    [InlineData(20f, 0f)]
    public void APerfectTurnHitsHardestAndDefenseAbsorbsIt(float defense, float lost)
    {
        Selected("Offline");
        MatchControllerFunctions match = Match();
        PlayerFighter enemy = match.gameFighterGOP2.GetComponent<PlayerFighter>();
        float life = enemy.LifePoints;
        // The defense is set by hand before the turn so the enemy's hit passes through it.
        enemy.DefenseValue = defense;

        // The three combos plus one miss fill the ten touches.
        Tap(Combo("Primary").Concat(Combo("Secondary")).Concat(Combo("Special")).Concat(Misses(1)));
        Assert.True(Shown("UltraComboSprite"));
        EngineLoop.Run(4);

        // 2 + 3 + 4 points and two for the extra combos: 11, less the defense.
        Assert.Contains("attack_combo3", match.gameFighterGOP1.GetComponent<Animator>().history);
        // With defense 4, the enemy loses 11 - 4 = 7. With defense 20, the damage stops at 0 and
        // does not heal.
        Assert.Equal(life - lost, enemy.LifePoints);
        // The defense is used up by one hit, whatever part of it was needed.
        Assert.Equal(0f, enemy.DefenseValue);
    }

    [Theory]
    [InlineData(4, "Defense completed!")]
    [InlineData(1, "Defense failed")]
    public void DefenseBarsAddDefenseThatAbsorbsTheEnemysAttack(int hits, string feedback)
    {
        Selected("Offline");
        MatchControllerFunctions match = Match();
        PlayerFighter player = match.gameFighterGOP1.GetComponent<PlayerFighter>();
        float life = player.LifePoints;
        // Ten misses end the attack turn without a combo, which leads into the defense.
        Tap(Misses(10));
        Assert.True(EngineLoop.RunUntil(() => Shown("DefenseController"), 6));

        // A stop within 0.25 of the target gives the bar's full bonus (bar n: n tenths), less further out;
        // 0.75 or more is a miss. The defense is 2 (no defense points spent) times the bonus.
        DefenseBar[] bars = match.defenseController.SlidersDefensa;
        float bonus = 0;
        // With 4 hits, all four bars are stopped close. With 1 hit, bar one is stopped close and
        // bar two far away, and the loop ends there.
        for (int i = 0; i < Math.Min(hits + 1, 4); i++)
        {
            Transform target = bars[i].Target.transform, mover = bars[i].MoverIdle.transform;
            Func<float> distance = () => Vector3.Distance(target.position, mover.position);
            // The test waits until the mover is under 0.5 from the target for a hit, or over 1
            // away for a miss, then presses stop.
            Assert.True(EngineLoop.RunUntil(() => i < hits ? distance() < 0.5f : distance() > 1, 3));
            // For example, the second bar (i = 1) stopped at 0.35 gives (1 - 0.1 × 2) × 2 × 0.1 =
            // 0.16. Four perfect stops give 0.1 + 0.2 + 0.3 + 0.4 = 1, so the defense is 2.
            if (i < hits) bonus += (distance() < 0.25f ? 1 : 1 - (distance() - 0.25f) * 2) * (i + 1) * 0.1f;
            Game.Run("click DefenseButton");
        }
        Assert.Equal(feedback, Text(Ui + "GamePanel/LabelFeedback/Label"));
        float defense = 2 * bonus;
        // The last argument to Assert.Equal is the decimal precision, which absorbs float error
        // from the distance readings.
        Assert.Equal(defense, player.DefenseValue, 3);

        // The enemy attacks a second after the defense; its damage goes through the defense first.
        Assert.True(EngineLoop.RunUntil(() => match.variables.totalDamage > 0, 2));
        float damage = match.variables.totalDamage;
        Assert.True(EngineLoop.RunUntil(() => match.Playing, 8));
        // Damage beyond the defense is lost from life, and a defense larger than the damage leaves
        // life unchanged.
        Assert.Equal(life - Math.Max(0, damage - defense), player.LifePoints, 3);
        // A new turn resets the touch counter to ten.
        Assert.Equal("10/10", Text("TouchesLabel"));
    }

    [Fact]
    public void TheTimerEndsTurnsLeftUnplayed()
    {
        Selected("Offline");
        MatchControllerFunctions match = Match();
        // The turn timer counts down visibly, and the test waits until it has gone past 15
        // seconds.
        Assert.True(EngineLoop.RunUntil(() => Text(Ui + "GamePanel/TurnTimer/Seconds") == "15", 18));
        Assert.True(EngineLoop.RunUntil(() => Shown("DefenseController"), 20));
        // The touch label reads "DEF" while the defense is running.
        Assert.Equal("DEF", Text("TouchesLabel"));
        // The defense's six seconds run out too; then the enemy attacks and the next turn starts.
        Assert.True(EngineLoop.RunUntil(() => match.variables.totalDamage > 0, 8));
        Assert.True(EngineLoop.RunUntil(() => match.Playing, 10));
        Assert.False(Shown("DefenseController"));
        Assert.Equal("10/10", Text("TouchesLabel"));
    }

    [Fact]
    public void ALabelLerpWithAFractionalStepStopsAtItsTargetAndFinishes()
    {
        LabelLerpValue lerp = null;
        bool finished = false;
        EngineLoop.Build(() => lerp = Build.Obj<LabelLerpValue>("Lerp", null, l =>
        {
            l.to = 1;
            // With a step of 0.3, the values go 0, 0.3, 0.6, 0.9 and the next step would overshoot
            // to 1.2. The lerp must stop at exactly 1.
            l.delta = 0.3f;
            // About four steps of 0.1 seconds fit well within the one second run below.
            l.deltaTime = 0.1f;
            l.label = Build.Label(l.gameObject, "Value");
        }));
        lerp.onLabelLerpFinished += () => finished = true;
        // The new object goes through one frame before the lerp is started.
        EngineLoop.Frame();
        lerp.StartLerp();
        EngineLoop.Run(1);
        Assert.True(finished);
        Assert.Equal("1", lerp.label.text);
    }

    [Fact]
    public void StoryWinStoresRewardsWritesTheSaveAndShowsEndOfMatch()
    {
        StartGame("Intro");
        // The win path writes the save file, so the platform must be initialized and the first
        // login finished first.
        Assert.True(EngineLoop.RunUntil(() => Platform.IsPlatformInitialized() && UnityEngine.Object.FindObjectOfType<UserLoginManager>().firstLoginEnded, 10));
        Selected("Offline");
        MatchControllerFunctions match = Match();
        // With one life point left, the primary combo alone is enough for the KO.
        match.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints = 1;

        Tap(Combo("Primary").Concat(Misses(8)));
        Assert.True(EngineLoop.RunUntil(() => Shown("KO"), 6));
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "EndOfMatch", 8));

        int teeth = PlayerPrefs.GetInt("TeethGained");
        // The teeth gained vary within this range, so the test checks a range and not one value.
        Assert.InRange(teeth, 27, 34);
        Assert.Equal(teeth, StoreVirtualizer.getTeeth());
        Assert.Equal("Win", PlayerPrefs.GetString("Match_Result"));
        Assert.Equal(1, PlayerPrefs.GetInt("ContinueFromMenu"));
        Assert.Equal(20, PlayerPrefs.GetInt("XpGainedLastCombat"));
        // In the character record, fields 3 and 5 are the level and the experience: level 1 with
        // 20 experience after the win.
        Assert.Equal("0,0,0,1,1,20,True,0", PlayerPrefs.GetString("Dinnamite"));
        string[] save = File.ReadAllLines(Path.Combine(Settings.DataFolder, "randomfighters.sav"));
        // The second line of the save file holds the teeth balance.
        Assert.Equal(teeth.ToString(), save[1]);
        Assert.Contains("0,0,0,1,1,20,True,0", save);
    }

    [Fact]
    public void BeatingMoolkUnlocksACharacterAndLoadsTheEnding()
    {
        Selected("Offline", ",Vinnie,Kassandra,XRaptor,Bonus,Fightonator");
        MatchControllerFunctions match = Match();
        Assert.Equal(Type.Moolk, match.gameFighterGOP2.GetComponent<Character>().Type);
        match.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints = 1;

        Tap(Combo("Primary").Concat(Misses(8)));
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "DinnamiteEnding", 14));
        Assert.Equal("StoryWin", PlayerPrefs.GetString("Match_Result"));
        Assert.Equal(0, PlayerPrefs.GetInt("ContinueFromMenu"));
        // Beating Moolk unlocks Vinnie, and Vinnie's record gets the same "True,0" ending as an
        // unlocked fighter.
        Assert.Equal((int)Type.Vinnie, PlayerPrefs.GetInt("CharacterUnlocked"));
        Assert.EndsWith(",True,0", PlayerPrefs.GetString("Vinnie"));

        // The ending shows the experience of the last fight: 20 and 3 for each level Moolk is above.
        Game.Run("wait 1");
        Assert.Equal("Level 2", Text(Ui + "Experience/Level"));
        // Moolk is level 5, so the fight gives 20 + 3 × 4 = 32 experience. Level 1 needs 28, which
        // leaves 4 of the 62 that level 2 needs. "PX" is the label's own text.
        Assert.Equal("4 / 62 PX", Text(Ui + "Experience/Experience"));
        Game.Run("click TapArea");
        Game.Run("click TapArea");
        Assert.Equal("EndOfMatch", EngineLoop.LoadedScene);
        Game.Run("wait 1");
        Assert.Equal("Story mode won!", Text("LabelInfoBlue"));
        Assert.Equal("Vinnie", Text(Ui + "CharacterUnlockedPanel/CharacterIcon/Name"));
        // Once story mode is won, there is no next battle to offer.
        Assert.False(Shown("NextBattleButton"));
    }

    [Fact]
    public void SurvivalHealsTheWinnerCarriesItsLifeAndForgetsItOnALoss()
    {
        Selected("Survival");
        PlayerPrefs.SetInt("SurvivalPoints", 2);
        MatchControllerFunctions match = Match();
        match.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints = 10;
        match.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints = 1;
        Tap(Combo("Primary").Concat(Misses(8)));
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "EndOfMatch", 14));
        // The winner's 10 life becomes 13, which is stored for the next survival fight.
        Assert.Equal(13f, PlayerPrefs.GetFloat("Survival_Life"));
        Assert.Equal(3, PlayerPrefs.GetInt("SurvivalPoints"));
        Assert.Equal(30, PlayerPrefs.GetInt("XpGainedLastCombat"));

        // The second match reads the carried life and starts the player at 13.
        match = Match();
        PlayerFighter player = match.gameFighterGOP1.GetComponent<PlayerFighter>();
        Assert.Equal(13f, player.LifePoints);
        player.LifePoints = 0;
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "EndOfMatch", 8));
        Assert.Equal("Lose", PlayerPrefs.GetString("Match_Result"));
        // A loss removes the carried life, gives no teeth and still gives 10 experience.
        Assert.False(PlayerPrefs.HasKey("Survival_Life"));
        Assert.Equal(0, PlayerPrefs.GetInt("TeethGained"));
        Assert.Equal(10, PlayerPrefs.GetInt("XpGainedLastCombat"));
    }

    [Theory]
    [InlineData(true, 1, 10, 1, 2, 2, 20)]
    [InlineData(false, 1, 0, 3, 1, 10, 10)]
    [InlineData(true, 3, 0, 5, 3, 26, 26)]
    [InlineData(true, 28, 3040, 28, 29, 8, 20)]
    [InlineData(true, 29, 3243, 29, 30, 0, 5)]
    [InlineData(true, 30, 15, 30, 30, 0, 0)]
    public void ExperienceRaisesTheLevelUpToThirty(bool win, int level, int experience, int enemyLevel, int newLevel, int newExperience, int gained)
    {
        Selected("Offline");
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", Type.Vinnie);
        StartGame("Game");
        // A short run builds the fighters. CalculateRewards is then called directly, without
        // playing a turn.
        EngineLoop.Run(0.2f);
        MatchControllerFunctions match = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>();
        Character player = match.gameFighterGOP1.GetComponent<Character>();
        player.RealLevel = level;
        player.Experience = experience;
        // Each row traces the same rules. In the first row, 10 + 20 = 30 passes the 28 that level
        // 1 needs and leaves 2. In the third row, enemy level 5 against player level 3 gives 20 +
        // 3 × 2 = 26. A loss gives 10.
        match.gameFighterGOP2.GetComponent<Character>().RealLevel = enemyLevel;

        // At level 29, 3243 + 5 reaches level 30 with 0 experience, so only 5 of the 20 count as
        // gained. At level 30, nothing is gained.
        match.CalculateRewards(win);

        // This takes record fields 3 to 5 and drops the middle one, leaving "level,experience".
        Assert.Equal(newLevel + "," + newExperience, string.Join(",", PlayerPrefs.GetString("Dinnamite").Split(',').Skip(3).Take(3).Where((v, i) => i != 1)));
        Assert.Equal(gained, PlayerPrefs.GetInt("XpGainedLastCombat"));
    }

    [Fact]
    public void EndOfMatchCountsTeethFillsExperienceShowsTheUnlockAndOpensTheUpgrade()
    {
        Selected("Offline");
        PlayerPrefs.SetString("Match_Result", "Win");
        PlayerPrefs.SetInt("Round", 2);
        PlayerPrefs.SetInt("TeethGained", 30);
        PlayerPrefs.SetInt("XpGainedLastCombat", 20);
        PlayerPrefs.SetInt("CharacterUnlocked", (int)Type.Vinnie);
        PlayerPrefs.SetString("Dinnamite", "0,0,0,2,1,10,True,0");
        // The stored balance already includes the 30 gained, so the screen starts at 70 and counts
        // up to 100.
        StoreVirtualizer.setTeeth(100);
        StartGame("EndOfMatch");
        EngineLoop.Frame();
        Assert.Equal("70", Text("CurrentTeeth"));
        Assert.Equal("+30", Text("TeethGained"));
        // Here the stored round is shown as it is, unlike the search screen, which adds one.
        Assert.Equal("Round 2", Text("LabelInfoWhite"));
        Assert.True(Shown("WinSprite"));

        Game.Run("wait 5");
        Assert.Equal("100", Text("CurrentTeeth"));
        Assert.Equal("2", Text(Ui + "ResultPanel/Level"));
        // After the count, the bar shows the record's level 2 with 10 of 62 experience.
        Assert.Equal("10 / 62 XP", Text(Ui + "ResultPanel/Experience"));
        Assert.True(Shown("LevelUpFlash"));
        Assert.Equal("Vinnie", Text(Ui + "CharacterUnlockedPanel/CharacterIcon/Name"));
        // The unlock is shown once, and its key is deleted.
        Assert.False(PlayerPrefs.HasKey("CharacterUnlocked"));

        Game.Run("click LevelUpButton");
        Assert.True(Shown("UpgradeCharacterPanel"));
        Game.Run("click AttackButton");
        // Spending on attack raises field 0 from 0 to 1 and field 4 from 1 to 2.
        Assert.Equal("1,0,0,2,2,10,True,0", PlayerPrefs.GetString("Dinnamite"));
        Game.Run("click CloseButton");
        Assert.False(Shown("UpgradeCharacterPanel"));
        // Once the upgrade panel is closed, its button is gone too.
        Assert.False(Shown("LevelUpButton"));
        Game.Run("click NextBattleButton");
        Assert.Equal("SearchingMatch", EngineLoop.LoadedScene);
    }
}
