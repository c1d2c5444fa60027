/*
 * Runs the end-of-level sequences on the gameplay manager as coroutines: buying one extra star for
 * the current level, the loading transition out of the scene, and the brief plus/minus coin
 * popups. FillStarProgressBar charges the star price and saves it, raises the level's star count
 * and opens a next level or world if the new totals allow it. It then animates one star image
 * filling frame by frame, using the star threshold table picked by the level's difficulty. It
 * shares state with the rest of the game through GlobalVariables, LevelControler.Instance and
 * SoundManager.Instance, and writes progress to PlayerPrefs before the animation starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class GameplayManager : MonoBehaviour {

    /// <summary>
    /// Charges starFillPrice and grants exactly one star. It fills the star image at index
    /// starsCollectedForThisLevel, the count from before the purchase, from the progress the player
    /// already had up to full. For example, a level with 2 stars fills levelFinishedStars[2]. The
    /// saved star count and points change before any frame of animation runs.
    /// </summary>
    IEnumerator FillStarProgressBar()
    {
        // Progress toward the star being bought, in points. It starts at the current score minus
        // the previous threshold, or at the whole score when no star was held, and grows by speed
        // each step.
        float pointsAlreadyCollectedForNextStar = 0f;
        // Both values are read before the star count and the points are changed below, so they
        // hold the pre-purchase score and star count for the rest of the method.
        float pointsCollectedForThisLevel = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        int starsCollectedForThisLevel = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        // The pitch goes back to 1.0 so the two later += 0.1 steps give the three arriving buttons
        // pitches of 1.0, 1.1 and 1.2 on every run.
        SoundManager.Instance.buttonArriveLevelFinish.pitch = 1.0f;

        // The coins are taken and saved to PlayerPrefs right away, before any waiting, so the
        // charge is stored even if the coroutine is stopped partway.
        GlobalVariables.coins -= starFillPrice;
        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
        PlayerPrefs.Save();

        LevelControler.Instance.minusCoinsHolder.gameObject.SetActive(true);
        // Writes the bare price to the text holder directly. FillHintMeter and MoveHintLeft go
        // through SetPlusMinusText instead.
        LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().plusMinusTextHolder.text = starFillPrice.ToString();
        LevelControler.Instance.minusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0.0f);
        SoundManager.Instance.Play_AddCoins();

        // From here on, levelStars for this level is one higher than starsCollectedForThisLevel.
        // The checks below on 3 and 5 read this new value.
        GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]++;
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "StarFilled", GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString());
        // The gameplay name is looked up in listOfGameplays with GlobalVariables.gameMode as the
        // index. MoveHintLeft reads the class's own gameMode field instead.
        GlobalVariables.globalVariables.FlurryEvent("FillStarEvents", "Gameplay", listOfGameplays[GlobalVariables.gameMode]);
        LevelControler.Instance.gameOverStarsCollectedText.text = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString();

        // The next level opens only when this level now has at least 3 stars, a later level exists
        // in this world, and that level still holds -1. The middle test keeps selectedLevel + 1
        // inside the world's level count before it is read.
        if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] >= 3 
            && GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 
            && GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] == -1)
        {
            // Replacing -1 with 0 opens the level. worldLevelUnlock gets a string built from the
            // indices: world 1, level 4 gives "1_0#5_1".
            GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] = 0;
            GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
        }

        // Called before the world search below, which compares against totalPlayerStars.
        SetNewTotalNumberOfStars();
        // Stays -1 when no world's first level still holds -1, and then the world check is
        // skipped.
        int worldToUnlockIndex = -1;
        for (int i = 0; i < GlobalVariables.levelStars.Length; i++)
        {
            // Only the first level of each world is tested, and the loop stops at the first match
            // in index order. At most one world can open per purchase.
            if (GlobalVariables.levelStars[i][0] == -1)
            {
                worldToUnlockIndex = i;
                break;
            }
        }
        if (worldToUnlockIndex != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[worldToUnlockIndex])
        {
            // Opening a world writes worldLevelUnlock again, so when a level and a world both open
            // in the same call, the world string is the one kept.
            GlobalVariables.levelStars[worldToUnlockIndex][0] = 0;
            GlobalVariables.worldLevelUnlock = worldToUnlockIndex.ToString() + "_1#0_1";
        }

        float speed = 1.0f;
        // Adds 0.2 to the red, green and blue of the star being bought and leaves alpha as it is,
        // so that star looks brighter than before.
        Color levelFinishedStarColor = LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].color;
        levelFinishedStarColor = levelFinishedStarColor + new Color(0.2f, 0.2f, 0.2f, 0.0f);
        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].color = levelFinishedStarColor;

        // With no star held there is no lower threshold, so the whole score counts as progress.
        // The else branch subtracts the previous star's threshold first.
        if (starsCollectedForThisLevel == 0)
        {
            pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel;

            // Difficulties 0 to 4 pick the tables starValuesLevel1 to starValuesLevel5. Each
            // branch does the same steps with its own table. Any other difficulty value skips the
            // fill loop and goes straight to the final full fill.
            if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
            {
                // The stored points for the level become exactly the threshold of the star just
                // bought. The next purchase measures from there.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];

                // levelStars is starsCollectedForThisLevel + 1 here, so the "< 5" test keeps the
                // index starsCollectedForThisLevel + 1 at 4 or less. The label shows the gap
                // between this threshold and the next.
                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]);
                }
                // Saves the new star count and points together, after both have been updated.
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                // Spreads the remaining gap over about 60 steps, scaled by stepSpeed. If stepSpeed
                // is 1, a score of 400 against a threshold of 1000 gives a speed of 10.
                speed = ((GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                // The loop runs while progress is at or below the threshold. With 400, 1000 and
                // speed 10, it assigns fills 0.4, 0.41 and so on up to 1.0, which is 61 steps.
                while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    // Waits about one frame's duration per step, so the fill moves roughly once
                    // per frame.
                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 2)
            {
                // Same steps as the difficulty 1 branch, using starValuesLevel3.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3)
            {
                // Same steps using starValuesLevel4.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 4)
            {
                // Same steps using starValuesLevel5.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 0)
            {
                // Difficulty 0 uses starValuesLevel1 with the same steps as the other branches.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
        }
        else
        {
            // Buying from 4 stars gives the fifth star, so the next-star panel and its arrow are
            // hidden.
            if (starsCollectedForThisLevel == 4)
            {
                LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                LevelControler.Instance.arrowGameObject.SetActive(false);
            }

            //continue
            if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3 && ((GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1) || (GlobalVariables.selectedLevel == GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count-1 && GlobalVariables.selectedWorld+1 < GlobalVariables.levelTypes.Length && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[GlobalVariables.selectedWorld+1])))
            {
                // This block runs when the new count is exactly 3 and there is somewhere to
                // continue: either a later level in this world, or this is the world's last level
                // and the next world exists and its star requirement is met. The three buttons are
                // hidden, set to x positions 0, -165 and 165 with their y kept, and then shown one
                // at a time.
                LevelControler.Instance.finishContinueButton.SetActive(false);
                LevelControler.Instance.finishHomeButton.SetActive(false);
                LevelControler.Instance.finishReplayButton.SetActive(false);
                LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,LevelControler.Instance.finishContinueButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-165, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(165, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishContinueButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupContinueButtonArriving", 0, 0.0f);
                // The continue button is shown after its animation is set to start at time 0, so
                // its arrival plays from the beginning.
                LevelControler.Instance.finishContinueButton.SetActive(true);
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                // Each button arrives 0.4 seconds after the one before. The fill animation below
                // starts only after the third button.
                yield return new WaitForSeconds(0.4f);

                LevelControler.Instance.finishHomeButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupRetryButtonArriving", 0, 0.0f);
                LevelControler.Instance.finishHomeButton.SetActive(true);
                // The pitch rises by 0.1 for each button after the first.
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);

                //retry
                LevelControler.Instance.finishReplayButton.transform.GetChild(0).GetComponent<Animator>().Play("FinishPopupRetryButtonArriving", 0, 0.0f);
                // The replay button is the last to arrive. No wait follows it, so the star fill
                // starts in the same frame.
                LevelControler.Instance.finishReplayButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
            }

            //rest of stars
            if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 0)
            {
                // Progress starts at the score minus the previous star's threshold. Index
                // starsCollectedForThisLevel - 1 is valid here because this branch runs only when
                // at least one star was held.
                pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                // Here the fill fraction is progress divided by the full threshold, not by the gap
                // between thresholds. With thresholds 500 and 1200 and a score of 900, progress
                // starts at 400, the first fill is 400/1200, and speed is (1200 - 400) / 60 *
                // stepSpeed.
                speed = ((GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel1[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 1)
            {
                // Same steps as the difficulty 0 branch above, using starValuesLevel2.
                pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel2[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 2)
            {
                // Same steps using starValuesLevel3.
                pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel]); ;
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel3[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 3)
            {
                // Same steps using starValuesLevel4.
                pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel4[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
            else if (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 4)
            {
                // Same steps using starValuesLevel5.
                pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel - 1];
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];

                if (GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] < 5)
                {
                    LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[starsCollectedForThisLevel + 1] - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel]);
                }
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();

                speed = ((GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60) * stepSpeed;
                while (GlobalVariables.starValuesLevel5[starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar)
                {
                    LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5[starsCollectedForThisLevel];
                    pointsAlreadyCollectedForNextStar += speed;

                    yield return new WaitForSeconds(Time.deltaTime);
                }
            }
        }
        // Runs after whichever fill loop ran, or right away when the difficulty matched no branch.
        LevelControler.Instance.levelStarFinishParticles[starsCollectedForThisLevel].SetActive(true);
        // The loop's last assigned fill can be below 1 when the steps do not land exactly on the
        // threshold, so the star is set to full here.
        LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = 1f;
        SoundManager.Instance.Play_WinStar();
    }

    /// <summary>
    /// Sets sceneToLoad to "MainMenu" and the depart flag, shows the loading overlay, and waits 1.1
    /// seconds for its arrival animation before loading LoadingScene. The globals are set before
    /// the scene change so they are already in place when it happens.
    /// </summary>
    IEnumerator PlayLoadingDepartToMainMenu()
    {
        GlobalVariables.playLoadingDepartAnimation = true;
        // The target scene is fixed here. PlayLoadingDepart uses the active scene's name instead.
        GlobalVariables.sceneToLoad = "MainMenu";

        LevelControler.Instance.loadingHolder.SetActive(true);
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().SetGameplayIconAndText();
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().IconPlayFirst();
        LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0.0f);

        // The 1.1-second wait gives the arrival animation time to play before the scene is
        // replaced.
        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// Same transition as PlayLoadingDepartToMainMenu, but sceneToLoad is the name of the scene
    /// that is active now, so the same scene is loaded again by way of LoadingScene.
    /// </summary>
    IEnumerator PlayLoadingDepart()
    {
        GlobalVariables.playLoadingDepartAnimation = true;
        // The name is read when the coroutine starts, before LoadingScene replaces the active
        // scene.
        GlobalVariables.sceneToLoad = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        LevelControler.Instance.loadingHolder.SetActive(true);
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().SetGameplayIconAndText();
        LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().IconPlayFirst();
        LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionArriving", 0, 0.0f);

        yield return new WaitForSeconds(1.1f);
        Application.LoadLevel("LoadingScene");
    }

    /// <summary>
    /// After 0.3 seconds, shows the plus-coins popup with "+" and coinsForWatchedVideo, and hides
    /// it 2.6 seconds later. It only changes the display and does not change GlobalVariables.coins.
    /// </summary>
    IEnumerator FillHintMeter()
    {
        yield return new WaitForSeconds(0.3f);
        LevelControler.Instance.plusCoinsHolder.SetActive(true);
        LevelControler.Instance.plusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText("+" + GlobalVariables.coinsForWatchedVideo.ToString());
        LevelControler.Instance.plusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("+Coins", 0, 0.0f);

        // The popup stays up for 2.6 seconds in total, counting from when it was shown.
        yield return new WaitForSeconds(2.6f);
        LevelControler.Instance.plusCoinsHolder.SetActive(false);
    }

    /// <summary>
    /// Shows the minus-coins popup with the hint cost and hides it after 2.5 seconds. Like
    /// FillHintMeter, it changes only the display.
    /// </summary>
    IEnumerator MoveHintLeft()
    {
        LevelControler.Instance.minusCoinsHolder.SetActive(true);
        // Reads the class's own gameMode field, not GlobalVariables.gameMode. Mode 4 shows
        // hintCost / 2 and every other mode shows the full hintCost.
        if (gameMode != 4)
            LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText(GlobalVariables.hintCost.ToString());
        else
            LevelControler.Instance.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().SetPlusMinusText((GlobalVariables.hintCost/2).ToString());
        // The animation is set to start at time 0, so it plays from the beginning even if the
        // holder was already showing.
        LevelControler.Instance.minusCoinsHolder.transform.GetChild(0).GetComponent<Animator>().Play("-Coins", 0, 0.0f);

        // The popup is hidden after 2.5 seconds.
        yield return new WaitForSeconds(2.5f);
        LevelControler.Instance.minusCoinsHolder.SetActive(false);
    }
}
