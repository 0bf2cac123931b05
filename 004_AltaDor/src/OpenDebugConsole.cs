/*
 * Counts taps and, every clicksToOpen taps, activates the console object, but only when
 * GameConstants.ForceDebug is set.
 */
using UnityEngine;

public class OpenDebugConsole : MonoBehaviour {

	public GameObject console;
	private int clicks = 0;
	public int clicksToOpen = 5;

    public void AddClick(){
		clicks++;
		Debug.Log (clicks);
		if (clicks >= clicksToOpen) {
			clicks = 0;
			OpenConsole();
		}
	}

	public void OpenConsole(){
		if (GameConstants.ForceDebug)
			console.SetActive (true);
	}
}
