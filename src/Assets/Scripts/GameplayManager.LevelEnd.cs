using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public partial class GameplayManager : MonoBehaviour {
	/// <summary>
	/// Meant to be run with StartCoroutine, since every wait is a yield. It reads score,
	/// coinsCollected, gameMode and stepSpeed from the rest of the class and writes starFillPrice,
	/// which the star-fill offer at the end displays. Much of the work is skipped when the level
	/// already has five stars: no bar animation, no score added to levelPoints and no unlock
	/// checks, although coins, story progress and the buttons are still handled.
	/// </summary>
	public IEnumerator OnLevelFinished()
    {
        // One second of delay before any of the finish UI changes, so the end of the gameplay
        // stays visible briefly.
        yield return new WaitForSeconds(1f);
        // Stars already saved for this level before this run. The rest of the method compares
        // against this value to tell which stars are new, and it also decides whether the whole
        // star block runs (below five) or the five-star display is used.
        int starsCollected = GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
        // Counts the thresholds reached by stored points plus score. It is only computed inside
        // the first switch, so it stays 0 when the level already had five stars or the difficulty
        // value matches no case; the later button check also tests starsCollected for that reason.
        int starsCollectedThisGameplay = 0;
        // Points added per animation step; every animation loop below reassigns it before use, so
        // this starting value is not read.
        float fillAmount = 1f;
        // Progress in points inside the first unfinished star's segment. It is set in the first
        // pass and carried into the second pass, so the animation starts from where the stored bar
        // already stands instead of from empty. It stays 0 when no points are stored.
        float currentFill = 0f;
        // For gameMode 10 the coin, star and trophy displays are hidden, and stepSpeed is raised
        // so each bar animation finishes in one or two frames instead of a visible sweep.
        if (gameMode == 10)
        {
            LevelControler.Instance.coinsAndStarsHolder.SetActive(false);
            LevelControler.Instance.starsHolder.SetActive(false);
            LevelControler.Instance.starsNumberHolder.SetActive(false);
            LevelControler.Instance.storyGameplayTrophyHolder.SetActive(false);
            // The per-frame step is computed as remaining / 60 * stepSpeed, so a stepSpeed of 500
            // makes a single step far larger than any segment and the while loops below end almost
            // at once.
            stepSpeed = 500f;
        }
        // Shows only the coins from this run; the running total is updated and saved near the end
        // of the method.
        LevelControler.Instance.collectedCoinsText.text = coinsCollected.ToString();
        // Fills the bars for stars already earned in earlier runs. Index i goes from 0 to
        // starsCollected - 1, so the bar at index starsCollected is the first one that may be
        // partly filled.
        for (int i = 0; i < starsCollected; i++)
        {
            LevelControler.Instance.levelFinishedStars[i].fillAmount = 1f;
        }
        // Below five stored stars the progress toward the next star has to be shown; at five the
        // else branch simply shows the maximum and hides the next-star hint.
        if (starsCollected < 5)
        {
            // Picks which of the five threshold tables applies: 0 uses starValuesLevel1, 1 uses
            // starValuesLevel2, and so on up to 4 with starValuesLevel5. Any other value matches
            // no case, leaving the bars as set above and starsCollectedThisGameplay at 0.
            int starDifficulty = GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
            // All five cases run the same steps and differ only in the threshold table they read,
            // so a change made in one case has to be repeated in the other four, and again in the
            // second switch further down.
            switch (starDifficulty)
            {
                case 0:
                    // Progress within the current segment is stored points minus the threshold of
                    // the last earned star. Example with thresholds [100, 250, 450, 700, 1000]:
                    // stored points 300 and two stars give currentFill = 300 - 250 = 50. With zero
                    // stored points currentFill keeps its value of 0.
                    if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] > 0)
                    {
                        if (starsCollected > 0)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel1[starsCollected - 1];
                        }
                        else
                        {
                            // With no stars yet the segment starts at zero points, so the whole
                            // stored value is the progress.
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
                        }
                    }
                    // The bar's fraction is progress divided by the width of the segment. In the
                    // example, the segment for the third star is 450 - 250 = 200 points, so the
                    // bar at index 2 is set to 50 / 200 = 0.25.
                    if (starsCollected > 0)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / (GlobalVariables.starValuesLevel1[starsCollected] - GlobalVariables.starValuesLevel1[starsCollected - 1]);
                    }
                    else
                    {
                        // For the first star there is no previous threshold, so the width of the
                        // segment is the first threshold itself.
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / GlobalVariables.starValuesLevel1[starsCollected];
                    }
                    // Counts how many thresholds the new total reaches, which assumes the table is
                    // sorted in ascending order. In the example, 300 stored plus a score of 200
                    // gives 500, which reaches 100, 250 and 450, so starsCollectedThisGameplay
                    // becomes 3.
                    for (int i = 0; i < GlobalVariables.starValuesLevel1.Length; i++)
                    {
                        if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel1[i])
                        {
                            starsCollectedThisGameplay++;
                        }
                    }

                    // Three outcomes: new stars but fewer than five, all five reached, or no new
                    // star. In the example with 3 new-total stars, the hint shows 700 - 300 - 200
                    // = 200 points to the fourth star; with a score of only 50 the total is 350,
                    // still two stars, and the else branch shows 450 - 350 = 100.
                    if (starsCollectedThisGameplay > starsCollected && starsCollectedThisGameplay < 5)
                    {
                        // Indexing with starsCollectedThisGameplay gives the next threshold not
                        // yet reached; the condition keeps that index below 5.
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[starsCollectedThisGameplay] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollectedThisGameplay.ToString();
                    }
                    else if (starsCollectedThisGameplay == 5)
                    {
                        //SHOW 5 STARS
                        LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                        // At five stars there is no next star to point at, so the hint holder and
                        // its arrow are hidden and the displayed count is fixed at 5.
                        LevelControler.Instance.arrowGameObject.SetActive(false);
                        LevelControler.Instance.gameOverStarsCollectedText.text = "5";
                        // Reports the five-star result through FlurryEvent, labelled with
                        // listOfGameplays[gameMode]; listOfGameplays must therefore have an entry
                        // at the index gameMode.
                        GlobalVariables.globalVariables.FlurryEvent("FiveStarsOnGameplay", "Gameplay", listOfGameplays[gameMode]);
                    }
                    else
                    {
                        // No new star this run: the hint is the distance from the total to the
                        // threshold of the star at index starsCollected, and the displayed count
                        // stays at the stored value.
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1[starsCollected] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollected.ToString();
                    }
                    break;
                // Same steps as case 0, reading starValuesLevel2.
                case 1:
                    if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] > 0)
                    {
                        if (starsCollected > 0)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel2[starsCollected - 1];
                        }
                        else
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
                        }
                    }
                    if (starsCollected > 0)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / (GlobalVariables.starValuesLevel2[starsCollected] - GlobalVariables.starValuesLevel2[starsCollected - 1]);
                    }
                    else
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / GlobalVariables.starValuesLevel2[starsCollected];
                    }
                    for (int i = 0; i < GlobalVariables.starValuesLevel2.Length; i++)
                    {
                        if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel2[i])
                        {
                            starsCollectedThisGameplay++;
                        }
                    }

                    if (starsCollectedThisGameplay > starsCollected && starsCollectedThisGameplay < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[starsCollectedThisGameplay] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollectedThisGameplay.ToString();
                    }
                    else if (starsCollectedThisGameplay == 5)
                    {
                        //SHOW 5 STARS
                        LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                        LevelControler.Instance.arrowGameObject.SetActive(false);
                        LevelControler.Instance.gameOverStarsCollectedText.text = "5";
                        GlobalVariables.globalVariables.FlurryEvent("FiveStarsOnGameplay", "Gameplay", listOfGameplays[gameMode]);
                    }
                    else
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2[starsCollected] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollected.ToString();
                    }
                    break;
                // Same steps as case 0, reading starValuesLevel3.
                case 2:
                    if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] > 0)
                    {
                        if (starsCollected > 0)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel3[starsCollected - 1];
                        }
                        else
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
                        }
                    }
                    if (starsCollected > 0)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / (GlobalVariables.starValuesLevel3[starsCollected] - GlobalVariables.starValuesLevel3[starsCollected - 1]);
                    }
                    else
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / GlobalVariables.starValuesLevel3[starsCollected];
                    }
                    for (int i = 0; i < GlobalVariables.starValuesLevel3.Length; i++)
                    {
                        if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel3[i])
                        {
                            starsCollectedThisGameplay++;
                        }
                    }

                    if (starsCollectedThisGameplay > starsCollected && starsCollectedThisGameplay < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[starsCollectedThisGameplay] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollectedThisGameplay.ToString();
                    }
                    else if (starsCollectedThisGameplay == 5)
                    {
                        //SHOW 5 STARS
                        LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                        LevelControler.Instance.arrowGameObject.SetActive(false);
                        LevelControler.Instance.gameOverStarsCollectedText.text = "5";
                        GlobalVariables.globalVariables.FlurryEvent("FiveStarsOnGameplay", "Gameplay", listOfGameplays[gameMode]);
                    }
                    else
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3[starsCollected] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollected.ToString();
                    }
                    break;
                // Same steps as case 0, reading starValuesLevel4.
                case 3:
                    if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] > 0)
                    {
                        if (starsCollected > 0)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel4[starsCollected - 1];
                        }
                        else
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
                        }
                    }
                    if (starsCollected > 0)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / (GlobalVariables.starValuesLevel4[starsCollected] - GlobalVariables.starValuesLevel4[starsCollected - 1]);
                    }
                    else
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / GlobalVariables.starValuesLevel4[starsCollected];
                    }
                    for (int i = 0; i < GlobalVariables.starValuesLevel4.Length; i++)
                    {
                        if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel4[i])
                        {
                            starsCollectedThisGameplay++;
                        }
                    }

                    if (starsCollectedThisGameplay > starsCollected && starsCollectedThisGameplay < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[starsCollectedThisGameplay] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollectedThisGameplay.ToString();
                    }
                    else if (starsCollectedThisGameplay == 5)
                    {
                        //SHOW 5 STARS
                        LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                        LevelControler.Instance.arrowGameObject.SetActive(false);
                        LevelControler.Instance.gameOverStarsCollectedText.text = "5";
                        GlobalVariables.globalVariables.FlurryEvent("FiveStarsOnGameplay", "Gameplay", listOfGameplays[gameMode]);
                    }
                    else
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4[starsCollected] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollected.ToString();
                    }
                    break;
                // Same steps as case 0, reading starValuesLevel5.
                case 4:
                    if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] > 0)
                    {
                        if (starsCollected > 0)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - GlobalVariables.starValuesLevel5[starsCollected - 1];
                        }
                        else
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
                        }
                    }
                    if (starsCollected > 0)
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / (GlobalVariables.starValuesLevel5[starsCollected] - GlobalVariables.starValuesLevel5[starsCollected - 1]);
                    }
                    else
                    {
                        LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = currentFill / GlobalVariables.starValuesLevel5[starsCollected];
                    }
                    for (int i = 0; i < GlobalVariables.starValuesLevel5.Length; i++)
                    {
                        if (GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score >= GlobalVariables.starValuesLevel5[i])
                        {
                            starsCollectedThisGameplay++;
                        }
                    }

                    if (starsCollectedThisGameplay > starsCollected && starsCollectedThisGameplay < 5)
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[starsCollectedThisGameplay] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollectedThisGameplay.ToString();
                    }
                    else if (starsCollectedThisGameplay == 5)
                    {
                        //SHOW 5 STARS
                        LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
                        LevelControler.Instance.arrowGameObject.SetActive(false);
                        LevelControler.Instance.gameOverStarsCollectedText.text = "5";
                        GlobalVariables.globalVariables.FlurryEvent("FiveStarsOnGameplay", "Gameplay", listOfGameplays[gameMode]);
                    }
                    else
                    {
                        LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5[starsCollected] - GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] - score);
                        LevelControler.Instance.gameOverStarsCollectedText.text = starsCollected.ToString();
                    }
                    break;
            }
        }
        else
        {
            // Level already at five stars: the bars were all filled by the loop above, so only the
            // count is shown and the next-star hint and arrow are hidden.
            LevelControler.Instance.gameOverStarsCollectedText.text = "5";
            LevelControler.Instance.pointsToNextStarHolder.SetActive(false);
            LevelControler.Instance.arrowGameObject.SetActive(false);
        }
        // Switches from the gameplay UI to the game over panel before the animated second pass, so
        // the bar animations play on the visible panel.
        menuManager.ShowMenu(LevelControler.Instance.gameOverPanel);
        menuManager.transform.Find("GameplayPanel").gameObject.SetActive(false);
        // GameObject.Find only returns active objects, so the null check skips this when the
        // holder is absent or already inactive; the second call looks it up again to deactivate
        // it.
        if (GameObject.Find("SceneHolder") != null)
        {
            GameObject.Find("SceneHolder").SetActive(false);
        }
        // Stops each hidden object's idle sound loop where one is assigned, so no idle sounds keep
        // playing behind the finish panel. The outer checks require both the holder and a
        // non-empty list.
        if (hiddenObjectsHolder != null)
        {
            if (listOfAllHiddenObjects.Length > 0)
            {
                for (int i = 0; i < listOfAllHiddenObjects.Length; i++)
                {
                    if (listOfAllHiddenObjects[i].soundIdle != null)
                    {
                        listOfAllHiddenObjects[i].StopIdleSoundCoroutine();
                    }
                }
            }
        }
        // Mode-specific cleanup: modes 6 and 7 hide the hidden-object holder and put the menu
        // canvas in ScreenSpaceCamera render mode, mode 8 hides the mosaic panel and mode 9 hides
        // the card panel.
        if (gameMode == 6 || gameMode == 7)
        {
            hiddenObjectsHolder.SetActive(false);
            menuManager.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            if (gameMode == 7)
            {
                // For mode 7 the main camera's viewport is reset to the whole screen, origin (0,
                // 0) with size (1, 1).
                Camera.main.rect = new Rect(new Vector2(0f, 0f), new Vector2(1f, 1f));
            }
        }
        else if (gameMode == 8)
        {
            LevelControler.Instance.mosaicGamePanelHolder.SetActive(false);
        }
        else if (gameMode == 9)
        {
            cardGamePanelHolder.SetActive(false);
        }
        // Finish sound, then a wait that lets the panel settle before the bars start moving: 2.2
        // seconds normally and 0.3 seconds in gameMode 10.
        SoundManager.Instance.Play_LevelFinished();
        if (gameMode != 10)
        {
            yield return new WaitForSeconds(2.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }
        // Second pass: animates the same bars the first pass set up, using currentFill and
        // starsCollectedThisGameplay from above, and computes starFillPrice for the next partly
        // filled star. It is skipped at five stored stars, which leaves starFillPrice untouched
        // here.
        if (starsCollected < 5)
        {
            int starDifficulty = GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
            // Same table choice as the first switch; an unmatched difficulty value plays no
            // animation.
            switch (starDifficulty)
            {//QUICK ANIM
                case 0:
                    // If new stars were reached, each new star's bar is filled in turn; otherwise
                    // the single current bar is swept from its stored progress toward stored
                    // points plus score.
                    if (starsCollectedThisGameplay > starsCollected)
                    {//FILL MORE THAN 1 STAR
                        // Runs once per new star; the bar index is starsCollected + i - 1.
                        // Example: two stored stars and four reached gives i = 1 (bar 2) and i = 2
                        // (bar 3). The first iteration continues from the carried currentFill, and
                        // later ones start at 0 after the reset at the end of each iteration.
                        for (int i = 1; i <= starsCollectedThisGameplay - starsCollected; i++)
                        {
                            // A previous threshold exists for every bar except the very first
                            // star, so its segment width is the difference of two thresholds; the
                            // else branch handles bar 0, where the width is starValuesLevel1[0].
                            if (starsCollected + i > 1)
                            {
                                // The step is the remaining width of the segment divided into
                                // about 60 parts and scaled by stepSpeed. Example: a width of 200
                                // with 50 already filled leaves 150, so with stepSpeed 1 each step
                                // adds 2.5 points and the bar fills in about 60 frames.
                                fillAmount = (GlobalVariables.starValuesLevel1[starsCollected + i - 1] - GlobalVariables.starValuesLevel1[starsCollected + i - 2] - currentFill) / 60 * stepSpeed;
                                // The loop ends once currentFill passes the segment width; it can
                                // stop one step past it, so the bar is set to exactly 1 after the
                                // loop.
                                while (currentFill <= GlobalVariables.starValuesLevel1[starsCollected + i - 1] - GlobalVariables.starValuesLevel1[starsCollected + i - 2])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / (GlobalVariables.starValuesLevel1[starsCollected + i - 1] - GlobalVariables.starValuesLevel1[starsCollected + i - 2]);
                                    currentFill += fillAmount;
                                    // Waiting Time.deltaTime seconds yields for roughly one frame,
                                    // so each step is drawn once.
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            else
                            {
                                // Bar 0 case: same sweep, measured against the first threshold
                                // directly.
                                fillAmount = (GlobalVariables.starValuesLevel1[starsCollected] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel1[starsCollected])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / GlobalVariables.starValuesLevel1[starsCollected];
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            // Marks the star as earned: the bar is set to full, its particle
                            // object is activated and the win sound plays. currentFill is reset to
                            // 0 so the next new star's bar starts empty.
                            LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = 1;
                            LevelControler.Instance.levelStarFinishParticles[starsCollected + i - 1].SetActive(true);
                            SoundManager.Instance.Play_WinStar();
                            currentFill = 0;
                        }
                        // Below five stars the next bar, at index starsCollectedThisGameplay, is
                        // partly filled with the points left over past the last reached threshold.
                        // At five there is no next bar.
                        if (starsCollectedThisGameplay < 5)
                        {
                            // Leftover progress is the total minus the last reached threshold.
                            // Example with thresholds [100, 250, 450, 700, 1000]: 300 stored plus
                            // 500 scored is 800, four stars are reached, and currentFill = 800 -
                            // 700 = 100 in a segment of 1000 - 700 = 300.
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel1[starsCollectedThisGameplay - 1];
                            float fillTemp = 0;
                            // The price to complete the star falls in proportion to the progress
                            // already made, truncated to an int. With a base price of 90 at index
                            // 4 in the example: 90 - (int)(100 * 90 / 300) = 90 - 30 = 60.
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollectedThisGameplay] - (int)((currentFill * (GlobalVariables.fillStarPrices[starsCollectedThisGameplay]) / (GlobalVariables.starValuesLevel1[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel1[starsCollectedThisGameplay - 1])));
                            // This sweep starts at 0, so the whole leftover is split into about 60
                            // / stepSpeed steps.
                            fillAmount = (currentFill) / 60 * stepSpeed;
                            // Darkens the red, green and blue of the partly filled star by 0.2
                            // each while keeping its alpha, which sets it apart from the fully
                            // earned stars.
                            LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                            // Strict less-than: the last drawn fraction can be one step below the
                            // true progress; no final snap follows for this partial bar.
                            while (fillTemp < currentFill)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].fillAmount = fillTemp / (GlobalVariables.starValuesLevel1[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel1[starsCollectedThisGameplay - 1]);
                                fillTemp += fillAmount;
                                yield return new WaitForSeconds(Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//FILL STAR QUICK ANIMATION
                        // No new star this run: the bar at index starsCollected is animated from
                        // its stored progress. The step is based on the distance between
                        // currentFill and the threshold of that star, scaled the same way as
                        // above.
                        fillAmount = (GlobalVariables.starValuesLevel1[starsCollected] - currentFill) / 60 * stepSpeed;
                        if (starsCollected > 0)
                        {
                            // Price for this star uses the progress after the run, stored progress
                            // plus score, as a share of the segment. Example: base price 80,
                            // currentFill 50, score 50, segment 200 gives 80 - (int)(100 * 80 /
                            // 200) = 40.
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel1[starsCollected] - GlobalVariables.starValuesLevel1[starsCollected - 1]));
                        }
                        else
                        {
                            // Bar 0 case: the segment width is the first threshold itself.
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel1[starsCollected]));
                        }
                        // Works on a copy so currentFill + score stays fixed as the loop's target
                        // while the copy advances.
                        float tempCurrentFill = currentFill;
                        // Same darkening as the partial star in the other branch, since this bar
                        // stays unfinished.
                        LevelControler.Instance.levelFinishedStars[starsCollected].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                        // Advances the bar one step per frame from the stored progress until the
                        // copy passes stored progress plus score.
                        while (currentFill + score >= tempCurrentFill || LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount >= 1)
                        {
                            if (starsCollected > 0)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / (GlobalVariables.starValuesLevel1[starsCollected] - GlobalVariables.starValuesLevel1[starsCollected - 1]);
                            }
                            else
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / GlobalVariables.starValuesLevel1[starsCollected];
                            }
                            tempCurrentFill += fillAmount;
                            yield return new WaitForSeconds(Time.deltaTime);
                        }
                    }
                    break;
                // Second-pass animation for difficulty 1, same steps as case 0 with
                // starValuesLevel2.
                case 1:
                    if (starsCollectedThisGameplay > starsCollected)
                    {//FILL MORE THAN 1 STAR
                        for (int i = 1; i <= starsCollectedThisGameplay - starsCollected; i++)
                        {
                            if (starsCollected + i > 1)
                            {
                                fillAmount = (GlobalVariables.starValuesLevel2[starsCollected + i - 1] - GlobalVariables.starValuesLevel2[starsCollected + i - 2] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel2[starsCollected + i - 1] - GlobalVariables.starValuesLevel2[starsCollected + i - 2])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / (GlobalVariables.starValuesLevel2[starsCollected + i - 1] - GlobalVariables.starValuesLevel2[starsCollected + i - 2]);
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            else
                            {
                                fillAmount = (GlobalVariables.starValuesLevel2[starsCollected] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel2[starsCollected])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / GlobalVariables.starValuesLevel2[starsCollected];
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = 1;
                            LevelControler.Instance.levelStarFinishParticles[starsCollected + i - 1].SetActive(true);
                            SoundManager.Instance.Play_WinStar();
                            currentFill = 0;
                        }
                        if (starsCollectedThisGameplay < 5)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel2[starsCollectedThisGameplay - 1];
                            float fillTemp = 0;
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollectedThisGameplay] - (int)((currentFill * (GlobalVariables.fillStarPrices[starsCollectedThisGameplay]) / (GlobalVariables.starValuesLevel2[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel2[starsCollectedThisGameplay - 1])));
                            fillAmount = (currentFill) / 60 * stepSpeed;
                            LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                            while (fillTemp < currentFill)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].fillAmount = fillTemp / (GlobalVariables.starValuesLevel2[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel2[starsCollectedThisGameplay - 1]);
                                fillTemp += fillAmount;
                                yield return new WaitForSeconds(Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//FILL STAR QUICK ANIMATION
                        fillAmount = (GlobalVariables.starValuesLevel2[starsCollected] - currentFill) / 60 * stepSpeed;
                        if (starsCollected > 0)
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel2[starsCollected] - GlobalVariables.starValuesLevel2[starsCollected - 1]));
                        }
                        else
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel2[starsCollected]));
                        }
                        float tempCurrentFill = currentFill;
                        LevelControler.Instance.levelFinishedStars[starsCollected].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                        while (currentFill + score >= tempCurrentFill || LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount >= 1)
                        {
                            if (starsCollected > 0)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / (GlobalVariables.starValuesLevel2[starsCollected] - GlobalVariables.starValuesLevel2[starsCollected - 1]);
                            }
                            else
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / GlobalVariables.starValuesLevel2[starsCollected];
                            }
                            tempCurrentFill += fillAmount;
                            yield return new WaitForSeconds(Time.deltaTime);
                        }
                    }
                    break;
                // Second-pass animation for difficulty 2, same steps as case 0 with
                // starValuesLevel3.
                case 2:
                    if (starsCollectedThisGameplay > starsCollected)
                    {//FILL MORE THAN 1 STAR
                        for (int i = 1; i <= starsCollectedThisGameplay - starsCollected; i++)
                        {
                            if (starsCollected + i > 1)
                            {
                                fillAmount = (GlobalVariables.starValuesLevel3[starsCollected + i - 1] - GlobalVariables.starValuesLevel3[starsCollected + i - 2] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel3[starsCollected + i - 1] - GlobalVariables.starValuesLevel3[starsCollected + i - 2])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / (GlobalVariables.starValuesLevel3[starsCollected + i - 1] - GlobalVariables.starValuesLevel3[starsCollected + i - 2]);
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            else
                            {
                                fillAmount = (GlobalVariables.starValuesLevel3[starsCollected] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel3[starsCollected])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / GlobalVariables.starValuesLevel3[starsCollected];
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = 1;
                            LevelControler.Instance.levelStarFinishParticles[starsCollected + i - 1].SetActive(true);
                            SoundManager.Instance.Play_WinStar();
                            currentFill = 0;
                        }
                        if (starsCollectedThisGameplay < 5)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel3[starsCollectedThisGameplay - 1];
                            float fillTemp = 0;
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollectedThisGameplay] - (int)((currentFill * (GlobalVariables.fillStarPrices[starsCollectedThisGameplay]) / (GlobalVariables.starValuesLevel3[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel3[starsCollectedThisGameplay - 1])));
                            fillAmount = (currentFill) / 60 * stepSpeed;
                            LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                            while (fillTemp < currentFill)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].fillAmount = fillTemp / (GlobalVariables.starValuesLevel3[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel3[starsCollectedThisGameplay - 1]);
                                fillTemp += fillAmount;
                                yield return new WaitForSeconds(Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//FILL STAR QUICK ANIMATION
                        fillAmount = (GlobalVariables.starValuesLevel3[starsCollected] - currentFill) / 60 * stepSpeed;
                        if (starsCollected > 0)
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel3[starsCollected] - GlobalVariables.starValuesLevel3[starsCollected - 1]));
                        }
                        else
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel3[starsCollected]));
                        }
                        float tempCurrentFill = currentFill;
                        LevelControler.Instance.levelFinishedStars[starsCollected].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                        while (currentFill + score >= tempCurrentFill || LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount >= 1)
                        {
                            if (starsCollected > 0)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / (GlobalVariables.starValuesLevel3[starsCollected] - GlobalVariables.starValuesLevel3[starsCollected - 1]);
                            }
                            else
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / GlobalVariables.starValuesLevel3[starsCollected];
                            }
                            tempCurrentFill += fillAmount;
                            yield return new WaitForSeconds(Time.deltaTime);
                        }
                    }
                    break;
                // Second-pass animation for difficulty 3, same steps as case 0 with
                // starValuesLevel4.
                case 3:
                    if (starsCollectedThisGameplay > starsCollected)
                    {//FILL MORE THAN 1 STAR
                        for (int i = 1; i <= starsCollectedThisGameplay - starsCollected; i++)
                        {
                            if (starsCollected + i > 1)
                            {
                                fillAmount = (GlobalVariables.starValuesLevel4[starsCollected + i - 1] - GlobalVariables.starValuesLevel4[starsCollected + i - 2] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel4[starsCollected + i - 1] - GlobalVariables.starValuesLevel4[starsCollected + i - 2])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / (GlobalVariables.starValuesLevel4[starsCollected + i - 1] - GlobalVariables.starValuesLevel4[starsCollected + i - 2]);
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            else
                            {
                                fillAmount = (GlobalVariables.starValuesLevel4[starsCollected] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel4[starsCollected])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / GlobalVariables.starValuesLevel4[starsCollected];
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = 1;
                            LevelControler.Instance.levelStarFinishParticles[starsCollected + i - 1].SetActive(true);
                            SoundManager.Instance.Play_WinStar();
                            currentFill = 0;
                        }
                        if (starsCollectedThisGameplay < 5)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel4[starsCollectedThisGameplay - 1];
                            float fillTemp = 0;
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollectedThisGameplay] - (int)((currentFill * (GlobalVariables.fillStarPrices[starsCollectedThisGameplay]) / (GlobalVariables.starValuesLevel4[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel4[starsCollectedThisGameplay - 1])));
                            fillAmount = (currentFill) / 60 * stepSpeed;
                            LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                            while (fillTemp < currentFill)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].fillAmount = fillTemp / (GlobalVariables.starValuesLevel4[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel4[starsCollectedThisGameplay - 1]);
                                fillTemp += fillAmount;
                                yield return new WaitForSeconds(Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//FILL STAR QUICK ANIMATION
                        fillAmount = (GlobalVariables.starValuesLevel4[starsCollected] - currentFill) / 60 * stepSpeed;
                        if (starsCollected > 0)
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel4[starsCollected] - GlobalVariables.starValuesLevel4[starsCollected - 1]));
                        }
                        else
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel4[starsCollected]));
                        }
                        float tempCurrentFill = currentFill;
                        LevelControler.Instance.levelFinishedStars[starsCollected].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                        while (currentFill + score >= tempCurrentFill || LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount >= 1)
                        {
                            if (starsCollected > 0)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / (GlobalVariables.starValuesLevel4[starsCollected] - GlobalVariables.starValuesLevel4[starsCollected - 1]);
                            }
                            else
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / GlobalVariables.starValuesLevel4[starsCollected];
                            }
                            tempCurrentFill += fillAmount;
                            yield return new WaitForSeconds(Time.deltaTime);
                        }
                    }
                    break;
                // Second-pass animation for difficulty 4, same steps as case 0 with
                // starValuesLevel5.
                case 4:
                    if (starsCollectedThisGameplay > starsCollected)
                    {//FILL MORE THAN 1 STAR
                        for (int i = 1; i <= starsCollectedThisGameplay - starsCollected; i++)
                        {
                            if (starsCollected + i > 1)
                            {
                                fillAmount = (GlobalVariables.starValuesLevel5[starsCollected + i - 1] - GlobalVariables.starValuesLevel5[starsCollected + i - 2] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel5[starsCollected + i - 1] - GlobalVariables.starValuesLevel5[starsCollected + i - 2])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / (GlobalVariables.starValuesLevel5[starsCollected + i - 1] - GlobalVariables.starValuesLevel5[starsCollected + i - 2]);
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            else
                            {
                                fillAmount = (GlobalVariables.starValuesLevel5[starsCollected] - currentFill) / 60 * stepSpeed;
                                while (currentFill <= GlobalVariables.starValuesLevel5[starsCollected])
                                {
                                    LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = currentFill / GlobalVariables.starValuesLevel5[starsCollected];
                                    currentFill += fillAmount;
                                    yield return new WaitForSeconds(Time.deltaTime);
                                }
                            }
                            LevelControler.Instance.levelFinishedStars[starsCollected + i - 1].fillAmount = 1;
                            LevelControler.Instance.levelStarFinishParticles[starsCollected + i - 1].SetActive(true);
                            SoundManager.Instance.Play_WinStar();
                            currentFill = 0;
                        }
                        if (starsCollectedThisGameplay < 5)
                        {
                            currentFill = GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] + score - GlobalVariables.starValuesLevel5[starsCollectedThisGameplay - 1];
                            float fillTemp = 0;
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollectedThisGameplay] - (int)((currentFill * (GlobalVariables.fillStarPrices[starsCollectedThisGameplay]) / (GlobalVariables.starValuesLevel5[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel5[starsCollectedThisGameplay - 1])));
                            fillAmount = (currentFill) / 60 * stepSpeed;
                            LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                            while (fillTemp < currentFill)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollectedThisGameplay].fillAmount = fillTemp / (GlobalVariables.starValuesLevel5[starsCollectedThisGameplay] - GlobalVariables.starValuesLevel5[starsCollectedThisGameplay - 1]);
                                fillTemp += fillAmount;
                                yield return new WaitForSeconds(Time.deltaTime);
                            }
                        }
                    }
                    else
                    {//FILL STAR QUICK ANIMATION
                        fillAmount = (GlobalVariables.starValuesLevel5[starsCollected] - currentFill) / 60 * stepSpeed;
                        if (starsCollected > 0)
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel5[starsCollected] - GlobalVariables.starValuesLevel5[starsCollected - 1]));
                        }
                        else
                        {
                            starFillPrice = GlobalVariables.fillStarPrices[starsCollected] - (int)((currentFill + score) * (GlobalVariables.fillStarPrices[starsCollected]) / (GlobalVariables.starValuesLevel5[starsCollected]));
                        }
                        float tempCurrentFill = currentFill;
                        LevelControler.Instance.levelFinishedStars[starsCollected].color -= new Color(0.2f, 0.2f, 0.2f, 0);
                        while (currentFill + score >= tempCurrentFill || LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount >= 1)
                        {
                            if (starsCollected > 0)
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / (GlobalVariables.starValuesLevel5[starsCollected] - GlobalVariables.starValuesLevel5[starsCollected - 1]);
                            }
                            else
                            {
                                LevelControler.Instance.levelFinishedStars[starsCollected].fillAmount = tempCurrentFill / GlobalVariables.starValuesLevel5[starsCollected];
                            }
                            tempCurrentFill += fillAmount;
                            yield return new WaitForSeconds(Time.deltaTime);
                        }
                    }
                    break;
            }

            // Saving uses the same range as the switch cases, so an unmatched difficulty value
            // leaves points and stars unchanged.
            if (starDifficulty >= 0 && starDifficulty <= 4)
            {
                // The run's score is added to the level's stored points only here, after the
                // animations, and only while the level had fewer than five stars.
                GlobalVariables.levelPoints[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] += score;
                // New stars are written back; three or more new-total stars can also unlock the
                // next level, while one or two only trigger the world check.
                if (starsCollectedThisGameplay > starsCollected)
                {
                    GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = starsCollectedThisGameplay;
                    // Reaching three stars is the condition for opening the next level in the same
                    // world.
                    if (starsCollectedThisGameplay >= 3)
                    {//AVOID THE 1 STAR CASE
                        // The next level must exist in this world (its index is below the count of
                        // levelTypes for the world) and still be locked, which is marked by -1 in
                        // levelStars. Setting it to 0 opens it with no stars, and the -1 check
                        // keeps an already open level from being reset.
                        if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1 && GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] == -1)
                        {
                            GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel + 1] = 0;
                            // worldLevelUnlock is a string built from the world index and the next
                            // level index with fixed separators; it is overwritten by the world
                            // unlock below if both happen in one run.
                            GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString() + "_1";
                            // The unlock is reported only for difficulty 0. The reported numbers
                            // count from 1: world + 1, and selectedLevel + 2 for the next level.
                            if (starDifficulty == 0)
                            {
                                GlobalVariables.globalVariables.LevelUnlockedFlurryEvent("LevelUnlocked", (GlobalVariables.selectedWorld + 1).ToString(), (GlobalVariables.selectedLevel + 2).ToString());
                            }
                        }
                        // Recounted before the world check below, which reads totalPlayerStars.
                        SetNewTotalNumberOfStars();
                        // Finds the first world whose first level is still marked -1. Only that
                        // one world is tested per run, so at most one world is opened here.
                        int nextLockedWorldIndex = -1;
                        for (int i = 0; i < GlobalVariables.levelStars.Length; i++)
                        {
                            if (GlobalVariables.levelStars[i][0] == -1)
                            {
                                nextLockedWorldIndex = i;
                                break;
                            }
                        }
                        if (nextLockedWorldIndex != -1)
                        {
                            // The world opens when the player's total stars meet worldRequirements
                            // at its index; its first level is set to 0 and worldLevelUnlock
                            // records it.
                            if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[nextLockedWorldIndex])
                            {
                                GlobalVariables.levelStars[nextLockedWorldIndex][0] = 0;
                                GlobalVariables.worldLevelUnlock = nextLockedWorldIndex.ToString() + "_1#0_1";
                                if (starDifficulty == 0)
                                {
                                    // As with the level unlock, the event is sent only for
                                    // difficulty 0, with the world counted from 1 and level "1".
                                    GlobalVariables.globalVariables.LevelUnlockedFlurryEvent("LevelUnlocked", (nextLockedWorldIndex + 1).ToString(), "1");
                                }
                            }
                        }
                    }
                    else
                    {
                        // One or two stars: no next-level unlock, but the new stars still count
                        // toward the total, so the same recount and world check run.
                        SetNewTotalNumberOfStars();
                        int nextLockedWorldIndex = -1;
                        for (int i = 0; i < GlobalVariables.levelStars.Length; i++)
                        {
                            if (GlobalVariables.levelStars[i][0] == -1)
                            {
                                nextLockedWorldIndex = i;
                                break;
                            }
                        }
                        if (nextLockedWorldIndex != -1)
                        {
                            if (GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[nextLockedWorldIndex])
                            {
                                GlobalVariables.levelStars[nextLockedWorldIndex][0] = 0;
                                GlobalVariables.worldLevelUnlock = nextLockedWorldIndex.ToString() + "_1#0_1";
                                if (starDifficulty == 0)
                                {
                                    GlobalVariables.globalVariables.LevelUnlockedFlurryEvent("LevelUnlocked", (nextLockedWorldIndex + 1).ToString(), "1");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // No new stars: the stored count is written back unchanged.
                    GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] = starsCollected;
                }
                // Saves the updated points and stars for every run that reached the save block,
                // with or without new stars.
                GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs();
            }
        }
        // Story progress is recorded only for a level that has a story entry (non-empty) that is
        // not yet in completedStoryXMLs, so replaying a finished story level skips this block.
        if (GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] != string.Empty && !GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]))
        {
            // The next story location and its XML name are appended as a pair, keeping the two
            // lists aligned by index, and only when a next location is set.
            if (StoryManager.Instance.nextStoryLocation != string.Empty)
            {
                GlobalVariables.storyLocations.Add(StoryManager.Instance.nextStoryLocation);
                GlobalVariables.choiceXmlNames.Add(StoryManager.Instance.nextStoryXml);
                GlobalVariables.globalVariables.SaveStoryLocationsAndXmls();
            }
            // Remembers this world and level as the last story level played, both in memory and in
            // PlayerPrefs.
            GlobalVariables.lastPlayedStoryWorld = GlobalVariables.selectedWorld;
            GlobalVariables.lastPlayedStoryLevel = GlobalVariables.selectedLevel;
            PlayerPrefs.SetInt("LastPlayedStoryWorld", GlobalVariables.lastPlayedStoryWorld);
            PlayerPrefs.SetInt("LastPlayedStoryLevel", GlobalVariables.lastPlayedStoryLevel);
            // The list holds each story entry once; this check keeps that true even though the
            // outer condition already tested it.
            if (!GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]))
            {
                GlobalVariables.completedStoryXMLs.Add(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]);
            }
            // Joins the completed entries with commas, with no leading comma, and stores the
            // result under CompletedXMLs. Example: entries a and b give "a,b".
            string newCompletedXmlsString = string.Empty;
            for (int i = 0; i < GlobalVariables.completedStoryXMLs.Count; i++)
            {
                if (i == 0)
                {
                    newCompletedXmlsString += GlobalVariables.completedStoryXMLs[i];
                }
                else
                {
                    newCompletedXmlsString += "," + GlobalVariables.completedStoryXMLs[i];
                }
            }
            PlayerPrefs.SetString("CompletedXMLs", newCompletedXmlsString);
            GlobalVariables.globalVariables.SaveConditions();
            // PlayerPrefs.Save writes the story keys to disk right away.
            PlayerPrefs.Save();
        }
        //COINS COLLECTED THIS GAMEPLAY
        GlobalVariables.coins += coinsCollected;
        // Coins from the run are added to the total and saved on every finish, whatever the stars
        // or difficulty.
        PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
        PlayerPrefs.Save();
        // Sets oneLevelFinished after any first completed level; it is never cleared here.
        if (!GlobalVariables.oneLevelFinished)
        {
            GlobalVariables.oneLevelFinished = true;
        }
        // StopCoroutine with a string only stops coroutines on this MonoBehaviour that were
        // started with StartCoroutine using that same name.
        StopCoroutine("PLayHintButtonAnimation");
        // Reports the finished level with the selected language in upper case.
        GlobalVariables.globalVariables.FlurryEvent("LevelCompletedOnLanguage", "Language", LanguageManager.selectedLanguage.ToUpper());
        // gameMode 10 shows only continue and home, with a 0.4 second gap between them. Each later
        // button raises the shared sound's pitch by 0.1, so the arrival sounds climb; that pitch
        // is not reset in this method.
        if (gameMode == 10)
        {
            LevelControler.Instance.finishContinueButton.SetActive(true);
            SoundManager.Instance.Play_ButtonArriveLevelFinish();
            yield return new WaitForSeconds(0.4f);
            LevelControler.Instance.finishHomeButton.SetActive(true);
            SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
            SoundManager.Instance.Play_ButtonArriveLevelFinish();
        }
        else
        {
            // Continue is offered when the level has three or more stars from this run or from
            // before, and either a later level exists in this world, or this is the world's last
            // level, a next world exists, and totalPlayerStars meets that world's requirement.
            // Continue, home and replay then appear in that order, 0.4 seconds apart.
            if ((starsCollectedThisGameplay >= 3 || starsCollected >= 3) && GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1
                                                || (starsCollectedThisGameplay >= 3 || starsCollected >= 3) && (GlobalVariables.selectedLevel == GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count - 1
                                                        && GlobalVariables.selectedWorld + 1 < GlobalVariables.levelTypes.Length
                                                        && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements[GlobalVariables.selectedWorld + 1]))
            {
                LevelControler.Instance.finishContinueButton.SetActive(true);
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);
                LevelControler.Instance.finishHomeButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);
                LevelControler.Instance.finishReplayButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
            }
            else
            {
                // Without continue, home and replay are placed at x = -600 and x = 600 with their
                // y kept, then shown 0.4 seconds apart.
                LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600f, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishHomeButton.SetActive(true);
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
                yield return new WaitForSeconds(0.4f);
                LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(600f, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform>().anchoredPosition.y);
                LevelControler.Instance.finishReplayButton.SetActive(true);
                SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
                SoundManager.Instance.Play_ButtonArriveLevelFinish();
            }
        }
        // The star-fill offer appears 0.6 seconds after the buttons with starFillPrice as its
        // price. Without in-app purchases it is shown only if the player's coins, which already
        // include this run's coins, cover the price.
        if (!GlobalVariables.hasInapps)
        {//DON"T SELL STAR FILL IF THERE ARE NOT INAPPS
            if (starFillPrice > 0 && GlobalVariables.coins >= starFillPrice)
            {
                yield return new WaitForSeconds(0.6f);
                LevelControler.Instance.fillStarInterfaceHolder.SetActive(true);
                LevelControler.Instance.levelFinishedFillStarPriceText.text = starFillPrice.ToString();
            }
        }
        else
        {//CAN SELL STAR FILL IF THERE ARE INAPPS
            // With in-app purchases the offer is shown for any positive price, whatever coins the
            // player has.
            if (starFillPrice > 0)
            {
                yield return new WaitForSeconds(0.6f);
                LevelControler.Instance.fillStarInterfaceHolder.SetActive(true);
                LevelControler.Instance.levelFinishedFillStarPriceText.text = starFillPrice.ToString();
            }
        }
        // Marks the first story as completed after any finished level and saves it right away;
        // once set, it is not written again.
        if (!GlobalVariables.firstStoryCompleted)
        {
            GlobalVariables.firstStoryCompleted = true;
            PlayerPrefs.SetInt("FirstStoryCompleted", 1);
            PlayerPrefs.Save();
        }
    }

}
