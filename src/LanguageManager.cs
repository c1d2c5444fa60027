using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Texts of the selected language, read in Awake from Resources "Languages/<selectedLanguage>" (a .txt of key=value
// lines: a key names one of the static texts below, "word" lines are the object names in id order, "tip" lines the
// loading tips). Sits on the persistent GlobalVariables object of the Splash scene.
public class LanguageManager : MonoBehaviour
{
	public static LanguageManager Instance;

	// language code: folder of Resources "Story/<code>/", suffix of "Languages/Tutorials/Tutorials_<code>"
	public static string selectedLanguage = "en";

	public static string classic, timeAttack, hiddenPictures, silhouettes, jumbledWords, flashlight, sceneParts,
		findTheDifference, mosaic, memoryGame, story;
	public static string pause, pointsToNextStar, continue_, fillStar, watchVideoToGetMoreCoins, no, yes,
		videoNotAvailable, ok, restore, watchVideo, shop, buy, ready, go, downloadingContentForNewWorld,
		pleaseTakeMomentToReview;
	public static string noInternetConnection, pleaseTurnOnInternetConnection, connectionProblems, ThereWasAnError;
	public static string tapToContinue, skip;

	public List<string> words = new List<string>();
	public List<string> tips = new List<string>();

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		LoadLanguage();
	}

	void LoadLanguage()
	{
		TextAsset textAsset = (TextAsset)Resources.Load("Languages/" + selectedLanguage);

		words.Clear();
		tips.Clear();

		foreach (string line in textAsset.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (line.StartsWith("#") || separator < 1)
			{
				continue;
			}

			string key = line.Substring(0, separator).Trim();
			string value = line.Substring(separator + 1).Trim();

			if (key == "word")
			{
				words.Add(value);
			}
			else if (key == "tip")
			{
				tips.Add(value);
			}
			else
			{
				FieldInfo text = typeof(LanguageManager).GetField(key, BindingFlags.Public | BindingFlags.Static);
				if (text != null)
				{
					text.SetValue(null, value);
				}
			}
		}
	}
}
