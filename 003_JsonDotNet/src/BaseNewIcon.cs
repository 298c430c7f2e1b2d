/*
 * Badge that shows an image and a caption. On enable it picks the caption from ArrowType. Activate
 * and Diactivate switch rendering of both components without touching the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseNewIcon : MonoBehaviour
{
    private readonly string newTextLoc = "New_loc";
    private readonly string claimTextLoc = "Claim_title_loc";

    [SerializeField]
    private Image imageComp;

    [SerializeField]
    private Text textComp;

    public ArrowTypes ArrowType;

    private void OnEnable()
    {
        if (textComp == null)
        {
            return;
        }

        // ArrowType values outside the three cases below leave the caption text as it was.
        switch (ArrowType)
        {
            case ArrowTypes.NewItem:
                textComp.text = LocalizationKeeper.Instance.Localize(newTextLoc);
                break;

            case ArrowTypes.ClaimQuest:
                 // Shown as a literal exclamation mark, not looked up through localization.
                 textComp.text = "!";
                break;

            case ArrowTypes.ClaimQuestArrow:
                textComp.text = LocalizationKeeper.Instance.Localize(claimTextLoc);
                break;
        }
    }

    public void Activate()
    {
        if (textComp == null || imageComp == null)
        {
            return;
        }

        imageComp.enabled = true;
        textComp.enabled = true;
    }

    public virtual void Diactivate()
    {
        imageComp.enabled = false;
        textComp.enabled = false;
    }
}
