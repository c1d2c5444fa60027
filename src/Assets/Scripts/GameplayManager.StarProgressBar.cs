using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class GameplayManager : MonoBehaviour {

    IEnumerator FillStarProgressBar()
    {
        float levelPoints = 0f;
        float levelFinishedStarValue = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        int loopIndex = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        SoundManager.Instance.buttonArriveLevelFinish.pitch = 1.0f;

        GlobalVariables.coins -= starFillPrice;
        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
        PlayerPrefs.Save();

        LevelControler.Instance.minusCoinsHolder.gameObject.SetActive(true);
        LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().plusMinusTextHolder.text = starFillPrice.ToString();
        LevelControler.Instance.minusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0.0f);
        SoundManager.Instance.Play_AddCoins();

        GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]++;
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "StarFilled", GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString());
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "Gameplay", listOfGameplays[GlobalVariables.gameMode]);
        LevelControler.Instance.gameOverStarsCollectedText.text = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString();

        if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] >= 3 
            && GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 
            && GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] == -1)
        {
            GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] = 0;
            GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
        }

        SetNewTotalNumberOfStars();
        int worldToUnlockIndex = -1;
        for (int i = 0; i < GlobalVariables.levelStars.Length; i++)
        {
            if (GlobalVariables.levelStars[i][0] == -1)
            {
                worldToUnlockIndex = i;
                break;
            }
        }
        if (worldToUnlockIndex != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[worldToUnlockIndex])
        {
            GlobalVariables.levelStars[worldToUnlockIndex][0] = 0;
            GlobalVariables.worldLevelUnlock = worldToUnlockIndex.ToString() + "_1#0_1";
        }

        float speed = 1.0f;
        Color levelFinishedStarColor = LevelControler.Instance.levelFinishedStars[loopIndex].color;
        levelFinishedStarColor = levelFinishedStarColor + new Color(0.2f, 0.2f, 0.2f, 0.0f);
        LevelControler.Instance.levelFinishedStars[loopIndex].color = levelFinishedStarColor;

        if (loopIndex == 0)
        {
            levelPoints = levelFinishedStarValue;

            if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
            {
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[loopIndex + 1] - GlobalVariables.starValuesLevel2[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel2[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel2[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel2[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 2)
            {
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[loopIndex + 1] - GlobalVariables.starValuesLevel3[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel3[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel3[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel3[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3)
            {
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[loopIndex + 1] - GlobalVariables.starValuesLevel4[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel4[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel4[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel4[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 4)
            {
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[loopIndex + 1] - GlobalVariables.starValuesLevel5[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel5[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel5[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel5[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 0)
            {
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[loopIndex + 1] - GlobalVariables.starValuesLevel1[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel1[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel1[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel1[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
        }
        else
        {
            if (loopIndex == 4)
            {
                LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                LevelControler.Instance.arrowGameObject.SetActive(false);
            }

            //continue
            if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3 && ((GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1) || (GlobalVariables.selectedLevel == GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count-1 && GlobalVariables.selectedWorld+1 < GlobalVariables.levelTypes.Length && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[GlobalVariables.selectedWorld+1])))
            {
                LevelControler.Instance.finishContinueButton.SetActive(false);
                LevelControler.Instance.finishHomeButton.SetActive(false);
                LevelControler.Instance.finishReplayButton.SetActive(false);
                LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-165, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(165, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishContinueButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupContinueButtonArriving", 0, 0.0f);
                LevelControler.Instance.finishContinueButton.SetActive(true);
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);

                LevelControler.Instance.finishHomeButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupRetryButtonArriving", 0, 0.0f);
                LevelControler.Instance.finishHomeButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);

                //retry
                LevelControler.Instance.finishReplayButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupRetryButtonArriving", 0, 0.0f);
                LevelControler.Instance.finishReplayButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
            }

            //rest of stars
            if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 0)
            {
                levelPoints = levelFinishedStarValue - GlobalVariables.starValuesLevel1[loopIndex - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[loopIndex + 1] - GlobalVariables.starValuesLevel1[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel1[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel1[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel1[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
            {
                levelPoints = levelFinishedStarValue - GlobalVariables.starValuesLevel2[loopIndex - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[loopIndex + 1] - GlobalVariables.starValuesLevel2[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel2[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel2[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel2[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 2)
            {
                levelPoints = levelFinishedStarValue - GlobalVariables.starValuesLevel3[loopIndex - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[loopIndex + 1] - GlobalVariables.starValuesLevel3[loopIndex]); ;
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel3[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel3[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel3[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3)
            {
                levelPoints = levelFinishedStarValue - GlobalVariables.starValuesLevel4[loopIndex - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[loopIndex + 1] - GlobalVariables.starValuesLevel4[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel4[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel4[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel4[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 4)
            {
                levelPoints = levelFinishedStarValue - GlobalVariables.starValuesLevel5[loopIndex - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[loopIndex];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[loopIndex + 1] - GlobalVariables.starValuesLevel5[loopIndex]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel5[loopIndex] - levelPoints) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel5[loopIndex] >= levelPoints)
                {
                    LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = levelPoints / GlobalVariables.starValuesLevel5[loopIndex];
                    levelPoints += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
        }
        LevelControler.Instance.levelStarFinishParticles[loopIndex].SetActive(true);
        LevelControler.Instance.levelFinishedStars[loopIndex].fillAmount = 1f;
        SoundManager.Instance.Play_WinStar();
    }

    IEnumerator PlayLoadingDepartToMainMenu()
    {
        GlobalVariables.playLoadingDepartAnimation = true;
        GlobalVariables.sceneToLoad = "MainMenu";

        LevelControler.Instance.loadingHolder.SetActive(true);
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().SetGameplayIconAndText();
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().IconPlayFirst();
        LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0.0f);

        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel("LoadingScene");
    }

    IEnumerator PlayLoadingDepart()
    {
        GlobalVariables.playLoadingDepartAnimation = true;
        GlobalVariables.sceneToLoad = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        LevelControler.Instance.loadingHolder.SetActive(true);
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().SetGameplayIconAndText();
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().IconPlayFirst();
        LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0.0f);

        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel("LoadingScene");
    }

    IEnumerator FillHintMeter()
    {
        yield return new WaitForSeconds(0.3f);
        LevelControler.Instance.plusCoinsHolder.SetActive(true);
        LevelControler.Instance.plusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText("+" + GlobalVariables.coinsForWatchedVideo.ToString());
        LevelControler.Instance.plusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("+Coins", 0, 0.0f);

        yield return new WaitForSeconds(2.6f);
        LevelControler.Instance.plusCoinsHolder.SetActive(false);
    }

    IEnumerator MoveHintLeft()
    {
        LevelControler.Instance.minusCoinsHolder.SetActive(true);
        if (gameMode != 4)
            LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText(GlobalVariables.hintCost.ToString());
        else
            LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText((GlobalVariables.hintCost/2).ToString());
        LevelControler.Instance.minusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0.0f);

        yield return new WaitForSeconds(2.5f);
        LevelControler.Instance.minusCoinsHolder.SetActive(false);
    }
}
