/*
 * Loads the scene named in SceneToLoad when LoadMenu is called.
 */
using UnityEngine;

public class LoadMenuFromIntro : MonoBehaviour 
{
	public string SceneToLoad;

	public void LoadMenu()
	{
		Application.LoadLevel(SceneToLoad);
	}
}
