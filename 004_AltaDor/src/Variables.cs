/*
 * The attack board's state for one match, shared by the scene's scripts. MovementsGenerator fills the
 * free board indices, the three combos' packs, tile positions and sizes; MatchControllerFunctions
 * counts the tiles hit of each combo (-1 once completed), sums the turn's damage and sets playing;
 * GameControl sets showingBattleGrid once the grid is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class Variables : MonoBehaviour
{
    public bool playing;
    public bool showingBattleGrid;

    public List<int> availableIndex;

    public IList<int> movementPrimary;
    public IList<int> movementSecondary;
    public IList<int> movementSpecial;

    public Pack packPrimary;
    public Pack packSecondary;
    public Pack packSpecial;

    public float pointsPrimary;
    public float pointsSecondary;
    public float pointsSpecial;

    public int counterPrimary;
    public int counterSecondary;
    public int counterSpecial;

    public float totalDamage;
}
