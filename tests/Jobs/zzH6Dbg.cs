using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltavex.Util;
public class H6Debug : EngineTest
{
    [Fact]
    public void Defense()
    {
        PuppyPlayerPrefs.Serialize("PlayerCharacterType", CharacterTypeToPrefab.CharacterType.Dinnamite);
        PlayerPrefs.SetString("Mode", "Offline");
        PlayerPrefs.SetString("Difficulty", "Normal");
        StartGame("SearchingMatch");
        Assert.True(EngineLoop.RunUntil(() => EngineLoop.LoadedScene == "Game", 10));
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Tile(Clone)0") != null, 15));
        EngineLoop.Run(3);
        var m = UnityEngine.Object.FindObjectOfType<MatchControllerFunctions>();
        for (int i = 0; i < 10; i++) { Host.Game.Click(GameObject.Find("Tile(Clone)" + i)); }
        Assert.True(EngineLoop.RunUntil(() => GameObject.Find("DefenseController") != null, 15));
        for (int f = 0; f < 20; f++)
        {
            var d = m.defenseController;
            Console.WriteLine(string.Join(" ", d.SlidersDefensa.Select(b => b.MoverIdle.transform.localPosition.x + "/" + b.GetComponentInChildren<UITweener>().enabled)));
            EngineLoop.Frame();
        }
        Console.WriteLine(string.Join("\n", EngineLoop.Errors));
    }
}
