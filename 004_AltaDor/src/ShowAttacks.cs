/*
 * Shows the player's three saved combos as grids of tiles. Each list of indices from player prefs
 * is laid out over 25 tile slots: marked slots get the move's sprite and the rest are made
 * transparent. The visible tiles are then shifted so that their bounding box is centred, and the
 * remember slider is given the 10-second wait.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;
using Zaltavex.Util;

public class ShowAttacks : MonoBehaviour
{
    private const float WAIT_SECONDS = 10;    

    private IList<int> _movementPrimary;
    private IList<int> _movementSecondary;
    private IList<int> _movementSpecial;

    public Tile tile;

    public string sprite_punch;
    public string sprite_kick;
    public string sprite_special;
    public string sprite_alpha;

    public UIGrid primaryGrid;
    public UIGrid secondaryGrid;
    public UIGrid specialGrid;

    // Use this for initialization
    public void OwnStart()
    {
		ShowPlayerCombos ();
    }

    private void ShowPlayerCombos()
    {
		_movementPrimary = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementPrimary");
		_movementSecondary = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementSecondary");
		_movementSpecial = PuppyPlayerPrefs.Deserialize<IList<int>> ("p1_movementSpecial");
		RetrieveCombo (_movementPrimary, sprite_punch, primaryGrid);
		RetrieveCombo (_movementSecondary, sprite_kick, secondaryGrid);
		RetrieveCombo (_movementSpecial, sprite_special, specialGrid);
		
		FindObjectOfType<RememberSlider> ().SetRememberSliderValues (WAIT_SECONDS);
    }

    /// <summary>
    /// Every slot gets a tile, so the grid keeps its 25-cell shape; only indices 0 to 24 in
    /// movement can be shown.
    /// </summary>
    private void RetrieveCombo(IList<int> movement, String spritename, UIGrid grid)
    {
        const int MAX_TILES = 25;
        List<Tile> _combo = new List<Tile>();   
        for (int k = 0; k < MAX_TILES; k++)
        {
            Tile go = Instantiate(tile, Vector3.zero, Quaternion.identity);

            if (movement.Contains(k))
            {
                go.GetComponent<UISprite>().spriteName = spritename;
                _combo.Add(go);
            }
            else
            {
                // Unmarked tiles stay in the grid as invisible spacers.
                go.GetComponent<UISprite>().spriteName = sprite_alpha;
                go.GetComponent<UISprite>().alpha = 0;
            }

            grid.AddChild(go.transform);
            go.transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }

        RelocateCombo(_combo);
    }

    /// <summary>
    /// Shifts the tiles by minus the midpoint of their extremes. For x from 0 to 200 the midpoint
    /// is 100, so the tiles move to -100..100. Z is forced to 0.
    /// </summary>
    private void RelocateCombo(List<Tile> tiles)
    {
        var xPositions = tiles.Select(x => x.transform.localPosition.x).ToArray();
        var yPositions = tiles.Select(x => x.transform.localPosition.y).ToArray();

        // X
        float deltaX = (Mathf.Max(xPositions) + Mathf.Min(xPositions)) / 2;
        deltaX = -deltaX;

        // Y
        float deltaY = (Mathf.Max(yPositions) + Mathf.Min(yPositions)) / 2;
        deltaY = -deltaY;

        foreach (Tile tile in tiles)
        {
            tile.transform.localPosition = new Vector3(tile.transform.localPosition.x + deltaX, tile.transform.localPosition.y + deltaY, 0);
        }
    }
}
