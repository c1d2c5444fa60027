using UnityEngine;
using UnityEngine.UI;

public class LoadingControler : MonoBehaviour
{
    public Transform gameplayIconHolder;
    public Text gameplayTypeText;

    public void SetGameplayIconAndText()
    {
        if (gameplayIconHolder.childCount > 0)
        {
            DestroyImmediate(gameplayIconHolder.transform.GetChild(0).gameObject);
        }

        GameObject gameplyaObject = null;

        switch (GlobalVariables.gameMode)
        {
            case 0: // korisnik je odabrao Klasicni mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[0],
                    gameplayIconHolder); // 0 index je ikona pitanja za klasicni mod igre

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.classic.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.classic;
                break;

            case 1: // korisnik je odabrao Timed Challenge mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[1],
                    gameplayIconHolder); // 1 index je hour glass ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.timeAttack.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.timeAttack;
                break;

            case 2: // korisnik je odabrao Hidden Pictures mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[2],
                    gameplayIconHolder); // 2 index je ikona očiju 

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.hiddenPictures.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.hiddenPictures;
                break;

            case 3: // korisnik je odabrao Silhuettes mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[3],
                    gameplayIconHolder); // 3 index je ikona ljudi

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.silhouettes.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.silhouettes;
                break;

            case 4: // korisnik je odabrao Jumbled Words mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[4],
                    gameplayIconHolder); // 4 index je ikona jumbled words

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.jumbledWords.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.jumbledWords;
                break;

            case 5: // korisnik je odabrao Flashlight mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[5],
                    gameplayIconHolder); // 5 index je flashlight ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.flashlight.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.flashlight;

                break;

            case 6: // korisnik je odabrao Scene Parts mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[6],
                    gameplayIconHolder); // 6 index je puzzle ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.sceneParts.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.sceneParts;

                break;

            case 7: // korisnik je odabrao Find The Defference mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[7],
                    gameplayIconHolder); // 7 index je diff ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.findTheDifference.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.findTheDifference;

                break;

            case 8: // korisnik je odabrao Mosaic mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[8],
                    gameplayIconHolder); // 8 index je mosaic ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.mosaic.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.mosaic;

                break;

            case 9: // korisnik je odabrao Memory Game mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[9],
                    gameplayIconHolder); // 9 index je memory ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.memoryGame.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.memoryGame;

                break;

            case 10: // korisnik je odabrao Story mod igre
                gameplyaObject = Instantiate(GlobalVariables.globalVariables.listOfGameplayIcons[10],
                    gameplayIconHolder); // 10 index je story ikona

                if (gameplayTypeText.tag == "UpperCase")
                    gameplayTypeText.text = LanguageManager.story.ToUpper();
                else
                    gameplayTypeText.text = LanguageManager.story;

                break;
        }

        gameplyaObject.transform.localScale = Vector3.one;
    }

    public void IconPlayIdle()
    {
    }

    public void IconPlayFirst()
    {
        gameplayIconHolder.transform.GetChild(0).GetChild(0).GetComponent<Animator>().Play("First", 0, 0f);
    }
}
