/*
 * Shows exactly one of two images, selected or unselected, according to the flag passed to
 * SetSelectionState.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModificationWindowTab : MonoBehaviour
{
    [SerializeField] private Image _unselectedImage;
    [SerializeField] private Image _selectedImage;

    public void SetSelectionState(bool select)
    {
        _unselectedImage.enabled = !select;
        _selectedImage.enabled = select;
    }
}
