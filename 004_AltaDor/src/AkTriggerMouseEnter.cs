/*
 * Calls triggerDelegate with null when the mouse starts hovering over this collider.
 */
using UnityEngine;

public class AkTriggerMouseEnter : AkTriggerBase
{
    private void OnMouseEnter()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
