/*
 * Builds the Splash scene's objects inside EngineHost.Build, including the GlobalVariables object
 * that carries the language, tips and game-variable components. It then calls EngineHost.Run(2f)
 * before printing the static coins, stars and per-world level tables from GlobalVariables. After
 * that it toggles sound and music through SoundManager, reading the saved PlayerPrefs after each
 * pair of calls. Finally it drives FakeLoading through a message, a pause and a resume, runs the
 * host again, and prints the popup state and a tip.
 */
using System;
using UnityEngine;

// The start: does the engine's part for the game's first scene (Splash) and prints what the game loaded.
public static class Program
{
	public static void Main()
	{
		const string contentServer = "http://127.0.0.1:9/";	// the maker's content server can't be had: point it here (offline)
		// This field is static and is set before Build, so the path is already in place when the
		// CrossPromotion component is created below.
		CrossPromotion.assetsPathXML = contentServer + "CrossPromotionPath.xml";
		EngineHost.Build(() =>
		{
			GameObject global = new GameObject("GlobalVariables");
			global.AddComponent<LanguageManager>();
			// Eleven empty slots, matching the game modes 0-10.
			global.AddComponent<GlobalVariables>().listOfGameplayIcons = new GameObject[11];
			global.AddComponent<TipsManager>();
			new GameObject("SoundManager").AddComponent<SoundManager>();
			GameObject fakeLoading = new GameObject("FakeLoading");
			fakeLoading.AddComponent<FakeLoading>();
			// The popup must stay FakeLoading's first child, because the checks after the pause
			// and the resume read it as GetChild(0).
			GameObject popup = new GameObject("LoadingPopup");
			popup.transform.SetParent(fakeLoading.transform);
			new GameObject("Background").transform.SetParent(popup.transform);
			new GameObject("Spinner").transform.SetParent(popup.transform);
			// The popup starts inactive, and the printouts after the pause and the resume report
			// its activeSelf.
			popup.SetActive(false);
			new GameObject("ZenvirixCMS").AddComponent<ZenvirixCMS>();
			new GameObject("ZenvirixAndroidInApps").AddComponent<ZenvirixAndroidInApps>();
			new GameObject("CrossPromotion").AddComponent<CrossPromotion>();
			AssetBundleManager bundles = new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			bundles.assetsPathXML = contentServer + "AssetbundlesPath.xml";
			bundles.connectionCheckURL = contentServer;
			// The tag lets Camera.main find this camera, since Camera.main returns only an enabled
			// camera on a live object tagged MainCamera.
			new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		});
		EngineHost.Run(2f);

		Console.WriteLine("Coins: " + GlobalVariables.coins);
		Console.WriteLine("Stars: " + GlobalVariables.totalPlayerStars);
		Console.WriteLine("Worlds: " + GlobalVariables.levelTypes.Length);
		// levelTypes, worldRequirements and levelStars share the world index w, and levelStars[w]
		// uses the same level index as levelTypes[w].
		for (int w = 0; w < GlobalVariables.levelTypes.Length; w++)
		{
			Console.Write("World " + (w + 1) + " (needs " + GlobalVariables.worldRequirements[w] + " stars):");
			for (int l = 0; l < GlobalVariables.levelTypes[w].Count; l++)
			{
				int stars = GlobalVariables.levelStars[w][l];
				// A negative star count prints as locked; any other value, zero included, prints
				// as open with that many stars.
				Console.Write(" L" + (l + 1) + "[mode " + GlobalVariables.levelTypes[w][l] + ", " + (stars < 0 ? "locked" : "open, " + stars + " stars") + "]");
			}
			Console.WriteLine();
		}
		// Each switch is called twice, as the printed lines say: first off, then on again.
		SoundManager.Instance.SoundOnOff();
		SoundManager.Instance.MusicOnOff();
		Console.WriteLine("Sound and music switched off, saved: SoundOn=" + PlayerPrefs.GetInt("SoundOn") + ", MusicOn=" + PlayerPrefs.GetInt("MusicOn"));
		SoundManager.Instance.SoundOnOff();
		SoundManager.Instance.MusicOnOff();
		Console.WriteLine("And on again: SoundOn=" + PlayerPrefs.GetInt("SoundOn") + ", MusicOn=" + PlayerPrefs.GetInt("MusicOn"));
		GameObject fakeLoading = GameObject.Find("FakeLoading");
		fakeLoading.SendMessage("SetShowFakeLoading");	// as the native side does once its loading screen is up
		// Pause and resume are sent back to back, and the popup's state is read in between, while
		// the app is paused.
		EngineHost.ApplicationPause(true);
		Console.WriteLine("App paused: loading popup shown " + fakeLoading.transform.GetChild(0).gameObject.activeSelf);
		EngineHost.ApplicationPause(false);
		// Runs 8.1 s, just past the 8 s that the next line reports.
		EngineHost.Run(8.1f);
		Console.WriteLine("Resumed, 8 s later: loading popup shown " + fakeLoading.transform.GetChild(0).gameObject.activeSelf);
		// GetTip picks one of LanguageManager's tip lines at random, so this line can differ
		// between runs.
		Console.WriteLine("Tip: " + GlobalVariables.globalVariables.GetComponent<TipsManager>().GetTip());
	}
}
