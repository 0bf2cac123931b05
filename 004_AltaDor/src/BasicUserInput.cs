/*
 * Reads gamepad sticks and buttons through Unity's legacy Input class and reports them to
 * listeners. Start chooses the pads, resets the controller type and fills actionPressTime. Each
 * Update then raises keyListeners for the actions' buttons (CheckInputs), sums the pads' axes,
 * applies the dead zone, converts the vector with VectorToDirectionStrict and raises
 * joystickListeners. GetButtonDown and GetButtonUp write actionPressTime, which
 * GetButtonTimePressed reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class BasicUserInput : MonoBehaviour, IUserInput
{
	public Dictionary<ActionKeys, float> actionPressTime = new Dictionary<ActionKeys, float>();
	/// <summary>
	/// Zero-based pad indices read by every axis and button query; ButtonMapping only maps indices
	/// 0 and 1.
	/// </summary>
	int[] assignedPads = new int[1];
	int mPlayerID;
	bool mOnlyUI;
	Vector3 mDirectionalInput = Vector3.zero;
	float mLastKeyInputTime;
	GamepadTypes mGamepadType = GamepadTypes.None;
	ActionKeys[] mActions = new ActionKeys[0];
	bool mInputEnabled = true;


	/// <summary>
	/// Axis values under this magnitude are zeroed in Update, so a 0.85 tilt reads as 0 and a 0.95
	/// tilt passes.
	/// </summary>
	float deadZone = .9f;
	bool cachedConnected;
	Vector3 lastDirectionVector = Vector3.zero;

	public event KeyListeners keyListeners;
	public event JoystickListeners joystickListeners;
	public event ControllerChangedListeners controllerChangedListeners;

	public int playerID
	{
		get
		{
			return mPlayerID;
		}

		set
		{
			mPlayerID = value;
		}
	}

	public bool onlyUI
	{
		get
		{
			return mOnlyUI;
		}

		set
		{
			mOnlyUI = value;
		}
	}

	public Vector3 directionalInput
	{
		get
		{
			return mDirectionalInput;
		}

		set
		{
			mDirectionalInput = value;
		}
	}
		
	public float lastKeyInputTime
	{
		get
		{
			return mLastKeyInputTime;
		}

		set
		{
			mLastKeyInputTime = value;
		}
	}

	public GamepadTypes gamepadType
	{
		get
		{
			return mGamepadType;
		}

		set
		{
			mGamepadType = value;
		}
	}

	public ActionKeys[] actions
	{
		get
		{
			return mActions;
		}

		set
		{
			mActions = value;
		}
	}

	public bool inputEnabled
	{
		get
		{
			return mInputEnabled;
		}

		set
		{
			mInputEnabled = value;
		}
	}

	void Start()
	{
		// Set before UpdateControllerStatus so that the call sees a change to None and notifies
		// controllerChangedListeners.
		gamepadType = GamepadTypes.Dualshock4;
		// A playerID of 1 reads pad 0 (Joystick1), while UI-only input reads both pads, so a press
		// on either controller counts.
		if ( onlyUI == false )
			assignedPads[0] = playerID - 1;
		else
			assignedPads = new int [] { 0,1 };

		UpdateControllerStatus();

		// Every ActionKeys value starts at 0, meaning not held; the indexers in the button methods
		// throw KeyNotFoundException if they are called before Start.
		foreach(ActionKeys k in Enum.GetValues(typeof(ActionKeys)))
		{
			actionPressTime.Add(k, 0);
		}
	}

	void Update()
	{
		if (inputEnabled == false)
			return;

		CheckInputs(actions);
		Vector2 inputVector = GetDirectionalInput();
		directionalInput = new Vector3( inputVector.x, 0 , inputVector.y);

		Vector3 inp = directionalInput;

		if (Mathf.Abs (inp.x) < deadZone) {
			inp.x = 0;
		}
		if (Mathf.Abs (inp.z) < deadZone) {
			inp.z = 0;
		}

		// When inp differs from lastDirectionVector, the difference is added again, giving 2*inp -
		// lastDirectionVector.
		if (inp != lastDirectionVector) {
			Vector3 adjust = inp - lastDirectionVector;
			inp = inp + adjust;
		}
			
		directionalInput = inp;
		// Uses the default threshold of 0, so any axis that survives the dead zone produces a
		// direction, with the larger axis winning.
		Directions dir = DirectionUtilities.VectorToDirectionStrict(mDirectionalInput);
		if(joystickListeners != null)
			joystickListeners(dir, directionalInput, onlyUI);
	}

	Vector2 GetDirectionalInput()
	{
		float x = 0;
		float y = 0;
		for(int i = 0; i < assignedPads.Length; i ++)
		{
			// Pad index 0 reads axes named Joy1Axis1 and so on; Input.GetAxis throws
			// ArgumentException for any axis name not set up in the Input Manager.
			int axisPad = assignedPads[i] + 1;
			x += Input.GetAxis("Joy" + axisPad.ToString() + "Axis1");			
			x += Input.GetAxis("Joy" + axisPad.ToString() + "Axis4");
			x += Input.GetAxis("Joy" + axisPad.ToString() + "Axis6");

			// Axes 2 and 5 are negated and axis 7 is not; the sums are unclamped, so two pads held
			// fully right give x = 2 before the dead zone.
			y += - Input.GetAxis("Joy" + axisPad.ToString() + "Axis2");
			y += - Input.GetAxis("Joy" + axisPad.ToString() + "Axis5");
			y += Input.GetAxis("Joy" + axisPad.ToString() + "Axis7");

		}

		return new Vector2( x, y );
	}

	void CheckInputs(ActionKeys[] actions_)
	{
		for (int i = 0; i < actions_.Length; i++)
		{
			ActionKeys key = actions_[i];
			if (this.keyListeners == null)
				return;
			if (GetButtonDown(key))
			{
				lastKeyInputTime = Time.time;
				this.keyListeners(key, KeyState.Down, 0f);
			}
			else if (GetButton(key))
			{
				lastKeyInputTime = Time.time;
				this.keyListeners( key, KeyState.Pressed, GetButtonTimePressed(key));
			}
			else if( GetButtonUp(key))
			{
				lastKeyInputTime = Time.time;
				this.keyListeners(key, KeyState.Up, 0f);
			}
		}
	}

	public bool GetButton(ActionKeys actionKey, bool force = false)
	{
		bool key = false;

		for (int n = 0; n < assignedPads.Length; n ++)
			key |= Input.GetKey(ButtonMapping(actionKey, assignedPads[n]));
		return key;
	}

	public bool GetButtonUp(ActionKeys actionKey, bool force = false)
	{
		bool key = false;
		for (int n = 0; n < assignedPads.Length; n ++)
			key |= Input.GetKeyUp(ButtonMapping (actionKey, assignedPads [n]));

		// A release clears the stored press time, so GetButtonTimePressed returns 0 again.
		if (key)
			actionPressTime[actionKey] = 0f;

		return key;
	}

	public bool GetButtonDown(ActionKeys actionKey, bool force = false)
	{
		bool key = false;
		for (int n = 0; n < assignedPads.Length; n ++)
			key |=  Input.GetKeyDown(ButtonMapping(actionKey, assignedPads[n]));

		// Records when the press started; a press on a frame where Time.time is 0 stores 0 and
		// reads as not held.
		if (key)
			actionPressTime[actionKey] = Time.time;

		return key;
	}

	public float GetButtonTimePressed(ActionKeys actionKey, bool force = false)
	{
		float time = 0;
		// A key pressed at 3.0 and queried at 4.5 returns 1.5; a key that is not held returns 0.
		if(actionPressTime[actionKey] > 0)
			time = Time.time - actionPressTime[actionKey];
		return time;
	}
		
	public void UpdateControllerStatus()
	{
		// gamepadType always ends as None, so listeners fire only on the first call after it held
		// another value.
		GamepadTypes oldGamepadType = gamepadType;

		gamepadType = GamepadTypes.None;

		if(oldGamepadType != gamepadType && controllerChangedListeners != null)
		{
			controllerChangedListeners(gamepadType);
		}
	}
		
	public KeyCode ButtonMapping(ActionKeys action, int gamepadId)
	{
		// Pad 0 maps to Joystick1 keys and pad 1 to Joystick2; other pad IDs and unlisted actions
		// fall through to KeyCode.None. Jump and MenuSubmit share button 0, and MenuMenu and Pause
		// share button 7.
		switch (action)
		{
		case ActionKeys.Drag:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button2;
			else if (gamepadId == 1)
				return KeyCode.Joystick2Button2;
			break;
		case ActionKeys.Jump:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button0;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button0;
			break;
		case ActionKeys.MenuBack:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button1;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button1;
			break;
		case ActionKeys.MenuMenu:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button7;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button7;
			break;
		case ActionKeys.MenuSubmit:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button0;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button0;
			break;
		case ActionKeys.Pause:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button7;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button7;
			break;
		case ActionKeys.Use:
			if (gamepadId == 0)
				return KeyCode.Joystick1Button5;
			if (gamepadId == 1)
				return KeyCode.Joystick2Button5;
			break;
		}
		return KeyCode.None;
	}
}
