/*
 * Each frame, shrinks the font of a name label and a value label so their rendered text fits the
 * width of their RectTransforms. Text width is taken from the per-character widths in each Text's
 * cached text generator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LabelHelper : MonoBehaviour
{
    [SerializeField]
    GameObject resourceName;
    [SerializeField]
    GameObject resourceValue;

    RectTransform resourceNameRectTrans;
    RectTransform resourceValueRectTrans;

    Text resourceNameText;
    Text resourceValueText;

    void Awake()
    {
        resourceNameText = resourceName.GetComponent<Text>();
        resourceNameRectTrans = resourceName.GetComponent<RectTransform>();

        resourceValueText = resourceValue.GetComponent<Text>();
        resourceValueRectTrans = resourceValue.GetComponent<RectTransform>();
    }

    void LateUpdate()
    {
        CheckTextSize(resourceValueText, resourceValueRectTrans);
        CheckTextSize(resourceNameText, resourceNameRectTrans);
    }

    /// <summary>
    /// Sums charWidth over the generated characters; an empty array gives 0.
    /// </summary>
    public static float GetTextWidth(Text textComponent) {
      TextGenerator textGen = textComponent.cachedTextGenerator;
      UICharInfo[] characters = textGen.GetCharactersArray();
      float width = 0.0f;
      for (int i = 0; i < characters.Length; i++) {
        width += characters[i].charWidth;
      }
      return width;
    }

    /// <summary>
    /// Scales the font size by available width over needed width and truncates the result. Example:
    /// a 100-wide rect, 150 of text and size 20 give 13. Sizes only ever shrink here; text that
    /// already fits is left alone.
    /// </summary>
    void CheckTextSize(Text neededLabel, RectTransform neededRect)
    {
        float desiredWidth = GetTextWidth(neededLabel);
        float controlSize = neededRect.sizeDelta.x;

        if (controlSize < desiredWidth)
        {
            int newSize = (int)(controlSize * neededLabel.fontSize / desiredWidth);

            neededLabel.fontSize = newSize;
        }
    }

    void CheckSizes()
    {
        float resourceNameSize = resourceNameRectTrans.sizeDelta.x;
        float resourceValueSize = resourceValueRectTrans.sizeDelta.x;

        if (resourceNameSize / resourceValueSize > 2)
        {
            float bothSize = resourceNameSize + resourceValueSize;
            float perPartSize = bothSize / 3;

            SetRectWidth(resourceNameRectTrans, 2 * perPartSize);
            SetRectWidth(resourceValueRectTrans, perPartSize);
        }
    }

    IEnumerator WaitToCheck()
    {
        yield return null;
        CheckSizes();
    }

    void SetRectWidth(RectTransform trans, float value)
    {
        Vector2 anchorSize = trans.sizeDelta;
        anchorSize.x = value;
        trans.sizeDelta = anchorSize;
    }
}
