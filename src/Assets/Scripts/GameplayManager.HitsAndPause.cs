/*
 * Plays pooled hit and miss effects, updates the list of objects still to be found after each hit,
 * runs the hint and bonus fill bars as coroutines, and pauses and resumes play. Hit and miss
 * effects each take the first inactive object from a pool on LevelControler.Instance, place it and
 * restart its animation. Pausing stops the bar coroutines and stores how much time each had left.
 * Unpausing restarts them with a start time moved back so the fill carries on from where it
 * stopped. Coroutines are started and stopped by name strings, which must match the method names
 * exactly, and score, gameMode, hintValue and the timers are shared with the rest of the class.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using System.Collections;
using System.Collections.Generic;

public partial class GameplayManager : MonoBehaviour {

	int scoreAtLastMultiplier;	//--score when the multiplier was last worked out

	//--the multiplier holds while the bonus bar runs, and is back to 1 once it is empty
	void CalculateCurrentMultiplier(){
		// This check only ever lowers the multiplier to 1; while the bar is still running it
		// leaves the value unchanged. For example, with start time 20 and bonusTime 5, any call at
		// time 25 or later resets it.
		if (bonusTimerStartTime + bonusTime <= Time.time) {
			currentBonusPointsMultiplier = 1;
		}
	}

	public void ObjectMissAnimationPlay(){
		// Uses the first pooled object that is not active; if every object in the pool is active,
		// no miss effect is shown.
		for (int i = 0; i < LevelControler.Instance.missGraphicsPool.Length; i++) {

			if (!LevelControler.Instance.missGraphicsPool [i].activeInHierarchy) {
				// The pointer's screen position is turned into a world point by the main camera,
				// and z is zeroed so the effect lies on the z = 0 plane.
				Vector3 clickedPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition); 
				clickedPosition.z = 0f;

				LevelControler.Instance.missGraphicsPool[i].SetActive(true);
				SetObjectPositionToCanvasPosition(LevelControler.Instance.missGraphicsPool[i], clickedPosition);
				// Normalized time 0 restarts the clip from its first frame, even when a reused
				// object last played the same state.
				LevelControler.Instance.missGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectMiss", 0, 0f);
				break;
			}
		}
	}

	/// <summary>
	/// Takes the first free hit effect, places it, sets its multiplier and points labels, picks one
	/// of five animations by where the hit happened, and in mode 7 also marks the spot in both
	/// halves of the screen. The points label is built from basicPointsValue through
	/// FormatPointsText.
	/// </summary>
	public void ObjectHitAnimationPlay(Vector3 position, int pointsNumber){
		for (int i = 0; i < LevelControler.Instance.hitGraphicsPool.Length; i++) {

			if (!LevelControler.Instance.hitGraphicsPool [i].activeInHierarchy) {

				LevelControler.Instance.hitGraphicsPool[i].SetActive(true);
				if(gameMode!=7){
				SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i], position);
				}else{
					// In mode 7, a pointer on the left half of the screen places the effect at the
					// given position, and a pointer on the right half shifts it right by
					// halfScreenWidth.
					if(Input.mousePosition.x<=Screen.width/2){
						SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i], position);
					}else{
						SetObjectPositionToCanvasPosition(LevelControler.Instance.hitGraphicsPool[i], position+new Vector3(halfScreenWidth,0f,0f));
					}
				}
				// Mode 9 shows an empty multiplier label; every other mode shows the current
				// multiplier.
				if(gameMode!=9){
				LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetXText(currentBonusPointsMultiplier.ToString());
				}else{
					LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetXText(string.Empty);
				}
				LevelControler.Instance.hitGraphicsPool[i].GetComponent<ObjectHitHolderInterface>().SetPointsNumberText(FormatPointsText(basicPointsValue));
				if(gameMode!=7){
				
				// The direction comes from the world position: |x| at least 4, or |y| at least
				// 9/2.16 (about 4.17), picks a corner. Branch order matters, because ≥ is checked
				// before ≤. For example, (5, 0) matches RightUp first, (1, 5) gives RightUp
				// through the y test, and (1, 1) matches no branch and gets the plain
				// ObjectCorrectHit.
				if((position.x>=4f&&position.y>=0f)||(position.x>=0&&position.y>=(9f/2.16f))){
					LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp", 0, 0f);
				}else if((position.x>=4f&&position.y<=0f)||(position.x>=0&&position.y<=-(9f/2.16f))){
					LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown", 0, 0f);
				}else if((-4f>=position.x&&position.y>=0f)||(0>=position.x&&position.y>=(9f/2.16f))){
					LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp", 0, 0f);
				}else if((-4f>=position.x&&position.y<=0f)||(0>=position.x&&position.y<=-(9f/2.16f))){
					LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown", 0, 0f);
				}else{
					LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit", 0, 0f);
				}
				}else{

					// Mode 7 picks the direction from the pointer's screen position, using 0.7 and
					// 0.3 of the width and height. On a 1000x500 screen, a pointer at (800, 300)
					// gives RightUp (x > 700, y > 250), and (600, 100) gives RightDown through the
					// second test (x > 500, y < 150).
					if((Input.mousePosition.x>Screen.width*0.7f&&Input.mousePosition.y>Screen.height/2)||(Input.mousePosition.x>Screen.width/2&&Input.mousePosition.y>Screen.height*0.7f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightUp", 0, 0f);
					}else if((Input.mousePosition.x>Screen.width*0.7f&&Input.mousePosition.y<Screen.height/2)||(Input.mousePosition.x>Screen.width/2&&Input.mousePosition.y<Screen.height*0.3f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitRightDown", 0, 0f);
					}else if((Input.mousePosition.x<Screen.width*0.3f&&Input.mousePosition.y>Screen.height/2)||(Input.mousePosition.x<Screen.width/2&&Input.mousePosition.y>Screen.height*0.7f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftUp", 0, 0f);
					}else if((Input.mousePosition.x<Screen.width*0.3f&&Input.mousePosition.y<Screen.height/2)||(Input.mousePosition.x<Screen.width/2&&Input.mousePosition.y<Screen.height*0.3f)){
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHitLeftDown", 0, 0f);
					}else{
						LevelControler.Instance.hitGraphicsPool[i].transform.GetChild(0).GetComponent<Animator>().Play("ObjectCorrectHit", 0, 0f);
					}
					// The pool is used in pairs: element j is placed at the hit, and j+1 is placed
					// halfScreenWidth to its right. The step of 2 means the pool length must be
					// even, or j+1 can run past the end.
					for (int j=0; j<LevelControler.Instance.findTheDifferencePool.Length; j=j+2) {
						if (!LevelControler.Instance.findTheDifferencePool [j].activeInHierarchy) {
							LevelControler.Instance.findTheDifferencePool[j].SetActive(true);
							SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferencePool[j], position);
							LevelControler.Instance.findTheDifferencePool[j+1].SetActive(true);
							SetObjectPositionToCanvasPosition(LevelControler.Instance.findTheDifferencePool[j+1], position+new Vector3(halfScreenWidth,0f,0f));
							break;
						}
					}
				}
				// Leaving the outer loop here means each call uses at most one hit effect.
				break;
			}
		}
	}

	/// <summary>
	/// Finds the interface slot that shows the found object. If objects remain, it refills that
	/// slot with remainingHiddenObjectsList[0]; if none remain, it plays the slot's departing
	/// animation. Slots are matched by translation text in modes 0, 1 and 5, by sprite in modes 2
	/// and 3, by anagram or translation in mode 4, and by raw image uvRect in mode 6. Any other
	/// mode changes nothing.
	/// </summary>
	public void RefreshInterfaceOfferedHiddenObjects(ObjectProperties foundObjectProperties){
		if (remainingHiddenObjectsList.Count > 0) {
			switch(gameMode){
			case 0:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList [0].translation);
						break;
					}
				}
				break;
			case 1:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList [0].translation);
						break;
					}
				}
				break;
			case 2:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshImageGraphics (remainingHiddenObjectsList [0].objectSprite);
						break;
					}
				}
				break;
			case 3:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshImageGraphics (remainingHiddenObjectsList [0].objectSprite);
						break;
					}
				}
				break;
			case 4:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.anagram) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList [0].anagram);
						// When the found object is the hinted one, hintedObjectIndex goes back to
						// -1 (no hint), the hint holder moves to anchored x = -2200, and its
						// animation returns to HintIdle.
						if(hintedObjectIndex!=-1&&hintedObjectIndex==currentHiddenObjects.IndexOf(foundObjectProperties)){
							hintedObjectIndex=-1;
							LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition=new Vector3(-2200f,0f,0f);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
						}
						break;
					} else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList [0].anagram);
						if(hintedObjectIndex!=-1&&hintedObjectIndex==currentHiddenObjects.IndexOf(foundObjectProperties)){
							hintedObjectIndex=-1;
							LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition=new Vector3(-2200f,0f,0f);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
						}
						break;
					}
				}
				break;
			case 5:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshTextGraphics (remainingHiddenObjectsList [0].translation);
						break;
					}
				}
				break;
			case 6:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					// Mode 6 matches the slot's uvRect against the RawImage three levels under the
					// found object's first child. Both x and y must be exactly equal, and only the
					// first slot that matches is refilled.
					Rect uvRectTemp = LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectRawImage.uvRect;
					if (uvRectTemp.x == foundObjectProperties.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect.x) {
						uvRectTemp = LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectRawImage.uvRect;
						if (uvRectTemp.y == foundObjectProperties.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect.y) {
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().RefreshRawImageGraphics (remainingHiddenObjectsList [0].transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<RawImage> ());
							break;
						}
					}
				}
				break;
			}
		} else {
			// No objects are left, so the matched slot plays its departing animation instead of
			// being refilled.
			switch(gameMode){
			case 0:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					}
				}
				break;
			case 1:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					}
				}
				break;
			case 2:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					}
				}
				break;
			case 3:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectImage.sprite == foundObjectProperties.objectSprite) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					}
				}
				break;
			case 4:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.anagram) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					} else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {

						// A mode 4 slot that shows the translation departs only when the found
						// object is the hinted one. This needs hintedObjectIndex to be a valid
						// index into currentHiddenObjects.
						if (hintedObjectIndex != -1 && foundObjectProperties == currentHiddenObjects [hintedObjectIndex]) {
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
							break;
						}
					}
				}
				// The hint is cleared after the loop, whichever slot matched, whenever the found
				// object was the hinted one.
				if(hintedObjectIndex!=-1&&hintedObjectIndex==currentHiddenObjects.IndexOf(foundObjectProperties)){
					hintedObjectIndex=-1;
					LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition=new Vector3(-2200f,0f,0f);
					LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
				}
				break;
			case 5:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectText.text == foundObjectProperties.translation) {
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
						break;
					}
				}
				break;
			case 6:
				for (int i=0; i<LevelControler.Instance.hiddenObjectsHolderInterface.childCount; i++) {
					Rect uvRectTemp = LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectRawImage.uvRect;
					if (uvRectTemp.x == foundObjectProperties.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect.x) {
						uvRectTemp = LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<HiddenObjectInterface> ().hiddenObjectRawImage.uvRect;
						if (uvRectTemp.y == foundObjectProperties.transform.GetChild (0).GetChild (0).GetChild (0).GetComponent<RawImage> ().uvRect.y) {
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild (i).GetComponent<Animator> ().Play ("HiddenObjectDeparting", 0, 0f);
							break;
						}
					}
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Fills the hint bar over 6, 10 or 15 seconds for hintValue 0, 1 or 2; any other value leaves
	/// the time at 0, so the loop is skipped and the bar is full at once. The fill is elapsed time
	/// divided by the duration, so 3 seconds into a 6 second fill gives 0.5. hintFillStartTime is
	/// kept so PauseGame can work out the time left.
	/// </summary>
	IEnumerator HintProgressCoroutine(){
		var timeToFill=0f;
		if (hintValue == 0) {
			timeToFill=6f;
		}else if(hintValue == 1) {
			timeToFill=10f;
		}else if(hintValue ==2){
			timeToFill=15f;
		}
		hintFillStartTime = Time.time;
		while (hintFillStartTime+timeToFill>Time.time) {
			LevelControler.Instance.hintHolder.transform.GetChild (1).GetComponent<Image> ().fillAmount = (Time.time - hintFillStartTime) / timeToFill;
			yield return null;
		}
		// The last frame of the loop can end just under 1, so the bar is set full explicitly.
		LevelControler.Instance.hintHolder.transform.GetChild (1).GetComponent<Image> ().fillAmount = 1f;
	}

	IEnumerator HintProgressAfterPauseCoroutine(){
		var timeToFill=0f;
		if (hintValue == 0) {
			timeToFill=6f;
		}else if(hintValue == 1) {
			timeToFill=10f;
		}else if(hintValue ==2){
			timeToFill=15f;
		}
		// The start time is moved back so that the elapsed time equals the duration minus the time
		// left. For example, a 10 second fill with 4 seconds left gives a start of now − 6, so the
		// bar resumes at 0.6.
		hintFillStartTime =Time.time-timeToFill+hintTimeLeftWhenPaused;
		while (hintFillStartTime+timeToFill>Time.time) {
			LevelControler.Instance.hintHolder.transform.GetChild (1).GetComponent<Image> ().fillAmount = (Time.time - hintFillStartTime) / timeToFill;
			yield return null;
		}
		LevelControler.Instance.hintHolder.transform.GetChild (1).GetComponent<Image> ().fillAmount = 1f;
		// Clearing the stored time keeps UnpauseGame from restarting this coroutine once the fill
		// is done.
		hintTimeLeftWhenPaused = 0f;
	}

	IEnumerator BonusProgresBarCoroutineAfterPause(){
		LevelControler.Instance.bonusProgressHolder.SetActive (true);
		// Uses the same back-dating as the hint resume, so the bonus bar continues from the
		// remaining time saved by PauseGame.
		bonusTimerStartTime = Time.time - bonusTime + bonusTimeLeftWhenPaused;
		StartCoroutine("ShowBonusTimeProgresBar");
		while (bonusTimerStartTime + bonusTime > Time.time) {
			// The multiplier is checked again only on frames where the score has changed since the
			// last check.
			if(scoreAtLastMultiplier!=score){
				CalculateCurrentMultiplier();
				scoreAtLastMultiplier = score;
			}
			// The fill rises from 0 to 1 as the bonus time runs out; with 8 seconds of bonusTime
			// and 2 seconds elapsed, it reads 0.25.
			LevelControler.Instance.pointsBarHolder.GetComponent<Image> ().fillAmount = (Time.time - bonusTimerStartTime) / bonusTime;
			yield return null;
		}
		LevelControler.Instance.bonusProgressHolder.SetActive (false);
		bonusTimeLeftWhenPaused = 0f;
	}
	
	public void AddPoints(int amount){
		// There is no check on the amount, so a negative value lowers the score.
		score += amount;
	}
	
	public void PauseGame(){
		// The guard turns repeat calls into no-ops, and blocks pausing before the game has started
		// or while another popup is open.
		if (gameStarted&&!gamePaused&&!menuManager.popupOpened) {
				gamePaused = true;
			if(Camera.main.GetComponent<CameraZoom>()!=null){
				Camera.main.GetComponent<CameraZoom>().enabled=false;
			}
				// Resetting clicksTimeoutStartTime also makes any running
				// PauseCountDownAfterRepetitveClicks see a new value and stop.
				clicksTimeoutStartTime=Time.time;
				clicksTimeoutCounter=0;
			if(gameMode==1){
				LevelControler.Instance.timeAttackTimerHolder.transform.GetChild(0).GetComponent<Animator>().enabled=false;
			}
				menuManager.ShowPopUpMenu (LevelControler.Instance.pausePanel);
				// Both bonus coroutine names are stopped, because either one may be running,
				// depending on whether the bar was already resumed once.
				StartCoroutine("SceneHolderDisable");
				StopCoroutine("BonusProgresBarCoroutine");
				StopCoroutine("BonusProgresBarCoroutineAfterPause");
			if(GlobalVariables.isAmazon){
			// The hint coroutines are stopped, and their time left is saved, only when
			// GlobalVariables.isAmazon is set.
			StopCoroutine("HintProgressCoroutine");
			StopCoroutine("HintProgressAfterPauseCoroutine");
			}
			if (bonusTime + bonusTimerStartTime > Time.time) {
				// While the bar is still running, the time left is its end time minus now; with
				// start 10, bonusTime 8 and now 15, that leaves 3 seconds.
				bonusTimeLeftWhenPaused = bonusTime + bonusTimerStartTime - Time.time;
			} else {
				bonusTimeLeftWhenPaused = bonusTimeLeftWhenPaused + bonusTimerStartTime - Time.time;
			}
			if(GlobalVariables.isAmazon){
			// These 6, 10 and 15 second durations must stay in step with the durations in the two
			// hint coroutines, or the resumed fill will not match the time saved here.
			if (hintValue == 0) {
				if (6f + hintFillStartTime > Time.time) {
					hintTimeLeftWhenPaused = 6f + hintFillStartTime - Time.time;
				} else {
					hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
				}
			}else if(hintValue == 1) {
				if (10f + hintFillStartTime > Time.time) {
					hintTimeLeftWhenPaused = 10f + hintFillStartTime - Time.time;
				} else {
					hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
				}
			}else{
				if (15f + hintFillStartTime > Time.time) {
					hintTimeLeftWhenPaused = 15f + hintFillStartTime - Time.time;
				} else {
					hintTimeLeftWhenPaused = hintTimeLeftWhenPaused + hintFillStartTime - Time.time;
				}
			}
			}
			// The hint button animation is stopped on every pause; UnpauseGame starts it again
			// only when isAmazon is not set.
			StopCoroutine("PLayHintButtonAnimation");
				SoundManager.Instance.Play_ButtonClick ();
		}
	}

	public void UnpauseGame(){
		// && binds tighter than ||, so this runs when the game is started and paused, or whenever
		// the shop popup is active, even if the game is not paused.
		if (gameStarted&&gamePaused || LevelControler.Instance.shopPopup.activeInHierarchy) {
			gamePaused = false;
			// A bar is restarted only if it had time left when the game was paused; the resume
			// coroutines clear that value when they finish.
			if (bonusTimeLeftWhenPaused > 0f) {
				StartCoroutine("BonusProgresBarCoroutineAfterPause");
			}
			if(GlobalVariables.isAmazon){
			if(hintTimeLeftWhenPaused>0f){
				StartCoroutine("HintProgressAfterPauseCoroutine");
			}
			}
			if(gameMode==1){
				LevelControler.Instance.timeAttackTimerHolder.transform.GetChild(0).GetComponent<Animator>().enabled=true;
			}
			menuManager.ClosePopUpMenu (LevelControler.Instance.pausePanel);
			StartCoroutine("SceneHolderEnable");
			if(!GlobalVariables.isAmazon){
			// Stopping the coroutine before starting it stops any copy already running under that
			// name before a new one starts.
			StopCoroutine("PLayHintButtonAnimation");
			StartCoroutine("PLayHintButtonAnimation");
			}
			if(Camera.main.GetComponent<CameraZoom>()!=null){
				Camera.main.GetComponent<CameraZoom>().enabled=true;
			}
				SoundManager.Instance.Play_ButtonClick ();
		}
	}
	
	
	/// <summary>
	/// Pauses the game if clicksTimeoutStartTime stays unchanged for 10 seconds. A change during
	/// the wait ends the coroutine, and the check after the loop stops a late change from still
	/// pausing.
	/// </summary>
	IEnumerator PauseCountDownAfterRepetitveClicks(){
		var lastClicksTimeoutStartTime=clicksTimeoutStartTime;
		while (lastClicksTimeoutStartTime+10f>Time.time) {
			if(lastClicksTimeoutStartTime!=clicksTimeoutStartTime){
				// Stopping by name ends every coroutine of this name on the behaviour, this one
				// included, so a countdown that has been replaced does not go on to pause the
				// game.
				StopCoroutine ("PauseCountDownAfterRepetitveClicks");
			}
			yield return null;
		}
		if (lastClicksTimeoutStartTime == clicksTimeoutStartTime) {
			PauseGame();
		}
	}
	public void ShowForcePauseInterstitial(){
	}
}
