/*
 * Jobs window variant with its own info key; the expedition button only plays a sound.
 */
using UnityEngine;

public class MilitaryWindow : JobsWindow
{
    public void OnExpeditionButtonPressed()
    {
        UnitySingleton<AppAudioSource>.Instance.PlayDefaultSound();
    }

	protected override string GetTextId()
	{
		return "military_info";
	}
}
