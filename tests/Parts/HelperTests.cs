// J32: PuppyPlayerPrefs, PuppyScreen, PuppyGUI, CameraExtensor and AnimatorExtensions on the engine stand-in.
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Zaltavex;
using Zaltavex.GUI;
using Zaltavex.Puppy2D;
using Zaltavex.Util;

/// <summary>
/// Checks three groups of helpers, each test building its own objects. Preferences are written
/// through PuppyPlayerPrefs and read back after a save and reload. Screen percentages are turned
/// into GUI rectangles and world points through a main camera. An animation list is played through
/// a coroutine, with time advanced by EngineLoop.Run.
/// </summary>
public class HelperTests : EngineTest
{
    public enum Mode { Story, Survival }

    [Fact]
    public void PlayerPrefsValuesSurviveSavingAndLoadingTheFile()
    {
        PuppyPlayerPrefs.Serialize("mode", Mode.Survival);
        PuppyPlayerPrefs.Serialize("levels", new List<int> { 3, 1, 4 });
        // The values are saved, wiped from memory and loaded again, so the asserts only pass if
        // they come back from the saved file.
        PlayerPrefs.Save();
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Load();

        Assert.Equal(Mode.Survival, PuppyPlayerPrefs.Deserialize<Mode>("mode"));
        Assert.Equal(new[] { 3, 1, 4 }, PuppyPlayerPrefs.Deserialize<IList<int>>("levels"));
    }

    [Fact]
    public void PercentagesBecomePixelsAndWorldPoints()
    {
        var camera = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // Half the screen height as orthographic size makes one world unit equal one pixel
        // vertically.
        camera.orthographicSize = Screen.height / 2f;

        // Percent 10, 25, 50 and 100 give x at a tenth of the width, y at a quarter of the height,
        // half the width and the full height.
        Assert.Equal(new Rect(Screen.width / 10f, Screen.height / 4f, Screen.width / 2f, Screen.height), PuppyGUI.PercentageRect(10, 25, 50, 100));
        Assert.Equal(new Vector3(0, 0, 10), camera.ScreenPercentToWorldPoint(50, 50, 10));
        Assert.Equal(Screen.width / 2f, Zaltavex.PuppyScreen.PuppyScreen.WidthAsWorldPoint(100));
        Assert.Equal(Screen.height / 2f, Zaltavex.PuppyScreen.PuppyScreen.HeightAsWorldPoint(100));
    }

    [Fact]
    public void AnimationsPlayInOrderWithTheirCallbacks()
    {
        var go = new GameObject("Fighter");
        var animator = go.AddComponent<Animator>();
        animator.clipLengths["Punch"] = 0.5f;
        animator.clipLengths["Kick"] = 0.2f;
        var runner = go.AddComponent<Runner>();
        var calls = new List<string>();

        runner.StartCoroutine(animator.PlayWithOptions(new List<string> { "Punch", "Kick" },
            () => calls.Add("start"), () => calls.Add("each:" + animator.currentState),
            () => calls.Add("end:" + animator.currentState), () => calls.Add("complete")));
        // At 0.4 seconds Punch (0.5 seconds) has not ended, so only the start and first per-clip
        // callbacks have run, before any state is set.
        EngineLoop.Run(0.4f);
        Assert.Equal(new[] { "start", "each:" }, calls);
        EngineLoop.Run(0.5f);

        // Each end callback sees the clip that just finished before the next clip's per-clip
        // callback runs.
        Assert.Equal(new[] { "start", "each:", "end:Punch", "each:Punch", "end:Kick", "complete" }, calls);
    }

    public class Runner : MonoBehaviour { }
}
