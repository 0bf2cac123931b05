/*
 * Input action and direction enumerations, plus a controller-change delegate.
 */
using UnityEngine;
using System;

public enum ActionKeys
{
	Jump = 2,
	Drag = 3,
	Use = 4,
	Pause = 5,
	MenuSubmit = 10,
	MenuBack = 11,
	MenuMenu = 12,
	None = 13
}

[Flags]
public enum Directions
{
	None = 0, //To declare a variable as None
	Left = 1 << 0, //1
	/// <summary>
	/// Back equals Left and Forward equals Right, so a mask cannot tell these pairs apart.
	/// </summary>
	Back = 1 << 0, //1
	Up = 1 << 1, //2
	Right = 1 << 2, //4
	Forward = 1 << 2, //4
	Down = 1 << 3 //8
}

public delegate void ControllerChangedListeners(GamepadTypes newController);
