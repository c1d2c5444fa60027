/*
 * Runs a level from the end of its story through play to game over, with behaviour switched on the
 * integer gameMode. DisableNotStoryElements hides gameplay UI for the story.
 * EnableElementsAcordingToGameplay shows what the current mode needs and may spawn a tutorial.
 * StartGame then resets score and bonus timing, setting gameStarted only when no tutorial is
 * pending. Each frame, Update turns a quick press and release into a tap, raycasts it and routes
 * it to ElementHitFunction or ElementMissFunction, which share the hidden-object lists, hint index
 * and bonus and miss timers held on the class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;
using System.Security.Cryptography;

public partial class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Reduces a width and height to a small whole-number ratio by trying multipliers 1, 2, 3 and
    /// so on of x/y. It stops when the product, rounded to two decimals, equals its nearest
    /// integer, and returns that integer with the multiplier. The loop has no upper bound and ends
    /// only when some multiplier lands on such a value.
    /// </summary>
    public static Vector2 GetAspectRatio(int x, int y)
    {
        float ratio = (float)x / y;
        int multiplier = 0;
        while (true)
        {
            multiplier++;
            // Example 1920x1080: the ratio is 1.7777. Multiplier 1 gives 1.78 against 2 and 2
            // gives 3.56 against 4, until 9 gives 16.00 against 16, so the result is (16, 9). For
            // 1024x768 the ratio 1.3333 stops at 3 with (4, 3).
            if (Math.Round(ratio * multiplier, 2) == Mathf.RoundToInt(ratio * multiplier))
            {
                break;
            }
        }
        return new Vector2((float)Math.Round(ratio * multiplier,2), multiplier);
    }

    /// <summary>
    /// Switches off every gameplay element for the story phase and then puts the gameplay panel
    /// animator into its story state. Elements are null-checked because only some modes have them.
    /// EnableElementsAcordingToGameplay switches the needed ones back on.
    /// </summary>
    public void DisableNotStoryElements()
    {
        // Disable ui elements until story ends. (Hint, pause button, okay button)
        if (LevelControler.Instance.hintButtonAnimator != null)
            LevelControler.Instance.hintButtonAnimator.gameObject.SetActive(false);

        // GameObject.Find returns only active objects, so these lookups succeed only while the
        // targets are still active. The pause button is later re-enabled through
        // LevelControler.Instance.pauseButton rather than by name.
        if(GameObject.Find("GameplayPanel/PauseButton") != null)
            GameObject.Find("GameplayPanel/PauseButton").gameObject.SetActive(false);

        // Disable hidden object holders for now in order to spawn tutorial where we want it to be
        if (GameObject.Find("SceneHolder/ObjectsHolder") != null)
            GameObject.Find("SceneHolder/ObjectsHolder").gameObject.SetActive(false);

        if (Camera.main.GetComponent<CameraZoom>() != null)
            Camera.main.GetComponent<CameraZoom>().enabled = false;

        if (flashLightHolder != null)
            flashLightHolder.SetActive(false);
        if (findTheDifferenceCamera != null)
            findTheDifferenceCamera.SetActive(false);
        if (LevelControler.Instance.findTheDifferenceFrameHolder != null)
            LevelControler.Instance.findTheDifferenceFrameHolder.SetActive(false);

        LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(false);
        if (LevelControler.Instance.bonusPointsTimeBar != null)
            LevelControler.Instance.bonusPointsTimeBar.enabled = false;
        if (LevelControler.Instance.bonusProgressHolder != null) // Hint button for amazon only
            LevelControler.Instance.bonusProgressHolder.SetActive(false);
        if (LevelControler.Instance.timerHolder != null)
            LevelControler.Instance.timerHolder.SetActive(false);

        if (LevelControler.Instance.mosaicGamePanelHolder != null) // Mosaic panel game
            LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject.SetActive(false);

        if (cardGamePanelHolder != null)
            cardGamePanelHolder.SetActive(false);

        if (textureRenderCamera != null)
            textureRenderCamera.SetActive(false);

        if(LevelControler.Instance.timeAttackTimerHolder != null)
            LevelControler.Instance.timeAttackTimerHolder.gameObject.SetActive(false);

        GameObject.Find("Canvas/GameplayPanel").GetComponent<Animator>().Play("StoryState",0,0);
    }

    /// <summary>
    /// Watches camera zoom finish and then returns it to its original size depending on game mode
    /// </summary>
    IEnumerator ReturnCameraToOriginalSizeAndDestroyStoryCanvas()
    {
        // Starts the Destroy coroutine of the StoryCanvasManager on the object named StoryCanvas
        // and finishes only when that coroutine does. It is launched by name at the end of
        // EnableElementsAcordingToGameplay, so StoryCanvas must still exist then.
        yield return StartCoroutine(GameObject.Find("StoryCanvas").GetComponent<StoryCanvasManager>().Destroy()); // wait for the animation to complete
    }

    /// <summary>
    /// Undoes DisableNotStoryElements for the active gameMode. Shared elements come back first.
    /// Then one branch turns on that mode's timer, camera or panel and, if the mode's completion
    /// flag in GlobalVariables is still false, builds the tutorial overlay from tutorialPrefab. A
    /// non-null tutorialObject is what StartGame uses to show the tutorial and hold back
    /// gameStarted. A gameMode outside 0–9 gets only the shared elements.
    /// </summary>
    public void EnableElementsAcordingToGameplay()
    {
        if (LevelControler.Instance.hintButtonAnimator != null)
            LevelControler.Instance.hintButtonAnimator.gameObject.SetActive(true);

        if (LevelControler.Instance.pauseButton != null)
            LevelControler.Instance.pauseButton.SetActive(true);

        // Transform.Find also searches inactive children, which is needed here because
        // ObjectsHolder was deactivated and GameObject.Find would no longer see it.
        if (sceneHolderObject != null)
            sceneHolderObject.transform.Find("ObjectsHolder").gameObject.SetActive(true);

        if (Camera.main.GetComponent<CameraZoom>() != null)
            Camera.main.GetComponent<CameraZoom>().enabled = true;

        Camera.main.GetComponent<Animator>().enabled = false;

        if (LevelControler.Instance.bonusPointsTimeBar != null)
            LevelControler.Instance.bonusPointsTimeBar.enabled = true;
        if (LevelControler.Instance.bonusProgressHolder != null)
            LevelControler.Instance.bonusProgressHolder.SetActive(true);

        // Regular mode
        if (gameMode == 0)
        {
            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedRegular)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                // Zero offsets make the rect match its anchor area, so the overlay fills
                // menuManager only when the prefab's anchors span the whole parent. The scale
                // reset that follows undoes any scale SetParent applied to keep the world scale
                // unchanged.
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Timed mode
        else if (gameMode == 1)
        {
            if (LevelControler.Instance.timeAttackTimerHolder != null)
                LevelControler.Instance.timeAttackTimerHolder.gameObject.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedTimeAttack)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Puzzle mode
        else if (gameMode == 2)
        {
            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if(!GlobalVariables.tutorialCompletedPictures)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Silhouette mode
        else if (gameMode == 3)
        {
            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedSilhouettes)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Anagram mode
        else if (gameMode == 4)
        {
            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedAnagram)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Flashlight mode
        else if(gameMode == 5)
        {
            if (flashLightHolder != null)
                flashLightHolder.SetActive(true);

            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedFlashlight)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Scene Parts mode
        else if (gameMode == 6)
        {
            if (textureRenderCamera != null)
                textureRenderCamera.SetActive(true);

            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            LevelControler.Instance.hiddenObjectsHolderInterface.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedSceneParts)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Find The Difference mode
        else if (gameMode == 7) 
        {
            if (findTheDifferenceCamera != null)
                findTheDifferenceCamera.SetActive(true);

            if (LevelControler.Instance.findTheDifferenceFrameHolder != null)
                LevelControler.Instance.findTheDifferenceFrameHolder.SetActive(true);

            // no hidden objects holder
            if (LevelControler.Instance.timerHolder != null)
                LevelControler.Instance.timerHolder.SetActive(true);

            if (!GlobalVariables.tutorialCompletedFindTheDifference)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Mosaic mode
        else if (gameMode == 8)
        {
            if (LevelControler.Instance.mosaicGamePanelHolder != null)
                LevelControler.Instance.mosaicGamePanelHolder.transform.parent.gameObject.SetActive(true);

            if (!GlobalVariables.tutorialCompletedMosaicGame)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
        // Memory mode
        else if(gameMode == 9)
        {
            if (cardGamePanelHolder != null)
                cardGamePanelHolder.SetActive(true);

            if (!GlobalVariables.tutorialCompletedMemoryGame)
            {
                // Instantiate tutorial element
                tutorialObject = Instantiate(tutorialPrefab).transform;
                tutorialObject.name = tutorialPrefab.name;

                // Set it as child
                tutorialObject.SetParent(menuManager.transform);

                // "Stretch" on all parent elements
                RectTransform rectTransform = tutorialObject.GetComponent<RectTransform>();
                rectTransform.offsetMin = Vector2.zero;
                rectTransform.offsetMax = Vector2.zero;

                //Scale
                tutorialObject.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }

        StartCoroutine("ReturnCameraToOriginalSizeAndDestroyStoryCanvas");
    }

    // Shuffles a list elements
    public void ShuffleListElements<T>(List<T> list)
    {
        // Fisher–Yates shuffle in place. Walking n down from Count-1 to 1, each slot n is swapped
        // with a random index from 0 to n inclusive. Lists of zero or one element are left
        // unchanged.
        int n = list.Count;
        while (n > 1)
        {
            n--;
            // The int overload of Random.Range excludes its upper bound, hence n + 1. With three
            // items, n=2 picks k from {0,1,2}, then n=1 picks from {0,1}.
            int k = UnityEngine.Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    // Starts game
    public void StartGame() {

        // Start timer and make gameplay be available

        // Init score and bonus multiplier
        // Set spawn position
        // Start countdown and make gameplay elements available

        if (gameMode != 8)
        {
            // Every mode except mosaic (8) uses this path. If a tutorial was created, it is shown
            // now, and gamePaused and gameStarted are left untouched, so Update ignores taps until
            // they are changed elsewhere.
            if (tutorialObject != null)
            {
                tutorialObject.GetComponent<TutorialManager>().ShowTutorial();
            }

            score = 0; // reset score
            currentBonusPointsMultiplier = 1;

            if (tutorialObject == null)
            {
                gamePaused = false;
                gameStarted = true;
            }

            // hint bar start for watched video
            if (!GlobalVariables.isAmazon && gameMode != 10)
            {
                StartCoroutine("PLayHintButtonAnimation");
            }

            // bonus time bar 
            bonusTimeLeftWhenPaused = 0f;
            // Places the bonus window 2 seconds in the past, so the test bonusTimerStartTime +
            // bonusTime > Time.time in ElementHitFunction fails for the first find. Example: at
            // Time.time 10 with bonusTime 5, the start is 3 and the window ended at 8.
            bonusTimerStartTime = Time.time - bonusTime - 2f;

            // Hint Button start for amazon
            if (GlobalVariables.isAmazon && gameMode != 10)
            {
                StartCoroutine("PLayHintButtonAnimation");
            }
        }

        // Mosaic game
        if (gameMode == 8)
        {
            // init score and bonus multiplier
            score = 0; // reset score
            currentBonusPointsMultiplier = 1;

            if (tutorialObject == null)
            {
                gamePaused = false;
                gameStarted = true;
            }

            // hint bar start for watched video
            if (!GlobalVariables.isAmazon)
            {
                StartCoroutine("PLayHintButtonAnimation");
            }

            // bonus time bar
            bonusTimeLeftWhenPaused = 0f;
            bonusTimerStartTime = Time.time - bonusTime - 2f;

            // Hint Button start for amazon
            if (GlobalVariables.isAmazon)
            {
                // On the isAmazon platform the mosaic hint fills over time from hintFillStartTime
                // through HintProgressCoroutine. MosaicGameManager.StartGame then starts the
                // mosaic itself, so mosaicGamePanelHolder must be assigned.
                hintFillStartTime = Time.time;
                StartCoroutine("HintProgressCoroutine");
            }

            // Start mosaic slider start position and timer
            LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().StartGame();
        }
    }

    /// <summary>
    /// Waits 0.2 seconds, plays the countdown sound and starts the mosaic game. It then animates
    /// startGameTimerText for about three seconds of game time, yielding once per frame.
    /// </summary>
    IEnumerator StartGameCountdownPhase()
    {
        yield return new WaitForSeconds(0.2f);

        SoundManager.Instance.Play_ReadyGoCountdown();

        LevelControler.Instance.mosaicGamePanelHolder.GetComponent<MosaicGameManager>().StartGame();

        for (float i = 3; i > 0; i -= Time.deltaTime)
        {
            if (i > 2)
            {
                LevelControler.Instance.startGameTimerText.text = ((int)i).ToString();
                // The text is the whole part of i, and the font size grows from 1 to 3 with the
                // fraction, so each digit appears large and shrinks. Example: i = 2.75 shows "2"
                // at size 2.5, and i = 2.05 shows "2" at 1.1. In the last second (int)i is 0, so
                // "0" is shown.
                LevelControler.Instance.startGameTimerText.fontSize = Mathf.Lerp(1.0f, 3f, i - (int)i);
            }
            else if (i > 1)
            {
                LevelControler.Instance.startGameTimerText.text = ((int)i).ToString();
                LevelControler.Instance.startGameTimerText.fontSize = Mathf.Lerp(1.0f, 3f, i - (int)i);
            }
            else
            {
                LevelControler.Instance.startGameTimerText.text = ((int)i).ToString();
                LevelControler.Instance.startGameTimerText.fontSize = Mathf.Lerp(1.0f, 3f, i - (int)i);
            }

            yield return null;
        }

        LevelControler.Instance.startGameTimerText.text = "";
    }

    // creates a ray and collects hit info on current layer, ignoring Ignore raycast layer
    private Transform RaycastFunction2D(Vector3 pos, Camera cam)
    {

        // A zero direction makes RaycastAll a point query, returning every 2D collider under the
        // screen position after converting it to world space with the given camera.
        RaycastHit2D[] hitInfo = Physics2D.RaycastAll(cam.ScreenToWorldPoint(pos), Vector2.zero);
        
        if (hitInfo.Length > 0)
        {
            // The collider is expected two levels below the ObjectProperties root
            // (AnimationHolder/ObjectSprite). In scene-parts mode 6 it is three levels down
            // (AnimationHolder/RawImageHolder/ScenePartImage).
            if (gameMode != 6)
            {
                // If the first hit is not part of a hidden object, the second hit is tried, so one
                // collider in front does not block the object behind it. Mode 6 tries only the
                // first hit.
                if (hitInfo[0].transform.parent.parent.GetComponent<ObjectProperties>() != null)
                {
                    return hitInfo[0].transform;
                }
                else if (hitInfo.Length > 1 && hitInfo[1].transform.parent.parent.GetComponent<ObjectProperties>() != null) /// hit with rotatingbar
                {
                    return hitInfo[1].transform;
                }
            }
            else
            {
                if (hitInfo[0].transform.parent.parent.parent.GetComponent<ObjectProperties>() != null)
                {
                    return hitInfo[0].transform;
                }
            }
        }

        return null;
    }

    public void SetTouchToBeSwipe()
    {
        // Invoked 0.4 seconds after a press. A release after that is no longer a tap, so holding
        // or dragging does not select objects.
        isTap = false;
    }

    void Update()
    {
        // detect all clicks on screen that are not hit and no UI element on/under finger and in game and game is not paused
        if (gameMode != 8 && gameMode != 9 && gameMode != 10)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (gameStarted)
                {
                    if (!gamePaused)
                    {
                        if (EventSystem.current.currentSelectedGameObject == null)
                        {
                            isTap = true;
                            // Cancelling the pending call first gives a fresh press a full 0.4
                            // seconds instead of letting the timer from an earlier press cut it
                            // short.
                            CancelInvoke("SetTouchToBeSwipe");
                            Invoke("SetTouchToBeSwipe", 0.4f);
                        }
                    }
                }
            }
        }

        // hit detection
		if (gameMode != 8 && gameMode != 9 && gameMode != 10)
        {
			if (Input.GetMouseButtonUp(0))
            {
				// A release is tested only if isTap is still set, the game is running and
				// unpaused, no UI element is selected and the camera is not zooming. Otherwise it
				// is ignored rather than counted as a miss.
				if (isTap)
                {
					if (gameStarted)
                    {
						if (!gamePaused)
                        {
							if (EventSystem.current.currentSelectedGameObject == null)
                            {
								if (!isZooming)
                                {
                                    Transform hitTransform;

                                    if(gameMode != 7)
                                    {
                                        hitTransform = RaycastFunction2D(Input.mousePosition, Camera.main);
                                    }
                                    else
                                    {
                                        // Find The Difference splits the screen. A release at or
                                        // left of the middle is tested with the main camera, the
                                        // right half with findTheDifferenceCamera. With
                                        // Screen.width 1080, x = 540 still uses the main camera.
                                        if (Input.mousePosition.x <= (Screen.width / 2))
                                        {
                                            hitTransform = RaycastFunction2D(Input.mousePosition, Camera.main);

                                        }
                                        else
                                        {
                                            hitTransform = RaycastFunction2D(Input.mousePosition, findTheDifferenceCamera.GetComponent<Camera>());
                                        }
                                    }

                                    // detect if object hit is on the hidden object list
                                    if (gameMode != 6 && hitTransform != null && currentHiddenObjects.Contains(hitTransform.transform.parent.parent.GetComponent<ObjectProperties>()) || gameMode == 6 && hitTransform != null && currentHiddenObjects.Contains(hitTransform.transform.parent.parent.parent.GetComponent<ObjectProperties>()) ) // no main path hit
                                    {
                                        // Reached only when the hit collider's ObjectProperties
                                        // root is in currentHiddenObjects; anything else goes to
                                        // ElementMissFunction. In flashlight mode 5 the object
                                        // must also be in the flashlight's
                                        // objectsInsideFlashlight, or the tap counts as a miss.
                                        if (gameMode != 5)
                                        {
                                            ElementHitFunction(hitTransform);
                                        }
                                        else if (flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>().objectsInsideFlashlight.Contains(hitTransform.transform.parent.parent.GetComponent<ObjectProperties>()))
                                        {
                                            ElementHitFunction(hitTransform);
                                        }
                                        else // Miss
                                        {
                                            ElementMissFunction();
                                        }
                                    }
                                    else // MissClick
                                    {
                                        ElementMissFunction();
                                    }
                                }
							}
						}
					}
				}
			}
		}

        // Check for escape to pause the game
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(gamePaused)
            {
                UnpauseGame();
            }
            else
            {
                PauseGame();
            }
            
        }

        // [Debug] Check for c key to auto click on element
        if(Debug.isDebugBuild && Input.GetKeyDown(KeyCode.C))
        {
            // In development builds this hits the first object in currentHiddenObjects through the
            // same collider path a real tap uses, for modes 0–7 only.
            if(currentHiddenObjects.Count > 0)
            {
                if(gameMode == 0 || gameMode == 1 || gameMode == 2 || gameMode == 3 || gameMode == 4 || gameMode == 5 || gameMode == 6 || gameMode == 7)
                {
                    if (gameMode != 6)
                    {
                        ElementHitFunction(currentHiddenObjects[0].transform.Find("AnimationHolder/ObjectSprite"));
                    }
                    else
                    {
                        ElementHitFunction(currentHiddenObjects[0].transform.Find("AnimationHolder/RawImageHolder/ScenePartImage"));
                    }
                }
            }
        }
    }

    // handles element miss
    private void ElementMissFunction()
    {
        // Remove bonus points with timer
        bonusTimerStartTime = -bonusTime;
        // Together with the line above, this ends the bonus window at time 0, so the next find
        // takes the non-bonus branch of ElementHitFunction.
        bonusTimeLeftWhenPaused = -bonusTime;

        LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = 0f;

        ObjectMissAnimationPlay();

        // repetitive clicks detection
        if (Time.time < clicksTimeoutStartTime + clicksTimeoutTime) // times
        {
            // Misses count as a streak. Each miss within clicksTimeoutTime of the previous one
            // adds one and restarts the window. Reaching clicksTimeoutMaxClicks starts
            // PauseCountDownAfterRepetitveClicks and resets the count. A slower miss starts over
            // at 0. Example with clicksTimeoutTime 1 and max 3: misses at 5.0, 5.5, 6.2 and 7.0
            // give counts 0, 1, 2 and 3 and trigger the pause.
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter++;

            if (clicksTimeoutCounter == clicksTimeoutMaxClicks) // pause clock after max clicks reached without hit
            {
                clicksTimeoutCounter = 0;
                StartCoroutine("PauseCountDownAfterRepetitveClicks");
            }
        }
        else
        {
            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;
        }

        SoundManager.Instance.Play_Wrong();
    }

    // works only for the concentric square pivot structure
    public Vector3 GetPivotPositionForObject(Transform hiddenObjectTransform)
    {
        pivotFound = false;

        GetPivotObject(hiddenObjectTransform);

        return hitObjectPivot.position;
    }

    /// <summary>
    /// Depth-first search. Each child is checked by name, and if it is not Pivot, its own subtree
    /// is searched before the next sibling. The shared pivotFound flag, cleared by
    /// GetPivotPositionForObject, then stops every remaining level, so a Pivot nested under an
    /// earlier child wins over a direct child listed later.
    /// </summary>
    public void GetPivotObject(Transform hiddenObjectTransform)
    {
        for (int i = 0; i < hiddenObjectTransform.childCount; i++)
        {
            if (!pivotFound)
            {
                if (hiddenObjectTransform.GetChild(i).name == "Pivot")
                {
                    pivotFound = true;

                    hitObjectPivot = hiddenObjectTransform.GetChild(i);

                    break;
                }
                else
                {
                    GetPivotObject(hiddenObjectTransform.GetChild(i));
                }
            }
        }
    }

    // handle element hit
    public void ElementHitFunction(Transform colliderHit)
    {
        // The collider must be a BoxCollider2D. Turning it off stops a second tap on the same
        // object from scoring again.
        colliderHit.GetComponent<BoxCollider2D>().enabled = false; // disable collider so it wont get activated twice

        int hitObjectIndex = 0;

        if (gameMode != 6)
        {
            // Finds the hit object's index by walking up to its ObjectProperties root. The index
            // stays valid until the RemoveAt below, because before then the list only grows at its
            // end.
            hitObjectIndex = currentHiddenObjects.IndexOf(colliderHit.transform.parent.parent.GetComponent<ObjectProperties>());
        }
        else
        {
            hitObjectIndex = currentHiddenObjects.IndexOf(colliderHit.transform.parent.parent.parent.GetComponent<ObjectProperties>());
        }

        // give points according to bonus multiplier
        if (bonusTimerStartTime + bonusTime > Time.time) // object found in bonus multiplier time
        {
            // Inside the bonus window a find scores basicPointsValue times the multiplier and 2
            // coins. The multiplier then rises by one, up to maxBonusPointsMultiplier, and the
            // window restarts from now.
            AddPoints(basicPointsValue * currentBonusPointsMultiplier);
            coinsCollected += 2;

            // The score popup goes to the Pivot found by depth-first search under AnimationHolder.
            // In mode 6 only a direct child of AnimationHolder named Pivot is used.
            if (gameMode != 6)
            {
                ObjectHitAnimationPlay(GetPivotPositionForObject(colliderHit.parent), basicPointsValue * currentBonusPointsMultiplier);
            }
            else
            {
                ObjectHitAnimationPlay(colliderHit.transform.parent.parent.FindChild("Pivot").transform.position, basicPointsValue * currentBonusPointsMultiplier);
            }

            // increment bonus multiplier
            if (currentBonusPointsMultiplier < maxBonusPointsMultiplier)
            {
                currentBonusPointsMultiplier++;
            }

            bonusTimerStartTime = Time.time;
        }
        else // bonus multiplier is reset if you find it after the multiplier time
        {
            // Outside the window a find scores the base value and 1 coin, and the multiplier ends
            // at 2, so a quick next find already doubles. Example with basicPointsValue 100 and
            // max 4: a slow find gives 100, then quick finds give 200, 300, 400 and 400.
            currentBonusPointsMultiplier = 1;
            AddPoints(basicPointsValue);
            bonusTimerStartTime = Time.time; // reset the bonus factor
            coinsCollected += 1;

            if (gameMode != 6)
            {
                ObjectHitAnimationPlay(GetPivotPositionForObject(colliderHit.parent), basicPointsValue);
            }
            else
            {
                ObjectHitAnimationPlay(colliderHit.transform.parent.parent.FindChild("Pivot").transform.position, basicPointsValue);
            }

            currentBonusPointsMultiplier = 2;
        }

        // Reset hint button if hinted one is clicked
        if (hintedObjectIndex != -1 && hintedObjectIndex == hitObjectIndex && gameMode != 4)
        {
            // When the found object is the hinted one (except in mode 4), the hint is cleared. The
            // hint holder is moved out to x = -2200 and its first child's animator returns to
            // HintIdle.
            hintedObjectIndex = -1; // reset the hint index

            LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200f, 0f, 0f);
            LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f); // play idle state
        }

        // The first waiting object gets its collider enabled and is appended before the hit one is
        // removed. Example: current [A, B, C], remaining [D, E], B hit at index 1. Current becomes
        // [A, B, C, D], the interface refreshes for B, remaining becomes [E] and current ends as
        // [A, C, D].
        if (remainingHiddenObjectsList.Count > 0)
        {
            if (gameMode != 6)
            {
                remainingHiddenObjectsList[0].transform.FindChild("AnimationHolder/ObjectSprite").GetComponent<Collider2D>().enabled = true; // activate collider detection for next hidden object after the one hit above
            }
            else
            {
                remainingHiddenObjectsList[0].transform.FindChild("AnimationHolder/RawImageHolder/ScenePartImage").GetComponent<Collider2D>().enabled = true; // activate collider detection for next hidden object after the one hit above
            }
            currentHiddenObjects.Add(remainingHiddenObjectsList[0]); // add an element to list of object which are currently in scene
        }

        RefreshInterfaceOfferedHiddenObjects(currentHiddenObjects[hitObjectIndex]);

        if (remainingHiddenObjectsList.Count > 0)
        {
            remainingHiddenObjectsList.RemoveAt(0); // remove the element speccified if is not empty
        }
        currentHiddenObjects.RemoveAt(hitObjectIndex);

        // update the hinted object with it's new position
        if (hintedObjectIndex != -1 && hintedObjectIndex > hitObjectIndex)
        {
            // Removing the hit object shifts later items down, so a hint on a later object is
            // looked up again. Example: the hint is on C at index 2 and B at index 1 is hit, so C
            // is now at index 1.
            hintedObjectIndex = currentHiddenObjects.IndexOf(hintedGameObject);
        }


        // Restarts the bonus bar from a full window. StopCoroutine with a string stops only
        // coroutines started with that string name.
        StopCoroutine("BonusProgresBarCoroutine");
        StopCoroutine("BonusProgresBarCoroutineAfterPause");
        bonusTimeLeftWhenPaused = 0f;
        StartCoroutine("BonusProgresBarCoroutine");

        //animation play
        if (gameMode != 7)
        {
            // In both layouts the Animator that plays ObjectClicked sits on AnimationHolder: the
            // collider's parent normally, its grandparent in mode 6. Mode 7 plays no click
            // animation and updates its found counter instead.
            if (gameMode != 6)
            {
                colliderHit.transform.parent.GetComponent<Animator>().Play("ObjectClicked", 0, 0f);
            }
            else
            {
                colliderHit.transform.parent.parent.GetComponent<Animator>().Play("ObjectClicked", 0, 0f);
            }
        }

        if (gameMode == 7)
        {
            LevelControler.Instance.findTheDifferenceText.text = (hiddenObjectsNumber - currentHiddenObjects.Count).ToString();
        }

        // Play clickSound for object if any is assigned or play default correct sound
        if (gameMode != 6)
        {
            // An object with its own soundClick plays it through its AudioHolder source when sound
            // is on. That source and the object's idle-sound coroutine are stopped first so the
            // two don't overlap. Otherwise, and always in mode 6, the shared correct-click sound
            // plays.
            if (colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick != null && SoundManager.soundOn == 1)
            {
                colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Stop();

                // Stop idleSound coroutine
                colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().StopIdleSoundCoroutine();

                colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().clip = colliderHit.transform.parent.parent.GetComponent<ObjectProperties>().soundClick;
                colliderHit.transform.parent.FindChild("AudioHolder").GetComponent<AudioSource>().Play();
            }
            else
            {
                SoundManager.Instance.Play_CorrectClick();
            }
        }
        else
        {
            SoundManager.Instance.Play_CorrectClick();
        }

        // play Find particles
        if (gameMode != 6)
        {
            if (colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>() != null)
            {
                colliderHit.transform.parent.FindChild("ParticlesHolder").GetComponent<ParticleSystem>().Play();
            }
        }

        // reset miss hit detection parameters
        clicksTimeoutStartTime = Time.time;
        // A hit ends any miss streak, so the counting in ElementMissFunction starts over from this
        // moment.
        clicksTimeoutCounter = 0;

        // Play button animation
        if (!GlobalVariables.isAmazon)
        {
            StopCoroutine("PLayHintButtonAnimation");
            StartCoroutine("PLayHintButtonAnimation");
        }

        //if all hidden objects were found
        if (currentHiddenObjects.Count == 0)
        {
            // Replacements are appended while remainingHiddenObjectsList still has items, so this
            // list empties only after every queued object has been found.
            GameOver();
        }
    }
}
