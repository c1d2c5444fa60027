using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class LevelSelectControler : MonoBehaviour
{

    //singleton
    private static LevelSelectControler instance = null;

    //--level select menu that startup canvas spawns when start/play is clicked
    public GameObject levelSelectMenu;

    //--holders for world and levels scroll rects - switching happens if back/forward button pushed, depending on which one currently showing
    public GameObject worldsScrollRectHolder;
    public GameObject levelsScrollRectsHolder;

    //--click blocker object
    public GameObject clickBlocker;

    //--become big world animator -- switching happens if backward button pushed 
    public Animator worldLevelAnimator;

    public GameObject loadingHolder;                  //--loading screen

    public GameObject soundOffIcon;                   //--icon shown while sound is turned OF
    public GameObject musicOffIcon;                   //--icon shown while music is turned OF

    public GameObject downloadingPopup;               //--popup shown when downloading needed content
    public GameObject noConnectionPopup;              //--popup shown when no internet connection

    public GameObject crossPromotionPanel;            //--crosspromo popup

    public GameObject ratePopup;                      //--rate popup

    public GameObject watchVideoPopup;                //--watch video popup
    public GameObject videoNotAvailablePopup;         //--video now available popup

    public GameObject notificationsButton;            //--button for notifications
    
    public GameObject plusCoinsHolder;                //--the PLUS coin holder, fades in/out

    public Text plusCoinsNumberText;              //--# of plus coins holder

    //--languages holder
    public GameObject languageButtonsHolder;        //--holder of the language buttons - has vertical layout script and adjusts itself depening on screen size

    //refferences
    public MenuManager menuManager;

    public Text coinsNumber;                      //--displays how many coins current user has

    public Sprite[] ListaThumbnailovaZaLokacije;      //--thumbnails for locations
    
    public Sprite[] ListaThumbnailovaZaSvetoveIChaptere;  //--thumbnails for worlds

    //Shop popup
    public GameObject shopPopup;                    //--shop popup
    public GameObject coinsPack2PlusRemoveAdsHolder;
    public GameObject coinsPack3PlusRemoveAdsHolder;
    public GameObject coinsPack2Holder;
    public GameObject coinsPack3Holder;

    public TextMeshProUGUI hiddenObjectsMainText;     //--HIDDEN OBJECTS main title text
    public TextMeshProUGUI nameOfTheApplicationText;  //--name of application holder
    public Text startButtonText;                  //--START button in the menu

    //--language 
    public Text moreSimilarGamesCharactersCrossText;              //--more similar games

    //--languages
    public Text englishLanguageText;                      //--button
    public Text frenchLanguageText;                       //--button
    public Text russianLanguageText;                      //--button
    public Text germanLanguageText;                       //--button
    public Text italianLanguageText;                      //--button
    public Text spanishLanguageText;                      //--button
    public Text portugeseLanguageText;                    //--button
    public Text turkishLanguageText;                      //--button
    public Text dutchLanguageText;                        //--button
    public Text danishLanguageText;                       //--button
    public Text finnishLanguageText;                      //--button
    public Text swedishLanguageText;                      //--button
    public Text serbianLanguageText;                      //--button
    public Text indonesianLanguageText;                   //--button
    public Text ukranianLanguageText;                     //--button

    public Text selectYourLanguageText;           //--Select your language title

    //--like on faceboo button text
    public Text likeButtonText;                   //--header

    //--settings text
    public Text settingsText;                     //--header

    public Text notificationsOnText;              //--notifications ON text

    public Text notificationsOffText;             //--notifications OFF text

    //--reset all tutorials button
    public Text resetAllTutorialsButtonText;      //--this button resets all tutorials and sets them back to their original state

    //--crosspromotion popup
    public Text areYouReadyForOurNewGamesText;    //--small title

    public Text crosspromotionCharacterYesButtonText;             //--button text

    public Text crosspromotionCharacterNoButtonText;              //--button text

    public Text moreSimilarGamesCrossPromoText;               //--more similar games

    //--rate popup
    public Text rateHeaderText;                   //--rate popup header

    public Text rateTakeMomentToReviewText;       //--take a moment to review text

    public Text rateButtonText;                   //--rate button text

    public Text rateLaterButtonText;              //--later button text

    //--popup texts
    public Text pleaseTurnOnInternetConnectionText;               //--subheader

    public Text noInternetConnectionText;         //--header

    public Text noInternetConnectionOkText;       //--ok button

    public Text noConnectionHeaderText;           //--header

    public Text noConnectionText;                 //--subheader

    public Text noConnectionOkText;               //--ok button

    public Text downloadingContentForNewWorldText;                //--subheader

    public Text downloadingText;                  //--header

    //----------------------------WATCH VIDEO POPUP

    public Text watchVideoToGetMoreCoinsText;     //--positive reward text

    public Text watchVideoHeaderText;             //--header

    public Text watchVideoYesText;                //--watch video "YES" button

    public Text watchVideoNoText;                 //--watch video "NO" button

    //----------------------------VIDEO NOT AVAILABLE POPUP

    public Text videoNotAvailableText;            //--negative reward text

    public Text videoNotAvailableWatchVideoHeaderText;            //--header

    public Text videoNotAvailableOkText;          //--ok button

    //----------------------------SHOP POPUP

    public Text restorInappsButtonText;           //--restore in-apps button text

    public Text watchVideoShopButtonText;         //--watch video

    public Text shopPopupShopText;                //--shop header

    public Text coins600BuyText;                  //--buy title

    public Text coins1500BuyText;                 //--buy title

    public Text coins2500BuyText;                 //--buy title

    public Text coins1500BuyRemoveAdsText;        //--buy title

    public Text coins2500BuyRemoveAdsText;        //--buy title

    public Text removeAdsBuyText;                 //--buy title

    //--please update game popup
    public Text pleaseUpdateGameText;             //--subheader

    public Text pleaseUpdateGameYesButtnText;     //--button

    //INAPPS stuff
    public Text dailyRewardHeaderText;            //--daily reward header

    public Text coins600PriceText;                         //--price text

    public Text coins1500PriceText;

    public Text coins2500PriceText;

    public Text coins1500RAPriceText;

    public Text coins2500RAPriceText;

    public Text removeAdsPriceText;

    //_______________________________________________

    //--amount text
    public Text coins600AmountText;

    public Text coins1500AmountText;

    public Text coins2500AmountText;

    public Text coins1500RAAmountText;

    public Text coins2500RAAmountText;

    //--button holder
    public Button coins600Button;

    public Button coins1500Button;

    public Button coins2500Button;

    public Button coins1500RAButton;

    public Button coins2500RAButton;
    public Button removeAdsButton;

    //--icon
    public GameObject removeAdsIconGameObject;

    public GameObject removeAdsBoughtIconGameObject;

    //--holder
    public GameObject restoreInappsHolder;

    //--social media buttons - facebook like buttons
    public GameObject facebookLikeButton;

    //--text for facebook button
    public Text facebookLikeCoinsAndText;

    //--text for like on facebook button
    public Text facebookLikeText;

    //--new content stuff
    public GameObject startCrossPromotionHolder;      //--this is what pops-up when player clicks on 'START' button

    public Text startCrossPromotionHeaderText;    //--header that says, "Ready for our new HOG?"

    //--language
    public Text languageSelectButtonText;         //--string for showing popup for language change
    //downloading content
    public Image downloadProgressBarImage;            //--progressbar image
    public Text downloadProgressText;             //--download progress text

    //--rate the content
    public Image[] rateStarImagesFrom1to5;

    public GameObject pleaseUpdateGamePopup;          //--popup info section - please update game

    public GameObject resetProgressPopup;             //--reset progress - popup which shows up when user clicks on button to reset progress

    public Text resetProgressHeaderText;          //--header of reset progress popup

    public Text resetProgressContentText;         //--subheader of reset progress popup

    public Text resetProgressYesButtonText;       //--button yes text

    public Text resetProgressNoButtonText;        //--button no text

    public Text resetProgressSettingsButtonText;      //--title for reset progress button in the settings

    public Animator toggleMusicAnimator;              //--toggle button
    public Animator toggleSoundAnimator;              //--toggle button
    public Animator toggleNotificationsAnimator;      //--notifications animator

    public Animator splashAnimator;                   //--animator which makes huge splash page big then small

    //--levels world animators
    public Animator backButtonWorldsLevelsAnimator;       //--back button animator

    //--scroll bars and buttons scrolling up and down
    public GameObject settingsPopup;                  //--settings popup :)

    public Button currentScrollForwardButton;         //--the scroll-right button, refresh on click start/back level button click

    public Button currentScrollBackwardButton;        //--the scroll-left  button, refresh on click start/back level button click

    //--main menu background animator - becosming small and more
    public Animator mainMenuBackground;

    //--worlds scroll bar
    public GameObject worldsScrollBar;            //--invert the rotation if back button clicked

    public GameObject levelsScrollBar;            //--invert the rotation if back button clicked

    //--START button in the menu
    public Button startButton;

    //--new games
    public GameObject likeOnFacebookHolder;           //--game on facebook

    public GameObject visitUsOnWebHolder;             //--visit us on web button

    public static LevelSelectControler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (LevelSelectControler)FindObjectOfType(typeof(LevelSelectControler));
            }
            return instance;
        }
    }


}
