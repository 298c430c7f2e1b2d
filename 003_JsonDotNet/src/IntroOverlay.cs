/*
 * Plays a slideshow of sprites. Each image fades toward white and stays until SwitchTime passes or
 * the mouse button is held, then fades toward black for DarkeningTime before the next one appears.
 * Start calls Show, and Update drives the timing. After the last image the Finished callback fires
 * once, and Update then does nothing because Image returns null.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class IntroOverlay : Overlay
{
    public System.Action Finished;

    [SerializeField]
    float SwitchTime;
    [SerializeField]
    float DarkeningTime; 
    [SerializeField]
    float AnimationSpeed;
    [SerializeField]
    List<Sprite> Images;
    [SerializeField]
    Image ImageHolder; 

    /// <summary>
    /// Returns null once _currentImage runs past the list. That null is what stops Update and
    /// raises Finished, e.g. with 3 images the index 3 ends the show.
    /// </summary>
    Sprite Image
    {
        get
        {
            if (_currentImage >= Images.Count) return null;
			return Images [_currentImage]; 
        }
    }

    bool showing;
    int _currentImage;
    float _elapsed;

	// Use this for initialization
	void Start () 
    {
        Show();
	}

    public void Show()
    {
        _currentImage = 0;
        showing = true;
        ImageHolder.sprite = Image;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (Image != null)
        {
            float color = showing ? 1 : 0;
            // Each frame Lerp covers only the fraction Time.deltaTime * AnimationSpeed of the
            // remaining distance, so the tint approaches its target gradually.
            ImageHolder.color = Color.Lerp(ImageHolder.color, new Color(color, color, color, 1), Time.deltaTime * AnimationSpeed);

            if(showing)
            {
                if(_elapsed > SwitchTime || Input.GetMouseButton(0))
                {
                    _elapsed = 0;
                    showing = false;
                }
            } else
            {
                if(_elapsed > DarkeningTime)
                {
                    ShowNextImage();
                }
            }

            _elapsed += Time.deltaTime;
        }
	}

    void ShowNextImage()
    {
        showing = true;
        _currentImage++;
        _elapsed = 0;

        if(Image == null)
        {
            if (Finished != null) Finished();
        } else
        {
            ImageHolder.sprite = Image;
        }
    }
}
