using UnityEngine;

namespace AltaDor.Platform
{
    /// <summary>
    /// Every platform extension must extend the this class.
    /// </summary>
    public class PlatformExtension
    { }
}
