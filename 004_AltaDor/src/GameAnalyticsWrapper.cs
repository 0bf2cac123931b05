/*
 * Static analytics entry points whose bodies are all empty, so every Submit call returns without
 * recording anything.
 */
using UnityEngine;

public class GameAnalyticsWrapper 
{
	public static void SubmitCharacterSelected(string characterSelected)
	{
	}


	public static void SubmitMatchDuration(float duration)
	{
	}

	public static void SubmitTurnDuration(float duration)
	{
	}

	public static void SubmitDefenseCompleted(int completed)
	{
	}

	public static void SubmitBonusCompleted(int completed)
	{
	}

	public static void SubmitDemoFinished(int completed)
	{
	}
}
