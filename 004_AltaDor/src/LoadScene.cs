/*
 * Loads SceneToLoad immediately or after Delay seconds, and skips the load when the name is null
 * or empty.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour 
{
	public string SceneToLoad;
	public float Delay;
	
	public void LoadBuiltInScene()
	{
		if(!string.IsNullOrEmpty(SceneToLoad))
		{
			Application.LoadLevel(SceneToLoad);
		}		
	}
	
	public void LoadWithBuiltInOffset()
	{
		Invoke("LoadBuiltInScene", Delay);
	}
}
