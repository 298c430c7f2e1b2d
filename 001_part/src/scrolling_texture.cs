/*
 * Scrolls the attached renderer's main texture diagonally, recomputing the offset from elapsed
 * game time on each physics step.
 */
using System;
using UnityEngine;

[Serializable]
public partial class scrolling_texture : MonoBehaviour
{
    public scrolling_texture()
    {
        scrollSpeed = 0.9f;
        scrollSpeed2 = 0.9f;
    }

    public virtual void FixedUpdate()
    {
        // Offset comes from total time, not an accumulated sum; at 10 seconds with speed 0.9 it is
        // 9.
        var _offset = Time.time * scrollSpeed;
        var _offset2 = Time.time * scrollSpeed2;
        // Horizontal uses scrollSpeed2 and vertical uses negated scrollSpeed.
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(_offset2, -_offset);
    }

    public virtual void Main()
    {
    }
}
