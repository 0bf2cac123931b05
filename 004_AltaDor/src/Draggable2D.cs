/*
 * While a drag runs, swaps this object's own SpriteRenderer for an optional drag sprite, and holds
 * the flag DragManager2D checks before it picks the object.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Draggable2D : MonoBehaviour {
	public int		id;
	public GameObject spriteOnDrag;
	private bool draggable = true;
	
	public void OnStartDrag (Vector2 touchPos) {
		if(spriteOnDrag != null) {
			GetComponent<SpriteRenderer>().enabled = false;
			spriteOnDrag.SetActive(true);
		}
	}
	
	public void UpdateDrag (Vector2 distance) {
	}
	
	public void OnStopDrag (Vector2 touchPos) {
		if(spriteOnDrag != null) {
			GetComponent<SpriteRenderer>().enabled = true;
			spriteOnDrag.SetActive(false);
		}
	}

	public bool IsDraggable {
		set { draggable = value; } 
		get { return draggable; }
	}
}
