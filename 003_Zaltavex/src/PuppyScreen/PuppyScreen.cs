/*
 * Converts percentages of the current screen width or height into pixel lengths, or through the
 * main camera into world coordinates. The world variants convert a point with the other screen
 * axis and depth at zero, and return only the one axis asked for.
 */
using System;
using UnityEngine;

namespace Zaltavex.PuppyScreen
{
    public static class PuppyScreen
    {
        public static float Width(float percentage)
        {
            return Screen.width * percentage / 100;
        }

        public static float Height(float percentage)
        {
            return Screen.height * percentage / 100;
        }

        public static float HeightAsWorldPoint(float percentage)
        {
            // For example, 50 on an 800-pixel-high screen converts the point (0, 400, 0) and
            // returns its world y.
            return UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height * percentage / 100, 0)).y;
        }

        public static float WidthAsWorldPoint(float percentage)
        {
            return UnityEngine.Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * percentage / 100, 0, 0)).x;
        }
        
		/// <summary>
		/// Same computation as the Camera extension method, but always through the main camera.
		/// </summary>
		[Obsolete("Use the extension method of the class 'Camera' instead")]
        public static Vector3 ScreenAsWPoint(float percentX, float percentY, float depth)
        {
            return UnityEngine.Camera.main.ScreenToWorldPoint(
                                             new Vector3(
                                                         Screen.width  * percentX / 100,
                                                         Screen.height * percentY / 100, 
                                                         depth));
        }
    }
}
