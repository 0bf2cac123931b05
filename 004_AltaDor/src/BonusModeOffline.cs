/*
 * Runs the offline timed bonus match. Awake marks the enemy as the bonus character, starts a
 * one-second countdown and registers its handlers on the shared match controller. After each
 * player turn the enemy takes the accumulated damage; if that kills it the match is won, otherwise
 * control returns to the player. When the countdown reaches zero the enemy's remaining life
 * decides the match, but if animations are still playing only matchEnded is set, and
 * AfterPlayerAnimations ends the match once they finish.
 */
using Zaltavex.Util;
using UnityEngine;
using PuppySharedData;
using System.Collections;

/**
 * BonusModeOffline is a MonoBehaviour class attached to the Scene, which handles the offline bonus mode match game logic.
 */
public class BonusModeOffline : MonoBehaviour
{
    public float BonusTime;
	public MatchControllerFunctions matchControllerFunctions;
    public UILabel TimeLabel;
    /// <summary>
    /// Set while player animations run, so the end of the timer is deferred to
    /// AfterPlayerAnimations rather than ending the match mid-animation.
    /// </summary>
    private bool waitingForAnimations = false;
    private bool matchEnded = false;

    public void Awake()
    {
        PuppyPlayerPrefs.Serialize("EnemyCharacterType", CharacterTypeToPrefab.CharacterType.Bonus);
        StartCoroutine(DecreaseTimer());
        matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
        matchControllerFunctions.OnEndMatch = OwnEndMatch;
        matchControllerFunctions.OnInitializeGems = OwnInitializeGems;
    }

    #region PLAYER_EXECUTION
    //----------------------------Player-------------------------

    public void OwnEndPlayerTurn()
    {
        waitingForAnimations = true;
        matchControllerFunctions.PlayPlayerAnimations(AfterPlayerAnimations);
    }

    public void AfterPlayerAnimations()
    {
        if (matchControllerFunctions.variables.totalDamage > 0 )
        {
            // if there is damage dealt, animate enemy damage
            matchControllerFunctions.gameFighterGOP2.GetComponent<BonusBertoCar>().UpdateLife(matchControllerFunctions.variables.totalDamage);
        }
        // Checked after UpdateLife, so a hit that drops life to zero or below wins at once, even
        // after the timer has expired.
        if ((matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0)) // if enemy dies animate end of match.
        {
            StartCoroutine(matchControllerFunctions.EndMatch(true, 3f));
            return;
        }
        else
        {
			Log.Debug("Enabling attack panel");
            waitingForAnimations = false;
            if (!matchEnded)
            {
                matchControllerFunctions.EnablePlayerControl();
            }
            else
            {
                // The timer ran out during the animations and the enemy survived, so the match is
                // lost.
                StartCoroutine(matchControllerFunctions.EndMatch(false, 3f));
            }
        }
    }
    public string OwnEndMatch(bool win)
    {
        if (win)
        {
            PlayerPrefs.SetString("Match_Result", "BonusWin");
        }
        else
        {
            PlayerPrefs.SetString("Match_Result", "BonusLoose");
        }
        return null;
    }
    public void OwnInitializeGems()
    {

    }
    private void AnalizeEndMatch()
    {
        if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints > 0)
        { //if the enemy still has lifepoints and is not waitingForAnimations(animation to play after the last turn), end match
            matchEnded = true;
            if (!waitingForAnimations)
            {
                StartCoroutine(matchControllerFunctions.EndMatch(false, 2f));
            }
        }
        else
        {
            matchEnded = true;
            if (!waitingForAnimations)
            {
                StartCoroutine(matchControllerFunctions.EndMatch(true, 2f));
            }
        }
    }
    //-----------------------Coroutines--------------------------
    private IEnumerator DecreaseTimer()
    {
        // Example: BonusTime 3 shows 3, 2 and 1 a second apart, then 0. A fractional start such as
        // 2.5 shows 2, 1 and 0, then the final 0.
        while (BonusTime > 0)
        {
            TimeLabel.text = ((int)BonusTime).ToString();
            BonusTime--;
            yield return new WaitForSeconds(1);
        }
        TimeLabel.text = "0";
        AnalizeEndMatch();
    }

    //-------------------------------------------------------
    #endregion
}
