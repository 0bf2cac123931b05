/*
 * Calls triggerDelegate with the leaving collider's GameObject on trigger exit.
 */
using UnityEngine;

public class AkTriggerExit : AkTriggerBase
{
    private void OnTriggerExit(Collider in_other)
    {
        if (triggerDelegate != null)
            triggerDelegate(in_other.gameObject);
    }
}
