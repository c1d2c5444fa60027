// Stand-in for the maker's FacebookNativeAd card (Zenvirix wrapper around Facebook Audience Network native ads, not in
// the sources): a native ad card that never gets an ad loaded, so nothing is ever shown; it keeps what it was asked
// in fields a test can read.
using UnityEngine;

public class FacebookNativeAd : MonoBehaviour
{
	public int loadRequests;
	public int showRequests;
	public bool hidden;
	public bool clicksEnabled;

	public bool adLoaded
	{
		get { return false; }
	}

	public void LoadAd()
	{
		loadRequests++;
	}

	public void ShowNativeAd()
	{
		showRequests++;
	}

	public void HideBothAds()
	{
		hidden = true;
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
