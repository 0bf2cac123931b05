/*
 * Confirming a character on this selection screen loads the SearchingMatch scene; the start hooks
 * do nothing.
 */
using UnityEngine;
using PuppySharedData;

public class SelectCharacter : SelectCharacterAbstract
{
    void Start()
    {
		
    }

    protected override void OwnStart()
    {
    }

	protected override void OwnConfirmCharacter()
    {
		Application.LoadLevel("SearchingMatch");
    }
}
