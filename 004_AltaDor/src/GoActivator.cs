/*
 * Small activation helpers for UI events. The delayed variants schedule Activate or Deactivate by
 * name after delay seconds, and Destroy removes this whole GameObject.
 */
using UnityEngine;

public class GoActivator : MonoBehaviour 
{
	public float delay;

	public void Activate()
	{
		gameObject.SetActive(true);
	}

	public void Deactivate()
	{
		gameObject.SetActive(false);
	}

	public void Destroy()
	{
		Destroy(this.gameObject);
	}

	public void ActivateWithDelay()
	{
		Invoke("Activate", delay);
	}

	public void ActivateExternalGameObject(GameObject externalGameObject)
	{
		externalGameObject.SetActive(true);
	}

	public void DeactivateExternalGameObject(GameObject externalGameObject)
	{
		externalGameObject.SetActive(false);
	}

	public void DeactivateWithDelay()
	{
		Invoke("Deactivate", delay);
	}
}
