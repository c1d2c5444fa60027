using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScene : MonoBehaviour
{
    public Text tipsTextHolder; // gdje se prikazuju tipovi za igru
    public Animator loadingAnimator; // ovaj animator koristi se za gasenje i paljenje lajdauta u ped
    public Image fakeLoadingProgressBar; // ovaj je bitan za prikazivanje procenta s kojim prikazujemo progres load-a
    public Text percentageText; // ovo je counter od 0 do 100

    private AsyncOperation async;

    public LoadingControler loadingControler;

    private void Awake()
    {
        // namjestimo tekst u pekovini za tipove
        if (tipsTextHolder.tag == "UpperCase")
            tipsTextHolder.text =
                GlobalVariables
                    .globalVariables.GetComponent
                        <TipsManager>().GetTip()
                    .ToUpper(); //sa velikim slovima tekst
        else
            tipsTextHolder.text =
                GlobalVariables.globalVariables
                    .GetComponent<TipsManager>()
                    .GetTip(); // sa malim slovima sjekst

        loadingControler.SetGameplayIconAndText();
        loadingAnimator.Play("LoadingTransitionTipsArriving", 0, 0f); // play- uj enimaciju dolazak ikonice gameplay-a i tekst igr

        StartCoroutine(LoadLevelAfterDelay(6f));
    }

    // Use this for initialization
    private IEnumerator Start()
    {
        async = Application.LoadLevelAsync(GlobalVariables.sceneToLoad);
        async.allowSceneActivation = false;
        yield return async;
    }

    IEnumerator LoadLevelAfterDelay(float delay)
    {
        StartCoroutine("FakeProgressBarFill");
        yield return new WaitForSeconds(delay);
        StopCoroutine("FakeProgressBarFill");
        fakeLoadingProgressBar.fillAmount = 1f; // ostajemo na 100 procenata
        percentageText.text = "100%"; // na 100 procenata procenat text
        loadingAnimator.Play("LoadingTransitionTipsDeparting", 0, 0f);
        yield return new WaitForSeconds(0.8f);
        async.allowSceneActivation = true;
    }

    IEnumerator FakeProgressBarFill()
    {
        while (fakeLoadingProgressBar.fillAmount < 1)
        {
            fakeLoadingProgressBar.fillAmount += 0.01f; // povecavamo bar za 1 procenat na svakih 50 ms
            percentageText.text = ((int)(fakeLoadingProgressBar.fillAmount * 100)) + "%"; // modifikacujemo text sa trenutnom vrijednosti barra
            yield return new WaitForSeconds(0.05f);
        }

        fakeLoadingProgressBar.fillAmount = 1f;
        percentageText.text = "100%";
    }
}
