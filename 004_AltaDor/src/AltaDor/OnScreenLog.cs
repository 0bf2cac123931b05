/*
 * A small on-screen log: Log adds its GUI-target messages here, and while the component (kept on the
 * PlatformManager object) is enabled its OnGUI draws the latest lines from the top of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AltaDor
{
    public class OnScreenLog : MonoBehaviour
    {
        const int MaxLines = 20;
        const float LineHeight = 20f;

        static readonly List<string> lines = new List<string>();

        public static void Add(string message)
        {
            lines.Add(message);
            if (lines.Count > MaxLines)
            {
                lines.RemoveAt(0);
            }
        }

        void OnGUI()
        {
            for (int i = 0; i < lines.Count; i++)
            {
                GUI.Label(new Rect(10f, 10f + i * LineHeight, Screen.width - 20f, LineHeight), lines[i]);
            }
        }
    }
}
