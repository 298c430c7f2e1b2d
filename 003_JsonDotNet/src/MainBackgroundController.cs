/*
 * Swaps the sprite of the Image on the same GameObject between two serialized sprites, reached
 * through the singleton by calling SetBackgroundImageType with Base or Legacy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MainBackgroundController : UnitySingleton<MainBackgroundController>
{
    private Image _backImage;

    [SerializeField] private Sprite _base;
    [SerializeField] private Sprite _legacy;

    public enum Type { Base, Legacy }

    private void Awake()
    {
        _backImage = GetComponent<Image>();
    }

    public void SetBackgroundImageType(Type type)
    {
        if (type == Type.Base)
        {
            SetSprite(_base);
        }
        else if (type == Type.Legacy)
        {
            SetSprite(_legacy);
        }
    }

    private void SetSprite(Sprite sprite)
    {
        // Skips work before Awake has cached the Image, and skips reassigning an identical sprite.
        if (_backImage != null && _backImage.sprite != sprite)
        {
            _backImage.sprite = sprite;
        }
    }
}
