/*
 * Holds a combo as a pivot board index plus offsets from it. The list constructor takes the first
 * entry as the pivot, so [7,8,12] gives pivot 7 and offsets [1,5].
 */
using UnityEngine;
#region Usings
using System.Collections;
using System.Collections.Generic;
using System.Linq;
#endregion

public class Pack 
{
    public int Pivot;
    public IList<int> Offsets;
    public Pack() { }
    public Pack(int pivot, IList<int> offsets)
    {
        Pivot = pivot;
        Offsets = offsets;
    }

    public Pack(IList<int> movements)
    {
        Offsets = new List<int>();
        Pivot = movements[0];
        for (int i = 1; i < movements.Count; i++)
        {
            Offsets.Add(movements.ElementAt(i) - Pivot);
        }
        
    }
}
