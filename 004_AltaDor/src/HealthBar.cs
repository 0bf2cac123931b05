/*
 * Sends life divided by 15 to the material's _AmountOfLife property, so a life of 7.5 becomes 0.5.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour 
{
	public void UpdateLifeValue(float newLife)
	{
		float newLifePercent = newLife / 15;
		GetComponent<Renderer>().material.SetFloat("_AmountOfLife",newLifePercent);
	}
	
}
