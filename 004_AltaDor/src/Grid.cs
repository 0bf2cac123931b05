/*
 * Builds and manages the five-by-five tile board under an NGUI grid. ShowBattleMatch first
 * destroys the leftover combo objects, then places 25 tile instances tagged with indices 0 to 24,
 * sizes them through GridSizeManager and lets the UIGrid lay them out. While variables.playing is
 * false the tiles are tinted gray, and EnlightenGrid turns them white again. Tiles are found again
 * by their stored Position, which is how FlashCombo highlights one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour 
{
    private float _startx;
    private float _starty;
    private float _tileLengthx;
    private float _tileLengthy;
    private bool _showingBatleGrid;
    public Variables variables;

    public GameObject tilePrefab;
    public UIGrid grid;
	// Use this for initialization
	void Start () 
    {
        // There is a 12% screen margin, and the grid spans 85% of the width and half the height in
        // five steps, so on a 1000 px width the tiles start at 120 with a 170 px step.
        _startx = Screen.width * 0.12f;
        _starty = Screen.height * 0.12f;
        _tileLengthx = Screen.width * 0.85f / 5;
        _tileLengthy = (float)(Screen.height * 0.5) / 5;
        _showingBatleGrid = false;
        
    }

    public Object CreateTile(int position, Sprite sprite)
    {
        // Position 7 gives x=2 and y=1, and y drives the horizontal offset, so the indices run up
        // each column.
        int x = position % 5;
        int y = (position - x) / 5;
        // The prefab itself is positioned and tagged before Instantiate, so the copy inherits both
        // values.
        var tile = tilePrefab;
        tile.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(_startx + y * _tileLengthx, _starty + x * _tileLengthy, 0));
        tile.GetComponent<Tile>().Position = position;
        return Instantiate(tile);
    }

    internal void ShowBattleMatch()
    {
        ShowBattleGrid();
    }

    private void ShowBattleGrid()
    {
        _showingBatleGrid = true;
        CleanCombos();
        PrintBattleGrid();
    }

    private void CleanCombos()
    {
        var golbj = GameObject.Find("comboPrimary");
        Destroy(golbj);
        golbj = GameObject.Find("comboSecondary");
        Destroy(golbj);
        golbj = GameObject.Find("comboSpecial");
        Destroy(golbj);
    }

    public void PrintBattleGrid()
    {
        for (int i = 0; i < 25; i++)
        {
            GameObject tile = PlaceTileBattleGrid(i);
            tile.name += i.ToString();
        }

        // Tiles are sized first, then laid out into cells; PlaceTileBattleGrid left each one at
        // the local origin.
        FindObjectOfType<GridSizeManager>().ResizeTiles();
        grid.Reposition();
        if (!variables.playing)
        {
            DarkenGrid();
        }
    }


    public void DarkenGrid()
    {
        // Every UISprite under the Grid_Tiles object's child UIGrid is recolored, including the
        // tiles' nested sprites.
        var tpanel = GameObject.Find("Grid_Tiles").GetComponentInChildren<UIGrid>();

        foreach(UISprite sprite in tpanel.GetComponentsInChildren<UISprite>())
        {
            sprite.color = Color.gray;
        }
    }

    public void EnlightenGrid()
    {
        var tpanel = GameObject.Find("Grid_Tiles").GetComponentInChildren<UIGrid>();

        foreach (UISprite sprite in tpanel.GetComponentsInChildren<UISprite>())
        {
            sprite.color = Color.white;
        }
    }

    private GameObject PlaceTileBattleGrid(int position)
    {
        var gameobj = tilePrefab;
        gameobj = Instantiate(gameobj);
        gameobj.GetComponent<Tile>().Position = position;
        // Reparenting keeps the world transform and so alters localScale, so the prefab's scale is
        // saved and then restored.
        var scale = gameobj.transform.localScale;
        gameobj.transform.parent = grid.transform;
        gameobj.transform.localPosition = Vector3.zero;
        gameobj.transform.localScale = scale;
        

        return gameobj;
    }

    public void RemoveGrid()
    {
        foreach (Transform xform in grid.GetChildList())
        {
            // DestroyImmediate removes the tiles at once rather than at frame end, so a rebuild in
            // the same frame starts from an empty grid.
            DestroyImmediate(xform.gameObject);
        }
    }

    public void HideGridForDefenseMinigame()
    {
        var tiles = grid.GetComponentsInChildren<Tile>();
        foreach (Tile tile in tiles)
        {
            DestroyImmediate(tile.gameObject);
        }
    }

    /// <summary>
    /// This coroutine does all its work before its first step ends.
    /// </summary>
    public IEnumerator FlashCombo(int position)
    {
        var tileObject = GObyPosition(position);
        var tile = tileObject != null ? tileObject.GetComponent<Tile>() : null;
        if (tile != null)
        {
            tile.ShowCombo();
        }

        yield break;
    }

    public GameObject GObyPosition(int position)
    {
        // Returns the first Tile in the scene whose Position matches, or null when there is none.
        for (int i = 0; i < FindObjectsOfType<Tile>().Length; i++)
        {
            var tile = FindObjectsOfType<Tile>()[i];
            if (tile.Position == position)
            {
                return tile.gameObject;
            }
        }
        return null;
    }
}
