/*
 * Declares two public float speeds that Unity serializes on the scrolling_texture component.
 */
using UnityEngine;

public partial class scrolling_texture : MonoBehaviour
{
    public float scrollSpeed;
    public float scrollSpeed2;
}
