/*
 * Drives game time from Unity's Update. Once started, on the first frame more than a quarter
 * second after the last tick, it raises a Tick event carrying the seconds elapsed, then fires any
 * one-shot delayed timers that are due. Listeners subscribe per TimerEventType, and every raised
 * event also reaches OnAnyTimerEvent. StartTimer raises FirstLaunch (once, via a PlayerData flag),
 * then GameStart, then a catch-up Tick for the time since the saved shutdown stamp, and then any
 * delayed timers saved last session. StopTimer, also called from OnDestroy, saves that stamp and
 * the pending timers to PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;

public enum TimerEventType
{
    /// <summary>
    /// Ивент генерируется в момент запуска игры
    /// </summary>
    GameStart,
    /// <summary>
    /// Ивент, генерируемый при самом первом запуске игры (только однажды)
    /// </summary>
    FirstLaunch,
    /// <summary>
    /// Тик внутреннего таймера
    /// </summary>
    Tick,
    /// <summary>
    /// Генериуемый кастомный ивент
    /// </summary>
    Custom,
    CustomTimer,
    WorkerSplodeTimer,
}

/// <summary>
/// Immutable payload for timer events. TimeStamp is Unix milliseconds from GetTimestamp, and
/// DeltaTime is zero for GameStart and FirstLaunch.
/// </summary>
public class TimerEventArgs
{
    /// <summary>
    /// В мили сек.
    /// </summary>
    public readonly long TimeStamp = 0;
    /// <summary>
    /// В секундах.
    /// </summary>
    public readonly float DeltaTime;

    public readonly TimerEventType EventType;

    public readonly string EventDescription;

    public TimerEventArgs(long timeStamp, float deltaTime, TimerEventType eventType, string eventDescription)
    {
        this.TimeStamp = timeStamp;
        this.DeltaTime = deltaTime;
        this.EventType = eventType;
        this.EventDescription = eventDescription;
    }
}

/// <summary>
/// Таймер, вызывает события по игровому времени.
/// На данный момент он работает на основе Monobehaviour - вызывает события, когда вызывается апдейт().
/// </summary>
public class Timer : UnitySingleton<Timer>
{
    /// <summary>
    /// Created in Init, so Init must run before any subscribe or invoke call.
    /// </summary>
    private Dictionary<TimerEventType, TimerEvent> _callbacksByType;

    private readonly string _prefsTimersName = "CUSTOM_TIMERS_DATA";
    private readonly List<CustomTimeTimerData> _customTimers = new List<CustomTimeTimerData>();
    private readonly string _prefsTimeName = "SHUTDONW_TIMESTAMP";
    /// <summary>
    /// Minimum gap in seconds between live ticks.
    /// </summary>
    private readonly float _tickTime = 0.25f; //Четыре раза в секунду идем по циклу

    public readonly TimerEvent OnAnyTimerEvent= new TimerEvent();

    private float _lastTickTime;
    private float _deltaTime;
    private bool _timerRunning;
    private bool _canUpdate = false;

    #region OnTimeout(Budget)

    /// <summary>
    /// The event for a type is created on that type's first subscription.
    /// </summary>
    public void SubscribeForEvent(TimerEventType type, UnityAction<TimerEventArgs> callback)
    {
        if (this._callbacksByType.ContainsKey(type))
        {
            this._callbacksByType[type].AddListener(callback);
        }
        else
        {
            this._callbacksByType.Add(type, new TimerEvent());
            this._callbacksByType[type].AddListener(callback);
        }
    }

    public void UnSubscribeFromEvent(TimerEventType type, UnityAction<TimerEventArgs> callback)
    {
        if (this._callbacksByType.ContainsKey(type))
        {
            this._callbacksByType[type].RemoveListener(callback);
        }
    }

    public void InvokeCustomEvent(string eventDescription)
    {
        this.InvokeCustomEvent(eventDescription, 0);
    }

    /// <summary>
    /// The one-argument overload sends a DeltaTime of 0.
    /// </summary>
    public void InvokeCustomEvent(string eventDescription, int customDeltaTime)
    {
        this.InvokeCallbacks(new TimerEventArgs(Timer.GetTimestamp(), customDeltaTime, TimerEventType.Custom, eventDescription));
    }

    private void CallFirstStart()
    {
        this.InvokeCallbacks(Timer.CreateGameStartArgs());
    }

    private void CheckFirstLaunch()
    {
        // The flag is set before the event is raised, so the event is never raised twice within
        // one session.
        if (!PlayerData.Instance.FirstLaunchPrefs)
        {
            PlayerData.Instance.FirstLaunchPrefs = true;
            this.InvokeCallbacks(Timer.CreateFirstLaunchArgs());
        }
    }

    #endregion //OnTimeout(Budget)



    #region TIMER_BY_TIMER 

    public void InvokeByTimer(int deltaTime, UnityAction<TimerEventArgs> callback)
    {
        this.InvokeByTimer(deltaTime, string.Empty, callback);
    }

    /// <summary>
    /// deltaTime is in seconds and becomes a millisecond finish stamp. Example: 1.5 gives
    /// FinishTime = now + 1500. Timers fire only from CustomTimersTick, that is, while the timer
    /// runs or on the next start.
    /// </summary>
    public void InvokeByTimer(float deltaTime, string description, UnityAction<TimerEventArgs> callback)
    {
        //Получаем какой сейчас таймстемп и прибаляем  туда количество милисекунд, на которые мы хотим отсрочить

        CustomTimeTimerData data = new CustomTimeTimerData()
        {
            StartTime = Timer.GetTimestamp(),
            FinishTime = Timer.GetTimestamp() + (long)(deltaTime * 1000f),
            Description = description
        };

        //в эту дату мы хотим узнать, о том, что настало время сработать. 
        data.AddCallback(callback);
        //Затем добавляем их внутренний кеш.
        this._customTimers.Add(data);
    }

    /// <summary>
    /// Restores the timers saved at the last stop and deletes the key so they are not restored
    /// twice. It then immediately fires any that expired while the game was closed.
    /// </summary>
    private void CheckCustomTimerFromLastLaunch()
    {
        if (PlayerPrefs.HasKey(this._prefsTimersName))
        {
            //Если запуск из за того, что у нас был филонящий класс - преждевременно обновляем таймер
            string timers = PlayerPrefs.GetString(this._prefsTimersName);
            List<CustomTimeTimerData> customTimers = JsonConvert.DeserializeObject<List<CustomTimeTimerData>>(timers);
            PlayerPrefs.DeleteKey(this._prefsTimersName);
            this._customTimers.AddRange(customTimers);

            this.CustomTimersTick();
        }

    }

    /// <summary>
    /// Collects expired timers first, then invokes and removes them, because removing inside the
    /// index loop would skip entries. All fired timers receive one shared args built from the last
    /// expired timer, and that args is then sent once to the general subscribers.
    /// </summary>
    private void CustomTimersTick()
    {
        List<CustomTimeTimerData> shouldInvoke = null; //Кеш для хранения массива вызываемых таймеров, чтобы не триггерить лишние апдейты
        TimerEventArgs args = null; 
        for (int i = 0; i < this._customTimers.Count; i++)
        {
            CustomTimeTimerData currentData = this._customTimers[i];
            // Only a finish stamp strictly in the past fires; a timer finishing exactly now waits
            // for the next check.
            if (currentData.FinishTime >= Timer.GetTimestamp())
            {
                continue;
            }
            if (shouldInvoke == null)
            {
                shouldInvoke = new List<CustomTimeTimerData>();
            }
            shouldInvoke.Add(currentData);
            // DeltaTime here is the timer's full planned duration in seconds, not the time since
            // the last tick.
            args = new TimerEventArgs(Timer.GetTimestamp(), (currentData.FinishTime - currentData.StartTime)/1000f, 
                TimerEventType.CustomTimer, currentData.Description);
        }

        if (shouldInvoke == null)
        {
            return; //Смысла обрабатывать нет, никого не надо обрабатывать.
        }

        //обрабатываем наш список(сюда только не разу не обработанные таймеры, см. ниже)
        for (int i = 0; i < shouldInvoke.Count; i++)
        {
            CustomTimeTimerData data = shouldInvoke[i];
            data.InvokeCallback(args);
            this._customTimers.Remove(data); //и удаляем его отовсюду. 
        }

        //вызываем для всех остальных евентов
        this.InvokeCallbacks(args);
    }

    private void SaveCustomTimers()
    {
        PlayerPrefs.SetString(this._prefsTimersName, JsonConvert.SerializeObject(this._customTimers));
    }

    #endregion //TIMER_BY_TIMER 

    #region PersistantTimer

    /// <summary>
    /// Catch-up tick whose DeltaTime is the time since the stamp saved at the last stop. Example: a
    /// stamp saved 60000 ms ago gives 60 seconds. The key is then deleted so the gap is credited
    /// only once.
    /// </summary>
    private void CheckMainTimerFromLastLaunch()
    {
        if (PlayerPrefs.HasKey(this._prefsTimeName))
        {
            long oldTime = Timer.GetTimestamp();
            long.TryParse(PlayerPrefs.GetString(this._prefsTimeName), out oldTime);
            this._deltaTime = (Timer.GetTimestamp() - oldTime) / 1000f;
            this.InvokeCallbacks(this.CreateTickArgs());
            PlayerPrefs.DeleteKey(this._prefsTimeName);
        }
    }

    private void TimerTick()
    {
        // realtimeSinceStartup ignores Time.timeScale, so ticks keep measuring real time while the
        // game is paused by scale.
        this._deltaTime = Time.realtimeSinceStartup - this._lastTickTime;
        this._lastTickTime = Time.realtimeSinceStartup;
        this.InvokeCallbacks(this.CreateTickArgs());
    }

    private void SaveMainTimer()
    {
        // Stored as a decimal string and read back with long.TryParse.
        PlayerPrefs.SetString(this._prefsTimeName, Timer.GetTimestamp() + string.Empty);
    }

    #endregion

    #region Init

    public void Init()
    {
        //поле для хранения каллбэков по типам.
        this._callbacksByType = new Dictionary<TimerEventType, TimerEvent>();
    }

    public void StartTimer()
    {
        Debug.Log("StartTimer.");

        // FirstLaunch is raised before the pause timer starts, so its handlers run before
        // GameStart and the catch-up tick.
        this.CheckFirstLaunch();
        this.StartPauseTimer();
    }

    public void StartPauseTimer()
    {
        // A second call while running is ignored. After StopTimer it restarts and replays
        // GameStart plus the catch-up from the freshly saved stamp.
        if (this._timerRunning)
        {
            return;
        }
        this._deltaTime = 0f;

        // Resetting the reference point keeps the first live tick from counting time before the
        // start.
        this._lastTickTime = Time.realtimeSinceStartup;

        this.CallFirstStart();
        this.CheckMainTimerFromLastLaunch();
        this.CheckCustomTimerFromLastLaunch();
        this._canUpdate = true;

        this._timerRunning = true;
    }

    #endregion

    #region Update
    void Update()
    {
        if (this._canUpdate)
        {
            // Strictly greater than the interval, so ticks come at least a quarter second apart
            // and only as often as frames arrive.
            if (this._lastTickTime + this._tickTime < Time.realtimeSinceStartup)
            {
                this.TimerTick();
                this.CustomTimersTick();
            }
        }
    }
    #endregion

    #region Destroy(Budget)
    /// <summary>
    /// Saving on destruction is what lets the next launch compute the offline gap.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        this.StopTimer();
    }

    /// <summary>
    /// Calling it directly pauses the timer. The saved stamp then lets StartPauseTimer credit the
    /// paused time as one catch-up tick.
    /// </summary>
    public void StopTimer()
    {
        this._canUpdate = false;
        this.SaveMainTimer();
        this.SaveCustomTimers();

        this._timerRunning = false;
    }

    #endregion //Destroy(Budget)

    #region Counters
    public static long GetTimestamp()
    {
        // Milliseconds since the Unix epoch in UTC, so the value does not depend on the local time
        // zone.
        long milisec = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds;
        return milisec;
    }
    #endregion

    #region Other

    /// <summary>
    /// Same per-frame tick check as Update, run as a coroutine that yields one frame between
    /// checks.
    /// </summary>
    IEnumerator TimerUpdate()
    {
        this._deltaTime = 0;
        this._lastTickTime = Time.realtimeSinceStartup;
        while (true)
        {
            yield return null;
            if (this._lastTickTime + this._tickTime < Time.realtimeSinceStartup)
            {
                this.TimerTick();
                this.CustomTimersTick();
            }
        }
    }

    private TimerEventArgs CreateTickArgs()
    {
        return new TimerEventArgs(Timer.GetTimestamp(), this._deltaTime, TimerEventType.Tick, null);
    }

    private static TimerEventArgs CreateFirstLaunchArgs()
    {
        Debug.Log("CreateFirstLaunchArgs");
        return new TimerEventArgs(Timer.GetTimestamp(), 0, TimerEventType.FirstLaunch, null);
    }

    private static TimerEventArgs CreateGameStartArgs()
    {
        return new TimerEventArgs(Timer.GetTimestamp(), 0, TimerEventType.GameStart, null);
    }

    /// <summary>
    /// OnAnyTimerEvent receives every event before the type-specific listeners; an event whose type
    /// has no subscribers stops there.
    /// </summary>
    private void InvokeCallbacks(TimerEventArgs timerEventArgs)
    {
        if (this.OnAnyTimerEvent != null)
        {
            this.OnAnyTimerEvent.Invoke(timerEventArgs);
        }

        if (!this._callbacksByType.ContainsKey(timerEventArgs.EventType))
        {
            return;
        }

        TimerEvent ev = this._callbacksByType[timerEventArgs.EventType];
        if (ev == null)
        {
            return;
        }

        ev.Invoke(timerEventArgs);
    }

    #endregion

    #region Вспомогательная обертка для таймера
    /// <summary>
    /// Pending one-shot timer with Unix millisecond stamps. Its listeners live in a private field,
    /// which Json.NET skips by default, so timers restored from PlayerPrefs come back with no
    /// listeners.
    /// </summary>
    private class CustomTimeTimerData
    {
        public long StartTime;
        public long FinishTime;
        public string Description;

        private TimerEvent _event;

        public void AddCallback(UnityAction<TimerEventArgs> callback)
        {
            if (this._event == null)
            {
                this._event = new TimerEvent();
            }
            this._event.AddListener(callback);
        }

        public void InvokeCallback(TimerEventArgs args)
        {
            // Listener exceptions are only logged, so a failing callback does not stop
            // CustomTimersTick from removing this timer and firing later ones.
            try
            {
                if (this._event != null)
                {
                    this._event.Invoke(args);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error when invoing timer callback tick: " + e.Message);
            }
        }
    }
    #endregion //Вспомогательная обертка для таймера
}

/// <summary>
/// Concrete non-generic subclass, the form Unity needs to serialize a UnityEvent with a
/// TimerEventArgs argument.
/// </summary>
[Serializable]
public class TimerEvent : UnityEngine.Events.UnityEvent<TimerEventArgs>
{
}
