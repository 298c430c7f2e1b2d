/*
 * Serializable localized text entry: one language's text for an id.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class Localization : KeeperItem
{
	[SerializeField]
	public string DebugDescription;
	
	[SerializeField]
	public string Language;
	
	[SerializeField]
	public string Text;
}
