/*
 * Static property that reads and writes the system copy buffer through GUIUtility.
 */
using UnityEngine;

public class ClipboardHelper
{
	public static string clipBoard {
		get 
		{
			return GUIUtility.systemCopyBuffer;
		}
		set 
		{
			GUIUtility.systemCopyBuffer = value;
		}
	}
}
