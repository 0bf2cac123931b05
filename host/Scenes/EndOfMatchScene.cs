// Scene builders: EndOfMatch (the result banner and labels, the teeth counting up, the experience bar with
// the level-up, an unlocked character, the upgrade panel, next battle or menu) and the five
// <Character>Ending scenes (the story's end typed out with the character's experience; a tap goes on to
// EndOfMatch).
using System.Collections.Generic;
using UnityEngine;
using Type = CharacterTypeToPrefab.CharacterType;

namespace Host
{
    static class EndOfMatchScene
    {
        [Builds("EndOfMatch")]
        static void EndOfMatch()
        {
            GameObject ui = Build.UiRoot();
            GameObject logic = Build.Obj("Logic");
            // The full character table, Moolk and Bonus included, so the loader and the
            // unlocked-character icons below cover every type in it.
            CharacterTypeToPrefab table = Characters.Table(logic);
            CharacterLoader loader = Build.Add<CharacterLoader>(logic, l => l.characterTypeToPrefab = table);

            // The result panel slides in; when it is in place the counting starts.
            GameObject panel = Build.Obj("ResultPanel", ui);
            // The panel tweens in from y -1000 over 0.5 s; the delegate added to its onFinished
            // once the controller exists calls StartAnimations, so counting waits for the panel.
            TweenPosition enter = Build.Add<TweenPosition>(panel, t => { t.from = new Vector3(0, -1000, 0); t.duration = 0.5f; });
            GameObject rewards = Build.Obj("Rewards", panel);
            UILabel teethGained = Build.Label(rewards, "TeethGained");
            // Both tweens on the gained-teeth label start disabled: a scale from 1.5 times and a
            // move to y 40; the controller holds the label.
            Build.Add<TweenScale>(teethGained.gameObject, t => { t.from = Vector3.one * 1.5f; t.enabled = false; });
            Build.Add<TweenPosition>(teethGained.gameObject, t => { t.to = new Vector3(0, 40, 0); t.enabled = false; });
            // The level-up button and both side panels start inactive.
            GameObject levelUp = Build.Obj("LevelUpButton", panel, false);
            GameObject unlocked = Build.Obj("CharacterUnlockedPanel", ui, false);
            GameObject upgradePanel = Build.Obj("UpgradeCharacterPanel", ui, false);

            EndOfMatchController controller = Build.Add<EndOfMatchController>(logic, c =>
            {
                c.CharacterLoader = loader;
                // Each banner is a hidden sprite named after its result, for example "WinSprite"
                // showing the sprite "Win".
                c.WinSprite = Banner(panel, "Win");
                c.LooseSprite = Banner(panel, "Loose");
                c.WinBonusSprite = Banner(panel, "WinBonus");
                c.LooseBonusSprite = Banner(panel, "LooseBonus");
                c.WinGameSprite = Banner(panel, "WinGame");
                c.LabelInfoWhite = Build.Label(panel, "LabelInfoWhite");
                c.LabelInfoBlue = Build.Label(panel, "LabelInfoBlue");
                c.fighterLabel = Build.Label(panel, "Fighter");
                c.LevelLabel = Build.Label(panel, "Level");
                c.ExpLabel = Build.Label(panel, "Experience");
                c.ExperienceSlider = Build.Obj<UISlider>("ExperienceBar", panel);
                c.currentTeeth = Build.Label(rewards, "CurrentTeeth");
                c.teethGained = teethGained;
                c.RewardsUpTween = Build.Add<TweenPosition>(rewards, t => { t.to = new Vector3(0, 150, 0); t.enabled = false; });
                // The flash sprite starts hidden, and the single tween handed over as
                // LevelUpTweens scales the level-up button from 1.3 times, disabled until played.
                c.LevelUpFlash = Build.Sprite(panel, "LevelUpFlash", "Flash").gameObject;
                c.LevelUpFlash.SetActive(false);
                c.LevelUpButton = levelUp;
                c.LevelUpTweens = new UITweener[] { Build.Add<TweenScale>(levelUp, t => { t.from = Vector3.one * 1.3f; t.enabled = false; }) };
                c.CharacterUnlockedPanel = unlocked;
                c.UpgradeCharacterPanel = upgradePanel;
                // The next-battle LoadScene sits on Logic itself, so the menu button's Intro
                // LoadScene goes on its own ToMenu object and the two keep separate targets.
                c.NextBattleButton = Build.Button(panel, "NextBattleButton", Build.Add<LoadScene>(logic, l => l.SceneToLoad = "SearchingMatch"), "LoadBuiltInScene");
            });
            enter.onFinished.Add(new EventDelegate(controller, "StartAnimations"));
            Build.Button(panel, "MenuButton", Build.Obj<LoadScene>("ToMenu", logic, l => l.SceneToLoad = "Intro"), "LoadBuiltInScene");

            // The level-up button opens the upgrade panel, which spends the levels won; its close button hides it.
            Build.Add<UIButton>(levelUp).onClick.Add(new EventDelegate(controller, "UpgradeButtonClick"));
            Build.Label(levelUp, "Label", "LEVEL UP");
            // The same upgrader the character selector builds, here under the upgrade panel with
            // no swiper; the controller receives it as LevelController.
            CharacterLevelUpgrader upgrader = CharacterSelectorScene.Upgrader(upgradePanel, null, loader);
            controller.LevelController = upgrader;
            // The selector in the upgrade panel shares the table, loader and upgrader, with its
            // own name label, pivot and lock sprite as children.
            controller.selectCharacter = Build.Obj<SelectCharacter>("SelectCharacter", upgradePanel, s =>
            {
                s.characterTypeToPrefab = table;
                s.characterLoader = loader;
                s.characterLevelUpgrader = upgrader;
                s.nameLabel = Build.Label(s.gameObject, "Name");
                s.characterPivot = Build.Obj("CharacterPivot", s.gameObject);
                s.LockedCharacterSprite = Build.Sprite(s.gameObject, "Locked", "Lock").gameObject;
                s.onCharacterChangedSoundEvent = "Play_CharacterChange";
            });
            Build.Button(upgradePanel, "CloseButton", controller, "CloseCharacterPanelClick");

            // The character unlocked by beating Moolk.
            Build.Obj<CharacterIcons>("CharacterIcon", unlocked, i =>
            {
                i.characterTypeToPrefab = table;
                i.CharacterName = Build.Label(i.gameObject, "Name");
                i.CharacterSprite = Build.Obj<UI2DSprite>("Icon", i.gameObject);
                i.icons = new List<CharacterIcons.CharacterIconsSerializable>();
                // One icon entry per table character, each a new Sprite named after its type, so
                // Vinnie gives "VinnieIcon".
                foreach (CharacterTypeToPrefab.CharsWithType c in table.characters)
                {
                    i.icons.Add(new CharacterIcons.CharacterIconsSerializable { type = c.type, Icon = new Sprite { name = c.type + "Icon" } });
                }
            });
        }

        /// <summary>
        /// Result banners start inactive.
        /// </summary>
        static GameObject Banner(GameObject parent, string name)
        {
            GameObject go = Build.Sprite(parent, name + "Sprite", name).gameObject;
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Each ending scene differs only in the character type passed to Ending.
        /// </summary>
        [Builds("DinnamiteEnding")]
        static void Dinnamite() { Ending(Type.Dinnamite); }

        [Builds("VinnieEnding")]
        static void Vinnie() { Ending(Type.Vinnie); }

        [Builds("KassandraEnding")]
        static void Kassandra() { Ending(Type.Kassandra); }

        [Builds("XRaptorEnding")]
        static void XRaptor() { Ending(Type.XRaptor); }

        [Builds("FightonatorEnding")]
        static void Fightonator() { Ending(Type.Fightonator); }

        static void Ending(Type type)
        {
            GameObject ui = Build.UiRoot();
            GameObject logic = Build.Obj("Logic");
            // Ending scenes build their own table on Logic, used only by the loader the experience
            // panel receives.
            CharacterLoader loader = Build.Add<CharacterLoader>(logic, l => l.characterTypeToPrefab = Characters.Table(logic));
            UILabel story = Build.Label(ui, "Story");
            // The story text comes from the type's name in capitals plus "_ENDING", so XRaptor
            // reads the key "XRAPTOR_ENDING".
            Build.Add<UILocalize>(story.gameObject, l => l.key = type.ToString().ToUpperInvariant() + "_ENDING");
            TypewriterEffect typewriter = Build.Add<TypewriterEffect>(story.gameObject);
            PresentationMessageController controller = Build.Obj<PresentationMessageController>("Ending", ui, p =>
            {
                p.typeWritterEffect = typewriter;
                p.label = Build.Label(ui, "TapToContinue");
                p.loadScene = Build.Add<LoadScene>(p.gameObject, l => l.SceneToLoad = "EndOfMatch");
            });
            // When the typewriter finishes, MessageEnded runs on the controller; the tap area
            // calls its Tap, and its LoadScene points at EndOfMatch.
            typewriter.onFinished.Add(new EventDelegate(controller, "MessageEnded"));
            Build.Button(ui, "TapArea", controller, "Tap");

            // The experience the last fight gave, filling its bar.
            GameObject experience = Build.Obj("Experience", ui);
            // The experience panel is given the same kind of fighter, level and experience labels
            // and slider as EndOfMatchController.
            Build.Add<ExperienceManagerEndOfMatch>(experience, e =>
            {
                e.CharacterLoader = loader;
                e.fighterLabel = Build.Label(experience, "Fighter");
                e.LevelLabel = Build.Label(experience, "Level");
                e.ExpLabel = Build.Label(experience, "Experience");
                e.ExperienceSlider = Build.Obj<UISlider>("ExperienceBar", experience);
            });
        }
    }
}
