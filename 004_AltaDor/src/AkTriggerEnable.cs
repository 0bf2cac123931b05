/*
 * Calls triggerDelegate with null each time this component is enabled.
 */
using UnityEngine;

public class AkTriggerEnable : AkTriggerBase
{
    private void OnEnable()
    {
        if (triggerDelegate != null)
            triggerDelegate(null);
    }
}
