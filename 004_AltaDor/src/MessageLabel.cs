/*
 * Sends a chat message choice when the label is clicked. The Character is looked up under
 * PlayerParent at click time, and its type is passed as the player id with the enum name as the
 * message.
 */
using UnityEngine;

using UnityEngine.UI;

public class MessageLabel : MonoBehaviour 
{
	public delegate void MessageLabelEvent (PuppySharedData.MessageAction action);
	
	public MessageLabelEvent onClick;
	public GameObject PlayerParent;
	public Character player;
	public int MatchId;

	public enum MessageType
	{
		thanks = 0,
		sorry = 1,
		wellPlayed = 2,
		fail = 3,
		greetings = 4,
		threat = 5
	}
	
	public MessageType Message;

	public void OnClick()
	{
		player = PlayerParent.GetComponentInChildren<Character>();
		// Message.ToString() sends the enum name, such as "wellPlayed", not its number.
		onClick(new PuppySharedData.MessageAction { PlayerId = (int)player.Type, Message = Message.ToString() });
	}
}
