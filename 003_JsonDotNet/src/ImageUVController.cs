/*
 * Scrolls a RawImage's texture sideways by moving its UV rect's x by speed units per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageUVController : MonoBehaviour 
{
	public float speed;
	[SerializeField] RawImage _image;
	
	void Update () {
		Rect newUv = _image.uvRect;
		newUv.x += Time.deltaTime * speed;
		_image.uvRect = newUv;
	}
}
