using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Contains and manages all the user inputs objects required
/// </summary>
public class UserInputManager : MonoBehaviour
{
	public static int DEFAULT_UI_PLAYER_ID = 9999;
	public static int INVALID_USER = -1;

	/// <summary>
	/// struct for holding user id and userinput object representing it
	/// </summary>
	[System.Serializable]
	public struct Players
	{
		public int playerID;
		public IUserInput input;
	}

	/// <summary>
	/// list of all created userinputs
	/// </summary>
	public static List<IUserInput> inputs = new List<IUserInput>();

	/// <summary>
	/// All registered player objects
	/// </summary>
	public List<Players> players;

	/// <summary>
	/// The structured representing system player
	/// </summary>
	public static Players systemPlayer; //something like dashboard, head

	/// <summary>
	/// All the actions a player can do in the game
	/// </summary>
	public ActionKeys[] playerActions;

	/// <summary>
	/// All the actions that can be performed in system or ui menus, replaces virtualinput generally
	/// </summary>
	public ActionKeys[] uiActions;

	/// <summary>
	/// The different types of input sources that we can use represented as interfaces
	/// </summary>
	public MonoBehaviour UserInput;

	/// <summary>
	/// The instance of the user input manager
	/// </summary>
	protected static UserInputManager mInstance;

	private void Awake()
	{
		if (mInstance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			mInstance = this;

			DontDestroyOnLoad(gameObject);

			for (int i = 0; i < players.Count; i++)
			{
				// create one user input per player and assign its ID
				IUserInput eachInput = gameObject.AddComponent<BasicUserInput>();
				eachInput.playerID = players[i].playerID;
				eachInput.actions = playerActions;
				if (inputs.Contains(eachInput) == false)
					inputs.Add(eachInput);

				Players player = players[i];
				player.input = eachInput;
				players[i] = player;
			}

			//system or UI player
			systemPlayer = new Players();
			systemPlayer.playerID = DEFAULT_UI_PLAYER_ID;
			IUserInput sysInput = gameObject.AddComponent<BasicUserInput>();
			sysInput.onlyUI = true;
            sysInput.playerID = DEFAULT_UI_PLAYER_ID;
            sysInput.actions = uiActions;
			systemPlayer.input = sysInput;
			if (inputs.Contains(sysInput) == false)
				inputs.Add(sysInput);
		}
	}

	/// <summary>
	/// Return input object associated with the playerID
	/// </summary>
	public static IUserInput UserInputForID(int playerID)
	{
		for (int i = 0; i < inputs.Count; i++)
		{
			IUserInput eachInput = inputs[i];
			if (eachInput.playerID == playerID)
				return eachInput;
		}
		return null;
	}

	/// <summary>
	/// Get the input object used recently
	/// </summary>
	/// <returns></returns>
	public static IUserInput LastInputUsed()
	{
		if (inputs.Count == 0)
			return null;

		IUserInput first = inputs[0];
		for (int i = 1; i < inputs.Count; i++)
		{
			if (first.playerID > inputs[i].playerID)
				first = inputs[i];
		}

		for (int i = 0; i < inputs.Count; i++)
		{
			if (first.lastKeyInputTime < inputs[i].lastKeyInputTime)
				first = inputs[i];
		}
		return first;
	}

	/// <summary>
	/// Get the input object for system, destkop menus etc.
	/// </summary>
	public static IUserInput DefaultUIUserInput()
	{
		return systemPlayer.input;
	}

	public static void EnableUserInputs(bool uiInputs = false)
	{
		for (int i = 0; i < inputs.Count; i++)
		{
			IUserInput eachInput = inputs[i];
			if (eachInput.onlyUI == uiInputs)
				eachInput.inputEnabled = true;
		}
	}

	public static void DisableUserInputs(bool uiInputs = false)
	{
		for (int i = 0; i < inputs.Count; i++)
		{
			IUserInput eachInput = inputs[i];
			if (eachInput.onlyUI == uiInputs)
				eachInput.inputEnabled = false;
		}
	}

	public static void UpdateInputsStatus()
	{
		for (int i = 0; i < inputs.Count; i++)
		{
			IUserInput eachInput = inputs[i];
			eachInput.UpdateControllerStatus();
		}
	}
}
