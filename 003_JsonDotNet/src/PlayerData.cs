/*
 * Holds the player's whole progress as one singleton and moves it between memory, PlayerPrefs and
 * JSON. LoadData runs at startup: for local progress it may first copy the longest string found
 * under older numbered PlayerPrefs keys into the PLAYER_PROGRESS key. It then loads either that
 * local string or the remote JSON held by PlayerProgressService through LoadAllProgressFromJson
 * and LoadFromJson, and falls back to NewProgressInit when nothing usable loads. SelfSave
 * snapshots the state on the main thread, serializes it on a thread-pool worker under saveLock and
 * writes the result to PlayerPrefs from a coroutine, while GetProgress and SaveAllProgressAsJson
 * refresh fields with PrepareData and serialize the live object synchronously. Purchase events and
 * log entries are buffered in lists, sent through ServerApi past a threshold and cleared by
 * success callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Singleton progress holder whose public properties are the in-memory state; SerializedData is the
/// shape written to and read from JSON, so a property added here must also be copied in
/// NewProgressInit, PrepareDataForSave, both serializers and LoadFromJson to survive a save and
/// load.
/// </summary>
[Serializable]
public class PlayerData : CharpSingleton<PlayerData>
{
    /// <summary>
    /// Localization id whose Text becomes CurrentLanguage for fresh progress, both in
    /// NewProgressInit and in CheckSerialization.
    /// </summary>
    private readonly string StartLanguageId = "StartingLanguageCode";

    /// <summary>
    /// Shared threshold for both buffers: AddInGamePurchaseEvent sends once the purchase list holds
    /// this many events, and AddInnerApplicationLog sends once the log list holds more than this
    /// many.
    /// </summary>
    private readonly int maxPurchasedEventsCount = 100;

    /// <summary>
    /// Backing field for PurchasedEvents; stays null until the property's getter or setter assigns
    /// it.
    /// </summary>
    private List<PurchaseEventKeeper> _purchasedEvents;

    /// <summary>
    /// Taken by SaveProgress on each worker thread, so serializations queued by quick successive
    /// SelfSave calls run one at a time rather than overlapping.
    /// </summary>
    private object saveLock = new object();
    /// <summary>
    /// The save coroutine most recently started by SelfSave, kept so the next SelfSave can stop it
    /// before starting another.
    /// </summary>
    private Coroutine _saveCoroutine;

    public bool AudioActive { get; set; }

    public bool PushActive { get; set; }

    public bool StartIntro { get; set; }

    public bool FirstLaunch { get; set; }

    public string CurrentLanguage { get; set; }

    public bool FirstLaunchPrefs { get; set; }

    public bool CoinFlipGamePlayed { get; set; }

    public bool TilesCardsGamePlayed { get; set; }
    
    public bool MerchantNewItemSaw { get; set; }
    
    public bool TradeMissionNewItem { get; set; }
    
    public bool SeaExpansionNewItem { get; set; }
    
    public bool ExpeditionUnlockedNewItem { get; set; }

    public int TechsToLeaderboard { get; set; }

    /// <summary>
    /// Buffered log entries from AddInnerApplicationLog; emptied by ZeroLogs only after the server
    /// reports a successful send.
    /// </summary>
    public List<LogData> Logs { get; set; }

    public bool PrestigeGained { get; set; }

    /// <summary>
    /// Besides the quest ids, a non-null list in deserialized JSON is what LoadFromJson takes as
    /// proof that the text is in the current progress format.
    /// </summary>
    public List<string> CompletedQuests { get; set; }

    /// <summary>
    /// The dates and timestamps below are stored as DateTime.ToString text, which follows the
    /// current culture's format, not as DateTime values.
    /// </summary>
    public string LastBoostDate { get; set; }

    public string LastPlayedDate { get; set; }

    public string RegistrationTimeStamp { get; set; }

    public DeviceType DeviceType { get; set; }

    public string DeviceModel { get; set; }

    public string LastSessionTimeStamp { get; set; }

    public string SessionStartTimeStamp { get; set; }

    public string SessionEndTimeStamp { get; set; }

    public float TotalKnowledgeSpent { get; set; }

    public List<IApPurchaseData> iApPurchaseAmount { get; set; }

    public List<string> BoughtOffers { get; set; }

    public List<TimeExtendedIApPurchaseData> TimeExtendedPurchases { get; set; }

    public IApPurchaseData LastIApPurchase { get; set; }

    public float CurrencySpent { get; set; }

    public int NumberOfTechnologiesPurchased { get; set; }

    public int NumberOfTechnologiesOpened { get; set; }

    /// <summary>
    /// Overwritten from the inventory's "diamond" count each time PrepareData runs, so a value set
    /// directly lasts only until the next refresh.
    /// </summary>
    public int HCBalance { get; set; }

    public List<string> ResearchedTechs { get; set; }

    public string LocalUserID { get; set; }

    public string TimeStamp { get; set; }

    /// <summary>
    /// Restored from loaded JSON; SaveAllProgressAsJson(true) writes the current time into the
    /// produced JSON but leaves this property unchanged.
    /// </summary>
    public string LastDateRemoteSave { get; set; }

    public string GoogleUserID { get; set; }

    public Dictionary<string, int> BoughtBuildings { get; set; }

    public Dictionary<string, int> BoughtFacilities { get; set; }

    public Dictionary<string, int> CurrentRawResources { get; set; }

    public Dictionary<string, int> CurrentCraftedResources { get; set; }

    public int BoughtCasinoShare { get; set; }

    public int BoughtCasinoRelic { get; set; }

    public int BoughtCraftWorkbench { get; set; }

    public int BoughtCraftWorkshop { get; set; }

    /// <summary>
    /// Mirrors the inventory's "legacy" count, refreshed by PrepareData and read live again by
    /// PrepareDataForSave.
    /// </summary>
    public int Prestige { get; set; }

    public int HCExpedition { get; set; }

    public int HCRespec { get; set; }

    public int HCPB { get; set; }

    public int HCRansom { get; set; }

    public int HCTech { get; set; }

    public int HCCopper { get; set; }

    public int HCIron { get; set; }

    public int HCCoal { get; set; }

    public int HCGold { get; set; }

    public int HCTin { get; set; }

    /// <summary>
    /// Inventory state as a JSON string produced by InventoryKeeper; PrepareData refreshes it,
    /// loading fills it, and the async save path ignores it and serializes cloned inventory items
    /// instead.
    /// </summary>
    public string Inventory { get; set; }

    /// <summary>
    /// True on a worker thread while SaveProgress is serializing; set and cleared inside saveLock.
    /// </summary>
    public bool IsSerialize { get; set; }

    /// <summary>
    /// Every assignment requests a save through SelfSave, including assignments made while loading
    /// or resetting progress.
    /// </summary>
    public List<PurchaseEventKeeper> PurchasedEvents
    {
        get
        {
            if (_purchasedEvents == null)
            {
                // Goes through the setter rather than the field, so lazily creating the list on
                // first read also calls SelfSave.
                PurchasedEvents = new List<PurchaseEventKeeper>();
            }

            return _purchasedEvents;
        }

        set
        {
            _purchasedEvents = value;
            // SelfSave returns at once while App's IsProgressInit is false, so assignments made
            // before LoadData finishes its first run save nothing.
            PlayerData.Instance.SelfSave();
        }
    }

    /// <summary>
    /// Used only as a template for the old PlayerPrefs keys in LoadData; each read logs two lines,
    /// and LoadData reads it several times.
    /// </summary>
    private string OldConfigPath
    {
        get
        {
            Debug.Log("App: " + Application.streamingAssetsPath);
            Debug.Log("Name: " + this.GetType().Name);
            return string.Format("{0}/{1}.json", Application.streamingAssetsPath, this.GetType().Name);
        }
    }

    /// <summary>
    /// PlayerPrefs key of the separately stored inventory JSON; both format arguments are fixed, so
    /// the key is the same on every call.
    /// </summary>
    public static string ConfigInventoryPath
    {
        get
        {
            return string.Format("{0}/Keepers/{1}.json", "KEEPERS_PROGRESS", "InventoryKeeper");
        }
    }

    //Find in list the max value - idx
    private static int MaxArr(List<int> list)
    {
        // Returns the 1-based position of the largest value, and because the test is >=, a tie
        // goes to the later position. Example: [5, 0, 9, 9] gives 4. An empty list throws at
        // list[0]; LoadData checks Count before calling.
        int count = list.Count;
        int maxValue = list[0];
        // Starting at 1 matters little, since the first pass always sets index to 1 because
        // list[0] >= maxValue.
        int index = 1;
        for (int i = 0; i < count; i++)
        {
            if (list[i] >= maxValue)
            {
                maxValue = list[i];
                index = i + 1;
            }
        }

        return index;
    }

    /// <summary>
    /// Returns true when progress loaded, or when there was none and fresh progress was made; false
    /// only when progress text existed but could not be loaded. isLocalProgress chooses the
    /// PlayerPrefs copy over the remote JSON held in PlayerProgressService.
    /// </summary>
    public bool LoadData(bool isLocalProgress = true)
    {
        bool bRezult = false;

        try
        {
            // Runs inside the try, so if it throws, the migration below is skipped and the
            // exception is only logged; loading itself continues after the catch.
            App.LoadProgressFromClipboard();
            if (isLocalProgress)
            {
                Debug.Log("LoadData:PLAYER_PROGRESS");
                bool bKeyPrefsisDone = false;

                // Any existing PLAYER_PROGRESS key, even one holding an empty string, skips the
                // whole migration.
                if (PlayerPrefs.HasKey("PLAYER_PROGRESS"))
                {
                    bKeyPrefsisDone = true;
                    Debug.Log("LoadData:PLAYER_PROGRESS PROGRESS FOUND IN NEW PATH!");
                }

                if (!bKeyPrefsisDone)
                {
                    // Fixed key prefix; in OldConfigPath it is followed by a numeric suffix, and
                    // the old keys differ only in that suffix.
                    string createPath = "com.soltato.kc.en.androidgp-";
                    List<int> qProgressLenght = new List<int>();
                    // When the prefix is absent from OldConfigPath, nothing is migrated and
                    // PLAYER_PROGRESS stays missing.
                    int keyIdx = OldConfigPath.IndexOf(createPath);
                    if (keyIdx >= 0)
                    {
                        int yourKeyStartedIdx = (keyIdx + createPath.Length);
                        // Example: a suffix "12/..." reads "12"; a suffix "3/..." reads "3/",
                        // fails to parse and is cut to "3". If fewer than two characters follow
                        // the prefix, Substring throws and the catch ends the migration.
                        string strSrcIdx = OldConfigPath.Substring(yourKeyStartedIdx, 2); //2-sign or 1-sign
                        //try take 1-sign
                        int testSrcIdx;
                        if (!int.TryParse(strSrcIdx, out testSrcIdx))
                        {
                            strSrcIdx = OldConfigPath.Substring(yourKeyStartedIdx, 1); //1-sign
                        }

                        // Rewrites the path to suffix 1 so the loop can make each candidate key by
                        // replacing that one suffix; string.Replace changes every occurrence, not
                        // only the first.
                        string firstPath = OldConfigPath.Replace(createPath + strSrcIdx, createPath + "1");
                        Debug.Log("firstPath:" + firstPath + ", idxSrc:" + strSrcIdx);
                        int curidx = 1;
                        // Records one length per suffix, with 0 for a missing key. The loop stops
                        // only at a missing key whose suffix is 20 or higher, so the list always
                        // holds at least 20 entries and keeps growing while keys past 20 exist
                        // without a gap.
                        while (true)
                        {
                            string fullkey =
                                firstPath.Replace(createPath + "1", createPath + curidx.ToString());

                            if (PlayerPrefs.HasKey(fullkey))
                            {
                                string oldProgress = PlayerPrefs.GetString(fullkey);
                                Debug.Log("path:" + fullkey + ", progress" + curidx + ": " + oldProgress.Length);
                                qProgressLenght.Add(oldProgress.Length);
                            }
                            else
                            {
                                Debug.Log("path:" + fullkey + ", progress" + curidx + ": 0");
                                qProgressLenght.Add(0);
                                if (curidx >= 20)
                                {
                                    break;
                                }
                            }

                            curidx++;
                        }

                        if (qProgressLenght.Count >= 1)
                        {
                            // Keeps the longest stored progress. Example: lengths 0, 350, 0, 1200
                            // and then zeros give index 4, so the key with suffix 4 is copied.
                            // With every key missing, all lengths are 0, the tie rule picks the
                            // last suffix, and the HasKey check below finds no key, so nothing is
                            // copied.
                            int oldProgressIdx = MaxArr(qProgressLenght);
                            string oldPathMax = firstPath.Replace(createPath + "1",
                                createPath + oldProgressIdx.ToString());

                            if (PlayerPrefs.HasKey(oldPathMax))
                            {
                                string oldProgress = PlayerPrefs.GetString(oldPathMax);
                                UnityEngine.Debug.LogWarning("LoadData: Load Old Path Progress, key: "+ oldPathMax + ", get progress: " + oldProgress.Length + " of " + qProgressLenght.Count + ", idx:"+ oldProgressIdx );

                                // Copies into the new key only and leaves the old keys in place;
                                // because PLAYER_PROGRESS now exists, later launches skip this
                                // scan.
                                PlayerPrefs.SetString("PLAYER_PROGRESS", oldProgress);
                            }
                        }
                        else
                        {
                            Debug.Log("OLD PATH PROGRESS - NOT FOUND.");
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("LoadData: " + e.Message);
        }

        // Separates progress text that failed to load, which triggers an inventory reset below,
        // from no progress at all.
        bool existsButNotLoad = false;

        if (!isLocalProgress)
        {
            Debug.Log("LoadData: LoadRemoteProgress");
            // Cleared for remote loads; the local branch sets it to "TRUE" instead.
            UnitySingleton<App>.Instance.LocalProgressLoaded = string.Empty;
            if (PlayerProgressService.PlayerRemoteProgressJson == null)
            {
                // A null remote string is turned into empty so the Length read and the emptiness
                // test below cannot throw.
                PlayerProgressService.PlayerRemoteProgressJson = string.Empty;
            }
            UnityEngine.Debug.Log("LoadData. REMOTE_PROGRESS Lenght=" + PlayerProgressService.PlayerRemoteProgressJson.Length + ", json_inventory=" + PlayerProgressService.PlayerRemoteProgressJson);
                
            // Empty remote JSON leaves bRezult false and existsButNotLoad false, so the fallback
            // below creates new progress and the method reports success.
            if (!string.IsNullOrEmpty(PlayerProgressService.PlayerRemoteProgressJson))
            {
                bool loadresult = LoadAllProgressFromJson(PlayerProgressService.PlayerRemoteProgressJson);
                if (loadresult)
                {
                    // A successful load marks the game as already launched: no intro, the "First
                    // Launch" preference set, and FirstLaunch cleared.
                    StartIntro = false;
                    PlayerPrefs.SetString("First Launch", "TRUE");
                    PlayerData.Instance.FirstLaunch = false;
                    bRezult = true;
                }
                else
                {
                    bRezult = false;
                    existsButNotLoad = true;
                    UnityEngine.Debug.LogWarning("LoadData:NOT_LOAD_REMOTE_PROGRESS!");
                }
            }
        }
        else
        {
            // A key that NewProgressInit blanked still counts as present. Its empty text fails
            // LoadFromJson, and the outcome then depends on InventoryKeeper.LoadFromJson accepting
            // empty text as old-format inventory.
            if (PlayerPrefs.HasKey("PLAYER_PROGRESS"))
            {
                Debug.Log("LoadData: LoadLocalProgress");
                UnitySingleton<App>.Instance.LocalProgressLoaded = "TRUE";
                string jsonLocalProgress = PlayerPrefs.GetString("PLAYER_PROGRESS");
                // Read here only for logging; LoadAllProgressFromJson reads the same key again
                // itself when it needs the inventory.
                string jsonLocalInventory = PlayerPrefs.GetString(ConfigInventoryPath);
                UnityEngine.Debug.Log("LoadData. LOCAL_PROGRESS Lenght=" + jsonLocalProgress.Length + ", json_progress=" + jsonLocalProgress);
                UnityEngine.Debug.Log("LoadData. LOCAL_INVENTORY Lenght=" + jsonLocalInventory.Length + ", json_inventory=" + jsonLocalInventory);

                bool loadresult = LoadAllProgressFromJson(jsonLocalProgress);
                if (loadresult)
                {
                    StartIntro = false;
                    PlayerPrefs.SetString("First Launch", "TRUE");
                    PlayerData.Instance.FirstLaunch = false;
                    bRezult = true;
                }
                else
                {
                    bRezult = false;
                    existsButNotLoad = true;
                    UnityEngine.Debug.LogWarning("LoadData:NOT_LOAD_LOCAL_PROGRESS!");
                }
            }
        }

        // When nothing loaded and no progress existed, bRezult becomes true and
        // NewProgressInit(false) resets the fields but keeps the inventory. When progress existed
        // but failed, bRezult stays false and NewProgressInit(true) also clears and reseeds the
        // inventory.
        if (!bRezult)
        {
            if (existsButNotLoad)
            {
                UnityEngine.Debug.LogWarning("LoadData:PROGRESS_EXISTS_BUT_NOT_LOAD");
            }
            else
            {
                bRezult = true;
            }

            UnityEngine.Debug.Log("LoadData:CREATE_NEW_EMPTY_PROGRESS!!!");
            NewProgressInit(!bRezult);
        }

        // Set on every path, including failed loads; from here on SelfSave actually starts saves.
        UnitySingleton<App>.Instance.IsProgressInit = true;
        return bRezult;
    }

    /// <summary>
    /// Resets every stored field to a starting value. needInitInventory additionally clears the
    /// inventory, seeds the starting resources and turns the first-launch and intro flags on.
    /// </summary>
    public void NewProgressInit(bool needInitInventory = true)
    {
        UnityEngine.Debug.Log("NEW_PROGRESS_INIT!!!");
        // Blanks the saved progress first, so until a later save completes the PLAYER_PROGRESS key
        // holds an empty string instead of the old progress.
        PlayerPrefs.SetString("PLAYER_PROGRESS", string.Empty);
        AudioActive = true;
        PushActive = true;
        StartIntro = false;
        FirstLaunch = false;
        FirstLaunchPrefs = false;
        CoinFlipGamePlayed = false;
        TilesCardsGamePlayed = false;
        MerchantNewItemSaw = false;
        TradeMissionNewItem = false;
        SeaExpansionNewItem = false;
        ExpeditionUnlockedNewItem = false;
        PrestigeGained = false;
        TechsToLeaderboard = 0;
        Logs = new List<LogData>();
        CompletedQuests = new List<string>();
        // Needs LocalizationKeeper to be loaded already, since the starting language is read from
        // its entry.
        CurrentLanguage = LocalizationKeeper.Instance.GetById(StartLanguageId).Text;
        LastBoostDate = DateTime.Now.ToString();
        LastPlayedDate = DateTime.Today.ToString();
        RegistrationTimeStamp = DateTime.Today.ToString();
        DeviceType = SystemInfo.deviceType;
        DeviceModel = SystemInfo.deviceModel;
        LastSessionTimeStamp = DateTime.Now.ToString();
        SessionStartTimeStamp = DateTime.Now.ToString();
        SessionEndTimeStamp = DateTime.Now.ToString();
        TimeExtendedPurchases = new List<TimeExtendedIApPurchaseData>();
        BoughtOffers = new List<string>();
        TotalKnowledgeSpent = 0;
        iApPurchaseAmount = new List<IApPurchaseData>();
        LastIApPurchase = null;
        CurrencySpent = 0;
        NumberOfTechnologiesPurchased = 0;
        NumberOfTechnologiesOpened = 0;
        HCBalance = 0;
        ResearchedTechs = new List<string>();
        // Copies the session timestamp set just above, so the two start out equal.
        TimeStamp = LastSessionTimeStamp;
        LocalUserID = ServerApi.DeviceId;
        GoogleUserID = "none";
        BoughtBuildings = new Dictionary<string, int>();
        BoughtFacilities = new Dictionary<string, int>();
        CurrentRawResources = new Dictionary<string, int>();
        CurrentCraftedResources = new Dictionary<string, int>();
        BoughtCasinoRelic = 0;
        BoughtCasinoShare = 0;
        BoughtCraftWorkbench = 0;
        BoughtCraftWorkshop = 0;
        Prestige = 0;
        HCExpedition = 0;
        HCPB = 0;
        HCRespec = 0;
        HCRansom = 0;
        HCTech = 0;
        HCCopper = 0;
        HCIron = 0;
        HCCoal = 0;
        HCGold = 0;
        HCTin = 0;
        // Assigned through the setter, which calls SelfSave. Because StartCoroutine runs the save
        // up to its first yield at once, that snapshot is taken here, before the inventory block
        // below changes the inventory.
        PurchasedEvents = new List<PurchaseEventKeeper>();
        if (needInitInventory)
        {
            Debug.Log("NewProgressInit. Clear and Load default inventory.");
            // BeginUpdate and EndUpdate bracket the clear and the whole seeding loop, so the
            // inventory changes are made as one batch.
            InventoryBridge.Instance.BeginUpdate();
            InventoryBridge.Instance.Clear();
            PlayerData.Instance.Inventory = string.Empty;
            // Overrides the false values set above, so only a full reset with inventory starts
            // with the first-launch preference and the intro on.
            PlayerData.Instance.FirstLaunchPrefs = true;
            PlayerData.Instance.StartIntro = true;
            foreach (Resource res in ResourcesKeeper.Instance)
            {
                // Resources whose CountAtStart is zero get neither a max count nor an inventory
                // entry.
                if (res.CountAtStart != 0.0)
                {
                    InventoryBridge.Instance.AddMaxCount(res.Id, res.MaxCountAtStart);
                    InventoryBridge.Instance.AddToInventoryIfNotExist(res.Id, res.CountAtStart);
                }
            }

            InventoryBridge.Instance.EndUpdate();
        }
    }

    /// <summary>
    /// Uses the name as both purchase name and type, stamps it with local time, and counts toward
    /// the send threshold like any other purchase event.
    /// </summary>
    public void AddHCPurchaseEvent(string name, float ammount)
    {
        var eventKeeper = new PurchaseEventKeeper();
        eventKeeper.PurchaseName = name;
        eventKeeper.PurchaseType = name;
        eventKeeper.TimeStamp = DateTime.Now.ToString();
        eventKeeper.Ammount = ammount;
        AddInGamePurchaseEvent(eventKeeper);
    }

    /// <summary>
    /// Empties the purchase list after a successful send, so AddInGamePurchaseEvent's threshold
    /// counts from zero again.
    /// </summary>
    public void OnAnaliticsRequestSucess()
    {
        ClearPurchaseEventsList();
    }

    /// <summary>
    /// Starts an asynchronous save of the current state and returns before anything is written; the
    /// actual PlayerPrefs write happens in a later frame.
    /// </summary>
    public void SelfSave()
    {
        if (!UnitySingleton<App>.Instance.IsProgressInit)
        {
            return;
        }

        Debug.Log("SelfSave");
        // The save still running is stopped, so its older snapshot cannot overwrite this one.
        if (_saveCoroutine != null)
            UnitySingleton<App>.Instance.StopCoroutine(_saveCoroutine);
        // StartCoroutine runs PrepareDataForSave immediately, so the saved snapshot reflects the
        // state at the moment of this call.
        _saveCoroutine = UnitySingleton<App>.Instance.StartCoroutine(SaveProgressCourontine());
    }

    /// <summary>
    /// Serializes synchronously on the calling thread after refreshing the derived fields;
    /// LastDateRemoteSave is kept as stored.
    /// </summary>
    public string GetProgress()
    {
        Debug.Log("GetProgress");
        PrepareData();
        string json = SaveDataToJson();
        return json;
    }

    /// <summary>
    /// Thread-pool entry point; the state object is always the DataForThread queued by
    /// SaveProgressCourontine.
    /// </summary>
    private void SaveProgress(object data)
    {
        DataForThread threadData = (DataForThread) data;
        
        lock (saveLock)
        {
            this.IsSerialize = true;
            string serializedData = SaveDataToJsonForSave(threadData.dataforSave);
            this.IsSerialize = false;
            
            // Runs inside the lock and stores the JSON into the coroutine's captured local. If
            // that coroutine was stopped by a newer SelfSave, the value lands in a variable nobody
            // reads, so the older result is dropped.
            threadData.rezultCallBack(serializedData);
        }
    }

    /// <summary>
    /// Snapshot on the main thread, serialization on a worker, and the PlayerPrefs write back in
    /// the coroutine on the main thread.
    /// </summary>
    private IEnumerator SaveProgressCourontine()
    {
        string saveResult = string.Empty;
        Action<string> callBack = x =>
        {
            saveResult = x;
        };

        DataForThread threadData = new DataForThread();
        // Built before the worker is queued, so the worker serializes copied data rather than the
        // live collections that game code keeps changing.
        threadData.dataforSave = PrepareDataForSave();
        threadData.rezultCallBack = callBack;
        
        ThreadPool.QueueUserWorkItem(SaveProgress, threadData);

        // Serialized JSON is never empty, so an empty saveResult means the worker has not
        // finished; the coroutine checks again each frame.
        while (string.IsNullOrEmpty(saveResult))
        {
            yield return null;
        }

        // Written from the coroutine on the main thread, and Save flushes the preferences to
        // storage.
        PlayerPrefs.SetString("PLAYER_PROGRESS", saveResult);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Once the list reaches 100 events, every further add refreshes data and sends again until
    /// OnAnaliticsRequestSucess clears the list. Example: the 100th add sends, and if nothing
    /// clears the list, the 101st sends again.
    /// </summary>
    public void AddInGamePurchaseEvent(PurchaseEventKeeper eventKeeper)
    {
        PurchasedEvents.Add(eventKeeper);
        if (PurchasedEvents.Count >= maxPurchasedEventsCount)
        {
            PrepareData();
            ServerApi.SendAnaliticsEvents();
        }
    }

    public void AddQuestCompleteEvent(string questId)
    {
        // Stored locally before the server event; there is no duplicate check, so completing the
        // same id twice stores it twice.
        CompletedQuests.Add(questId);
        ServerApi.SendQuestCompleteEvent(questId);
    }

    public void AddQuestCollectionEvent(string questId)
    {
        // Sends the server event only; nothing is recorded locally.
        ServerApi.SendQuestCollectionEvent(questId);
    }

    public void SendStartEndSessionEvent()
    {
        // PrepareData runs first so the fields are current when ServerApi sends the session event.
        PrepareData();
        ServerApi.SendStartEndSessionEvent();
    }

    public void InstallEvent()
    {
        ServerApi.SendInstallEvent();
    }

    public void SendInnerApplicationLog()
    {
        // Passes SendInnerAppLogCallback, which empties the log buffer only when the send
        // succeeds.
        ServerApi.SendInnerApplicationLog(SendInnerAppLogCallback);
    }

    /// <summary>
    /// Keeps the stack trace only for exceptions. Sends when the buffer exceeds 100 entries, that
    /// is on the 101st, or at once for any exception; a failed send leaves the buffer growing, so
    /// each later add sends again.
    /// </summary>
    public void AddInnerApplicationLog(string condition, string stackTrace, LogType typeLog, bool isException = false)
    {
        LogData data = new LogData();
        data.Condition = condition;
        data.LogType = typeLog.ToString();
        data.SubmitTime = DateTime.Now.ToString();
        if (isException)
        {
            data.StackTrace = stackTrace;
        }
        else
        {
            data.StackTrace = string.Empty;
        }

        Logs.Add(data);
        if (Logs.Count > maxPurchasedEventsCount || isException)
        {
            SendInnerApplicationLog();
        }
    }

    /// <summary>
    /// Refreshes the summary fields from the live inventory and GameDataCollectionService and
    /// stores the inventory JSON in Inventory; synchronous serialization and analytics sends call
    /// it first so they see current values.
    /// </summary>
    private void PrepareData()
    {
        Debug.Log("PlayerData.PrepareData.");
        HCBalance = (int) InventoryBridge.Instance.GetCountOf("diamond");
        BoughtCasinoRelic = (int) InventoryBridge.Instance.GetCountOf("!relic");
        BoughtCasinoShare = (int) InventoryBridge.Instance.GetCountOf("!share");
        BoughtCraftWorkbench = (int) InventoryBridge.Instance.GetCountOf("!workbench");
        BoughtCraftWorkshop = (int) InventoryBridge.Instance.GetCountOf("!workshop");
        Prestige = (int) InventoryBridge.Instance.GetCountOf("legacy");
        BoughtFacilities = GameDataCollectionService.GetBoughtFacilities();
        BoughtBuildings = GameDataCollectionService.GetBoughtBuildings();
        ResearchedTechs = GameDataCollectionService.GetAllResearchedTechs();
        CurrentRawResources = GameDataCollectionService.GetCurrentRawRecources();
        CurrentCraftedResources = GameDataCollectionService.GetCurrentCraftRecources();
        // Counts the list just fetched above, so the two stay consistent after this refresh.
        NumberOfTechnologiesPurchased = ResearchedTechs.Count;
        TimeStamp = DateTime.Now.ToString();
        LocalUserID = ServerApi.DeviceId;
        GoogleUserID = GameDataCollectionService.GetGooglePlusID();
        Inventory = InventoryKeeper.Instance.SaveDataToJson();
    }

    //Prepare Data and allocate memory
    private DataForSave PrepareDataForSave()
    {
        // Builds the worker's snapshot: every list and dictionary is a new container and elements
        // of object lists are cloned, so later changes on the main thread never reach the data
        // being serialized; strings are shared because they are immutable. A null source list
        // becomes an empty list.
        List<string> newBoughtOffers = new List<string>();
        if (BoughtOffers != null)
        {
            foreach (string leMoLeader in BoughtOffers)
            {
                newBoughtOffers.Add(leMoLeader);
            }
        }
        
        List<TimeExtendedIApPurchaseData> newTimeExtendedPurchases =  new List<TimeExtendedIApPurchaseData>();
        if (TimeExtendedPurchases != null)
        {
            foreach (TimeExtendedIApPurchaseData leMoLeader in TimeExtendedPurchases)
            {
                newTimeExtendedPurchases.Add((TimeExtendedIApPurchaseData)leMoLeader.Clone());
            }
        }

        List<IApPurchaseData> newiApPurchaseAmount = new List<IApPurchaseData>();
        if (iApPurchaseAmount != null)
        {
            foreach (IApPurchaseData leMoLeader in iApPurchaseAmount)
            {
                newiApPurchaseAmount.Add((IApPurchaseData)leMoLeader.Clone());
            }
        }

        IApPurchaseData newLastIApPurchase = null;
        if (LastIApPurchase != null)
        {
            newLastIApPurchase = (IApPurchaseData)LastIApPurchase.Clone();
        }


        List<string> newResearchedTechs = new List<string>();
        // Techs, buildings, facilities and resources are fetched fresh from
        // GameDataCollectionService rather than taken from this object's stored fields.
        List<string> resTechs = GameDataCollectionService.GetAllResearchedTechs();
        if (resTechs != null)
        {
            foreach (string leMoLeader in resTechs)
            {
                newResearchedTechs.Add(leMoLeader);
            }
        }
        
        Dictionary<string, int> newBoughtBuildings = new Dictionary<string, int>();
        Dictionary<string, int> boughtBuildings = GameDataCollectionService.GetBoughtBuildings();
        if (boughtBuildings != null)
        {
            foreach (KeyValuePair<string, int> element in boughtBuildings)
            {
                newBoughtBuildings.Add(element.Key, element.Value);
            }
        }
        
        Dictionary<string, int> newBoughtFacilities = new Dictionary<string, int>();
        Dictionary<string, int> boughtFacilities = GameDataCollectionService.GetBoughtFacilities();
        if (boughtFacilities != null)
        {
            foreach (KeyValuePair<string, int> element in boughtFacilities)
            {
                newBoughtFacilities.Add(element.Key, element.Value);
            }
        }
        
        Dictionary<string, int> newCurrentRawResources = new Dictionary<string, int>();
        Dictionary<string, int> currentRawResources = GameDataCollectionService.GetCurrentRawRecources();
        if (currentRawResources != null)
        {
            foreach (KeyValuePair<string, int> element in currentRawResources)
            {
                newCurrentRawResources.Add(element.Key, element.Value);
            }
        }

        Dictionary<string, int> newCurrentCraftedResources = new Dictionary<string, int>();
        Dictionary<string, int> currentCraftedResources = GameDataCollectionService.GetCurrentCraftRecources();
        if (currentCraftedResources != null)
        {
            foreach (KeyValuePair<string, int> element in currentCraftedResources)
            {
                newCurrentCraftedResources.Add(element.Key, element.Value);
            }
        }

        List<PurchaseEventKeeper> newPurchasedEvents = new List<PurchaseEventKeeper>();
        if (PurchasedEvents != null)
        {
            foreach (PurchaseEventKeeper leMoLeader in PurchasedEvents)
            {
                newPurchasedEvents.Add((PurchaseEventKeeper)leMoLeader.Clone());
            }
        }

        List<LogData> newLogs = new List<LogData>();
        if (Logs != null)
        {
            foreach (LogData leMoLeader in Logs)
            {
                newLogs.Add((LogData)leMoLeader.Clone());
            }
        }

        List<string> newCompletedQuests = new List<string>();
        if (CompletedQuests != null)
        {
            foreach (string quest in CompletedQuests)
            {
                newCompletedQuests.Add(quest);
            }
        }

        // Counts for diamonds, casino items, craft items and prestige are read live from
        // InventoryBridge; Inventory is left empty here and filled during serialization from the
        // cloned inventory items.
        SerializedData serializedData = new SerializedData
        {
            AudioActive = this.AudioActive,
            PushActive = this.PushActive,
            StartIntro = this.StartIntro,
            FirstLaunch = this.FirstLaunch,
            CoinFlipGamePlayed = this.CoinFlipGamePlayed,
            TilesCardsGamePlayed = this.TilesCardsGamePlayed,
            MerchantNewItemSaw = this.MerchantNewItemSaw,
            SeaExpansionNewItem = this.SeaExpansionNewItem,
            TradeMissionNewItem = this.TradeMissionNewItem,
            ExpeditionUnlockedNewItem = this.ExpeditionUnlockedNewItem,
            TechsToLeaderboard = this.TechsToLeaderboard,
            CurrentLanguage = this.CurrentLanguage,
            LastBoostDate = this.LastBoostDate,
            LastPlayedDate = this.LastPlayedDate,
            FirstLaunchPrefs = this.FirstLaunchPrefs,
            RegistrationTimeStamp = this.RegistrationTimeStamp,
            DeviceType = this.DeviceType.ToString(),
            DeviceModel = this.DeviceModel,
            BoughtOffers = newBoughtOffers,
            TimeExtendedPurchases = newTimeExtendedPurchases,
            LastSessionTimeStamp = this.LastSessionTimeStamp,
            SessionStartTimeStamp = this.SessionStartTimeStamp,
            SessionEndTimeStamp = this.SessionEndTimeStamp,
            TotalKnowledgeSpent = this.TotalKnowledgeSpent,
            iApPurchaseAmount = newiApPurchaseAmount,
            LastIApPurchase = newLastIApPurchase,
            CurrencySpent = this.CurrencySpent,
            NumberOfTechnologiesPurchased = this.ResearchedTechs.Count,
            NumberOfTechnologiesOpened = this.NumberOfTechnologiesOpened,
            HCBalance = (int) InventoryBridge.Instance.GetCountOf("diamond"),
            ResearchedTechs = newResearchedTechs,
            UserID = ServerApi.DeviceId,
            TimeStamp = DateTime.Now.ToString(),
            LastDateRemoteSave = this.LastDateRemoteSave,
            GoogleUserID = GameDataCollectionService.GetGooglePlusID(),
            BoughtBuildings = newBoughtBuildings,
            BoughtFacilities = newBoughtFacilities,
            BoughtCasinoRelic = (int) InventoryBridge.Instance.GetCountOf("!relic"),
            BoughtCasinoShare = (int) InventoryBridge.Instance.GetCountOf("!share"),
            BoughtCraftWorkshop = (int) InventoryBridge.Instance.GetCountOf("!workshop"),
            BoughtCraftWorkbench = (int) InventoryBridge.Instance.GetCountOf("!workbench"),
            CurrentRawResources = newCurrentRawResources,
            CurrentCraftedResources = newCurrentCraftedResources,
            Prestige = (int) InventoryBridge.Instance.GetCountOf("legacy"),
            HCExpedition = this.HCExpedition,
            HCPB = this.HCPB,
            HCRespec = this.HCRespec,
            HCRansom = this.HCRansom,
            HCTech = this.HCTech,
            HCCopper = this.HCCopper,
            HCIron = this.HCIron,
            HCCoal = this.HCCoal,
            HCGold = this.HCGold,
            HCTin = this.HCTin,
            PurchasedEvents = newPurchasedEvents,
            Logs = newLogs,
            PrestigeGained = this.PrestigeGained,
            CompletedQuests = newCompletedQuests,
            Inventory = string.Empty
        };
        Debug.Log("PlayerData.PrepareData for save.");
        // Cloned on the main thread here; SaveDataToJsonForSave turns the clone into JSON later on
        // the worker.
        Dictionary<string, Keeper<InventoryKeeper, InventoryItem>.KeeperInnerItem> inventoryItems = InventoryKeeper.Instance.ItemsClone();

        return new DataForSave
        {
            serializedData = serializedData,
            inventoryKeeperItems = inventoryItems
        };
    }

    /// <summary>
    /// With savetoserver true, the produced JSON carries the current time as LastDateRemoteSave
    /// while the property itself keeps its old value.
    /// </summary>
    public string SaveAllProgressAsJson(bool savetoserver = false)
    {
        PrepareData();
        string json = SaveDataToJson(savetoserver);
        return json;
    }

    /// <summary>
    /// Pulls the LastDateRemoteSave value out of raw text with regular expressions rather than
    /// parsing it, so it also works when progress sits inside another string. Returns null for null
    /// or empty input, when no pattern yields a value, or when a regex throws.
    /// </summary>
    public string GetDateFieldFromJson(string json)
    {
        try
        {
            if (!string.IsNullOrEmpty(json))
            {
                // Plain JSON form: the key and value in ordinary quotes, with the value allowed to
                // contain escaped quotes; group 2 is the captured value.
                Regex rx1 = new Regex(@"""(LastDateRemoteSave)"":""((\\""|[^""])*)""");
                System.Text.RegularExpressions.Match match1 = rx1.Match(json);
                if (match1.Groups.Count >= 3)
                {
                    Debug.Log("match1=" + match1.Groups[2].Value);
                    return match1.Groups[2].Value;
                }
                
                // The next patterns look for the same key with backslash-escaped quotes at
                // different escaping depths, as seen when progress JSON is embedded in another
                // JSON string.
                Regex rx2 = new Regex("\\\\\\\\\"(LastDateRemoteSave)\\\\\\\\\":\\\\\\\\\"(([^\\\\\\\\\"]*))\\\\\\\\\"");
                System.Text.RegularExpressions.Match match2 = rx2.Match(json);
                if (match2.Groups.Count >= 3)
                {
                    Debug.Log("match2="+ match2.Groups[2].Value);
                    return match2.Groups[2].Value;
                }
                
                Regex rx3 = new Regex("\\\\\\\\\"(LastDateRemoteSave)\\\\\\\\\":\\\\\\\\\"(([^\\\\\\\\\"]*))\\\\\\\\\"");
                System.Text.RegularExpressions.Match match3 = rx3.Match(json);
                if (match3.Groups.Count >= 3)
                {
                    Debug.Log("match3="+ match3.Groups[2].Value);
                    return match3.Groups[2].Value;
                }
                
                Regex rx4 = new Regex("\\\\\"(LastDateRemoteSave)\\\\\":\\\\\"(([^\\\\\"])*)\\\\\"");
                System.Text.RegularExpressions.Match match4 = rx4.Match(json);
                if (match4.Groups.Count >= 3)
                {
                    Debug.Log("match4="+ match4.Groups[2].Value);
                    return match4.Groups[2].Value;
                }

                // Last resort: a key named "date" in the singly escaped form.
                Regex rx5 = new Regex("\\\\\"(date)\\\\\":\\\\\"(([^\\\\\"])*)\\\\\"");
                System.Text.RegularExpressions.Match match5 = rx5.Match(json);
                if (match5.Groups.Count >= 3)
                {
                    Debug.Log("match5="+ match5.Groups[2].Value);
                    return match5.Groups[2].Value;
                }
                
                Debug.Log("GetDateFieldFromJson. LastDateRemoteSave not found!!!");
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.Message);
        }
        return null;
    }

    /// <summary>
    /// json.Length is read before the try, so a null argument throws to the caller; LoadData never
    /// passes null. Returns false both for unreadable text and for progress lacking any inventory.
    /// </summary>
    public bool LoadAllProgressFromJson(string json)
    {
        Debug.Log("LoadAllProgressFromJson.");
        Debug.Log("LoadAllProgressFromJson. Lenght=" + json.Length + ", json=" + json);
        try
        {
            bool result = LoadFromJson(json);
            if (result)
            {
                Debug.Log("LoadAllProgressFromJson. Loaded New Progress or local progress");
                // Current format with embedded inventory; only this branch records the save date
                // for PlayerProgressService.
                if (!string.IsNullOrEmpty(Inventory))
                {
                    Debug.Log("LoadAllProgressFromJson. Load Inventory from new Progress.");
                    UnityEngine.Debug.Log("LoadAllProgressFromJson. Lenght=" + Inventory.Length + ", json_inventory=" +  Inventory);
                    InventoryKeeper.Instance.LoadFromJson(Inventory);
                    PlayerProgressService.RemoteProgressSaveDate = GetDateFieldFromJson(json);
                }
                else
                {
                    Debug.LogWarning("LoadAllProgressFromJson. Try load Inventory from PlayerPrefs!");
                    // Falls back to the separately stored inventory key when the progress carries
                    // no inventory text.
                    string jsonInventory = PlayerPrefs.GetString(ConfigInventoryPath, string.Empty);
                    UnityEngine.Debug.Log("LoadAllProgressFromJson. Lenght=" + jsonInventory.Length + ", json_inventory=" +  jsonInventory);
                    if (!string.IsNullOrEmpty(jsonInventory))
                    {
                        UnityEngine.Debug.Log("LOCAL INVENTORY IN SEPARATE PATH EXIST");
                        InventoryKeeper.Instance.LoadFromJson(jsonInventory);
                    }
                    else
                    {
                        UnityEngine.Debug.LogWarning("LOCAL INVENTORY IN SEPARATE PATH NOT EXIST!");
                        UnityEngine.Debug.LogWarning("TRY LOAD FROM REMOTE PROGRESS!");
                        // LoadFromJson has already replaced the fields, so LoadData's
                        // NewProgressInit(true) then resets them along with the inventory.
                        return false;
                    }
                }
            }
            else
            {
                // Text that is not current-format progress is treated as inventory JSON as a
                // whole; the scalar fields keep whatever values they held before.
                Debug.LogWarning("LoadAllProgressFromJson. Old Progress Format!");
                string jsonInventory = PlayerPrefs.GetString(ConfigInventoryPath, string.Empty);
                UnityEngine.Debug.Log("LoadAllProgressFromJson. LOCAL Inventory: Lenght=" + jsonInventory.Length + ", json_inventory=" +  jsonInventory);
                UnityEngine.Debug.Log("LoadAllProgressFromJson. LOAD Inventory: Lenght=" + json.Length + ", json_inventory=" +  json);
                bool catchResult = InventoryKeeper.Instance.LoadFromJson(json);
                if (!catchResult)
                {
                    Debug.LogWarning("Old Progress as Inventory not loaded!");
                    return false;
                }
            }
        }
        catch (Exception e)
        {
            // Catches failures such as an unparsable DeviceType thrown out of LoadFromJson,
            // reporting them as an unloaded progress.
            Debug.LogWarning("LoadAllProgressFromJson. " + e.Message);
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Clears the logs only on success; after a failure they stay and are resent with newer entries
    /// next time.
    /// </summary>
    private void SendInnerAppLogCallback(bool isSucess)
    {
        if (isSucess)
        {
            ZeroLogs();
        }

        return;
    }

    /// <summary>
    /// Serializes the live collections directly on the calling thread, without copies; callers run
    /// PrepareData first so the derived fields are current.
    /// </summary>
    private string SaveDataToJson(bool savetoserver = false)
    {
        Debug.Log("PlayerData.SaveDataToJson.");
        string lastRemoteSave = string.Empty;
        if (savetoserver)
        {
            lastRemoteSave = DateTime.Now.ToString();
        }
        else
        {
            lastRemoteSave = LastDateRemoteSave;
        }
        return JsonConvert.SerializeObject(new SerializedData
        {
            AudioActive = this.AudioActive,
            PushActive = this.PushActive,
            StartIntro = this.StartIntro,
            FirstLaunch = this.FirstLaunch,
            CoinFlipGamePlayed = this.CoinFlipGamePlayed,
            TilesCardsGamePlayed = this.TilesCardsGamePlayed,
            MerchantNewItemSaw = this.MerchantNewItemSaw,
            SeaExpansionNewItem = this.SeaExpansionNewItem,
            TradeMissionNewItem = this.TradeMissionNewItem,
            ExpeditionUnlockedNewItem = this.ExpeditionUnlockedNewItem,
            TechsToLeaderboard = this.TechsToLeaderboard,
            CurrentLanguage = this.CurrentLanguage,
            LastBoostDate = this.LastBoostDate,
            LastPlayedDate = this.LastPlayedDate,
            FirstLaunchPrefs = this.FirstLaunchPrefs,
            RegistrationTimeStamp = this.RegistrationTimeStamp,
            DeviceType = this.DeviceType.ToString(),
            DeviceModel = this.DeviceModel,
            BoughtOffers = this.BoughtOffers,
            TimeExtendedPurchases = this.TimeExtendedPurchases,
            LastSessionTimeStamp = this.LastSessionTimeStamp,
            SessionStartTimeStamp = this.SessionStartTimeStamp,
            SessionEndTimeStamp = this.SessionEndTimeStamp,
            TotalKnowledgeSpent = this.TotalKnowledgeSpent,
            iApPurchaseAmount = this.iApPurchaseAmount,
            LastIApPurchase = this.LastIApPurchase,
            CurrencySpent = this.CurrencySpent,
            NumberOfTechnologiesPurchased = this.NumberOfTechnologiesPurchased,
            NumberOfTechnologiesOpened = this.NumberOfTechnologiesOpened,
            HCBalance = this.HCBalance,
            ResearchedTechs = this.ResearchedTechs,
            UserID = this.LocalUserID,
            TimeStamp = this.TimeStamp,
            LastDateRemoteSave = lastRemoteSave,
            GoogleUserID = this.GoogleUserID,
            BoughtBuildings = this.BoughtBuildings,
            BoughtFacilities = this.BoughtFacilities,
            BoughtCasinoRelic = this.BoughtCasinoRelic,
            BoughtCasinoShare = this.BoughtCasinoShare,
            BoughtCraftWorkshop = this.BoughtCraftWorkshop,
            BoughtCraftWorkbench = this.BoughtCraftWorkbench,
            CurrentRawResources = this.CurrentRawResources,
            CurrentCraftedResources = this.CurrentCraftedResources,
            Prestige = this.Prestige,
            HCExpedition = this.HCExpedition,
            HCPB = this.HCPB,
            HCRespec = this.HCRespec,
            HCRansom = this.HCRansom,
            HCTech = this.HCTech,
            HCCopper = this.HCCopper,
            HCIron = this.HCIron,
            HCCoal = this.HCCoal,
            HCGold = this.HCGold,
            HCTin = this.HCTin,
            PurchasedEvents = this.PurchasedEvents,
            Logs = this.Logs,
            PrestigeGained = this.PrestigeGained,
            CompletedQuests = this.CompletedQuests,
            Inventory = this.Inventory
        });
    }

    /// <summary>
    /// Runs on a worker thread through SaveProgress. Copies snapshot fields into a new
    /// SerializedData, but LastDateRemoteSave comes from the live property and Inventory is
    /// serialized now from the cloned inventory items.
    /// </summary>
    private string SaveDataToJsonForSave(DataForSave dataForSave, bool savetoserver = false)
    {
        Debug.Log("PlayerData.SaveDataToJson.");
        string lastRemoteSave = string.Empty;
        if (savetoserver)
        {
            lastRemoteSave = DateTime.Now.ToString();
        }
        else
        {
            lastRemoteSave = LastDateRemoteSave;
        }
        return JsonConvert.SerializeObject(new SerializedData
        {
            AudioActive = dataForSave.serializedData.AudioActive,
            PushActive = dataForSave.serializedData.PushActive,
            StartIntro = dataForSave.serializedData.StartIntro,
            FirstLaunch = dataForSave.serializedData.FirstLaunch,
            CoinFlipGamePlayed = dataForSave.serializedData.CoinFlipGamePlayed,
            TilesCardsGamePlayed = dataForSave.serializedData.TilesCardsGamePlayed,
            MerchantNewItemSaw = dataForSave.serializedData.MerchantNewItemSaw,
            SeaExpansionNewItem = dataForSave.serializedData.SeaExpansionNewItem,
            TradeMissionNewItem = dataForSave.serializedData.TradeMissionNewItem,
            ExpeditionUnlockedNewItem = dataForSave.serializedData.ExpeditionUnlockedNewItem,
            TechsToLeaderboard = dataForSave.serializedData.TechsToLeaderboard,
            CurrentLanguage = dataForSave.serializedData.CurrentLanguage,
            LastBoostDate = dataForSave.serializedData.LastBoostDate,
            LastPlayedDate = dataForSave.serializedData.LastPlayedDate,
            FirstLaunchPrefs = dataForSave.serializedData.FirstLaunchPrefs,
            RegistrationTimeStamp = dataForSave.serializedData.RegistrationTimeStamp,
            DeviceType = dataForSave.serializedData.DeviceType.ToString(),
            DeviceModel = dataForSave.serializedData.DeviceModel,
            BoughtOffers = dataForSave.serializedData.BoughtOffers,
            TimeExtendedPurchases = dataForSave.serializedData.TimeExtendedPurchases,
            LastSessionTimeStamp = dataForSave.serializedData.LastSessionTimeStamp,
            SessionStartTimeStamp = dataForSave.serializedData.SessionStartTimeStamp,
            SessionEndTimeStamp = dataForSave.serializedData.SessionEndTimeStamp,
            TotalKnowledgeSpent = dataForSave.serializedData.TotalKnowledgeSpent,
            iApPurchaseAmount = dataForSave.serializedData.iApPurchaseAmount,
            LastIApPurchase = dataForSave.serializedData.LastIApPurchase,
            CurrencySpent = dataForSave.serializedData.CurrencySpent,
            NumberOfTechnologiesPurchased = dataForSave.serializedData.NumberOfTechnologiesPurchased,
            NumberOfTechnologiesOpened = dataForSave.serializedData.NumberOfTechnologiesOpened,
            HCBalance = dataForSave.serializedData.HCBalance,
            ResearchedTechs = dataForSave.serializedData.ResearchedTechs,
            UserID = dataForSave.serializedData.UserID,
            TimeStamp = dataForSave.serializedData.TimeStamp,
            LastDateRemoteSave = lastRemoteSave,
            GoogleUserID = dataForSave.serializedData.GoogleUserID,
            BoughtBuildings = dataForSave.serializedData.BoughtBuildings,
            BoughtFacilities = dataForSave.serializedData.BoughtFacilities,
            BoughtCasinoRelic = dataForSave.serializedData.BoughtCasinoRelic,
            BoughtCasinoShare = dataForSave.serializedData.BoughtCasinoShare,
            BoughtCraftWorkshop = dataForSave.serializedData.BoughtCraftWorkshop,
            BoughtCraftWorkbench = dataForSave.serializedData.BoughtCraftWorkbench,
            CurrentRawResources = dataForSave.serializedData.CurrentRawResources,
            CurrentCraftedResources = dataForSave.serializedData.CurrentCraftedResources,
            Prestige = dataForSave.serializedData.Prestige,
            HCExpedition = dataForSave.serializedData.HCExpedition,
            HCPB = dataForSave.serializedData.HCPB,
            HCRespec = dataForSave.serializedData.HCRespec,
            HCRansom = dataForSave.serializedData.HCRansom,
            HCTech = dataForSave.serializedData.HCTech,
            HCCopper = dataForSave.serializedData.HCCopper,
            HCIron = dataForSave.serializedData.HCIron,
            HCCoal = dataForSave.serializedData.HCCoal,
            HCGold = dataForSave.serializedData.HCGold,
            HCTin = dataForSave.serializedData.HCTin,
            PurchasedEvents = dataForSave.serializedData.PurchasedEvents,
            Logs = dataForSave.serializedData.Logs,
            PrestigeGained = dataForSave.serializedData.PrestigeGained,
            CompletedQuests = dataForSave.serializedData.CompletedQuests,
            Inventory = InventoryKeeper.Instance.SaveInventoryKeeperToJson(dataForSave.inventoryKeeperItems)
        });
    }

    /// <summary>
    /// Pairs the field snapshot with the cloned inventory items so one object can be handed to the
    /// worker.
    /// </summary>
    private class DataForSave
    {
        public SerializedData serializedData;
        public Dictionary<string, Keeper<InventoryKeeper, InventoryItem>.KeeperInnerItem> inventoryKeeperItems;
    }

    /// <summary>
    /// State object for ThreadPool.QueueUserWorkItem; the callback receives the finished JSON.
    /// </summary>
    private class DataForThread
    {
        public DataForSave dataforSave;
        public Action<string> rezultCallBack;
    }

    /// <summary>
    /// The JSON shape of saved progress. Json.NET writes public fields under their names, so
    /// renaming one changes the key and older saves no longer fill it; keys missing on load leave
    /// defaults.
    /// </summary>
    private class SerializedData
    {
        public bool AudioActive;

        public bool PushActive;

        public bool StartIntro;

        public bool FirstLaunch;

        public string CurrentLanguage;

        public bool FirstLaunchPrefs;
        
        public bool CoinFlipGamePlayed;

        public bool TilesCardsGamePlayed;
        
        public bool MerchantNewItemSaw;
        
        public bool TradeMissionNewItem;
        
        public bool SeaExpansionNewItem;
        
        public bool ExpeditionUnlockedNewItem;

        public int TechsToLeaderboard;

        public List<LogData> Logs;

        public bool PrestigeGained;

        public List<string> CompletedQuests;

        public string LastBoostDate;

        public string LastPlayedDate;

        public string RegistrationTimeStamp;

        public string LastSessionTimeStamp;

        public string SessionStartTimeStamp;

        public string SessionEndTimeStamp;

        /// <summary>
        /// Stored as the enum's name; LoadFromJson parses it back with Enum.Parse.
        /// </summary>
        public string DeviceType;

        public string DeviceModel;

        public float TotalKnowledgeSpent;

        public List<IApPurchaseData> iApPurchaseAmount;

        public List<TimeExtendedIApPurchaseData> TimeExtendedPurchases;

        public List<string> BoughtOffers;

        public IApPurchaseData LastIApPurchase;

        public float CurrencySpent;

        public int NumberOfTechnologiesPurchased;

        public int NumberOfTechnologiesOpened;

        public int HCBalance;

        public List<string> ResearchedTechs;

        /// <summary>
        /// Holds LocalUserID under a different key name.
        /// </summary>
        public string UserID;

        public string TimeStamp;

        public string LastDateRemoteSave;

        public string GoogleUserID;

        public Dictionary<string, int> BoughtBuildings;

        public Dictionary<string, int> BoughtFacilities;

        public Dictionary<string, int> CurrentRawResources;

        public Dictionary<string, int> CurrentCraftedResources;

        public int BoughtCasinoShare;

        public int BoughtCasinoRelic;

        public int BoughtCraftWorkbench;

        public int BoughtCraftWorkshop;

        public int Prestige;

        public int HCExpedition;

        public int HCPB;

        public int HCRespec;

        public int HCRansom;

        public int HCTech;

        public int HCCopper;

        public int HCIron;

        public int HCCoal;

        public int HCGold;

        public int HCTin;

        /// <summary>
        /// The inventory's own JSON kept as a string value, so its quotes appear backslash-escaped
        /// inside the saved text.
        /// </summary>
        public string Inventory;

        public List<PurchaseEventKeeper> PurchasedEvents;
    }

    /// <summary>
    /// Returns true only when the text deserializes into SerializedData with a non-null
    /// CompletedQuests list, and then copies every field into this object; empty, malformed or
    /// other-format text returns false and leaves the fields untouched.
    /// </summary>
    private bool LoadFromJson(string json)
    {
        Debug.Log("KraftCall: LoadFromJson.");
        if (!string.IsNullOrEmpty(json))
        {
            SerializedData serializedData = null;
            try
            {
                // A deserialization exception is logged and treated the same as text that yields
                // no usable object.
                serializedData = JsonConvert.DeserializeObject(json, typeof(SerializedData)) as SerializedData;
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("LoadFromJson. " + ex.Message);
            }

            // A non-null CompletedQuests is the format test: text in another shape can deserialize
            // without error yet lack this list.
            if (serializedData != null && serializedData.CompletedQuests != null)
            {
                Debug.Log("KraftCall: LoadFromJson - PROGRESS DESERIALIZED");
                AudioActive = serializedData.AudioActive;
                PushActive = serializedData.PushActive;
                StartIntro = serializedData.StartIntro;
                FirstLaunch = serializedData.FirstLaunch;
                CurrentLanguage = serializedData.CurrentLanguage;
                CoinFlipGamePlayed = serializedData.CoinFlipGamePlayed;
                TilesCardsGamePlayed = serializedData.TilesCardsGamePlayed;
                MerchantNewItemSaw = serializedData.MerchantNewItemSaw;
                TradeMissionNewItem = serializedData.TradeMissionNewItem;
                SeaExpansionNewItem = serializedData.SeaExpansionNewItem;
                ExpeditionUnlockedNewItem = serializedData.ExpeditionUnlockedNewItem;
                TechsToLeaderboard = serializedData.TechsToLeaderboard;
                LastBoostDate = serializedData.LastBoostDate;
                LastPlayedDate = serializedData.LastPlayedDate;
                FirstLaunchPrefs = serializedData.FirstLaunchPrefs;
                RegistrationTimeStamp = serializedData.RegistrationTimeStamp;
                // Enum.Parse throws on a null or unknown name, and that exception leaves this
                // method, which has no catch here, with the fields above already replaced.
                DeviceType = (DeviceType) Enum.Parse(typeof(DeviceType), serializedData.DeviceType);
                DeviceModel = serializedData.DeviceModel;
                LastSessionTimeStamp = serializedData.LastSessionTimeStamp;
                SessionStartTimeStamp = serializedData.SessionStartTimeStamp;
                SessionEndTimeStamp = serializedData.SessionEndTimeStamp;
                TotalKnowledgeSpent = serializedData.TotalKnowledgeSpent;
                iApPurchaseAmount = serializedData.iApPurchaseAmount;
                LastIApPurchase = serializedData.LastIApPurchase;
                CurrencySpent = serializedData.CurrencySpent;
                BoughtOffers = serializedData.BoughtOffers;
                TimeExtendedPurchases = serializedData.TimeExtendedPurchases;
                NumberOfTechnologiesPurchased = serializedData.NumberOfTechnologiesPurchased;
                NumberOfTechnologiesOpened = serializedData.NumberOfTechnologiesOpened;
                HCBalance = serializedData.HCBalance;
                ResearchedTechs = serializedData.ResearchedTechs;
                LocalUserID = serializedData.UserID;
                TimeStamp = serializedData.TimeStamp;
                LastDateRemoteSave = serializedData.LastDateRemoteSave;
                BoughtBuildings = serializedData.BoughtBuildings;
                BoughtFacilities = serializedData.BoughtFacilities;
                BoughtCasinoRelic = serializedData.BoughtCasinoRelic;
                BoughtCasinoShare = serializedData.BoughtCasinoShare;
                BoughtCraftWorkshop = serializedData.BoughtCraftWorkshop;
                BoughtCraftWorkbench = serializedData.BoughtCraftWorkbench;
                CurrentRawResources = serializedData.CurrentRawResources;
                CurrentCraftedResources = serializedData.CurrentCraftedResources;
                Prestige = serializedData.Prestige;
                HCExpedition = serializedData.HCExpedition;
                HCPB = serializedData.HCPB;
                HCRespec = serializedData.HCRespec;
                HCRansom = serializedData.HCRansom;
                HCTech = serializedData.HCTech;
                HCCopper = serializedData.HCCopper;
                HCIron = serializedData.HCIron;
                HCCoal = serializedData.HCCoal;
                HCGold = serializedData.HCGold;
                HCTin = serializedData.HCTin;
                // Assigned through the setter, so loading requests a save whenever IsProgressInit
                // is already true.
                PurchasedEvents = serializedData.PurchasedEvents;
                Logs = serializedData.Logs;
                PrestigeGained = serializedData.PrestigeGained;
                CompletedQuests = serializedData.CompletedQuests;
                Inventory = serializedData.Inventory;
                return true;
            }

            Debug.Log("KraftCall: LoadFromJson - PROGRESS NOT DESERIALIZED");
        }

        return false;
    }

    /// <summary>
    /// Goes through the getter, so a null list is first created, which also requests a save, before
    /// being emptied.
    /// </summary>
    private void ClearPurchaseEventsList()
    {
        PurchasedEvents.RemoveRange(0, PurchasedEvents.Count);
    }

    private void ZeroLogs()
    {
        Logs.RemoveRange(0, Logs.Count);
    }

    /// <summary>
    /// Acts only when Logs and CompletedQuests are both null, filling collections, dates, language,
    /// device data and ids with starting values while flags, counters and currency fields keep
    /// their values; the PurchasedEvents assignment requests a save.
    /// </summary>
    private void CheckSerialization()
    {
        if (Logs == null && CompletedQuests == null)
        {
            Logs = new List<LogData>();
            CompletedQuests = new List<string>();
            CurrentLanguage = LocalizationKeeper.Instance.GetById(StartLanguageId).Text;
            LastBoostDate = DateTime.Now.ToString();
            LastPlayedDate = DateTime.Today.ToString();
            RegistrationTimeStamp = DateTime.Today.ToString();
            DeviceType = SystemInfo.deviceType;
            DeviceModel = SystemInfo.deviceModel;
            LastSessionTimeStamp = DateTime.Now.ToString();
            SessionStartTimeStamp = DateTime.Now.ToString();
            SessionEndTimeStamp = DateTime.Now.ToString();
            TimeExtendedPurchases = new List<TimeExtendedIApPurchaseData>();
            BoughtOffers = new List<string>();
            iApPurchaseAmount = new List<IApPurchaseData>();
            LastIApPurchase = null;
            ResearchedTechs = new List<string>();
            TimeStamp = LastSessionTimeStamp;
            LocalUserID = ServerApi.DeviceId;
            BoughtBuildings = new Dictionary<string, int>();
            BoughtFacilities = new Dictionary<string, int>();
            CurrentRawResources = new Dictionary<string, int>();
            CurrentCraftedResources = new Dictionary<string, int>();
            PurchasedEvents = new List<PurchaseEventKeeper>();
        }
    }
}
