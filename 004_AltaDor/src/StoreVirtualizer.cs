/*
 * Holds the teeth balance in static memory, starting at 0, and passes the old and new value to
 * OnTeethBalanceChanged subscribers on every set.
 */
using UnityEngine;

public static class StoreVirtualizer  {
    private static int teeth = 0;

    public delegate void TeethBalanceChanged(int prevValue, int currentValue);
    public static TeethBalanceChanged OnTeethBalanceChanged = null;

    public static void Initialize()
    {
    }

    public static void setTeeth(int value)
    {
        int prevTeeth = teeth;
        teeth = value;
        // Notifies even when the value is unchanged.
        if (OnTeethBalanceChanged != null)
        {
            OnTeethBalanceChanged(prevTeeth,teeth);
        }
    }

    public static int getTeeth()
    {
        return teeth;
    }
}
