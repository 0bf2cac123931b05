/*
 * Sequences the start of a match: generates combo movements, shows the attack preview, then after
 * ten seconds swaps to the game panel. It then evaluates turn order and shows the battle grid if
 * the match is playing.
 */
using UnityEngine;
using System.Collections;

public class GameControl : MonoBehaviour
{
    private const float WAIT_SECONDS = 10f;

    private Grid _grid;
    public ShowAttacks showAttacks;
    public MovementsGenerator movementsGenerator;
    public MatchControllerFunctions matchController;
    public Variables variables;
    public UIPanel gamePanel;
    public UIPanel showAttacksPanel;
    private bool _showOnAttacks;

    public int touchCounter;

    void Start()
    {
        showAttacks.gameObject.SetActive(false);
        movementsGenerator.GenerateComboMovements();
        // Turning the object off and back on around generation means it is enabled again only
        // after the combos exist.
        showAttacks.gameObject.SetActive(true);
        StartCoroutine(OwnStartShowAttacks(showAttacks));
    }

    public IEnumerator OwnStartShowAttacks(ShowAttacks showAttacks)
    {
        // Waits one frame after re-enabling ShowAttacks before calling its OwnStart.
        yield return null;
        _showOnAttacks = true;
        showAttacks.OwnStart();
        GCToShowBattleGrid();    
    }

    internal void GCToShowBattleGrid()
    {
        _grid = FindObjectOfType<Grid>();
        StartCoroutine(ToGridShowBattleGrid(_grid));
    }

    IEnumerator ToGridShowBattleGrid(Grid grid)
    {
        yield return new WaitForSeconds(WAIT_SECONDS);
        showAttacksPanel.gameObject.SetActive(false);
        gamePanel.gameObject.SetActive(true);
        variables.showingBattleGrid = true;
        _showOnAttacks = false;
        matchController.EvaluateTurnOrder();
        // The grid is shown only when EvaluateTurnOrder leaves the match in the Playing state.
        if(matchController.Playing)
           grid.ShowBattleMatch();
    }
}
