// Scene builder: Tutorial (the help pages, turned by swipes or the arrow buttons, with "n/N"; back to Intro
// by its button or the Android back key).
using UnityEngine;

namespace Host
{
    static class TutorialScene
    {
        const int Pages = 5;

        [Builds("Tutorial")]
        static void Tutorial()
        {
            GameObject camera = Build.UiRoot();
            Build.Obj<SwipeManager>("SwipeManager");
            Build.Obj<AndroidBackScene>("AndroidBack", null, b => b.SceneToLoad = "Intro");

            var controller = Build.Obj<TutorialController>("Tutorial", camera);
            controller.images = new GameObject[Pages];
            for (int i = 0; i < Pages; i++)
            {
                controller.images[i] = Build.Sprite(controller.gameObject, "Page" + (i + 1), "tutorial_" + (i + 1)).gameObject;
                controller.images[i].SetActive(false);
            }
            controller.label = Build.Label(controller.gameObject, "PageLabel");
            Build.Button(camera, "LeftArrow", controller, "SwipeLeft");
            Build.Button(camera, "RightArrow", controller, "SwipeRight");

            var back = Build.Obj<LoadScene>("Back", camera, l => l.SceneToLoad = "Intro");
            Build.Button(camera, "BackButton", back, "LoadBuiltInScene");
        }
    }
}
