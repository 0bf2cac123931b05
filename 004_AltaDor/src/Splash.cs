/*
 * Waits timeToLoad seconds, counted in scaled frame time. It then loads the next scene by build
 * index when nextSceneAsInt is not -1, and otherwise by the name in nextScene.
 */
using UnityEngine;
using System.Collections;

//Simple example of Splashscreen

public class Splash : MonoBehaviour {
	
	
	
	
	//Member Variables
	public float timeToLoad = 1.0f;
	public string nextScene = "Intro";
    public int nextSceneAsInt = -1;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(LoadScreen(timeToLoad));
	}
	
	public IEnumerator LoadScreen(float time)
	{
		float t = 0.0f;
		while(t < time)
		{
			t += Time.deltaTime;
			yield return null;
		}
		if(nextSceneAsInt != -1)
            Application.LoadLevel(nextSceneAsInt);
		else
			Application.LoadLevel(nextScene);
	}
}
