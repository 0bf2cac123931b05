// Scene builder: SearchingMatch (the round, both fighters with their names and levels, the panels closing
// and FIGHT, then Game or Bonus). Offline matchmaking, or online: a room with another player through the platform.
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the SearchingMatch scene. A GameModeManager sits at the root, and a Matchmaking
    /// object carries the character table, the loader and MatchmakingFunctions, which receives
    /// every label, pivot, panel and closing tween it drives. Two inactive root objects hold the
    /// offline and online matchmaking, and both share the same MatchmakingFunctions. The online
    /// branch also gets a no-internet notice and a back button that leaves the room and loads
    /// Intro.
    /// </summary>
    static class SearchingMatchScene
    {
        [Builds("SearchingMatch")]
        static void SearchingMatch()
        {
            GameObject ui = Build.UiRoot();
            // GameModeManager starts first: it wakes the matchmaking of the mode before MatchmakingFunctions starts.
            GameModeManager mode = Build.Obj<GameModeManager>("GameModeManager");
            GameObject logic = Build.Obj("Matchmaking");
            // The character table is made once and shared by the loader and MatchmakingFunctions.
            CharacterTypeToPrefab table = Characters.Table(logic);
            CharacterLoader loader = Build.Add<CharacterLoader>(logic, l => l.characterTypeToPrefab = table);

            GameObject external = Build.Obj("PanelExternal", ui);
            GameObject central = Build.Obj("PanelCentral", ui);
            GameObject bonus = Build.Obj("PanelBonus", ui, false);
            Build.Label(bonus, "Label", "BONUS");
            GameObject loading = Build.Obj("LoadingPanel", ui, false);

            MatchmakingFunctions functions = Build.Add<MatchmakingFunctions>(logic, m =>
            {
                m.typeToPrefab = table;
                m.characterLoader = loader;
                // With 400, Upper starts at y 800 and closes to y 200. With -400, Bottom goes from
                // y -800 to y -200.
                m.upperTween = Closing(external, "Upper", 400);
                m.bottomTween = Closing(external, "Bottom", -400);
                m.RoundLabel = Build.Label(central, "Round");
                m.playerFighterPivot = Build.Obj("PlayerPivot", central);
                m.enemyFighterPivot = Build.Obj("EnemyPivot", central);
                m.playerLabel = Build.Label(central, "PlayerName");
                m.playerRank = Build.Label(central, "PlayerRank");
                m.enemyLabel = Build.Label(central, "EnemyName");
                m.enemyRank = Build.Label(central, "EnemyRank");
                m.gearsSpinning = Build.Sprite(central, "Gears", "Gears").gameObject;
                m.FightSprite = Build.Sprite(central, "Fight", "Fight").gameObject;
                m.FightSprite.SetActive(false);
                m.panelCentral = central;
                m.panelExternal = external;
                m.panelBonus = bonus;
                m.loadingPanel = loading;
            });
            // The panels-close sound sits on the upper panel and plays only when requested, not on
            // start.
            Build.Add<WwiseSoundEvent>(functions.upperTween.gameObject, s =>
            {
                s.eventType = WwiseSoundEvent.EventTypeEnum.String;
                s.launchCondition = WwiseSoundEvent.LaunchCondition.OnExternalRequest;
                s.eventName = "Play_Menu_PanelsClose";
            });

            // Both matchmaking objects are built inactive at the scene root.
            mode.matchMakingOffline = Build.Obj("MatchMakingOffline", (GameObject)null, false);
            Build.Add<MatchMakingOffline>(mode.matchMakingOffline, m => m.matchmakingFunctions = functions);
            // Online: the room through the platform, the no-internet notice and the back button that leaves the room.
            mode.matchMakingOnline = Build.Obj("MatchMakingOnline", (GameObject)null, false);
            MatchmakingOnline online = Build.Add<MatchmakingOnline>(mode.matchMakingOnline, m =>
            {
                m.matchmakingFunctions = functions;
                // The notice is a child of the online object and is localized under
                // PLAYER_DISCONNECTED.
                m.NoInternetMessage = Build.Label(mode.matchMakingOnline, "NoInternet").gameObject;
                Build.Add<UILocalize>(m.NoInternetMessage, l => l.key = "PLAYER_DISCONNECTED");
                m.NoInternetMessage.SetActive(false);
            });
            // LeaveRoom is added by Build.Button first, so the room is left before the Intro load
            // appended next.
            GameObject back = Build.Button(mode.matchMakingOnline, "BackButton", online, "LeaveRoom");
            back.GetComponent<UIButton>().onClick.Add(new EventDelegate(Build.Add<LoadScene>(back, l => l.SceneToLoad = "Intro"), "LoadBuiltInScene"));
        }

        /// <summary>A half of the screen that closes from off screen to the middle (its tween waits to be enabled).</summary>
        static TweenTransform Closing(GameObject parent, string name, float y)
        {
            GameObject panel = Build.Obj(name, parent);
            // The panel starts at twice y, for example 800 for y 400, off screen.
            panel.transform.localPosition = new Vector3(0, 2 * y, 0);
            // A marker object holds the open position, because TweenTransform moves between two
            // transforms.
            Transform from = Build.Obj(name + "Open", parent).transform;
            from.localPosition = panel.transform.localPosition;
            Transform to = Build.Obj(name + "Closed", parent).transform;
            // The closed marker sits at half of y, so 200 for y 400 and -200 for y -400.
            to.localPosition = new Vector3(0, y / 2, 0);
            return Build.Add<TweenTransform>(panel, t =>
            {
                t.from = from;
                t.to = to;
                t.duration = 0.5f;
                // The half-second tween waits disabled until matchmaking enables it.
                t.enabled = false;
            });
        }
    }
}
