/*
 * Each frame, also in the editor, copies the parent Renderer's sorting layer and order onto this
 * Renderer so a child draws with its parent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetSortingLayer : MonoBehaviour {
	void Update () 
	{
		if(GetComponent<Renderer>().sortingLayerID != transform.parent.GetComponent<Renderer>().sortingLayerID) {
			GetComponent<Renderer>().sortingLayerID = transform.parent.GetComponent<Renderer>().sortingLayerID;
		}
		if(GetComponent<Renderer>().sortingOrder != transform.parent.GetComponent<Renderer>().sortingOrder) {
			GetComponent<Renderer>().sortingOrder = transform.parent.GetComponent<Renderer>().sortingOrder;
		}
	}
}
