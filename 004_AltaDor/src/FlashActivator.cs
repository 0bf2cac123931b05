/*
 * Shows or hides one flash sprite object through two public methods.
 */
using UnityEngine;

public class FlashActivator : MonoBehaviour{
    public GameObject FlashSprite;

    public void ActivateFlash(){
        FlashSprite.SetActive(true);
    }

    public void DeactivateFlash(){
        FlashSprite.SetActive(false);
    }
}
