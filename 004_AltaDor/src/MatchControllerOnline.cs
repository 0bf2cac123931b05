/*
 * Runs the online side of a match: it sends the local player's finished attacks and defense values
 * through MultiplayerOnlineListener, and turns the opponent's messages into damage and animations
 * via matchControllerFunctions. Awake subscribes to the listener's static events and assigns the
 * callbacks that matchControllerFunctions invokes, and OnDestroy removes the subscriptions. A
 * local attack plays out, then either ends the match or opens the defense phase. A received attack
 * is applied and then hands control back. Every exit path shares the matchEnded flag, so a
 * disconnect or pause only counts as leaving while a match is running.
 */
using UnityEngine;
using System.Collections.Generic;
using Zaltavex.Util;
using Zaltavex.PuppyScreen;
using PuppySharedData;

public class MatchControllerOnline : MonoBehaviour {

    private int onlineMatchesWon;
    private int onlineMatchesLost;
    /// <summary>
    /// Every path that ends the match sets this flag. OnDisconnect and OnApplicationPause read it,
    /// so a disconnect or pause after the result is known does not end the match a second time.
    /// </summary>
    private bool matchEnded = false;
    public GameObject onlineNotificationsLabel;
    public MatchControllerFunctions matchControllerFunctions;

    private System.DateTime GetPacificStandardTime(System.DateTime from)
    {
        return from.ToUniversalTime().AddHours(-8);
    }

    /// <summary>
    /// When no room is connected, the scene switches back to matchmaking and no listener events are
    /// subscribed, but the counters are still loaded and the callbacks still assigned.
    /// </summary>
    public void Awake()
    {    
        Log.Debug("Starting matchControllerOnline!");
        if (!AltaDor.Platform.Platform.IsRoomConnected())
        {
            Log.Error("Room is not connected while starting the game, returning to matchmaking");
            Application.LoadLevel("SearchingMatch");
        }
        else
        {
            MultiplayerOnlineListener.OnEnemyAttackReceived += DoEnemyAttack;
            MultiplayerOnlineListener.OnEnemyDefenseReceived += DoEnemyDefense;
            MultiplayerOnlineListener.OnEnemyLeftRoom += EnemyLeaveMatch;
            MultiplayerOnlineListener.OnDisconnect += OnDisconnect;
        }

        onlineMatchesWon = PlayerPrefs.GetInt("OnlineMatchesWon", 0);
        onlineMatchesLost = PlayerPrefs.GetInt("OnlineMatchesLost", 0);

        matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
        matchControllerFunctions.OnEndPlayerDefense = OwnEndPlayerDefense;
        matchControllerFunctions.OnEndMatch = OwnEndMatch;
        matchControllerFunctions.OnDefenseHit = OwnDefenseHit;
    }

    public void OwnEndPlayerTurn()
    {
        string attack = matchControllerFunctions.StringifyPlayerAttack();
        Log.Debug("Attack Completed: " + attack);
        MultiplayerOnlineListener.SendAttack(attack);
        matchControllerFunctions.PlayPlayerAnimations(onCompletePlayAnimations);
    }

    public void OwnEndPlayerDefense(bool success)
    {
        // Nothing is sent when the defense value is 0 or below.
        if (matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue > 0)
        {
            float defense = matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().DefenseValue;
            Log.Debug("Defense completed. New defense: " + defense);
            MultiplayerOnlineListener.SendDefense(defense);        
        }
    }

    public void OwnDefenseHit(float defense)
    {
        if (defense > 0)
            MultiplayerOnlineListener.SendDefense(defense);
    }

    public string OwnEndMatch(bool win)
    {
        // This is set before disconnecting, so an OnDisconnect that arrives afterwards finds the
        // match ended and does not call EnemyLeaveMatch.
        matchEnded = true;

        if (AltaDor.Platform.Platform.IsRoomConnected())
        {
            MultiplayerOnlineListener.SendDisconnect();
            AltaDor.Platform.Platform.Disconnect();
        }

        if (win)
        {
            PlayerPrefs.SetString("Match_Result", "Win");
            onlineMatchesWon++;
            PlayerPrefs.SetInt("OnlineMatchesWon", onlineMatchesWon);
        }
        else
        {
            PlayerPrefs.SetString("Match_Result", "Lose");
            onlineMatchesLost++;
            PlayerPrefs.SetInt("OnlineMatchesLost", onlineMatchesLost);

        }

        return null;
    }

    private void onCompletePlayAnimations()
    {
        // This runs after the local attack animations. If the opponent's life reached 0 or less,
        // the local player wins after a 3-second delay; otherwise the opponent's defense is reset
        // to 0 before the defense phase opens.
        if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0)
        {
            matchEnded = true;
            StartCoroutine(matchControllerFunctions.EndMatch(true, 3f));
        }
        else
        {
            matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = 0;
            matchControllerFunctions.ActivateDefense();
        }
    }

    private void onCompleteEnemyAttack()
    {
        // matchEnded follows the local fighter's life after the enemy attack, so a later
        // disconnect or pause is ignored once that life is 0 or below.
        matchEnded = matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints <= 0;
        matchControllerFunctions.EnablePlayerControl();
    }

    public void DoEnemyDefense(float defense)
    {
        matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = defense;
    }

    /// <summary>
    /// The message holds animations and damage separated by "||||", with entries inside each part
    /// separated by "|". For example "punch|void|kick||||1.5|0|2" gives animations punch and kick,
    /// primary 1.5, secondary 0 and special 2. Any empty, malformed or out-of-range message is
    /// logged and dropped without changing the match.
    /// </summary>
    public void DoEnemyAttack(string actionString)
    {
        if (string.IsNullOrEmpty(actionString))
        {
            Log.Error("Received empty enemy attack");
            return;
        }

        string[] stringAction = actionString.Split(new string[] { "||||" }, System.StringSplitOptions.None);
        if (stringAction.Length < 2)
        {
            Log.Error("Received malformed enemy attack: " + actionString);
            return;
        }

        string[] damageList = stringAction[1].Split('|');
        float damagePrimary, damageSecondary, damageSpecial;
        if (damageList.Length < 3
            || !TryParseDamage(damageList[0], out damagePrimary)
            || !TryParseDamage(damageList[1], out damageSecondary)
            || !TryParseDamage(damageList[2], out damageSpecial))
        {
            Log.Error("Received malformed enemy attack damage: " + stringAction[1]);
            return;
        }

        string[] animationList = stringAction[0].Split('|');
        Action action = new Action();
        action.Animations = new List<string>();
        for (int i = 0; i < animationList.Length; i++)
        {
            // "void" marks an empty animation slot and is skipped, so the list can be shorter than
            // the number of entries.
            if (animationList[i] != "void")
                action.Animations.Add(animationList[i]);
        }

        action.DamagePrimary = damagePrimary;
        action.DamageSecondary = damageSecondary;
        action.DamageSpecial = damageSpecial;


        matchControllerFunctions.CalculatePlayerDamage(action);

        matchControllerFunctions.PlayEnemyAnimations(action.Animations, onCompleteEnemyAttack);   
    }

    /// <summary>
    /// Only finite, non-negative numbers are accepted, so NaN, infinity or negative damage from the
    /// network counts as malformed.
    /// </summary>
    private static bool TryParseDamage(string text, out float value)
    {
        if (!float.TryParse(text, out value))
            return false;
        return !float.IsNaN(value) && !float.IsInfinity(value) && value >= 0f;
    }
    
    /// <summary>
    /// An opponent leaving counts as a win for the local player, shown after the notification and a
    /// 3-second delay.
    /// </summary>
    public void EnemyLeaveMatch()
    {
        matchEnded = true;
        Log.Debug("Enemy left match. Calling win screen");    
        onlineNotificationsLabel.SetActive(true);
        onlineNotificationsLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("ENEMY_DISCONNECTED");
        StartCoroutine(matchControllerFunctions.EndMatch(true, 3f));
    }

    /// <summary>
    /// The local player leaving mid-match shows the notification and ends the match as a loss after
    /// 3 seconds.
    /// </summary>
    public void PlayerLeaveMatch()
    {
        matchEnded = true;
        Log.Debug("Player left match. Calling loose screen");
        onlineNotificationsLabel.SetActive(true);
        onlineNotificationsLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("PLAYER_DISCONNECTED");
        StartCoroutine(matchControllerFunctions.EndMatch(false, 3f));
    }

    public void OnDisconnect()
    {
        Log.Debug("MatchController - room disconnected");
        // A room disconnect before the match has ended is treated as the opponent leaving, which
        // gives the local player the win.
        if (!matchEnded)
        {
            Log.Debug("Match didn't end, assuming enemy leaving match");
            EnemyLeaveMatch();
        }
    }

    public void OnDestroy()
    {
        // The listener events are static, so they must be removed here or they keep references to
        // this destroyed component.
        MultiplayerOnlineListener.OnEnemyAttackReceived -= DoEnemyAttack;
        MultiplayerOnlineListener.OnEnemyDefenseReceived -= DoEnemyDefense;
        MultiplayerOnlineListener.OnEnemyLeftRoom -= EnemyLeaveMatch;
        MultiplayerOnlineListener.OnDisconnect -= OnDisconnect;
        MultiplayerOnlineListener.DestroyInstance();

        Log.Debug("Destroying MatchControllerOnline");
    }

    /// <summary>
    /// Pausing the app during a running match counts as leaving it and ends in a loss.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (paused && !matchEnded)
            PlayerLeaveMatch();
    }    
}
