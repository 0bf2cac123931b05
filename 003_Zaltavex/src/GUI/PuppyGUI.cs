/*
 * Builds GUI rectangles whose offset and size are percentages of the current screen width and
 * height.
 */
using UnityEngine;

namespace Zaltavex.GUI
{
	public class PuppyGUI 
	{
		public static Rect PercentageRect(float offsetx, float offsety, float width, float height)
		{
			return new Rect(
				Screen.width * offsetx/100,
				Screen.height * offsety/100,  
				Screen.width * width/100, 
				Screen.height * height/100);
		}
	}
}
