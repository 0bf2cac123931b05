/*
 * Full-screen promotional panel. After minTimeUntilTouchsAreAllowed seconds of being enabled, it
 * raycasts the first touch through the parent's camera. A hit on this object opens androidLink,
 * hides the parent and reports the interstitial as closed through the AdsManager object's
 * AdmobListener.
 */
using UnityEngine;

public class Interstitial : MonoBehaviour {

	public string iosLink;
	public string androidLink;
	public string wpLink;

	private float enabledTime;
    public float minTimeUntilTouchsAreAllowed = 1f;
	
	private void OnEnable()
	{
		// Restarts the touch delay each time the panel is shown.
		enabledTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		float timeActive = Time.realtimeSinceStartup - enabledTime;
		if(timeActive > minTimeUntilTouchsAreAllowed)
		{
			if(Input.touchCount > 0) 
			{
				Vector2 pos = Input.GetTouch(0).position;
			
				OnTouch(new Vector3(pos.x, pos.y));
			} 
		}
	}
	
	private void OnTouch(Vector3 pos)
	{
		RaycastHit hitInfo;
		var ray = transform.parent.GetComponent<Camera>().ScreenPointToRay(pos);
		if(Physics.Raycast(ray, out hitInfo, Mathf.Infinity))
		{
			if(hitInfo.transform == transform)
			{
				Debug.Log("Show pro version!");
				Application.OpenURL(androidLink);
				transform.parent.gameObject.SetActive(false);
                GameObject.Find("AdsManager").GetComponent<AdmobListener>().OnInterstitialClosed(string.Empty);
			}
		}
	}
}
