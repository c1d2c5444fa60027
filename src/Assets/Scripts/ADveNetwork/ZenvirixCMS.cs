/*
 * Bridges the game to a native Android ad and CMS layer through the current UnityPlayer activity.
 * Public request methods call a same-named Java method on that activity, passing IDs as strings
 * and catching any failure. Private callback methods receive '#'-separated status strings back,
 * parse them, and either update static flags or drive the level-select and gameplay UI. The video
 * reward callback is the busiest path: a Ready reply at once asks native code to play the video,
 * and a Reward reply credits coins, saves them to PlayerPrefs and refreshes whichever scene is
 * loaded. One instance survives scene loads and is reached through Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;


/// <summary>
/// Static flags such as CMSinitialized, bannerReady and startInterstitialReady are written only by
/// the status methods below, so they keep their defaults until a reply arrives.
/// </summary>
public class ZenvirixCMS : MonoBehaviour {

    /// <summary>
    /// Video IDs are kept as strings so they can be switch labels matched against the ID part of a
    /// VideoRewardStatus message; ShowVideoReward parses coinsVideoReward back to the int 6.
    /// </summary>
    public const string coinsVideoReward = "6";
    public const string doubleCoinsVideoReward = "9";

    /// <summary>
    /// Set by SetOptionIDByButton and SetFieldIDByButton and read only by
    /// GetValueFromServerByButton; both stay null until set.
    /// </summary>
    private string optionID;
    private string fieldID;
    public static bool CMSinitialized = false;
    /// <summary>
    /// Cached by the Instance getter; Awake does not assign it.
    /// </summary>
    private static ZenvirixCMS instance;

    // variable for banner status
    public static bool bannerReady;
    public static bool bannerVisible;

    // variables for Interstitial 
    public static int gameOverInterstitial = 2;
    public static int gameOverInterstitial2 = 3;
    public static int gameOverInterstitial3 = 4;
    /// <summary>
    /// InterstitialStatus compares this ID, as a string, with the ID part of each reply; a NotReady
    /// reply for it quits the application.
    /// </summary>
    public static int exitInterstitial = 5;
    public static int startButtonInterstitial = 8;

    // banner
    public string bannerHeight;

    // pause banner
    public static int pauseBanner = 7;

    /// <summary>
    /// Counts FakeLoadingStatus Ready replies: the first one sets it, and any later one sends the
    /// start interstitial request.
    /// </summary>
    public bool fakeLoadingReady;

    //itemForUnlocking
    public static GameObject itemForUnlocking;

    //Start Interstitial
    public static int START_INTERSTITIAL_ID = -1;
    /// <summary>
    /// Set by SetStartInterstitialAvailability; START_INTERSTITIAL_ID keeps -1 until a positive ID
    /// arrives and is not reset when availability drops.
    /// </summary>
    public static bool startInterstitialReady = false;

    public string videoRewardedMessage;

    public static ZenvirixCMS Instance
    {
        get
        {
            // FindObjectOfType runs only while the cache is empty or its object has been
            // destroyed, and it yields null if no ZenvirixCMS exists in the loaded scenes.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
            }
            return instance;
        }
    }

    void Awake(){

        bannerHeight = "0";
        // Renaming the object to the class name, ZenvirixCMS, gives it a fixed name that messages
        // sent to a GameObject by name, as UnitySendMessage does, can target.
        this.gameObject.name = this.GetType().Name;
        // Keeps this object, its cached reference and its callbacks alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    // Use this for initialization
    void Start () {
    }

    //--------CMS-------------------

    public void FlurryEvent(string eventName, string key, string parameter){
        // Joins the three values with '#', so ("Win", "level", "3") becomes "Win#level#3"; the
        // empty catch swallows any Java failure without logging.
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    jo.Call("FlurryEvent", eventName + "#" + key + "#" + parameter);
                }
            }
        }catch{

        }
    }

	private void OnCMSReady(string msg){

		// Only the exact strings "true" and "false" change CMSinitialized; any other text is
		// logged and leaves the flag unchanged.
		switch(msg){

		case "true": 
			Debug.Log ("CMS je inicijalizovan :)");
			CMSinitialized = true;
			break;
		case "false": 

			Debug.Log ("Doslo je do greske, CMS jos uvek nije inicijalizovan!");
			CMSinitialized = false;
			break;
		default: 
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji OnCMSReady");
			break;
		}
	}

	private void ShowMessage(string msg){
		Debug.Log("showMessage " + msg);
	}

	private void ReturnedValueFromServer(string msg){

        // Expects "value#optionID#fieldID", for example "42#10#83"; with fewer than three parts
        // the indexing throws. These locals hide the optionID and fieldID fields.
        string[] separators = {"#"};
        string[] poruka = msg.Split(separators, StringSplitOptions.None);
		string returnedValueFromServer = poruka [0];
		string optionID = poruka [1];
        string fieldID = poruka [2];

		// Only option 10 with field 83 is recognised, and even then the value is only logged;
		// every other pair logs an error.
		switch(optionID){

		case "10":
			switch(fieldID){

			case "83":
				Debug.Log ("Procitana vrednost sa servera je: " + returnedValueFromServer 
					+ " , za optionID: " + optionID + " , za fieldID: " + fieldID);
				break;
			default:
				Debug.Log ("GRESKA. Lose prosledjena field_ID f-ji ReturnedValueFromServer iz Native dela");
				break;
			}
			break;
		default: 
			Debug.Log ("GRESKA. Lose prosledjena option_ID f-ji ReturnedValueFromServer iz Native dela");
			break;
		}
	}

	private void BannerStatus(string message){

		// bannerReady follows the last "Ready" or "NotReady" reply; unknown messages leave it as
		// it was.
		switch(message){

		case "Ready":
			Debug.Log ("BANNER READY");
			bannerReady = true;
			break;
		case "NotReady":
			Debug.Log ("BANNER UNAVAILABLE");
			bannerReady = false;
			break;

		default:
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji BannerStatus");
			break;

		}
	}


    public void VideoRewardStatus(string fullMessage)
    {

        // The message has the form "Status#videoID", for example "Reward#6"; the status selects
        // the action and the ID selects which reward it applies to.
        string[] separators = { "#" };
        string[] poruka = fullMessage.Split(separators, StringSplitOptions.None);
        string message = poruka[0];

        string videoRewarded = poruka[1];

        switch (videoRewarded)
        {
            case coinsVideoReward:
                switch (message)
                {

                    case "Ready":
                        Debug.Log("VIDEO IS READY ID " + videoRewarded);
                        // A Ready reply for the coins video starts playback immediately, so
                        // IsVideoRewardAvailable(6) followed by this reply is the whole
                        // request-to-play chain.
                        ShowVideoReward(int.Parse(coinsVideoReward));
                        break;
                    case "NotReady":
                        // Build index 1 is treated as the level-select scene, and every other
                        // scene as gameplay, so the matching watch-video popup is closed.
                        if (Application.loadedLevel == 1)
                        {
                            LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.watchVideoPopup);
                        }
                        else
                        {
                            GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.watchVideoPanel);
                        }
                        // The not-available popup is shown only after
                        // ShowAppropriateVideoNotAvailablePopup waits 1.1 seconds, so the
                        // watch-video popup closes first.
                        StartCoroutine(ShowAppropriateVideoNotAvailablePopup());
                        Debug.Log("VIDEO IS NOT READY ID " + videoRewarded);
                        break;
                    case "Started":
                        Debug.Log("VIDEO AD STARTED");
                        break;

                    case "Ended":
                        Debug.Log("VIDEO AD ENDED");
                        break;

                    case "Reward":
                        Debug.Log("VIDEO AD REWARD");

                        // Credits coinsForWatchedVideo and saves the total under the "Coins" key
                        // right away; for example, 100 coins and a reward of 25 store 125.
                        GlobalVariables.coins += GlobalVariables.coinsForWatchedVideo;
                        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
                        PlayerPrefs.Save();

                        if (Application.loadedLevel == 1)
                        {
                            LevelSelectControler.Instance.menuManager.ClosePopUpMenu(LevelSelectControler.Instance.watchVideoPopup);
                            LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
                            // In level select, the counter text is refreshed before the plus-coins
                            // animation starts, so the label already shows the new total.
                            StartCoroutine(LevelSelectManager.levelSelectManager.ShowPlusCoinsAnimation());
                        }
                        else
                        {
                            GameplayManager.gameplayManager.menuManager.ClosePopUpMenu(LevelControler.Instance.watchVideoPanel);
                            // In gameplay, FillHintMeter is started by name on the gameplay
                            // manager and gamePaused is cleared, resuming play after the video.
                            GameplayManager.gameplayManager.StartCoroutine("FillHintMeter");
                            GameplayManager.gameplayManager.gamePaused = false;
                        }

                        GlobalVariables.globalVariables.FlurryEvent("VideoRewardClicked");

                        SoundManager.Instance.Play_AddCoins();

                        break;
                    default:
                        Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + videoRewarded);
                        break;

                }

                break;

            case doubleCoinsVideoReward:
                switch (message)
                {

                    case "Ready":
                        Debug.Log("VIDEO IS READY ID " + videoRewarded);
                        // A Ready reply for the double-coins video only reveals the double-coins
                        // interface; playback is left to the player's action.
                        LevelControler.Instance.doubleCoinsInterfaceHolder.SetActive(true);
                        break;
                    case "NotReady":
                        Debug.Log("VIDEO IS NOT READY ID " + videoRewarded);
                        break;
                    case "Started":
                        Debug.Log("VIDEO AD STARTED");
                        break;

                    case "Ended":
                        Debug.Log("VIDEO AD ENDED");
                        break;

                    case "Reward":
                        Debug.Log("VIDEO AD REWARD");

                        // Adds coinsCollected once more while both labels show twice that amount;
                        // with 15 collected, 15 is added and "+30" is displayed.
                        GlobalVariables.coins += GameplayManager.gameplayManager.coinsCollected;
                        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
                        PlayerPrefs.Save();

                        // Playing from time 0 on layer 0 restarts the departure animation even if
                        // it ran before.
                        LevelControler.Instance.doubleCoinsInterfaceHolder.GetComponent<Animator>().Play("DoubleCoinsButtonDepart", 0, 0);
                        LevelControler.Instance.plusCoinsHolder.SetActive(true);
                        LevelControler.Instance.plusCoinsTextHolder.text = "+" + (GameplayManager.gameplayManager.coinsCollected * 2).ToString();
                        LevelControler.Instance.levelFinishedCoinsRewardText.text = (GameplayManager.gameplayManager.coinsCollected * 2).ToString();

                        GlobalVariables.globalVariables.FlurryEvent("DoubleCoinsVideoRewardClicked");

                        SoundManager.Instance.Play_AddCoins();

                        break;
                    default:
                        Debug.Log("Losa poruka prosledjena VideoADAlert-u za ID: " + videoRewarded);
                        break;

                }

                break;

                default:
                Debug.Log("Lose prosledjen ID " + videoRewarded + " VideoADAlert-u");
                break;
        }

    }


    /// <summary>
    /// Shows the scene's +CoinsHolder with "+value", refreshes the level-select counter, plays the
    /// coin sound, and hides the holder again after 2.5 seconds.
    /// </summary>
    IEnumerator ShowAddCoinsAnimationCoroutine(int coinsValue){

        GameObject coinsHolder;

        if(Application.loadedLevel == 1){
            // GameObject.Find takes a full hierarchy path, chosen by scene index as elsewhere in
            // this class.
            coinsHolder = GameObject.Find("LevelSelect/AnimationHolder/+CoinsHolder");
        }else{
            coinsHolder = GameObject.Find("ScenePrefab/Canvas/+CoinsHolder");
        }

        coinsHolder.SetActive(true);
        coinsHolder.transform.Find("AnimationHolder/TextNumber").GetComponent<Text>().text = "+" + coinsValue.ToString();

        if(Application.loadedLevel == 1){
            LevelSelectControler.Instance.coinsNumber.text = GlobalVariables.coins.ToString();
        }

        SoundManager.Instance.Play_AddCoins();

        yield return new WaitForSeconds(2.5f);

        coinsHolder.SetActive(false);

    }

    /// <summary>
    /// Waits 1.1 seconds, then opens the not-available popup of the level-select scene (index 1) or
    /// of the gameplay scene.
    /// </summary>
    IEnumerator ShowAppropriateVideoNotAvailablePopup(){

        yield return new WaitForSeconds(1.1f);

        if(Application.loadedLevel == 1){
            LevelSelectControler.Instance.menuManager.ShowPopUpMenu(LevelSelectControler.Instance.videoNotAvailablePopup);
        }else{
            GameplayManager.gameplayManager.menuManager.ShowPopUpMenu(LevelControler.Instance.videoNotAvailablePanel);
        }
    }


	public void RewardPlayerAfterVideoWatched(string id) {
	}


	/// <summary>
	/// Expects "Status#ID"; Ready and NotReady are only logged and change no state.
	/// </summary>
	private void ADstatus(string fullMessage){

        string[] separators = {"#"};
        string[] poruka = fullMessage.Split(separators, StringSplitOptions.None);

		string message = poruka [0];
		string ID = poruka [1];

		switch(message){

		case "Ready":
			Debug.Log ("Reklama sa ID: " + ID + " je spremna");
			break;
		case "NotReady":
			Debug.Log ("Reklama sa ID: " + ID + " nije spremna");
			break;

		default:
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji ADstatus");
			break;

		}
	}

	/// <summary>
	/// Expects "Status#ID" such as "NotReady#5"; only NotReady can have an effect beyond logging.
	/// </summary>
	private void InterstitialStatus(string fullMessage){

        string[] separators = {"#"};
        string[] poruka = fullMessage.Split(separators, StringSplitOptions.None);

		string message = poruka [0];
		string ID = poruka [1];



		switch(message){

		case "Ready":
			Debug.Log ("Interstitial sa ID-jem: " + ID + " je dostupan");
			break;
		case "NotReady":
			// "NotReady#5" matches exitInterstitial and quits the application before the log line
			// runs.
			if(ID == exitInterstitial.ToString()){

				Application.Quit();

			}

			Debug.Log ("Interstitial sa ID-jem: " + ID + " nije dostupan");

			break;
		default:
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;

		}
	}

	/// <summary>
	/// Unlike interstitials, a Ready reply here shows the ad at once.
	/// </summary>
	private void StickeeStatus(string fullMessage){

        string[] separators = {"#"};
        string[] poruka = fullMessage.Split(separators, StringSplitOptions.None);

		string message = poruka [0];
		string ID = poruka [1];

		switch(message){

		case "Ready":
			Debug.Log ("StickeeAd sa ID-jem: " + ID + " je dostupan");
			// int.Parse throws if the ID part is not a whole number.
			ShowStickeeAds(int.Parse(ID));
			break;
		case "NotReady":
			Debug.Log ("StickeeAd sa ID-jem: " + ID + " nije dostupan");
			break;

		default:
			Debug.Log ("GRESKA. Lose prosledjena poruka f-ji InterstitialStatus");
			break;

		}
	}


	private void CurrentTime(string date){

		Debug.Log ("Trenutno vreme na serveru je: " + date);
	}


	//--------ADs-------------------

	public void IsBannerAvailable(int ID){
        
		// Every request below follows the same pattern: get UnityPlayer.currentActivity, call the
		// Java method of the same name with the ID as a string, dispose both Java references
		// through using, and log on any exception.
		try{
       
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					jo.Call("IsBannerAvailable", ID.ToString());

				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	//show banner ad
	public void ShowBanner(int ID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// Only sends the request; bannerVisible is not changed here.
					jo.Call("ShowBanner", ID.ToString());
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	//hide banner ad
	public void HideBanner(){

		try{

			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					jo.Call("HideBanner");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	//Interstitial
	public void IsInterstitialAvailable(int ID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					jo.Call("IsInterstitialAvailable", ID.ToString());

				}
			}

		}catch{
            Application.Quit();
            Debug.Log("IsInterstitialAvailable:   " + ID);
        }
	}

	public void ShowInterstitial(int ID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					jo.Call("ShowInterstitial", ID.ToString());
				}
			}

		}catch{
            Debug.Log("ShowInterstitial:   " + ID);
        }
	}

    public void ShowStartInterstitial(int ID){
        
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    
                    // Sends the ShowStartInterstitial request with the ID given by the caller, not
                    // START_INTERSTITIAL_ID.
                    jo.Call("ShowStartInterstitial", ID.ToString());
                
                }
            }
            
        }catch{
            Debug.Log("ShowStartInterstitial:   " + ID);
        }
    }

	public void ShowExitInterstitial(int ID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// If this call throws, the failure is only logged and the application keeps
					// running.
					jo.Call("ShowExitInterstitial", ID.ToString());
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}
    

    //IsVideoRewardAvailable

    public void IsVideoRewardAvailable(int ID){

        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

                    // Replies are expected to arrive later through VideoRewardStatus.
                    jo.Call("IsVideoRewardAvailable", ID.ToString());

                }
            }
			
        }catch{

            // When the Java call throws, a NotReady reply is fed into VideoRewardStatus, so the
            // coins video path closes its popup and shows the not-available message as if native
            // code had answered.
            VideoRewardStatus("NotReady#" + ID);

            Debug.Log("Error Contacting Android!");

        }
    }

    public void ShowVideoReward(int ID){
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){
                    
                    // Called from VideoRewardStatus on a Ready reply for the coins video.
                    jo.Call("ShowVideoReward", ID.ToString());
                }
            }
        }catch{
            Debug.Log("Error Contacting Android!");
        }
    }

    //Stickee Ads
    public void ShowStickeeAds(int ID){
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

                    // Called by StickeeStatus as soon as a Ready reply arrives.
                    jo.Call("ShowStickeeAds", ID.ToString());
                }
            }
        }catch{
            Debug.Log("Error Contacting Android!");
        }
    }

    public void HideStickeeAds(int ID){
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

                    // Sends the hide request for the given ID; no local state is changed.
                    jo.Call("HideStickeeAds", ID.ToString());
                }
            }
        }catch{
            Debug.Log("Error Contacting Android!");
        }
    }

    public void IsStickeeAdsAvailable(int ID){
        try{
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

                    // The answer is handled by StickeeStatus, which shows the ad when it reports
                    // Ready.
                    jo.Call("IsStickeeAdsAvailable", ID.ToString());
                }
            }
        }catch{
            Debug.Log("Error Contacting Android!");
        }
    }
	
	//---------get current time from CMS-------

	public void GetCurrentTimeFromServer(){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// The answer is handled by CurrentTime, which only logs it.
					jo.Call("GetCurrentTimeFromServer");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	//------get value from CMS------

	public void GetValueFromServer(int serverOptionID, int serverFieldID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// The Java method name starts with a lowercase "g", unlike the other calls;
					// both IDs are sent as strings.
					jo.Call("getValueFromServer",serverOptionID.ToString(), serverFieldID.ToString());
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void GetValueFromServerByButton(){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// If either ID was never set, the null ToString throws inside the try, and
					// only the error is logged.
					jo.Call("getValueFromServer",optionID.ToString(), fieldID.ToString());
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}


	public void SetOptionIDByButton(int option_ID){
		// Stores the option ID as a string for the next GetValueFromServerByButton call.
		optionID = option_ID.ToString();
	}

	public void SetFieldIDByButton(int field_ID){
		fieldID = field_ID.ToString();
	}

	//IsADreadyForActionForID

	public void IsADreadyForActionForID(int ID){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// The ID is passed as a string; no local state depends on the answer.
					jo.Call("IsADreadyForActionForID", ID.ToString());
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void ShowChartboostAd(){

		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// Takes no ID and changes no local state.
					jo.Call("ShowChartboostAd");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	private void FakeLoadingStatus(string message){

		// Only "Ready" counts, and the first one just sets fakeLoadingReady; every Ready after
		// that sends "ShowStartInterstitial###1" through the binding.
		if(message.Equals("Ready")){
			if(fakeLoadingReady){
				ZenvirixCMSBinding.sendMessage("ShowStartInterstitial" + "###" + "1");
			}else{
				fakeLoadingReady = true;
			}

		}
	}


	public void RegulateMusic(string status){

		// "off" stops the music for the current scene and freezes time with timeScale 0; "on"
		// restores timeScale 1 and restarts the music. Any other string does nothing, and scenes
		// that are neither "MainMenu" nor named with "Level" only get the timeScale change.
		if(status == "off"){
			if(Application.loadedLevelName =="MainMenu"){
				SoundManager.Instance.Stop_MenuMusic();
			}else if(Application.loadedLevelName.Contains("Level")){
				SoundManager.Instance.Stop_GameplayMusic();
			}
			Time.timeScale = 0;
		}else if(status == "on"){
			Time.timeScale = 1;
			if(Application.loadedLevelName =="MainMenu"){
				SoundManager.Instance.Play_MenuMusic();
			}else if(Application.loadedLevelName.Contains("Level")){
				SoundManager.Instance.Play_GameplayMusic();
			}		
		}
	}


	//SPLASH STARRTUP

	public void CMSLoadingStarted(){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// Takes no arguments; failures are logged.
					jo.Call("CMSLoadingStarted");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}

	public void CMSLoadingHidden(){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// Takes no arguments and changes no local state.
					jo.Call("CMSLoadingHidden");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}


	public void SetStartInterstitialAvailability(string message){
		// The message is parsed twice: "3" stores ID 3 and sets the flag, while "0" or "-1" only
		// clears the flag; text that is not a whole number throws.
		if(int.Parse(message) > 0){ //there is interstitial to be shown
			START_INTERSTITIAL_ID = int.Parse(message);
			startInterstitialReady = true;
		}else{ //no interstitial available
			startInterstitialReady = false;
		}
	}

	public void StartInterstitialBeforeSplashFinished(){
		try{
			using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")){

					// Takes no arguments; failures are logged and no local state changes.
					jo.Call("StartInterstitialBeforeSplashFinished");
				}
			}
		}catch{
			Debug.Log("Error Contacting Android!");
		}
	}
}
