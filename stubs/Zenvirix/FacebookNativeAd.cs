// Stand-in for the maker's FacebookNativeAd card (Zenvirix wrapper around Facebook Audience Network native ads, not in
// the sources): a native ad card that never gets an ad loaded, so nothing is ever shown; it keeps the load requests
// and whether clicks are enabled in fields a test can read.
using UnityEngine;

public class FacebookNativeAd : MonoBehaviour
{
	public int loadRequests;
	public bool clicksEnabled;

	public void LoadAd()
	{
		loadRequests++;
	}

	public void ShowNativeAd()
	{
	}

	public void HideBothAds()
	{
	}

	public void EnableAllClicks()
	{
		clicksEnabled = true;
	}

	public void DisableAllClicks()
	{
		clicksEnabled = false;
	}
}
