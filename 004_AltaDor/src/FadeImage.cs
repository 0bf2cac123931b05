/*
 * Holds an alpha target value for other code to read; it has no behavior of its own.
 */
using UnityEngine;

public class FadeImage : MonoBehaviour 
{
	public float alphaTarget;
}
