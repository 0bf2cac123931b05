/*
 * Calls triggerDelegate with null when the mouse stops hovering over this collider.
 */
using UnityEngine;

public class AkTriggerMouseExit : AkTriggerBase
{
    private void OnMouseExit()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
