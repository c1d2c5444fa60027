using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using TMPro;

public class LevelControler : MonoBehaviour
{

    //--singleton
    private static LevelControler instance = null;

    public static LevelControler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LevelControler)) as LevelControler;
            }
            return instance;
        }
    }

    public Image bonusPointsTimeBar;                //--bonus points time bar

    //--pause panel
    public GameObject pausePanel;                   //--pause panel
    public Text pauseCounterText;                   //--pause counter text
    public GameObject pauseButtonsHolder;           //--pause buttons holder
    public GameObject continueButtonHolder;         //--continue button holder

    //--hint button
    public Animator hintButtonAnimator;             //--hint button animator
    public Image hintButtonIcon;                    //--hint button icon
    public Image hintButtonBackground;              //--hint button background
    public GameObject hintHolder;                   //--hint holder
    public GameObject findTheDifferenceHintHolder;  //--hint holder for find the difference

    //--game over panel
    public GameObject gameOverPanel;                //--game over panel
    public Text gameOverScoreText;                  //--game over score text
    public GameObject finishContinueButton;         //--continue button
    public GameObject finishReplayButton;           //--replay button
    public GameObject finishHomeButton;             //--home button
    public Text gameOverStarsCollectedText;         //--collected stars text
    public Text collectedCoinsText;                 //--collected coins text

    public Timer timeAttackTimerHolder;             //--timer for timeAttack levels
    public GameObject timerHolder;

    public GameObject[] hitGraphicsPool;               //--particle effects pooling while user hits
    public GameObject[] missGraphicsPool;               //--particle effects pooling while user misses

    [Header("Find The Difference")]
    public GameObject[] findTheDifferencePool;      //--find the difference hit pooling

    public Image[] levelFinishedStars;              //--sprites for gameplay level stars progress bar
    public GameObject[] levelStarFinishParticles;        //--particle effects for the level star progress bar

    [Header("Level Finished Sparkle")]
    public GameObject levelFinishedParticlesHolder;               //--particles for the end of the level collecting coins

    [Header("Collected coins number")]
    public Text pointsLeftForNextStar;              //--levelFinished UI stars children object text: here we show how many points left needed to collect next star

    [Header("Sound button")]
    public GameObject loadingHolder;                //--loading screen

    public GameObject soundOffIcon;                 //--icon shown while sound is turned OF
    public GameObject musicOffIcon;                 //--icon shown while music is turned OF

    public GameObject watchVideoPanel;              //--watch video asking panel
    public GameObject videoNotAvailablePanel;       //--popup if video ads not available

    //--------------------------------------------------
    public Text readyText;                    //--Ready text holder run-time localized values
    public Text goText;                       //--Go text holder run-time localized values

    [Header("Plus/Minus Holders")]
    public GameObject plusCoinsHolder;              //--plus coins prefab holder
    public GameObject minusCoinsHolder;             //--minus coins prefab holder

    public Text plusCoinsTextHolder;          //--plus coins text holder
    public Text minusCoinsTextHolder;         //--minus coins text holder

    //--find the difference panel
    public Text findTheDifferenceText;             //--how many differences there are object holder

    public Text findTheDifferenceRequirementText;      //--how many differences needed to be found in order to pass TEXT

    //--panel holder for each mosaic game mode
    public GameObject mosaicGamePanelHolder;        //--holder of mosaic game
    public Sprite mosaicGameHintIcon;               //--hint icon to show

    //--parent holder for memory game interface
    public GameObject memoryGameInterfaceHolder;    //--memory game TOP NAVIGATION (HEADER) interface (click counter, seconds remianing etc)

    //--parent holder for card game panel
    public GameObject cardGamePanelHolder;          //--holder of the card game (holder of all elements - header etc)

    //--------------------------
    //--collectible scene holder prefab
    public GameObject scenePartPrefab;

    //--------------------------------------------------------------------Shop Popup

    public GameObject fillStarInterfaceHolder;      //--filling up star prefab
    public GameObject doubleCoinsInterfaceHolder;   //--double coins prefab

    public Image hintProgressImage;                //--hint progress image
    public GameObject shopPopup;                    //--shop popup
    public GameObject coinsPack2PlusRemoveAdsHolder;
    public GameObject coinsPack3PlusRemoveAdsHolder;
    public GameObject coinsPack2Holder;
    public GameObject coinsPack3Holder;

    public GameObject storyCanvas;                  //--storyCanvas

    public Button hintButton;                      //--button for hint

    //--shop UI texts

    //--buttons
    public Text coins600PriceText;                 //--title for 600 coins
    public Text coins1500PriceText;                //--title for 1500 coins
    public Text coins2500PriceText;                //--title for 2500 coins
    public Text coins1500RAPriceText;              //--title for 1500 coins + remove ads
    public Text coins2500RAPriceText;              //--title for 2500 coins + remove ads
    public Text removeAdsPriceText;                //--title for remove ads

    //--holder
    public Text coins600AmountText;                //--amount for 600 coins
    public Text coins1500AmountText;               //--amount for 1500 coins
    public Text coins2500AmountText;               //--amount for 2500 coins
    public Text coins1500RAAmountText;             //--amount for 1500 coins + remove ads
    public Text coins2500RAAmountText;             //--amoutn for 2500 coins + remove ads

    public Button removeAdsButton;                 //--button remove ads
    public GameObject removeAdsIcon;                //--icon for not removed ads
    public GameObject removeAdsBoughtIcon;          //--icon for removed ads
    public GameObject restoreInappsHolder;          //--holder for restore inapps

    //------------------------------------------------- FIND THE DIRECTION HOLDERS
    public GameObject findTheDifferenceFrameHolder;        //--Holder parent for find the difference game type, containing the tie frame image, bonus progress etc.

    public Image findTheDifferenceBonusProgressImage;  //--bonus progress fill image container

    public GameObject bonusProgressHolder;                  //--bonus progress sparkle/text holder
    public GameObject bonusProgressFindTheDifferenceHolder; //--bonus progress sparkle/text holder for find the difference gameplay type

    //--holder of hasd hidden pbjects holders
    public Transform hiddenObjectsHolderInterface;

    //--HODPrefabs
    public GameObject textHOHolder;                       //--text hidden object holder (TEXTS holder)
    public GameObject picturesHOHolder;                   //--pictures hidden object holder (PICTURES holder)
    public GameObject silhouettesHOHolder;                //--silhouette hidden object holder (SILHOUETTES holder)
    public GameObject scenePartsHOHolder;                 //--sceneparts holder

    //--interface prefabs
    public GameObject hiddenObjectInterfacePrefab;            //--hidden object interface prefab
    public GameObject textHOInterfacePrefab;              //--text hidden object interface prefab (holds new)
    public GameObject picturesHOInterfacePrefab;          //--pictures hidden object interface prefab (holds new)
    public GameObject silhouettesHOInterfacePrefab;       //--picture silhouettes hidden object interface prefab (holds new)
    public GameObject scenePartsHOInterfacePrefab;        //--sceneparts HOD interface prefab (holds new)

    //------------------------------------------------- ICON OBJECTS TO HIDE
    public GameObject pauseButton;                          //--pause button holder - turned off while game paused

    public GameObject pointsToNextStarHolder;               //--shows how many points to collect to get star

    public GameObject arrowGameObject;                      //--arrow holder

    public GameObject allStarsCollectedHolder;              //--container for showing find out how to get guaranteed star to gameover

    //--------------------LANGUAGE - PAUSE HOLDER
    public Text pauseText;                                //--PAUSED text

    public Text pauseContinueText;                        //--continue text
    public Text pauseResumeText;                          //--resume text
    public Text pauseQuitText;                            //--quit text

    //--------------------LANGUAGE - LEVEL FINISHED HOLDER

    public Text levelFinishedCoinsRewardText;             //--you got sth number of coins
    public Text levelFinishedPointsToNextStarText;        //--to get a star, you need sth. more points
    public Text levelFinishedContinueText;                //--continue button

    public Text levelFinishedFillStarText;                //--'fill star' button
    public Text levelFinishedFillStarPriceText;           //--'fill star' button for how much coins it cost
    public Text levelFinishedDoubleCoinsText;             //--'collect x2' button

    public Text levelFinishedPointsWonText;               //--you won points text

    //--------------------LANGUAGE - WATCH VIDEO HOLDER

    public Text videoAvailableWatchVideoToGetMoreCoinsText;     //--watch video positive text
    public Text videoAvailableWatchVideoText;     //--watch video header
    public Text videoAvailableYesText;            //--watch video yes button text
    public Text videoAvailableNoText;             //--watch video no button text

    //--------------------LANGUAGE - VIDEO NOT AVAILABLE HOLDER

    public Text videoUnavailableVideoNotAvailableText;    //--video not available negative text

    public Text videoUnavailableWatchVideoText;    //--video not available header

    public Text videoUnavailableOkText;           //--ok button

    //--------------------LANGUAGE - SHOP POPUP HOLDER

    public Text shopRestoreText;                  //--restore

    public Text shopWatchVideoText;               //--watch video

    public Text shopShopText;                     //--shop

    public Text shopCoins600BuyText;              //--buy

    public Text shopCoins1500BuyText;             //--buy

    public Text shopCoins2500BuyText;             //--buy

    public Text shopCoins1500RABuyText;           //--buy

    public Text shopCoins2500RABuyText;           //--buy

    public Text removeAdsBuyText;                 //--buy

    public Button fillStarButton;                  //--fill the star button

    //--downloading content
    public Image downloadProgressBarImage;             //--progressbar image
    public Text downloadProgressText;              //--download progress text

    //--------------------BIG POPUP HOLDERS
    public GameObject downloadingPopup;               //--downloading content popup

    public Text downloadingText;                  //--downloading content header text

    public Text downloadingContentText;           //--subheader for downloading

    //--------------------COINS && STARS HOLDER
    public GameObject coinsAndStarsHolder;            //--holder of single stars and coins and hint button

    public GameObject starsHolder;                    //--holder of single stars HOLDER - single star holder

    public GameObject starsNumberHolder;              //--holder of single stars NUMBER

    //--------------------STORY GAMEPLAY TROPHY HOLDER
    public GameObject storyGameplayTrophyHolder;      //--trophy image shown steadily in story gameplay

    //--------------------TOGGLE buttons
    public Animator toggleSoundAnimator;              //--toggle button
    public Animator toggleMusicAnimator;              //--toggle music

    //--------------------OTHER STUFF
    public Camera interfaceCamera;                    //--camera object

    //--------------------MENU MANAGER
    public MenuManager menuManager;

    //--------------------RATE POPUP
    public GameObject ratePopup;

    public Text rateTakeMomentToReviewText;       //--take a moment to review text

    public Text rateButtonText;                   //--rate button text

    public Text rateLaterButtonText;              //--later button text

    //--------------------PANELS AND ANIMATORS
    public GameObject mainMenu;                         //--main menu panel
    public GameObject gamePanel;                        //--ready/go game panel
    public Animator gamePanelAnimator;
    public Animator gameOverPanelAnimator;
    public Animator leftPanelAnimator;
    public Animator rightPanelAnimator;
    public Animator loadingAnimator;
    public Animator readyGoAnimator;
    public Animator cardsCollectedAnimator;
    public Animator coinsCollectedAnimator;
    public Animator backgroundButtonAnimator;
    public Animator plusStarOneToZeroAnimator;
    public Animator minusStarOneToZeroAnimator;
    public Text starsText;                              //--total stars text
    public TextMeshProUGUI startGameTimerText;          //--countdown before the game starts
    public GameObject pointsBarHolder;                  //--bonus points bar fill

}
