/*
 * Holds the game's shared state in static fields and loads it when the component awakes. Awake
 * resets per-session values, allocates the arrays the parser fills, and calls
 * ParseXMLForStarValues, which reads tuning values and the world/level layout from a Resources XML
 * and restores level progress from PlayerPrefs. Awake then restores tutorials, purchases, story
 * lists and conditions from PlayerPrefs. The Save methods write those lists back in the same comma
 * or '#' formats that Awake splits. Android calls go through the current activity inside try
 * blocks that swallow failures, and several values (store flag, version code, ad app ID, placement
 * IDs) change only through the public setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Xml;
using UnityEngine.Networking;
using GoogleMobileAds.Api;

public class GlobalVariables : MonoBehaviour
{
	public static int selectedWorld;
	public static int selectedLevel;
	public static int lastPlayedWorld;
	public static int lastPlayedLevel;
	public static int lastPlayedStoryWorld;
	public static int lastPlayedStoryLevel;

	public static bool quitGame;

	public static string applicationID;

	/// <summary>
	/// Stores a GameMode value cast to int, and the properties below compare it against those
	/// casts.
	/// </summary>
	public static int gameMode;

	/// <summary>
	/// Members take the values 0 to 10 in order, so Boss is 10, the same number that the star
	/// totals in ParseXMLForStarValues leave out as a level type.
	/// </summary>
	public enum GameMode { Classic, TimeAttack, HiddenPictures, Silhouettes, JumbledWords, Flashlight, SceneParts, FindTheDifference, Mosaic, Memory, Boss }	// Boss = the story levels

	public const int storyMode = (int)GameMode.Boss;
	public static bool isStoryMode { get { return gameMode == storyMode; } }
	public static bool isMemoryGame { get { return gameMode == (int)GameMode.Memory; } }
	public static bool isScrambledWords { get { return gameMode == (int)GameMode.JumbledWords; } }

	// 1 = normal
	// 2 = time attack

	public static int hiddenObjectsNumber;
	/// <summary>
	/// The three counts come from three separate XML nodes: the general one, the pictures one and
	/// the scene-parts one.
	/// </summary>
	public static int numberOfOfferedObjectsForSearching;
	public static int numberOfOfferedObjectsForSearching2;
	public static int numberOfOfferedObjectsForSearching3;
	public static float hintCountDownTime;
	public static float timeAttackModeTime;
	public static string lastTwoObjects;

	public static int basicPointsValue;
	public static int hintCost;
	public static int coins;
	public static int maxBonusMultiplier;
	public static int bonusTime;
	public static int coinsForWatchedVideo;
	public static int coinsForFacebookPageLike;

	/// <summary>
	/// Each array holds the five thresholds star1 to star5 of the XML level node with ID 1 to 5 in
	/// turn; Awake allocates them before parsing because the parser writes into them by index.
	/// </summary>
	public static int[] starValuesLevel1;
	public static int[] starValuesLevel2;
	public static int[] starValuesLevel3;
	public static int[] starValuesLevel4;
	public static int[] starValuesLevel5;

	/// <summary>
	/// Filled in order star1 to star5 from the fillstarcoins node; coinsInappValues holds small,
	/// medium and large in that order.
	/// </summary>
	public static int[] fillStarPrices;
	public static int[] coinsInappValues;
	public static bool hasInapps;
	/// <summary>
	/// Awake allocates three entries, and that length decides how many comma-separated values the
	/// parser reads.
	/// </summary>
	public static int[] hiddenObjectsByDifficulty;
	/// <summary>
	/// One list per world node, indexed first by world and then by level; types, flips, locations,
	/// story XML names and difficulties come from the XML, while points and stars come from
	/// PlayerPrefs.
	/// </summary>
	public static List<int>[] levelTypes;
	public static List<int>[] levelFlipes;
	public static List<int>[] levelLocations;
	public static List<int>[] levelPoints;
	/// <summary>
	/// A value of -1 marks a level that is not open yet, 0 one that is open with no stars, and a
	/// positive value the stars earned.
	/// </summary>
	public static List<int>[] levelStars;
	public static List<int>[] levelStarsDifficulty;
	public static List<string>[] storyLevelXmls;
	/// <summary>
	/// Star total needed before the first level of each world is opened; world 0 is never checked.
	/// </summary>
	public static int[] worldRequirements;

	/// <summary>
	/// Empty, or for example "2_1#0_1" when world 2 was opened during parsing, with
	/// playWorldUnlockedOnStart set to true alongside it.
	/// </summary>
	public static string worldLevelUnlock;
	public static bool alreadyEnteredLevelSelectPhase;
	public static bool playLoadingDepartAnimation;
	public static string sceneToLoad;

	public static int totalPlayerStars;

	//ovo se koristi za prvi level kao tutorijal text u igri
	public static bool oneLevelFinished;

	public static bool notificationsOn;

	public static bool tutorialCompletedRegular;
	public static bool tutorialCompletedTimeAttack;
	public static bool tutorialCompletedPictures;
	public static bool tutorialCompletedSilhouettes;
	public static bool tutorialCompletedAnagram;
	public static bool tutorialCompletedFlashlight;
	public static bool tutorialCompletedSceneParts;
	public static bool tutorialCompletedFindTheDifference;
	public static bool tutorialCompletedMosaicGame;
	public static bool tutorialCompletedMemoryGame;
	public static bool firstStoryCompleted;

	public static bool isTablet;

	public static bool isAmazon;

	public static int gameVersionFromXML;
	public static int gameVersionCode;
    public static bool removeAdsBought;
    public static bool coinsPack2PlusRABought;
    public static bool coinsPack3PlusRABought;
    public static bool playWorldUnlockedOnStart;
	public static bool anyInappBought;
	/// <summary>
	/// Keeps this initial value until SetNativePlacementID or SetPauseNativePlacementID replaces
	/// it.
	/// </summary>
	public static string nativeAdPlacementID = "11111111";
	public static string pauseNativeAdPlacementID = "11111111";

	public static int locationIndex;
	public static int assetBundleToDownloadIndex;

	/// <summary>
	/// Parallel lists: SaveStoryLocationsAndXmls reads choiceXmlNames with the indices of
	/// storyLocations, so both must grow together.
	/// </summary>
	public static List<string> storyLocations;
	public static List<string> choiceXmlNames;
	/// <summary>
	/// Collects the raw location field of each XML level whose location contains '!', in XML order.
	/// </summary>
	public static List<string> possibleStoryLocationsFromXml;

	public static string mainCharacterName;
	public static bool returnedFromGameplay;

	public GameObject[] listOfGameplayIcons;

	public static List<string> listOfConditions;

	public static bool isInternetAvailable;

	public static List<string> completedStoryXMLs;

	public static string adMobAppId;

	// the 'static' part ensures only one Script within the scene
	public static GlobalVariables globalVariables;

	// Function to make Script persist between scenes
	void Awake()
	{
		// Every static is reset each time Awake runs, so a second instance reloads all state even
		// though globalVariables keeps the first one.
		assetBundleToDownloadIndex = -1;
		// disables the sleep time
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		quitGame = false;
		sceneToLoad = String.Empty;
		alreadyEnteredLevelSelectPhase = false;
		playLoadingDepartAnimation = false;

		selectedLevel = 0;
		selectedWorld = 0;
		lastPlayedWorld = 0;
		lastPlayedLevel = 0;
		lastTwoObjects = string.Empty;
		// These arrays must exist before ParseXMLForStarValues runs, because it assigns their
		// elements and never creates them.
		starValuesLevel1 = new int[5];
		starValuesLevel2 = new int[5];
		starValuesLevel3 = new int[5];
		starValuesLevel4 = new int[5];
		starValuesLevel5 = new int[5];
		fillStarPrices = new int[5];
		coinsInappValues = new int[3];
		hiddenObjectsByDifficulty = new int[3];

		applicationID = Application.identifier;

		// Created before parsing, because the parser appends story locations to it.
		possibleStoryLocationsFromXml = new List<string>();

		// Any missing XML node or attribute, or any value that does not parse, throws here, and
		// then none of the Awake steps below run.
		ParseXMLForStarValues();

		adMobAppId = String.Empty;

		// On first launch the rating keys start at 0; on each later launch SecondEnter is set to 7
		// once and then left alone.
		if (!PlayerPrefs.HasKey("AlreadyRated"))
		{
			PlayerPrefs.SetInt("AlreadyRated", 0);
			PlayerPrefs.SetInt("SecondEnter", 0);
			PlayerPrefs.SetInt("Rate1", 0);
			PlayerPrefs.SetInt("Rate2", 0);
			PlayerPrefs.SetInt("Rate3", 0);
			PlayerPrefs.Save();
		}
		else
		{
			if (PlayerPrefs.GetInt("SecondEnter") != 7)
			{
				PlayerPrefs.SetInt("SecondEnter", 7);
				PlayerPrefs.Save();
			}
		}

		// First launch turns notifications on and stores 1; any other stored value than 1 turns
		// them off.
		if (!PlayerPrefs.HasKey("NotificationsOn"))
		{
			notificationsOn = true;
			PlayerPrefs.SetInt("NotificationsOn", 1);
			PlayerPrefs.Save();
		}
		else
		{
			if (PlayerPrefs.GetInt("NotificationsOn") == 1)
			{
				notificationsOn = true;
			}
			else
			{
				notificationsOn = false;
			}
		}

		if (!PlayerPrefs.HasKey("AlreadyLiked"))
		{
			PlayerPrefs.SetInt("AlreadyLiked", 0);
			PlayerPrefs.Save();
		}

		// A missing key gives -1 for both the story world and the story level.
		if (PlayerPrefs.HasKey("LastPlayedStoryWorld"))
		{
			lastPlayedStoryWorld = PlayerPrefs.GetInt("LastPlayedStoryWorld");
		}
		else
		{
			//not in story
			lastPlayedStoryWorld = -1;
		}

		if (PlayerPrefs.HasKey("LastPlayedStoryLevel"))
		{
			lastPlayedStoryLevel = PlayerPrefs.GetInt("LastPlayedStoryLevel");
		}
		else
		{
			//not in story
			lastPlayedStoryLevel = -1;
		}

		isTablet = IsTablet();
		oneLevelFinished = false;

		// Only the first instance is kept in globalVariables, and DontDestroyOnLoad keeps this
		// component's GameObject across scene loads.
		if (globalVariables == null)
		{
			globalVariables = this;
		}

		DontDestroyOnLoad(this);

		// Each tutorial flag depends only on whether its key exists, not on its value, and this
		// code only ever sets the flags to true.
		if (PlayerPrefs.HasKey("TutorialCompletedRegular"))
		{
			tutorialCompletedRegular = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedTimeAttack"))
		{
			tutorialCompletedTimeAttack = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedPictures"))
		{
			tutorialCompletedPictures = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedSilhouettes"))
		{
			tutorialCompletedSilhouettes = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedAnagram"))
		{
			tutorialCompletedAnagram = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedFlashlight"))
		{
			tutorialCompletedFlashlight = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedSceneParts"))
		{
			tutorialCompletedSceneParts = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedFindTheDifference"))
		{
			tutorialCompletedFindTheDifference = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedMosaicGame"))
		{
			tutorialCompletedMosaicGame = true;
		}
		if (PlayerPrefs.HasKey("TutorialCompletedMemoryGame"))
		{
			tutorialCompletedMemoryGame = true;
		}

		if (PlayerPrefs.HasKey("FirstStoryCompleted"))
		{
			firstStoryCompleted = true;
		}

		// Only the stored value 17 counts as bought; it also stores the marker string that the
		// next block reads, so that block then keeps anyInappBought true.
		if (!PlayerPrefs.HasKey("RemoveAds"))
		{
			removeAdsBought = false;
		}
        else
        {
            if (PlayerPrefs.GetInt("RemoveAds") == 17)
            {
                removeAdsBought = true;
				anyInappBought = true;
				PlayerPrefs.SetString("AnyInappBought", "jeste");
				PlayerPrefs.Save();
			}
        }

		// A missing key stores "0"; only the exact marker string sets anyInappBought to true.
		if (!PlayerPrefs.HasKey("AnyInappBought"))
		{
			anyInappBought = false;
			PlayerPrefs.SetString("AnyInappBought", "0");
			PlayerPrefs.Save();
		}
		else
		{
			if (PlayerPrefs.GetString("AnyInappBought") == "jeste")
			{
				anyInappBought = true;
			}
			else
			{
				anyInappBought = false;
			}
		}

		// The empty string is checked first because splitting "" on ',' yields one empty entry
		// instead of an empty list.
		if (!PlayerPrefs.HasKey("StoryLocations"))
		{
			storyLocations = new List<string>();
			choiceXmlNames = new List<string>();
			PlayerPrefs.SetString("StoryLocations", String.Empty);
			PlayerPrefs.SetString("ChoiceXmls", String.Empty);
			PlayerPrefs.Save();
		}
		else
		{
			if (PlayerPrefs.GetString("StoryLocations") == String.Empty)
			{
				storyLocations = new List<string>();
				choiceXmlNames = new List<string>();
			}
			else
			{
				// Both strings are split on the same comma, so no location or XML name may contain
				// a comma, or the two lists will drift apart.
				storyLocations = PlayerPrefs.GetString("StoryLocations").Split(',').ToList();
				choiceXmlNames = PlayerPrefs.GetString("ChoiceXmls").Split(',').ToList();
			}
		}

		returnedFromGameplay = false;

		// Handled like the story lists: a missing key or an empty value gives an empty list.
		if (!PlayerPrefs.HasKey("Conditions"))
		{
			listOfConditions = new List<string>();
			PlayerPrefs.SetString("Conditions", string.Empty);
			PlayerPrefs.Save();
		}
		else
		{
			if (PlayerPrefs.GetString("Conditions") == String.Empty)
			{
				listOfConditions = new List<string>();
			}
			else
			{
				listOfConditions = PlayerPrefs.GetString("Conditions").Split(',').ToList();
			}
		}

		if (!PlayerPrefs.HasKey("CompletedXMLs"))
		{
			completedStoryXMLs = new List<string>();
			PlayerPrefs.SetString("CompletedXMLs", string.Empty);
			PlayerPrefs.Save();
		}
		else
		{
			// RemoveEmptyEntries turns a stored "" into an empty list and drops any empty entries
			// between commas.
			List<string> savedCompletedXMLs = PlayerPrefs.GetString("CompletedXMLs").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
			completedStoryXMLs = new List<string>();
			completedStoryXMLs.AddRange(savedCompletedXMLs);
		}

		// These requests swallow every failure, so in the editor or off Android isAmazon and
		// adMobAppId keep their defaults and isInternetAvailable becomes false.
		SetPlacementIDFromNative();
		SetIsAmazonFromNative();
		SetAdMobAppIDFromNative();
		SetInternetVariable();
	}

	/// <summary>
	/// Joins the names with commas without a leading one, for example ["a","b"] gives "a,b" and an
	/// empty list gives "", which Awake reads back as an empty list.
	/// </summary>
	public void SaveCompletedStoryXMLs()
	{
		string completedXMLs = string.Empty;
		for (int i = 0; i < completedStoryXMLs.Count; i++)
		{
			if (i == 0)
			{
				completedXMLs += completedStoryXMLs[i];
			}
			else
			{
				completedXMLs += "," + completedStoryXMLs[i];
			}
		}
		PlayerPrefs.SetString("CompletedXMLs", completedXMLs);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loops over storyLocations.Count, so choiceXmlNames needs at least that many entries or
	/// indexing throws; the output is two comma lists with matching positions.
	/// </summary>
	public void SaveStoryLocationsAndXmls()
	{
		string locations = String.Empty;
		string xmls = String.Empty;
		for (int i = 0; i < storyLocations.Count; i++)
		{
			if (i == 0)
			{
				locations += storyLocations[i];
				xmls += choiceXmlNames[i];
			}
			else
			{
				locations += "," + storyLocations[i];
				xmls += "," + choiceXmlNames[i];
			}
		}

		PlayerPrefs.SetString("StoryLocations", locations);
		PlayerPrefs.SetString("ChoiceXmls", xmls);
		PlayerPrefs.Save();
	}

	public void ParseXMLForStarValues()
	{
		// Reads the WorldLevelStarsPoints text asset from Resources; a missing asset leaves
		// textAsset null and the next line throws.
		TextAsset textAsset = (TextAsset)Resources.Load("WorldLevelStarsPoints");
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.LoadXml(textAsset.text);
		XmlNodeList nodes = xmldoc.SelectNodes("levelstarspoints/level");

		int levelIndex;

		// IDs 1 to 5 fill the matching threshold array and any other ID is ignored; a repeated ID
		// overwrites the values of the earlier node.
		foreach (XmlNode node in nodes)
		{
			levelIndex = int.Parse((node.Attributes["ID"]).Value);

			switch (levelIndex)
			{
				case 1:
					starValuesLevel1[0] = int.Parse((node.Attributes["star1"]).Value);
					starValuesLevel1[1] = int.Parse((node.Attributes["star2"]).Value);
					starValuesLevel1[2] = int.Parse((node.Attributes["star3"]).Value);
					starValuesLevel1[3] = int.Parse((node.Attributes["star4"]).Value);
					starValuesLevel1[4] = int.Parse((node.Attributes["star5"]).Value);
					break;
				case 2:
					starValuesLevel2[0] = int.Parse((node.Attributes["star1"]).Value);
					starValuesLevel2[1] = int.Parse((node.Attributes["star2"]).Value);
					starValuesLevel2[2] = int.Parse((node.Attributes["star3"]).Value);
					starValuesLevel2[3] = int.Parse((node.Attributes["star4"]).Value);
					starValuesLevel2[4] = int.Parse((node.Attributes["star5"]).Value);
					break;
				case 3:
					starValuesLevel3[0] = int.Parse((node.Attributes["star1"]).Value);
					starValuesLevel3[1] = int.Parse((node.Attributes["star2"]).Value);
					starValuesLevel3[2] = int.Parse((node.Attributes["star3"]).Value);
					starValuesLevel3[3] = int.Parse((node.Attributes["star4"]).Value);
					starValuesLevel3[4] = int.Parse((node.Attributes["star5"]).Value);
					break;
				case 4:
					starValuesLevel4[0] = int.Parse((node.Attributes["star1"]).Value);
					starValuesLevel4[1] = int.Parse((node.Attributes["star2"]).Value);
					starValuesLevel4[2] = int.Parse((node.Attributes["star3"]).Value);
					starValuesLevel4[3] = int.Parse((node.Attributes["star4"]).Value);
					starValuesLevel4[4] = int.Parse((node.Attributes["star5"]).Value);
					break;
				case 5:
					starValuesLevel5[0] = int.Parse((node.Attributes["star1"]).Value);
					starValuesLevel5[1] = int.Parse((node.Attributes["star2"]).Value);
					starValuesLevel5[2] = int.Parse((node.Attributes["star3"]).Value);
					starValuesLevel5[3] = int.Parse((node.Attributes["star4"]).Value);
					starValuesLevel5[4] = int.Parse((node.Attributes["star5"]).Value);
					break;
			}
		}

		// Each single-node setting needs its node and attribute; SelectSingleNode returns null for
		// a missing node, and reading Attributes on it throws.
		basicPointsValue = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/basicpoints").Attributes["value"].Value);

		numberOfOfferedObjectsForSearching =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/objectsofferedininterface").Attributes["value"].Value);

		numberOfOfferedObjectsForSearching2 =
			   int.Parse(xmldoc.SelectSingleNode("levelstarspoints/picturesobjectsofferedininterface").Attributes["value"].Value);

		numberOfOfferedObjectsForSearching3 =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/scenepartsobjectsofferedininterface").Attributes["value"].Value);

		hintCountDownTime =
			float.Parse(xmldoc.SelectSingleNode("levelstarspoints/hintbuttonanimationtime").Attributes["value"].Value);

		timeAttackModeTime =
			float.Parse(xmldoc.SelectSingleNode("levelstarspoints/timeattacktime").Attributes["value"].Value);

		hintCost = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/hintcost").Attributes["value"].Value);

		maxBonusMultiplier = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/maxbonusmultiplier").Attributes["value"].Value);

		bonusTime = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/bonustimeduration").Attributes["value"].Value);

		coinsForWatchedVideo = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/coinsforwatchedvideo").Attributes["value"].Value);
		coinsForFacebookPageLike = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/coinsforfacebooklike").Attributes["value"].Value);

		// Taken from the node's inner text, not from a value attribute like the other settings.
		mainCharacterName = xmldoc.SelectSingleNode("levelstarspoints/maincharactername").InnerText;

		fillStarPrices[0] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/fillstarcoins").Attributes["star1"].Value);

		fillStarPrices[1] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/fillstarcoins").Attributes["star2"].Value);

		fillStarPrices[2] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/fillstarcoins").Attributes["star3"].Value);

		fillStarPrices[3] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/fillstarcoins").Attributes["star4"].Value);

		fillStarPrices[4] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/fillstarcoins").Attributes["star5"].Value);

		coinsInappValues[0] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/inapps").Attributes["small"].Value);
		coinsInappValues[1] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/inapps").Attributes["medium"].Value);
		coinsInappValues[2] =
			int.Parse(xmldoc.SelectSingleNode("levelstarspoints/inapps").Attributes["large"].Value);

		hasInapps =
			bool.Parse(xmldoc.SelectSingleNode("levelstarspoints/inapps").Attributes["hasInapps"].Value);

		// Only the first three values are used; fewer than three throws an
		// IndexOutOfRangeException and any extra values are ignored.
		string[] hiddenObjectsByDifficultyStr =
			xmldoc.SelectSingleNode("levelstarspoints/hiddenobjectnumberbydifficulty").Attributes["value"].Value.Split(',');

		for (int i = 0; i < hiddenObjectsByDifficulty.Length; i++)
		{
			hiddenObjectsByDifficulty[i] = int.Parse(hiddenObjectsByDifficultyStr[i]);
		}

		// The XML start value is used only when no Coins key exists yet, and it is saved at once
		// so later launches read the stored balance.
		if (!PlayerPrefs.HasKey("Coins"))
		{
			coins = int.Parse(xmldoc.SelectSingleNode("levelstarspoints/startcoinsnumber").Attributes["value"].Value);
			PlayerPrefs.SetInt("Coins", coins);
			PlayerPrefs.Save();
		}
		else
		{
			coins = PlayerPrefs.GetInt("Coins");
		}

		nodes = xmldoc.SelectNodes("levelstarspoints/world");
		int worldIndex = 0;
		int starsNumber = 0;

		// Each per-world array has one slot per world node, in document order, which is the world
		// index used in the PlayerPrefs keys.
		levelTypes = new List<int>[nodes.Count];
		levelFlipes = new List<int>[nodes.Count];
		levelLocations = new List<int>[nodes.Count];
		levelPoints = new List<int>[nodes.Count];
		levelStars = new List<int>[nodes.Count];
		levelStarsDifficulty = new List<int>[nodes.Count];
		storyLevelXmls = new List<string>[nodes.Count];
		worldRequirements = new int[nodes.Count];

		string[] split;
		string[] splitValues;

		char[] hashSeparator = new char[] { '#' };
		char[] commaSeparator = new char[] { ',' };

		int worldIndexToUnlock = -1;

		foreach (XmlNode node in nodes)
		{
			// Each comma entry is a level with '#' fields: type, location, story XML name, star
			// difficulty, flip; for example "3#5#a#1#0" gives type 3, location 5, XML "a",
			// difficulty 1 and flip 0.
			split = node.Attributes["types"].Value.Split(',');
			levelTypes[worldIndex] = new List<int>();
			levelFlipes[worldIndex] = new List<int>();
			levelLocations[worldIndex] = new List<int>();
			levelStars[worldIndex] = new List<int>();
			levelStarsDifficulty[worldIndex] = new List<int>();
			levelPoints[worldIndex] = new List<int>();
			storyLevelXmls[worldIndex] = new List<string>();

			for (int j = 0; j < split.Length; j++)
			{
				splitValues = split[j].Split(hashSeparator);
				levelTypes[worldIndex].Add(int.Parse(splitValues[0]));
				levelFlipes[worldIndex].Add(int.Parse(splitValues[4]));
				// A location containing '!' is kept whole in possibleStoryLocationsFromXml and
				// stored as location 0 instead of being parsed as a number.
				if (splitValues[1].Split('!').Length > 1)
				{
					levelLocations[worldIndex].Add(0);
					possibleStoryLocationsFromXml.Add(splitValues[1]);
				}
				else
				{
					levelLocations[worldIndex].Add(int.Parse(splitValues[1]));
				}

				storyLevelXmls[worldIndex].Add(splitValues[2]);
				levelStarsDifficulty[worldIndex].Add(int.Parse(splitValues[3]));
			}

			// The first time, every level gets difficulty 0, for example three levels give
			// "0,0,0".
			if (!PlayerPrefs.HasKey("Difficulties_World" + worldIndex.ToString()))
			{
				string difficultiesFilled = string.Empty;

				for (int k = 0; k < split.Length; k++)
				{
					if (k < split.Length - 1)
					{
						difficultiesFilled += "0,";
					}
					else
					{
						difficultiesFilled += "0";
					}
				}

				PlayerPrefs.SetString("Difficulties_World" + worldIndex.ToString(), difficultiesFilled);
				PlayerPrefs.Save();
			}

			// The first time, world 0 opens only its first level, so three levels give
			// "0,0#0,-1#0,-1"; every other world starts with all levels at -1.
			if (!PlayerPrefs.HasKey("StarsPoints_World" + worldIndex.ToString()))
			{
				string levelsFilled = string.Empty;

				for (int i = 0; i < split.Length; i++)
				{
					if (worldIndex == 0)
					{
						if (i < split.Length - 1)
						{
							if (i == 0)
							{
								levelsFilled += "0,0#";
								levelPoints[worldIndex].Add(0);
								levelStars[worldIndex].Add(0);
							}
							else
							{
								levelsFilled += "0,-1#";
								levelPoints[worldIndex].Add(0);
								levelStars[worldIndex].Add(-1);
							}
						}
						else
						{
							levelsFilled += i == 0 ? "0,0" : "0,-1";
							levelPoints[worldIndex].Add(0);
							levelStars[worldIndex].Add(i == 0 ? 0 : -1);
						}
					}
					else
					{
						if (i < split.Length - 1)
						{
							levelsFilled += "0,-1#";
							levelPoints[worldIndex].Add(0);
							levelStars[worldIndex].Add(-1);
						}
						else
						{
							levelsFilled += "0,-1";
							levelPoints[worldIndex].Add(0);
							levelStars[worldIndex].Add(-1);
						}
					}
				}

				PlayerPrefs.SetString("StarsPoints_World" + worldIndex.ToString(), levelsFilled);
				PlayerPrefs.Save();
			}
			else
			{
				// Stored entries are matched to levelTypes by index, so they must not outnumber
				// the XML levels; only positive stars on levels whose type is not 10 add to
				// starsNumber.
				string[] levelEntries = PlayerPrefs.GetString("StarsPoints_World" + worldIndex.ToString()).Split(hashSeparator);

				for (int i = 0; i < levelEntries.Length; i++)
				{
					string[] pointsAndStars = levelEntries[i].Split(commaSeparator);

					levelPoints[worldIndex].Add(int.Parse(pointsAndStars[0]));
					levelStars[worldIndex].Add(int.Parse(pointsAndStars[1]));

					if (int.Parse(pointsAndStars[1]) > 0 && levelTypes[worldIndex][i] != 10)
					{
						starsNumber += int.Parse(pointsAndStars[1]);
					}
				}

				// When the XML gained levels, each new one opens at 0 if the last stars value is 3
				// or more, else -1; with stars ending in 3 and two new levels, "#0,0" is appended,
				// then "#0,-1" because the new last value is 0.
				if (levelTypes[worldIndex].Count > levelPoints[worldIndex].Count)
				{
					string strFromPref = PlayerPrefs.GetString("StarsPoints_World" + worldIndex.ToString());
					string strDifficultyFromPref = PlayerPrefs.GetString("Difficulties_World" + worldIndex.ToString());
					int count = levelTypes[worldIndex].Count - levelEntries.Length;
					for (int i = 0; i < count; i++)
					{
						levelPoints[worldIndex].Add(0);
						if (levelStars[worldIndex][levelStars[worldIndex].Count - 1] >= 3)
						{
							strFromPref += "#0,0";
							levelStars[worldIndex].Add(0);
						}
						else
						{
							strFromPref += "#0,-1";
							levelStars[worldIndex].Add(-1);
						}

						strDifficultyFromPref += ",0";
					}

					PlayerPrefs.SetString("StarsPoints_World" + worldIndex.ToString(), strFromPref);
					PlayerPrefs.SetString("Difficulties_World" + worldIndex.ToString(), strDifficultyFromPref);
					PlayerPrefs.Save();
				}
			}

			// Read for every world, including world 0, though the unlock check starts at world 1.
			worldRequirements[worldIndex] = int.Parse(node.Attributes["starsrequirement"].Value);

			worldIndex++;
		}

		// Finds only the first world after world 0 whose first level is still -1; later worlds are
		// not checked in this pass.
		for (int i = 1; i < levelStars.Length; i++)
		{
			if (levelStars[i][0] == -1)
			{
				worldIndexToUnlock = i;

				break;
			}
		}

		if (worldIndexToUnlock != -1)
		{
			//ako ima dovoljno STARS za level 1 
			if (starsNumber >= worldRequirements[worldIndexToUnlock])
			{
				// Opening the world changes only its first level, then rewrites every world's
				// stars key; for world 2 the unlock string is "2_1#0_1".
				levelStars[worldIndexToUnlock][0] = 0;
				worldLevelUnlock = worldIndexToUnlock.ToString() + "_1#0_1";
				playWorldUnlockedOnStart = true;
				SaveLevelPointsAndStarsToPrefs();
			}
			else
			{
				worldLevelUnlock = String.Empty;
				playWorldUnlockedOnStart = false;
			}
		}
		else
		{
			worldLevelUnlock = String.Empty;
			playWorldUnlockedOnStart = false;
		}

		// Recounted over every world with the same rule as starsNumber, so freshly created worlds,
		// which hold only 0 and -1, add nothing.
		totalPlayerStars = 0;
		for (int i = 0; i < levelStars.Length; i++)
		{
			for (int j = 0; j < levelStars[i].Count; j++)
			{
				if (levelStars[i][j] > 0 && levelTypes[i][j] != 10)
				{
					totalPlayerStars += levelStars[i][j];
				}
			}
		}

		// Runs on every parse; the reply, if any, arrives through SetVersionCode.
		SetApkVersionCodeNative();
	}

	public void SaveLevelPointsAndStarsToPrefs()
	{
		// Writes each world as points and stars pairs joined by '#', the format Awake parses; for
		// example points [120,0] and stars [3,-1] give "120,3#0,-1".
		for (int i = 0; i < levelPoints.Length; i++)
		{
			string levelsFilled = String.Empty;
			for (int j = 0; j < levelPoints[i].Count; j++)
			{
				if (j < levelPoints[i].Count - 1)
				{
					levelsFilled += levelPoints[i][j].ToString() + "," + levelStars[i][j] + "#";
				}
				else
				{
					levelsFilled += levelPoints[i][j].ToString() + "," + levelStars[i][j];
				}
			}

			PlayerPrefs.SetString("StarsPoints_World" + i.ToString(), levelsFilled);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Joins the three arguments with '#' (for example "A","b","c" gives "A#b#c") and passes them
	/// to a method on the current Android activity; any failure, including running off Android, is
	/// swallowed.
	/// </summary>
	public void FlurryEvent(string eventName, string key, string parameter)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("FlurryEvent", eventName + "#" + key + "#" + parameter);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Passes the ID to a separate activity method unchanged, swallowing any failure.
	/// </summary>
	public void InappBoughtFlurryEvent(string inappID)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("FlurryInappBoughtEvent", inappID);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Sends the event name alone to a separate activity method, swallowing any failure.
	/// </summary>
	public void FlurryEvent(string eventName)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("FlurryEventEmpty", eventName);
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Builds for example "Unlock#World,2#Level,1" from "Unlock", "2" and "1" before passing it to
	/// the activity.
	/// </summary>
	public void LevelUnlockedFlurryEvent(string eventName, string world, string level)
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("LevelUnlockedFlurryEvent", eventName + "#World," + world + "#Level," + level);
				}
			}
		}
		catch
		{
		}
	}

	public void SetNativePlacementID(string id)
	{
		nativeAdPlacementID = id;
	}

	public void SetPauseNativePlacementID(string id)
	{
		pauseNativeAdPlacementID = id;
	}

	/// <summary>
	/// Only asks the activity; nothing is returned here, and the placement fields change only
	/// through the two setters above.
	/// </summary>
	public void SetPlacementIDFromNative()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("SetFacebookPlacementInUnity");
				}
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Only asks the activity; adMobAppId stays empty unless SetAdMobAppId is called.
	/// </summary>
	public void SetAdMobAppIDFromNative()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("SetAdMobAppId");
				}
			}
		}
		catch
		{
		}
	}

	public static bool IsTablet()
	{
		try
		{
			if (Screen.dpi == 0)
			{
				//density unknown, as when it can't be read: smartphone
				return false;
			}
			// Pixels divided by dots per inch give inches; 1080 by 1920 at 420 dpi is about 2.57
			// by 4.57, a diagonal of about 5.24, so below 6 it counts as a phone, while 1600 by
			// 2560 at 320 gives a diagonal of about 9.43 and counts as a tablet.
			float width = Screen.width / Screen.dpi;
			float height = Screen.height / Screen.dpi;

			double screenDiag = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));
			if (screenDiag < 6)
			{
				return false;
				//smartphone
			}
			else
			{
				return true;
				//tablet
			}
		}
		catch (UnityException)
		{
			return false;
		}
	}

	/// <summary>
	/// Does not set isAmazon itself; only SetAndroidStore changes it.
	/// </summary>
	public void SetIsAmazonFromNative()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("CheckAndroidStore");
				}
			}
		}
		catch
		{
		}
	}

	public void SetAndroidStore(string isStoreAmazon)
	{
		// Only the exact string "true" sets the flag; "True", other text and null all go to false.
		switch (isStoreAmazon)
		{
			case "true":
				isAmazon = true;
				break;
			case "false":
				isAmazon = false;
				break;
			default:
				isAmazon = false;
				break;
		}
	}

	public void SetApkVersionCodeNative()
	{
		// When the call throws, gameVersionCode gets a fixed fallback value; otherwise it is left
		// for SetVersionCode.
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("SetApkVersionCodeNative");
				}
			}
		}
		catch
		{
			gameVersionCode = 12000;
		}
	}

	public void SaveConditions()
	{
		// Replaces the saved list with the story manager's temporary conditions rather than
		// merging them; an empty list stores "", which Awake reads back as an empty list, and no
		// condition may contain a comma.
		listOfConditions.Clear();
		listOfConditions.AddRange(StoryManager.Instance.listOfTemporaryConditions);
		string joinedConditions = string.Join(",", listOfConditions.ToArray());

		PlayerPrefs.SetString("Conditions", joinedConditions);
		PlayerPrefs.Save();
	}

	//iz native-a
	public void SetVersionCode(string code)
	{
		// Codes longer than seven characters use the two characters at positions 6 and 7, for
		// example "12345678" gives 78; shorter codes keep the last three digits, for example
		// "12045" gives 45; non-numeric text throws.
		if (code.Length > 7)
		{
			gameVersionCode = int.Parse(code.Substring(6, 2));
		}
		else
		{
			gameVersionCode = int.Parse(code) % 1000;
		}
	}

	//iz native-a
	public void SetAdMobAppId(string appId)
	{
		// Stores the ID and then starts the mobile ads SDK with it, on every call.
		adMobAppId = appId;
		MobileAds.Initialize(adMobAppId);
	}

	public void DisableLog(string msg)
	{
		// The argument is not read; the call only turns off output through Unity's default logger.
		Debug.logger.logEnabled = false;
	}

	public void SetInternetVariable()
	{
		try
		{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// A direct call that returns the answer at once, unlike the other native
					// requests, which wait for a setter to be called.
					isInternetAvailable =
						jo.Call<bool>("isNetworkAvailable");
				}
			}
		}
		catch
		{
			// Any failure, including running outside Android, counts as no connection.
			isInternetAvailable = false;
			Debug.Log("Error Contacting Android!");
		}
	}

	void OnApplicationPause(bool paused)
	{
		// Checks the connection again each time the app resumes, but not when it pauses.
		if (!paused)
		{
			SetInternetVariable();
		}
	}
}
