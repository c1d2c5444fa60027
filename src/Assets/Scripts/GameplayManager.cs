/*
 * Awake builds the level scene and the menus around it, and a coroutine it starts plays the intro
 * animations and then starts play. Awake loads the SceneHolder prefab from the asset bundle or
 * from Resources and mirrors it if the level is flagged. It also sets up the hint button, the
 * sound toggles, the shop prices and the gameplay music. Unity runs Awake before Start, so
 * halfScreenWidth is already set when Start uses it to place the cameras and pick objects.
 * ShowLoadingAndReadyGoAnimations moves through the panel, game panel and ready-go animations by
 * checking animator states each frame, then sets gameStarted and calls StartGame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using System;

public partial class GameplayManager : MonoBehaviour
{
    [HideInInspector]
    public int gameMode;
    [HideInInspector]
    public int numberOfOfferedObjectsForSearching;
    [HideInInspector]
    public bool gamePaused;
    [HideInInspector]
    public RaycastHit2D rayHit;
    [HideInInspector]
    public int hiddenObjectsNumber;

    [HideInInspector]
    public GameObject hiddenObjectsHolder;
    [HideInInspector]
    public ObjectProperties[] listOfAllHiddenObjects;
    [HideInInspector]
    public List<ObjectProperties> remainingHiddenObjectsList;
    [HideInInspector]
    public List<ObjectProperties> currentHiddenObjects;
    [HideInInspector]
    public int numberOfHits;
    [HideInInspector]
    public int basicPointsValue;
    [HideInInspector]
    int currentBonusPointsMultiplier;
    [HideInInspector]
    public int maxBonusPointsMultiplier;
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int bonusTime;
    [HideInInspector]
    public float bonusTimerStartTime;
    [HideInInspector]
    public float bonusTimeLeftWhenPaused;

    public int clicksTimeoutMaxClicks;
    [HideInInspector]
    public int clicksTimeoutCounter;
    [HideInInspector]
    public float clicksTimeoutStartTime;
    public float clicksTimeoutTime;
    public float pauseCounterTime;

    [HideInInspector]
    public float hintCountDownTime;
    [HideInInspector]
    public float firstUnsuccessfullClickTime;
    public int hintedObjectIndex;
    [HideInInspector]
    public ObjectProperties hintedGameObject;

    [HideInInspector]
    public float timeAttackModeTime;


    public MenuManager menuManager;

    public Sprite transparentSprite;

    public bool isMovingZoomedImage;
    
    public bool isZooming;
    public bool isZoomedIn;

    public string[] difficultiesByLevels;

    public float stepSpeed;

    [HideInInspector]
    public int coinsCollected;

    public List<AudioSource> ambientAndIdleSounds;
    
    public static bool gameStarted;
    
    public GameObject tutorialPrefab;
    public Transform tutorialObject;

    public static GameplayManager gameplayManager;
    public static bool isTap;

    public GameObject flashLightHolder;
    public GameObject findTheDifferenceCamera;
    /// <summary>
    /// Set in Awake as orthographic size times screen width over height; for example, size 5 on a
    /// 1920x1080 screen gives about 8.89 world units. In mode 7, Start uses half of this as the
    /// largest random camera offset and as the limit for which objects can be picked.
    /// </summary>
    public float halfScreenWidth;
    public GameObject objectPrefab;
    public RuntimeAnimatorController defaultObjectAnimatorController;
    public GameObject cardGamePanelHolder;
    public GameObject textureRenderCamera;
    /// <summary>
    /// Eleven labels whose order matches the game-mode values 0 to 10 handled in Start's switch.
    /// </summary>
    string[] listOfGameplays;

    public int starFillPrice;

    [HideInInspector]
    public bool hintReady;
    [HideInInspector]
    public int hintValue;
    [HideInInspector]
    public float hintFillStartTime;
    [HideInInspector]
    public float hintTimeLeftWhenPaused;

    [HideInInspector]
    public bool toLevelFinishedPanel;

    [HideInInspector]
    GameObject sceneHolderObject;
    public Transform hitObjectPivot;
    public bool pivotFound = false;

    private void Awake()
    {
        // Locations at or above the bundle threshold load from the loaded asset bundle, and index
        // 0 takes this branch but loads nothing here. Lower non-zero indexes load from Resources;
        // for example, index 3 loads "Level3/SceneHolder".
        if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles || GlobalVariables.locationIndex == 0) {
            if (GlobalVariables.locationIndex != 0) {
                sceneHolderObject = Instantiate(AssetBundleManager.Instance.loadedAssetBundle.LoadAsset("SceneHolder.prefab") as GameObject);
                // Instantiate adds "(Clone)" to the name, so it is renamed so that the
                // GameObject.Find("SceneHolder/...") paths used here, in Start and in the
                // coroutine still find it.
                sceneHolderObject.name = "SceneHolder";
                // A flag of 1 for the selected world and level mirrors the whole scene
                // horizontally with a negative x scale.
                if (GlobalVariables.levelFlipes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1) {
                    sceneHolderObject.transform.localScale = new Vector3(-1,1,1);
                }
            }
        }
        else {
            sceneHolderObject = Instantiate(Resources.Load("Level" + GlobalVariables.locationIndex.ToString() + "/SceneHolder")) as GameObject;
            sceneHolderObject.name = "SceneHolder";
            if (GlobalVariables.levelFlipes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1) {
                sceneHolderObject.transform.localScale = new Vector3(-1,1,1);
            }
        }

        // The coroutine runs only up to its first yield now, so its animation work resumes on a
        // later frame, after Start has set up the level.
        StartCoroutine("ShowLoadingAndReadyGoAnimations");

        if (SoundManager.soundOn == 0) {
            LevelControler.Instance.toggleSoundAnimator.Play("ToggleSwitchOFF", 0, 0);
        }

        if (SoundManager.musicOn == 0) {
            LevelControler.Instance.toggleMusicAnimator.Play("ToggleSwitchOFF", 0, 0);
        }

        listOfGameplays = new string[] { "Classic", "Time attack", "Picture Search", "Silhouettes", "Scrambled Words", "Night Mode", "Picture Parts", "Find The Difference", "Mosaic", "Memory Game", "Story"  };

        gameStarted = false;
        isTap = false;
        
        // z is set to 10 here, and the coroutine later moves it to 5 for bundle locations and
        // location 0.
        GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").transform.position = new Vector3(0,0,10);

        halfScreenWidth = Camera.main.orthographicSize * Screen.width / Screen.height;

        // Clearing first means HintButtonPressed is the only listener, even if the button already
        // had handlers attached.
        LevelControler.Instance.hintButton.onClick.RemoveAllListeners();
        LevelControler.Instance.hintButton.onClick.AddListener(HintButtonPressed);
        starFillPrice = -1;
        SetTextsTranslations();
        // On this store the hint starts ready: full fill, white icon, button enabled and hint
        // value 0.
        if (GlobalVariables.isAmazon) {
            hintReady = true;
            LevelControler.Instance.hintButtonIcon.color = Color.white;
            LevelControler.Instance.hintButtonBackground.fillAmount = 1;
            LevelControler.Instance.hintButtonAnimator.GetComponent<Button>().enabled = true;
            hintValue = 0;
        }
        
        LevelControler.Instance.coins600PriceText.text = ZenvirixAndroidInApps.coins600Price;
        LevelControler.Instance.coins1500PriceText.text = ZenvirixAndroidInApps.coins1500Price;
        LevelControler.Instance.coins2500PriceText.text = ZenvirixAndroidInApps.coins2500Price;
        LevelControler.Instance.coins1500RAPriceText.text = ZenvirixAndroidInApps.coins1500RAPrice;
        LevelControler.Instance.coins2500RAPriceText.text = ZenvirixAndroidInApps.coins2500RAPrice;
        LevelControler.Instance.removeAdsPriceText.text = ZenvirixAndroidInApps.removeAdsPrice;

        LevelControler.Instance.coins600AmountText.text = GlobalVariables.coinsInappValues[0].ToString();
        LevelControler.Instance.coins1500AmountText.text = GlobalVariables.coinsInappValues[1].ToString();
        LevelControler.Instance.coins2500AmountText.text = GlobalVariables.coinsInappValues[2].ToString();
        // The combo packs with ad removal reuse coin amounts 1 and 2, so they show the same coin
        // counts as the plain second and third packs.
        LevelControler.Instance.coins1500RAAmountText.text = GlobalVariables.coinsInappValues[1].ToString();
        LevelControler.Instance.coins2500RAAmountText.text = GlobalVariables.coinsInappValues[2].ToString();

        // Once ad removal is bought, the remove-ads button and the combo packs are hidden and the
        // plain packs are shown in their place.
        if (GlobalVariables.removeAdsBought) {
            LevelControler.Instance.removeAdsButton.transform.parent.gameObject.SetActive(false);
            LevelControler.Instance.coinsPack2PlusRemoveAdsHolder.SetActive(false);
            LevelControler.Instance.coinsPack3PlusRemoveAdsHolder.SetActive(false);
            LevelControler.Instance.coinsPack2Holder.SetActive(true);
            LevelControler.Instance.coinsPack3Holder.SetActive(true);
        }
        toLevelFinishedPanel = false;
        GlobalVariables.returnedFromGameplay = true;

        
        SoundManager.Instance.Play_GameplayMusic();
    }

    /// <summary>
    /// Setting an animator's speed to 0 holds it on its current frame. The steps below freeze or
    /// release the animators one at a time so the panels come in in order, and each wait checks the
    /// animator state every frame.
    /// </summary>
    IEnumerator ShowLoadingAndReadyGoAnimations()
    {
        yield return null;

        if (GlobalVariables.isStoryMode) {
            LevelControler.Instance.rightPanelAnimator.Play("ToStoryMode", 0, 0);
        }

        // These are frozen right after Play so each one holds its first frame until the steps
        // below release it.
        LevelControler.Instance.rightPanelAnimator.speed = 0;
        LevelControler.Instance.loadingAnimator.speed = 0;
        LevelControler.Instance.readyGoAnimator.speed = 0;

        LevelControler.Instance.leftPanelAnimator.Play("LeftPanelIn", 0, 0);

        if (!GlobalVariables.isStoryMode) {
            LevelControler.Instance.rightPanelAnimator.Play("InLeftOutRightPanel", 0, 0);
        }
        // This short wait lets the left panel move a little before it is frozen and the right
        // panel is released.
        yield return new WaitForSeconds(0.1f);

        LevelControler.Instance.leftPanelAnimator.speed = 0;
        LevelControler.Instance.rightPanelAnimator.speed = 1;

        // Waits until the right panel's transition has reached its idle state.
        while (!LevelControler.Instance.rightPanelAnimator.GetCurrentAnimatorStateInfo(0).IsName("RightPanelIdle")) {
            yield return null;
        }
        
        LevelControler.Instance.gamePanel.SetActive(true);
        LevelControler.Instance.gamePanelAnimator.Play("GamePanelIn", 0, 0);
        LevelControler.Instance.readyGoAnimator.speed = 0.1f;

        // normalizedTime reaches 1 when the first pass of GamePanelIn ends.
        while (LevelControler.Instance.gamePanelAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) {
            yield return null;
        }

        // Play does not continue while splashes are shown.
        while (SceneHolder.splashesAreShown) {
            yield return null;
        }

        if (menuManager.useSWRRatio) {
            if (menuManager.screenWidthRatio == 16) {
                
                // GetComponentsInChildren returns the holder itself and all nested transforms, so
                // the parent check moves only direct children up by one unit.
                foreach (Transform child in SceneHolder.backgroundHolder.GetComponentsInChildren<Transform>()) {
                    if (child.parent == SceneHolder.backgroundHolder.transform) {
                        child.position = new Vector3(child.position.x, child.position.y+1, child.position.z);
                    }
                }
            }
        }

        if (GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles || GlobalVariables.locationIndex == 0)
            GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").transform.position = new Vector3(0,0,5f);
        else
            GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").transform.position = new Vector3(0,0,10);

        // The background button stays disabled in the memory game, mode 10 and scrambled words.
        if (!GlobalVariables.isMemoryGame && GlobalVariables.gameMode != 10 && !GlobalVariables.isScrambledWords)
            LevelControler.Instance.backgroundButtonAnimator.GetComponent<Button>().interactable = true;

        LevelControler.Instance.readyGoAnimator.Play("ReadyGo", 0, 0);
        // Waits until ReadyGo has passed into the ReadyGoNothing state.
        while (!LevelControler.Instance.readyGoAnimator.GetCurrentAnimatorStateInfo(0).IsName("ReadyGoNothing") ) {

            yield return null;
        }

        // After the intro, the game panel is hidden and the intro animators are frozen before
        // gameStarted is set and StartGame is called.
        LevelControler.Instance.gamePanel.SetActive(false);
        LevelControler.Instance.rightPanelAnimator.speed = 0;
        LevelControler.Instance.loadingAnimator.speed = 0;
        LevelControler.Instance.readyGoAnimator.speed = 0;
        LevelControler.Instance.cardsCollectedAnimator.speed = 0;
        LevelControler.Instance.coinsCollectedAnimator.speed = 0;
        gameStarted = true;
        GlobalVariables.returnedFromGameplay = true;
        StartGame();
    }
}
