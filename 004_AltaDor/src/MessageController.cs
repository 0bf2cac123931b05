/*
 * Subscribes to each MessageLabel's click event on Start and unsubscribes on destroy. Each chosen
 * message action is forwarded with MatchId to the AddMessageAction backend script through an added
 * ScriptManager.
 */
using UnityEngine;
using PuppyBackend.Util;
using PuppySharedData;

/// <summary>
/// Message controller.
/// </summary>
public class MessageController : MonoBehaviour
{
	private ScriptManager _scriptManager;
	public MessageLabel[] Messages;
	private int MatchId;

	void Start()
	{
		_scriptManager = gameObject.AddComponent<ScriptManager>();

		foreach(var message in Messages)
		{
			message.onClick += OnClick;
		}
	}

	void OnDestroy() {
		foreach(var message in Messages)
		{
			message.onClick -= OnClick;
		}
	}
	
	public void OnClick(MessageAction action)
	{
		object[] aux = new object[2];
		aux[0] = action;
		aux[1] = MatchId;

		// The pair is wrapped in an outer array, so the script receives it as one argument. Both
		// result callbacks are empty.
		_scriptManager.RunScript("AddMessageAction",
		                         new object[] {aux},
		                         aux2=>
		{
			
		},
		                         aux2=>
		{
			
		});
	}
}
