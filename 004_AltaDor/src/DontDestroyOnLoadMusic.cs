using UnityEngine;

public class DontDestroyOnLoadMusic : MonoBehaviour 
{
	void Start () 
	{
		if (!FindObjectOfType<DontDestroyOnLoadMusic>().GetComponent<AudioSource>().isPlaying) 
        {
			GetComponent<AudioSource>().Play();
			DontDestroyOnLoad (gameObject);
		}
	}
}
