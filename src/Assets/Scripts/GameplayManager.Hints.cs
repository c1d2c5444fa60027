/*
 * Runs the hint button and the hint display, and also the game-over and star-fill/shop flows that
 * share the same pause and coin state. HintButtonPressed checks the pause state, the coins and
 * whether a hint animation is already playing. It zooms the camera out first when needed and then
 * calls ShowHint; when coins run short it opens a video panel or the shop and freezes the bonus
 * and hint timers. ShowHint has two paths chosen by GlobalVariables.isAmazon: one charges coins
 * and saves them to PlayerPrefs, the other starts a hint refill coroutine and disables the hint
 * button. Both paths keep the chosen hidden object in hintedObjectIndex, where -1 means none has
 * been picked yet. FillStarClicked sets toLevelFinishedPanel, and CloseShopLevelScene reads it to
 * decide where closing the shop returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Does nothing while gamePaused. There are three branches: a full-cost hint in every mode but
    /// 4, a half-cost hint in mode 4, and otherwise the video or shop path for a player who cannot
    /// pay.
    /// </summary>
    public void HintButtonPressed()
    {
        if (!gamePaused)
        {
            // Mode 4 needs only half the cost, using integer division: a hintCost of 11 needs 5
            // coins in mode 4 but 11 elsewhere.
            if (GlobalVariables.coins >= GlobalVariables.hintCost && gameMode != 4)
            {
                // ShowHint plays "HintActive" on child 0 of hintHolder, so checking that child's
                // current state stops a second hint from being bought while one is still
                // animating.
                if (!LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HintActive"))
                {
                    // When zoomed in, ShowHint is passed as the zoom-out callback, so it runs only
                    // after the zoom-out finishes.
                    if (isZoomedIn)
                    {
                        Camera.main.GetComponent<CameraZoom>().StartZoomingOut(delegate
                        {
                            ShowHint();
                        });
                    }
                    else
                    {
                        ShowHint();
                    }
                }
            }
            else if (GlobalVariables.coins >= GlobalVariables.hintCost / 2 && gameMode == 4)
            {
                // Picks a random hidden object on the first hint; -1 means none is chosen yet.
                if (hintedObjectIndex == -1)
                {
                    hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
                    hintedGameObject = currentHiddenObjects[hintedObjectIndex];
                }
                else if (currentHiddenObjects.Count < 3 && hintedObjectIndex >= currentHiddenObjects.Count)
                {
                    hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
                    hintedGameObject = currentHiddenObjects[hintedObjectIndex];
                }

                // Finds the list entry for the hinted object. An entry still showing its anagram
                // gets a hint unless its solve animation is already playing, and an entry showing
                // the translation gets the on-screen marker. The loop stops at the first match,
                // and nothing happens if no entry matches.
                for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
                {
                    if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == currentHiddenObjects[hintedObjectIndex].anagram)
                    {
                        if (!LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HiddenObjectAnagramSolve"))
                        {
                            ShowHint();
                        }
                        break;
                    }
                    if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == currentHiddenObjects[hintedObjectIndex].translation)
                    {
						if (!LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HintActive"))
                        {
                            if (isZoomedIn)
                            {
                                Camera.main.GetComponent<CameraZoom>().StartZoomingOut(delegate
                                {
                                    ShowHint();
                                });
                            }
                            else
                            {
                                ShowHint();
                            }
                        }
                        break;
                    }
                }
            }
			else if (!LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HintActive"))
			{
				// Without hasInapps the game pauses and the watch-video panel opens instead of the
				// shop.
				if (!GlobalVariables.hasInapps)
				{
					gamePaused = true;
					menuManager.ShowPopUpMenu(LevelControler.Instance.watchVideoPanel);
				}
				else
				{
					// The pause bookkeeping runs only during a running game with no popup open,
					// but the shop below opens either way.
					if (gameStarted && !gamePaused && !menuManager.popupOpened)
					{
						gamePaused = true;
						clicksTimeoutStartTime = Time.time;
						clicksTimeoutCounter = 0;
						// These stop only coroutines that were started by their string name.
						StopCoroutine("BonusProgresBarCoroutine");
						StopCoroutine("BonusProgresBarCoroutineAfterPause");
						if (GlobalVariables.isAmazon)
						{
							StopCoroutine("HintProgressCoroutine");
							StopCoroutine("HintProgressAfterPauseCoroutine");
						}
						// Stores the bonus time left so it can resume after the pause. For
						// example, bonusTime 30 started at 100 and checked at 110 leaves 20. Once
						// the bonus has run out, the negative elapsed time is added to the stored
						// value instead.
						if (bonusTime + bonusTimerStartTime > Time.time)
						{
							bonusTimeLeftWhenPaused = bonusTime + bonusTimerStartTime - Time.time;
						}
						else
						{
							bonusTimeLeftWhenPaused += bonusTimerStartTime - Time.time;
						}

						// Does the same for the hint refill timer, whose length depends on
						// hintValue: 6 for 0, 10 for 1 and 15 otherwise. A fill with hintValue 1
						// started at 50 and paused at 54 leaves 6.
						if (GlobalVariables.isAmazon)
						{
							if (hintValue == 0)
							{
								if (6 + hintFillStartTime > Time.time)
								{
									hintTimeLeftWhenPaused = 6 + hintFillStartTime - Time.time;
								}
								else
								{
									hintTimeLeftWhenPaused += hintFillStartTime - Time.time;
								}
							}
							else if (hintValue == 1)
							{
								if (10 + hintFillStartTime > Time.time)
								{
									hintTimeLeftWhenPaused = 10 + hintFillStartTime - Time.time;
								}
								else
								{
									hintTimeLeftWhenPaused += hintFillStartTime - Time.time;
								}
							}
							else
							{
								if (15 + hintFillStartTime > Time.time)
								{
									hintTimeLeftWhenPaused = 15 + hintFillStartTime - Time.time;
								}
								else
								{
									hintTimeLeftWhenPaused += hintFillStartTime - Time.time;
								}
							}
						}
						StopCoroutine("PLayHintButtonAnimation");
						SoundManager.Instance.Play_ButtonClick();
					}
					menuManager.ShowMenu(LevelControler.Instance.shopPopup);
				}
			}
        }
    }

    /// <summary>
    /// Callers check the coins first; this method only charges them. Modes 8 and 9 hand the hint to
    /// their own game managers, and every other mode marks a hidden object.
    /// </summary>
    public void ShowHint()
    {
		if (!GlobalVariables.isAmazon)
		{
			if (gameMode != 8 && gameMode != 9)
			{
				// Picks a random child as the visible hint graphic and moves it to sibling index
				// 0, so the later GetChild(0) calls reach it and the loop from 1 hides all the
				// rest. For example, with 3 children and index 2 chosen, that child becomes child
				// 0 and the other two are hidden.
				int index = Random.Range(0, LevelControler.Instance.hintHolder.transform.childCount);
				LevelControler.Instance.hintHolder.transform.GetChild(index).gameObject.SetActive(true);
				LevelControler.Instance.hintHolder.transform.GetChild(index).SetAsFirstSibling();

				// Mode 7 uses the same index on findTheDifferenceHintHolder, so that holder needs
				// at least as many children as hintHolder.
				if (gameMode == 7)
				{
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(index).gameObject.SetActive(true);
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(index).SetAsFirstSibling();
				}

				for (int i = 1; i < LevelControler.Instance.hintHolder.transform.childCount; i++)
				{
					LevelControler.Instance.hintHolder.transform.GetChild(i).gameObject.SetActive(false);
					if (gameMode == 7)
					{
						LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(i).gameObject.SetActive(false);
					}
				}

				// Reuses an object that is already chosen, so repeated hints keep pointing at the
				// same object while the index is set.
				if (hintedObjectIndex == -1)
				{
					hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}

				if (gameMode == 5)
				{
					// Mode 5 sends the flashlight to the hinted object's world position.
					flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().hintObjectPosition = currentHiddenObjects[hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().GoToHintObject();
				}

				StopCoroutine("ShowMinusCoinsAnimation");
				StartCoroutine("ShowMinusCoinsAnimation");

				// The charge matches the checks in HintButtonPressed: full cost, or half with
				// integer division in mode 4.
				if (gameMode != 4)
				{
					GlobalVariables.coins -= GlobalVariables.hintCost;
				}
				else
				{
					GlobalVariables.coins -= GlobalVariables.hintCost / 2;
				}

				// Written to the "Coins" key and saved at once, so the deduction persists.
				PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
				PlayerPrefs.Save();

				if (gameMode != 4)
				{
					// Places the hint marker over the object's "AnimationHolder/Pivot" child,
					// converted to a canvas position.
					SetObjectPositionToCanvasPosition(LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position);
				}

				if (gameMode == 7)
				{
					// The second marker in mode 7 sits halfScreenWidth to the right of the first.
					SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferenceHintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position + new Vector3(halfScreenWidth, 0, 0));
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
				}

				if (gameMode != 4)
				{
					LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
				}
				else
				{
					// In mode 4, an entry showing its anagram plays its solve animation and
					// switches to the translation 0.2 seconds later. An entry that already shows
					// the translation gets the usual marker over the object.
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == currentHiddenObjects[hintedObjectIndex].anagram)
						{
							StartCoroutine(ChangeAnagramIntoTranslation(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText, currentHiddenObjects[hintedObjectIndex].translation));
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectAnagramSolve", 0, 0);
							break;
						}
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == currentHiddenObjects[hintedObjectIndex].translation)
						{
							SetObjectPositionToCanvasPosition(LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
							break;
						}
					}
				}

				StopCoroutine("PLayHintButtonAnimation");
				StartCoroutine("PLayHintButtonAnimation");
				SoundManager.Instance.Play_HintClicked();
			}
			else if (gameMode == 8)
			{
				// Mode 8 charges the full cost only after the mosaic game has started and while
				// some elements are still unset; the hint itself comes from MosaicGameManager.
				if (MosaicGameManager.gameStarted)
				{
					if (!LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().CheckIfAllElementsAreSet())
					{
						StopCoroutine("ShowMinusCoinsAnimation");
						StartCoroutine("ShowMinusCoinsAnimation");

						GlobalVariables.coins -= GlobalVariables.hintCost;
						PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
						PlayerPrefs.Save();

						StopCoroutine("PLayHintButtonAnimation");
						StartCoroutine("PLayHintButtonAnimation");

						LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
						SoundManager.Instance.Play_HintClicked();

						LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().ShowHint();
					}
				}
			}
			else if (gameMode == 9)
			{
				// Mode 9 charges only when the minus-coins display is not active, pairs remain to
				// be found and fewer than two cards are turned.
				if (!LevelControler.Instance.minusCoinsHolder.activeInHierarchy && cardGamePanelHolder.GetComponent<MemoryGameManager>().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2)
				{
					StopCoroutine("ShowMinusCoinsAnimation");
					StartCoroutine("ShowMinusCoinsAnimation");

					GlobalVariables.coins -= GlobalVariables.hintCost;
					PlayerPrefs.SetInt("Coins", GlobalVariables.coins);
					PlayerPrefs.Save();

					StopCoroutine("PLayHintButtonAnimation");
					StartCoroutine("PLayHintButtonAnimation");
					SoundManager.Instance.Play_HintClicked();

					MemoryGameManager.memoryGameManager.ShowHint();
				}
			}
		}
		else
		{
			// This path charges no coins. Instead it stamps hintFillStartTime, which
			// HintButtonPressed uses to work out the remaining refill time, starts
			// HintProgressCoroutine, disables the hint button and dims its icon to 0.33 alpha.
			if (gameMode != 8 && gameMode != 9)
			{
				if (hintedObjectIndex == -1)
				{
					hintedObjectIndex = Random.Range(0, currentHiddenObjects.Count);
					hintedGameObject = currentHiddenObjects[hintedObjectIndex];
				}

				if (gameMode == 5)
				{
					flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().hintObjectPosition = currentHiddenObjects[hintedObjectIndex].transform.position;
					flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().GoToHintObject();
				}

				hintFillStartTime = Time.time;
				StartCoroutine("HintProgressCoroutine");
				// Here the button is found under hintButtonAnimator by the name "HintButton",
				// while modes 8 and 9 use LevelControler.Instance.hintButton.
				LevelControler.Instance.hintButtonAnimator.transform.Find("HintButton").GetComponent<Button>().enabled = false;
				StopCoroutine("PLayHintButtonAnimation");

				if (gameMode != 4)
				{
					SetObjectPositionToCanvasPosition(LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position);
				}

				if (gameMode == 7)
				{
					SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferenceHintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position + new Vector3(halfScreenWidth, 0, 0));
					LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
				}

				if (gameMode != 4)
				{
					LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
				}
				else
				{
					for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++)
					{
						// The label is read from child 1 of each entry as a Text, not through
						// HiddenObjectInterface.hiddenObjectText as in the other path.
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == currentHiddenObjects[hintedObjectIndex].anagram)
						{
							StartCoroutine(ChangeAnagramIntoTranslation(LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>(), currentHiddenObjects[hintedObjectIndex].translation));
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectAnagramSolve", 0, 0);
							break;
						}
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetChild(1).GetComponent<Text>().text == currentHiddenObjects[hintedObjectIndex].translation)
						{
							SetObjectPositionToCanvasPosition(LevelControler.Instance.hintHolder, currentHiddenObjects[hintedObjectIndex].transform.FindChild("AnimationHolder/Pivot").transform.position);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);
							break;
						}
					}
				}
				LevelControler.Instance.hintButtonIcon.color = new Color(1, 1, 1, 0.33f);
				SoundManager.Instance.Play_HintClicked();
			}
			else if (gameMode == 8)
			{
				if (MosaicGameManager.gameStarted)
				{
					if (!LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().CheckIfAllElementsAreSet())
					{
						LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintActive", 0, 0);

						hintFillStartTime = Time.time;
						StartCoroutine("HintProgressCoroutine");
						LevelControler.Instance.hintButton.enabled = false;
						StopCoroutine("PLayHintButtonAnimation");
						SoundManager.Instance.Play_HintClicked();
						LevelControler.Instance.hintButtonIcon.color = new Color(1, 1, 1, 0.33f);
						LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().ShowHint();
					}
				}
			}
			else if (gameMode == 9)
			{
				if (!LevelControler.Instance.minusCoinsHolder.activeInHierarchy && cardGamePanelHolder.GetComponent<MemoryGameManager>().numberOfPairs > MemoryGameManager.hits && MemoryGameManager.clickedCards.Count < 2)
				{
					SoundManager.Instance.Play_HintClicked();

					hintFillStartTime = Time.time;
					StartCoroutine("HintProgressCoroutine");
					LevelControler.Instance.hintButton.enabled = false;
					StopCoroutine("PLayHintButtonAnimation");
					LevelControler.Instance.hintButtonIcon.color = new Color(1, 1, 1, 0.33f);

					MemoryGameManager.memoryGameManager.ShowHint();
				}
			}
		}
    }

    /// <summary>
    /// Swaps the label to the translation after 0.2 seconds; it is started alongside the
    /// HiddenObjectAnagramSolve animation.
    /// </summary>
    public IEnumerator ChangeAnagramIntoTranslation(Text textComponent, string translationText)
    {
        yield return new WaitForSeconds(0.2f);
        textComponent.text = translationText;
    }

    /// <summary>
    /// Pauses the game, marks it as not started and stops the hint button animation. It saves the
    /// difficulty prefs and writes the formatted score right away, while the panel itself appears
    /// half a second later.
    /// </summary>
    public void GameOver()
    {
        gamePaused = true;
        gameStarted = false;
        StopCoroutine("PLayHintButtonAnimation");
        StartCoroutine("ShowGameOverScreenAfterDelay");
        SetPrefsForDifficultiesForSelectedWorld();
        LevelControler.Instance.gameOverScoreText.text = FormatPointsText(score);
    }

    /// <summary>
    /// After 0.5 seconds, plays the main menu's exit animation, shows and animates the game-over
    /// panel, and starts OnLevelFinished.
    /// </summary>
    IEnumerator ShowGameOverScreenAfterDelay()
    {
        yield return new WaitForSeconds(0.5f);

        LevelControler.Instance.mainMenu.GetComponent<Animator>().enabled = true;
        LevelControler.Instance.mainMenu.GetComponent<Animator>().Play("MainMenuOut", 0, 0);
        LevelControler.Instance.gameOverPanel.SetActive(true);
        LevelControler.Instance.gameOverPanel.GetComponent<Animator>().enabled = true;
        LevelControler.Instance.gameOverPanelAnimator.Play("GameOverPanelEnter", 0, 0);
        LevelControler.Instance.gameOverPanel.GetComponent<MoveAnimation>().enabled = true;
        LevelControler.Instance.gameOverPanel.GetComponent<MoveAnimation>().StartMoving();
        StartCoroutine("OnLevelFinished");
    }

    public void FillStarClicked()
    {
		// Without hasInapps the star is filled with no price or coin check.
		if (!GlobalVariables.hasInapps)
		{
			LevelControler.Instance.fillStarButton.enabled = false;
			LevelControler.Instance.fillStarInterfaceHolder.GetComponent<Animator>().Play("FillStarButtonDepart", 0, 0f);
			StartCoroutine("FillStar");
		}
		else
		{
			// With in-app purchases the fill needs a positive starFillPrice and enough coins;
			// otherwise the shop opens with toLevelFinishedPanel set so that closing it returns to
			// the game-over panel.
			if (starFillPrice > 0 && GlobalVariables.coins >= starFillPrice)
			{
				LevelControler.Instance.fillStarButton.enabled = false;
				LevelControler.Instance.fillStarInterfaceHolder.GetComponent<Animator>().Play("FillStarButtonDepart", 0, 0f);
				StartCoroutine("FillStar");
			}
			else
			{
				toLevelFinishedPanel = true;
				menuManager.ShowMenu(LevelControler.Instance.shopPopup);
			}
		}
    }

    public void CloseShopLevelScene()
    {
        // When the shop was opened from the star fill, closing it shows the game-over panel
        // instead of resuming play.
        if (toLevelFinishedPanel)
        {
			menuManager.CloseMenu(LevelControler.Instance.shopPopup);
            menuManager.ShowMenu(LevelControler.Instance.gameOverPanel);
        }
        else
        {
            // Otherwise the shop came from gameplay, so the game is unpaused before the popup
            // closes.
            UnpauseGame();
			menuManager.CloseMenu(LevelControler.Instance.shopPopup);
        }
    }
}
