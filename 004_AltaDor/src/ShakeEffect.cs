/*
 * Jitters this object around a saved start position with shrinking random offsets, then restores
 * that position when the shake ends.
 */
using UnityEngine;

public class ShakeEffect : MonoBehaviour 
{
	bool shaking = false;
	public float intensity;
	public float decay;
	private Vector3 startPosition;

	public void StartShaking (float intensity, float decay) {
		if(shaking == false)
		{
			shaking = true;
			this.decay = decay;
			this.intensity = intensity;
			// Captured only on the first call, so repeated calls while shaking keep the original
			// anchor and just renew intensity and decay.
			startPosition = gameObject.transform.position;
			enabled = true;
		}
		else
		{
			this.decay = decay;
			this.intensity = intensity;
		}						
	}

	public void StopShaking()
	{
		if(shaking)
			gameObject.transform.position = startPosition;
		shaking = false;
		enabled = false;
	}

	void Update ()
	{
		if(intensity > 0){
			Vector3 result = startPosition + (UnityEngine.Random.insideUnitSphere * intensity);
			gameObject.transform.position = new Vector3(result.x, result.y, 0);
			// Intensity drops by decay per second; for example, 0.5 with decay 1 ends after half a
			// second.
			intensity -= decay * Time.deltaTime;
		}
		else
		{
	        gameObject.transform.position = startPosition;
			shaking = false;
			enabled = false;
		}
	}
}
