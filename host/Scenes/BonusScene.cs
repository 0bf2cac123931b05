// Scene builder: Bonus (the bonus round after three story wins): the Game scene's attack board against
// Berto's car on a clock. BonusModeManager wakes BonusModeOffline, whose TimeLabel counts the seconds down;
// there are no defense turns and no turn timer (the clock replaces it).
using UnityEngine;

namespace Host
{
    static class BonusScene
    {
        [Builds("Bonus")]
        static void Bonus()
        {
            // The same objects as the Game scene, wired the same way; then the bonus round's own parts.
            GameScene.Game();
            GameModeManager game = Object.FindObjectOfType<GameModeManager>();
            MatchControllerFunctions match = Object.FindObjectOfType<MatchControllerFunctions>();
            Object.DestroyImmediate(game.matchControllerOffline);
            Object.DestroyImmediate(game.matchControllerOnline);
            Object.DestroyImmediate(match.defenseController.gameObject);
            Object.DestroyImmediate(match.turnTimmer.gameObject);
            match.defenseController = null;
            match.turnTimmer = null;
            // The car shakes by itself when hit (BonusCarAnimationTransitioner takes its pivot's ShakeEffect).
            Build.Add<ShakeEffect>(match.gameFighterPivotPlayer2, s => s.enabled = false);

            GameObject controller = Build.Obj("BonusController", (GameObject)null, false);
            Build.Add<BonusModeOffline>(controller, b =>
            {
                b.BonusTime = 60;
                b.matchControllerFunctions = match;
                b.TimeLabel = Build.Label(GameObject.Find("UI Root/Camera"), "TimeLabel");
                b.TimeLabel.transform.localPosition = new Vector3(0, 400, 0);
            });
            Build.Add<BonusModeManager>(game.gameObject, m => m.BonusController = controller);
            Object.DestroyImmediate(game);
        }
    }
}
