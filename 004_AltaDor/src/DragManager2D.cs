/*
 * Moves 2D objects by touch. Draggables are gathered once from the children at Start, so ones
 * added later are not seen. While idle, a touch that begins over a draggable collider starts a
 * drag bound to that finger. While dragging, only that finger moves the object, by its world-space
 * change each frame, until the touch ends or is canceled. Listeners are told through OnDragStarted
 * and OnDragEnded.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class DragDest2D : MonoBehaviour {
	public int		id;
}

public class DragManager2D : MonoBehaviour {
	public delegate void DragHandler(Draggable2D src);
	
	public event DragHandler OnDragStarted;
	public event DragHandler OnDragEnded;
	
	Draggable2D[]	draggables;
	Draggable2D		draggedObject;
	bool			dragging;
	int				dragFingerId;
	Vector2			dragCenter = Vector2.zero;
	
	void Start () {
		draggables = transform.GetComponentsInChildren<Draggable2D>();
	}
	
	void Update () {
		foreach (var touch in Input.touches) { // starting functionality
			var dragPosition = Camera.main.ScreenToWorldPoint(touch.position);
			Vector2 dragPos = new Vector2(dragPosition.x, dragPosition.y);
			if(dragging) { // dragging object
				// Any other finger is ignored while a drag is running.
				if(touch.fingerId != dragFingerId) continue;
				if(touch.phase == TouchPhase.Ended 
				|| touch.phase == TouchPhase.Canceled) { // stop drag
					if(dragging) {
						OnStopDrag(dragPos);
					}
				} else { // normal drag
					UpdateDrag(dragPos);
				}
				
			}
			else {
				Draggable2D dragThis = null;
				foreach(Draggable2D d in draggables) {
					if(d.GetComponent<Collider2D>().OverlapPoint(dragPos) && d.IsDraggable == true) {
						// Among overlapping draggables the highest SpriteRenderer sortingOrder
						// wins; on a tie the first one found stays.
						if(dragThis == null || dragThis.GetComponent<SpriteRenderer>().sortingOrder < d.GetComponent<SpriteRenderer>().sortingOrder)
							dragThis = d;
					}
				}

				if(touch.phase == TouchPhase.Began && dragThis) { // start drag
					dragFingerId = touch.fingerId;
					OnStartDrag (dragPos, dragThis);
				}
			}
		}
	}
	
	public void OnStartDrag(Vector2 touchPos, Draggable2D obj) {
		draggedObject = obj;
		dragCenter = touchPos;
		dragging = true;
		draggedObject.OnStartDrag(dragCenter);
		if(OnDragStarted != null)
			OnDragStarted(draggedObject);
	}
	
	public void OnStopDrag(Vector2 touchPos) {
		if(OnDragEnded != null)
			OnDragEnded(draggedObject);
		draggedObject.OnStopDrag(dragCenter);
		draggedObject = null;
		dragging = false;
	}
	
	public void UpdateDrag(Vector2 touchPos) {
		// The object moves by the change since the last frame: from (1,1) to (1.5,2) it shifts by
		// (0.5,1).
		Vector2 distance = touchPos - dragCenter;
		dragCenter += distance;
		draggedObject.transform.position += new Vector3(distance.x, distance.y, 0.0f);
		draggedObject.UpdateDrag(distance);
	}
}
