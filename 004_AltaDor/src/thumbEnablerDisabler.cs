/*
 * Deactivates this GameObject when the received value is exactly 0, and activates it otherwise.
 */
using UnityEngine;

public class thumbEnablerDisabler : MonoBehaviour
{
    public void OnValueChange(float value)
    {
        if (value == 0f)
            gameObject.SetActive(false);
        else
            gameObject.SetActive(true);
    }
}
