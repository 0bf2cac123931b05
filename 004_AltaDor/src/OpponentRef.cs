/*
 * Holds the opponent's pivot, which AnimationAlerter follows to reach the opponent's
 * AnimationTransitioner.
 */
using UnityEngine;

public class OpponentRef : MonoBehaviour 
{
	public GameObject gameFighterOpponetPivot;
}
