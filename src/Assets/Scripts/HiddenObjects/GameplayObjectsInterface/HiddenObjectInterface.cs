using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HiddenObjectInterface : MonoBehaviour {

    //--UI elements
    public Image hiddenObjectImage;       //--image shown on interface if current hidden object is of type 'Picture'
    public RawImage hiddenObjectRawImage; //--raw image shown on interface if current hidden object is of type 'SceneParts'

    public Text hiddenObjectText;         //--text shown on interface if current hidden object is of type 'Text'


    public GameObject imagesGameplayHolder;
    public GameObject textsGameplayHolder;

    //--------------------------------------------------
    //--setting up sprite of image
    //--if current hidden object is of type Picture, then we refresh image using this function
    public void SetImage(Sprite image)
    {
        hiddenObjectImage.sprite = image;
    }

    //--setting up text
    //--if current hidden object is of type Text, then we refresh interface using this function
    public void SetText(string text)
    {
        hiddenObjectText.text = text;
    }

    //--setting up rawimage
    //--if current hidden object is of type SceneParts, then we refresh interface using this function
    public void SetRawImage(RawImage ri)
    {
        // The texture and UV rect are copied onto this interface's own RawImage, so the source
        // component is not shown itself.
        hiddenObjectRawImage.texture = ri.texture;
        hiddenObjectRawImage.uvRect = ri.uvRect;
    }

    //-----------------------------------------------
    //-----------------------------------------------
    //--refreshing the text using animations
    public void RefreshTextGraphics(string text)
    {
        // Each call starts its own coroutine and earlier ones are not stopped, so with overlapping
        // calls the last one to finish sets the shown text.
        StartCoroutine(RefreshTextGraphicsCoroutine(text));
    }
    IEnumerator RefreshTextGraphicsCoroutine(string text)
    {

        // A normalized time of 0 restarts the clip from its start even if it is already playing.
        this.GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);

        // The new text is assigned only after this delay, so it changes after the departing clip
        // has started rather than before.
        yield return new WaitForSeconds(0.7f);

        hiddenObjectText.text = text;

        //--new go come-up animation
        this.GetComponent<Animator>().Play("HiddenObjectComing", 0, 0);
    }

    //--refreshing the image using animation
    public void RefreshImageGraphics(Sprite image)
    {
        StartCoroutine(RefreshImageGraphicsCoroutine(image));
    }
    IEnumerator RefreshImageGraphicsCoroutine(Sprite image)
    {
        this.GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);

        yield return new WaitForSeconds(0.7f);

        hiddenObjectImage.sprite = image;

        // A sprite under 70 pixels in both height and width gets a 70-unit-high frame, and any
        // other sprite gets 150; the width is kept. For example, a 50x40 sprite gives 70, and a
        // 50-high, 100-wide sprite gives 150.
        if (image.textureRect.height < 70)
        {
            if (image.textureRect.width < 70)
                hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x, 70);
            else
                hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x, 150);
        }
        else
        {
            hiddenObjectImage.GetComponent<RectTransform>().sizeDelta = new Vector2(hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.x, 150);
        }

        //--new go come-up animation
        this.GetComponent<Animator>().Play("HiddenObjectComing", 0, 0);
    }

    //--refreshing the scene image using animation
    public void RefreshRawImageGraphics(RawImage image)
    {
        StartCoroutine(RefreshRawImageGraphicsCoroutine(image));
    }
    IEnumerator RefreshRawImageGraphicsCoroutine(RawImage image)
    {
        this.GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0);

        yield return new WaitForSeconds(0.7f);

        hiddenObjectRawImage.uvRect = image.uvRect;

        //--new go come-up animation
        this.GetComponent<Animator>().Play("HiddenObjectComing", 0, 0);
    }
}
