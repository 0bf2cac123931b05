// Scene builder: CharacterSelector (the characters by swipe or arrows, their level and skills to upgrade,
// their skins, and the confirm button that stores the choice and goes on).
using UnityEngine;
using Type = CharacterTypeToPrefab.CharacterType;

namespace Host
{
    static class CharacterSelectorScene
    {
        [Builds("CharacterSelector")]
        static void CharacterSelector()
        {
            Build.MainCamera();
            GameObject ui = Build.UiRoot();

            // GameModeManager starts first: the swiper and the squares ask it for the selection mode.
            GameModeManager mode = Build.Obj<GameModeManager>("GameModeManager");
            GameObject characters = Build.Obj("Characters");
            // The selector lists the five playable characters (Moolk and Bonus are opponents only).
            CharacterTypeToPrefab table = Characters.Table(characters);
            // Removing entries from the shared list also sets how many bottom squares are built
            // below, since one is built per remaining character.
            table.characters.RemoveAll(c => c.type == Type.Moolk || c.type == Type.Bonus);
            CharacterLoader loader = Build.Add<CharacterLoader>(characters, l => l.characterTypeToPrefab = table);

            // The swiper gets the GameModeManager built above; the same swiper is handed to the
            // upgrader, whose arrow buttons call it.
            SwiperController swiper = Build.Obj<SwiperController>("Swiper", ui, s => s.gameMode = mode);

            GameObject select = Build.Obj("SelectCharacter", ui);
            SelectCharacterOffline offline = Build.Add<SelectCharacterOffline>(select);
            SelectCharacter online = Build.Add<SelectCharacter>(select);
            // The confirm button calls ConfirmCharacter on the GameModeManager, not on either
            // selector; the manager holds both selectors through the next two assignments.
            Build.Button(select, "ConfirmButton", mode, "ConfirmCharacter");
            mode.selectCharacterOffline = offline;
            mode.selectCharacterOnline = online;

            UILabel name = Build.Label(ui, "Name");
            GameObject pivot = Build.Obj("CharacterPivot", ui);
            // The lock sprite and the loading label start inactive; both selectors receive
            // references to them.
            GameObject locked = Build.Sprite(ui, "Locked", "Lock").gameObject;
            locked.SetActive(false);
            GameObject loading = Build.Label(ui, "LoadingPanel").gameObject;
            Build.Add<UILocalize>(loading, l => l.key = "LOADING");
            loading.SetActive(false);
            SkinLoader skins = Skins(ui);
            CharacterLevelUpgrader upgrader = Upgrader(ui, swiper, loader);
            // Both selectors get the same table, loader, upgrader, labels, pivot and skin loader,
            // so the two share one set of scene objects.
            foreach (SelectCharacterAbstract s in new SelectCharacterAbstract[] { offline, online })
            {
                s.characterTypeToPrefab = table;
                s.characterLoader = loader;
                s.characterLevelUpgrader = upgrader;
                s.nameLabel = name;
                s.characterPivot = pivot;
                s.LockedCharacterSprite = locked;
                s.LoadingPanel = loading;
                s.onCharacterChangedSoundEvent = "Play_CharacterChange";
                s.skinLoader = skins;
            }

            BottomSquareSlider slider = Build.Obj<BottomSquareSlider>("BottomSquares", ui, b => b.gameManager = mode);
            slider.SquareListContainer = Build.Obj("Squares", slider.gameObject);
            // One square per character left in the table, 36 apart in x: with five characters they
            // sit at 0, 36, 72, 108 and 144.
            for (int i = 0; i < table.characters.Count; i++)
            {
                Build.Sprite(slider.SquareListContainer, "Square" + i, "Square").transform.localPosition = new Vector3(36 * i, 0, 0);
            }

            // The back button and the Android back handler each get their own LoadScene set to
            // Intro.
            Build.Button(ui, "BackButton", Build.Obj<LoadScene>("Back", ui, l => l.SceneToLoad = "Intro"), "LoadBuiltInScene");
            Build.Obj<AndroidBackScene>("AndroidBack", ui, a => a.SceneToLoad = "Intro");
        }

        /// <summary>
        /// The skin button is made through EngineLoop.MakeAsset and given to SkinLoader as its
        /// prefab; the skins are laid out in a grid with cells 60 wide.
        /// </summary>
        static SkinLoader Skins(GameObject ui)
        {
            GameObject button = EngineLoop.MakeAsset(() =>
            {
                GameObject b = Build.Obj("SkinButton");
                Build.Add<UISprite>(b, s => s.spriteName = "Skin");
                Build.Add<UIButton>(b);
                return b;
            });
            SkinLoader loader = Build.Obj<SkinLoader>("Skins", ui, s => s.skinButtonPrefab = button);
            loader.skinGrid = Build.Obj<UIGrid>("SkinGrid", loader.gameObject, g => g.cellWidth = 60);
            return loader;
        }

        /// <summary>
        /// Internal because the EndOfMatch builder calls it too, passing its upgrade panel as ui
        /// and a null swiper.
        /// </summary>
        internal static CharacterLevelUpgrader Upgrader(GameObject ui, SwiperController swiper, CharacterLoader loader)
        {
            CharacterLevelUpgrader u = Build.Obj<CharacterLevelUpgrader>("Upgrade", ui, c =>
            {
                c.swipeController = swiper;
                c.characterLoader = loader;
                c.UpgradeAvailableSpriteName = "UpgradeOn";
                c.UpgradeUnavailableSpriteName = "UpgradeOff";
            });
            GameObject root = u.gameObject;
            u.LevelLabel = Build.Label(root, "Level");
            u.PointsAvailableLabel = Build.Label(root, "PointsAvailable");
            u.arrowPointsAvailable = Build.Obj("PointsArrow", root, false);
            // The arrow closures capture the swiper and read its directions only when clicked, not
            // while the scene is built.
            u.RightArrow = Build.Button(ui, "RightArrow", () => swiper.SwipeCharacter(swiper.RightDirection));
            u.LeftArrow = Build.Button(ui, "LeftArrow", () => swiper.SwipeCharacter(swiper.LeftDirection));

            // One skill point made through MakeAsset for the bars; its colour and scale tweens
            // start disabled, set to come from gray and from 1.5 times size over 0.3 s.
            GameObject cell = EngineLoop.MakeAsset(() =>
            {
                GameObject c = Build.Obj("SkillPoint");
                Build.Add<UISprite>(c, s => s.spriteName = "SkillPoint");
                Build.Add<TweenColor>(c, t => { t.enabled = false; t.from = Color.gray; t.duration = 0.3f; });
                Build.Add<TweenScale>(c, t => { t.enabled = false; t.from = Vector3.one * 1.5f; t.duration = 0.3f; });
                return c;
            });
            // Each skill bar is a grid with cells 20 wide holding the skill point prefab, given
            // white, green and gray as its base, upgraded and default colours.
            CharacterSkillController Bar(string skill)
            {
                GameObject bar = Build.Obj(skill + "Bar", root);
                Build.Add<UIGrid>(bar, g => g.cellWidth = 20);
                return Build.Add<CharacterSkillController>(bar, s =>
                {
                    s.CharacterSkillPointPrefab = cell;
                    s.BaseColor = Color.white;
                    s.UpgradedColor = Color.green;
                    s.DefaultColor = Color.gray;
                });
            }
            GameObject Button(string skill, UpgradeButton.ButtonTypeEnum type)
            {
                // b is declared before the button so the click closure can capture it; it is only
                // read on a click, by which time the Add just after has assigned it.
                UpgradeButton b = null;
                GameObject go = Build.Button(root, skill + "Button", () => u.OnUpgradeButtonClick(b.ButtonType));
                b = Build.Add<UpgradeButton>(go, x => x.ButtonType = type);
                Build.Add<UISprite>(go);
                Build.Add<BoxCollider2D>(go);
                return go;
            }
            u.AttackBarController = Bar("Attack");
            u.DefenseBarController = Bar("Defense");
            u.LifeBarController = Bar("Life");
            u.AttackButton = Button("Attack", UpgradeButton.ButtonTypeEnum.Attack);
            u.DefenseButton = Button("Defense", UpgradeButton.ButtonTypeEnum.Defense);
            u.LifeButton = Button("Life", UpgradeButton.ButtonTypeEnum.Life);
            // The three availability markers start inactive.
            u.AttackAvailable = Build.Obj("AttackAvailable", root, false);
            u.DefenseAvailable = Build.Obj("DefenseAvailable", root, false);
            u.LifeAvailable = Build.Obj("LifeAvailable", root, false);
            return u;
        }
    }
}
