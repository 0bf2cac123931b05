/*
 * Calls triggerDelegate with null when a mouse press on this collider is released.
 */
using UnityEngine;

public class AkTriggerMouseUp : AkTriggerBase
{
    private void OnMouseUp()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
