/*
 * Base for components that call triggerDelegate when a Unity event fires; GetAllDerivedTypes lists
 * every subclass name in this assembly, keyed by the short ID computed from that name.
 */
using UnityEngine;

public abstract class AkTriggerBase : MonoBehaviour
{
    public delegate void Trigger(GameObject in_gameObject);
    public Trigger triggerDelegate;
    public static System.Collections.Generic.Dictionary<uint, string> GetAllDerivedTypes()
    {
        System.Type baseType = typeof(AkTriggerBase);
        System.Type[] types = baseType.Assembly.GetTypes();

        var derived = new System.Collections.Generic.Dictionary<uint, string>();
        for (var i = 0; i < types.Length; ++i)
        {
            if (!types[i].IsClass)
                continue;
            if (types[i].IsSubclassOf(baseType) ||
                (baseType.IsAssignableFrom(types[i]) && baseType != types[i]))
            {
                string name = types[i].Name;
                // Dictionary.Add throws ArgumentException if two names compute the same ID,
                // including a subclass named Awake, Start or Destroy.
                derived.Add(AkUtilities.ShortIDGenerator.Compute(name), name);
            }
        }
        derived.Add(AkUtilities.ShortIDGenerator.Compute("Awake"), "Awake");
        derived.Add(AkUtilities.ShortIDGenerator.Compute("Start"), "Start");
        derived.Add(AkUtilities.ShortIDGenerator.Compute("Destroy"), "Destroy");
        return derived;
    }
}
