/*
 * Builds two lists of other apps to promote: crossPromotionData holds icon entries and
 * coversCrossPromotionData holds cover entries, each with a store link and translated names. Start
 * reads the stored version from PlayerPrefs and runs CheckAssetsAtPath, which resolves xmlURL and
 * then starts GetCrossPromotionData and CheckTime side by side. GetCrossPromotionData downloads
 * the remote XML and its images, and it gives way to LoadCrossPromotionDataFromCache, which in
 * turn gives way to LoadFromResources. CheckTime forces the cache path if the download runs out of
 * time. The loaders share the static progress, loadingFinished and crossPromotionLoaded values,
 * and each of them ends by sending the CMS binding either the start interstitial message or
 * HideLoading.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Xml.Linq;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// A MonoBehaviour that is reached through Instance and kept alive across scene loads.
/// </summary>
public class CrossPromotion : MonoBehaviour
{
    public static string testURL = "https://www.google.com/";
    /// <summary>
    /// The response should be XML whose first child element is named path; its text becomes the
    /// base of xmlURL.
    /// </summary>
    public static string assetsPathXML = "https://www.promo-content.example/content/HiddenObjectsV2/AssetbundlesPath.xml";
    /// <summary>
    /// Built in CheckAssetsAtPath as path + "Android/" + applicationID + "/CrossPromotionData.xml".
    /// It keeps its earlier value when the path response has no usable path element.
    /// </summary>
    public static string xmlURL;
    /// <summary>
    /// The version of the last fully downloaded data, saved under the CrossPromotionVersion key.
    /// When the remote XML has the same version, the download is skipped and the cache is used.
    /// </summary>
    public static int version;
    public static bool crossPromotionLoaded = false;
    private static CrossPromotion instance;
    /// <summary>
    /// Used twice: the remote XML must list at least this many apps other than this one, and the
    /// remote and cache loaders cap crossPromotionData at this count.
    /// </summary>
    private int numberOfApplications = 10;
    private int numberOfCovers = 3;
    public static bool loadingFinished = false;
    public static float timeToDownloadXML = 2f;
    /// <summary>
    /// A time budget in seconds that CheckTime counts down. GetCrossPromotionData also checks it
    /// around each image download.
    /// </summary>
    public static float timeToDownloadIcons = 22f;
    public static float progress = 0f; //Loading progress variable (0 = 0%, 1 = 100%)
    /// <summary>
    /// The progress added per loaded image. With 10 apps and 3 covers it is 1/13, about 0.077.
    /// </summary>
    private float progressStep = 0f;

    /// <summary>
    /// Looks up the scene object once and then reuses it. It returns null if no CrossPromotion
    /// object exists.
    /// </summary>
    public static CrossPromotion Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CrossPromotion)) as CrossPromotion;
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Keeps the coroutines and lists alive when scenes change.
        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        // On first run, saves the current version value so later runs have a stored value to
        // compare against.
        if (PlayerPrefs.HasKey("CrossPromotionVersion"))
        {
            CrossPromotion.version = PlayerPrefs.GetInt("CrossPromotionVersion");
        }
        else
        {
            PlayerPrefs.SetInt("CrossPromotionVersion", version);
            PlayerPrefs.Save();
        }

        StartCoroutine("CheckAssetsAtPath");
    }

    /// <summary>
    /// Subtracts the frame time from the budget each frame. It stops as soon as any loader sets
    /// loadingFinished.
    /// </summary>
    private IEnumerator CheckTime()
    {
        while (timeToDownloadIcons > 0 && !loadingFinished)
        {
            timeToDownloadIcons -= Time.deltaTime;

            yield return null;
        }

        // The budget ran out before loading finished. The download coroutine is stopped by name,
        // and the cached copy is loaded in its place.
        if (!loadingFinished)
        {
            //Time is up: stop the download, so that only the cache load finishes the loading
            StopCoroutine("GetCrossPromotionData");
            StartCoroutine("LoadCrossPromotionDataFromCache");
        }
    }

    /// <summary>
    /// Fetches the path XML that gives the base folder for this app's data. Whatever the result, it
    /// then starts the download and the timer.
    /// </summary>
    private IEnumerator CheckAssetsAtPath()
    {
        using WWW www = new WWW(assetsPathXML);

        // Polls once per frame until the request completes, whether it succeeds or fails.
        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (www.error == null)
        {
            if (www.isDone)
            {
                string response = www.text;
                //A page that is no XML (e.g. a Wi-Fi login page) counts as one without a path
                XElement xmlAssets = new XElement("root");
                // A response that fails to parse keeps the empty root, so count is 0 and xmlURL is
                // left unchanged.
                try
                {
                    xmlAssets = XElement.Parse(response);
                }
                catch (XmlException)
                {
                }
                IEnumerable<XElement> elementsAssets = xmlAssets.Elements();
                int count = elementsAssets.Count();
                
                // Only the first child is checked. For example, <root><path>B/</path></root> sets
                // xmlURL to "B/Android/" + applicationID + "/CrossPromotionData.xml".
                if (count > 0 && elementsAssets.ElementAt(0).Name.ToString().Equals("path"))
                {
                    CrossPromotion.xmlURL = elementsAssets.ElementAt(0).Value;
                    CrossPromotion.xmlURL += "Android/" + GlobalVariables.applicationID + "/CrossPromotionData.xml";
                }
            }
        }

        // Started by name so that CheckTime can stop it with StopCoroutine(string).
        StartCoroutine("GetCrossPromotionData");
        StartCoroutine("CheckTime");
    }

    /// <summary>
    /// Downloads the promotion XML and every icon and cover it lists, reusing images already on
    /// disk. On any failure or timeout it hands over to the cache loader or the resources loader.
    /// It saves the XML and the new version only after the whole loop succeeds.
    /// </summary>
    private IEnumerator GetCrossPromotionData()
    {
        // The lists are created here, before the first yield. The cache and resources loaders only
        // call Clear on them, so they rely on this running first.
        crossPromotionData = new List<CrossPromotionData>();
        coversCrossPromotionData = new List<CrossPromotionData>();

        using WWW www = new WWW(xmlURL); //Load XML with this app promotion!

        yield return www;

        if (string.IsNullOrEmpty(www.error)) //If there is no error, the XML is loaded successfully!
        {
            string response = www.text;

            //Convert to XML format
            XmlDocument xml = new XmlDocument();
            // With no resolver set, external DTDs and entities in the downloaded text are not
            // fetched.
            xml.XmlResolver = null;
            xml.LoadXml(response);

            //First get the new version and compare to the existing one.
            //If the version is the same as the stored one, load from cache, otherwise download assets.
            int newVersion = int.Parse(xml.SelectSingleNode("xml").Attributes["version"].Value);

            // An unchanged version means the cached XML and images are current, so nothing more is
            // downloaded.
            if (newVersion == version)
            {
                StartCoroutine("LoadCrossPromotionDataFromCache");
                yield break;
            }
            
            // Base folders for the images. "Android/" and the file extension are appended per app
            // below.
            string iconsPath = xml.SelectSingleNode("xml").Attributes["icon_path"].Value; //folder path for icons
            string coversPath = xml.SelectSingleNode("xml").Attributes["cover_path"].Value; //folder path for covers

            XmlNodeList xnl = xml.SelectNodes("/xml/app");

            // Fewer app nodes than numberOfApplications goes straight to the bundled data, not the
            // cache.
            if (xnl.Count >= numberOfApplications)
            {
                //Check if there is the minimum array of icons
                progressStep = 1.0f / (numberOfApplications + numberOfCovers);

                // Counts apps other than this one. The query part after '?' has its first three
                // characters dropped, so "id=com.example.game" gives "com.example.game", which is
                // then compared with applicationID.
                int applicationsCount = 0;
                for (int c = 0; c < xnl.Count; c++)
                {
                    XmlNode xnf = xnl[c];
                    CrossPromotionData cpd = new CrossPromotionData();
                    cpd.link = xnf.SelectSingleNode("link_android").InnerText;
                    string[] linkSplit = cpd.link.Split('?');
                    string appId = linkSplit[1].Substring(3);

                    if (!appId.Contains(GlobalVariables.applicationID))
                    {
                        applicationsCount++;
                    }
                }

                // If one of 10 listed apps is this one, the count is 9 and the bundled data is
                // used instead.
                if (applicationsCount < numberOfApplications)
                {
                    LoadFromResources();
                    yield break;
                }
            }
            else
            {
                LoadFromResources();
                yield break;
            }

            // Each node yields two entries, one holding the icon and one holding the cover. Both
            // get the same link and title translations.
            for (int i = 0; i < xnl.Count; i++)
            {
                CrossPromotionData cpData = new CrossPromotionData();
                CrossPromotionData cpcData = new CrossPromotionData();
                cpData.appNameTranslations = new Dictionary<string, string>();
                cpcData.appNameTranslations = new Dictionary<string, string>();

                XmlNode xnf = xnl[i];
                string icon = xnf.SelectSingleNode("icon").InnerText; //icon name
                string cover = xnf.SelectSingleNode("cover").InnerText; //cover name

                cpData.link = xnf.SelectSingleNode("link_android").InnerText; //game link
                cpcData.link = xnf.SelectSingleNode("link_android").InnerText; //game link

                string iconAsset = iconsPath + "Android/" + icon + ".png"; //icon name
                string coverAsset = coversPath + "Android/" + cover + ".jpg"; //cover name

                string[] urlFinishSplit = cpData.link.Split('?');
                string urlFinishId = urlFinishSplit[1].Substring(3);
                // Skips the entry for this app itself, using the same id extraction as the count
                // above.
                if (urlFinishId.Contains(GlobalVariables.applicationID))
                {
                    continue;
                }

                // Cached images are found by file name only. An image whose name is unchanged is
                // never downloaded again, even when the version changes.
                if (File.Exists(Application.persistentDataPath + "/Icons/" + icon + ".png"))
                {
                    //Exists on cache
                    byte[] icon_bytes = File.ReadAllBytes(Application.persistentDataPath + "/Icons/" + icon + ".png");
                    // The 2x2 size is only a starting size; LoadImage resizes the texture to the
                    // decoded image.
                    Texture2D icon_texture = new Texture2D(2, 2);
                    icon_texture.LoadImage(icon_bytes);
                    cpData.appIcon = icon_texture;
                    progress += progressStep;
                }
                else
                {
                    //Download icon
                    using WWW download_icon = new WWW(Uri.EscapeUriString(iconAsset));

                    // Waits for the download only while time remains. Once the budget is spent,
                    // control passes to the cache loader.
                    if (timeToDownloadIcons > 0f)
                    {
                        yield return download_icon;
                    }

                    if (timeToDownloadIcons <= 0f)
                    {
                        StartCoroutine("LoadCrossPromotionDataFromCache");
                        yield break;
                    }

                    // A single failed image abandons the whole remote load. The cache loader
                    // clears whatever entries were already built.
                    if (string.IsNullOrEmpty(download_icon.error))
                    {
                        cpData.appIcon = download_icon.texture;
                        progress += progressStep;
                    }
                    else
                    {
                        StartCoroutine("LoadCrossPromotionDataFromCache");
                        yield break;
                    }

                    if (!Directory.Exists(Application.persistentDataPath + "/Icons"))
                    {
                        Directory.CreateDirectory(Application.persistentDataPath + "/Icons");
                    }

                    // Saves the raw bytes under the icon name, which the cache loader and later
                    // runs look up.
                    File.WriteAllBytes(Application.persistentDataPath + "/Icons/" + icon + ".png", download_icon.bytes);
                }

                // An empty cover name means the app has only an icon, so no cover is loaded or
                // listed.
                if (cover != string.Empty)
                {
                    if (File.Exists(Application.persistentDataPath + "/Covers/" + cover + ".jpg"))
                    {
                        //Exists on cache
                        byte[] cover_bytes = File.ReadAllBytes(Application.persistentDataPath + "/Covers/" + cover + ".jpg");
                        Texture2D cover_texture = new Texture2D(2, 2);
                        cover_texture.LoadImage(cover_bytes);
                        cpcData.appIcon = cover_texture;
                        progress += progressStep;
                    }
                    else
                    {
                        //Download cover
                        using WWW download_cover = new WWW(Uri.EscapeUriString(coverAsset));

                        if (timeToDownloadIcons > 0f)
                        {
                            yield return download_cover;
                        }

                        if (timeToDownloadIcons <= 0f)
                        {
                            StartCoroutine("LoadCrossPromotionDataFromCache");
                            yield break;
                        }

                        if (string.IsNullOrEmpty(download_cover.error))
                        {
                            cpcData.appIcon = download_cover.texture;
                            progress += progressStep;
                        }
                        else
                        {
                            StartCoroutine("LoadCrossPromotionDataFromCache");
                            yield break;
                        }

                        if (!Directory.Exists(Application.persistentDataPath + "/Covers"))
                        {
                            Directory.CreateDirectory(Application.persistentDataPath + "/Covers");
                        }

                        File.WriteAllBytes(Application.persistentDataPath + "/Covers/" + cover + ".jpg", download_cover.bytes);
                    }
                }

                // Titles are keyed by each language node's id attribute. A repeated id makes
                // Dictionary.Add throw.
                XmlNodeList list = xnf.SelectNodes("gameTitle/language");

                for (int j = 0; j < list.Count; j++)
                {
                    XmlNode xn = list[j];
                    cpData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
                    cpcData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
                }
                
                // Icon entries stop at numberOfApplications, while covers are added for every app
                // that has one.
                if (crossPromotionData.Count < numberOfApplications)
                {
                    crossPromotionData.Add(cpData);
                }
                
                if (cover != string.Empty)
                {
                    coversCrossPromotionData.Add(cpcData);
                }
            }

            if (!Directory.Exists(Application.persistentDataPath + "/DataXML"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/DataXML");
            }
            
            // The XML is written only after every image in the loop has loaded, so the cache
            // loader can find its images on disk.
            File.WriteAllBytes(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml", www.bytes);

            // The version is stored last. A run that stops earlier keeps the old version, so the
            // next start downloads again.
            PlayerPrefs.SetInt("CrossPromotionVersion", newVersion);
            PlayerPrefs.Save();

            crossPromotionLoaded = true;
        }
        else
        {
            StartCoroutine("LoadCrossPromotionDataFromCache");
            yield break;
        }

        //Once all data is downloaded, this variable determines that cross promotion has finished.
        loadingFinished = true;
        // Any earlier exit hands the finishing steps to another loader, so these run only on full
        // remote success.
        progress = 1f; //100% of the loading process

		if(ZenvirixCMS.Instance.fakeLoadingReady)
		{
            ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
		}
		else
		{
            ZenvirixCMSBinding.sendMessage("HideLoading");
		}
    }

    /// <summary>
    /// Rebuilds both lists from the saved XML and the cached images, without checking the version.
    /// If the XML file or any image is missing, it switches to the bundled data.
    /// </summary>
    private IEnumerator LoadCrossPromotionDataFromCache()
    {
        if(File.Exists(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml"))
        {
            // Discards any partial entries left by an abandoned download.
            crossPromotionData.Clear();
            coversCrossPromotionData.Clear();
            string response = File.ReadAllText(Application.persistentDataPath + "/DataXML/CrossPromotionData.xml");

            //Convert to XML format
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(response);

            XmlNodeList xnl = xml.SelectNodes("/xml/app");

            progressStep = 1.0f / (numberOfApplications + numberOfCovers);
            
            for (int i = 0; i < xnl.Count; i++)
            {
                CrossPromotionData cpData = new CrossPromotionData();
                CrossPromotionData cpcData = new CrossPromotionData();
                cpData.appNameTranslations = new Dictionary<string, string>();
                cpcData.appNameTranslations = new Dictionary<string, string>();
                
                XmlNode xnf = xnl[i];
                
                cpData.link = xnf.SelectSingleNode("link_android").InnerText; //game link
                cpcData.link = xnf.SelectSingleNode("link_android").InnerText; //game link
                
                // Unlike the remote loader, this matches applicationID anywhere in the link, not
                // just in the extracted id.
                if (cpData.link.Contains(GlobalVariables.applicationID))
                {
                    continue;
                }

                string icon = xnf.SelectSingleNode("icon").InnerText; //icon name
                string cover = xnf.SelectSingleNode("cover").InnerText; //cover name

                if (File.Exists(Application.persistentDataPath + "/Icons/" + icon + ".png"))
                {
                    //Exists on cache
                    byte[] icon_bytes = File.ReadAllBytes(Application.persistentDataPath + "/Icons/" + icon + ".png");
                    Texture2D icon_texture = new Texture2D(2, 2);
                    icon_texture.LoadImage(icon_bytes);
                    cpData.appIcon = icon_texture;
                    progress += progressStep;
                }
                else
                {
                    // One missing icon drops the whole cache result. LoadFromResources clears the
                    // lists again.
                    LoadFromResources();
                    yield break;
                }

                if(cover != string.Empty)
                {
                    if (File.Exists(Application.persistentDataPath + "/Covers/" + cover + ".jpg"))
                    {
                        //Exists on cache
                        byte[] cover_bytes = File.ReadAllBytes(Application.persistentDataPath + "/Covers/" + cover + ".jpg");
                        Texture2D cover_texture = new Texture2D(2, 2);
                        cover_texture.LoadImage(cover_bytes);
                        cpcData.appIcon = cover_texture;
                        progress += progressStep;
                    }
                    else
                    {
                        LoadFromResources();
                        yield break;
                    }
                }
                
                XmlNodeList list = xnf.SelectNodes("gameTitle/language");
                
                for (int j = 0; j < list.Count; j++)
                {
                    XmlNode xn = list[j];
                    cpData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
                    cpcData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
                }
                
                // Applies the same cap as the remote loader, so the cache gives the same count of
                // icon entries.
                if (crossPromotionData.Count < numberOfApplications)
                {
                    crossPromotionData.Add(cpData);
                }
                
                if (cover != string.Empty)
                {
                    coversCrossPromotionData.Add(cpcData);    
                }
            }
            
            // Marks the data as loaded only when every listed image was found.
            crossPromotionLoaded = true;
            loadingFinished = true;
            progress = 1f;

			if(ZenvirixCMS.Instance.fakeLoadingReady)
			{
                ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
			}
			else
			{
                ZenvirixCMSBinding.sendMessage("HideLoading");
			}
        }
        else
        {
            LoadFromResources();
        }

        yield return null;
    }

    /// <summary>
    /// Loads the bundled XML from Resources and takes the images from Resources folders by name,
    /// with no extension. It runs synchronously and is the last fallback.
    /// </summary>
    private void LoadFromResources()
    {
        crossPromotionData.Clear();
        coversCrossPromotionData.Clear();

        TextAsset textAsset = (TextAsset)Resources.Load("CrossPromotion/CrossPromotionData");

        //Convert to XML format
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(textAsset.text);

        XmlNodeList xnl = xml.SelectNodes("/xml/app");
        // The step is per app node, for example 1/12 for 12 nodes. The skipped entry for this app
        // adds nothing, so the total falls short until progress is set to 1 below.
        progressStep = 1.0f / xnl.Count;

        for (int i = 0; i < xnl.Count; i++)
        {
            CrossPromotionData cpData = new CrossPromotionData();
            CrossPromotionData cpcData = new CrossPromotionData();
            cpData.appNameTranslations = new Dictionary<string, string>();
            cpcData.appNameTranslations = new Dictionary<string, string>();

            XmlNode xnf = xnl[i];

            cpData.link = xnf.SelectSingleNode("link_android").InnerText; //game link
            cpcData.link = xnf.SelectSingleNode("link_android").InnerText; //game link

            if (cpData.link.Contains(GlobalVariables.applicationID))
            {
                continue;
            }

            string icon = xnf.SelectSingleNode("icon").InnerText; //icon name
            string cover = xnf.SelectSingleNode("cover").InnerText; //cover name

            // Resources.Load returns null here if no texture has that name.
            Texture2D iconTexture = Resources.Load("CrossPromotion/OfflineIcons/" + icon) as Texture2D;
            // An empty texture stands in for apps without a cover. Such entries are never added to
            // the covers list anyway.
            Texture2D coverTexture = new Texture2D(0, 0);

            if (cover != string.Empty)
            {
                coverTexture = Resources.Load("CrossPromotion/OfflineCovers/" + cover) as Texture2D;
            }
            
            cpData.appIcon = iconTexture;
            cpcData.appIcon = coverTexture;
            
            XmlNodeList xnAppName = xnf.SelectNodes("gameTitle/language");
            
            for (int j = 0; j < xnAppName.Count; j++)
            {
                XmlNode xn = xnAppName[j];
                cpData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
                cpcData.appNameTranslations.Add(xn.Attributes["id"].Value, xn.InnerText);
            }

            // Unlike the other loaders, this one does not cap the bundled list at
            // numberOfApplications.
            crossPromotionData.Add(cpData);
            
            if (cover != string.Empty)
            {
                coversCrossPromotionData.Add(cpcData);    
            }
            
            progress += progressStep;
        }

        loadingFinished = true;
        progress = 1f;

		if(ZenvirixCMS.Instance.fakeLoadingReady)
		{
			ZenvirixCMSBinding.sendMessage("ShowStartInterstitial###1");
		}
		else
		{
			ZenvirixCMSBinding.sendMessage("HideLoading");
		}
    }
    
    /// <summary>
    /// Icon entries, one per promoted app other than this one. The remote and cache loaders cap the
    /// count at numberOfApplications.
    /// </summary>
    public List<CrossPromotionData> crossPromotionData;
    /// <summary>
    /// Cover entries, only for apps whose XML gives a non-empty cover name.
    /// </summary>
    public List<CrossPromotionData> coversCrossPromotionData;
    public static string appleID;
}
