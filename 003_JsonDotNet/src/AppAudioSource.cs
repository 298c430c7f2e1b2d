/*
 * Loads a fixed set of audio clips from the Sounds resource folder into a name-keyed dictionary on
 * Start, then starts the main theme. Each public play method takes a clip from that dictionary,
 * assigns it to one of several serialized AudioSources and plays it. A new call on the same source
 * replaces whatever that source was playing. Because the sources are separate, battle music on its
 * own source can overlap clicks on the shared sound source. Start must run before any play method,
 * or the dictionary lookups throw KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppAudioSource : UnitySingleton<AppAudioSource>
{
    private const string path = "Sounds/";

    [SerializeField] private AudioListener audioListener;

    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private AudioSource shopAudioSource;
    [SerializeField] private AudioSource legacyAudioSource;
    [SerializeField] private AudioSource techAudioSource;
    [SerializeField] private AudioSource diamondSource;

    [SerializeField] private AudioSource battleSource;
    [SerializeField] private AudioSource battleHornSource;

    /// <summary>
    /// Filled only by GetAllNeededClips, with keys equal to the resource file names. Dictionary.Add
    /// throws on a repeated key, so that loader may run only once per instance.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();

    void Start()
    {
        GetAllNeededClips();
        PlayMainTheme();
    }

    private void GetAllNeededClips()
    {
        audioClips.Add("ButtonPress_Build", ResLoader.Load<AudioClip>(path + "ButtonPress_Build"));
        audioClips.Add("ButtonPress_TechPurchase", ResLoader.Load<AudioClip>(path + "ButtonPress_TechPurchase"));
        audioClips.Add("ButtonPress_Craft", ResLoader.Load<AudioClip>(path + "ButtonPress_Craft"));
        audioClips.Add("ButtonPress_Default", ResLoader.Load<AudioClip>(path + "ButtonPress_Default"));
        audioClips.Add("ButtonPress_Coins", ResLoader.Load<AudioClip>(path + "ButtonPress_Coins"));
        audioClips.Add("ButtonPress_Prestige", ResLoader.Load<AudioClip>(path + "ButtonPress_Prestige"));
        audioClips.Add("ButtonPress_Boost", ResLoader.Load<AudioClip>(path + "ButtonPress_Boost"));

        audioClips.Add("BattleTheme", ResLoader.Load<AudioClip>(path + "BattleTheme"));
        audioClips.Add("Battle_Horn", ResLoader.Load<AudioClip>(path + "Battle_Horn"));
        audioClips.Add("Battle_Win", ResLoader.Load<AudioClip>(path + "Battle_Win"));

        audioClips.Add("ButtonPress_Diamond", ResLoader.Load<AudioClip>(path + "ButtonPress_Diamond"));

        audioClips.Add("MainTheme", ResLoader.Load<AudioClip>(path + "MainTheme"));
    }

    #region GAME_SOUNDS
    /// <summary>
    /// Maps a modification type to a click clip. Tech plays on its own source and returns early,
    /// while the build, craft and default groups share soundSource. A type that matches no case
    /// leaves the clip unchanged, so soundSource replays whatever clip it last held.
    /// </summary>
    public void PlayModifiicationSound(string modificationType)
    {
        switch (modificationType)
        {
            case "Building":
            case "Casino":
            case "Facilities":
            case "CraftingModificator":
            case "Train":
            case "Dock":
                soundSource.clip = audioClips["ButtonPress_Build"];
                break;
            case "Tech":
                techAudioSource.clip = audioClips["ButtonPress_TechPurchase"];
                techAudioSource.Play();
                return;
            case "Crafting":
                soundSource.clip = audioClips["ButtonPress_Craft"];
                break;
            case "Jobs":
            case "Military":
            case "Leader":
                soundSource.clip = audioClips["ButtonPress_Default"];
                break;
        }

        soundSource.Play();
    }

    public void PlayCoinsSound()
    {
        soundSource.clip = audioClips["ButtonPress_Coins"];
        soundSource.Play();
    }

    public void PlayPrestigeSound()
    {
        legacyAudioSource.clip = audioClips["ButtonPress_Prestige"];
        legacyAudioSource.Play();
    }

    public void PlayBoostSound()
    {
        // Stops and clears the diamond source before the boost click starts on the shop source, so
        // a diamond sound still in progress does not play over it.
        diamondSource.Stop();
        diamondSource.clip = null;

        shopAudioSource.clip = audioClips["ButtonPress_Boost"];
        shopAudioSource.Play();
    }

    public void PlayBattleMusic()
    {
        // Reassigning the clip and calling Play restarts the theme from its beginning, including
        // after StopBattleMusic.
        battleSource.clip = audioClips["BattleTheme"];
        battleSource.Play();
    }

    public void StopBattleMusic()
    {
        battleSource.Stop();
    }

    public void PlayBattleHorn()
    {
        battleHornSource.clip = audioClips["Battle_Horn"];
        battleHornSource.Play();
    }

    /// <summary>
    /// The win clip uses the shared soundSource, so it cuts off any click sound currently playing
    /// there.
    /// </summary>
    public void PlayBattleWin()
    {
        soundSource.clip = audioClips["Battle_Win"];
        soundSource.Play();
    }

    public void PlayDefaultSound()
    {
        soundSource.clip = audioClips["ButtonPress_Default"];
        soundSource.Play();
    }

    public void PlayDiamondSound()
    {
        try
        {
            diamondSource.clip = audioClips["ButtonPress_Diamond"];
            diamondSource.Play();
        }
        catch
        {

        }
    }
    #endregion//GAME_SOUNDS

    public void MuteAudio(bool mute)
    {
        AudioListener.volume = mute ? 1 : 0;
    }

    #region MAIN_THEME
    void PlayMainTheme()
    {
        // Music has its own source, so effect sounds played later never interrupt the theme.
        musicSource.clip = audioClips["MainTheme"];
        musicSource.Play();
    }
    #endregion//MAIN_THEME
}
