/*
 * Connects the game to Tapjoy, running three content placements (main menu, offerwall, video),
 * reporting user level and cohorts, and a timer-driven boost offer. OnEnable subscribes only to
 * the connect events and the Timer tick. HandleConnectSuccess then attaches the placement,
 * currency and video handlers, creates the placements and tries the main menu one. A show call
 * that finds no ready content sets a pending flag and requests content; the success and ready
 * handlers show it when it arrives. Showing a placement also starts polling the server for a
 * reward.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TapjoyUnity;

public class TapjoyService : UnitySingleton<TapjoyService>
{
    private const string offerwall = "Offerwall";
    private const string video = "Video";
    private const string mainmenu = "AppLaunch";

    private const string senderId = "YOUR_GCM_SENDER_ID";
    /// <summary>
    /// delay is the wait between reward polls, 300 seconds or five minutes. BoostIntervalSeconds is
    /// the minimum gap since PlayerData.LastBoostDate before a new boost is offered.
    /// </summary>
    private const int delay = 300; // seconds
    private const int BoostIntervalSeconds = 85;

    /// <summary>
    /// Maps each placement type to the Tapjoy placement name; these are the same constants
    /// CreatePlacements uses and the handlers compare against.
    /// </summary>
    public readonly Dictionary<TapjoyPlacementType, string> PlacementNames = new Dictionary<TapjoyPlacementType, string>()
        {
            { TapjoyPlacementType.Video, video },
            { TapjoyPlacementType.Offerwall, offerwall },
            { TapjoyPlacementType.MainMenu, mainmenu }
        };

    public event Action AdAvailableEvent;
    public event Action CreateNewBoostEvent;
    public event Action CloseCreatedBoostEvent;
    public event Action<bool> ShowVideoEvent;   

    /// <summary>
    /// The placements are assigned only in CreatePlacements after a successful connect, so they
    /// stay null until then.
    /// </summary>
    private TJPlacement videoPlayPlacement;
    private TJPlacement offerwallPlacement;
    private TJPlacement mainMenuPlacement;
    private bool _isConnected;

    /// <summary>
    /// Ready flags mean content has arrived and can be shown at once. The show flags below mean a
    /// show was asked for before content was ready, so the handlers show it on arrival.
    /// </summary>
    private bool _mainMenuContentIsReady;

    private bool _offerWallIsReady;
    private bool _videoReadyForShow;

    private bool _showVideo;
    private bool _showOfferWall;
    public List<TapjoyPlacement> Playcements
    {
        get;
        private set;
    }

    public bool IsBoostAvailable { get; set; }

    /// <summary>
    /// IsBoostNeeded gates the boost part of HandleTimerTick; OnEnable sets it to true.
    /// </summary>
    public bool IsBoostNeeded { get; set; }
#region Singleton and MonoBehaviour        
    public TapjoyService ()
	{
		// Today, meaning midnight, marks that no boost is open; HandleTimerTick compares
		// _closeBoostTime against it.
		_closeBoostTime = DateTime.Today;
	}
	
    /// <summary>
    /// Called from HandleConnectSuccess, so placement, currency and video callbacks are attached
    /// only after Tapjoy connects.
    /// </summary>
    private void AddDelegateConnections()
    {
        // Register the event-handlers for content placement
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;

        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;

        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        // Register the event-handlers for virtual currency
        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;

        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;


        Tapjoy.OnVideoStart += HandleVideoStart;
        Tapjoy.OnVideoError += HandleVideoError;
        Tapjoy.OnVideoComplete += HandleVideoComplete;
    }

    /// <summary>
    /// Detaches the connect handlers from OnEnable as well as those added after connecting.
    /// </summary>
    private void DismissDelegateConnections()
    {
        Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
        Tapjoy.OnConnectFailure -= HandleConnectFailure;

        // Unregister the event-handlers for content placement
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;

        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;

        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

        // Unregister the event-handlers for virtual currency
        Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;

        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;

        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;

        Tapjoy.OnVideoStart -= HandleVideoStart;
        Tapjoy.OnVideoError -= HandleVideoError;
        Tapjoy.OnVideoComplete -= HandleVideoComplete;
        
    }

    private void OnEnable()
	{
		Tapjoy.SetDebugEnabled(true);

        Tapjoy.OnConnectSuccess += HandleConnectSuccess;
        Tapjoy.OnConnectFailure += HandleConnectFailure;

        // Each tick drives the boost open and close logic in HandleTimerTick.
        UnitySingleton<Timer>.Instance.SubscribeForEvent(TimerEventType.Tick, HandleTimerTick);
        IsBoostNeeded = true;
    }
	
	private void OnDisable()
    {
        DismissDelegateConnections();
    }
#endregion Singleton and MonoBehaviour

#region public methods

    public void ShowOfferWallPlacement()
    {
        // With content ready, both flags are cleared before showing, so a later call requests
        // fresh content. Otherwise the show is marked pending, and HandlePlacementRequestSuccess
        // shows the offerwall once content is available.
        if (_offerWallIsReady)
        {
            _showOfferWall = false;
            _offerWallIsReady = false;
            offerwallPlacement.ShowContent();
        }
        else
        {
            _showOfferWall = true;
            offerwallPlacement.RequestContent();
        }
    }

    public void ShowVideoPlacement()
    {
        // Before connecting there is no video placement, so listeners are told at once that no
        // video will play.
        if (videoPlayPlacement == null)
        {
            if (ShowVideoEvent != null)
            {
                ShowVideoEvent(false);
            }

            return;
        }

        // A ready video is shown and reported true immediately. Otherwise content is requested,
        // and _showVideo makes HandlePlacementContentReady show it on arrival.
        if (_videoReadyForShow)
        {
            _showVideo = false;
            _videoReadyForShow = false;
            videoPlayPlacement.ShowContent();

            if (ShowVideoEvent != null)
            {
                ShowVideoEvent(true);
            }            
        }
        else
        {
            videoPlayPlacement.RequestContent();
            _showVideo = true;
        }
    }
#region Tapjoy work            
    //Send the event (if any)
    public void SendReport()
    {
        // Cohorts are sent only after Tapjoy has connected; before that this does nothing.
        if (_isConnected)
        {
            SetUserIdAndCohorts();
        }
    }

    public void TrackPurchases(string productId, string currencyCode, double price)
    {      
        Tapjoy.TrackPurchase(productId, currencyCode, price, null);
    }

    private void ShowMainMenuPlacement()
    {
        // Ready content is shown once and the flag is cleared; otherwise content is requested
        // again.
        if (_mainMenuContentIsReady)
        {
            _mainMenuContentIsReady = false;
            
            mainMenuPlacement.ShowContent();
        }
        else
        {
            mainMenuPlacement.RequestContent();
        }
    }
	#endregion Tapjoy work
#endregion public methods

#region Tapjoy Event handlers
    private void HandleConnectSuccess()
	{
        // Handlers are attached before the placements are created, so the request callbacks
        // triggered by CreatePlacements land in this class.
        _isConnected = true;
        AddDelegateConnections();
		CreatePlacements();
		
        ShowMainMenuPlacement();

        SetUserIdAndCohorts();

        Tapjoy.SetGcmSender (senderId);
	}

    private void CreatePlacements()
    {
        // Each placement is created only if it is missing, so a repeated connect keeps the
        // existing ones. Each new placement requests content right away.
        if (mainMenuPlacement == null)
        {
            mainMenuPlacement = TJPlacement.CreatePlacement(mainmenu);
            mainMenuPlacement.RequestContent();
        }

        if (offerwallPlacement == null)
        {
            offerwallPlacement = TJPlacement.CreatePlacement(offerwall);
            offerwallPlacement.RequestContent();
        }

        if(videoPlayPlacement == null)
        {
            videoPlayPlacement = TJPlacement.CreatePlacement (video);
            if (videoPlayPlacement != null)
            {
                videoPlayPlacement.RequestContent ();
            }
        }
    }

    // Called when the placement request has succeeded and content is available
    public void HandlePlacementRequestSuccess (TJPlacement placement)
    {        
        Debug.Log("C# Tapjoy : HandlePlacementRequestSuccess  of  " + placement.GetName());
        
        // If content is available, the content is ready to be shown 
        if(placement.IsContentAvailable())
        {       // check if this is a offerwall placement
              // Only the offerwall reacts here. Listeners get AdAvailableEvent, the ready flag is
              // set, and a pending show is served at once. Video readiness is handled in
              // HandlePlacementContentReady.
              if (placement.GetName() == offerwall)
            {
                if(AdAvailableEvent != null)
                {
                    AdAvailableEvent();
                }

                _offerWallIsReady = true;
                if(_showOfferWall)
                {
                    placement.ShowContent();
                }
            }
        }
        else
        {
            // Without content the placement asks again immediately. For the video, the flag reset
            // and the false report happen only when ShowVideoEvent has a subscriber.
            placement.RequestContent();
            Debug.Log("C# Tapjoy : HandlePlacementRequestSuccess No content available for " + placement.GetName());
            if(placement.GetName().Equals(video))
            {
                if (ShowVideoEvent != null)
                {
                    _videoReadyForShow = false;
                    Debug.Log ("C# Tapjoy : HandlePlacementRequestSuccess ShowVideoEvent (false) ");
                    ShowVideoEvent (false);
                }
            }
        }

    }
    
    public void HandlePlacementRequestFailure (TJPlacement placement, string error)
    {
        Debug.Log("C#: HandlePlacementRequestFailure");
        Debug.Log("C#: Request for " + placement.GetName() + " has failed because: " + error);
    }

    public void HandlePlacementContentReady (TJPlacement placement)
    {
        Debug.Log ("C#: HandlePlacementContentReady  of    " + placement.GetName ());
        
        // If content is available, the content is ready to be shown
        if (placement.IsContentAvailable ()) {
            // A pending video request is served as soon as content is ready; without one, the
            // video is kept ready for the next ShowVideoPlacement.
            if(placement.GetName().Equals(video))
            {
                if(_showVideo)
                {
                    placement.ShowContent();
                }
                else
                {
                    _videoReadyForShow = true;
                }
            }
        } else {
            // This clears the video flag whichever placement had no content.
            _videoReadyForShow = false;
            Debug.Log ("C#: no content  for    " + placement.GetName ());
        }
    }
    
    public void HandleVideoStart ()
    {
        // Every video outcome clears the ready flag, so the next show call must request new
        // content.
        _videoReadyForShow = false;
        Debug.Log("C#: HandleVideoStarted");
    }
    
    public void HandleVideoError (string status)
    {
        // An error reports false to listeners; a completed video reports true.
        _videoReadyForShow = false;
       Debug.Log("C#: HandleVideoError, status: " + status);

        if (ShowVideoEvent != null)
        {
            ShowVideoEvent(false);
        }
    }
    
    public void HandleVideoComplete ()
    {
        _videoReadyForShow = false;
        Debug.Log("C#: HandleVideoComplete");

        if (ShowVideoEvent != null)
        {
            ShowVideoEvent(true);
        }
    }
    
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentDismiss");
          // Dismissing any placement clears the main menu ready flag.
          _mainMenuContentIsReady = false;
    }
    
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        Debug.Log("C#: HandleOnPurchaseRequest");
        // The request is marked completed without granting a product or item here.
        request.Completed();
    }

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("C#: HandleOnRewardRequest");
        request.Completed();
    }
    
    // Called to inform that a currency was awarded offline
    public void HandleEarnedCurrency (string currencyName, int amount)
    {
        Debug.Log ("C#: HandleEarnedCurrency: currencyName: " + currencyName + ", amount: " + amount);
        
        // Offline-earned currency is recorded as offer revenue before the default award alert is
        // shown.
        GameDataCollectionService.AddOfferRevenue(currencyName, amount);

        // The Android SDK will use a default UI to show the currency award.
        Tapjoy.ShowDefaultEarnedCurrencyAlert();
    }

    public void HandleAwardCurrencyResponseFailure (string error)
    {
       Debug.Log ("C#: HandleAwardCurrencyResponseFailure: " + error);
    }

    // Called with onGetCurrencyBalanceResponse
    public void HandleGetCurrencyBalanceResponse (string currencyName, int balance)
    {       
        Debug.Log ("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
    }
    
    public void HandleGetCurrencyBalanceResponseFailure (string error)
    {        
        Debug.Log ("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }
    
    // Called with onSpendCurrencyResponse 
    public void HandleSpendCurrencyResponse (string currencyName, int balance)
    {
        Debug.Log ("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
    }

    public void HandleSpendCurrencyResponseFailure (string error)
    {
        Debug.Log ("C#: HandleSpendCurrencyResponseFailure: " + error);
    }

    public void HandleAwardCurrencyResponse (string currencyName, int balance)
    {
       Debug.Log ("C#: HandleAwardCurrencySucceeded: currencyName: " + currencyName + ", balance: " + balance);
    }

    public void HandlePlacementContentShow (TJPlacement placement)
    {        
        // Showing any placement starts a server check for a Tapjoy reward, which
        // TapjoyRewardCallback follows up.
        ServerApi.GetTapjoyRewardEvent(TapjoyRewardCallback);

        Debug.Log("C#: HandlePlacementContentShow");
    }

    private void StartAskingForReward()
    {
        StartCoroutine (AskingAboutReward ());
    }
    
    private void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");
    }

    private IEnumerator AskingAboutReward()
    {
        yield return new WaitForSeconds (delay);

        ServerApi.GetTapjoyRewardEvent (TapjoyRewardCallback);
    }

    private void TapjoyRewardCallback(bool isReward)
    {
        if(!isReward)
        {
            // A false answer schedules AskingAboutReward, which waits 300 seconds and asks again.
            // Polling therefore repeats every five minutes until the server returns true, which
            // ends the chain.
            StartCoroutine (AskingAboutReward ());
        }
    }

    private string GetTechCohort()
    {
        // Sums Count over all items tagged Tech and buckets the total. For example, counts 3 and 4
        // give 7, which falls in "5-8". A total of 0 also lands in "1-4", and totals above 200
        // return "???".
        List<InventoryItem> items = CharpSingleton<InventoryBridge>.Instance.GetAllByTag("Tech");
        float count = 0;
        foreach (InventoryItem item in items)
        {
            count += item.Count;
        }
        if (count<=4)
        {
            return "1-4";
        }
        else if (count >= 5 && count <= 8)
        {
            return "5-8";
        }
        else if (count >= 9 && count <= 30)
        {
            return "9-30";
        }
        else if (count >= 31 && count <= 50)
        {
            return "31-50";
        }
        else if (count >= 51 && count <= 200)
        {
            return "51-200";
        }

        return "???";
    }

    private string GetLibraryCohort()
    {
        // Buckets the count of the !library item: 3 gives "2-3", 0 or 1 give "0-1", and anything
        // above 100 gives "???".
        float count = CharpSingleton<InventoryBridge>.Instance.GetCountOf("!library");
        if (count <= 1)
        {
            return "0-1";
        }
        else if (count >= 2 && count <= 3)
        {
            return "2-3";
        }
        else if (count >= 4 && count <= 5)
        {
            return "4-5";
        }
        else if (count >= 6 && count <= 7)
        {
            return "6-7";
        }
        else if (count >= 8 && count <= 100)
        {
            return "8-100";
        }

        return "???";
    }

    private string GetTotalKnowledgeSpent()
    {
        // Buckets TotalKnowledgeSpent in steps of 800: 2000 lies in "1601-2400", and anything
        // above 4000 returns "???".
        float count = CharpSingleton<PlayerData>.Instance.TotalKnowledgeSpent;
        if (count <= 800)
        {
            return "0-800";
        }
        else if (count >= 801 && count <= 1600)
        {
            return "801-1600";
        }
        else if (count >= 1601 && count <= 2400)
        {
            return "1601-2400";
        }
        else if (count >= 2401 && count <= 3200)
        {
            return "2401-3200";
        }
        else if (count >= 3201 && count <= 4000)
        {
            return "3201-4000";
        }

        return "???";
    }

    private void SetUserIdAndCohorts()
    {
        Tapjoy.SetUserID(SystemInfo.deviceUniqueIdentifier);
        if (CharpSingleton<PlayerData>.Instance.ResearchedTechs != null)
        {
            // User level is the number of researched techs, or 0 when that list is null.
            Tapjoy.SetUserLevel(CharpSingleton<PlayerData>.Instance.ResearchedTechs.Count);
        }
        else
        {
            Tapjoy.SetUserLevel(0);
        }

        // Cohort slots are: 1 the tech bucket, 2 the raw currency spent, 3 the library bucket, 4
        // the knowledge-spent bucket.
        Tapjoy.SetUserCohortVariable(1, GetTechCohort());
        Tapjoy.SetUserCohortVariable(2, CharpSingleton<PlayerData>.Instance.CurrencySpent.ToString());
        Tapjoy.SetUserCohortVariable(3, GetLibraryCohort());
        Tapjoy.SetUserCohortVariable(4, GetTotalKnowledgeSpent());
    }
    #endregion Tapjoy Event handlers

    #region CreateNewBoostMethods

    /// <summary>
    /// Time at which an offered boost closes; DateTime.Today means no boost is open.
    /// </summary>
    private DateTime _closeBoostTime;

    private void HandleTimerTick(TimerEventArgs args)
    {
        // Closes an open boost once its time has passed: listeners get CloseCreatedBoostEvent and
        // the marker resets to Today. The Today check stops this from firing every tick when no
        // boost is open, since midnight is already in the past.
        if (System.DateTime.Now > _closeBoostTime && _closeBoostTime != System.DateTime.Today)
        {
            if (CloseCreatedBoostEvent != null)
            {
                CloseCreatedBoostEvent();
            }
            _closeBoostTime = System.DateTime.Today;
        }

        if (!IsBoostNeeded) return;

        DateTime now = DateTime.Now;
        // An empty stored LastBoostDate is set to now, which starts the interval; a null one is
        // left alone and no boost is offered.
        if (CharpSingleton<PlayerData>.Instance.LastBoostDate != null && CharpSingleton<PlayerData>.Instance.LastBoostDate.Equals (string.Empty))
        {
            CharpSingleton<PlayerData>.Instance.LastBoostDate = now.ToString();
        }
        else if (CharpSingleton<PlayerData>.Instance.LastBoostDate != null)
        {
            // Example: a last boost 100 seconds ago gives 100, which is more than 85, so
            // CreateNewBoostEvent fires and the boost closes 25 seconds later.
            DateTime lastBoostDate = DateTime.Parse(CharpSingleton<PlayerData>.Instance.LastBoostDate);

            TimeSpan boostTimeSpan = now - lastBoostDate;
            int seconds = (int)boostTimeSpan.TotalSeconds;

            // Without a CreateNewBoostEvent subscriber nothing happens, and the close time is set
            // only when the event fires.
            if (seconds > BoostIntervalSeconds && CreateNewBoostEvent != null)
            {
                CreateNewBoostEvent();
                _closeBoostTime = DateTime.Now.AddSeconds(25);
            }
        }
    }

    #endregion CreateNewBoostMethods
}
