/*
 * Calls triggerDelegate with null when the mouse is pressed on this collider.
 */
using UnityEngine;

public class AkTriggerMouseDown : AkTriggerBase
{
    private void OnMouseDown()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
