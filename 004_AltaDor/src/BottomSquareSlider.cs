/*
 * Drives a row of UISprite squares that mark the selected character. The container slides one
 * fixed step per index moved. The newly selected square is enlarged and shown at full colour, and
 * the previous one is shrunk and greyed.
 */
using UnityEngine;

public class BottomSquareSlider : MonoBehaviour 
{
	public GameModeManager gameManager;
	private SelectCharacterAbstract selectCharacterScript;

	private const float _traslationUnit = 36;

	public GameObject SquareListContainer;

	private UISprite[] _squares;

	void Start()
	{
		_squares = SquareListContainer.GetComponentsInChildren<UISprite>();
		selectCharacterScript = gameManager.CurrentSelectCharacterMode;

		int indexSelectCharacter = selectCharacterScript.GetIndexOfCharacterSelected();

		// Start passes 0 as the previous index, so square 0 is dimmed and the container shifts
		// straight to the selected index. If the selection is 0, the second assignment
		// re-highlights that same square.
		ShowCurrentSquaresList(0, indexSelectCharacter);
	}

	public void ShowCurrentSquaresList(int indexBefore, int indexNext)
	{
		// Each step is 36 units to the left. Going from index 1 to 3 moves the container by
		// (3-1)*36*-1 = -72 on x.
		float moveTraslation = (indexNext - indexBefore) * _traslationUnit * -1;
		SquareListContainer.transform.localPosition = new Vector3(SquareListContainer.transform.localPosition.x + moveTraslation, SquareListContainer.transform.localPosition.y, SquareListContainer.transform.localPosition.z);

		UISprite spriteBefore = _squares[indexBefore];
		spriteBefore.height = 20;
		spriteBefore.width = 20;
		spriteBefore.color = new Color32(100,100,100,100);

		UISprite spriteNext = _squares[indexNext];
		spriteNext.height = 30;
		spriteNext.width = 30;
		spriteNext.color = new Color32(255,255,255,255);
	}
}
