/*
 * Shows a countdown. SetRememberSliderValues resets the count and starts a coroutine that, for
 * each whole second, drains the radial sprite from full to empty, plays a countdown sound, refills
 * the sprite and lowers the label by one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RememberSlider : MonoBehaviour {

    public UILabel rememberLabel;
    public UISprite rememberSprite;
    private float secondsToWait;
    private float secondsElapsed;

    public void SetRememberSliderValues(float secondsToWait)
    {
        secondsElapsed = 0;
        this.secondsToWait = secondsToWait;
        rememberLabel.text = (secondsToWait - secondsElapsed).ToString();
        StartCoroutine(ReduceRadialSlider());
    }

    IEnumerator ReduceRadialSlider()
    {
        for (int i = 0; i < secondsToWait; i++)
        {                
            float tparam = 0f;
            // Lerp(1, 0, t) equals 1 - t, so the fill drops below 0.01 after about 0.99 seconds of
            // accumulated frame time.
            while (rememberSprite.fillAmount >= 0.01f)
            {
                tparam += Time.deltaTime;
                rememberSprite.fillAmount = Mathf.Lerp(1f, 0f, tparam);
                yield return null;
            }
            // With 10 seconds this holds only for i = 9, so the last tick plays the final sound.
            // No sound plays when SoundDisabled is nonzero.
            if (i >= secondsToWait - 1.9)
            {                
                if (PlayerPrefs.GetInt("SoundDisabled", 0) == 0)
                    AkSoundEngine.PostEvent("Play_Menu_Countdown1", this.gameObject);
            }
            else
            {
                if (PlayerPrefs.GetInt("SoundDisabled", 0) == 0)
                    AkSoundEngine.PostEvent("Play_Menu_Countdown10to2", this.gameObject);
            }

            secondsElapsed++;
            rememberSprite.fillAmount = 1f;
            rememberLabel.text = (secondsToWait - secondsElapsed).ToString();
            yield return null;
        }
    }
}
