/*
 * Shows the average frames per second in a GUIText, refreshed about every updateInterval seconds
 * and tinted red under 10, yellow under 30 and green otherwise. It disables itself when there is
 * no GUIText.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5f;
	
	private float accumStart;
	private int frames;
	private float timeleft;
	
	void Start()
	{
		
		if (!GetComponent<GUIText> ())
		{
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		timeleft = updateInterval;  
		accumStart = Time.realtimeSinceStartup;
	}
	
	void Update()
	{
		// Measure average frames per second
		timeleft -= Time.deltaTime;
		frames++;
		if( timeleft <= 0.0 )
		{
			// The rate is frames over the real time since the last refresh: 30 frames in 0.5 s
			// gives 60.00 FPS.
			float fpsAccum = Time.realtimeSinceStartup - accumStart;
			float fps = frames /fpsAccum;
			string format = System.String.Format("{0:F2} FPS",fps);
			GetComponent<GUIText>().text = format;
			
			if(fps < 10)
				GetComponent<GUIText>().material.color = Color.red;
			else
				if(fps < 30)
				GetComponent<GUIText>().material.color = Color.yellow;
			else
				GetComponent<GUIText>().material.color = Color.green;
			timeleft = updateInterval;
			accumStart = Time.realtimeSinceStartup;
			frames = 0;
		}
	}
}
