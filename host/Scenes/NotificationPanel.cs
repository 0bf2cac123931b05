// Prefab builder: Resources "Prefabs/NotificationPanel", the popup that Notification.Show instantiates.
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the notification popup as a GameObject with a NotificationManager at its root. The
    /// root holds a dimming background and a sliding window with title, text, Accept and Cancel.
    /// Both tweens start disabled at their start values, and each calls EndAnimation on the manager
    /// when it finishes.
    /// </summary>
    static class NotificationPanel
    {
        [Builds("Prefabs/NotificationPanel", prefab: true)]
        static GameObject Panel()
        {
            var manager = Build.Obj<NotificationManager>("NotificationPanel");
            GameObject panel = manager.gameObject;
            // The background fades from alpha 0 to 0.8 over 0.3 seconds.
            var fade = Build.Add<TweenAlpha>(Build.Sprite(panel, "Background", "Black").gameObject, t => { t.from = 0; t.to = 0.8f; t.duration = 0.3f; t.enabled = false; });
            GameObject window = Build.Obj("Window", panel);
            var slide = Build.Add<TweenPosition>(window, t => { t.from = new Vector3(0, -800, 0); t.duration = 0.3f; t.enabled = false; });
            // The window starts 800 units below, off screen, until the slide runs.
            window.transform.localPosition = slide.from;
            fade.onFinished.Add(new EventDelegate(manager, "EndAnimation"));
            slide.onFinished.Add(new EventDelegate(manager, "EndAnimation"));
            manager.TitleLabel = Build.Label(window, "Title");
            manager.TextLabel = Build.Label(window, "Text");
            manager.AcceptButton = Build.Button(window, "Accept", manager, "AcceptNotification");
            // Accept sits at x -150 and Cancel at x 150, both 200 units below the window centre.
            manager.AcceptButton.transform.localPosition = new Vector3(-150, -200, 0);
            manager.CancelButton = Build.Button(window, "Cancel", manager, "CloseNotification");
            manager.CancelButton.transform.localPosition = new Vector3(150, -200, 0);
            return panel;
        }
    }
}
