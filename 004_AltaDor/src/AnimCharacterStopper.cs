/*
 * Switches the first Animator found on this object or its children to the "idle" state.
 */
using UnityEngine;

public class AnimCharacterStopper : MonoBehaviour {

	public void ReturnToIdle () 
	{
		gameObject.GetComponentInChildren<Animator>().Play("idle");
	}

}
