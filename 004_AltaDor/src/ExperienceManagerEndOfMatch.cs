/*
 * Shows the last-played character's name, level and experience after a match, then animates the
 * experience slider from its value before the match to its current value. Awake loads the
 * character and starts the coroutine. The coroutine uses the stored "XpGainedLastCombat" to find
 * the starting point, and plays a Wwise sound while the bar fills when experience was gained.
 */
using UnityEngine;
using System.Collections;
using static CharacterTypeToPrefab;

public class ExperienceManagerEndOfMatch : MonoBehaviour
{

    public UILabel fighterLabel;
    public UILabel LevelLabel;
    public UILabel ExpLabel;

    public UISlider ExperienceSlider;

    public CharacterLoader CharacterLoader;
    Character character;

    void Awake()
    {
        CharacterType lastCharacterType = Zaltavex.Util.PuppyPlayerPrefs.Deserialize<CharacterType>("PlayerCharacterType");
        character = CharacterLoader.LoadFromPlayerPrefs(lastCharacterType);

        fighterLabel.text = lastCharacterType.ToString();
        LevelLabel.text = Localization.Get("LEVEL") + " " + character.RealLevel.ToString();

        // Points needed for the level are level*(25+3*level), so level 4 needs 4*37=148.
        float totalLevelExperience = (character.RealLevel) * (25 + (3 * character.RealLevel));
        float characterExperience = character.Experience - PlayerPrefs.GetInt("XpGainedLastCombat", 0);
        ExpLabel.text = System.Math.Round(characterExperience) + " / " + System.Math.Round(totalLevelExperience) + " PX";
        // This raw value is replaced with a 0–1 fraction by the coroutine before its first yield.
        ExperienceSlider.value = characterExperience;

        AnimateExperienceSlider(0); //no delay, because it's not an overlay scene
    }

    public void AnimateExperienceSlider(float delay)
    {
        StartCoroutine(AnimateSliderCoroutine(delay));
    }

    IEnumerator AnimateSliderCoroutine(float delay)
    {
        int xpGained = PlayerPrefs.GetInt("XpGainedLastCombat", 0);
        
        uint id = 0;
        if( xpGained > 0 )
        {
            // The playing id is kept so that this one sound can be stopped once the bar finishes.
            id = AkSoundEngine.PostEvent("Play_Menu_TeethPoints",gameObject);
        }
        
        float totalLevelExperience = (character.RealLevel) * (25 + (3 * character.RealLevel));

        // Slider values are fractions of the level total. With 148 needed, 100 experience and 37
        // gained, the bar starts at 63/148≈0.43 and aims for 100/148≈0.68.
        float oldCharacterExperience = (character.Experience - xpGained) / totalLevelExperience;
        ExperienceSlider.value = oldCharacterExperience;

        yield return new WaitForSeconds(delay);

        float newCharacterExperience = character.Experience / totalLevelExperience;

        // The bar moves 0.005 per frame, so a full bar takes 200 frames. The label turns the
        // fraction back into points.
        while (ExperienceSlider.value < newCharacterExperience)
        {
            ExperienceSlider.value += 0.005f;
            ExpLabel.text = System.Math.Round(ExperienceSlider.value * totalLevelExperience, 0) + " / " + System.Math.Round(totalLevelExperience) + " PX";
            yield return new WaitForEndOfFrame();
        }
        
        // A full bar shows the next level and resets to 0. The next line then sets the final
        // fraction anyway.
        if( ExperienceSlider.value >= 1.0f )
        {
            LevelLabel.text = "Level " + (character.RealLevel + 1);
            ExperienceSlider.value = 0.0f;
        }
        
        // Snaps the bar to the exact target, which removes any overshoot from the last 0.005 step.
        ExperienceSlider.value = newCharacterExperience;

        if( xpGained > 0 )
        {
            AkSoundEngine.StopPlayingID(id);
        }
        

    }
    
    void OnDestroy()
    {
        // This stops every Wwise sound, not just the one this script started.
        AkSoundEngine.StopAll();
    }

}
