using UnityEngine;
using UnityEngine.UI;

public class PlusMinusHolderInterface : MonoBehaviour {
    //--holder of + score of - score holder
    public Text plusMinusTextHolder;            //--UI plus/minus text

    //---------------------------------------
    //sets plus/minus text
    public void SetPlusMinusText(string text)
    {
        plusMinusTextHolder.text = text;
    }
}
