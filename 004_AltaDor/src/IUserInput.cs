/*
 * One player's input source as UserInputManager keeps it (BasicUserInput reads a gamepad), with the
 * listener delegates it raises: key presses with their state and time held, and stick directions.
 */
using UnityEngine;

public interface IUserInput
{
    int playerID { get; set; }
    bool onlyUI { get; set; }
    ActionKeys[] actions { get; set; }
    float lastKeyInputTime { get; set; }
    bool inputEnabled { get; set; }

    void UpdateControllerStatus();
}

public delegate void KeyListeners(ActionKeys key, KeyState state, float timePressed);

public delegate void JoystickListeners(Directions direction, Vector3 directionalInput, bool onlyUI);

public enum KeyState
{
    Down,
    Pressed,
    Up
}

public enum GamepadTypes
{
    None,
    Dualshock4
}
