// J6 character selection, J7 character upgrade and J8 presentation, through the host's CharacterSelector and
// <Character>Presentation builders.
using Host;
using UnityEngine;
using Xunit;
using Zaltavex.Util;

/// <summary>
/// Each test starts at a scene and drives it through Game.Run commands on paths under the UI
/// camera, then checks labels, PlayerPrefs and the loaded scene.
/// </summary>
public class SelectionTests : EngineTest
{
    const string Ui = "UI Root/Camera/";

    public SelectionTests()
    {
        // Another test may have left the texts in another language.
        Localization.language = "English";
    }

    /// <summary>
    /// Reads the text of the UILabel at a scene path.
    /// </summary>
    static string Text(string path) { return Game.Find(path).GetComponent<UILabel>().text; }

    [Theory]
    [InlineData("Offline", "DinnamitePresentation")]
    [InlineData("Survival", "SearchingMatch")]
    [InlineData("Online", "SearchingMatch")]
    public void ConfirmStoresTheUnlockedCharacterAndGoesOn(string mode, string next)
    {
        PlayerPrefs.SetString("Mode", mode);
        PlayerPrefs.SetString("DinnamiteSkins", "2");
        StartGame("CharacterSelector");
        Game.Run("wait 0.5");
        Assert.Equal("Dinnamite", Text(Ui + "Name"));
        Assert.Equal("Level 1", Text(Ui + "Upgrade/Level"));
        Assert.Equal(30, Game.Find(Ui + "BottomSquares/Squares/Square0").GetComponent<UISprite>().width);
        Game.Run("click " + Ui + "Skins/SkinGrid/Skin2");
        // The character's record is a comma-separated list; level 1 with 1 used appears in the
        // fourth and fifth fields, and the clicked skin 2 in the last.
        Assert.Equal("0,0,0,1,1,0,True,2", PlayerPrefs.GetString("Dinnamite"));

        Game.Run("swipe left");
        // A left swipe is expected to reach a locked character, shown with ????? as its name.
        Assert.Equal("?????", Text(Ui + "Name"));
        Game.Run("click " + Ui + "LeftArrow");
        Game.Run("click " + Ui + "LeftArrow");
        Assert.Equal("?????", Text(Ui + "Name"));
        // Two clicks on the left arrow are expected to land on index 4, another locked character.
        Assert.Equal(4, Object.FindObjectOfType<GameModeManager>().CurrentSelectCharacterMode.GetIndexOfCharacterSelected());
        // One step right from index 4 is expected to come back to Dinnamite, which the confirm
        // below stores.
        Game.Run("click " + Ui + "RightArrow");

        Game.Run("click " + Ui + "SelectCharacter/ConfirmButton");
        Game.Run("wait 2");
        Assert.Equal(next, EngineLoop.LoadedScene);
        Assert.Equal(CharacterTypeToPrefab.CharacterType.Dinnamite, PuppyPlayerPrefs.Deserialize<CharacterTypeToPrefab.CharacterType>("PlayerCharacterType"));
    }

    [Fact]
    public void LockedCharacterIsRefusedWithANotice()
    {
        StartGame("CharacterSelector");
        Game.Run("wait 0.5");
        Game.Run("click " + Ui + "RightArrow");
        Assert.True(Game.Find(Ui + "Locked").activeSelf);
        // The locked character's sprite is drawn in black.
        Assert.Equal(Color.black, Game.Find("Vinnie(Clone)").GetComponent<SpriteRenderer>().color);

        Game.Run("click " + Ui + "SelectCharacter/ConfirmButton");
        Assert.Equal("To unlock it, win the story mode with Dinnamite", Text(Ui + "NotificationPanel(Clone)/Window/Text"));
        Assert.Equal("CharacterSelector", EngineLoop.LoadedScene);
        Assert.False(PlayerPrefs.HasKey("PlayerCharacterType"));
    }

    [Fact]
    public void UnspentLevelsAreSpentAndKeptBackInTheMenu()
    {
        PlayerPrefs.SetString("Dinnamite", "0,0,0,3,1,0,True,0");
        StartGame("Intro");
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find(Ui + "LoadingPanel") == null, 5));
        // The save a match end writes, with the levels still unspent.
        SaveGameFunctions.SavePlayerPrefsToCloud();
        Game.Load("CharacterSelector");
        Game.Run("wait 0.5");
        // Level 3 with 1 used leaves 2 levels, shown as x 2.
        Assert.Equal("x 2", Text(Ui + "Upgrade/PointsAvailable"));

        Game.Run("click " + Ui + "Upgrade/AttackButton");
        Game.Run("click " + Ui + "Upgrade/LifeButton");
        Game.Run("click " + Ui + "Upgrade/LifeButton");
        // Attack adds to the first field and Life to the third; only the first two clicks spend a
        // level, so the fifth field goes from 1 to 3 and the second Life click changes nothing.
        Assert.Equal("1,0,1,3,3,0,True,0", PlayerPrefs.GetString("Dinnamite"));
        Assert.Equal("", Text(Ui + "Upgrade/PointsAvailable"));
        // Child 5, the sixth segment of the bar, is expected to turn green after the single attack
        // upgrade.
        Assert.Equal(Color.green, Game.Find(Ui + "Upgrade/AttackBar").transform.GetChild(5).GetComponent<UISprite>().color);

        Game.Run("click " + Ui + "BackButton");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "Intro" && GameObject.Find(Ui + "LoadingPanel") == null, 5));
        Assert.Equal("1,0,1,3,3,0,True,0", PlayerPrefs.GetString("Dinnamite"));
    }

    [Fact]
    public void SkillsStopAtTheirMaxima()
    {
        // Dinnamite's base attack is 5: ten upgrades reach the maximum of 15.
        PlayerPrefs.SetString("Dinnamite", "10,0,0,12,10,0,True,0");
        StartGame("CharacterSelector");
        Game.Run("wait 0.5");
        // With attack already at 15, its button's collider is off and it shows the UpgradeOff
        // sprite.
        Assert.False(Game.Find(Ui + "Upgrade/AttackButton").GetComponent<Collider2D>().enabled);
        Assert.Equal("UpgradeOff", Game.Find(Ui + "Upgrade/AttackButton").GetComponent<UISprite>().spriteName);

        Game.Run("click " + Ui + "Upgrade/AttackButton");
        Game.Run("click " + Ui + "Upgrade/DefenseButton");
        // Only Defense counts: the second field goes to 1 and the used count to 11, out of 12
        // levels.
        Assert.Equal("10,1,0,12,11,0,True,0", PlayerPrefs.GetString("Dinnamite"));
    }

    [Fact]
    public void PresentationEndsOnTheFirstTapAndGoesOnAtTheNext()
    {
        StartGame("DinnamitePresentation");
        Game.Run("wait 0.5");
        // After half a second the story is still being shown piece by piece, so only a beginning
        // of the full text is on screen.
        string shown = Text(Ui + "Story");
        Assert.StartsWith(shown, Localization.Get("DINNAMITE_PRESENTATION"));
        Assert.NotEqual(Localization.Get("DINNAMITE_PRESENTATION"), shown);

        // The first tap is expected to show the whole text at once, without leaving the scene.
        Game.Run("click " + Ui + "TapArea");
        Assert.Equal(Localization.Get("DINNAMITE_PRESENTATION"), Text(Ui + "Story"));
        Assert.Equal("Tap to continue", Text(Ui + "TapToContinue"));
        Assert.Equal("DinnamitePresentation", EngineLoop.LoadedScene);

        Game.Click(Game.Find(Ui + "TapArea"));
        Assert.Equal("SearchingMatch", EngineLoop.LoadedScene);
    }
}
