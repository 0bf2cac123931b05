/*
 * One cell of a combo grid that can flip to reveal an icon. FlipTile plays the rotation tween and
 * swaps the sprite once the tile passes 270 degrees around y or OnFlipEnded reports the tween's
 * end. ShowTile swaps the sprite without animation, and ShowTileAnimation turns the tile in
 * 10-degree steps after a delay.
 */
using UnityEngine;
using System.Collections;

public class Tile : MonoBehaviour {
    public bool Pressed;
    public int Position;
    public UISprite iconSprite;

    bool TweenFlipEnded = false;

    public TweenRotation tweenRotation;

    public GameObject flashObject;

    // Use this for initialization
    void Start () {
        Pressed = false;
    }

    /// <summary>
    /// Runs as a coroutine; it does nothing unless variables.playing is true, and Pressed lets a
    /// tile flip only once.
    /// </summary>
    public IEnumerator FlipTile(Variables variables, string spriteName)
    {
        if (variables.playing)        
        {
            if (!Pressed)
            {
                Pressed = true;

                bool spriteSwitched = false;
                tweenRotation.ResetToBeginning();
                tweenRotation.Play();
                // Waits frame by frame until the tile turns past 270 degrees or the tween end is
                // signalled.
                while (transform.rotation.eulerAngles.y < 270f && !TweenFlipEnded)
                {
                    yield return null;
                }
                spriteSwitched = true;

                //Solution for the 'perfect' edge in UISpine
                Vector3 initialScale = transform.localScale;
                if (iconSprite != null)
                {
                    iconSprite.spriteName = spriteName;
                    iconSprite.MarkAsChanged();
                }
                transform.localScale = initialScale;
            }
        }
    }

    public void OnFlipEnded()
    {
        TweenFlipEnded = true;
    }

    public IEnumerator ShowTileAnimation(float delay)
    {
        yield return new WaitForSeconds(delay);

        // eulerAngles.y lies in 0..360; starting from 0, the loop takes 19 frames and ends at 190.
        while (gameObject.transform.rotation.eulerAngles.y <= 180f)
        {
            gameObject.transform.Rotate(0, 10, 0);
            yield return null;
        }
    }

    public void ShowCombo()
    {
        if (flashObject != null)
        {
            flashObject.SetActive(true);
        }
    }

    public void ShowTile(string spriteName)
    {
        //Solution for the 'perfect' edge in UISpine
        Vector3 initialScale = transform.localScale;
        if (iconSprite != null)
        {
            iconSprite.spriteName = spriteName;            
        }
        transform.localScale = initialScale;
    }

}
