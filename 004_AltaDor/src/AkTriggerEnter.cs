/*
 * Calls triggerDelegate with the entering collider's GameObject on trigger entry.
 */
using UnityEngine;

public class AkTriggerEnter : AkTriggerBase
{
    private void OnTriggerEnter(Collider in_other)
    {
        if (triggerDelegate != null)
            triggerDelegate(in_other.gameObject);
    }
}
