/*
 * Static helpers that build a popup from the NotificationPanel resource prefab, parent it under
 * the UI Root camera, set up its buttons and open it through NotificationManager. The shorter
 * overloads pass localized ACCEPT and CANCEL labels and no callback. The returned instance
 * destroys itself once its closing animation ends.
 */
using UnityEngine;

public class Notification
{

    #region Notifications

    public static GameObject Show(string newTitle, string newText)
    {
        return Show(newTitle, newText, Type.Ok, Localization.Get ("ACCEPT"), Localization.Get ("CANCEL"), null);
    }

    public static GameObject Show(string newTitle, string newText, Type type)
    {
        return Show(newTitle, newText, type, Localization.Get ("ACCEPT"), Localization.Get ("CANCEL"), null);
    }

    public static GameObject Show(string newTitle, string newText, Type type, string OkText, string CancelText, NotificationManager.OnFinishedEvent callback = null)
    {
        Camera cam = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/NotificationPanel"));

        go.transform.SetParent(cam.transform);
        // Scaling by the camera's orthographic size keeps the panel's on-screen size the same
        // whatever that size is.
        go.transform.localScale = Vector3.one * cam.orthographicSize;
        go.transform.localPosition = new Vector3(0, 0, -30);

		NotificationManager nm = go.GetComponent<NotificationManager>();

		nm.DestroyOnClose = true;

		// For the Ok type, Cancel is hidden and Accept is moved to x 0 to centre it, so CancelText
		// is not used.
		if(type == Type.Ok) {
			nm.CancelButton.SetActive(false);
			nm.AcceptButton.transform.localPosition = new Vector3(0, nm.AcceptButton.transform.localPosition.y, nm.AcceptButton.transform.localPosition.z);
		}else{
			nm.CancelButton.GetComponentInChildren<UILabel>().text = CancelText;
		}
		nm.AcceptButton.GetComponentInChildren<UILabel>().text = OkText;

        if (callback != null)
        {
            nm.OnFinished = callback;
        }

        nm.OpenNotification(newTitle, newText);

        return go;
    }

    #endregion
    public enum Type
    {
        Ok,
        Ok_Cancel
    }
}
