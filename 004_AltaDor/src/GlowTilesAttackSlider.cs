/*
 * Scales the slider uniformly by its foreground width times 0.53 divided by 350; a 700-wide
 * foreground gives 1.06.
 */
using UnityEngine;
using System;

public class GlowTilesAttackSlider : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		float scaleFactor = Convert.ToSingle(((double)(gameObject.GetComponent<UISlider>().foregroundWidget.width) *0.53 /350));
		gameObject.GetComponent<UISlider>().transform.localScale = new Vector3(scaleFactor,scaleFactor,1);
	}
}
