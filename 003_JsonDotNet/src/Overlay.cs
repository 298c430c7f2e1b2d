using UnityEngine;

// Base class for window like objects which overlay the whole screen.
public class Overlay : MonoBehaviour
{
}
