/*
 * Each time it is enabled, passes the "respec_get" effect to its buy-rule setter so the view is
 * refreshed.
 */
using UnityEngine;

public class RespecPopup : MonoBehaviour
{
    [SerializeField]
    RespecModificationBuyRuleSetter setter;
    

    private void OnEnable()
    {
        UpdateView();
    }

    public void UpdateView()
    {
        Effect effect = CharpSingleton<EffectsKeeper>.Instance.GetById("respec_get");

        setter.SetData(effect);
        
    }


}
