/*
 * Singleton that fans tracking events out to a list of ITrackingService implementations. Each
 * public event method loops over the registered services in list order and calls one method on
 * each. Services must be added through AddServices before events are sent; until then the list is
 * empty and the calls reach no one.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Tracking : CharpSingleton<Tracking> 
{
    private const float SentTimeSeconds = 900; // 15 min

    private bool _sent15Minutes;
    private float _elapsed;
    private List<ITrackingService> _services = new List<ITrackingService>();

    public void AddServices(List<ITrackingService> services)
    {
        // Replaces the current list rather than appending to it, so a second call drops the
        // earlier services.
        _services = services;
    }

    public void Init() 
    {
    }

    public void Update()
    {
    }

    public void SendTutorialEvent()
    {
        foreach (ITrackingService service in _services)
        {
            service.SendTutorialEvent();
        }
    }

    public void FacebookConnect()
    {
        foreach (ITrackingService service in _services)
        {
            service.FacebookConnect();
        }
    }

    public void FacebookFriendInvite()
    {
        foreach (ITrackingService service in _services)
        {
            service.FacebookFriendInvite();
        }
    }

    public void SendPurchaseEvent(string amount, string currency)
    {
        foreach (ITrackingService service in _services)
        {
            service.Purchase(amount, currency);
        }
    }

    public void FacebookShareEvent()
    {
        foreach (ITrackingService service in _services)
        {
            service.FacebookShareEvent();
        }
    }

    public void BoughtFirstHouse()
    {
        foreach (ITrackingService service in _services)
        {
            service.SendTutorialEvent();
        }
    }

    public void BoughtFirstLibrary()
    {
        foreach (ITrackingService service in _services)
        {
            service.Played15m();
        }
    }

    public void BoughtFifthLibrary()
    {
        foreach (ITrackingService service in _services)
        {
            service.Played3Days();
        }
    }


    private void CheckElapsedTime()
    {
    }
	
    private void CheckLastPlayedDate()
    {
        // Reads the stored last-played date and measures the days since then, then overwrites it
        // with the current UTC time. A null or empty stored value skips the measurement.
        string lastPlayedDateString = CharpSingleton<PlayerData>.Instance.LastPlayedDate;
        if (!string.IsNullOrEmpty(lastPlayedDateString))
        {
            DateTime lastPlayedDate = DateTime.Parse(lastPlayedDateString);
            DateTime currentDate = DateTime.Now;
            double daysCount = (currentDate - lastPlayedDate).TotalDays;
            // For example, a last play 2.5 days ago gives daysCount 2.5, inside the checked 2 to 3
            // day window.
            if (daysCount >= 2 && daysCount <= 3)
            {
            }
        }

        CharpSingleton<PlayerData>.Instance.LastPlayedDate = DateTime.UtcNow.ToString();
    }
}
