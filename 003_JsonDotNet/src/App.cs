/*
 * Runs the game's start-up chain and then handles app lifecycle, server sync, tutorial, boost and
 * purchase checks as a single scene singleton. Awake registers OnModelInit and starts the
 * LoadResourceKeeper coroutine, and PreLateInit runs LateInit exactly once, after both the model
 * and the resource config have reported in. LateInit loads local progress. If that fails,
 * SyncWithServer either falls back to fresh progress or leaves the rest to the server callback,
 * which re-enters through InitAfterDownloadProgress(int). Each branch ends in VeryLateInit, which
 * finishes UI, plugins, purchases and inventory counters. A "!restart" inventory count above zero
 * turns off every tutorial path and the age reward popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// Инициализация приложения по определенной цепочке.
/// </summary>
public class App : UnitySingleton<App>
{
	#region Public properties
	public GameObject TestServerButton;

	/// <summary>
	/// Действия выполняемые при смене эпохи
	/// </summary>
	public Action AgeChangedAction { get; set; }

	/// <summary>
	/// Invoked by SetupGameByServerData and by the GetProgressFromServer callback, with no null
	/// check, so a handler must be assigned before either runs.
	/// </summary>
	public Action CheckQuestWindow { get; set; }

	/// <summary>
	/// Invoked by both InitAfterDownloadProgress() and SetupGameByServerData, with no null check.
	/// </summary>
	public Action CleanQuestSetters { get; set; } 
	#endregion

	#region Private properties
	/// <summary>
	/// Set by OnModelInit; PreLateInit needs both this and resourcekeepersLoaded to be true before
	/// it continues.
	/// </summary>
	private bool _modelInit;
	private bool resourcekeepersLoaded;
	/// <summary>
	/// Latch that keeps LateInit from running a second time.
	/// </summary>
	private bool IsPreLateInit;
	public bool IsProgressInit;
	/// <summary>
	/// Read from the "is_first_server_sync" pref in LateInit_PrepareAfterLoadData and written back
	/// by SaveProgress.
	/// </summary>
	public string FirstSync = string.Empty;
	public WhiteOutCanvas whiteOutCanvas;

	public String LocalProgressLoaded = String.Empty;
	#endregion   

	private void Start()
	{
	}

	/// <summary>
	/// The OnInited listener is added before InitKeepers, so the model's completion is caught even
	/// if InitKeepers raises it right away.
	/// </summary>
	private void Awake()
	{
		// Network mode is on only when the stored login choice is exactly "googleLogin"; any other
		// value, including empty, leaves it off.
		IsNetworkPlayMode = false;
		String IsLoginChoise = PlayerPrefs.GetString("is_login_choise");

		if (IsLoginChoise.Equals("googleLogin")) {
			IsNetworkPlayMode = true;
		}

		whiteOutCanvas = FindObjectOfType<WhiteOutCanvas>();

		CharpSingleton<Model>.Instance.OnInited.AddListener(OnModelInit);
		CharpSingleton<Model>.Instance.InitKeepers();	

		InitServices();

		// Loading the config is asynchronous, so OnModelInit and ResourceKeeperLoad can arrive in
		// either order.
		StartCoroutine(LoadResourceKeeper());		
	}

	public bool IsNetworkPlayMode { get; set; }

	private void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit.");

		PlayerPrefs.SetString("First Launch", "TRUE");
		CharpSingleton<PlayerData>.Instance.SelfSave();
	}

	/// <summary>
	/// On pause it saves, reports and stops the timer; on resume it starts the pause timer and
	/// cancels local notification 1.
	/// </summary>
	private void OnApplicationPause(Boolean pauseStatus)
	{
		Debug.Log("OnApplicationPause: pauseStatus=" + pauseStatus);

		PlayerPrefs.SetString("First Launch", "TRUE");

		if (pauseStatus)
		{
			CharpSingleton<PlayerData>.Instance.SelfSave();
						
			UnitySingleton<TapjoyService>.Instance.SendReport();

			CharpSingleton<PlayerData>.Instance.SendStartEndSessionEvent();

			UnitySingleton<Timer>.Instance.StopTimer();
		}
		else
		{
			UnitySingleton<Timer>.Instance.StartPauseTimer();

			LocalNotificationsService.CancelNotification(1);
		}
	}

	/// <summary>
	/// Returns false without writing anything until IsProgressInit is set. Otherwise it stores
	/// FirstSync and the session timestamps, saves, and schedules the notification for when raw
	/// resources will be full.
	/// </summary>
	public Boolean SaveProgress()
	{
		if (!IsProgressInit)
		{
			Debug.LogWarning("Local progress not saved. becouse not initialized.");
			return false;
		}

		Debug.Log("SaveProgress: FirstSync=" + FirstSync);
		PlayerPrefs.SetString("is_first_server_sync", FirstSync);

		CharpSingleton<PlayerData>.Instance.LastSessionTimeStamp = DateTime.Now.ToString();
		CharpSingleton<PlayerData>.Instance.SessionEndTimeStamp = CharpSingleton<PlayerData>.Instance.LastSessionTimeStamp;
		CharpSingleton<PlayerData>.Instance.SelfSave();
		LocalNotificationsService.SendAllResourcesFull(UnitySingleton<AutoFunctionsBehaviour>.Instance.CountTimeToFullRawResources());
		Debug.Log("Local progress saved.");
		return true;
	}	

	private void Update()
	{
		CharpSingleton<Tracking>.Instance.Update();

		// The tutorial update is skipped while "!restart" has a positive count.
		TutorialMethod(CharpSingleton<Tutorial>.Instance.Update);
	}

	private Boolean IsFirstLaunch()
	{
		const Boolean RESULT = true;

		// Works out to true only when PlayerData.FirstLaunch is true.
		return CharpSingleton<PlayerData>.Instance.FirstLaunch == RESULT;
	}

	private void HideOverLayCheckTutorial()
	{
		UnitySingleton<OverlayControl>.Instance.HideOverlay();

		TutorialMethod(CharpSingleton<Tutorial>.Instance.CheckTutorialStage);
	}

	private void WriteFirstPlayersData()
	{
		Debug.Log("WriteFirstPlayersData.");

		PlayerPrefs.SetString("First Launch", "TRUE");
		// Clearing FirstLaunch makes later VeryLateInit calls take the CloseFading branch.
		CharpSingleton<PlayerData>.Instance.FirstLaunch = false;
		CharpSingleton<PlayerData>.Instance.RegistrationTimeStamp = DateTime.Now.ToString();
		CharpSingleton<PlayerData>.Instance.LastSessionTimeStamp = DateTime.Now.ToString();
		CharpSingleton<PlayerData>.Instance.SessionStartTimeStamp = CharpSingleton<PlayerData>.Instance.LastSessionTimeStamp;
		CharpSingleton<PlayerData>.Instance.InstallEvent();
	}
	
	private void ResourceKeeperLoad(String json)
	{
		Debug.Log("ResourceKeeperLoad.");
		CharpSingleton<GameResourcesKeeper>.Instance.LoadFromJson(json);

		resourcekeepersLoaded = true;
		PreLateInit();
	}

	public static void LoadProgressFromClipboard()
	{
	}

	/// <summary>
	/// Called from both completion paths and passes through only when both flags are set. The first
	/// call to find them set flips IsPreLateInit, so later calls return early.
	/// </summary>
	private void PreLateInit()
	{
		lock (this)
		{
			if (IsPreLateInit)
			{
				return;
			}

			Debug.Log("PreLateInit.");
			
			if (!(_modelInit && resourcekeepersLoaded))
			{
				return;
			}

			IsPreLateInit = true;
			LateInit();
		}
	}

	private void PluginsInit()
	{
		CharpSingleton<AchivementModifications>.Instance.Init();
		CharpSingleton<Tracking>.Instance.Init();
	    // InstanceOnAdAvailable handles both the ad-available and the new-boost events.
	    UnitySingleton<TapjoyService>.Instance.AdAvailableEvent += InstanceOnAdAvailable;
        UnitySingleton<TapjoyService>.Instance.CreateNewBoostEvent += InstanceOnAdAvailable;
    }

    /// <summary>
    ///     Инициализация после инициализации.
    /// </summary>
    public void LateInit()
	{
		// The true argument is passed through to PlayerData.LoadData. A false result sends
		// start-up down the server sync path.
		bool _loaddata = CharpSingleton<PlayerData>.Instance.LoadData(true);

		Debug.Log("LateInit: _loaddata=" + _loaddata);

        CharpSingleton<PlayerData>.Instance.SessionStartTimeStamp = DateTime.Now.ToString();

		LateInit_PrepareAfterLoadData();

		if (!_loaddata)
		{
			// A result of 2 means VeryLateInit is not called here; the server callback finishes
			// start-up through InitAfterDownloadProgress(int).
			int syncWithServer_Result = SyncWithServer();
			if (syncWithServer_Result == 0)   // request sync to server fail (not authorized)
			{
				Debug.LogWarning("LateInit:LOCAL_PROGRESS_CORRUPT!!!");

				// not exist local loaddata saved progress
				CharpSingleton<PlayerData>.Instance.NewProgressInit(true);

				// Runs the preparation again so the timers, tabs and windows see the freshly
				// created progress and not the failed load.
				LateInit_PrepareAfterLoadData();

				VeryLateInit();
			}
		}
		else
		{
			VeryLateInit();
		}

		// Called on every LateInit branch, including the one that is still waiting on the server.
		CheckGifts();
	}

	private void LateInit_PrepareAfterLoadData()
	{
		PrepareInventory();

		UnitySingleton<Timer>.Instance.Init();
		UnitySingleton<AutoFunctionsBehaviour>.Instance.Init();

		// The quests window is shown before the timer starts and before the tabs are rebuilt.
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();

		UnitySingleton<Timer>.Instance.StartTimer();

		AddAlreadyUnlockedTabs();

		AdditionalInits();

		// Picks up the flag that SaveProgress stored, so it survives between sessions.
		FirstSync = PlayerPrefs.GetString("is_first_server_sync");
		Debug.Log("LateInit: FirstSync=" + FirstSync);
	}

	public void VeryLateInit()
	{
		Debug.Log("VeryLateInit: IsFirstLaunch=" + IsFirstLaunch());

		if (IsFirstLaunch())
		{
			WriteFirstPlayersData();
			// Only a first launch starts the fade; later launches close it at once.
			whiteOutCanvas.StartFading();
		}
		else
		{
			whiteOutCanvas.CloseFading();
		}

		HideOverLayCheckTutorial();

		Analytics.MonoSingleton<NavigationPanel>.Instance.MoveToQuestWindow();

		PluginsInit();

		CheckPurchases();

		AddMasterTechUnlockCounters();

		CharpSingleton<PlayerData>.Instance.SendStartEndSessionEvent();

		CheckInventoryBoosts();

		// Volume is all or nothing, 1 or 0, depending on the saved audio setting.
		AudioListener.volume = CharpSingleton<PlayerData>.Instance.AudioActive ? 1 : 0;

		// Max counts are validated once and then marked "completed". The server-load paths reset
		// this key to empty so validation runs again on the downloaded data.
		if (String.IsNullOrEmpty(PlayerPrefs.GetString("max_count_validation_key", String.Empty)))
		{
			PlayerPrefs.SetString("max_count_validation_key", "completed");
			CharpSingleton<InventoryBridge>.Instance.ValidateMaxCounts();
			CharpSingleton<PlayerData>.Instance.SelfSave();
		}
	}

	private void CheckInventoryBoosts()
	{
		InventoryItem item = CharpSingleton<InventoryBridge>.Instance.GetById("BoostCounter");
		if (item != null)
		{
			return;
		}

		// Adds one BoostCounter only when the item is missing; an existing entry is left alone
		// even if its count is zero.
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("BoostCounter", 1, null);
	}

	private void AddMasterTechUnlockCounters()
	{
		// Each of the three unlock step counters starts at 100000 and is added only when missing.
		// Lookups go through InventoryKeeper while additions go through InventoryBridge.
		InventoryItem item = CharpSingleton<InventoryKeeper>.Instance.GetById("!MilitaryNextUnlockStep");
		if (item == null)
		{
			CharpSingleton<InventoryBridge>.Instance.AddToInventory("!MilitaryNextUnlockStep", 100000, null);
		}

		InventoryItem item1 = CharpSingleton<InventoryKeeper>.Instance.GetById("!EconomicsNextUnlockStep");
		if (item1 == null)
		{
			CharpSingleton<InventoryBridge>.Instance.AddToInventory("!EconomicsNextUnlockStep", 100000, null);
		}

		InventoryItem item2 = CharpSingleton<InventoryKeeper>.Instance.GetById("!ScienceNextUnlockStep");
		if (item2 == null)
		{
			CharpSingleton<InventoryBridge>.Instance.AddToInventory("!ScienceNextUnlockStep", 100000, null);
		}
	}

	public void PrepareInventory()
	{
		// BeginUpdate and EndUpdate run back to back before "!restart" is added with a count of 0.
		CharpSingleton<InventoryBridge>.Instance.BeginUpdate();
		CharpSingleton<InventoryBridge>.Instance.EndUpdate();
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("!restart", 0, null);
	}

    private void InstanceOnAdAvailable()
    {
        // Candidates are "building"-tagged resources that the player owns with a count above zero.
        var boustResources = CharpSingleton<ResourcesKeeper>.Instance.Where(p => p.Tag == "building")
            .Where(p => CharpSingleton<InventoryBridge>.Instance.GetCountOf(p.Id) > 0).ToList();

        if (boustResources.Count == 0)
        {
            return;
        }
       var modifications = new List<Modification>();
       for (int i = 0; i < boustResources.Count; i++)
        {
            var modific = CharpSingleton<ModificationsKeeper>.Instance.GetById(boustResources[i].Id);
            if (modific != null)
            {
                var effect = CharpSingleton<EffectsKeeper>.Instance.GetById(modific.ActivationEffectId);
                // Only modifications whose activation effect has ResultType "Add" qualify. For
                // example, three owned buildings where one has an "Add" effect give one candidate.
                if (effect != null) if (effect.ResultType.Equals("Add")) modifications.Add(modific);
            }
        }
        if (modifications.Count == 0)
        {
            return;
        }

        // A new boost is offered only when no modification has a boost active right now, so at
        // most one is active at a time.
        var activeModifications = CharpSingleton<ModificationsKeeper>.Instance.Where(p => p.IsBoostActive(DateTime.Now)).ToList();
        if (activeModifications.Count == 0)
        {
            // One qualifying modification is picked at random; its boost is marked available and
            // the date is recorded in LastBoostDate.
            Modification randomModif = RandomTool.NextChoice(modifications);
            if (randomModif != null)
            {
                CharpSingleton<PlayerData>.Instance.LastBoostDate = DateTime.Now.ToString();
                Modification modificationById = CharpSingleton<ModificationsKeeper>.Instance.GetById(randomModif.Id);
                if (modificationById != null)
                {
                    modificationById.SetBoostAvailable();
                    UnitySingleton<TapjoyService>.Instance.IsBoostAvailable = modificationById.IsBoostAvailable(DateTime.Now);
                }
            }
        }
       
    }

	private void AdditionalInits()
	{
		Debug.Log("AdditionalInits.");

		// Перевычисляем активные элементы
		Analytics.MonoSingleton<NavigationPanel>.Instance.UpdateActiveTabs();

		// Обновляем визуальную часть новигейшн панели
		Analytics.MonoSingleton<NavigationPanel>.Instance.Init();

		CharpSingleton<EventController>.Instance.PostEvent("TabsUpdated");

		// Подписываемся на событие AgeChangedAction
		CharpSingleton<Age>.Instance.AgeChanged += AgeChanged;
		// AgeChanged is subscribed before Age.Init runs, so any age change raised during Init
		// reaches it.
		CharpSingleton<Age>.Instance.Init();
		UnitySingleton<TopBar>.Instance.Init();

		InitTutorial();
	}

	/// <returns>
	///		2: progress request sent to server
	///		0: not authorized
	/// </returns>
	private int SyncWithServer() {
		Debug.Log("SyncWithServer.");
		String loginType = PlayerPrefs.GetString("is_login_choise");
		Debug.Log("SyncWithServer: logintype=" + loginType);

		// Returns 2 as soon as the request is sent, before its callback runs; the returned value
		// says nothing about whether the download succeeded.
		int result = 2;

		if (ServerApi.Authorized) {
			Debug.Log("SyncWithServer: firstSyncValue=" + FirstSync);
			Debug.Log("SyncWithServer: LocalProgressLoadedValue=" + LocalProgressLoaded);

			ServerApi.GetProgressFromServer(true, success => {
				if (success) {
					Debug.Log("SyncWithServer: GetProgressFromServer - SUCCESS");
					// An empty remote JSON counts as a successful request with no save on the
					// server, so it is reported as -1 and not as 1.
					if(string.IsNullOrEmpty(PlayerProgressService.PlayerRemoteProgressJson))
					{
						Debug.Log("SyncWithServer: GetProgressFromServer - SUCCESS - NOT_FIND_ANY_CLOUD_SAVED_DATA.");
						ServerConnectResultPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ServerConnectResultPopup, null) as ServerConnectResultPopup;
						popup.ShowMessage("WE COULD NOT FIND\nANY CLOUD SAVE DATA\nASSOCIATED WITH THIS\nGOOGLE PLAY ACOOUNT.\n\nCREATE TO SAVE EXISTING DATA \nPLEASE TAP THE UPLOAD\nPROGRESS BUTTON.");		
						UnitySingleton<App>.Instance.InitAfterDownloadProgress(-1);
					} else {
						Debug.Log("SyncWithServer: GetProgressFromServer - SUCCESS - InitAfterDownloadProgress.");
						UnitySingleton<App>.Instance.InitAfterDownloadProgress(1);
					}
				} else {
					Debug.Log("SyncWithServer: GetProgressFromServer - NOT SUCCESS");

					ServerConnectResultPopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ServerConnectResultPopup, null) as ServerConnectResultPopup;
					popup.ShowMessage("CANNOT COMMUNICATE\nWITH SERVER.\n\nPLEASE ENSURE THAT YOU\nARE CONNECTED TO\nTHE INTERNET.");

					// Failed requests pass -2, which makes InitAfterDownloadProgress(int) create
					// new progress.
					UnitySingleton<App>.Instance.InitAfterDownloadProgress(-2);
				}
			});
		} else {
			Debug.Log("SyncWithServer: GetProgressFromServer - NotAutorized.");
			result = 0;
		}

		return result;
	}

	/// <summary>
	/// Reloads with LoadData(false) and repeats the full preparation, then clears quest setters and
	/// finishes with VeryLateInit.
	/// </summary>
	public void InitAfterDownloadProgress()
	{
		PlayerPrefs.SetString("max_count_validation_key", String.Empty);
		Debug.Log("InitAfterDownloadProgress.");
		CharpSingleton<PlayerData>.Instance.LoadData(false);
		CharpSingleton<PlayerData>.Instance.SessionStartTimeStamp = DateTime.Now.ToString();
		ServerApi.GetRemoteProgressDate(null);
		PrepareInventory();

		UnitySingleton<Timer>.Instance.Init();
		UnitySingleton<AutoFunctionsBehaviour>.Instance.Init();
		UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow<QuestsWindow>();
		UnitySingleton<Timer>.Instance.StartTimer();
		AddAlreadyUnlockedTabs();
		AdditionalInits();
		CleanQuestSetters();
		VeryLateInit();
	}

	/// <param name="syncWithServer_Result">
	///		1 - SyncWithServer Completed, DataFind
	///		-1 - SyncWithServer Completed, ProgressNotFind
	///		-2 - SyncWithServer - NOT_SUCCESS
	/// </param>
	public void InitAfterDownloadProgress(int syncWithServer_Result)
	{
		PlayerPrefs.SetString("max_count_validation_key", String.Empty);
		Debug.Log("InitAfterDownloadProgress2.");

		// Only 1 keeps the current progress; -1 and -2 replace it with new progress. A value of 0
		// also keeps it, but SyncWithServer's callback never passes 0.
		if (syncWithServer_Result != 1 && syncWithServer_Result != 0)
		{
			Debug.LogWarning("LateInit:LOCAL_PROGRESS_CORRUPT!!!");
			// not exist local loaddata saved progress
			CharpSingleton<PlayerData>.Instance.NewProgressInit(true);
		}
		LateInit_PrepareAfterLoadData();
		ServerApi.GetRemoteProgressDate(null);
		VeryLateInit();
	}

	/// <summary>
	/// Reapplies the age and unlocked tabs from server data, then runs VeryLateInit before
	/// AdditionalInits and refreshes the quest window.
	/// </summary>
	public void SetupGameByServerData()
	{
		Debug.Log("SetupGameByServerData.");
		PlayerPrefs.SetString("max_count_validation_key", String.Empty);

		CharpSingleton<Age>.Instance.SetupAgeFromServerData();
		
		AddAlreadyUnlockedTabs();

		CharpSingleton<EventController>.Instance.PostEvent("TabsUpdated");

		UnitySingleton<TopBar>.Instance.UpdateView();

		CheckQuestWindow();

		VeryLateInit();
		AdditionalInits();
		Debug.Log("CleanQuestSetters(). disable");
		CleanQuestSetters();
		// The coroutine is started by name, so the string must match the method name.
		StartCoroutine("RefreshQuestWindow");
	}

	private System.Collections.IEnumerator RefreshQuestWindow() {
			// Query Window refresh
			QuestsWindow queastWin = FindObjectOfType<QuestsWindow>();
			// Turning the window off and back on at end of frame makes its enable logic run again.
			queastWin.gameObject.SetActive(false);
			yield return new WaitForEndOfFrame();
			queastWin.gameObject.SetActive(true);
	}

	/// <summary>
	/// Tabs whose inventory item has a count above zero are added to the static AlreadyUnlockedTabs
	/// collection.
	/// </summary>
	private void AddAlreadyUnlockedTabs()
	{
		Debug.Log("AddAlreadyUnlockedTabs.");
		AddTab("!Buildings_tab");
		AddTab("!Facilities_tab");
		AddTab("!Jobs_tab");
		AddTab("!Technologies_tab");
		AddTab("!Crafting_tab");
		AddTab("!Military_tab");
		AddTab("!Casino_tab");
		AddTab("!Market_tab");
		AddTab("!Leaders_tab");
		AddTab("!Dock_tab");
		AddTab("!Legacy_tab");
		AddTab("!Store_tab");
		AddTab("!Quests_tab");
	}

	private static void AddTab(String id)
	{
		if (CharpSingleton<InventoryBridge>.Instance.GetCountOf(id) > 0)
		{
			TabButton.AlreadyUnlockedTabs.Add(id);
		}
	}

	private void AgeChanged(Modification modification)
	{
		// Without the new age's modification in inventory the player is sent to quests and
		// AgeChangedAction fires; otherwise the reward popup is shown.
		if (CharpSingleton<InventoryBridge>.Instance.GetCountOf(modification.Id) < 1)
		{			
			Analytics.MonoSingleton<NavigationPanel>.Instance.MoveToQuestWindow();

			AgeChangedAction();
		}
		else
		{
			ShowAgeRewardPopup();
		}
	}

	private void InstanceOnTutorialStepStarted(TutorialStep tutorialStageStep)
	{
		// The window type is resolved from its name string; if it resolves to null, the current
		// window is left as it is.
		Type type = Type.GetType(tutorialStageStep.WindowName);
		if (UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow == null ||
			UnitySingleton<ModificationPanelBehaviour>.Instance.CurrentWindow.GetType() != type)
		{
			if (type != null)
			{
				UnitySingleton<ModificationPanelBehaviour>.Instance.ShowWindow(type);
			}
		}

		// The overlay is started in a coroutine only while the tutorial is enabled.
		if (!CharpSingleton<Tutorial>.Instance.DisableTutorial)
		{
			StartCoroutine(ShowOverlay(tutorialStageStep));
		}
	}

	private void InstanceOnStageFinished()
	{
		UnitySingleton<OverlayControl>.Instance.HideOverlay();

		CharpSingleton<PlayerData>.Instance.SelfSave();
	}

	private void CheckGifts()
	{
		ServerApi.GetGiftFromServer(null);
	}

	private static void SetupAgeRewardPopup(AgeAdvancementSmallPopup infoPopup)
	{
		infoPopup.SetTitle(CharpSingleton<LocalizationKeeper>.Instance.Localize("age_advancement_title"));
		infoPopup.SetText(CharpSingleton<LocalizationKeeper>.Instance.Localize("age_advancement_reward_text"));

		infoPopup.AddEmptyResource();
		// The 5-diamond entry sits between two empty slots; the diamonds themselves are granted by
		// InfoPopupOnClosed.
		infoPopup.AddResource(
			new RewardResultData
			{
				Ammount = 5,
				Resource = CharpSingleton<ResourcesKeeper>.Instance.GetById("diamond")
			});
		infoPopup.AddEmptyResource();
		infoPopup.Closed += InfoPopupOnClosed;
	}

	private static void ShowAgeRewardPopup()
	{
		// Skipped entirely while "!restart" has a positive count.
		if (CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!restart") > 0)
		{
			return;
		}

		AgeAdvancementSmallPopup infoPopup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.AgeAdvancementSmallPopup, null) as AgeAdvancementSmallPopup;
		SetupAgeRewardPopup(infoPopup);
		// The current age's item is added on showing only when it is missing; closing the popup
		// adds another one along with 5 diamonds.
		if (CharpSingleton<InventoryBridge>.Instance.GetCountOf(CharpSingleton<Age>.Instance.CurrentAge.Id) < 1)
		{
			CharpSingleton<InventoryBridge>.Instance.AddToInventory(CharpSingleton<Age>.Instance.CurrentAge.Id, 1, null);
		}

		TutorialMethod(CharpSingleton<Tutorial>.Instance.CheckTutorialStage);
	}

	private static void InfoPopupOnClosed()
	{
		CharpSingleton<InventoryBridge>.Instance.AddToInventory(CharpSingleton<Age>.Instance.CurrentAge.Id, 1, null);
		CharpSingleton<InventoryBridge>.Instance.AddToInventory("diamond", 5, null);
	}

	private static System.Collections.IEnumerator ShowOverlay(TutorialStep tutorialStageStep)
	{
		// Five frames pass before the overlay is shown, so the window opened in
		// InstanceOnTutorialStepStarted has time to appear first.
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		TutorialOverlay overlay = UnitySingleton<OverlayControl>.Instance.ShowOverlay<TutorialOverlay>();
		overlay.SetToTutorialStep(tutorialStageStep);
	}

	/// <summary>
	/// Passed as the key for the analytics session in InitServices.
	/// </summary>
	private const String sessionId = "YOUR_FLURRY_API_KEY";
	private const Int32 timeDelayInSec = 120;

	/// <summary>
	/// Loops forever: every 120 seconds it sends progress while ServerApi.Syncronized is true, and
	/// a successful send sets ProgressDownloadPossibility.
	/// </summary>
	private System.Collections.IEnumerator AutoSyncToServer()
	{
		while (true)
		{
			yield return new WaitForSeconds(timeDelayInSec);
			if (ServerApi.Syncronized)
			{
				ServerApi.SendProgressToServer(r =>
				{
					if (r)
					{
						ServerApi.ProgressDownloadPossibility = true;
					}
				});
			}
		}
	}

    #region Update files

    private System.Collections.IEnumerator LoadResourceKeeper()
	{
		String filePath = CharpSingleton<GameResourcesKeeper>.Instance.ConfigPath;
		// A path containing "://" is fetched with WWW; anything else is read as a local file.
		if (filePath.Contains("://"))
		{
			WWW www = new WWW(filePath);

			while (!www.isDone)
			{
				yield return null;
			}

			String json = www.text;

			// On a download error, or when the local file is missing, ResourceKeeperLoad is never
			// called and start-up stops at PreLateInit.
			if (String.IsNullOrEmpty(www.error))
			{
				ResourceKeeperLoad(json);
			}
		}
		else if (System.IO.File.Exists(filePath))
		{
			String result = System.IO.File.ReadAllText(filePath);
			ResourceKeeperLoad(result);
		}
	}

	#endregion

	#region Server

	private void GetProgressFromServer()
	{
		// The callback ignores its argument and runs the same post-server setup whether or not the
		// request succeeded.
		ServerApi.GetProgressFromServer(true, error =>
		{
			VeryLateInit();

			CharpSingleton<Age>.Instance.SetupAgeFromServerData();

			AddAlreadyUnlockedTabs();

			CharpSingleton<EventController>.Instance.PostEvent("TabsUpdated");

			UnitySingleton<TopBar>.Instance.UpdateView();

			CheckQuestWindow();
		});
	}

	private void InitServices()
	{
		ServerApi.UseFacebookID = false;
		// Services
		UnitySingleton<FacebookService>.Instance.Init();
		UnitySingleton<GooglePlusService>.Instance.Init();
		
		// The session starts with an empty first argument, and the user ID is the device's unique
		// identifier.
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.StartSession(String.Empty, sessionId);
		Analytics.MonoSingleton<Analytics.Flurry>.Instance.LogUserID(SystemInfo.deviceUniqueIdentifier);
		
		CharpSingleton<Tracking>.Instance.AddServices(new System.Collections.Generic.List<ITrackingService>
		                                        {
		                                            UnitySingleton<FacebookService>.Instance,
		                                            UnitySingleton<MatService>.Instance
		                                        });
	}

	#endregion
	private void CheckPurchases()
	{
		CheckMonthPurchases();
	}

	private void CheckMonthPurchases()
	{
		if (CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases == null) return;

		// Purchases are only marked during the loop and removed afterwards with RemoveAll, so the
		// index stays valid while iterating.
		for (int i=0; i<CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases.Count; i++)
		{
			TimeExtendedIApPurchaseData currentPurchase = CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases[i];
			// With DaysOfWork 30, a 31-day gap between StartDate and LastAddDate marks the
			// purchase for removal. A gap of 30 keeps it, and if LastAddDate is before today the
			// claim popup is shown.
			if ((currentPurchase.LastAddDate.Date - currentPurchase.StartDate.Date).TotalDays > currentPurchase.DaysOfWork)
				currentPurchase.NeedToRemove = true;
			else if (currentPurchase.LastAddDate.Date < DateTime.Now.Date)
			{
				ClaimMonthPruchasePopup popup = UnitySingleton<PopupsController>.Instance.Show(PopupsController.Type.ClaimMonthPruchasePopup, null) as ClaimMonthPruchasePopup;
				popup.Setup(currentPurchase);
			}
		}
		CharpSingleton<PlayerData>.Instance.TimeExtendedPurchases.RemoveAll(x => x.NeedToRemove == true);
	}

	/// <summary>
	/// One of the two completion paths that PreLateInit waits for.
	/// </summary>
	private void OnModelInit()
	{
		_modelInit = true;
		PreLateInit();
	}

	private void InitTutorial()
	{
		Debug.Log("InitTutorial: restartRes=" + CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!restart"));
		// A positive "!restart" count skips tutorial init and its StepStarted and StageFinished
		// subscriptions.
		if (CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!restart") > 0)
		{
			return;
		}

		CharpSingleton<Tutorial>.Instance.Init();
		CharpSingleton<Tutorial>.Instance.StepStarted += InstanceOnTutorialStepStarted;
		CharpSingleton<Tutorial>.Instance.StageFinished += InstanceOnStageFinished;
	}

	/// <summary>
	/// Runs the given tutorial action only when the "!restart" count is zero or less.
	/// </summary>
	private static void TutorialMethod(Action tutorialMethod)
	{
		if (CharpSingleton<InventoryKeeper>.Instance.GetCountOf("!restart") > 0)
		{
			return;
		}

		tutorialMethod();
	}
}
