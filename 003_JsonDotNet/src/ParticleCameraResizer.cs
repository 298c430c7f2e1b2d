/*
 * Sets a camera's orthographic size from the canvas's world height on Start or Resize, e.g. height
 * 10 gives 10 / 2 * 200 = 1000.
 */
using UnityEngine;

public class ParticleCameraResizer : MonoBehaviour
{
    public Camera camera;
    public RectTransform canvas;

    private void Start()
    {
        Resize();
    }

    public void Resize()
    {
        var corners = new Vector3[4];
        canvas.GetWorldCorners(corners);

        var vertical = Mathf.Abs(corners[0].y - corners[1].y);

        camera.orthographicSize = vertical/2*200;
    }
}
