using System;
using UnityEngine;

/// <summary>
/// Start walking and talking of old man after wokeup
/// </summary>
public class Intro_OldMan : MonoBehaviour
{
    /// <summary>
    /// Action started event
    /// </summary>
    public Action OldManStartTalking { get; set; }

    /// <summary>
    /// Action started eveent
    /// </summary>
    public Action OldManStartWalking { get; set; }

    /// <summary>
    /// Called by animation Trigger 
    /// </summary>
    public void StartWalking()
    {
        if (!CharpSingleton<PlayerData>.Instance.StartIntro)
        {
            CharpSingleton<PlayerData>.Instance.StartIntro = true;
            OldManStartWalking();
        }
    }

    /// <summary>
    /// Called by animation Trigger 
    /// </summary>
    public void StartTalking()
    {
        CharpSingleton<PlayerData>.Instance.StartIntro = false;
        OldManStartTalking();
    }
}
