/*
 * Fills pre-placed promotion slots under appsHolder from the shared CrossPromotion data and opens
 * an app's link when its slot is clicked. Awake caches each entry's icon, its name in the selected
 * language and its link, then matches slot i to entry i by position. RefreshAppNames rewrites the
 * labels for the current language and relies on the arrays that Awake built.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitCrossPromotion : MonoBehaviour
{
    [Tooltip("Parent that will contain all prefabs instanced.")]
    public Transform appsHolder;
    
    /// <summary>
    /// Parallel arrays, so entry i's icon, translated name and link share index i.
    /// </summary>
    private Texture2D[] icons;
    private string[] appNames;
    private string[] links;

    private void Awake()
    {
        icons = new Texture2D[CrossPromotion.Instance.crossPromotionData.Count];
        appNames = new string[CrossPromotion.Instance.crossPromotionData.Count];
        links = new string[CrossPromotion.Instance.crossPromotionData.Count];
        
        for (int i = 0; i < CrossPromotion.Instance.crossPromotionData.Count; i++)
        {
            icons[i] = CrossPromotion.Instance.crossPromotionData[i].appIcon;
            appNames[i] = CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
            links[i] = CrossPromotion.Instance.crossPromotionData[i].link;
        }

        //Update textures on prefab icons
        for (int i = 0; i < appsHolder.childCount; i++)
        {
            // A slot is filled only when an entry exists at its position and its name is not
            // empty; with 5 slots and 3 entries, slots 3 and 4 are hidden.
            if (i < appNames.Length && i < icons.Length && !appNames[i].Equals(string.Empty))
            {
                // The label and icon sit under the first child of the slot's first child, and a
                // label tagged UpperCase shows the name in capitals.
                if (appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").tag == "UpperCase")
                {
                    appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").GetComponent<Text>().text =
                        appNames[i].ToUpper();    
                }
                else
                {
                    appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").GetComponent<Text>().text =
                        appNames[i];
                }
                
                appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("Icon").GetComponent<RawImage>().texture =
                    icons[i];
            }
            else
            {
                appsHolder.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// index is the slot position, which matches the order of links.
    /// </summary>
    public void ItemClicked(int index)
    {
        Application.OpenURL(links[index]);
    }

    public void RefreshAppNames()
    {
        //Update textures on prefab icons
        for (int i = 0; i < appsHolder.childCount; i++)
        {
            // This uses the same test as Awake, but only the label text is rewritten, so icons and
            // hidden slots stay as they are.
            if (i < appNames.Length && i < icons.Length && !appNames[i].Equals(string.Empty))
            {
                if (appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").tag == "UpperCase")
                {
                    appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").GetComponent<Text>().text =
                        CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage].ToUpper();
                }
                else
                {
                    appsHolder.GetChild(i).GetChild(0).GetChild(0).Find("TextGamePromotion").GetComponent<Text>().text =
                        CrossPromotion.Instance.crossPromotionData[i].appNameTranslations[LanguageManager.selectedLanguage];
                }
            }
        }
    }
}
