// Scene builder: Splash (the logo, then Intro after timeToLoad).
using UnityEngine;

namespace Host
{
    static class SplashScene
    {
        [Builds("Splash")]
        static void Splash()
        {
            Build.MainCamera();
            Build.Obj<global::Splash>("Splash", null, s => s.timeToLoad = 2f);
            // Kept for the whole run: Wwise's terminator and the quit actions (both keep themselves on load).
            Build.Obj<AkTerminator>("WwiseGlobal");
            Build.Obj<OnQuitActions>("OnQuitActions");
        }
    }
}
