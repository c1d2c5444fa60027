/*
 * Connects the game's shop to the Android activity. BuyInApp calls the activity's BuyInApp method
 * over JNI. Results and prices come back as strings split on '#' (and '!' for lists), which
 * InAppBought, PriceInApp and PriceForAllInApps parse. A successful coin purchase adds to
 * GlobalVariables.coins, saves it to PlayerPrefs and plays a coin animation. A remove-ads purchase
 * sets the RemoveAds pref and swaps shop panels in the menu or level scene. Prices are kept in
 * static strings that keep their hard-coded defaults until a price message replaces them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class ZenvirixAndroidInApps : MonoBehaviour
{
	/// <summary>
	/// Awake assigns this, so the FindObjectOfType search in Instance only runs if Instance is read
	/// before Awake or after this object is destroyed.
	/// </summary>
	static ZenvirixAndroidInApps instance;

	public static ZenvirixAndroidInApps Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ZenvirixAndroidInApps)) as ZenvirixAndroidInApps;
			}
			return instance;
		}
	}

	//Android part
	public static bool canBuyInApp;
	/// <summary>
	/// InAppBought and BuyInApp write dialogTitle and dialogMessage first, then show this popup
	/// through MenuManager.ShowPopUpMenu.
	/// </summary>
	public GameObject dialogPopup;
	public Text 	dialogMessage, dialogTitle;


	/// <summary>
	/// These price strings are only for display and are overwritten by the price handlers. Each
	/// *Value int is the number of coins credited for that pack. The RA prices change only in
	/// PriceForAllInApps, because PriceInApp ignores the combined-pack IDs.
	/// </summary>
	public static string coins600Price = "1.99$";
	public static int coins600Value = 600;
	public static string coins1500Price = "3.99$";
	public static int coins1500Value = 1500;
	public static string coins2500Price = "5.99$";
	public static int coins2500Value = 2500;
	public static string coins1500RAPrice = "3.99$";
	public static string coins2500RAPrice = "5.99$";

	public static string removeAdsPrice = "1.99$";

	/// <summary>
	/// Resets both flags and gives the object a fixed name whatever it was called in the scene.
	/// DontDestroyOnLoad keeps this single object and its handlers alive across scene loads.
	/// </summary>
	void Awake()
	{
		canBuyInApp = true;
		instance = this;

		internetOn = false;
		transform.name = "ZenvirixAndroidInApps";
		DontDestroyOnLoad(gameObject);
	}

	public static bool internetOn;

	/// <summary>
	/// Only the exact string "true" sets the flag. Any other text, including "True", clears it.
	/// </summary>
	void InternetConnectionOn(string message)
	{
		if(message == "true")
		{
			internetOn = true;
		}
		else
		{
			internetOn = false;
		}
	}

	void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		if(scene.name != "Splash" && scene.name != "LoadingScene")
		{
		}
	}

	void OnEnable()
	{
		// Subscribing here and unsubscribing in OnDisable keeps the sceneLoaded handler tied to
		// whether the component is enabled.
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}
	
	void OnDisable()
	{
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}

	/// <summary>
	/// Expects "id#result". Only ID "1" sets canBuyInApp back to true, and other IDs leave it
	/// unchanged. A message with no '#' makes tokens[1] throw IndexOutOfRangeException.
	/// </summary>
	void OnInAppLoad(string fullsg)
	{
		string[] tokens = fullsg.Split('#');
		string boughtID = tokens[0];
		string boughtResult = tokens[1];

		if(boughtID.Equals("1"))
			canBuyInApp = true;
	}

	/// <summary>
	/// Expects "productId#result", and a result of "0" takes the purchase path. For example,
	/// "coins1500#0" with 400 coins gives 400 + 1500 = 1900, which is saved under "Coins" before
	/// the animation starts. An unknown product ID with result "0" does nothing. Any other result
	/// shows the failure popup.
	/// </summary>
	void InAppBought (string message)
	{
		string[] tokens = message.Split('#');
		string boughtID = tokens[0];
		string boughtResult = tokens[1];

		if(boughtResult.Equals("0"))	//Koupio nesto
		{
			switch (boughtID)
			{
			case "coins600":
				GlobalVariables.coins+=coins600Value;
				// The new total is saved at once, so the credit is on disk before the 2.5 s
				// animation coroutine runs.
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();
				StartCoroutine(ShowAddCoinsAnimationCoroutine(coins600Value));
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				SoundManager.Instance.Play_AddCoins();
				// This block writes the flag and its pref only on the first purchase. Later
				// purchases see it set and skip the write.
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;

			case "coins1500":
				GlobalVariables.coins+=coins1500Value;
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();
				StartCoroutine(ShowAddCoinsAnimationCoroutine(coins1500Value));
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				SoundManager.Instance.Play_AddCoins();
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;

			case "coins1500ads":
				GlobalVariables.coins+=coins1500Value;
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();
				StartCoroutine(ShowAddCoinsAnimationCoroutine(coins1500Value));
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				SoundManager.Instance.Play_AddCoins();
				//ads setup
				PlayerPrefs.SetInt("RemoveAds", 17);
				GlobalVariables.removeAdsBought = true;
				Scene activeScene = SceneManager.GetActiveScene();
				// The controller to update depends on the active scene. "MainMenu" uses
				// LevelSelectControler, and any other scene whose name contains "Level" uses
				// LevelControler. Any other scene gets only the pref and the flag, with no UI
				// change.
				if(activeScene.name == "MainMenu")
				{
					LevelSelectControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

					// The menu also hides the restore holder. In both scenes the remove-ads button
					// and both combined packs are hidden and the plain packs 2 and 3 are shown, so
					// the ads-free offers are no longer listed.
					LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
					LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
				}
				else
				{
					Scene currentScene = SceneManager.GetActiveScene();
					if(currentScene.name.Contains("Level"))
					{
						LevelControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
					}
				}
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;

			case "coins2500":
				GlobalVariables.coins+=coins2500Value;
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();
				StartCoroutine(ShowAddCoinsAnimationCoroutine(coins2500Value));
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				SoundManager.Instance.Play_AddCoins();
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;

			case "coins2500ads":
				GlobalVariables.coins+=coins2500Value;
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();
				StartCoroutine(ShowAddCoinsAnimationCoroutine(coins2500Value));
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				SoundManager.Instance.Play_AddCoins();

				//ads setup
				PlayerPrefs.SetInt("RemoveAds", 17);
				GlobalVariables.removeAdsBought = true;
				Scene activeScene2 = SceneManager.GetActiveScene();
				if(activeScene2.name == "MainMenu")
				{
					LevelSelectControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

					LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
					LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
				}
				else
				{
					Scene currentScene = SceneManager.GetActiveScene();
					if(currentScene.name.Contains("Level"))
					{
						LevelControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
					}
				}
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;

			// Remove-ads credits no coins and plays no animation or sound. The analytics event is
			// sent after the UI update rather than before it.
			case "remove_ads":
				PlayerPrefs.SetInt("RemoveAds", 17);
				GlobalVariables.removeAdsBought = true;
				Scene activeScene3 = SceneManager.GetActiveScene();
				if(activeScene3.name == "MainMenu")
				{
					LevelSelectControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

					LevelSelectControler.Instance.restoreInappsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
					LevelSelectControler.Instance.coinsPack2Holder.SetActive(true);
					LevelSelectControler.Instance.coinsPack3Holder.SetActive(true);
				}
				else
				{
					Scene currentScene = SceneManager.GetActiveScene();
					if(currentScene.name.Contains("Level"))
					{
						LevelControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);

						LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
						LevelControler.Instance.coinsPack2Holder.SetActive(true);
						LevelControler.Instance.coinsPack3Holder.SetActive(true);
					}
				}
				GlobalVariables.globalVariables.InappBoughtFlurryEvent(boughtID);
				if(!GlobalVariables.anyInappBought)
				{
					GlobalVariables.anyInappBought = true;
					PlayerPrefs.SetString("AnyInappBought", "jeste");
					PlayerPrefs.Save();
				}
				break;
			}
		}
		else															//Nije kupio
		{
			// Result "-1" gets the connection message. "1" and any other code share the same
			// cancellation text.
			switch (boughtResult)
			{case "-1":	//Nema interneta
				dialogTitle.text ="Connection problem!";
				dialogMessage.text = "No internet, please connect to internet and try again!";
				break;
			case "1":	//Otkazao
				dialogTitle.text ="Purchase canceled!";
				dialogMessage.text = "Your purchase has been canceled!";
				break;
			default:
				dialogTitle.text ="Purchase canceled!";
				dialogMessage.text = "Your purchase has been canceled!";
				break;
			}
			// Finds the object named "Canvas" on every call, so the active scene needs a Canvas
			// with a MenuManager component.
			GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(dialogPopup);
		}
	}

	/// <summary>
	/// Picks a "+CoinsHolder" by scene build index, shows the credited amount in its Count text,
	/// restarts the "+Coins" animation from time 0, then hides the holder after 2.5 seconds.
	/// </summary>
	private IEnumerator ShowAddCoinsAnimationCoroutine(int coinsValue)
	{
		GameObject coinsHolder;

		// Build index 1 uses the shop's holder and also refreshes LevelSelectControler's coin
		// label. Every other scene uses the holder under ScenePrefab/Canvas and leaves its coin
		// label to other code.
		if(Application.loadedLevel == 1)
			coinsHolder = GameObject.Find("Shop/AnimationHolder/+CoinsHolder");
		else
			coinsHolder = GameObject.Find("ScenePrefab/Canvas/+CoinsHolder");

		coinsHolder.SetActive(true);
		
		coinsHolder.transform.Find("AnimationHolder/Holder/Count").GetComponent<Text>().text = coinsValue.ToString();
		
		if(Application.loadedLevel == 1)
			LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
		
		coinsHolder.transform.Find("AnimationHolder").GetComponent<Animator>().Play("+Coins", 0, 0f);
		
		SoundManager.Instance.Play_AddCoins();
		
		yield return new WaitForSeconds(2.5f);
		coinsHolder.SetActive(false);
	}

	/// <summary>
	/// Expects entries split on '!', each of the form "id#price#available". For example,
	/// "coins600#0.99$#false!remove_ads#1.49$#true" sets coins600Price to "0.99$" and
	/// removeAdsPrice to "1.49$", and turns on remove-ads. Every entry needs all three fields, or
	/// tokens[2] throws.
	/// </summary>
	void PriceForAllInApps(string fullmsg)
	{
		string[] differentPricings = fullmsg.Split('!');
		foreach (string boughtObject in differentPricings)
		{
			string[] tokens = boughtObject.Split('#');
			string boughtID = tokens[0];
			string price = tokens[1];
			string isAvailable = tokens[2];

			switch (boughtID)
			{
			case "coins600":
				coins600Price = price;
				break;
				
			case "coins1500":
				coins1500Price = price;
				break;
			case "coins1500ads":
				coins1500RAPrice = price;
				// A "true" third field on an ads-carrying product sets the same RemoveAds pref and
				// flag as a purchase. It does not touch coins or the shop UI.
				if(isAvailable == "true")
				{
					PlayerPrefs.SetInt("RemoveAds", 17);
					GlobalVariables.removeAdsBought = true;
					
					if(!GlobalVariables.anyInappBought)
					{
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought", "jeste");
						PlayerPrefs.Save();
					}
				}
				break;
				
			case "coins2500":
				coins2500Price = price;
				break;
				
			case "coins2500ads":
				coins2500RAPrice = price;
				if(isAvailable == "true")
				{
					PlayerPrefs.SetInt("RemoveAds", 17);
					GlobalVariables.removeAdsBought = true;
					
					if(!GlobalVariables.anyInappBought)
					{
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought", "jeste");
						PlayerPrefs.Save();
					}
				}
				break;
				
			case "remove_ads":
				removeAdsPrice = price;
				if(isAvailable == "true")
				{
					PlayerPrefs.SetInt("RemoveAds", 17);
					GlobalVariables.removeAdsBought = true;
					
					if(!GlobalVariables.anyInappBought)
					{
						GlobalVariables.anyInappBought = true;
						PlayerPrefs.SetString("AnyInappBought", "jeste");
						PlayerPrefs.Save();
					}
				}
				break;
			}
			
		}
	}

	/// <summary>
	/// Only sets the dialog's title and message text through MenuManager. It does not call
	/// ShowPopUpMenu itself.
	/// </summary>
	void CantBuyPopUp()
	{
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogTitleText("InApp Currently Not Available");
		GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpDialogCustomMessageText("This InApp purchase is not available at this moment. Thank you for understanding.");
	}

	/// <summary>
	/// When canBuyInApp is true, the call goes to the Java activity, and the outcome later arrives
	/// as a message for InAppBought. Outside Android, AndroidJavaClass throws, and the catch passes
	/// the ID straight to InAppBought with result "0".
	/// </summary>
	public void BuyInApp(string ID)
	{
		if(canBuyInApp)
		{
			try	//http://forum.unity3d.com/threads/exception-catching-with-try-and-catch.92766/#post-599137
			{
				// The using blocks dispose of the JNI class and activity references as soon as the
				// call returns.
				using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))//Raczne zvoanje javinih metoda, in the next statement
				{
					using(AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						jo.Call("BuyInApp", ID.ToString());
					}
				}
			}catch
			{
				this.InAppBought(ID+"#0");	//Da bi software mogao da otkljuca zakljucane levele, bez prethodne konekcije na inet, kupovine stavari samo iz inapova u igrici 
				Debug.Log("Error Contacting Android - BuyInApp! " + ID);
			}
		}
		else
		{
			// This branch runs only while canBuyInApp is false. Apart from Awake, only OnLoadInApp
			// with ID "1" sets it back to true.
			dialogMessage.text = "Service unavailable, please try again later!";
			dialogTitle.text ="Connection error!";
			GameObject.Find("Canvas").GetComponent<MenuManager>().ShowPopUpMenu(dialogPopup);
			Debug.Log("Can't buy in-app! " + ID);
		}
	}

	/// <summary>
	/// The messages argument is not read. Each button is null-checked so unassigned buttons are
	/// skipped, but LevelSelectControler.Instance itself must exist, which in practice means the
	/// menu scene.
	/// </summary>
	public void EnableInappClicks(string messages)
	{
		if(LevelSelectControler.Instance.coins600Button != null)
			LevelSelectControler.Instance.coins600Button.interactable = true;
		if(LevelSelectControler.Instance.coins1500Button != null)
			LevelSelectControler.Instance.coins1500Button.interactable = true;
		if(LevelSelectControler.Instance.coins2500Button != null)
			LevelSelectControler.Instance.coins2500Button.interactable = true;
		if(LevelSelectControler.Instance.coins1500RAButton != null)
			LevelSelectControler.Instance.coins1500RAButton.interactable = true;
		if(LevelSelectControler.Instance.coins2500RAButton != null)
			LevelSelectControler.Instance.coins2500RAButton.interactable = true;
	}

	public void DisableInappClicks()
	{
		if(LevelSelectControler.Instance.coins600Button != null)
			LevelSelectControler.Instance.coins600Button.interactable = false;
		if(LevelSelectControler.Instance.coins1500Button != null)
			LevelSelectControler.Instance.coins1500Button.interactable = false;
		if(LevelSelectControler.Instance.coins2500Button != null)
			LevelSelectControler.Instance.coins2500Button.interactable = false;
		if(LevelSelectControler.Instance.coins1500RAButton != null)
			LevelSelectControler.Instance.coins1500RAButton.interactable = false;
		if(LevelSelectControler.Instance.coins2500RAButton != null)
			LevelSelectControler.Instance.coins2500RAButton.interactable = false;
	}

	/// <summary>
	/// Expects "id#price" and updates only the four single-product prices. Combined-pack IDs and
	/// unknown IDs fall through the switch unchanged.
	/// </summary>
	void PriceInApp(string message)
	{
		string[] tokens = message.Split('#');
		string boughtID = tokens[0];
		string price = tokens[1];
		
		switch (boughtID)
		{
		case "coins600":
			coins600Price = price;
			break;

		case "coins1500":
			coins1500Price = price;
			break;

		case "coins2500":
			coins2500Price = price;
			break;

		case "remove_ads":
			removeAdsPrice = price;
			break;
		}
	}

	public void RestoreInapps()
	{
	}
}
