/*
 * Hint panel filled through Init with a title and two descriptions, plus a progress bar set as an
 * image fill amount, which Unity clamps to 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechnologiesHint : MonoBehaviour {    
    
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _desc;
    [SerializeField]
    private Text _desc2;
    [SerializeField]
    private Image _progressBarImage;
    
    public void Init(string title, string desc, string desc2) {
        _title.text = title;
        _desc.text = desc;
        _desc2.text = desc2;
    }
    
    public void SetProgressBarValue(float val) {
        _progressBarImage.fillAmount = val;
    }
    
    public void OnBuyBtnClick() {
        Debug.LogError("TechnologiesHint.OnBuyBtnClick does not implemented");
    }
}
