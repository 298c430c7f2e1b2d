// Stand-in for the clipboard plug-in (UniClipboard, global namespace): the system clipboard kept by
// GUIUtility.systemCopyBuffer's stand-in.
using UnityEngine;

public static class UniClipboard
{
	public static string GetText()
	{
		return GUIUtility.systemCopyBuffer;
	}
}
