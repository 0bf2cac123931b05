/*
 * Holds a progress value in the 0 to 100 range and, when runOnStart is set, calls SetGameProgress
 * during Start.
 */
using UnityEngine;
using AltaDor.Platform;

public class XboxGameProgress : MonoBehaviour
{
    [Range(0, 100)]
    public float value = 0;

    public bool runOnStart = true;

    private void Start()
    {
        if (runOnStart)
        {
            SetGameProgress();
        }
    }

    public void SetGameProgress()
    {
    }
}
