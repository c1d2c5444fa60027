// Stand-in for the maker's native CMS plugin binding ZenvirixCMSBinding (Zenvirix native ad layer, not in the
// sources): commands such as "HideLoading" or "ShowStartInterstitial###1" go one way to the native loading screen and
// start interstitial; nothing is sent back to Unity. Every command is recorded in Messages.
using System.Collections.Generic;

public static class ZenvirixCMSBinding
{
	public static readonly List<string> Messages = new List<string>();

	public static void sendMessage(string message)
	{
		Messages.Add(message);
	}
}
