/*
 * Runs an offline match against a computer-controlled enemy by registering handlers on the shared
 * match controller. Each time the player gets control, the enemy's defense is rolled. After the
 * player's attack animations the enemy either dies and the match is won, or the player defends.
 * One second after the defense the enemy's attack is chosen, applied to the player and animated,
 * and control is handed back. Difficulty, read from saved preferences, scales both the defense
 * roll and the attack mix. In Survival mode the attack mix follows the enemy's level instead, and
 * wins carry life and a point counter to the next match.
 */
using Zaltavex.Util;
using UnityEngine;
using PuppySharedData;
using AltaDor.Platform;

/**
 * MatchControllerOffline is a MonoBehaviour class attached to the Scene, 
 * which handles the offline match game logic.
 */
public class MatchControllerOffline : MonoBehaviour
{
    public enum DifficultyType { Normal, IronFist, OhMyTeeth };
    public DifficultyType Difficulty;

    /// <summary>
    /// Survival wins carried across matches through preferences. It is incremented and saved on
    /// each survival win and reported as the leaderboard score on a loss.
    /// </summary>
    int survivalPoints;
    int survivalPointsIncreasing;
    public UILabel survivalPointsLabel;
    public MatchControllerFunctions matchControllerFunctions;

    public void Awake()
    {
        PlayerPrefs.SetString("TurnOrder", "First");
        // Enum.Parse throws if the stored string is not a member name. A missing key falls back to
        // Normal.
        Difficulty = (DifficultyType)System.Enum.Parse(typeof(DifficultyType), PlayerPrefs.GetString("Difficulty", "Normal"));
        survivalPoints = PlayerPrefs.GetInt("SurvivalPoints", 0);

        if (PlayerPrefs.GetString("Mode", "Offline") == "Survival") { }

        matchControllerFunctions.OnEnablePlayerControl = OwnEnablePlayerControl;
        matchControllerFunctions.OnEndPlayerTurn = OwnEndPlayerTurn;
        matchControllerFunctions.OnEndPlayerDefense = OwnEndPlayerDefense;
        matchControllerFunctions.OnAttackCombo = OwnAttackCombo;
        matchControllerFunctions.OnAttackSuccess = OwnAttackSuccess;
        matchControllerFunctions.OnEndMatch = OwnEndMatch;


    }

    #region PLAYER_EXECUTION
    //----------------------------Player-------------------------

    public void OwnEnablePlayerControl()
    {
        // The enemy's defense is rolled each time the player gains control, before the player's
        // attack.
        SimulateEnemyDefense();
    }

    public void OwnEndPlayerTurn()
    {
        //play animations according to the clicked buttons
        
        matchControllerFunctions.PlayPlayerAnimations(onCompletePlayAnimations);
    }

    public void OwnEndPlayerDefense(bool success)
    {
        // Invoke finds the method by name, so SimulateEnemyTurn must keep that exact name. The
        // one-second delay applies whatever the defense outcome.
        Invoke("SimulateEnemyTurn", 1f);
    }

    public void OwnAttackCombo(int type)
    {
    }

    public void OwnAttackSuccess(int type)
    {

    }
    //------------------------------------------------------------

    public string OwnEndMatch(bool win)
    {
        string ending = null;
        if (win)
        {
            PlayerPrefs.SetString("Match_Result", "Win");
            if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
            {
                PlayerPrefs.SetFloat("Survival_Life", matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints);
                survivalPoints += 1;
                PlayerPrefs.SetInt("SurvivalPoints", survivalPoints);
            }
            else if (PlayerPrefs.GetString("Mode", "Offline") == "Offline" && matchControllerFunctions.gameFighterGOP2.GetComponent<Character>().Type == CharacterTypeToPrefab.CharacterType.Moolk)
            {
                // Beating Moolk in story mode sets the result to StoryWin and returns an ending
                // name built from the player's character type, so a type named X gives "XEnding".
                PlayerPrefs.SetString("Match_Result", "StoryWin");
                ending = matchControllerFunctions.gameFighterGOP1.GetComponent<Character>().Type.ToString() + "Ending";
            }

        }
        else
        {
            PlayerPrefs.SetString("Match_Result", "Lose");
            if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
            {
                // A survival loss clears the carried life and submits the win count to the
                // Survival leaderboard.
                PlayerPrefs.DeleteKey("Survival_Life");
                Platform.ReportScore(survivalPoints, Leaderboards.Survival);
            }
        }
        return ending;
    }

    void onCompletePlayAnimations()
    {
        if (matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().LifePoints <= 0)
        {
            if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
            {
                // In Survival the player is healed by SURVIVALHEAL before the match-ending
                // coroutine starts.
                matchControllerFunctions.gameFighterGOP1.GetComponent<PlayerFighter>().LifePoints += matchControllerFunctions.SURVIVALHEAL;
            }
            StartCoroutine(matchControllerFunctions.EndMatch(true, 3f));
        }
        else
        {
            // The enemy's defense is zeroed before the player defends, and a fresh value is rolled
            // the next time the player gains control.
            matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = 0;
            matchControllerFunctions.ActivateDefense();
        }
    }

    private void SimulateEnemyDefense()
    {
        bool miss = false;
        int blockAny;
        float defenseAddance = 0;
        float defenseBase = matchControllerFunctions.BASE_DEFENSE_VALUE;
        defenseBase += matchControllerFunctions.DEFENSE_LEVEL_VALUE * matchControllerFunctions.gameFighterGOP2.GetComponent<Character>().Defense;
        // Base block chance in percent. Normal lowers it to 60, OhMyTeeth raises it to 80 and
        // IronFist keeps 70.
        int defenseChance = 70;

        switch (Difficulty)
        {
            case DifficultyType.Normal:
                defenseChance -= 10;
                break;
            case DifficultyType.OhMyTeeth:
                defenseChance += 10;
                break;
        }

        // Up to four blocks, stopping at the first miss. Each block first needs a roll of 1 to 99
        // within defenseChance. A quality roll of 1 to 25 then adds 0.1 times the block number, 26
        // to 75 adds 1 - (roll - 25) / 50, and 76 or more counts as a miss.
        for (blockAny = 1; blockAny <= 4 && !miss; blockAny++)
        {
            if (UnityEngine.Random.Range(1, 100) <= defenseChance)
            {
                int hitSuccess = UnityEngine.Random.Range(1, 100);
                if (hitSuccess <= 25)
                {
                    defenseAddance += 0.1f * blockAny;
                }
                else if (hitSuccess <= 75)
                {
                    // Falls linearly from 0.98 at a roll of 26 to 0 at 75. For example, a roll of
                    // 50 adds 1 - 25/50 = 0.5.
                    defenseAddance += (1f - ((hitSuccess - 25) / 100f) * 2);
                }
                else
                {
                    miss = true;
                }
            }
            else
            {
                miss = true;
            }
        }
        Log.Debug("Enemy defense completed: " + defenseAddance.ToString());
        // Final defense = accumulated amount × (base + per-level value × enemy Defense stat) ×
        // 0.5, 1 or 1.5 by difficulty. For example, 1.2 accumulated with a total base of 10 on
        // IronFist gives 12.
        switch (Difficulty)
        {
            case DifficultyType.Normal:
                matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = (defenseAddance) * defenseBase * 0.5f;
                break;
            case DifficultyType.IronFist:
                matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = (defenseAddance) * defenseBase * 1f;
                break;
            case DifficultyType.OhMyTeeth:
                matchControllerFunctions.gameFighterGOP2.GetComponent<PlayerFighter>().DefenseValue = (defenseAddance) * defenseBase * 1.5f;
                break;
        }
    }

    private void SimulateEnemyTurn()
    {
        Action actionResult = null;
        Character enemyFighter = matchControllerFunctions.gameFighterGOP2.GetComponent<Character>();

        if (PlayerPrefs.GetString("Mode", "Offline") == "Survival")
        {
            actionResult = SimulateSurvival(enemyFighter);
        }
        else
        {
            switch (Difficulty)
            {
                case DifficultyType.Normal:
                    actionResult = SimulateNormal(enemyFighter);
                    break;
                case DifficultyType.IronFist:
                    actionResult = SimulateIron(enemyFighter);
                    break;
                case DifficultyType.OhMyTeeth:
                    actionResult = SimulateMyTeeth(enemyFighter);
                    break;
            }
        }

        matchControllerFunctions.CalculatePlayerDamage(actionResult);
        // Damage is applied first. The enemy's animations then play, and EnablePlayerControl runs
        // when they finish.
        matchControllerFunctions.PlayEnemyAnimations(actionResult.Animations, matchControllerFunctions.EnablePlayerControl);
    }

    //-----------------------Enemy firing logic ----------------------
    private Action SimulateNormal(Character fighter){
        // Range(0, 100) yields 0 to 99, so the split is 60% single, 10% double and 30% defender.
        // Range(1, 3) yields only 1 or 2, so Normal never uses the special single attack.
        Action action = new Action();
        var probs = UnityEngine.Random.Range(0, 100);
        if (probs < 60)
        { // primary atk 60%
            _GetSingleAttack(fighter, UnityEngine.Random.Range(1, 3), ref action);
        } else if (probs < 70)
        { // double atk 10%
            _GetDoubleAttack(fighter, ref action);
        } else
        { // defender
            _GetSingleAttack(fighter, -1, ref action);
        }
        return action;
    }

    /// <summary>
    /// Split over 0 to 99: 50% single attack (any of 1 to 3), 30% double, 15% defender and 5%
    /// triple.
    /// </summary>
    private Action SimulateIron(Character fighter)
    {
        Action action = new Action();

        var probs = UnityEngine.Random.Range(0, 100);
        if (probs < 50)
        {
            _GetSingleAttack(fighter, UnityEngine.Random.Range(1, 4), ref action);
        } else if (probs < 80)
        {
            _GetDoubleAttack(fighter, ref action);
        } else if (probs < 95)
        {
            _GetSingleAttack(fighter, -1, ref action);
        } else
        {
            _GetTripleAttack(fighter, ref action);
        }
        return action;
    }

    /// <summary>
    /// Split over 0 to 99: 40% single, 50% double, 5% triple and 5% defender.
    /// </summary>
    private Action SimulateMyTeeth(Character fighter)
    {
        Action action = new Action();

        var probs = UnityEngine.Random.Range(0, 100);
        if (probs < 40)
        {
            _GetSingleAttack(fighter, UnityEngine.Random.Range(1, 4), ref action);
        } else if (probs < 90)
        {
            _GetDoubleAttack(fighter, ref action);
        } else if (probs < 95)
        {
            _GetTripleAttack(fighter, ref action);
        } else
        {
            _GetSingleAttack(fighter, -1, ref action);
        }
        return action;
    }

    /// <summary>
    /// Only reached from Survival at level 10 or above, so level_bonus is 0 or more. Each level
    /// above 10 moves ten points from singles, then from doubles, to triples. At level 10 the split
    /// is 5% defender, 40% single, 50% double and 5% triple, and at level 12 it is 5%, 20%, 50% and
    /// 25%. From level 14 singles vanish, and from level 19 all but the 5% defender are triples.
    /// </summary>
    private Action SimulateDeadly(Character fighter)
    {
        Action action = new Action();

        var probs = UnityEngine.Random.Range(0, 100);
        var level_bonus = (fighter.RealLevel - 10) *10;
        if (probs < 5)
        {
            _GetSingleAttack(fighter, -1, ref action);
        } else if ( level_bonus < 40 && probs < 45-level_bonus)
        {
            _GetSingleAttack(fighter, UnityEngine.Random.Range(1, 4), ref action);
        } else if (level_bonus < 90 && probs < 95 - level_bonus)
        {
            _GetDoubleAttack(fighter, ref action);
        }
        else
        {
            _GetTripleAttack(fighter, ref action);
        }
        return action;
    }

    private Action SimulateSurvival(Character fighter)
    {
        // Below level 4 uses the Normal table, 4 to 6 IronFist, 7 to 9 OhMyTeeth, and 10 and up
        // SimulateDeadly.
        if (fighter.RealLevel < 4)
        {
            return SimulateNormal(fighter);
        } else if ( fighter.RealLevel < 7)
        {
            return SimulateIron(fighter);
        } else if (fighter.RealLevel < 10)
        {
            return SimulateMyTeeth(fighter);
        } else
        {
            return SimulateDeadly(fighter);
        }
    }

    /// <summary>
    /// Picks two different attacks from 1 to 3 and sets each one's damage. trying holds the
    /// previous pick, and starting it at 0 lets the first pick through without a reroll. Only the
    /// single combo animation is queued.
    /// </summary>
    private void _GetDoubleAttack(Character fighter, ref Action action)
    {
        var attacks = new System.Collections.Generic.List<string>();
        var n_jumps = 0;
        var trying = 0;
        while (n_jumps < 2)
        {
            var attack = UnityEngine.Random.Range(1, 4);
            while (trying == attack)
            {
                attack = UnityEngine.Random.Range(1, 4);
            }
            trying = attack;
            n_jumps++;
            _GetAttackDamage(attack, fighter, ref action);
        }
        attacks.Add("attack_combo2");
        action.Animations = attacks;
    }

    private void _GetTripleAttack(Character fighter, ref Action action)
    {
        var attacks = new System.Collections.Generic.List<string>();
        action.DamagePrimary = fighter.pointsPrimary;
        action.DamageSecondary = fighter.pointsSecondary;
        action.DamageSpecial = fighter.pointsSpecial;

        attacks.Add("attack_combo3");
        action.Animations = attacks;
    }

    private void _GetSingleAttack(Character fighter, int attack, ref Action action)
    {
        _GetAttackDamage(attack, fighter, ref action);
        // The defender case (-1) already got its damage and animation from the default branch of
        // _GetAttackDamage, so no animation is added here.
        if (attack != -1)
        {
            var attacks = new System.Collections.Generic.List<string>();
            attacks.Add("attack" + attack);
            action.Animations = attacks;
        }
    }

    /// <summary>
    /// Attacks 1 to 3 set only their own damage field and leave the others as they were. Any other
    /// value, passed as -1 for the defender, sets a fixed 1/0/0 damage and the attack1 animation.
    /// </summary>
    private void _GetAttackDamage(int attack, Character character, ref Action action)
    {
        switch (attack) { 
        case 1:
            action.DamagePrimary = character.pointsPrimary;
            break;
        case 2:
            action.DamageSecondary = character.pointsSecondary;
            break;
        case 3:
            action.DamageSpecial = character.pointsSpecial;
            break;
        default:
            action.DamagePrimary = 1;
            action.DamageSecondary = 0;
            action.DamageSpecial = 0;
            var attacks = new System.Collections.Generic.List<string>();
            attacks.Add("attack1");
            action.Animations = attacks;
            break;
        }
    }
    //-------------------------------------------------------
    #endregion
}
