/*
 * Two seconds after Initialize, loads the Tutorial scene if the stored firstTimeTutorial flag was
 * still 0, then sets the flag to 1 so this happens once.
 */
using UnityEngine;

public class FirstTimeShowTutotial : MonoBehaviour 
{
	private int showTutorial = 0;

	public void Initialize()
	{
		showTutorial = PlayerPrefs.GetInt("firstTimeTutorial", 0);
		Invoke("ShouldShowTutorial", 2);
	}

	void ShouldShowTutorial()
	{
		if(showTutorial == 0)
		{
			//First time ever playing, show tutorial
			Application.LoadLevel("Tutorial");
			PlayerPrefs.SetInt("firstTimeTutorial", 1);
		}
	}
}
