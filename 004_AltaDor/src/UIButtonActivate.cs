/*
 * Each click sets the target's active state to the configured value; clicking again repeats that
 * state rather than toggling it, and nothing happens without a target.
 */
using UnityEngine;

/// <summary>
/// This script can be used to activate or deactivate another object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
	/// <summary>
	/// Object to activate.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// State change effect.
	/// </summary>

	public bool state = true;

	void OnClick () { if (target != null) NGUITools.SetActive(target, state); }
}
