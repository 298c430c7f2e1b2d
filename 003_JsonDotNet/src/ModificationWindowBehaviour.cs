/*
 * Base for tab windows: on enable it sets the main background to the type a subclass chooses. Its
 * info button opens an InfoPopup localized from the subclass's text key.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ModificationWindowBehaviour : MonoBehaviour
{
	public virtual void OnEnable()
	{
		UnitySingleton<MainBackgroundController>.Instance.SetBackgroundImageType(_backgroundType);
	}

	protected virtual MainBackgroundController.Type _backgroundType
	{
		get { return MainBackgroundController.Type.Base; }
	}

    public virtual void OnOpenPopupInfoBtnClick()
    {
        // The title key is the text key plus "_title", so "jobs_info" becomes "jobs_info_title".
        OpenInfoPopup(new InfoPopup.Data
        {
	        title = CharpSingleton<LocalizationKeeper>.Instance.Localize(GetTextId() + "_title"),
	        text = CharpSingleton<LocalizationKeeper>.Instance.Localize(GetTextId())
        });
		UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

    protected void OpenInfoPopup(object additionallyData)
    {
        UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.InfoPopup, additionallyData);
    }

    protected virtual string GetTextId()
    {
        return "empty_popup";
    }
}
