/*
 * Detects horizontal swipes from mouse or touch input and reports them through the static
 * swipeEvent, which all instances share. A movement counts when its speed exceeds 1000 pixels per
 * second; for example, 300 pixels in 0.2 seconds gives 1500.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour 
{
	public static SwipeEvent swipeEvent;
    private float timeBefore;

    public enum SwipeDirection
    {
		Left = -1, 
        Right = 1
    }

    public delegate void SwipeEvent(SwipeDirection direction);
    Vector2 initTouchPos;
	Vector2 firstPressPos;
	bool swipeEnded = false;

	void Update ()
	{
		MouseEditorSwipe();
		MobileTouchSwipe();
	}

	void MouseEditorSwipe()
	{
		if(Input.GetMouseButtonDown(0))
		{
			firstPressPos = (Vector2)Input.mousePosition;
			timeBefore = Time.time;
		}

		if(Input.GetMouseButtonUp(0))
		{
			var touchPosition = (Vector2)Input.mousePosition;
			EvaluateSpeed(firstPressPos, touchPosition);
		}
	}

	void MobileTouchSwipe()
	{
		// track all touch events
		int fingerNumber = 0;
		foreach(Touch touch in Input.touches)
		{
			if (touch.phase == TouchPhase.Began)
			{
				swipeEnded = false;
				initTouchPos = touch.position;
			}

			// now check all touches if there were at least one swiping
			if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled && !swipeEnded) 
			{
				// Blocks further evaluation until a new touch begins.
				swipeEnded = true;
				fingerNumber++;

				// The outer check already excludes Ended, so this fires only for the first counted
				// touch while it moves.
				if (fingerNumber == 1 && touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended) 
				{
					var touchPosition = touch.position;
					EvaluateSpeed(initTouchPos, touchPosition);
				}
			}
		}
	}

	void EvaluateSpeed(Vector2 positionBefore, Vector2 positionAfter)
	{
		Vector2 direction = (positionAfter - positionBefore).normalized;
		float distance = Vector2.Distance(positionBefore, positionAfter);

		float timeAfter = Time.time;
		
		// The start time comes from timeBefore, which only the mouse path sets.
		float timeDelta = (timeAfter - timeBefore);

		float speed = distance / timeDelta;

		if(speed > 1000)
		{
			// Rightward motion raises Left and leftward motion raises Right; purely vertical
			// motion raises nothing.
			if(Vector2.Dot(direction, Vector2.right) > 0 && swipeEvent != null)
			{
				swipeEvent(SwipeDirection.Left);
			}
			if(Vector2.Dot(direction, -Vector2.right) > 0 && swipeEvent != null)
			{
				swipeEvent(SwipeDirection.Right);
			}
		}
	}
}
