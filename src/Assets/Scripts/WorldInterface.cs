using UnityEngine;
using UnityEngine.UI;

public class WorldInterface : MonoBehaviour
{

    //--what are we showing?
    public GameObject lockedElementsHolder;

    public GameObject unlockedElementsHolder;

    //--thumbnail for worlds and chapters
    public Image lockedThumbnailHolder;

    public Image unlockedThumbnailHolder;

    //--what are we showing?
    public Text collectedStarsNumberText;

    public Text totalStarsNumberForThisWorld;

    public Text totalStarsCollected;

    public Text collectedStarsRequiredStars;

    //--locked/unlocked texts for world interface
    public Text worldLockedHeaderText;

    public Text worldUnlockedHeaderText;

    public Text worldNumberText;          //--world selection only (1/2/3/4/etc.)

    //--gameplay icons for this world
    public Transform gameplayIconsHolder;

}
