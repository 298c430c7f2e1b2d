/*
 * Popup with handler methods for cheat buttons, built on the info popup for its title, text and
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;


public class CheatPopup : InfoPopup
{

	public void OnAddResClick()
	{
	}

	public void OnUnlockTabsClick(){
	}

	public void AddCraftClick(){
	}

	public void FreePurchasesClick()
	{
	}

	public void DiamondsPurchasesClick()
	{
	}

	public void VisualLoggerClick()
	{
	}

	public void GetArchiveUserProgressClick()
	{
	}

	public void GetMemoryProgressClick()
	{
	}

	public void AddNeedLoadFromClipboardClick()
	{
	}

	public void RemoveNeedLoadFromClipboardClick()
	{
	}

	public void ClearClipboardClick()
	{
	}


}
