/*
 * Pages through tutorial images one at a time with a position label, driven by SwipeManager swipes
 * or by the SwipeLeft and SwipeRight methods.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

    public GameObject[] images;
    private int _currentImage;

    //Label to show which target we are in
    public UILabel label;

    // Use this for initialization
    void Start()
    {
        SwipeManager.swipeEvent += PrintSwipe;

        // -1 means no image is shown yet, so the first call hides nothing.
        _currentImage = -1;
        PrintSwipe (SwipeManager.SwipeDirection.Right);
    }

	void OnDestroy()
	{
		SwipeManager.swipeEvent -= PrintSwipe;
	}

    public void SwipeLeft()
    {
        PrintSwipe(SwipeManager.SwipeDirection.Left);
    }

    public void SwipeRight()
    {
        PrintSwipe(SwipeManager.SwipeDirection.Right);
    }

    void PrintSwipe(SwipeManager.SwipeDirection direction)
    {
        if (_currentImage > -1)
        {
            images[_currentImage].SetActive(false);
        }

        _currentImage += (int) direction;

        // Wraps only on exactly Length or -1: with 3 images, index 2 plus one becomes 0. The label
        // is 1-based, such as 1/3.
        if (_currentImage == images.Length)
        {
            _currentImage = 0;
        }else if (_currentImage == -1)
        {
            _currentImage = images.Length - 1;
        }

        images[_currentImage].SetActive(true);

        label.text = (_currentImage + 1) + "/" + images.Length;
    }

}
