/*
 * Turns touches that start on this object's 2D collider into touch, slide and long-touch events.
 * Update follows one finger at a time through buttonFingerId. OnBeginTouch claims a finger whose
 * start point hits the collider, OnContinueTouch may fire one started event after
 * waitTimeForDecideTouch seconds, and OnEndTouch fires the finishing event and frees the finger.
 * startTouch, touchTime and the two recognized flags are shared by these steps and reset on each
 * claim.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class GestureRecognizer : MonoBehaviour
{
    public delegate void SlideHandler(Vector2 slideDistance, bool started);
    public delegate void TouchHandler(Vector2 position, bool started);
    public delegate void LongTouchHandler(Vector2 position, float time);

    /// <summary>
    /// Pixels, or a fraction of screen width when usePercentage is set. It is converted to
    /// realPixelThreshold only in Start, so later changes through PixelsThreshold don't alter it.
    /// </summary>
    public float pixelsThreshold = 25;
    public bool recognizeSlide = false;
    public bool recognizeTouch = false;
    public bool recognizeLongTouch = false;
    public float longTouchTime = 0.1f;
    /// <summary>
    /// Hold time that must pass before a tap or slide is decided while the finger is down. At
    /// release it also separates quick taps from held ones.
    /// </summary>
    public float waitTimeForDecideTouch = 0.5f;
    public bool usePercentage = false;

    public Camera guiCamera = null;

    public event SlideHandler onSlide;
    public event TouchHandler onTouch;
    public event LongTouchHandler onLongTouch;

    // local vars
    Vector3 startTouch;
    float touchTime;
    bool touchRecognized = false;
    bool slideRecognized = false;
    int realPixelThreshold;

    /// <summary>
    /// -1 means no finger is tracked. Otherwise only this finger's moves and release are handled.
    /// </summary>
    int buttonFingerId = -1;

    // Use this for initialization
    void Start()
    {
        if (guiCamera == null)
        {
            guiCamera = Camera.main;
        }

        realPixelThreshold = (int)pixelsThreshold;

        // Example: 0.05 on a 1080-pixel-wide screen gives (int)54.0 = 54 pixels.
        if(usePercentage)
        {
            realPixelThreshold = (int)(Screen.width * pixelsThreshold);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch[] touches = Input.touches;
            foreach (Touch touch in touches)
            {
                if (buttonFingerId == -1) // New touch
                {
                    OnBeginTouch(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
                    continue;
                }

                if (buttonFingerId == touch.fingerId)
                {
                    if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                    {
                        OnContinueTouch(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
                        continue;
                    }
                }

                if (buttonFingerId == touch.fingerId)
                {
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        Debug.Log("Ending touch on: " + name);
                        OnEndTouch(new Vector3(touch.position.x, touch.position.y, 0), touch.fingerId);
                    }
                }
            }
        }
    }

    void OnContinueTouch(Vector3 pos, int touchId)
    {
        Vector3 dif = pos - startTouch;
        float continueTime = Time.realtimeSinceStartup - touchTime;

        if (continueTime > waitTimeForDecideTouch)
        {
            // Only one started event fires per touch, since either flag blocks later frames. With
            // a 25-pixel threshold, an offset of (10, -20) is a tap and (30, 0) is a slide.
            // Exactly 25 on an axis, with no axis over, is neither.
            if (!touchRecognized && !slideRecognized)
            {
                if (recognizeTouch && Mathf.Abs(dif.x) < realPixelThreshold && Mathf.Abs(dif.y) < realPixelThreshold)
                {
                    if (!touchRecognized)
                    {
                        touchRecognized = true;
                        if (onTouch != null)
                        {
							Debug.Log ("Sending touch");

                            onTouch(pos, true);

                        }
                    }
                }
                else if (recognizeSlide)
                {
                    if (Mathf.Abs(dif.x) > realPixelThreshold || Mathf.Abs(dif.y) > realPixelThreshold)
                    {
                        if (!slideRecognized)
                        {
                            slideRecognized = true;
                            if (onSlide != null)
                            {
								Debug.Log ("Sending slide");

                                onSlide(new Vector2(dif.x, dif.y), true);

                            }
                        }
                    }
                }
            }
        }
    }

    void OnBeginTouch(Vector3 pos, int touchId)
    {
        // The hit test runs in world space through guiCamera. A miss changes no state, so the
        // finger stays unclaimed.
        Vector3 wp = guiCamera.ScreenToWorldPoint(pos);
        if (GetComponent<Collider2D>().OverlapPoint(new Vector2(wp.x, wp.y)))
        {
            Debug.Log("Starting new touch on: " + name);
            touchRecognized = false;
            slideRecognized = false;

            touchTime = Time.realtimeSinceStartup;
            startTouch = pos;
            buttonFingerId = touchId;

        }
    }

    void OnEndTouch(Vector3 pos, int touchId)
    {
        if(touchId == buttonFingerId)
        {
			Vector3 dif = pos - startTouch;
			float touchedTime = Time.realtimeSinceStartup - touchTime;

			// A release past the threshold is a slide unless a tap was already reported while the
			// finger was held. A slide frees the finger and skips the touch checks below.
			if(recognizeSlide && !touchRecognized)
			{
				if(Mathf.Abs(dif.x) > realPixelThreshold || Mathf.Abs(dif.y) > realPixelThreshold)
				{
					Debug.Log("Slide on: " + dif);
					
					onSlide(new Vector2(dif.x, dif.y), false);

					buttonFingerId = -1;

					return;
				}
			}

			// With the defaults, a 0.3 s release is a long touch when recognizeLongTouch is on.
			// Otherwise, with recognizeTouch, 0.3 < 0.5 sends both tap events via the coroutine,
			// and a 0.7 s release sends only the ending one.
			if(touchedTime >= longTouchTime && recognizeLongTouch)
			{
				onLongTouch(new Vector2(startTouch.x, startTouch.y), touchedTime);
			}
			else if(recognizeTouch)
			{
				if(touchedTime < waitTimeForDecideTouch)
				{
					Debug.Log("Launching StartEnd onTouch event");
					StartCoroutine(startEndTouchCoroutine());
				}
				else
				{
					Debug.Log ("Launching onTouch end event");
					onTouch(new Vector2(startTouch.x, startTouch.y), false);
				}
				
                
			}

			buttonFingerId = -1;
        }
    }

    /// <summary>
    /// Sends the start and end tap events waitTimeForDecideTouch seconds apart, matching the pair a
    /// held touch produces.
    /// </summary>
    IEnumerator startEndTouchCoroutine()
    {
        onTouch(new Vector2(startTouch.x, startTouch.y), true);
        yield return new WaitForSeconds(waitTimeForDecideTouch);
        onTouch(new Vector2(startTouch.x, startTouch.y), false);
    }

    public void Clear()
    {
        buttonFingerId = -1;
    }

    public float PixelsThreshold
    {
        get
        {
            return pixelsThreshold;
        }
        set
        {
            pixelsThreshold = value;
        }
    }
}
