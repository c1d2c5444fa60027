/*
 * Runs the paid star-fill sequence on the level-finish screen, plus helpers for screen-to-canvas
 * placement, per-level difficulty stored in PlayerPrefs, ambient sounds and leaving the level.
 * FillStar is a coroutine: it charges coins, raises the level's star count and saves it, unlocks
 * the next level or world, then animates one star image filling up over frames. The difficulty
 * helpers share the difficultiesByLevels field. GetNumberOfHiddenObjects or GetDifficultyIndex
 * must run before SetPrefsForDifficultiesForSelectedWorld, because only they load that field.
 * BackToMainMenu and ReplayLevel share one guard and button-disable sequence and differ only in
 * the coroutine they start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour {

	IEnumerator FillStar() {
		// Progress, in points, inside the band of the star being filled. It is advanced each frame
		// and divided by the band width to give the image's fillAmount.
		float pointsAlreadyCollectedForNextStar = 0; 
		// Points and star count are read before the increment below. starsCollectedForThisLevel
		// therefore indexes the star being awarded now, both in levelFinishedStars and in the
		// starValues tables.
		float pointsCollectedForThisLevel = GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
		int starsCollectedForThisLevel = GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel];
		// Resets the pitch that the button-arrival sounds raise by 0.1 per button further down.
		SoundManager.Instance.buttonArriveLevelFinish.pitch = 1;

		// The price is deducted and saved to PlayerPrefs at once, before any animation. Stopping
		// the coroutine part-way still leaves the coins spent.
		GlobalVariables.coins -= starFillPrice;
		PlayerPrefs.SetInt ("Coins", GlobalVariables.coins);
		PlayerPrefs.Save ();
		GameObject minusCoinsHolder = LevelControler.Instance.minusCoinsHolder.gameObject;
		minusCoinsHolder.SetActive (true);
		minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().plusMinusTextHolder.text = starFillPrice.ToString();
		minusCoinsHolder.transform.GetChild (0).GetComponent<Animator>().Play ("-Coins", 0, 0);
		SoundManager.Instance.Play_AddCoins ();

		// The new star count is what the unlock checks, the analytics event and the on-screen
		// counter all use from here on.
		GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel]++;
		GlobalVariables.globalVariables.FlurryEvent ("FillStarEvents", "StarFilled", GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].ToString());
		GlobalVariables.globalVariables.FlurryEvent ("FillStarEvents", "Gameplay", listOfGameplays[GlobalVariables.gameMode]);

		LevelControler.Instance.gameOverStarsCollectedText.text = GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel].ToString();
		// Reaching 3 stars opens the next level in the same world. This only happens when one
		// exists and it is still locked (-1), so an already-open level keeps its stars.
		if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] >= 3) {
			if (GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count-1) {
				if (GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] == -1) {
					GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel + 1] = 0;
					// Records which world/level pairs were just unlocked, as a "world_x#level_y"
					// string built from the indices.
					GlobalVariables.worldLevelUnlock = GlobalVariables.selectedWorld.ToString() + "_0#" + (GlobalVariables.selectedLevel + 1).ToString () + "_1";
				}
			}
		}
		// The total must be recomputed before the world check below compares it against
		// worldRequirements.
		SetNewTotalNumberOfStars ();
		// Finds the first world whose first level is still locked (-1). Only that one world can be
		// unlocked by this star.
		int unlockIndex = -1;
		for(int i = 0; i < GlobalVariables.levelStars.Length; i++){
			if (GlobalVariables.levelStars [i] [0] == -1) {
				unlockIndex = i;
				break;
			}
		}
		// Example: worldRequirements[unlockIndex] = 30 and totalPlayerStars now 30 opens level 0
		// of that world. When every world is open, unlockIndex stays -1 and nothing changes.
		if(unlockIndex != -1 && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [unlockIndex]){
			GlobalVariables.levelStars [unlockIndex] [0] = 0;
			GlobalVariables.worldLevelUnlock = unlockIndex.ToString() + "_1#0_1";
		}

		float step = 1;

		// Lightens the star being filled by adding 0.2 to each of R, G and B, leaving alpha alone.
		Color starColor = LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].color;
		starColor += new Color(0.2f, 0.2f, 0.2f, 0);
		LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].color = starColor;

		// The first star fills from 0 up to starValues[0]. Every later star fills only the band
		// between the previous threshold and its own, handled in the else branch.
		if(starsCollectedForThisLevel == 0){
			pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel; 
			// levelStarsDifficulty picks which of the five starValuesLevel tables gives the
			// thresholds. The five cases are identical apart from the table.
			switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]){
			case 0:
				// The level's points are raised to exactly the threshold just reached and saved
				// before the animation plays.
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel];
				// The "points left" label shows the width of the next band. It is only read while
				// the new count is below 5, so index starsCollectedForThisLevel+1 stays within
				// five thresholds.
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				// The step makes the fill take about 60 / stepSpeed iterations. Example: threshold
				// 1000, current 400, stepSpeed 1 gives step 10. The fill then runs 0.4, 0.41, …
				// 1.0 over 61 iterations.
				step = ((GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					// Waiting Time.deltaTime seconds yields roughly one frame per step.
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 1:
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 2:
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 3:
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 4:
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel];
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			}
		}
		else {
			// The fifth star is being filled, so no further star exists and the next-star label
			// and arrow are hidden.
			if (starsCollectedForThisLevel == 4) {
				LevelControler.Instance.pointsToNextStarHolder.SetActive (false);
				LevelControler.Instance.arrowGameObject.SetActive (false);
			}
			// At exactly 3 stars, the finish buttons are re-animated. This happens when there is a
			// next level in this world, or this is the last level, another world exists and the
			// total stars meet that world's requirement.
			if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] == 3){
				if(GlobalVariables.selectedLevel < GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count-1 
					|| GlobalVariables.selectedLevel == GlobalVariables.levelTypes [GlobalVariables.selectedWorld].Count-1 && GlobalVariables.selectedWorld + 1 < GlobalVariables.levelTypes.Length && GlobalVariables.totalPlayerStars >= GlobalVariables.worldRequirements [GlobalVariables.selectedWorld + 1]){
					LevelControler.Instance.finishContinueButton.SetActive (false);
					LevelControler.Instance.finishHomeButton.SetActive (false);
					LevelControler.Instance.finishReplayButton.SetActive (false);
					// Buttons are hidden first, then spread out at x = 0, -165 and 165 while
					// keeping their y. They then arrive one by one.
					LevelControler.Instance.finishContinueButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0, LevelControler.Instance.finishContinueButton.GetComponent<RectTransform> ().anchoredPosition.y);
					LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2(-165, LevelControler.Instance.finishHomeButton.GetComponent<RectTransform> ().anchoredPosition.y);
					LevelControler.Instance.finishReplayButton.GetComponent<RectTransform> ().anchoredPosition = new Vector2(165, LevelControler.Instance.finishReplayButton.GetComponent<RectTransform> ().anchoredPosition.y);
					LevelControler.Instance.finishContinueButton.transform.GetChild (0).GetComponent<Animator> ().Play("FinishPopupContinueButtonArriving", 0, 0);
					LevelControler.Instance.finishContinueButton.SetActive (true);
					SoundManager.Instance.Play_ButtonArriveLevelFinish ();
					// Waits 0.4 s between buttons. Each arrival sound is pitched 0.1 higher than
					// the one before.
					yield return new WaitForSeconds (0.4f);
					LevelControler.Instance.finishHomeButton.transform.GetChild (0).GetComponent<Animator> ().Play("FinishPopupRetryButtonArriving", 0, 0);
					LevelControler.Instance.finishHomeButton.SetActive (true);
					SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
					SoundManager.Instance.Play_ButtonArriveLevelFinish ();
					yield return new WaitForSeconds (0.4f);
					LevelControler.Instance.finishReplayButton.transform.GetChild (0).GetComponent<Animator> ().Play("FinishPopupRetryButtonArriving", 0, 0);
					LevelControler.Instance.finishReplayButton.SetActive (true);
					SoundManager.Instance.buttonArriveLevelFinish.pitch += 0.1f;
					SoundManager.Instance.Play_ButtonArriveLevelFinish ();
				}
			}

			// Same five-table switch as above, but progress is measured inside the band
			// [starValues[s-1], starValues[s]], where s is the pre-increment star count (at least
			// 1 here).
			switch(GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel]){
			case 0:
				// Example: thresholds 1000 and 2500 with 1600 points give 600 points already in a
				// band 1500 wide. With stepSpeed 1 the step is 15, and the fill runs from 0.4 to
				// 1.
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel1[starsCollectedForThisLevel-1];
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel-1] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel-1] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel1 [starsCollectedForThisLevel-1]);
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 1:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel2[starsCollectedForThisLevel-1];
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel-1] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel-1] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars [starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel2 [starsCollectedForThisLevel-1]);
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 2:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel3[starsCollectedForThisLevel-1];
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel-1] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel-1] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars[starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel3 [starsCollectedForThisLevel-1]);
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 3:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel4[starsCollectedForThisLevel-1];
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel-1] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel-1] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars [starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel4 [starsCollectedForThisLevel-1]);
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			case 4:
				pointsAlreadyCollectedForNextStar = pointsCollectedForThisLevel - GlobalVariables.starValuesLevel5[starsCollectedForThisLevel-1];
				GlobalVariables.levelPoints [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] = GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel];
				if(GlobalVariables.levelStars [GlobalVariables.selectedWorld] [GlobalVariables.selectedLevel] < 5){
					LevelControler.Instance.pointsLeftForNextStar.text = FormatPointsText(GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel+1]-GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel]);
				}
				GlobalVariables.globalVariables.SaveLevelPointsAndStarsToPrefs ();
				step = ((GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel-1] - pointsAlreadyCollectedForNextStar) / 60 * stepSpeed);
				while (GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel-1] >= pointsAlreadyCollectedForNextStar) {
					LevelControler.Instance.levelFinishedStars [starsCollectedForThisLevel].fillAmount = pointsAlreadyCollectedForNextStar / (GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel] - GlobalVariables.starValuesLevel5 [starsCollectedForThisLevel-1]);
					pointsAlreadyCollectedForNextStar += step;
					yield return new WaitForSeconds(Time.deltaTime);
				}
				break;
			}
		}
		// After the loop, the fill is forced to exactly 1, because the last step can stop short of
		// the band's end. Then the star's particles and win sound play.
		LevelControler.Instance.levelStarFinishParticles [starsCollectedForThisLevel].SetActive (true);
		LevelControler.Instance.levelFinishedStars [starsCollectedForThisLevel].fillAmount = 1;
		SoundManager.Instance.Play_WinStar ();
	}

	/// <summary>
	/// The reward id is parsed from ZenvirixCMS.doubleCoinsVideoReward. int.Parse throws if that
	/// string is not an integer.
	/// </summary>
	public void DoubleCoinsButtonClicked(){
		ZenvirixCMS.Instance.ShowVideoReward(int.Parse(ZenvirixCMS.doubleCoinsVideoReward));
	}
	#region General

	/// <summary>
	/// Converts a world position to viewport coordinates (0–1) and then to an offset from the
	/// canvas centre. Example: viewport x 0.75 on an 800-wide canvas gives 0.75·800 − 400 = 200.
	/// </summary>
	public void SetObjectPositionToCanvasPosition(GameObject obj, Vector3 worldPosition){
		// The canvas is looked up by the name "Canvas" on every call.
		RectTransform canvasRect = GameObject.Find ("Canvas").GetComponent<RectTransform> ();
		Vector2 canvasPosition = Camera.main.WorldToViewportPoint (worldPosition);
		// In game mode 7, viewport x is halved before scaling. The same 0.75 on 800 then gives
		// 0.375·800 − 400 = −100. Y is mapped the same way in both modes.
		if(gameMode != 7)
			obj.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ((canvasPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x*.5f), (canvasPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y*.5f));
		else
			obj.GetComponent<RectTransform> ().anchoredPosition = new Vector2 ((canvasPosition.x/2 * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x*.5f), (canvasPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y*.5f));

	}

	public int GetNumberOfHiddenObjects(){
		// The per-world key holds one comma-separated difficulty digit per level. int.Parse throws
		// if the key is missing (empty string) or the entry is not a number. The split array is
		// also kept in difficultiesByLevels for the save method below.
		difficultiesByLevels = PlayerPrefs.GetString ("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
		int difficulty = int.Parse (difficultiesByLevels[GlobalVariables.selectedLevel]);

		// Outside mode 7, the count comes from the hiddenObjectsByDifficulty table. Mode 7 maps
		// difficulty 0, 1 and 2 to 4, 6 and 8 objects, and any other value to 4.
		if(gameMode != 7)
			return GlobalVariables.hiddenObjectsByDifficulty[difficulty];
		else{
			switch(difficulty){
			case 0:
				return 4;
			case 1:
				return 6;
			case 2:
				return 8;
			default:
				return 4;
			}
		}

	}

	/// <summary>
	/// Reads the same per-world string as above and also refreshes difficultiesByLevels, so calling
	/// either method satisfies the precondition of SetPrefsForDifficultiesForSelectedWorld.
	/// </summary>
	public int GetDifficultyIndex(){
		difficultiesByLevels = PlayerPrefs.GetString ("Difficulties_World" + GlobalVariables.selectedWorld).Split(',');
		return int.Parse (difficultiesByLevels[GlobalVariables.selectedLevel]);
	}

	/// <summary>
	/// Works on the cached difficultiesByLevels rather than rereading PlayerPrefs, so it needs one
	/// of the two readers above to have run first for the same world.
	/// </summary>
	public void SetPrefsForDifficultiesForSelectedWorld(){
		int difficulty = int.Parse (difficultiesByLevels [GlobalVariables.selectedLevel]); 
		// Difficulty is capped at 2. Example: "0,1,2" for level 1 becomes "0,2,2", while a level
		// already at 2 writes nothing. PlayerPrefs.Save is not called here.
		if (difficulty < 2) {
			difficulty++;
			difficultiesByLevels [GlobalVariables.selectedLevel] = difficulty.ToString();
			PlayerPrefs.SetString ("Difficulties_World"+ GlobalVariables.selectedWorld.ToString(), string.Join (",", difficultiesByLevels));
		}
	}
	#endregion

	#region Sounds

	/// <summary>
	/// Each entry must carry an ObjectSound component, otherwise GetComponent returns null and the
	/// call throws.
	/// </summary>
	public void StopAllAmbientAndIdleSounds(){
		if (ambientAndIdleSounds.Count > 0) {
			for (int i = 0; i < ambientAndIdleSounds.Count; i++) {
				ambientAndIdleSounds [i].GetComponent<ObjectSound> ().StopInvokingPlayAudioSound ();
			}
		}
	}

	/// <summary>
	/// Mirror of the stop method. It restarts the invoking on every registered ambient or idle
	/// sound object.
	/// </summary>
	public void PlayAllAmbientAndIdleSounds(){
		if (ambientAndIdleSounds.Count > 0) {
			for (int i = 0; i < ambientAndIdleSounds.Count; i++) {
				ambientAndIdleSounds [i].GetComponent<ObjectSound> ().StartInvokingPlayAudioSound ();
			}
		}
	}

	#endregion

	/// <summary>
	/// While the loading holder is active, a departure is already under way and the click is
	/// ignored. This prevents a second coroutine and a second ad.
	/// </summary>
	public void BackToMainMenu(){
		if (!LevelControler.Instance.loadingHolder.activeInHierarchy) {
			// Disables the Button component, found two children down, on each visible finish
			// button so no further click can land during loading.
			if (LevelControler.Instance.finishContinueButton.activeInHierarchy) {
				LevelControler.Instance.finishContinueButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.finishHomeButton.activeInHierarchy) {
				LevelControler.Instance.finishHomeButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.finishReplayButton.activeInHierarchy) {
				LevelControler.Instance.finishReplayButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.fillStarButton.gameObject.activeInHierarchy) {
				LevelControler.Instance.fillStarButton.enabled = false;
			}
			// Starts the trip to the main menu, then resets the arrival-sound pitch that FillStar
			// raises.
			StartCoroutine (PlayLoadingDepartToMainMenu ());
			SoundManager.Instance.Play_ButtonClick ();
			SoundManager.Instance.Stop_GameplayMusic ();
			SoundManager.Instance.buttonArriveLevelFinish.pitch = 1;
			// Interstitials only show from the game-over panel, and only when
			// GlobalVariables.isAmazon is false. The choice depends on the furthest world
			// unlocked: world 6 open, else world 3 open, else the base one. The Length checks
			// guard against worlds that do not exist.
			if (LevelControler.Instance.gameOverPanel.activeInHierarchy && !GlobalVariables.isAmazon) {
				if (GlobalVariables.levelStars.Length > 6 && GlobalVariables.levelStars [6][0] >= 0) {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial3);
				} else if (GlobalVariables.levelStars.Length > 3 && GlobalVariables.levelStars [3][0] >= 0) {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial2);
				} else {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial);
				}
			}
		}
	}

	/// <summary>
	/// Same guard, button disabling, sounds and interstitial choice as BackToMainMenu, but starts
	/// PlayLoadingDepart instead of the main-menu departure.
	/// </summary>
	public void ReplayLevel(){
		if (!LevelControler.Instance.loadingHolder.activeInHierarchy) {
			if (LevelControler.Instance.finishContinueButton.activeInHierarchy) {
				LevelControler.Instance.finishContinueButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.finishHomeButton.activeInHierarchy) {
				LevelControler.Instance.finishHomeButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.finishReplayButton.activeInHierarchy) {
				LevelControler.Instance.finishReplayButton.transform.GetChild (0).GetChild (0).GetComponent<Button> ().enabled = false;
			}
			if (LevelControler.Instance.fillStarButton.gameObject.activeInHierarchy) {
				LevelControler.Instance.fillStarButton.enabled = false;
			}
			StartCoroutine (PlayLoadingDepart ());
			SoundManager.Instance.Play_ButtonClick ();
			SoundManager.Instance.Stop_GameplayMusic ();
			SoundManager.Instance.buttonArriveLevelFinish.pitch = 1;
			// Interstitial selection is duplicated from BackToMainMenu. A change to the unlock
			// thresholds (worlds 6 and 3) must be made in both places.
			if (LevelControler.Instance.gameOverPanel.activeInHierarchy && !GlobalVariables.isAmazon) {
				if (GlobalVariables.levelStars.Length > 6 && GlobalVariables.levelStars [6][0] >= 0) {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial3);
				} else if (GlobalVariables.levelStars.Length > 3 && GlobalVariables.levelStars [3][0] >= 0) {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial2);
				} else {
					ZenvirixCMS.Instance.ShowInterstitial (ZenvirixCMS.gameOverInterstitial);
				}
			}
		}
	}
}
