/*
 * Adds a Camera extension that maps a screen position, given as percentages of the screen size, to
 * a world point at a chosen depth.
 */
using UnityEngine;

namespace Zaltavex
{
    public static class CameraExtensor
    {
        public static Vector3 ScreenPercentToWorldPoint(this Camera camera, float percentX, float percentY, float depth)
        {
            // For example, 50 and 25 on a 1920x1080 screen become pixel (960, 270), with depth
            // passed as z.
            return camera.ScreenToWorldPoint(
                                             new Vector3(
                                                         Screen.width  * percentX / 100,
                                                         Screen.height * percentY / 100, 
                                                         depth));
        }
    }
}
