// Scene builder: Intro, the menu (loading and intro panels, main, fight and story-difficulty panels,
// start-up, platform, language popup, debug console, remove-ads button, ads start-up, store).
using AltaDor;
using AltaDor.Platform;
using UnityEngine;
using UnityEngine.Events;

namespace Host
{
    /// <summary>
    /// Builds the Intro scene's whole object tree in one pass. A UI root holds the loading, intro,
    /// main, fight and story-difficulty panels, along with the title, teeth counter, avatar, store
    /// and debug console, and scene-level controllers sit beside it. Panels switch through button
    /// activations: each button turns some objects on and others off, and through Navigate it
    /// reports the panel now shown to MenuController.LastMenuChange. Shared objects are built
    /// before the components that receive them, so construction order matters: the loading panel,
    /// the GameModeManager, the MenuController and the remove-ads controller all come first. The
    /// platform implementation types are chosen from Game.Platform.
    /// </summary>
    static class IntroScene
    {
        [Builds("Intro")]
        static void Intro()
        {
            // Every visible panel below hangs under this UI root.
            GameObject cam = Build.UiRoot();
            // The loading panel is built without the false argument that the hidden panels get,
            // and the remove-ads controller and GameInitializations both receive this same object.
            GameObject loading = Build.Obj("LoadingPanel", cam);
            Localized(Build.Label(loading, "Label"), "LOADING");
            GameObject intro = Build.Obj("IntroPanel", cam, false);
            // Build.Sprite takes no active flag, so the title is switched off by hand on the next
            // line.
            GameObject title = Build.Sprite(cam, "RandomTitle", "Title").gameObject;
            title.SetActive(false);
            // The title slides in from 400 units above its place.
            Build.Add<TweenPosition>(title, t => t.from = new Vector3(0, 400, 0));
            GameObject teeth = Build.Obj("TeethCounter", cam, false);
            UILabel teethLabel = Build.Label(teeth, "Label", "0");
            Build.Add<TeethCounterLabelLoader>(teeth, t => t.teethLabel = teethLabel);
            GameObject avatar = Build.Obj("GooglePlayAvatar", cam, false);
            // The avatar slides along y 300 from x -800 to x -500.
            Build.Add<TweenPosition>(avatar, t => { t.from = new Vector3(-800, 300, 0); t.to = new Vector3(-500, 300, 0); });
            GameObject main = Build.Obj("MainMenuPanel", cam, false);
            GameObject fight = Build.Obj("FightPanel", cam, false);
            GameObject history = Build.Obj("HistoryPanel", cam, false);
            GameObject ads = Build.Obj("AdsButton", cam);
            // The tween is disabled, so the button stays at its start point until something
            // enables the tween.
            var adsTween = Build.Add<TweenPosition>(ads, t => { t.from = new Vector3(800, -300, 0); t.to = new Vector3(500, -300, 0); t.enabled = false; });
            // The button is placed at the tween's start, x 800, so it waits off to the right.
            // Without this it would sit at the panel origin before sliding.
            ads.transform.localPosition = adsTween.from;
            var removeAds = Build.Add<RemoveAdsStoreController>(ads, r => { r.LoadingPanel = loading; r.delay = 1; });
            Build.Add<UIButton>(ads).onClick.Add(new EventDelegate(removeAds.buy));
            // The ad initializer sits at the scene root, outside the UI.
            Build.Obj<AppodealInitializer>("Appodeal");

            // Built before MenuController because the menu and GameInitializations both take this
            // instance.
            var modes = Build.Obj<GameModeManager>("GameModeManager");
            var menu = Build.Obj<MenuController>("MenuController", null, m =>
            {
                m.introPanel = intro;
                m.mainMenuPanel = main;
                m.fightPanel = fight;
                m.difficultyPanel = history;
                m.randomTitle = title;
                m.teethCounter = teeth;
                m.googlePlayAvatar = avatar;
                // The online sprite and label are children of the avatar, so they move with its
                // tween.
                m.onlineSprite = Build.Sprite(avatar, "OnlineSprite");
                m.onlineLabel = Build.Label(avatar, "OnlineLabel");
                m.AdsButton = removeAds;
                m.gameModeManager = modes;
            });
            // The (GameObject)null cast picks the overload with a parent argument. The music
            // object starts inactive at the scene root.
            GameObject music = Build.Obj("Music", (GameObject)null, false);
            // The menu music: posted when the music object turns on, muted by MusicDisabled.
            AkEvent musicEvent = Build.Add<AkEvent>(music, e =>
            {
                // Wwise identifies events by a numeric short ID computed from the event name.
                e.eventID = (int)AkUtilities.ShortIDGenerator.Compute("Play_Music_Menu");
                e.triggerList = new System.Collections.Generic.List<uint> { AkUtilities.ShortIDGenerator.Compute("AkTriggerEnable") };
                e.enabled = false;
            });
            // This wrapper refers to musicEvent by reference, marks it as music and launches it on
            // start.
            Build.Add<WwiseSoundEvent>(music, w =>
            {
                w.eventType = WwiseSoundEvent.EventTypeEnum.Reference;
                w.soundEvent = musicEvent;
                w.soundType = WwiseSoundEvent.EventSoundType.Music;
                w.launchCondition = WwiseSoundEvent.LaunchCondition.OnStart;
            });
            // GameInitializations receives the login manager, the panels, the music object, the
            // menu, the mode manager and the localization text, so it is built after all of them.
            var init = Build.Obj<GameInitializations>("GameInitializations");
            init.userLoginManager = Build.Add<UserLoginManager>(init.gameObject);
            init.LoadingPanel = loading;
            init.IntroPanel = intro;
            init.MusicObject = music;
            init.menuController = menu;
            init.gameModeManager = modes;
            // The localization table is read from the Resources asset "Localization" and handed
            // over as text.
            init.LocalizationAsset = Resources.Load<TextAsset>("Localization");

            // Intro: the title screen of the first start; Start brings the menu in and runs the later checks.
            Build.Add<AndroidBackScene>(intro, a => a.SceneToLoad = "__QUIT__");
            Build.Add<TextMeshTranslate>(Build.Obj<TextMesh>("TapText", intro).gameObject, t => t.textId = "TAP_TO_START");
            // The Start button's callbacks are added in this order: startup checks, then the
            // delayed ad display, then marking main as the last menu.
            GameObject start = Button(intro, "Start", "START", init.AfterStartInitializations, removeAds.ShowAdsWithDelay, () => menu.LastMenuChange(main));
            // Each Activate adds its own UIButtonActivate, so one tap hides intro and shows main,
            // the title, the teeth counter and the avatar.
            Activate(start, intro, false);
            Activate(start, main, true);
            Activate(start, title, true);
            Activate(start, teeth, true);
            Activate(start, avatar, true);

            // Main menu.
            Navigate(Button(main, "Fight", "FIGHT", modes.EnableContinueOption), main, fight, menu);
            // The LoadMenuFromIntro component lives on the main panel, and only its LoadMenu
            // method is bound to the Tutorial button.
            Button(main, "Tutorial", "TUTORIAL", Build.Add<LoadMenuFromIntro>(main, l => l.SceneToLoad = "Tutorial").LoadMenu);
            GameObject language = Build.Obj("Language", main);
            Build.Add<UIPopupList>(language);
            Build.Add<LanguageSelection>(language);
            Localized(Build.Label(language, "Label"), "LANGUAGE");

            // Store: the teeth counter opens it; the tabs switch between the market packs and the gems paid with currency.
            GameObject store = Build.Obj("Store", cam, false);
            // A UIButtonActivate on the teeth counter opens the store.
            Activate(teeth, store, true);
            Activate(Build.Button(store, "Close"), store, false);
            var tabs = Build.Add<TabMenuController>(store, t => t.UnselectedTabTint = Color.gray);
            tabs.RealMoneyTab = Build.Add<UISprite>(Build.Button(store, "RealMoneyTab", tabs.SwitchToRealMoney));
            tabs.VirtualMoneyTab = Build.Add<UISprite>(Build.Button(store, "VirtualMoneyTab", tabs.SwitchToVirtualMoney));
            tabs.RealMoneyPanel = Build.Obj("RealMoneyPanel", store);
            // The virtual-money panel starts hidden, so the store opens on the real-money tab.
            tabs.VirtualMoneyPanel = Build.Obj("VirtualMoneyPanel", store, false);
            var shop = Build.Add<StoreController>(store, s => s.tabMenuController = tabs);
            // One button is made for each enum value and named by its ToString.
            foreach (StoreItemType.RealMoneyItemTypeEnum e in System.Enum.GetValues(typeof(StoreItemType.RealMoneyItemTypeEnum)))
            {
                // A foreach variable is fresh in each iteration, so each lambda keeps its own e.
                StoreItem(tabs.RealMoneyPanel, e.ToString(), shop, i => { i.StoreType = StoreItemType.StoreTypeEnum.RealMoney; i.ItemType = e; });
            }
            foreach (StoreItemType.GemsItemTypeEnum e in System.Enum.GetValues(typeof(StoreItemType.GemsItemTypeEnum)))
            {
                // Gem buttons set only GemPackType.
                StoreItem(tabs.VirtualMoneyPanel, e.ToString(), shop, i => i.GemPackType = e);
            }
            GameObject gems = Build.Obj("Gems", store, false);
            var inventory = Build.Add<StoreInventoryController>(store, s => { s.tabController = tabs; s.GemsGameObject = gems; });
            // MyGems shows the gems view, and its Back button calls ReturnToStore to leave it.
            Activate(Build.Button(tabs.VirtualMoneyPanel, "MyGems"), gems, true);
            Build.Button(gems, "Back", inventory.ReturnToStore);
            GameObject video = Build.Obj("Video", store, false);
            // A watched rewarded video is set to give 100 teeth.
            var reward = Build.Add<ChartboostRewardVideo>(store, c => { c.videoInterface = video; c.rewardTeethAmount = 100; });
            Build.Button(video, "Watch", reward.ShowRewardedVideo);

            // Fight: story, survival, online and continue.
            modes.fightSprite = Build.Sprite(fight, "Background", "Boton1");
            Navigate(Button(fight, "Story", "STORY"), fight, history, menu);
            // Survival first selects the mode and then loads CharacterSelector with a 0.2 second
            // delay.
            var survival = Build.Add<LoadScene>(fight, l => { l.SceneToLoad = "CharacterSelector"; l.Delay = 0.2f; });
            Button(fight, "Survival", "SURVIVAL", modes.SelectSurvivalMode, survival.LoadWithBuiltInOffset);
            var online = Build.Add<OnlineStartChecker>(fight);
            Button(fight, "Online", "ONLINE", modes.SelectOnlineMode, online.CheckAndLaunchOnlineMode);
            // The Continue button is stored on the mode manager and starts hidden.
            // EnableContinueOption, bound to Fight and to the difficulty Back button, is the shown
            // code's only call that can concern it.
            modes.continueOption = Button(fight, "Continue", "CONTINUE", modes.ContinueLastMatch);
            modes.continueOption.SetActive(false);
            Navigate(Button(fight, "Back", "BACK"), fight, main, menu);

            // Story difficulty: each choice stores the mode and difficulty and leaves for CharacterSelector.
            var selector = Build.Add<MenuButtonSelector>(history, s => s.GameModeManager = modes);
            GameObject easy = Button(history, "Normal", "NORMAL", modes.SelectEasyDifficulty);
            GameObject normal = Button(history, "IronFist", "IRON_FIST", modes.SelectNormalDifficulty);
            GameObject hard = Button(history, "OhMyTeeth", "OH_MY_TEETH", modes.SelectHardDifficulty);
            // buttons and scenes are parallel arrays: index i of one pairs with index i of the
            // other.
            selector.buttons = new[] { easy, normal, hard };
            selector.scenes = new[] { "CharacterSelector", "CharacterSelector", "CharacterSelector" };
            foreach (GameObject b in selector.buttons)
            {
                // The lambda below captures pressed, so each button passes itself to
                // TouchMenuButton.
                GameObject pressed = b;
                Build.Add<TweenTransform>(b, t => t.enabled = false);
                // Button already added the difficulty setter, so the difficulty is stored before
                // the selector acts on the press.
                b.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => selector.TouchMenuButton(pressed)));
            }
            Navigate(Button(history, "Back", "BACK", modes.EnableContinueOption), history, fight, menu);

            // Version label: five clicks open the debug console (debug builds).
            GameObject console = Build.Obj("DebugConsole", cam, false);
            var input = Build.Obj<UIInput>("ConsoleInput", console);
            var functions = Build.Add<DebugConsoleFunctions>(console, f => { f.debugPanel = console; f.textInput = input; });
            // Submitting the input passes its current text to ExecuteFunction.
            input.onSubmit.Add(new EventDelegate(() => functions.ExecuteFunction(input.value)));
            init.VersionLabel = Build.Label(cam, "Version");
            var opener = Build.Add<OpenDebugConsole>(init.VersionLabel.gameObject, o => o.console = console);
            // The click is bound by method name, so renaming AddClick would break it without a
            // compile error.
            Build.Add<UIButton>(init.VersionLabel.gameObject).onClick.Add(new EventDelegate(opener, "AddClick"));

            var manager = Build.Obj<PlatformManager>("PlatformManager", null, p =>
            {
                // Both events are created empty here, so they are never null.
                p.OnBeforePlatformInitialization = new UnityEvent();
                p.OnPlatformInitialized = new UnityEvent();
                // One comparison picks all five types. Any Platform value other than "GooglePlay"
                // gets the Dummy implementations.
                bool google = Game.Platform == "GooglePlay";
                p.BuildBasePlatformType = google ? typeof(GooglePlayPlatform) : typeof(DummyPlatform);
                p.BuildAchievementsPlatformType = google ? typeof(GooglePlayAchievements) : typeof(DummyAchievements);
                p.BuildLeaderboardsPlatformType = google ? typeof(GooglePlayLeaderboards) : typeof(DummyLeaderboards);
                p.BuildSavegamePlatformType = google ? typeof(GooglePlaySaveGame) : typeof(DummySaveGame);
                p.BuildMultiplayerPlatformType = google ? typeof(GooglePlayMultiplayer) : typeof(DummyMultiplayer);
            });
            Build.Add<OnScreenLog>(manager.gameObject);
        }

        /// <summary>A menu button whose label follows a Localization key.</summary>
        static GameObject Button(GameObject parent, string name, string key, params EventDelegate.Callback[] onClick)
        {
            GameObject button = Build.Button(parent, name, onClick);
            // GetComponentInChildren(true) also searches inactive children, so the label is found
            // even when it is hidden.
            Localized(button.GetComponentInChildren<UILabel>(true), key);
            return button;
        }

        /// <summary>A store button: its click buys the item its StoreItemType names (a pack by AmountDollars, a gem by GemType).</summary>
        static void StoreItem(GameObject panel, string name, StoreController store, System.Action<StoreItemType> init)
        {
            GameObject button = Build.Button(panel, name);
            StoreItemType item = Build.Add(button, init);
            // The price argument is chosen when the button is clicked, from the item's StoreType:
            // AmountDollars for RealMoney, otherwise GemType.
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => store.BuyBisonDollar(item.StoreType == StoreItemType.StoreTypeEnum.RealMoney ? item.AmountDollars : item.GemType)));
        }

        static void Localized(UILabel label, string key)
        {
            Build.Add<UILocalize>(label.gameObject, l => l.key = key);
        }

        static void Activate(GameObject button, GameObject target, bool state)
        {
            // On click, the UIButtonActivate sets the target's active state to state. Several can
            // stack on one button.
            Build.Add<UIButtonActivate>(button, a => { a.target = target; a.state = state; });
        }

        /// <summary>The button hides one panel, shows another and records it as the last menu.</summary>
        static void Navigate(GameObject button, GameObject from, GameObject to, MenuController menu)
        {
            Activate(button, from, false);
            Activate(button, to, true);
            // The record is added after both activations, so the shown panel is already active
            // when LastMenuChange runs.
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => menu.LastMenuChange(to)));
        }
    }
}
