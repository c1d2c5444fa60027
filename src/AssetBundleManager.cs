/*
 * Downloads level scenes packed as Unity asset bundles from a server whose base path comes from a
 * remote XML file, and caches them by version number. Cached levels are recorded in PlayerPrefs
 * under keys like "Level<n>Downloaded". Start fetches the path XML; on success that fetch starts
 * the versions XML fetch, which fills levelsAndVersions and, if a download was asked for before
 * the path was known, calls AssetBundleDownloadSceneCheck. That check either runs DownloadAndCache
 * for the current location or loads low-numbered levels directly, then may queue the next level
 * through DownloadOnly. The UI reaction depends on whether the active scene is MainMenu or Level.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AssetBundleManager : MonoBehaviour
{
	//Beware of minNumber===numberOfRewardsLevelsWithoutCountingSplashScenes
	public static int minNumberForAssetBundles = 150;
	/// <summary>
	/// Set by StartDownloadScene. DownloadAndCache uses it to build the PlayerPrefs key that
	/// decides whether the connection check and popup run.
	/// </summary>
	private string sceneNameToLoad;
	
	//Should always be with www, because url with file from Linux doesn't work. Works only on the device? Not sure.
	public string serverPath = string.Empty;

    /// <summary>
    /// Target of the foreground download. The background prefetch keeps its own URL and loader
    /// below, so the two downloads never share a target.
    /// </summary>
    private string BundleURL = string.Empty;
	private string BundleURLinAdvance = string.Empty;
    private WWW loader;
	
	private WWW loaderDownloadOnly;
	
	[HideInInspector]
	public float downloadingProgress;
	
    [HideInInspector]
    public AssetBundle loadedAssetBundle = null;

    private AssetBundle assetBundleDownloadOnly = null;
    
    /// <summary>
    /// Maps a scene name such as Level152 to its version from LevelsVersion.xml. It is null until
    /// Start runs.
    /// </summary>
    public Dictionary<string, int> levelsAndVersions;

    private int version = 1;

    private Image progressBar;
	
	/// <summary>
	/// Copied from serverPath on the first download request and then reused as it is.
	/// </summary>
	String linkForLevelDownloading = string.Empty;
	
	/// <summary>
	/// Set when a download is requested before the server path is known. It makes the XML
	/// coroutines show the no-connection UI on failure, or resume the download check on success.
	/// </summary>
	private bool setServerPathAtRuntime = false; 

	/// <summary>
	/// Starts true. When the connection check is skipped for an already cached version, a loader
	/// error is then treated as a server error.
	/// </summary>
	private bool hasConnection = true;
	
	public string assetsPathXML = "https://www.content.example/content/HiddenObjectsV2/AssetbundlesPath.xml";

	public string connectionCheckURL = "https://www.google.com";

	private static AssetBundleManager instance;

	/// <summary>
	/// Found lazily by scene search; stays null if no object in the scene has this component.
	/// </summary>
	public static AssetBundleManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(AssetBundleManager)) as AssetBundleManager;
			}
			return instance;
		}
	}

	void Awake()
	{
	   //For LevelSelect and Level
	   if (!PlayerPrefs.HasKey("CacheCleared"))
        {
            Caching.CleanCache();
			
			for (int i = minNumberForAssetBundles; i <= GlobalVariables.levelLocations.Max(world => world.Max()); i++)
			{
				if (PlayerPrefs.HasKey("Level" + i + "Downloaded"))
				{
					PlayerPrefs.DeleteKey("Level" + i + "Downloaded");
				}
			}

            PlayerPrefs.SetInt("CacheCleared", 1);
            PlayerPrefs.Save();
        }
	
		// Keeps the manager and its running coroutines alive across the switch between MainMenu
		// and Level.
		DontDestroyOnLoad(gameObject);
	} 


	void Start()
	{
		levelsAndVersions = new Dictionary<string, int>();
		
		StartCoroutine("LoadAssetsPathXML");
	}


	IEnumerator LoadAssetsPathXML()
	{
		// Polls at each frame end until the request finishes, whether it succeeds or fails.
		WWW www = new WWW(assetsPathXML);

		while (!www.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Check if the download succeeded 
		if (www.error == null && www.isDone)
		{
			// Put our response into an XML string 
			string xmlString = www.text;
			
			// Parse our xml; a page that is no XML (e.g. a Wi-Fi login page) counts as one without a path
			XElement xmlResults = new XElement("root");
			// If parsing throws, the empty root stays in place, so the element count below is zero
			// and the no-path branch runs.
			try
			{
				xmlResults = XElement.Parse(xmlString);
			}
			catch (System.Xml.XmlException)
			{
			}
			
			var elements = xmlResults.Elements();
			
			var elementsCount = elements.Count();
			
			// Only the first child counts, and it must be named path. Its text, plus the Android
			// folder and the application ID, becomes the base URL: a path ending in content/ with
			// an ID of app gives content/Android/app/.
			if (elementsCount > 0 && elements.ElementAt(0).Name.ToString().Equals("path"))
			{
				serverPath = elements.ElementAt(0).Value;
				
				serverPath += "Android/" + GlobalVariables.applicationID + "/";
				
				
				// Versions are fetched only after a path is found, because their URL is built on
				// serverPath.
				StartCoroutine("LoadLevelsAndVersions");
				
			}
		}
		
		// No path: the download failed or the answer held none
		if (serverPath.Equals(string.Empty))
		{
			// Only a pending download request reacts to the failure; a failed fetch at startup
			// stays silent.
			if (setServerPathAtRuntime)
			{
				if (SceneManager.GetActiveScene().name == "MainMenu")
				{
					LevelSelectControler.Instance.noInternetConnectionText.text = LanguageManager.noInternetConnection;
					LevelSelectControler.Instance.pleaseTurnOnInternetConnectionText.text = LanguageManager.pleaseTurnOnInternetConnection;
					
					LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);
					
					LevelSelectControler.Instance.clickBlocker.SetActive(false);
				}
				else if (SceneManager.GetActiveScene().name == "Level")
				{
					//If there is no internet connection, we just turn back to main menu and nothing will happen
					GameplayManager.gameplayManager.BackToMainMenu();
				}
			}
		}
	}
	
	
	/// <summary>
	/// Sets hasConnection from one request, picks the active scene's progress bar for
	/// DownloadAndCache, and shows either the downloading popup or the no-connection UI.
	/// DownloadAndCache yields on this coroutine, so progressBar is assigned before its loop fills
	/// it.
	/// </summary>
	IEnumerator CheckInternetConnection()
	{
		WWW www = new WWW(connectionCheckURL);
		yield return www;
                     
		if (!string.IsNullOrEmpty(www.error))
		{
			hasConnection = false;
		}
		else
		{
			hasConnection = true;
		}

		if (SceneManager.GetActiveScene().name == "MainMenu")
		{
			progressBar = LevelSelectControler.Instance.downloadProgressBarImage;

			if (!hasConnection)
			{
				LevelSelectControler.Instance.noInternetConnectionText.text = LanguageManager.noInternetConnection;
				LevelSelectControler.Instance.pleaseTurnOnInternetConnectionText.text = LanguageManager.pleaseTurnOnInternetConnection;

				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);

				LevelSelectControler.Instance.clickBlocker.SetActive(false);
			}
			else
			{
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.downloadingPopup);
			}
		}
		else if (SceneManager.GetActiveScene().name == "Level")
		{
			progressBar = LevelControler.Instance.downloadProgressBarImage;

			if (!hasConnection)
			{
				GameplayManager.gameplayManager.BackToMainMenu();
			}
			else
			{
				///and this to open the popup for level download progress bar
				GameplayManager.gameplayManager.menuManager.ShowPopUpMenu(LevelControler.Instance.downloadingPopup);
			}
		}
	}
	
	

	/// <summary>
	/// Each child named Level with name and version attributes becomes a dictionary entry, and the
	/// root's GameVersion attribute goes to gameVersionFromXML. A failed request sets that value to
	/// 0, which OnApplicationPause treats as the cue to fetch again on resume.
	/// </summary>
	IEnumerator LoadLevelsAndVersions()
	{
		WWW www = new WWW(serverPath + "LevelsVersion.xml");
		
		while (!www.isDone)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Check if the download succeeded 
		if (www.error == null && www.isDone)
		{
			// Put our response into an XML string 
			string xmlString = www.text;
			
			// Parse our xml 
			XElement xmlResults = XElement.Parse(xmlString);
			
			var levels = xmlResults.Elements();
			
			var levelsCount = levels.Count();
			
			if (levelsCount > 0)
			{
				// The old map is cleared only when the new file has children, so an empty answer
				// keeps the previous versions.
				levelsAndVersions.Clear();
			}
		
			for (int i = 0; i < levelsCount; i++)
			{
				if (levels.ElementAt(i).Name.ToString().Equals("Level"))
				{
					string levelName = levels.ElementAt(i).Attribute("name").Value;
					int versionValue = int.Parse(levels.ElementAt(i).Attribute("version").Value);

					// Add throws if the file names the same level twice.
					levelsAndVersions.Add(levelName, versionValue);
				}
			}
			
			GlobalVariables.gameVersionFromXML = int.Parse(xmlResults.Attribute("GameVersion").Value);
		}
		else
		{
			GlobalVariables.gameVersionFromXML = 0;
		}
		
		www.Dispose();
		
		// Reached with an empty path only when this coroutine was started from OnApplicationPause
		// before any path was found. In that case no pending check is resumed.
		if (serverPath.Equals(string.Empty))
		{
			setServerPathAtRuntime = false;
		}

		if (setServerPathAtRuntime)
		{
			// Continues the request that originally started LoadAssetsPathXML from
			// AssetBundleDownloadSceneCheck.
			AssetBundleDownloadSceneCheck();
		}
	}
	 

	/// <summary>
	/// Unloads the current bundle together with its loaded objects, then empties the cache.
	/// CleanCache returns false while the cache is in use. The Downloaded keys in PlayerPrefs are
	/// left untouched.
	/// </summary>
	public void ClearAllCache()
	{
		if (loadedAssetBundle != null)
		{
			loadedAssetBundle.Unload(true);
		}
		
		if (Caching.CleanCache())
		{
			Debug.LogWarning("Successfully cleaned all caches.");
		}
		else
		{
			Debug.LogWarning("Cache was in use.");
		}
	 }
    

    public void StartDownloadScene(string sceneToDownload, int versionToCheck)
    {
		if (linkForLevelDownloading == string.Empty)
		{
			linkForLevelDownloading = serverPath;
		}
		
		BundleURL = linkForLevelDownloading + sceneToDownload;
		version = versionToCheck;

		sceneNameToLoad = sceneToDownload;
        StartCoroutine(DownloadAndCache(versionToCheck));
    }
	
    /// <summary>
    /// Loads the bundle at BundleURL from the cache or the server. It aborts on a slow start, and
    /// on success records the version and loads the level through the scene's manager. If it fails,
    /// it closes the downloading popup and shows an error or returns to the main menu.
    /// </summary>
    IEnumerator DownloadAndCache(int versionToCheck)
    {
	
		bool isPopupOpened = false;
		
		downloadingProgress = 0;
		
        while (!Caching.ready)
		{
            yield return null;
		}

        float downloadStartTime = Time.realtimeSinceStartup;
		
        // Unloads the previous bundle and everything loaded from it before another bundle is
        // requested.
        if (loadedAssetBundle != null)
		{
			loadedAssetBundle.Unload(true);
		}

		// The connection check and popup run only when PlayerPrefs has no record of this exact
		// version. For example, Level152Downloaded = 2 with versionToCheck 2 skips both and reads
		// from the cache silently.
		if (!(PlayerPrefs.HasKey(sceneNameToLoad + "Downloaded") && PlayerPrefs.GetInt(sceneNameToLoad + "Downloaded") == versionToCheck))
		{
			isPopupOpened = true;

			yield return StartCoroutine("CheckInternetConnection");
		}
		
        // A matching cached version is returned without a download; otherwise the bundle is
        // fetched and stored under this version.
        loader = WWW.LoadFromCacheOrDownload(BundleURL, versionToCheck);
		
		bool loaderError = false;
		
		//start time count 
        downloadStartTime = Time.realtimeSinceStartup;
		
		while (!loader.isDone && !loaderError)
		{
            downloadingProgress = loader.progress;

            //show the progress bar ( informing the player that there is a download going on )
            if (isPopupOpened)
            {
				progressBar.fillAmount = downloadingProgress;
            }
			
			//Timeout is 10 seconds and progress is less than 0.1 
            if (((Time.realtimeSinceStartup - downloadStartTime) > 10) && (downloadingProgress < 0.1f))
			{
				if (SceneManager.GetActiveScene().name == "MainMenu")
				{
					if (LevelSelectControler.Instance.downloadingPopup.activeInHierarchy)
					{
						//Stop and close the downloadProgress bar or something
						LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.downloadingPopup);

						//Let's give a little time for the popup to close. Quick Fix.
						yield return new WaitForSeconds(.75f);
					}
					
					LevelSelectControler.Instance.noConnectionHeaderText.text = LanguageManager.connectionProblems;
					LevelSelectControler.Instance.noConnectionText.text = LanguageManager.ThereWasAnError;
					LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);

					LevelSelectControler.Instance.clickBlocker.SetActive(false);
				}
				else if (SceneManager.GetActiveScene().name == "Level")
				{
					if (LevelControler.Instance.downloadingPopup.activeInHierarchy)
					{
						//Stop and close the downloadProgress bar or something
						GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.downloadingPopup);
						
						//Let's give a little time for the popup to close. Quick Fix.
						yield return new WaitForSeconds(.75f);
					}
					
					GameplayManager.gameplayManager.BackToMainMenu();
				}

				loader.Dispose();
				yield break;
			}
			
			if (loader.error != null)
			{
				//for the check if not timeout condition is false
				loaderError = true;
			}
			
			yield return null;
        }
		
        // If the connection check already failed, it has shown its own UI. The error then falls to
        // the else branch, where the null bundle leads to no action.
        if ((loader.error != null) && hasConnection)
        {
			if (SceneManager.GetActiveScene().name == "MainMenu")
			{
				if (LevelSelectControler.Instance.downloadingPopup.activeInHierarchy)
				{
					//Stop and close the downloadProgress bar or something
					LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.downloadingPopup);
					
					//Let's give a little time for the popup to close. Quick Fix.
					yield return new WaitForSeconds(.75f);
				}
				
				LevelSelectControler.Instance.noConnectionHeaderText.text = LanguageManager.connectionProblems;
				LevelSelectControler.Instance.noConnectionText.text = LanguageManager.ThereWasAnError;
				LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.noConnectionPopup);

				LevelSelectControler.Instance.clickBlocker.SetActive(false);
			}
			else if (SceneManager.GetActiveScene().name == "Level")
			{
				if (LevelControler.Instance.downloadingPopup.activeInHierarchy)
				{
					//Stop and close the downloadProgress bar or something
					GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.downloadingPopup);
					
					//Let's give a little time for the popup to close. Quick Fix.
					yield return new WaitForSeconds(.75f);
				}
				
				GameplayManager.gameplayManager.BackToMainMenu();
			}
			
        }
		else //if it's ok Then we give connection with the server is OK
        {
            if (loader.error == null)
            {
                loadedAssetBundle = loader.assetBundle;
            }

            if (loadedAssetBundle != null)
            {
				// The version is stored under the current location index, which is the key
				// AssetBundleDownloadSceneCheck reads.
				PlayerPrefs.SetInt("Level" + GlobalVariables.locationIndex + "Downloaded", versionToCheck);
				PlayerPrefs.Save();
				
                GlobalVariables.sceneToLoad = "Level";     
				
				// LastDownloadedAssetBundle only moves forward. Replaying an older level leaves it
				// unchanged.
				if (GlobalVariables.locationIndex > PlayerPrefs.GetInt("LastDownloadedAssetBundle"))
				{
					GlobalVariables.assetBundleToDownloadIndex = GlobalVariables.locationIndex;
					PlayerPrefs.SetInt("LastDownloadedAssetBundle", GlobalVariables.assetBundleToDownloadIndex);
				}
				
				if (SceneManager.GetActiveScene().name == "MainMenu")
				{
					StartCoroutine(LevelSelectManager.levelSelectManager.LoadLevelAfterDelay(2.0f));
				}
				else if (SceneManager.GetActiveScene().name == "Level")
				{
					GameplayManager.gameplayManager.ReplayLevel();
				}
				
				if (loader != null)
				{
					loader.Dispose();
					loader = null;
				}
            }
        }

        // Covers the error paths; the success path has already disposed of the loader and cleared
        // it.
        if (loader != null && loader.error != null)
        {
            loader.Dispose();
        }
    }
    /// <summary>
    /// Takes the first scene path in the loaded bundle; its file name without extension is the
    /// scene name. Requires loadedAssetBundle to be set.
    /// </summary>
    public void LoadScene()
    {
        sceneNameToLoad = Path.GetFileNameWithoutExtension(loadedAssetBundle.GetAllScenePaths()[0]);
		Application.LoadLevelAsync(sceneNameToLoad);
    }
	
	

	/// <summary>
	/// Does nothing once any version of this scene is recorded, so only levels never fetched are
	/// prefetched.
	/// </summary>
	public void DownloadLevelInAdvance(string sceneToDownload, int versionToCheck)
	{
		if (!PlayerPrefs.HasKey(sceneToDownload + "Downloaded"))
		{
			if (linkForLevelDownloading == string.Empty)
			{
				linkForLevelDownloading = serverPath;
			}
			
			BundleURLinAdvance = linkForLevelDownloading + sceneToDownload;
			version = versionToCheck;
			StartCoroutine(DownloadOnly(versionToCheck));
		}
	}


	/// <summary>
	/// Background prefetch with the same 10-second, 0.1-progress timeout but no UI. On success it
	/// records the version under assetBundleToDownloadIndex and sets that index to -1. It then
	/// unloads the bundle, so the level stays only in the cache.
	/// </summary>
	IEnumerator DownloadOnly(int versionToCheck)
	{
		downloadingProgress = 0;
		
		//for the timeout condition
		float downloadStartTime = Time.realtimeSinceStartup;

		loaderDownloadOnly = WWW.LoadFromCacheOrDownload(BundleURLinAdvance, versionToCheck);

		//start time count (again)
		downloadStartTime = Time.realtimeSinceStartup;
		
		while (!loaderDownloadOnly.isDone)
		{
            downloadingProgress = loaderDownloadOnly.progress;

			//stop when the time interval is > 10 and downloadingProgress is too low
			if (((Time.realtimeSinceStartup - downloadStartTime) > 10) && (downloadingProgress < 0.1f))
			{
				loaderDownloadOnly.Dispose();
				yield break;
			}

            yield return null;
        }

        if (loaderDownloadOnly.error == null) //if it's ok Then we give connection with the server is OK
        {
            assetBundleDownloadOnly = loaderDownloadOnly.assetBundle;
			PlayerPrefs.SetInt("Level" + GlobalVariables.assetBundleToDownloadIndex.ToString() + "Downloaded", versionToCheck);
			PlayerPrefs.SetInt("LastDownloadedAssetBundle", GlobalVariables.assetBundleToDownloadIndex);
			PlayerPrefs.Save();
			GlobalVariables.assetBundleToDownloadIndex = -1; 

			loaderDownloadOnly.Dispose();

			loaderDownloadOnly = null;

			assetBundleDownloadOnly.Unload(true);
        }
        else
        {
			loaderDownloadOnly.Dispose();
        }
	}
	
	
	/// <summary>
	/// Resolves which location to play, downloads it or plays it directly, and then picks the next
	/// bundle to prefetch.
	/// </summary>
	public void AssetBundleDownloadSceneCheck()
    {
        string sceneToDownload = string.Empty;

		// A location index of 0 falls back to the last story location, parsed as an integer.
		if (GlobalVariables.locationIndex == 0)
		{
			GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count-1]);
		}
		
		if (GlobalVariables.locationIndex >= minNumberForAssetBundles)
		{
			// With no server path and no cached record, it fetches the path first; after the
			// versions load, that chain calls this method again.
			if (serverPath.Equals(string.Empty) && !PlayerPrefs.HasKey("Level" + GlobalVariables.locationIndex.ToString() + "Downloaded"))
			{
				setServerPathAtRuntime = true;
				StartCoroutine("LoadAssetsPathXML");
			}
			else
			{
				sceneToDownload = "Level" + GlobalVariables.locationIndex.ToString();
				// Version choice order: the server map first, then the stored version, and 1 as
				// the default.
				int versionToCheck = 1;
				if (AssetBundleManager.Instance.levelsAndVersions.ContainsKey(sceneToDownload))
				{
					versionToCheck = AssetBundleManager.Instance.levelsAndVersions[sceneToDownload];
				}
				else if (PlayerPrefs.HasKey(sceneToDownload + "Downloaded"))
				{
					versionToCheck = PlayerPrefs.GetInt(sceneToDownload + "Downloaded");
				}

				AssetBundleManager.Instance.StartDownloadScene(sceneToDownload, versionToCheck);
			}
		}
		else
		{
			Scene scene = SceneManager.GetActiveScene();

			if (scene.name == "MainMenu")
			{
				StartCoroutine(LevelSelectManager.levelSelectManager.LoadLevelAfterDelay(2.0f));
			}
			else if (scene.name == "Level")
			{
				GameplayManager.gameplayManager.ReplayLevel();
			}
		}
		
		if (!PlayerPrefs.HasKey("LastDownloadedAssetBundle"))
		{
			// First run: storing min-1 makes the next index the minimum. For example, with 150 it
			// stores 149 and the index becomes 150.
			PlayerPrefs.SetInt("LastDownloadedAssetBundle", minNumberForAssetBundles - 1);
			PlayerPrefs.Save();
					
			GlobalVariables.assetBundleToDownloadIndex = PlayerPrefs.GetInt("LastDownloadedAssetBundle") + 1;
		}
		else
		{
			// After the first run, the next level is queued only if the server's version file
			// lists it; otherwise -1 means nothing to prefetch.
			if (AssetBundleManager.Instance.levelsAndVersions.ContainsKey("Level" + (PlayerPrefs.GetInt("LastDownloadedAssetBundle") + 1)))
			{
				GlobalVariables.assetBundleToDownloadIndex = PlayerPrefs.GetInt("LastDownloadedAssetBundle") + 1;
			}
			else
			{
				GlobalVariables.assetBundleToDownloadIndex = -1;
			}
		}
		
		// Prefetching happens only from the main menu, and only for a level with no recorded
		// download.
		if ((SceneManager.GetActiveScene().name == "MainMenu") && (GlobalVariables.assetBundleToDownloadIndex != -1))
		{
			if (!PlayerPrefs.HasKey("Level" + GlobalVariables.assetBundleToDownloadIndex + "Downloaded"))
			{
				sceneToDownload = "Level" + GlobalVariables.assetBundleToDownloadIndex.ToString();
				int versionToCheck = 1;
				if (AssetBundleManager.Instance.levelsAndVersions.ContainsKey(sceneToDownload))
				{
					versionToCheck = AssetBundleManager.Instance.levelsAndVersions[sceneToDownload];
				}
				
				AssetBundleManager.Instance.DownloadLevelInAdvance(sceneToDownload, versionToCheck);
			}
		}
	}
	
	void OnApplicationPause(bool paused)
	{
		// On resume, the versions are fetched again when gameVersionFromXML is 0, which a failed
		// fetch sets.
		if (!paused)
		{
			if (GlobalVariables.gameVersionFromXML == 0)
			{
				StartCoroutine("LoadLevelsAndVersions");
			}
		}
	}

	// Useful for testing.
	void Update()
	{
		// The P key empties the bundle cache but keeps the Downloaded records.
		if (Input.GetKeyDown(KeyCode.P ))
		{
			ClearAllCache();
		}
	}
}

/// <summary>
/// Plain data holder for one promoted app: its icon texture, a link, and app name translations
/// keyed by string.
/// </summary>
public class CrossPromotionData
{
	public Texture2D appIcon;
	public string link;
	public Dictionary<string, string> appNameTranslations;
}
