/*
 * Creates popups from prefabs under GUI/Popups named after a Type value, parents them to a
 * full-screen or regular container and sets SomePopupOpened. Whenever ModificationPanelBehaviour
 * announces a new window, it destroys every child of both containers and clears the flag. The
 * subscription made in Start is removed in OnDestroy.
 */
using System;

using UnityEngine;

public class PopupsController : UnitySingleton<PopupsController> 
{
	[SerializeField] private RectTransform _fullScrPopupsContainer;
	[SerializeField] private RectTransform _popupsContainer;

	public bool SomePopupOpened;

	public bool SomeHintPanelOpened;

	public const string PATH_FORMAT = "GUI/Popups/{0}";

	public enum Type
	{
		SettingsPopup,
		InfoPopup,
		BattleInfoPopup,
        PromptOrBuyPopup,
		PromptPopup,
		TradeMissionPopup,
		ResourceToGetPopup,
		AgeAdvancementPopup,
        AgeAdvancementSmallPopup,
		CheatPopup,
		PlayerProgressPopup,
		MergeProgressPopup,
	    NewTechPopup,
	    BoostEnablePopup,
	    SelectLanguagePopup,
	    ClaimMonthPruchasePopup,
	    SpeedUpTradePopup,
	    SendEmailPopup,
	    MailSendProgressPopup,
	    BugReportResultPopup,
	    ProgressUploadPopup,
	    ProgressDownloadPopup,
	    ServerConnectResultPopup,
        GiftsAddRezultPopup
    }

	void Start()
	{
        UnitySingleton<ModificationPanelBehaviour>.Instance.OnNewWindowShow += OnNewWindowShow;
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

        UnitySingleton<ModificationPanelBehaviour>.Instance.OnNewWindowShow -= OnNewWindowShow;
    }

    private void OnNewWindowShow()
    {
        CloseAllChildPopups(_fullScrPopupsContainer);
        CloseAllChildPopups(_popupsContainer);
    }

    public void Show(string type)
	{
        // Enum.Parse throws on a name that matches no Type value.
        Show((Type)Enum.Parse(typeof(Type), type));
	}

	public BasePopup Show(Type type, object additionallyData = null)
	{
		// Set on every Show; in this class it is cleared only by CloseAllChildPopups.
		SomePopupOpened = true;

		var container = IsFullScreenPopup(type) ? _fullScrPopupsContainer : _popupsContainer;


		var popupPrefab = ResLoader.Load<GameObject>(GetPathFor(type));
		var obj = Instantiate(popupPrefab);
		var popup = obj.GetComponent<BasePopup>();
		popup.additionallyData = additionallyData;
		obj.transform.SetParent(container, false);


		return popup;
	}

	private string GetPathFor(Type type)
	{
		// E.g. Type.InfoPopup maps to "GUI/Popups/InfoPopup".
		return string.Format(PATH_FORMAT, type);
	}

	bool IsFullScreenPopup(Type type)
	{
		// Only the settings and age advancement popups use the full-screen container.
		return type == Type.SettingsPopup || type == Type.AgeAdvancementPopup;
	}

	void CloseAllChildPopups(RectTransform tr)
	{
		for (int i = 0; i < tr.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so childCount stays stable while the
			// loop indexes children.
			Destroy(tr.GetChild(i).gameObject);
		}

		SomePopupOpened = false;
	}
}
