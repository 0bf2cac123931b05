/*
 * Plays this music and keeps it across scene loads only when no other instance is already playing,
 * so the music is not doubled.
 */
using UnityEngine;

public class DontDestroyOnLoadMusic : MonoBehaviour 
{
	void Start () 
	{
		if (!System.Array.Exists(FindObjectsOfType<DontDestroyOnLoadMusic>(), music => music != this && music.GetComponent<AudioSource>().isPlaying)) 
        {
			GetComponent<AudioSource>().Play();
			DontDestroyOnLoad (gameObject);
		}
	}
}
