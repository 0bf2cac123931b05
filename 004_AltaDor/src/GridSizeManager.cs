/*
 * Makes each cell 90% of the backing widget's width divided by five, so a width of 500 gives 90.
 * Start sets the UIGrid cell size, and ResizeTiles applies it to every child sprite, truncating it
 * to whole pixels.
 */
using UnityEngine;

public class GridSizeManager : MonoBehaviour {

    public UIWidget gridSprite;
    public UIGrid gridController;
    private float _tileSize;

	// Use this for initialization
	void Start () 
    {
        _tileSize = gridSprite.width*0.9f / 5;
        gridController.cellWidth = _tileSize;
        gridController.cellHeight = _tileSize;
	}
	

    public void ResizeTiles()
    {
        foreach (var sprite in GetComponentsInChildren<UISprite>())
        {
            sprite.autoResizeBoxCollider = true;
            sprite.width = (int) _tileSize;
            sprite.height = (int) _tileSize;
         }
        
    }
}
