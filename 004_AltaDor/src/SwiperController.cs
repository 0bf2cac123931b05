/*
 * Turns fast horizontal mouse or touch drags into steps through the character list of the current
 * select-character mode. Each gesture's start and end positions go to EvaluateSpeed, which picks a
 * direction. SwipeCharacter then moves the selected index by one with wrap-around, asks the
 * selection to rebuild its display, and raises swipeEvent. All input is ignored once the selection
 * reports selectedFinished.
 */
using UnityEngine;

public class SwiperController : MonoBehaviour {

    public enum SwipeDirectionEnum
    {
        /// <summary>
        /// The values are the index step: -1 moves back one character and 1 moves forward.
        /// </summary>
        Left = -1,
        Right = 1
    }

    public SwipeDirectionEnum RightDirection = SwipeDirectionEnum.Right;
    public SwipeDirectionEnum LeftDirection = SwipeDirectionEnum.Left;

    public delegate void SwipeEvent(bool enabled);
    public SwipeEvent swipeEvent;

    public GameModeManager gameMode;
    private SelectCharacterAbstract selectCharacter;
    private CharacterTypeToPrefab characterTypeToPrefab;
    


	void Start ()
	{
        // Update dereferences selectCharacter every frame, so gameMode must already hold the
        // select-character mode here.
        selectCharacter = gameMode.CurrentSelectCharacterMode;
        characterTypeToPrefab = FindObjectOfType<CharacterTypeToPrefab>();
    }
	
	
	private void Update ()
	{
        MouseEditorSwipe();
        MobileTouchSwipe();
    }
	
	private float timeBefore;
	private Vector2 initTouchPos;

	private Vector2 firstPressPos;
    private bool swipeEnded;
    private void MouseEditorSwipe()
    {
        if (!selectCharacter.selectedFinished)
        {
            if (Input.GetMouseButtonDown(0))
            {
                firstPressPos = Input.mousePosition;
                // timeBefore is set only here, and EvaluateSpeed also uses it as the start time
                // for touch gestures.
                timeBefore = Time.time;
            }
            //Calculate distance
            if (Input.GetMouseButtonUp(0))
            {
                Vector2 secondpressPos = Input.mousePosition;
                EvaluateSpeed(firstPressPos, secondpressPos);
            }
        }
    }

    void MobileTouchSwipe()
    {
        int fingerNumber = 0;
        if (!selectCharacter.selectedFinished)
        {
            foreach (Touch t in Input.touches)
            {
                if (t.phase == TouchPhase.Began)
                {
                    swipeEnded = false;
                    initTouchPos = t.position;
                }
                // swipeEnded lets this block run at most once per touch that began; && binds
                // tighter than ||, so the test reads (first finger and Moved) or Ended.
                if(t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled && !swipeEnded)
                {
                    swipeEnded = true;
                    fingerNumber++;
                    if(fingerNumber == 1 && t.phase == TouchPhase.Moved || t.phase == TouchPhase.Ended)
                    {
                        Vector2 finalTouch = t.position;
                        EvaluateSpeed(initTouchPos, finalTouch);
                    }
                }
            }
        }
    }

    void EvaluateSpeed(Vector2 positionBefore, Vector2 positionAfter)
    {
        //Get distance
        Vector2 direction;
        float distance;
        float timeAfter = Time.time;
        float deltaTime; 
        float speed;
        
        direction = (positionAfter - positionBefore).normalized;
        distance = Vector2.Distance(positionBefore, positionAfter);
        deltaTime = timeAfter - timeBefore;
        // Speed is in screen pixels per second; only gestures faster than 1000 count.
        speed = (distance/deltaTime);
        
        if(speed > 1000)
        {
            // A rightward drag steps back through the list and a leftward drag steps forward; a
            // purely vertical drag has a dot product of 0 and does nothing.
            if(Vector2.Dot(direction, Vector2.right) > 0)
            { 
                SwipeCharacter(SwipeDirectionEnum.Left);
            }
            if(Vector2.Dot(direction, -Vector2.right) > 0)
            { 
                SwipeCharacter(SwipeDirectionEnum.Right);
            }
        }
    }

    public void SwipeCharacter(SwipeDirectionEnum swipeDirection)
    {
        int swipeDirectionValue = (int)swipeDirection;
        int currentItemSelected = selectCharacter.GetIndexOfCharacterSelected();
        
        // Wraps at both ends: with 5 characters, index 0 stepping -1 gives 4, and index 4 stepping
        // +1 gives 0.
        int nextItem = currentItemSelected + swipeDirectionValue;
        if(nextItem < 0)
        {
            nextItem = characterTypeToPrefab.characters.Count - 1;
        }else if (nextItem >= characterTypeToPrefab.characters.Count)
        {
            nextItem = 0;
        }
        
        selectCharacter.ChangeCharacterWhenSwipe(nextItem);
        selectCharacter.ShowCharacterInfo();
        
        if (swipeEvent != null)
        {
            swipeEvent(true);
        }
    }
}
