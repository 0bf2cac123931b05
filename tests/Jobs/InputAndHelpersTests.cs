// J24 tutorial, J27 sound events, J28 gamepad input, J29 touch gestures and drag, J33 scene helper components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from EngineTest's reset engine loop and a fresh data folder, so PlayerPrefs
/// such as firstTimeTutorial or MusicDisabled never leak between tests; static fields of game
/// classes do persist, which is why some tests clear or restore them by reflection.
/// </summary>
public class InputAndHelpersTests : EngineTest
{
    // ---- J24: tutorial ----

    [Fact]
    public void TutorialPagesTurnBySwipesAndButtonsAndGoBackToIntro()
    {
        StartGame("Tutorial");
        // One frame lets the scene's components start before the page label is first read.
        EngineLoop.Frame();
        UILabel label = Game.Find("UI Root/Camera/Tutorial/PageLabel").GetComponent<UILabel>();
        Assert.Equal("1/5", label.text);

        // The page trace: a left swipe goes from 1/5 to 2/5 and Page1 can no longer be found; a
        // right swipe returns to 1/5; LeftArrow on the first page wraps to 5/5 and RightArrow on
        // the last wraps back to 1/5.
        Game.Run("swipe left");
        Assert.Equal("2/5", label.text);
        Assert.Null(GameObject.Find("UI Root/Camera/Tutorial/Page1"));
        Game.Run("swipe right");
        Game.Run("click UI Root/Camera/LeftArrow");
        Assert.Equal("5/5", label.text);
        Game.Run("click UI Root/Camera/RightArrow");
        Assert.Equal("1/5", label.text);

        Game.Run("click UI Root/Camera/BackButton");
        Assert.Equal("Intro", EngineLoop.LoadedScene);
    }

    [Fact]
    public void TheTutorialIsShownOnlyTheFirstTime()
    {
        StartGame("Tutorial");
        var first = Build.Obj<FirstTimeShowTutotial>("FirstTime");
        first.Initialize();
        // 2.1 s is enough for the first object to go (== null is true for a destroyed object), and
        // by then firstTimeTutorial has been stored as 1.
        EngineLoop.Run(2.1f);
        Assert.True(first == null);
        Assert.Equal(1, PlayerPrefs.GetInt("firstTimeTutorial"));

        // With firstTimeTutorial already 1, a second object set up the same way is still alive
        // after 3 s, longer than the first one lasted.
        var second = Build.Obj<FirstTimeShowTutotial>("FirstTime");
        second.Initialize();
        EngineLoop.Run(3);
        Assert.False(second == null);
    }

    // ---- J27: sound events ----

    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// The real Console.Out while log captures it; it stays null unless ListenToWwise ran, and
    /// Dispose restores output only when it is set.
    /// </summary>
    TextWriter console;

    /// <summary>
    /// AkSoundEngine reports each call through Debug.Log, and these tests read those lines back
    /// from log, so console output is redirected there and Debug.Quiet, which EngineTest set from
    /// ALTADOR_TEST_LOG, is turned off.
    /// </summary>
    void ListenToWwise()
    {
        console = Console.Out;
        Console.SetOut(log);
        UnityEngine.Debug.Quiet = false;
    }

    /// <summary>What the Wwise stand-in was asked since the last call, without the playing ids.</summary>
    List<string> Wwise()
    {
        // Keeps only lines starting with "Wwise: ", cuts those 7 characters and removes the
        // playing id, which comes from a static counter that grows across tests: "Wwise: PostEvent
        // Play_Music on Music -> playing id 3" becomes "PostEvent Play_Music on Music".
        List<string> lines = log.ToString().Split('\n').Where(l => l.StartsWith("Wwise: "))
            .Select(l => Regex.Replace(l.Substring(7).Trim(), " -> playing id \\d+", "")).ToList();
        // Emptying the buffer makes each call return only the calls made since the previous one.
        log.GetStringBuilder().Clear();
        return lines;
    }

    public override void Dispose()
    {
        // Console output is put back before the engine reset, and only if this test redirected it.
        if (console != null) Console.SetOut(console);
        base.Dispose();
    }

    static WwiseSoundEvent Sound(string name, WwiseSoundEvent.LaunchCondition when, string eventName,
        WwiseSoundEvent.EventSoundType type = WwiseSoundEvent.EventSoundType.Sound)
    {
        // The log names the GameObject the event is posted on, so each event built here shows up
        // as "PostEvent eventName on name".
        return Build.Obj<WwiseSoundEvent>(name, null, s =>
        {
            s.eventType = WwiseSoundEvent.EventTypeEnum.String;
            s.launchCondition = when;
            s.eventName = eventName;
            s.soundType = type;
            // Every event built here has a one-second delay, which is why the AfterDelay event is
            // posted only once EngineLoop.Run(1) has passed.
            s.delay = 1;
        });
    }

    [Fact]
    public void SoundEventsArePostedOnStartAfterADelayOnRequestAndOnDestroy()
    {
        ListenToWwise();
        WwiseSoundEvent onRequest = null, onDestroy = null;
        EngineLoop.Build(() =>
        {
            Sound("Music", WwiseSoundEvent.LaunchCondition.OnStart, "Play_Music", WwiseSoundEvent.EventSoundType.Music);
            Sound("Whoosh", WwiseSoundEvent.LaunchCondition.AfterDelay, "Play_Whoosh");
            onRequest = Sound("Click", WwiseSoundEvent.LaunchCondition.OnExternalRequest, "Play_Click");
            onDestroy = Sound("Crash", WwiseSoundEvent.LaunchCondition.OnDestroy, "Play_Crash");
        });
        // After the first frame only the OnStart event has been posted; the others wait for time,
        // a request or destruction.
        EngineLoop.Frame();
        Assert.Equal(new[] { "PostEvent Play_Music on Music" }, Wwise());
        EngineLoop.Run(1);
        Assert.Equal(new[] { "PostEvent Play_Whoosh on Whoosh" }, Wwise());

        // The request and the destruction are both handled by the next frame, and their posts
        // appear in that order.
        onRequest.LaunchEventInstantly();
        UnityEngine.Object.Destroy(onDestroy.gameObject);
        EngineLoop.Frame();
        // A String event that has not played has nothing to stop; OnDestroy launches it.
        Assert.Equal(new[] { "PostEvent Play_Click on Click", "PostEvent Play_Crash on Crash" }, Wwise());
        // A playing String event is stopped when its object goes, not posted again.
        UnityEngine.Object.Destroy(onRequest.gameObject);
        EngineLoop.Frame();
        // The trailing number is the playing id, which varies between runs, so it is cut before
        // comparing: "StopPlayingID 7" becomes "StopPlayingID".
        Assert.Equal(new[] { "StopPlayingID" }, Wwise().Select(l => Regex.Replace(l, " \\d+$", "")));
    }

    [Fact]
    public void MusicAndSoundPrefsMuteTheirEventsAndReferenceEventsReenableTheirAkEvent()
    {
        ListenToWwise();
        // The FNV-1 id of AkTriggerEnable, which AkUnityEventHandler's OnEnable checks for; with
        // it in its list an AkEvent acts each time it is enabled.
        uint enable = AkUtilities.ShortIDGenerator.Compute("AkTriggerEnable");
        WwiseSoundEvent music = null, sound = null;
        EngineLoop.Build(() =>
        {
            music = Sound("Music", WwiseSoundEvent.LaunchCondition.OnExternalRequest, "Play_Music", WwiseSoundEvent.EventSoundType.Music);
            // The AkEvent is built disabled and triggers only on being enabled, so it posts
            // nothing on Start; its eventID 42 shows in the log as "#42", the form PostEvent(uint)
            // writes.
            var ak = Build.Obj<AkEvent>("Punch", null, e => { e.eventID = 42; e.triggerList = new List<uint> { enable }; e.enabled = false; });
            // This WwiseSoundEvent refers to the AkEvent instead of an event name; launching it is
            // expected to enable the AkEvent, whose OnEnable then posts event 42.
            sound = Build.Add<WwiseSoundEvent>(ak.gameObject, s => { s.soundEvent = ak; s.launchCondition = WwiseSoundEvent.LaunchCondition.OnExternalRequest; });
        });
        EngineLoop.Frame();

        // MusicDisabled mutes only the Music-type event, so the reference event's post is the sole
        // log line; switching to SoundDisabled below reverses this.
        PlayerPrefs.SetInt("MusicDisabled", 1);
        music.LaunchEventInstantly();
        sound.LaunchEventInstantly();
        Assert.Equal(new[] { "PostEvent #42 on Punch" }, Wwise());

        PlayerPrefs.SetInt("MusicDisabled", 0);
        PlayerPrefs.SetInt("SoundDisabled", 1);
        music.LaunchEventInstantly();
        sound.LaunchEventInstantly();
        Assert.Equal(new[] { "PostEvent Play_Music on Music" }, Wwise());
    }

    [Fact]
    public void AkComponentsActOnTheirTriggers()
    {
        ListenToWwise();
        // The other object for trigger and collision messages; AkEvents with useOtherObject post
        // on it, so the log names Ball instead of the source.
        var ball = new GameObject("Ball").AddComponent<Collider>();
        // Each AkTrigger type with the Unity message that fires it and that message's argument;
        // AkTriggerDisable has no message and fires when the component is disabled.
        var messages = new (Type trigger, string message, object argument)[]
        {
            (typeof(AkTriggerMouseDown), "OnMouseDown", null), (typeof(AkTriggerMouseUp), "OnMouseUp", null),
            (typeof(AkTriggerMouseEnter), "OnMouseEnter", null), (typeof(AkTriggerMouseExit), "OnMouseExit", null),
            (typeof(AkTriggerEnter), "OnTriggerEnter", ball), (typeof(AkTriggerExit), "OnTriggerExit", ball),
            (typeof(AkTriggerCollisionEnter), "OnCollisionEnter", new Collision { collider = ball }),
            (typeof(AkTriggerCollisionExit), "OnCollisionExit", new Collision { collider = ball }),
            (typeof(AkTriggerDisable), null, null),
        };
        var triggers = new List<Component>();
        EngineLoop.Build(() =>
        {
            for (int i = 0; i < messages.Length; i++)
            {
                GameObject go = Build.Obj("Source" + i);
                // The trigger component is added before its AkEvent because
                // AkUnityEventHandler.Awake hooks only into the triggerDelegate of components
                // already on the GameObject.
                triggers.Add(go.AddComponent(messages[i].trigger));
                // eventID i makes "#i" in the log tell which source fired; the trigger list holds
                // the hash of the trigger's class name, the same id Awake computes from each
                // component's type name.
                Build.Add<AkEvent>(go, e => { e.eventID = i; e.useOtherObject = true; e.triggerList = new List<uint> { AkUtilities.ShortIDGenerator.Compute(messages[i].trigger.Name) }; });
            }
            // AkState is expected to act on start: "SetState 7 = 8" is the only line after the
            // first frame, since every AkEvent waits for its own trigger.
            Build.Obj<AkState>("State", null, s => { s.groupID = 7; s.valueID = 8; });
            var enter = Build.Obj<AkTriggerEnter>("Door");
            // An AkSwitch on Door fires on Door's AkTriggerEnter and, with useOtherObject, sets
            // the switch on the entering Ball.
            Build.Add<AkSwitch>(enter.gameObject, s => { s.groupID = 5; s.valueID = 6; s.useOtherObject = true; s.triggerList = new List<uint> { AkUtilities.ShortIDGenerator.Compute("AkTriggerEnter") }; });
            Build.Obj<AkTerminator>("Terminator");
        });
        EngineLoop.Frame();
        Assert.Equal(new[] { "SetState 7 = 8" }, Wwise());

        for (int i = 0; i < messages.Length; i++)
        {
            if (messages[i].message == null) ((Behaviour)triggers[i]).enabled = false;
            else triggers[i].SendMessage(messages[i].message, messages[i].argument);
        }
        GameObject.Find("Door").SendMessage("OnTriggerEnter", ball);
        // Expected lines in source order: entries with an argument post on Ball, the rest on their
        // own source, e.g. index 0 (mouse down) gives "PostEvent #0 on Source0" and index 4
        // (trigger enter) "PostEvent #4 on Ball"; Door's switch comes last.
        Assert.Equal(Enumerable.Range(0, messages.Length).Select(i => "PostEvent #" + i + " on " + (messages[i].argument != null ? "Ball" : "Source" + i))
            .Concat(new[] { "SetSwitch 5 = 6 on Ball" }), Wwise());
        // GetAllDerivedTypes maps each trigger's name hash back to its type name.
        Assert.Equal("AkTriggerMouseDown", AkTriggerBase.GetAllDerivedTypes()[AkUtilities.ShortIDGenerator.Compute("AkTriggerMouseDown")]);

        // Another AkTerminator is gone as soon as it is built while the first one exists.
        var second = Build.Obj<AkTerminator>("Terminator2");
        Assert.True(second == null);
        // Quitting makes the terminator stop all events and terminate the engine: the log shows
        // StopAll then Term.
        EngineLoop.Quit();
        Assert.Equal(new[] { "StopAll", "Term" }, Wwise());
        // Term left AkSoundEngine's static initialized flag false, and statics outlive the test,
        // so it is set back to true for later tests.
        typeof(AkSoundEngine).GetField("initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
    }

    // ---- J28: gamepad input ----

    /// <summary>A fresh UserInputManager (its statics cleared) with player 1.</summary>
    static void NewInputManager()
    {
        // mInstance and inputs are static and survive EngineLoop.Reset, so they are cleared by
        // hand before a new manager is built.
        typeof(UserInputManager).GetField("mInstance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        UserInputManager.inputs.Clear();
        EngineLoop.Build(() => Build.Obj<UserInputManager>("UserInputManager", null, m =>
        {
            // One player with id 1, two player actions and one interface action; UserInputForID(1)
            // and DefaultUIUserInput then return the two BasicUserInputs that fill inputs.
            m.players = new List<UserInputManager.Players> { new UserInputManager.Players { playerID = 1 } };
            m.playerActions = new[] { ActionKeys.Jump, ActionKeys.Use };
            m.uiActions = new[] { ActionKeys.MenuSubmit };
        }));
    }

    [Fact]
    public void StickAndButtonsReachTheListenersOfEachPlayerAndTheInterface()
    {
        NewInputManager();
        var player = (BasicUserInput)UserInputManager.UserInputForID(1);
        var ui = (BasicUserInput)UserInputManager.DefaultUIUserInput();
        Assert.Equal(2, UserInputManager.inputs.Count);
        Assert.True(ui.onlyUI);
        var heard = new List<string>();
        player.keyListeners += (key, state, time) => heard.Add(key + " " + state + " " + time.ToString("0.0"));
        ui.keyListeners += (key, state, time) => heard.Add("ui " + key + " " + state);
        player.joystickListeners += (direction, input, onlyUI) => { if (direction != Directions.None) heard.Add(direction.ToString()); };

        // A frame runs before any input; then Joy1Axis2 at -1 for one frame is heard as Up, and
        // button 0, held 0.5 s and released, is heard as Jump by the player and as MenuSubmit by
        // the interface.
        EngineLoop.Frame();
        Input.FeedAxis("Joy1Axis2", -1);
        EngineLoop.Frame();
        Input.FeedAxis("Joy1Axis2", 0);
        Input.FeedKey(KeyCode.Joystick1Button0, true);
        EngineLoop.Run(0.5f);
        Input.FeedKey(KeyCode.Joystick1Button0, false);
        EngineLoop.Frame();

        Assert.Equal("Up", heard[0]);
        Assert.Equal(new[] { "Jump Down 0.0", "ui MenuSubmit Down" }, heard.Skip(1).Take(2));
        // Pressed reports repeat while the button is held, so their count depends on frames; only
        // the one four from the end, with 0.5 s held, is checked, and the last two are the Up
        // reports with time 0.0.
        Assert.Equal("Jump Pressed 0.5", heard[heard.Count - 4]);
        Assert.Equal(new[] { "Jump Up 0.0", "ui MenuSubmit Up" }, heard.Skip(heard.Count - 2));
        // The last input used is the player's, not the interface's, though both heard the button.
        Assert.Same(player, UserInputManager.LastInputUsed());
    }

    [Fact]
    public void DirectionsConvertToAndFromVectors()
    {
        // VectorToDirection checks x and z separately against 0.1: (0.5, 0.2) passes both and
        // gives Right|Up, (0.5, 0.05) only Right, (0.05, 0.05) neither and None; positive z counts
        // as Up.
        Assert.Equal(Directions.Right | Directions.Up, DirectionUtilities.VectorToDirection(new Vector3(0.5f, 0, 0.2f), 0.1f));
        Assert.Equal(Directions.Right, DirectionUtilities.VectorToDirection(new Vector3(0.5f, 0, 0.05f), 0.1f));
        Assert.Equal(Directions.None, DirectionUtilities.VectorToDirection(new Vector3(0.05f, 0, 0.05f), 0.1f));
        // The strict form gives one direction: with |x| equal to |z| Up wins, at (-0.7, 0.3) the
        // larger |x| gives Left, and with a 0.5 limit neither 0.3 nor 0.4 reaches it, so None.
        Assert.Equal(Directions.Up, DirectionUtilities.VectorToDirectionStrict(new Vector3(-0.5f, 0, 0.5f)));
        Assert.Equal(Directions.Left, DirectionUtilities.VectorToDirectionStrict(new Vector3(-0.7f, 0, 0.3f)));
        Assert.Equal(Directions.None, DirectionUtilities.VectorToDirectionStrict(new Vector3(0.3f, 0, 0.4f), 0.5f));
        // DirectionToVector puts Up on +z; GetOpposite of the combined Left|Up is expected to be
        // Right alone.
        Assert.Equal(new Vector3(-1, 0, 1), DirectionUtilities.DirectionToVector(Directions.Left | Directions.Up));
        Assert.Equal(Directions.Right, DirectionUtilities.GetOpposite(Directions.Left | Directions.Up));
        Assert.Equal(Directions.Up, DirectionUtilities.GetOpposite(Directions.Down));
    }

    [Fact]
    public void SmallTiltsFallInTheDeadZoneAndPressTimeCountsWhileHeld()
    {
        NewInputManager();
        var player = (BasicUserInput)UserInputManager.UserInputForID(1);
        var directions = new List<Directions>();
        player.keyListeners += (key, state, time) => { };
        player.joystickListeners += (direction, input, onlyUI) => directions.Add(direction);
        EngineLoop.Frame();
        // Three joystick reports follow: the first frame with no tilt, -0.85 and -0.95; only -0.95
        // gives Left, so the dead zone ends between 0.85 and 0.95.
        Input.FeedAxis("Joy1Axis1", -0.85f);
        EngineLoop.Frame();
        Input.FeedAxis("Joy1Axis1", -0.95f);
        EngineLoop.Frame();
        Assert.Equal(new[] { Directions.None, Directions.None, Directions.Left }, directions);

        // Button 5 is the Use action here (button 0 was Jump); its held time counts the 1.5 s of
        // EngineLoop.Run, to three decimal places, and drops to 0 once released.
        Input.FeedKey(KeyCode.Joystick1Button5, true);
        EngineLoop.Frame();
        EngineLoop.Run(1.5f);
        Assert.Equal(1.5f, player.GetButtonTimePressed(ActionKeys.Use), 3);
        Input.FeedKey(KeyCode.Joystick1Button5, false);
        EngineLoop.Frame();
        Assert.Equal(0, player.GetButtonTimePressed(ActionKeys.Use));
    }

    // ---- J29: touch gestures and drag ----

    static void Touch(TouchPhase phase, float x, float y)
    {
        // Each phase of finger 0 is fed and run in its own frame, so the recognizer sees Began,
        // Moved and Ended separately.
        Input.FeedTouches(new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase });
        EngineLoop.Frame();
    }

    /// <summary>A 4 x 4 pad (288 pixels across) at x on the main camera's screen.</summary>
    static GestureRecognizer Recognizer(List<string> heard, float x = 0)
    {
        // The 4-unit box spans 288 pixels, 72 per unit; the tests treat screen point (640, 360) as
        // world (0, 0), so a world x of 5 is 640 + 5 × 72 = 1000 pixels.
        var gesture = Build.Obj<BoxCollider2D>("Pad", null, c => c.size = new Vector2(4, 4)).gameObject.AddComponent<GestureRecognizer>();
        gesture.transform.position = new Vector3(x, 0, 0);
        gesture.onTouch += (position, started) => heard.Add("touch " + started);
        gesture.onSlide += (distance, started) => heard.Add("slide " + distance + " " + started);
        gesture.onLongTouch += (position, time) => heard.Add("long " + time.ToString("0.0"));
        return gesture;
    }

    [Fact]
    public void TouchesSlidesLongTouchesAndDragsAreReported()
    {
        Build.MainCamera();
        var heard = new List<string>();
        GestureRecognizer gesture = Recognizer(heard);
        gesture.recognizeTouch = gesture.recognizeSlide = gesture.recognizeLongTouch = true;
        GameObject piece = null, glow = null;
        var drags = new List<string>();
        EngineLoop.Build(() =>
        {
            var board = Build.Obj<DragManager2D>("Board");
            board.OnDragStarted += d => drags.Add("start " + d.name);
            board.OnDragEnded += d => drags.Add("end " + d.name);
            piece = Build.Obj("Piece", board.gameObject);
            // Piece sits at x 5, outside the pad, with Glow built inactive as the sprite shown
            // while dragging.
            piece.transform.position = new Vector3(5, 0, 0);
            Build.Add<BoxCollider2D>(piece);
            Build.Add<SpriteRenderer>(piece);
            glow = Build.Obj("Glow", piece, false);
            Build.Add<Draggable2D>(piece, d => d.spriteOnDrag = glow);
        });
        EngineLoop.Frame();

        // A tap gives touch True then False; after 0.6 s a slide from (640, 360) to (740, 330)
        // reports (100, -30), the end minus the start; a touch held 1 s gives touch True and long
        // 1.0, and its release adds nothing.
        Touch(TouchPhase.Began, 640, 360);
        Touch(TouchPhase.Ended, 640, 360);
        EngineLoop.Run(0.6f);
        Touch(TouchPhase.Began, 640, 360);
        Touch(TouchPhase.Moved, 700, 330);
        Touch(TouchPhase.Ended, 740, 330);
        Touch(TouchPhase.Began, 640, 360);
        EngineLoop.Run(1);
        Touch(TouchPhase.Ended, 640, 360);
        Assert.Equal(new[] { "touch True", "touch False", "slide (100.0, -30.0) False", "touch True", "long 1.0" }, heard);

        // A touch at 640 + 5 × 72 = 1000 lands on Piece and starts its drag, showing Glow and
        // hiding the piece's sprite; moving 72 pixels right and up leaves it at (6, 1, 0) with
        // Glow hidden again.
        Touch(TouchPhase.Began, 640 + 5 * 72, 360);
        Assert.True(glow.activeSelf);
        Assert.False(piece.GetComponent<SpriteRenderer>().enabled);
        Touch(TouchPhase.Moved, 640 + 6 * 72, 360 + 72);
        Touch(TouchPhase.Ended, 640 + 6 * 72, 360 + 72);
        Assert.Equal(new Vector3(6, 1, 0), piece.transform.position);
        Assert.False(glow.activeSelf);
        Assert.Equal(new[] { "start Piece", "end Piece" }, drags);
    }

    [Fact]
    public void ASlideMustGoPastThePixelThreshold()
    {
        Build.MainCamera();
        var heard = new List<string>();
        // pixels keeps its default threshold at x 0; share, at x 5 (screen x 1000), uses a 0.1
        // share instead.
        GestureRecognizer pixels = Recognizer(heard), share = Recognizer(heard, 5);
        pixels.recognizeSlide = share.recognizeSlide = share.usePercentage = true;
        share.pixelsThreshold = 0.1f;
        EngineLoop.Frame();
        // Each pair is a start x and a rightward move: 25 pixels is no slide for pixels but 26 is,
        // and for share 128 is not enough and 129 is, so 0.1 works out to 128 pixels here.
        foreach ((float x, float dx) in new[] { (640f, 25f), (640f, 26f), (1000f, 128f), (1000f, 129f) })
        {
            Touch(TouchPhase.Began, x, 360);
            Touch(TouchPhase.Ended, x + dx, 360);
        }
        Assert.Equal(new[] { "slide (26.0, 0.0) False", "slide (129.0, 0.0) False" }, heard);
    }

    // ---- J33: scene helper components ----

    [Fact]
    public void HitsShakeTheStageHurtTheOpponentAndKnockItOut()
    {
        ShakeEffect stage = null;
        AnimationAlerter alerter = null;
        PlayerFighter enemy = null;
        Variables variables = null;
        GameObject spark = null;
        // Builders registered under a name run when Application.LoadLevel loads that name.
        EngineLoop.RegisterScene("Anims", () =>
        {
            stage = Build.Obj<ShakeEffect>("Stage", null, s => s.enabled = false);
            stage.transform.position = new Vector3(1, 2, 0);
            GameObject pivot1 = Build.Obj("Pivot1", stage.gameObject), pivot2 = Build.Obj("Pivot2", stage.gameObject);
            // OpponentRef links Hero's pivot to Villain's; the hero's AnimationAlerter reaches the
            // villain through it.
            Build.Add<OpponentRef>(pivot1, r => r.gameFighterOpponetPivot = pivot2);
            GameObject hero = Build.Obj("Hero", pivot1);
            Build.Add<Animator>(hero);
            spark = Build.Obj("Spark", hero, false);
            Build.Add<HitEffectController>(hero, h => h.hitAttacks = new List<HitEffectController.HitAttackType>
            {
                new HitEffectController.HitAttackType { type = HitEffectController.AttackType.attack2_hit1, hit = spark }
            });
            alerter = Build.Add<AnimationAlerter>(hero);
            GameObject villain = Build.Obj("Villain", pivot2);
            Build.Add<Animator>(villain);
            enemy = Build.Add<PlayerFighter>(villain, f =>
            {
                f.lifebar = Build.Obj<UISlider>("Life");
                f.darklifebar = Build.Obj<UISlider>("DarkLife");
                f.defenseBar = Build.Obj<UISlider>("Defense");
            });
            // Each hit is expected to take totalDamage 4: InitializeLife(10) then one hit leaves
            // 6.
            variables = Build.Add<Variables>(villain, v => v.totalDamage = 4);
            Build.Add<AnimationTransitioner>(villain, t => t.variables = variables);
        });
        Application.LoadLevel("Anims");
        EngineLoop.Frame();
        EngineLoop.Frame();
        enemy.InitializeLife(10);
        Animator villainAnim = enemy.GetComponent<Animator>();

        // Hit2 shakes the stage, hurts the villain and plays its hit2 state; PlayHitEffect shows
        // the spark listed for attack2_hit1.
        alerter.AlertOpponentHitOrDeath(AnimationAlerter.HitType.Hit2);
        alerter.PlayHitEffect(HitEffectController.AttackType.attack2_hit1);
        EngineLoop.Frame();
        Assert.NotEqual(new Vector3(1, 2, 0), stage.transform.position);
        Assert.Equal(6, enemy.LifePoints);
        Assert.Equal("hit2", villainAnim.currentState);
        Assert.True(spark.activeSelf);
        // After 1.5 s the shake has stopped and disabled itself, the stage is back at (1, 2, 0)
        // and the villain is back to idle.
        EngineLoop.Run(1.5f);
        Assert.Equal(new Vector3(1, 2, 0), stage.transform.position);
        Assert.False(stage.enabled);
        Assert.Equal("idle", villainAnim.currentState);

        // With a damage of 10 against the 6 points left, Hit1 gives the dead1 state instead of a
        // hit.
        variables.totalDamage = 10;
        alerter.AlertOpponentHitOrDeath(AnimationAlerter.HitType.Hit1);
        Assert.Equal("dead1", villainAnim.currentState);
    }

    [Fact]
    public void AFightersAnimationSpeedVariesAboutThreeSecondsAfterItsSceneStarts()
    {
        Animator hero = null;
        EngineLoop.RegisterScene("Anims", () =>
        {
            GameObject pivot1 = Build.Obj("Pivot1"), pivot2 = Build.Obj("Pivot2");
            Build.Add<OpponentRef>(pivot1, r => r.gameFighterOpponetPivot = pivot2);
            hero = Build.Obj<Animator>("Hero", pivot1);
            Build.Add<AnimationAlerter>(hero.gameObject);
        });
        // Two seconds pass before the scene loads, so the engine clock reads 5 s when the speed is
        // checked while the scene has run only 3 s.
        EngineLoop.Run(2);
        Application.LoadLevel("Anims");
        EngineLoop.Run(3);
        hero.GetComponent<AnimationAlerter>().ChangeSpeed();
        Assert.NotEqual(1f, hero.speed);
    }

    [Fact]
    public void AnimationHelpersPlayTheirStatesAndReturnToIdle()
    {
        GameObject hero = null;
        EngineLoop.Build(() =>
        {
            GameObject pivot = Build.Obj("Pivot");
            Build.Add<AnimCharacterStopper>(pivot);
            hero = Build.Obj("Hero", pivot);
            Build.Add<Animator>(hero);
            // ExecuteAnimation with execute set plays attack1 on the first frame; 1.1 s later the
            // animator is back at idle.
            Build.Add<ExecuteAnimation>(hero, e => { e.AnimationName = "attack1"; e.execute = true; });
            // Effect, an inactive child Animator, is the child that PlayChildrenAnimation turns on
            // below.
            Build.Obj<Animator>("Effect", hero, null, false);
            Build.Add<AnimationAlerter>(hero);
        });
        Animator animator = hero.GetComponent<Animator>();
        EngineLoop.Frame();
        Assert.Equal("attack1", animator.currentState);
        EngineLoop.Run(1.1f);
        Assert.Equal("idle", animator.currentState);

        // PlayChildrenAnimation activates the child at once, plays the named state in it and
        // deactivates it again within 1.1 s.
        hero.GetComponent<AnimationAlerter>().PlayChildrenAnimation("spark");
        GameObject effect = hero.transform.GetChild(0).gameObject;
        Assert.True(effect.activeSelf);
        EngineLoop.Run(1.1f);
        Assert.Equal("spark", effect.GetComponent<Animator>().currentState);
        Assert.False(effect.activeSelf);

        animator.Play("walk");
        // ReturnToIdle on the parent's AnimCharacterStopper brings the child's animator from walk
        // to idle within the same call.
        hero.transform.parent.GetComponent<AnimCharacterStopper>().ReturnToIdle();
        Assert.Equal("idle", animator.currentState);
    }

    [Fact]
    public void BoardHelpersSizeTheTilesAndFloatTheFeedbackLabel()
    {
        UIGrid grid = null;
        UISprite tile = null;
        UISlider glow = null;
        UILabel label = null;
        LabelFeedback feedback = null;
        EngineLoop.Build(() =>
        {
            var board = Build.Sprite(null, "Board");
            // The expected sizes follow from this 500-wide board sprite: ResizeTiles sets the grid
            // cell width and each tile's height to 90.
            board.width = 500;
            grid = Build.Obj<UIGrid>("Grid", board.gameObject);
            Build.Add<GridSizeManager>(grid.gameObject, g => { g.gridSprite = board; g.gridController = grid; });
            tile = Build.Sprite(grid.gameObject, "Tile");
            // A 700-wide foreground is expected to give the glow an x scale of 1.06.
            glow = Build.Obj<UISlider>("Glow", null, s => s.foregroundWidget = Build.Obj<UIWidget>("Foreground", null, w => w.width = 700));
            Build.Add<GlowTilesAttackSlider>(glow.gameObject);
            label = Build.Label(null, "Feedback");
            Build.Add<TweenAlpha>(label.gameObject, t => t.enabled = false);
            Build.Add<TweenPosition>(label.gameObject, t => t.enabled = false);
            GameObject pivot = Build.Obj("Pivot");
            pivot.transform.position = new Vector3(0, 1, 0);
            // With Pivot at y 1, ShowFeedbackLabel sets the text, then the label ends at y 4 and
            // alpha 0 within 1.1 s.
            feedback = Build.Obj<LabelFeedback>("LabelFeedback", null, l => { l.Label = label; l.Pivot = pivot.transform; });
        });
        EngineLoop.Frame();
        grid.GetComponent<GridSizeManager>().ResizeTiles();
        Assert.Equal(90, grid.cellWidth);
        Assert.Equal(90, tile.height);
        Assert.Equal(1.06f, glow.transform.localScale.x, 4);

        feedback.ShowFeedbackLabel("Perfect!");
        EngineLoop.Run(1.1f);
        Assert.Equal("Perfect!", label.text);
        Assert.Equal(new Vector3(0, 4, 0), label.transform.position);
        Assert.Equal(0, label.alpha);
    }

    [Fact]
    public void SwitchHelpersShowAndHideTheirObjects()
    {
        GameObject flash = null, thumb = null, panel = null, message = null;
        GoActivator go = null;
        EngineLoop.Build(() =>
        {
            flash = Build.Obj("Flash", (GameObject)null, false);
            Build.Obj<FlashActivator>("FlashActivator", null, f => f.FlashSprite = flash);
            // GoActivator deactivates itself 0.5 s after DeactivateWithDelay: still active at 0.4
            // s, gone at 0.6 s.
            go = Build.Obj<GoActivator>("Go", null, g => g.delay = 0.5f);
            thumb = Build.Obj<thumbEnablerDisabler>("Thumb").gameObject;
            panel = Build.Obj("Panel");
            Build.Obj<UIButtonActivate>("Close", null, b => { b.target = panel; b.state = false; });
            message = Build.Obj("Message");
            Build.Add<TweenPosition>(message, t => t.enabled = false);
            Build.Add<TweenHeight>(message, t => t.enabled = false);
            Build.Obj<TweenAlpha>("Text", message, t => t.enabled = false);
            Build.Add<TweenPosition>(Build.Obj<MessageButtonClick>("Ok", null, m => m.MessageBackground = message).gameObject, t => t.enabled = false);
        });
        EngineLoop.Frame();

        GameObject.Find("FlashActivator").GetComponent<FlashActivator>().ActivateFlash();
        Assert.True(flash.activeSelf);
        go.DeactivateWithDelay();
        EngineLoop.Run(0.4f);
        Assert.True(go.gameObject.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(go.gameObject.activeSelf);
        // A value of 0 hides the thumb and 0.3 shows it again.
        thumb.GetComponent<thumbEnablerDisabler>().OnValueChange(0);
        Assert.False(thumb.activeSelf);
        thumb.GetComponent<thumbEnablerDisabler>().OnValueChange(0.3f);
        Assert.True(thumb.activeSelf);
        // Two clicks leave the panel hidden: the button sets its fixed state false each time
        // rather than toggling.
        NGUITools.Click(GameObject.Find("Close"));
        NGUITools.Click(GameObject.Find("Close"));
        Assert.False(panel.activeSelf);
        // Ok starts the message's height tween and its child's alpha tween as well as the button's
        // own position tween.
        NGUITools.Click(GameObject.Find("Ok"));
        Assert.True(message.GetComponent<TweenHeight>().enabled && message.GetComponentInChildren<TweenAlpha>().enabled);
        Assert.True(GameObject.Find("Ok").GetComponent<TweenPosition>().enabled);
    }

    [Fact]
    public void MusicAndQuitActionsOutliveTheirScene()
    {
        AudioSource menuMusic = null, nextMusic = null;
        EngineLoop.Build(() =>
        {
            menuMusic = Build.Obj<AudioSource>("Music");
            // Both scenes have a music object with DontDestroyOnLoadMusic; after the load the
            // first one still plays and the second does not.
            Build.Add<DontDestroyOnLoadMusic>(menuMusic.gameObject);
            Build.Obj<OnQuitActions>("OnQuit");
        });
        EngineLoop.RegisterScene("Menu again", () =>
        {
            nextMusic = Build.Obj<AudioSource>("Music");
            Build.Add<DontDestroyOnLoadMusic>(nextMusic.gameObject);
        });
        EngineLoop.Frame();
        Application.LoadLevel("Menu again");
        EngineLoop.Run(0.1f);
        Assert.True(menuMusic.isPlaying && menuMusic != null);
        Assert.False(nextMusic.isPlaying);
        Assert.NotNull(GameObject.Find("OnQuit"));

        // After quitting and one frame, with OnQuitActions kept across the scene load, no
        // MultiplayerOnlineListener instance is left.
        MultiplayerOnlineListener.CreateInstance();
        EngineLoop.Quit();
        EngineLoop.Frame();
        Assert.Null(MultiplayerOnlineListener.Instance);
    }

    [Fact]
    public void DisplayHelpersFollowTheCameraTheirParentAndThePlatform()
    {
        Camera camera = null, viewport = null;
        GameObject topLeft = null, child = null, billboard = null;
        UI2DSprite here = null, elsewhere = null;
        EngineLoop.Build(() =>
        {
            camera = Build.MainCamera();
            topLeft = Build.Obj("TopLeft");
            topLeft.transform.position = new Vector3(-2, 1, 0);
            GameObject bottomRight = Build.Obj("BottomRight");
            bottomRight.transform.position = new Vector3(2, -1, 0);
            viewport = Build.Obj<Camera>("Viewport");
            // The expected rect fits a main camera 10 units high and 17.78 wide: x = (-2 + 8.89) /
            // 17.78 = 0.3875, y = (-1 + 5) / 10 = 0.4, width 4 / 17.78 = 0.225, height 2 / 10 =
            // 0.2, and orthographic size 0.4 is fullSize 2 times that height.
            Build.Add<UIViewport>(viewport.gameObject, v => { v.topLeft = topLeft.transform; v.bottomRight = bottomRight.transform; v.fullSize = 2; });
            billboard = Build.Obj<Billboard>("Billboard").gameObject;
            billboard.transform.position = new Vector3(10, 0, 0);
            GameObject parent = Build.Obj<SpriteRenderer>("Body", null, r => { r.sortingLayerID = 3; r.sortingOrder = 4; }).gameObject;
            child = Build.Obj<SpriteRenderer>("Arm", parent).gameObject;
            Build.Add<SetSortingLayer>(child);
            Build.Obj<GUIText>("FPS").gameObject.AddComponent<HUDFPS>();
            here = Build.Obj<UI2DSprite>("Here");
            elsewhere = Build.Obj<UI2DSprite>("Elsewhere");
            Build.Obj<PlatformDependentSprite>("Badge", null, p => p.Sprites = new List<PlatformDependentSpriteStruct>
            {
                new PlatformDependentSpriteStruct { Sprite = here, Platform = AltaDor.Platform.Platform.GetCurrentPlatform() },
                new PlatformDependentSpriteStruct { Sprite = elsewhere, Platform = "XboxOne" },
            });
        });
        EngineLoop.Run(1.2f);

        Rect rect = viewport.rect;
        Assert.Equal(new[] { 0.3875f, 0.4f, 0.225f, 0.2f }, new[] { rect.x, rect.y, rect.width, rect.height }.Select(v => (float)Math.Round(v, 4)));
        Assert.Equal(0.4f, viewport.orthographicSize, 4);
        // Deactivating a corner disables the viewport camera within one frame.
        topLeft.SetActive(false);
        EngineLoop.Frame();
        Assert.False(viewport.enabled);
        Assert.Equal(new Vector3(10, 0, 10).normalized, billboard.transform.forward);
        // SetSortingLayer gives the child the parent renderer's layer 3 and order 4.
        Assert.Equal(3, child.GetComponent<Renderer>().sortingLayerID);
        Assert.Equal(4, child.GetComponent<Renderer>().sortingOrder);
        Assert.Equal("30.00 FPS", GameObject.Find("FPS").GetComponent<GUIText>().text);
        // Only the sprite listed for the current platform stays enabled; the XboxOne one is turned
        // off.
        Assert.True(here.enabled);
        Assert.False(elsewhere.enabled);

        var bar = Build.Obj<MeshRenderer>("HealthBar").gameObject.AddComponent<HealthBar>();
        // A life value of 7.5 is expected to set the material's _AmountOfLife to 0.5.
        bar.UpdateLifeValue(7.5f);
        Assert.Equal(0.5f, bar.GetComponent<Renderer>().material.GetFloat("_AmountOfLife"));
    }

    [Fact]
    public void BackgroundLinesCardsAndRankingsComeFromTheirInputs()
    {
        GameObject[] backgrounds = { new GameObject("Forest"), new GameObject("Beach") };
        var randomizer = Build.Obj<BackgroundRandomizer>("Backgrounds", null, b => b.availableBackgrounds = backgrounds);
        Assert.Contains(randomizer.GetRandomBackground(), backgrounds);

        GameObject line = EngineLoop.MakeAsset(() => Build.Obj<Rigidbody2D>("Line").gameObject);
        line.AddComponent<SpriteRenderer>();
        var lines = Build.Obj<RandomLinesController>("Lines", null, l => { l.verticalSprite = line; l.horizontalSprite = line; });
        Build.Obj<CharacterCard>("Card", null, c => c.charac = line);
        EngineLoop.Run(1.1f);
        // After 1.1 s three lines are children of the controller, each moving horizontally at 6 or
        // vertically at 10; the one Line(Clone) among the scene roots is the card's copy.
        Rigidbody2D[] first = lines.GetComponentsInChildren<Rigidbody2D>();
        Assert.Equal(3, first.Length);
        Assert.All(first, r => Assert.True(Mathf.Abs(r.velocity.x) == 6 || Mathf.Abs(r.velocity.y) == 10));
        Assert.Single(EngineLoop.Roots(), r => r.name == "Line(Clone)");
        // Three seconds later all three first lines have been destroyed.
        EngineLoop.Run(3);
        Assert.All(first, r => Assert.True(r == null));

        // Rankings change at fixed scores: 1400 is Worm and 1401 already Noob, while 2801 is God
        // of Fight.
        Assert.Equal("God of Fight", RankingSelector.GetRanking(2801));
        Assert.Equal("Noob", RankingSelector.GetRanking(1401));
        Assert.Equal("Worm", RankingSelector.GetRanking(1400));
    }
}
