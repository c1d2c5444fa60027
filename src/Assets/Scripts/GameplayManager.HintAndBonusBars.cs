/*
 * Runs the timed parts of the gameplay screen as Unity coroutines: the hint button's fill, the
 * shrinking bonus-time bar, and the pause sequence that freezes both. The fill and bar coroutines
 * work out progress from a stored start time against Time.time on each step, and they leave their
 * loop as soon as gamePaused becomes true, so partial progress stays on screen. GamePauseMain sets
 * gamePaused, stops these coroutines by their string names and stores the seconds left in
 * bonusTimeLeftWhenPaused and hintTimeLeftWhenPaused. StopCoroutine with a name only halts
 * coroutines that were started with that same name, so pausing reaches these coroutines only when
 * they are launched by string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public partial class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Fills the hint progress image over a time set by hintValue: 6 seconds at 0, 10 at 1 and 15
    /// otherwise. When the fill completes it enables the hint button and restarts itself, so fills
    /// chain back to back. hintValue only rises from 0 and 1, so the 15 second tier repeats.
    /// </summary>
    IEnumerator PLayHintButtonAnimation()
    {
        if (hintValue == 0)
        {
            // A value at or below zero means no fill is under way, so timing starts now. A
            // positive value is kept, so a stopped fill carries on from its original start.
            if(hintFillStartTime <= 0)
            {
                hintFillStartTime = Time.time;
            }

            while (6 + hintFillStartTime > Time.time && !gamePaused)
            {
                // The fill is elapsed time over duration. A fill started at 100 is 1 - (106 - 103)
                // / 6 = 0.5 at time 103.
                LevelControler.Instance.hintProgressImage.fillAmount = 1 - (6 + hintFillStartTime - Time.time) / 6;
                // Waiting Time.deltaTime seconds gives roughly one frame per step.
                yield return new WaitForSeconds(Time.deltaTime);
            };

            yield return new WaitForSeconds(Time.deltaTime);

            // If the loop ended because of a pause, the fill stays partial and nothing is granted.
            if (!gamePaused)
            {
                LevelControler.Instance.hintProgressImage.fillAmount = 1f;
                hintTimeLeftWhenPaused = 0;
                // Minus the duration makes the restarted run reset its timing to now. It also
                // makes duration plus start equal zero, which the checks in GamePauseMain read as
                // finished.
                hintFillStartTime = -6;
                hintValue += 1;

                LevelControler.Instance.hintButtonIcon.color = Color.white;
                LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0);
                // Started by string so that StopCoroutine with the same name in GamePauseMain can
                // halt it.
                StartCoroutine("PLayHintButtonAnimation");
                LevelControler.Instance.hintButton.enabled = true;
            }
        }
        else if (hintValue == 1)
        {
            if (hintFillStartTime <= 0)
            {
                hintFillStartTime = Time.time;
            }

            while (10 + hintFillStartTime > Time.time && !gamePaused)
            {
                LevelControler.Instance.hintProgressImage.fillAmount = 1 - (10 + hintFillStartTime - Time.time) / 10;
                yield return new WaitForSeconds(Time.deltaTime);
            };

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                LevelControler.Instance.hintProgressImage.fillAmount = 1f;
                hintTimeLeftWhenPaused = 0;
                hintFillStartTime = -10;
                hintValue += 1;

                LevelControler.Instance.hintButtonIcon.color = Color.white;
                LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                LevelControler.Instance.hintButton.enabled = true;
            }
        }
        else
        {
            if (hintFillStartTime <= 0)
            {
                hintFillStartTime = Time.time;
            }

            while (15 + hintFillStartTime > Time.time && !gamePaused)
            {
                LevelControler.Instance.hintProgressImage.fillAmount = 1 - (15 + hintFillStartTime - Time.time) / 15;
                yield return new WaitForSeconds(Time.deltaTime);
            };

            yield return new WaitForSeconds(Time.deltaTime);

            if (!gamePaused)
            {
                LevelControler.Instance.hintProgressImage.fillAmount = 1f;
                hintTimeLeftWhenPaused = 0;
                // hintValue is not increased here, so this tier is the ceiling.
                hintFillStartTime = -15;
                LevelControler.Instance.hintButtonIcon.color = Color.white;
                LevelControler.Instance.hintButtonAnimator.Play("HintButtonActive", 0, 0);
                StartCoroutine("PLayHintButtonAnimation");
                LevelControler.Instance.hintButton.enabled = true;
            }
        }
    }

    /// <summary>
    /// Shows the bar's first child and plays the particle system on its second child. It then
    /// shrinks the bar from full width to zero over what remains of bonusTime, measured from the
    /// existing bonusTimerStartTime. Unlike BonusProgresBarCoroutine, it hides the child and stops
    /// the particles even after a pause, and it leaves the stored times unchanged.
    /// </summary>
    IEnumerator ShowBonusTimeProgresBar()
    {
        LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(0).gameObject.SetActive(true);
        LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(1).GetComponent<ParticleSystem>().Play();

        while (bonusTime + bonusTimerStartTime > Time.time && !gamePaused)
        {
            // Screens with an aspect of 1.98 or more get a full width of 1750 instead of 1450.
            // With bonusTime 10 started at 50, the width at time 55 is (60 - 55) / 10 * 1450 =
            // 725.
            if (LevelControler.Instance.interfaceCamera.aspect < 1.98f)
            {
                LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1450;
            }
            else
            {
                LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1750;
            }
            yield return new WaitForSeconds(Time.deltaTime);
            }

        yield return new WaitForSeconds(Time.deltaTime);

        if (!gamePaused)
        {
            LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = 0;
        }
        
        LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(0).gameObject.SetActive(false);
        LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(1).GetComponent<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Starts a fresh bonus countdown at the current time and shrinks the bar the same way. It
    /// neither shows the bar's first child nor starts its particles.
    /// </summary>
    IEnumerator BonusProgresBarCoroutine()
    {
        bonusTimerStartTime = Time.time;

        while (bonusTime + bonusTimerStartTime > Time.time && !gamePaused)
        {
            if (LevelControler.Instance.interfaceCamera.aspect < 1.98f)
            {
                LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1450;
            }
            else
            {
                LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = (bonusTime + bonusTimerStartTime - Time.time) / bonusTime * 1750;
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }

        yield return new WaitForSeconds(Time.deltaTime);

        // On a pause, the bar, its child and the particles are left as they are, and the stored
        // times are kept.
        if (!gamePaused)
        {
            LevelControler.Instance.bonusPointsTimeBar.GetComponent<LayoutElement>().minWidth = 0;
            LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(0).gameObject.SetActive(false);
            LevelControler.Instance.bonusPointsTimeBar.transform.GetChild(1).GetComponent<ParticleSystem>().Stop();

            bonusTimeLeftWhenPaused = 0;
            // Minus bonusTime makes bonusTime + bonusTimerStartTime zero, so the still-running
            // check in GamePauseMain fails and the timer counts as expired.
            bonusTimerStartTime = -bonusTime;
        }
    }

    public IEnumerator GamePauseMain()
    {
        // This is captured before gamePaused changes. The first block sets gamePaused to true, so
        // the second block relies on this snapshot, which also requires that no popup is open.
        bool pausing = gameStarted && !gamePaused && !menuManager.popupOpened;

        // The first block runs the visible pause. It hides the scene after 0.3 seconds, plays
        // PauseCount a frame later and schedules ShowForcePauseInterstitial after one second. It
        // then waits (int)pauseCounterTime + 2 whole seconds before it plays StartButtonIdle. The
        // second block starts only after these waits.
        if (gameStarted && !gamePaused)
        {
            if (Camera.main.GetComponent<CameraZoom>() != null)
            {
                Camera.main.GetComponent<CameraZoom>().enabled = false;
            }

            menuManager.ShowPopUpMenu(LevelControler.Instance.pausePanel);
            StartCoroutine("SceneHolderDisable");
            gamePaused = true;

            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;

            if (gameMode == 1)
            {
                LevelControler.Instance.timeAttackTimerHolder.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            }

            yield return new WaitForEndOfFrame();

            LevelControler.Instance.continueButtonHolder.transform.parent.GetComponent<Animator>().Play("PauseCount", 0, 0);
            Invoke("ShowForcePauseInterstitial", 1f);

            // With pauseCounterTime 3.7 the cast gives 3, so the loop waits 5 seconds.
            for (int i = 0; i < (int)pauseCounterTime + 2; i++)
            {
                yield return new WaitForSeconds(1);
            };

            LevelControler.Instance.continueButtonHolder.transform.parent.GetComponent<Animator>().Play("StartButtonIdle");
        }
        
        // Freezes the timers: it stops the bonus coroutines, and the hint coroutines too when
        // GlobalVariables.isAmazon is set, then records the seconds each timer had left.
        if (pausing)
        {
            gamePaused = true;

            if (Camera.main.GetComponent<CameraZoom>() != null)
            {
                Camera.main.GetComponent<CameraZoom>().enabled = false;
            }

            clicksTimeoutStartTime = Time.time;
            clicksTimeoutCounter = 0;

            if (gameMode == 1)
            {
                LevelControler.Instance.timeAttackTimerHolder.transform.GetChild(0).GetComponent<Animator>().enabled = false;
            }

            menuManager.ShowPopUpMenu(LevelControler.Instance.pausePanel);

            StopCoroutine("BonusProgresBarCoroutine");
            StopCoroutine("BonusProgresBarCoroutineAfterPause");

            if (GlobalVariables.isAmazon)
            {
                StopCoroutine("HintProgressCoroutine");
                StopCoroutine("HintProgressAfterPauseCoroutine");
            }

            // While the countdown is running, the time left is its end minus now: bonusTime 10
            // started at 50 and paused at 57 leaves 3. Otherwise the start time minus now is added
            // to the stored value.
            if (bonusTime + bonusTimerStartTime > Time.time)
            {
                bonusTimeLeftWhenPaused = bonusTime + bonusTimerStartTime - Time.time;
            }
            else
            {
                bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
            }

            if (GlobalVariables.isAmazon)
            {
                // The same calculation is done for each hint tier, using the 6, 10 and 15 second
                // lengths from PLayHintButtonAnimation.
                if (hintValue == 0)
                {
                    if (6f + hintFillStartTime > Time.time)
                    {
                        hintTimeLeftWhenPaused = 6f + hintFillStartTime - Time.time;
                    }
                    else
                    {
                        hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
                    }
                }
                else if (hintValue == 1)
                {
                    if (10f + hintFillStartTime > Time.time)
                    {
                        hintTimeLeftWhenPaused = 10f + hintFillStartTime - Time.time;
                    }
                    else
                    {
                        hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
                    }
                }
                else
                {
                    if (15f + hintFillStartTime > Time.time)
                    {
                        hintTimeLeftWhenPaused = 15f + hintFillStartTime - Time.time;
                    }
                    else
                    {
                        hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
                    }
                }
            }

            // This runs whatever GlobalVariables.isAmazon is, so the hint fill stops on every
            // pause that reaches this block.
            StopCoroutine("PLayHintButtonAnimation");

            SoundManager.Instance.Play_ButtonClick();
        }
    }

    /// <summary>
    /// Turns the scene holder and the GameplayPanel child of menuManager back on 0.1 seconds after
    /// the call.
    /// </summary>
    IEnumerator SceneHolderEnable()
    {
        yield return new WaitForSeconds(0.1f);
        sceneHolderObject.SetActive(true);
        menuManager.transform.Find("GameplayPanel").gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the scene holder and the gameplay panel 0.3 seconds after the pause starts.
    /// GameObject.Find only returns active objects, so the path must lead to an active panel at
    /// that moment, or the SetActive call fails.
    /// </summary>
    IEnumerator SceneHolderDisable()
    {
        yield return new WaitForSeconds(0.3f);
        sceneHolderObject.SetActive(false);
        GameObject.Find("ScenePrefab/Canvas/GameplayPanel").SetActive(false);
    }


    // set Text when we translate 
    public IEnumerator FirsLoadTextSet(Text textComponent, string translationText)
    {
        // Sets the text a quarter second after the call rather than at once.
        yield return new WaitForSeconds(0.25f);
        textComponent.text = translationText;
    }
}
