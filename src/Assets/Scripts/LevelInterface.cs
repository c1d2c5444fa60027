using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelInterface : MonoBehaviour
{
    //-------------------------------------------------
    //--additional holder (for longer text i.e. serbian based languages - shows collected stars and such
    public GameObject unlockedHolder;

    public GameObject lockedHolder;

    //-------------------------------------------------
    //--thumbnail for levels selection scenes
    public Image lockedThumbnailHolder;

    public Image unlockedThumbnailHolder;

    //--what are we showing?
    public Text collectedStarsNumberText;

    //--star filling
    public Image star1FillImage;

    public Image star2FillImage;

    public Image star3FillImage;

    public Image star4FillImage;

    public Image star5FillImage;

    //--setting up how many points left to next star (and how many collected stars in general
    public GameObject pointsToNextStarHolder;

    public GameObject numberOfColledtedStarsHolder;

    public GameObject starsObjectsHolder;                //--star objects holder

    //--requirement holder
    public GameObject levelRequirementsHolder;                          //--screenshot for next gameplay (from main menu)

    //--language
    public Text remainingPointsToNextStarText;                //--you need ?? more score to colect knight star

    public Text remainingPointsToNextStarNumberText;

    public Text levelLockedHeaderText;                    //--REQUIREMENT

    public Text levelUnlockedHeaderText;                  //--READY TO PLAY

    public Text youNeed3StarsText;                        //--to unlock it, you need 3 stars

    public Text playButtonText;                           //--PLAY selection game

    //--button
    public GameObject playButtonGameObject;               //--play button

    //--gameplay icon holder
    public Transform gameplayIconHolder;
}
