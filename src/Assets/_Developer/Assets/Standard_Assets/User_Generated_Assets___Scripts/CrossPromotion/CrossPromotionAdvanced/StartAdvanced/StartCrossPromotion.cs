/*
 * Cycles one button's icon and label through the promoted apps from the shared CrossPromotion data
 * and opens the shown app's link when the button is pressed. Awake caches each entry's icon,
 * translated name and link, then starts a repeating ChangeData call. ChangeData shows the entry at
 * index, stores its link in currentLink for Clicked, and advances index.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class StartCrossPromotion : MonoBehaviour
{
    [Tooltip("Time to update info (Loop).")]
    public float refreshDataTime = 2;
    
    [Tooltip("Current icon texture to show")]
    public RawImage currentIcon;

    [Tooltip("Text to show")]
    public Text currentText;
    
    //An index to run through the top 10 games list
    private int index;

    private Texture2D[] icons;
    private string[] appNames;
    private string[] links;
    private string currentLink;
    
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => { Clicked(); });
        
        icons = new Texture2D[CrossPromotion.Instance.crossPromotionData.Count];
        appNames = new string[CrossPromotion.Instance.crossPromotionData.Count];
        links = new string[CrossPromotion.Instance.crossPromotionData.Count];
        
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            icons[i] = CrossPromotion.Instance.crossPromotionData[i].appIcon;
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
            links[i] = CrossPromotion.Instance.crossPromotionData[i].link;
        }

        //Repeat a function in "x" seconds
        if (appNames.Length > 0)
            InvokeRepeating("ChangeData", 0f, refreshDataTime);
    }

    //Updates the next game icon and the URL
    void ChangeData()
    {
        if (currentText.tag == "UpperCase")
        {
            currentText.text = appNames[index].ToUpper();    
        }
        else
        {
            currentText.text = appNames[index];
        }
        
        currentIcon.texture = icons[index];
        currentLink = links[index];

        //Passes to the next game in the icon list
        index = (index != appNames.Length - 1) ? index + 1 : 0;
    }

    //Opens URL in the browser
    public void Clicked()
    {
        Debug.Log("CLICKED: " + currentLink);
        Application.OpenURL(currentLink);
    }

    /// <summary>
    /// Only the cached names are rewritten; the label picks up the new language on the next
    /// ChangeData tick.
    /// </summary>
    public void RefreshAppNames()
    {
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
        }
    }
}
