/*
 * Returns a random entry of the inspector-set background array; an empty array throws an index
 * error.
 */
using UnityEngine;

public class BackgroundRandomizer: MonoBehaviour{
    public GameObject[] availableBackgrounds;

    public GameObject GetRandomBackground(){
        return availableBackgrounds[Random.Range(0, availableBackgrounds.Length)];
    }
}
