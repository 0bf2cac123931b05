/*
 * Maps each button to the scene at the same index in scenes; a touch plays every button's tween in
 * reverse at once and loads that scene after a 0.2 second wait.
 */
using UnityEngine;
using System.Collections.Generic;
using Zaltavex.Util;

public class MenuButtonSelector : MonoBehaviour {

	public GameModeManager GameModeManager;
	public GameObject[] buttons;
	public string[] scenes;

	public void TouchMenuButton(GameObject buttonSelected)
	{
		for(var i=0; i<buttons.Length;i++)	
		{
			if(buttonSelected.Equals(buttons[i]))
			{	
				// An empty scene entry leaves that button inert.
				if(scenes[i] != string.Empty)
				{
					StartCoroutine(NextScene(scenes[i]));
					ReverseButtonsOnOut();
				}
			}
		}
	}

	private void ReverseButtonsOnOut()
	{
		foreach(GameObject button in buttons)
		{
			button.GetComponent<TweenTransform>().delay = 0;
			button.GetComponent<TweenTransform>().PlayReverse();
		}
	}

	private System.Collections.IEnumerator NextScene(string scene)
	{
		yield return new WaitForSeconds(0.2f);
		Application.LoadLevel(scene);
	}
	
	
}
