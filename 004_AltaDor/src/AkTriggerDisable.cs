/*
 * Calls triggerDelegate with null each time this component is disabled.
 */
using UnityEngine;

public class AkTriggerDisable : AkTriggerBase
{
    private void OnDisable()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
