// Scene builder: Game (the offline match: the player's combos shown for 10 s, the 5x5 grid of tiles, both
// fighters with their life and defense bars, the turn timer, the four defense bars and the match's end).
// Online: MatchControllerOnline sends and applies the attacks and defenses, with the in-match messages.
using UnityEngine;

namespace Host
{
    static class GameScene
    {
        /// <summary>NGUI's virtual screen height: the UI root scales these pixels to the camera's two units.</summary>
        const float UiHeight = 1080;

        [Builds("Game")]
        internal static void Game()
        {
            GameObject ui = Build.UiRoot();
            // The UI object is tagged MainCamera, so lookups by that tag find it.
            ui.tag = "MainCamera";
            // The parent is scaled by 2 / 1080, about 0.00185, so a position of 540 UI pixels
            // lands one unit from the centre.
            ui.transform.parent.localScale = Vector3.one * (2 / UiHeight);

            // GameModeManager starts first: it wakes the match controller of the mode.
            GameModeManager mode = Build.Obj<GameModeManager>("GameModeManager");
            GameObject logic = Build.Obj("Logic");
            Variables variables = Build.Add<Variables>(logic);
            CharacterTypeToPrefab table = Characters.Table(logic);
            CharacterLoader loader = Build.Add<CharacterLoader>(logic, l => l.characterTypeToPrefab = table);
            // Combos come from the Combos text asset under Resources; MovementsGenerator gets the
            // retriever as ComboRetriever.
            ComboRetrieverXML combos = Build.Add<ComboRetrieverXML>(logic, c => c.combos = Resources.Load<TextAsset>("Combos"));
            MovementsGenerator movements = Build.Add<MovementsGenerator>(logic, m => m.ComboRetriever = combos);

            // The fighters stand on a stage that shakes on hits; the background goes on it too.
            ShakeEffect shake = Build.Obj<ShakeEffect>("Stage", ui, s => s.enabled = false);
            // Both pivots are children of the stage, at x -500 and 500 and y 150, so shaking the
            // stage moves both fighters together.
            GameObject playerPivot = Build.Obj("PlayerPivot", shake.gameObject);
            playerPivot.transform.localPosition = new Vector3(-500, 150, 0);
            GameObject enemyPivot = Build.Obj("EnemyPivot", shake.gameObject);
            enemyPivot.transform.localPosition = new Vector3(500, 150, 0);
            // Each pivot's OpponentRef points at the other pivot, linking the two fighters both
            // ways.
            Build.Add<OpponentRef>(playerPivot, o => o.gameFighterOpponetPivot = enemyPivot);
            Build.Add<OpponentRef>(enemyPivot, o => o.gameFighterOpponetPivot = playerPivot);

            // The combos to remember, with the countdown.
            GameObject showPanel = Build.Obj("ShowAttacksPanel", ui);
            Build.Add<UIPanel>(showPanel);
            // The tile prefab is shared: ShowAttacks takes its Tile component and the Grid takes
            // the whole object.
            GameObject tile = TilePrefab();
            ShowAttacks show = Build.Obj<ShowAttacks>("ShowAttacks", showPanel, s =>
            {
                s.tile = tile.GetComponent<Tile>();
                s.sprite_punch = "Icono_Primary";
                s.sprite_kick = "Icono_Secondary";
                s.sprite_special = "Icono_Special";
                s.sprite_alpha = "Alpha";
                s.primaryGrid = ComboGrid(s.gameObject, "comboPrimary", -500);
                s.secondaryGrid = ComboGrid(s.gameObject, "comboSecondary", 0);
                s.specialGrid = ComboGrid(s.gameObject, "comboSpecial", 500);
            });
            // The remember slider sits at y 200, above the combo grids, with a seconds label and a
            // radial sprite.
            Build.Obj<RememberSlider>("RememberSlider", showPanel, r =>
            {
                r.rememberLabel = Build.Label(r.gameObject, "Seconds");
                r.rememberSprite = Build.Sprite(r.gameObject, "Radial", "Radial");
                r.transform.localPosition = new Vector3(0, 200, 0);
            });

            // The battle grid: empty until the combos have been shown.
            GameObject gridTiles = Build.Obj("Grid_Tiles", ui);
            // The grid sits at y -250 over a 500 by 500 back widget; GridSizeManager gets both the
            // back and the UIGrid, which wraps after five tiles per line.
            gridTiles.transform.localPosition = new Vector3(0, -250, 0);
            UIWidget gridBack = Build.Add<UIWidget>(gridTiles, w => { w.width = 500; w.height = 500; });
            UIGrid uiGrid = Build.Obj<UIGrid>("Grid", gridTiles, g => g.maxPerLine = 5);
            uiGrid.transform.localPosition = new Vector3(-180, 180, 0);
            Build.Add<GridSizeManager>(uiGrid.gameObject, g => { g.gridSprite = gridBack; g.gridController = uiGrid; });
            // The Grid logic lives on Logic, not on the grid object, and is given the shared
            // Variables, the tile prefab and the UIGrid.
            Grid grid = Build.Add<Grid>(logic, g => { g.variables = variables; g.tilePrefab = tile; g.grid = uiGrid; });

            // The cover hides the grid between turns: it comes down over it and goes back up.
            GameObject cover = Build.Sprite(ui, "Cover", "Cover").gameObject;
            cover.transform.localPosition = new Vector3(0, -250, 0);
            // Both cover tweens run 0.5 s between y 1300, above the 540 half-height of the UI, and
            // y -250, the grid's height: enter comes down, exit goes back up; both start disabled
            // and the match gets them as CoverTweenEnter and CoverTweenExit.
            TweenPosition coverEnter = Build.Add<TweenPosition>(cover, t => { t.from = new Vector3(0, 1300, 0); t.to = new Vector3(0, -250, 0); t.duration = 0.5f; t.enabled = false; });
            TweenPosition coverExit = Build.Add<TweenPosition>(cover, t => { t.from = new Vector3(0, -250, 0); t.to = new Vector3(0, 1300, 0); t.duration = 0.5f; t.enabled = false; });

            // The match's panel: names, life and defense bars, touches left, turn timer, combo banners, KO.
            GameObject gamePanel = Build.Obj("GamePanel", ui, false);
            // The match panel starts inactive while the show-attacks panel is active from the
            // start; GameControl gets both panels.
            Build.Add<UIPanel>(gamePanel);
            UILabel touches = Build.Label(gamePanel, "TouchesLabel");
            touches.transform.localPosition = new Vector3(0, 480, 0);
            // The turn timer label is set toward 0 with a delta of -1 and a deltaTime of 1, and
            // TurnTimmer on the same object holds it as labelLerp.
            LabelLerpValue lerp = Build.Obj<LabelLerpValue>("TurnTimer", gamePanel, l =>
            {
                l.to = 0;
                l.delta = -1;
                l.deltaTime = 1;
                l.label = Build.Label(l.gameObject, "Seconds");
                l.transform.localPosition = new Vector3(0, 400, 0);
            });
            TurnTimmer timer = Build.Add<TurnTimmer>(lerp.gameObject, t => t.labelLerp = lerp);
            // The loading panel is a child of ui, not of the match panel, so it can be active
            // while the match panel is inactive.
            GameObject loading = Build.Obj("LoadingPanel", ui, false);
            Build.Label(loading, "Label", "LOADING");
            // Feedback text is placed around a pivot 100 below the feedback object, with its fade
            // and move tweens left disabled.
            LabelFeedback feedback = Build.Obj<LabelFeedback>("LabelFeedback", gamePanel, f =>
            {
                f.Label = Build.Label(f.gameObject, "Label");
                Build.Add<TweenAlpha>(f.Label.gameObject, t => t.enabled = false);
                Build.Add<TweenPosition>(f.Label.gameObject, t => t.enabled = false);
                f.Pivot = Build.Obj("Pivot", f.gameObject).transform;
                f.Pivot.localPosition = new Vector3(0, -100, 0);
            });

            // A sound event that posts "Stop_All" only on external request; the match holds it as
            // soundStopper.
            WwiseSoundEvent stopper = Build.Add<WwiseSoundEvent>(logic, s =>
            {
                s.eventType = WwiseSoundEvent.EventTypeEnum.String;
                s.launchCondition = WwiseSoundEvent.LaunchCondition.OnExternalRequest;
                s.eventName = "Stop_All";
            });
            AdsController ads = Build.Add<AdsController>(logic);
            // Three backgrounds made through MakeAsset; the randomizer gets the array and the
            // match gets the randomizer.
            BackgroundRandomizer backgrounds = Build.Add<BackgroundRandomizer>(logic, b => b.availableBackgrounds = new[]
            {
                EngineLoop.MakeAsset(() => Build.Obj<UITexture>("CityBackground").gameObject),
                EngineLoop.MakeAsset(() => Build.Obj<UITexture>("BeachBackground").gameObject),
                EngineLoop.MakeAsset(() => Build.Obj<UITexture>("ForestBackground").gameObject),
            });
            GameControl control = Build.Add<GameControl>(logic, g =>
            {
                g.showAttacks = show;
                g.movementsGenerator = movements;
                g.variables = variables;
                // Build.Add put a UIPanel on each of these panel objects earlier, so these lookups
                // find them.
                g.gamePanel = gamePanel.GetComponent<UIPanel>();
                g.showAttacksPanel = showPanel.GetComponent<UIPanel>();
            });
            MatchControllerFunctions match = Build.Add<MatchControllerFunctions>(logic, m =>
            {
                m.LoadingPanel = loading;
                m.adsController = ads;
                m.movementsGenerator = movements;
                m.variables = variables;
                m.gameControl = control;
                m.grid = grid;
                m.gameFighterPivotPlayer1 = playerPivot;
                m.gameFighterPivotPlayer2 = enemyPivot;
                m.playerLabel = Build.Label(gamePanel, "PlayerName").gameObject;
                m.playerLabel.transform.localPosition = new Vector3(-500, 480, 0);
                m.enemyLabel = Build.Label(gamePanel, "EnemyName").gameObject;
                m.enemyLabel.transform.localPosition = new Vector3(500, 480, 0);
                // Life and dark-life bars share a position on each side, x -500 for the player and
                // 500 for the enemy at y 430; defense bars sit at y 400 and start at 0 while the
                // others start full at 1.
                m.playerLifeSlider = Slider(gamePanel, "PlayerLife", -500, 430);
                m.playerDarkLifeSlider = Slider(gamePanel, "PlayerDarkLife", -500, 430);
                m.playerDefenseSlider = Slider(gamePanel, "PlayerDefense", -500, 400, 0);
                m.enemyLifeSlider = Slider(gamePanel, "EnemyLife", 500, 430);
                m.enemyDarkLifeSlider = Slider(gamePanel, "EnemyDarkLife", 500, 430);
                m.enemyDefenseSlider = Slider(gamePanel, "EnemyDefense", 500, 400, 0);
                m.koSprite = Build.Sprite(gamePanel, "KO", "KO").gameObject;
                m.koSprite.SetActive(false);
                m.typeToPrefab = table;
                m.characterLoader = loader;
                m.labelFeedback = feedback;
                m.AttackSprite = Banner(gamePanel, "AttackSprite", "Attack");
                m.ComboSprite = Banner(gamePanel, "ComboSprite", "Combo");
                m.UltraComboSprite = Banner(gamePanel, "UltraComboSprite", "Perfect");
                m.TouchesLabel = touches.gameObject;
                m.CoverTweenEnter = coverEnter;
                m.CoverTweenExit = coverExit;
                m.shakeEffect = shake;
                m.turnTimmer = timer;
                m.backgroundRandomizer = backgrounds;
                m.soundStopper = stopper;
            });
            // Set only now because GameControl is built before MatchControllerFunctions and each
            // refers to the other.
            control.matchController = match;
            // The defense is built once the match exists because DefenseController takes the match
            // as _matchController.
            match.defenseController = Defense(ui, match, playerPivot, feedback);

            // Both mode controllers are parentless and start inactive; GameModeManager holds both.
            mode.matchControllerOffline = Build.Obj("MatchControllerOffline", (GameObject)null, false);
            Build.Add<MatchControllerOffline>(mode.matchControllerOffline, m => m.matchControllerFunctions = match);
            mode.matchControllerOnline = Build.Obj("MatchControllerOnline", (GameObject)null, false);
            Online(mode.matchControllerOnline, match, playerPivot);
        }

        /// <summary>
        /// The online match: its controller, the notice of a player gone, and the message button that opens the six
        /// messages (each sends a MessageAction to the backend through the MessageController).
        /// </summary>
        static void Online(GameObject go, MatchControllerFunctions match, GameObject playerPivot)
        {
            // The notice of a player gone starts inactive.
            GameObject notice = Build.Obj("OnlineNotifications", go, false);
            Build.Label(notice, "Label");
            Build.Add<MatchControllerOnline>(go, m => { m.matchControllerFunctions = match; m.onlineNotificationsLabel = notice; });
            GameObject background = Build.Obj("MessageBackground", go);
            // The message background moves from y -700 to -300 and grows from height 0 to 300;
            // both tweens start disabled.
            Build.Add<TweenPosition>(background, t => { t.from = new Vector3(0, -700, 0); t.to = new Vector3(0, -300, 0); t.enabled = false; });
            Build.Add<TweenHeight>(background, t => { t.from = 0; t.to = 300; t.enabled = false; });
            var messages = new System.Collections.Generic.List<MessageLabel>();
            // One label per MessageType value, named and worded after the value, each with a
            // fade-in and a MessageLabel carrying that type and the player's pivot.
            foreach (MessageLabel.MessageType type in System.Enum.GetValues(typeof(MessageLabel.MessageType)))
            {
                UILabel label = Build.Label(background, type.ToString(), type.ToString());
                Build.Add<TweenAlpha>(label.gameObject, t => { t.from = 0; t.to = 1; t.enabled = false; });
                messages.Add(Build.Add<MessageLabel>(label.gameObject, l => { l.PlayerParent = playerPivot; l.Message = type; }));
            }
            // The controller gets every message label, in enum order.
            Build.Add<MessageController>(background, c => c.Messages = messages.ToArray());
            GameObject button = Build.Button(go, "MessageButton");
            Build.Add<TweenPosition>(button, t => { t.from = new Vector3(-600, -480, 0); t.to = new Vector3(-600, -200, 0); t.enabled = false; });
            // The button slides between y -480 and -200 at x -600, and its MessageButtonClick
            // holds the message background.
            Build.Add<MessageButtonClick>(button, b => b.MessageBackground = background);
        }

        /// <summary>A tile: its back, the icon shown once flipped, the flash of a completed combo and the flip.</summary>
        static GameObject TilePrefab()
        {
            return EngineLoop.MakeAsset(() =>
            {
                GameObject go = Build.Obj("Tile");
                Build.Add<UISprite>(go, s => s.spriteName = "TileBack");
                Build.Add<BoxCollider2D>(go);
                // The tile is kept in a local so the flip tween added next can call its
                // OnFlipEnded; the icon sprite gets no sprite name here.
                Tile tile = Build.Add<Tile>(go, t =>
                {
                    t.iconSprite = Build.Sprite(go, "Icon");
                    t.flashObject = Build.Sprite(go, "Flash", "Flash").gameObject;
                    t.flashObject.SetActive(false);
                });
                tile.tweenRotation = Build.Add<TweenRotation>(go, t =>
                {
                    // The flip turns to 360 degrees on y over 0.3 s, starts disabled, and calls
                    // OnFlipEnded when it finishes.
                    t.to = new Vector3(0, 360, 0);
                    t.duration = 0.3f;
                    t.enabled = false;
                    t.onFinished.Add(new EventDelegate(tile, "OnFlipEnded"));
                });
                return go;
            });
        }

        /// <summary>One of the three 5x5 grids ShowAttacks fills with a combo.</summary>
        static UIGrid ComboGrid(GameObject parent, string name, float x)
        {
            // Cells are 40 square with five per line, so columns sit at 0, 40, 80, 120 and 160
            // from the grid's origin; shifting by 80 centres the middle column on x, so the
            // primary grid starts at -580 and its middle column is at -500.
            UIGrid grid = Build.Obj<UIGrid>(name, parent, g => { g.maxPerLine = 5; g.cellWidth = 40; g.cellHeight = 40; });
            grid.transform.localPosition = new Vector3(x - 80, -170, 0);
            return grid;
        }

        /// <summary>
        /// The value defaults to 1, a full bar; the defense bars pass 0.
        /// </summary>
        static UISlider Slider(GameObject parent, string name, float x, float y, float value = 1)
        {
            UISlider slider = Build.Obj<UISlider>(name, parent, s => s.value = value);
            slider.transform.localPosition = new Vector3(x, y, 0);
            return slider;
        }

        /// <summary>Attack, Combo or Perfect: shown by the match, it fades and hides itself, ready to show again.</summary>
        static GameObject Banner(GameObject parent, string name, string sprite)
        {
            GameObject go = Build.Sprite(parent, name, sprite).gameObject;
            go.SetActive(false);
            GoActivator activator = Build.Add<GoActivator>(go);
            TweenAlpha fade = Build.Add<TweenAlpha>(go, t => { t.from = 1; t.to = 0; t.duration = 1; });
            // The callbacks run in the order added: the banner is deactivated, then the fade is
            // rewound to alpha 1 and set playing forward again.
            fade.onFinished.Add(new EventDelegate(activator, "Deactivate"));
            fade.onFinished.Add(new EventDelegate(fade, "ResetToBeginning"));
            fade.onFinished.Add(new EventDelegate(fade, "PlayForward"));
            return go;
        }

        /// <summary>The defense: four bars whose movers sweep across; the button stops the current one.</summary>
        static DefenseController Defense(GameObject ui, MatchControllerFunctions match, GameObject playerPivot, LabelFeedback feedback)
        {
            // The defense starts inactive at y -250, the grid's height.
            GameObject go = Build.Obj("DefenseController", ui, false);
            go.transform.localPosition = new Vector3(0, -250, 0);
            DefenseController defense = Build.Add<DefenseController>(go, d =>
            {
                d._matchController = match;
                d.PlayerParent = playerPivot;
                d.LabelFeedback = feedback;
                // Four curves from 0 to 1: linear, one that lags (0.3 at 0.7), one that leads (0.7
                // at 0.3), and an S shape through 0.2 at 0.4 and 0.8 at 0.6.
                d.Curves = new[]
                {
                    AnimationCurve.Linear(0, 0, 1, 1),
                    new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 0.3f), new Keyframe(1, 1)),
                    new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 0.7f), new Keyframe(1, 1)),
                    new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.4f, 0.2f), new Keyframe(0.6f, 0.8f), new Keyframe(1, 1)),
                };
                d.SlidersDefensa = new DefenseBar[4];
                // Four bars 100 apart, at y 150, 50, -50 and -150.
                for (int i = 0; i < 4; i++)
                {
                    d.SlidersDefensa[i] = Bar(go, "DefenseBar" + (i + 1), 150 - 100 * i);
                }
            });
            GameObject button = Build.Button(go, "DefenseButton");
            Build.Add<DefenseInputManager>(button, m => m.defenseController = defense);
            // The button's click goes to DefenseInputManager.RedirectOnClick, and that manager
            // holds the defense controller.
            button.GetComponent<UIButton>().onClick.Add(new EventDelegate(button.GetComponent<DefenseInputManager>(), "RedirectOnClick"));
            return defense;
        }

        static DefenseBar Bar(GameObject parent, string name, float y)
        {
            DefenseBar bar = Build.Obj<DefenseBar>(name, parent, b =>
            {
                b.SpriteName = "Mover";
                b.SpriteSuccessName = "MoverSuccess";
                b.SpriteFailedName = "MoverFail";
                // Each bar has a target sprite and an idle mover; the complete and fail movers
                // start hidden.
                b.Target = Build.Sprite(b.gameObject, "Target", "Target").gameObject;
                b.MoverIdle = Build.Sprite(b.gameObject, "Mover", "Mover").gameObject;
                b.MoverComplete = Build.Sprite(b.gameObject, "MoverComplete", "MoverComplete");
                b.MoverComplete.gameObject.SetActive(false);
                b.MoverFail = Build.Sprite(b.gameObject, "MoverFail", "MoverFail");
                b.MoverFail.gameObject.SetActive(false);
            });
            bar.transform.localPosition = new Vector3(0, y, 0);
            // The idle mover ping-pongs between x -1100 and 1100 and starts disabled.
            Build.Add<TweenPosition>(bar.MoverIdle, t =>
            {
                t.from = new Vector3(-1100, 0, 0);
                t.to = new Vector3(1100, 0, 0);
                t.style = UITweener.Style.PingPong;
                t.enabled = false;
            });
            return bar;
        }
    }
}
