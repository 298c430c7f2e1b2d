/*
 * Tab entry that shows a description text and stores a Modification, drawing its icon when an
 * image is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModificationWindowTabItem : MonoBehaviour
{
    [SerializeField] Text _desc;
    [SerializeField] private Image _image;

    public Modification Modification { get; private set; }

    public virtual void SetDescription(string text)
    {
        _desc.text = text;
    }

    public virtual void SetModification(Modification modification)
    {
        Modification = modification;
        // The sprite lookup takes the modification's type along with its IconId.
        if (_image != null)
            _image.sprite = CharpSingleton<GameResourcesKeeper>.Instance.GetSpriteById(Modification.IconId, true, false, modification.ModificationType);
    }
}
