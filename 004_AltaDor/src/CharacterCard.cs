using UnityEngine;

[ExecuteInEditMode()]
public class CharacterCard : MonoBehaviour 
{
	private Character _character;

	public GameObject charac;

	// Use this for initialization
	void Start () {
		GameObject instant = (GameObject) Instantiate (charac);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
