using UnityEngine;
using UnityEngine.UI;

public class ObjectHitHolderInterface : MonoBehaviour {
    //--holder of score numer text 
    public Text pointsNumberTextHolder;                //--UI points number TEXT

    public Text XTextHolder;                          //--UI points number plus/sub

    //---------------------------------------
    //--setting up points number text
    public void SetPointsNumberText(string text)
    {
        pointsNumberTextHolder.text = text;
    }

    //--setting up plus/minus
    public void SetXText(string text)
    {
        XTextHolder.text = text;
    }
}
