/*
 * MonoBehaviour whose Awake hook runs when the component loads but does nothing.
 */
using UnityEngine;

public class ClearPlayerPrefs : MonoBehaviour
{
    void Awake()
    {
    }

 
}
