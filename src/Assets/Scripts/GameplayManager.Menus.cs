/*
 * Menu and UI handlers for the gameplay scene, as part of GameplayManager: advancing to the next
 * level, replaying, sound and music toggles, translated labels, star-counter animations, and shop,
 * rate and store actions. Nearly all state lives in the static GlobalVariables, the LevelControler
 * singleton and SoundManager, which these methods read and write directly, and toggles are
 * persisted to PlayerPrefs. ContinueToNextLevel either starts the transition itself or shows the
 * rate popup. In the popup case, RateGameButton or RateGameLater later finishes the same
 * transition: a bundle download check or the PlayLoadingDepart coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine.UI;

public partial class GameplayManager : MonoBehaviour {

	/// <summary>
	/// Disables the finish-screen buttons first, so extra taps during the transition do nothing,
	/// then moves the selection to the next playable level and sets up mode and location before
	/// leaving the scene.
	/// </summary>
	public void ContinueToNextLevel(){

		if(LevelControler.Instance.finishContinueButton.activeInHierarchy){
			// The clickable Button sits on the first grandchild (child 0 of child 0), not on the
			// root object that is checked for activity.
			LevelControler.Instance.finishContinueButton.transform.GetChild(0).GetChild(0).GetComponent<Button>().enabled = false;
		}

		if(LevelControler.Instance.finishHomeButton.activeInHierarchy){
			LevelControler.Instance.finishHomeButton.transform.GetChild(0).GetChild(0).GetComponent<Button>().enabled = false;
		}

		if(LevelControler.Instance.finishReplayButton.activeInHierarchy){
			LevelControler.Instance.finishReplayButton.transform.GetChild(0).GetChild(0).GetComponent<Button>().enabled = false;
		}

		if(LevelControler.Instance.fillStarButton.gameObject.activeInHierarchy){
			LevelControler.Instance.fillStarButton.enabled = false;
		}

		// Always advances at least once. Past the last level of a world it wraps to level 0 of the
		// next world: with 5 levels in world 0, level 4 becomes world 1, level 0. Levels of type
		// 10 that already have a nonzero star count are skipped by looping again.
		do{
			if(GlobalVariables.selectedLevel < GlobalVariables.levelTypes[GlobalVariables.selectedWorld].Count-1){
				GlobalVariables.selectedLevel++;
			}else{
				GlobalVariables.selectedWorld++;
				GlobalVariables.selectedLevel = 0;
			}
		}while(GlobalVariables.levelTypes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == 10 && GlobalVariables.levelStars[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] != 0);

		GlobalVariables.worldLevelUnlock = string.Empty;
		// The level's type value doubles as the game mode, which FormatPointsText later compares
		// against storyMode.
		GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
		GlobalVariables.locationIndex = GlobalVariables.levelLocations[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel];
		
		// A location of 0 falls back to the last entry of storyLocations, parsed as an int, so
		// that entry must be a numeric string.
		if(GlobalVariables.locationIndex == 0){
			GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count-1]);
		}

		SoundManager.Instance.Stop_GameplayMusic();
		SoundManager.Instance.buttonArriveLevelFinish.pitch = 1f;
		
		// The rate popup is shown only on entering world 1, level 0, and only while Rate2 is not
		// 27 and AlreadyRated is not 7. Writing 27 here means it appears at most once even if
		// ignored. This branch does not start loading; the popup's buttons do.
		if(GlobalVariables.selectedWorld == 1 && GlobalVariables.selectedLevel == 0 && PlayerPrefs.GetInt("Rate2") != 27 && PlayerPrefs.GetInt("AlreadyRated") != 7){
			LevelControler.Instance.menuManager.ShowPopUpMenu(LevelControler.Instance.ratePopup);
			PlayerPrefs.SetInt("Rate2",27);
			PlayerPrefs.Save();
		}else if(GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles){
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
		}else {
			// Started by name, so a coroutine method called PlayLoadingDepart must exist on this
			// component.
			StartCoroutine("PlayLoadingDepart");
		}
	}
	
	/// <summary>
	/// Shows the loading overlay, waits for the departing animation, then restarts the level. The
	/// level restarts only when it has no story XML or its XML was already completed. Otherwise the
	/// "Main" variant plays and nothing here calls StartGame.
	/// </summary>
	IEnumerator ReplayLevelCoroutine(){
		LevelControler.Instance.loadingHolder.SetActive(true);
		LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().SetGameplayIconAndText();
		LevelControler.Instance.loadingHolder.GetComponent<LoadingControler>().IconPlayIdle();

		if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty || GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){
			LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionDeparting",0,0);
		}else{
			LevelControler.Instance.loadingHolder.transform.GetChild(0).GetComponent<Animator>().Play("LoadingTransitionDepartingMain",0,0);
		}

		// 2.9 seconds is the wait before the overlay is hidden, so the animation is expected to
		// fit in it.
		yield return new WaitForSeconds(2.9f);
		LevelControler.Instance.loadingHolder.SetActive(false);

		if(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel] == string.Empty ||  GlobalVariables.completedStoryXMLs.Contains(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])){		
			StartGame();
		}
	}
	
	/// <summary>
	/// Any value other than 1 counts as off and is switched to 1. The click sound plays only after
	/// turning sound on, so it is audible. The new state is saved immediately.
	/// </summary>
	public void SoundOnOff(){
		if(SoundManager.soundOn == 1){
			SoundManager.soundOn = 0;
			LevelControler.Instance.toggleSoundAnimator.Play("ToggleSwitchOFF",0,0);
		}else{
			SoundManager.soundOn = 1;
			SoundManager.Instance.Play_ButtonClick();
			LevelControler.Instance.toggleSoundAnimator.Play("ToggleSwitchON",0,0);
		}

		PlayerPrefs.SetInt("SoundOn", SoundManager.soundOn);
		PlayerPrefs.Save();
	}
	
	public void MusicOnOff(){
		// Turning music off also silences ambient and idle loops, and turning it on restarts them
		// along with the gameplay music, so the scene's background audio follows this one flag.
		if(SoundManager.musicOn == 1){
			SoundManager.Instance.Stop_GameplayMusic();
			SoundManager.musicOn = 0;
			StopAllAmbientAndIdleSounds();
			LevelControler.Instance.toggleMusicAnimator.Play("ToggleSwitchOFF",0,0);
		}else{
			SoundManager.musicOn = 1;
			SoundManager.Instance.Play_ButtonClick();
			SoundManager.Instance.Play_GameplayMusic();
			PlayAllAmbientAndIdleSounds();
			LevelControler.Instance.toggleMusicAnimator.Play("ToggleSwitchON",0,0);
		}

		PlayerPrefs.SetInt("MusicOn", SoundManager.musicOn);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The reward check is skipped when the platform flag is set. The click sound plays either way.
	/// coinsVideoReward is parsed as an int, so it must hold a numeric string.
	/// </summary>
	public void WatchVideoForFreeHint(){
		if(!GlobalVariables.isAmazon){
			ZenvirixCMS.Instance.IsVideoRewardAvailable(int.Parse(ZenvirixCMS.coinsVideoReward));
		}
		SoundManager.Instance.Play_ButtonClick();
	}
	
	public void PlayButtonClickSound(){
		SoundManager.Instance.Play_ButtonClick();
	}

	/// <summary>
	/// Recomputes the total from scratch on every call. Only positive star counts of levels whose
	/// type is not 10 count. levelTypes must have at least as many entries per world as levelStars.
	/// </summary>
	public void SetNewTotalNumberOfStars(){

		GlobalVariables.totalPlayerStars = 0;
		for(int i = 0; i < GlobalVariables.levelStars.Length; i++){
			for(int j = 0; j < GlobalVariables.levelStars[i].Count; j++){
				if(GlobalVariables.levelStars[i][j] > 0 && GlobalVariables.levelTypes[i][j] != 10){
					GlobalVariables.totalPlayerStars += GlobalVariables.levelStars[i][j];
				}
			}
		}
	}

	/// <summary>
	/// Each label gets the current LanguageManager string, upper-cased with ToUpper when the
	/// label's tag is "UpperCase". Call it again whenever those strings change. The buy buttons
	/// share one string, and the rate buttons reuse yes and no.
	/// </summary>
	public void SetTextsTranslations(){
		if(LevelControler.Instance.pauseText.tag == "UpperCase"){
			LevelControler.Instance.pauseText.text = LanguageManager.pause.ToUpper();
		}else{
			LevelControler.Instance.pauseText.text = LanguageManager.pause;
		}

		if(LevelControler.Instance.levelFinishedPointsToNextStarText.tag == "UpperCase"){
			LevelControler.Instance.levelFinishedPointsToNextStarText.text = LanguageManager.pointsToNextStar.ToUpper();
		}else{
			LevelControler.Instance.levelFinishedPointsToNextStarText.text = LanguageManager.pointsToNextStar;
		}

		if(LevelControler.Instance.levelFinishedContinueText.tag == "UpperCase"){
			LevelControler.Instance.levelFinishedContinueText.text = LanguageManager.continue_.ToUpper();
		}else{
			LevelControler.Instance.levelFinishedContinueText.text = LanguageManager.continue_;
		}
		
		if(LevelControler.Instance.levelFinishedFillStarText.tag == "UpperCase"){
			LevelControler.Instance.levelFinishedFillStarText.text = LanguageManager.fillStar.ToUpper();
		}else{
			LevelControler.Instance.levelFinishedFillStarText.text = LanguageManager.fillStar;
		}

		if(LevelControler.Instance.videoAvailableWatchVideoToGetMoreCoinsText.tag == "UpperCase"){
			LevelControler.Instance.videoAvailableWatchVideoToGetMoreCoinsText.text = LanguageManager.watchVideoToGetMoreCoins.ToUpper();
		}else{
			LevelControler.Instance.videoAvailableWatchVideoToGetMoreCoinsText.text = LanguageManager.watchVideoToGetMoreCoins;
		}

		if(LevelControler.Instance.videoAvailableNoText.tag == "UpperCase"){
			LevelControler.Instance.videoAvailableNoText.text = LanguageManager.no.ToUpper();
		}else{
			LevelControler.Instance.videoAvailableNoText.text = LanguageManager.no;
		}

		if(LevelControler.Instance.videoAvailableYesText.tag == "UpperCase"){
			LevelControler.Instance.videoAvailableYesText.text = LanguageManager.yes.ToUpper();
		}else{
			LevelControler.Instance.videoAvailableYesText.text = LanguageManager.yes;
		}

		if(LevelControler.Instance.videoUnavailableVideoNotAvailableText.tag == "UpperCase"){
			LevelControler.Instance.videoUnavailableVideoNotAvailableText.text = LanguageManager.videoNotAvailable.ToUpper();
		}else{
			LevelControler.Instance.videoUnavailableVideoNotAvailableText.text = LanguageManager.videoNotAvailable;
		}

		if(LevelControler.Instance.videoUnavailableOkText.tag == "UpperCase"){
			LevelControler.Instance.videoUnavailableOkText.text = LanguageManager.ok.ToUpper();
		}else{
			LevelControler.Instance.videoUnavailableOkText.text = LanguageManager.ok;
		}

		if(LevelControler.Instance.shopRestoreText.tag == "UpperCase"){
			LevelControler.Instance.shopRestoreText.text = LanguageManager.restore.ToUpper();
		}else{
			LevelControler.Instance.shopRestoreText.text = LanguageManager.restore;
		}

		if(LevelControler.Instance.shopWatchVideoText.tag == "UpperCase"){
			LevelControler.Instance.shopWatchVideoText.text = LanguageManager.watchVideo.ToUpper();
		}else{
			LevelControler.Instance.shopWatchVideoText.text = LanguageManager.watchVideo;
		}

		if(LevelControler.Instance.shopShopText.tag == "UpperCase"){
			LevelControler.Instance.shopShopText.text = LanguageManager.shop.ToUpper();
		}else{
			LevelControler.Instance.shopShopText.text = LanguageManager.shop;
		}

		if(LevelControler.Instance.shopCoins600BuyText.tag == "UpperCase"){
			LevelControler.Instance.shopCoins600BuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.shopCoins600BuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.shopCoins1500BuyText.tag == "UpperCase"){
			LevelControler.Instance.shopCoins1500BuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.shopCoins1500BuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.shopCoins2500BuyText.tag == "UpperCase"){
			LevelControler.Instance.shopCoins2500BuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.shopCoins2500BuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.shopCoins1500RABuyText.tag == "UpperCase"){
			LevelControler.Instance.shopCoins1500RABuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.shopCoins1500RABuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.shopCoins2500RABuyText.tag == "UpperCase"){
			LevelControler.Instance.shopCoins2500RABuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.shopCoins2500RABuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.removeAdsBuyText.tag == "UpperCase"){
			LevelControler.Instance.removeAdsBuyText.text = LanguageManager.buy.ToUpper();
		}else{
			LevelControler.Instance.removeAdsBuyText.text = LanguageManager.buy;
		}

		if(LevelControler.Instance.readyText.tag == "UpperCase"){
			LevelControler.Instance.readyText.text = LanguageManager.ready.ToUpper();
		}else{
			LevelControler.Instance.readyText.text = LanguageManager.ready;
		}

		if(LevelControler.Instance.goText.tag == "UpperCase"){
			LevelControler.Instance.goText.text = LanguageManager.go.ToUpper();
		}else{
			LevelControler.Instance.goText.text = LanguageManager.go;
		}

		if(LevelControler.Instance.downloadingContentText.tag == "UpperCase"){
			LevelControler.Instance.downloadingContentText.text = LanguageManager.downloadingContentForNewWorld.ToUpper();
		}else{
			LevelControler.Instance.downloadingContentText.text = LanguageManager.downloadingContentForNewWorld;
		}

		if(LevelControler.Instance.rateTakeMomentToReviewText.tag == "UpperCase"){
			LevelControler.Instance.rateTakeMomentToReviewText.text = LanguageManager.pleaseTakeMomentToReview.ToUpper();
		}else{
			LevelControler.Instance.rateTakeMomentToReviewText.text = LanguageManager.pleaseTakeMomentToReview;
		}
		
		if(LevelControler.Instance.rateButtonText.tag == "UpperCase"){
			LevelControler.Instance.rateButtonText.text = LanguageManager.yes.ToUpper();
		}else{
			LevelControler.Instance.rateButtonText.text = LanguageManager.yes;
		}
		
		if(LevelControler.Instance.rateLaterButtonText.tag == "UpperCase"){
			LevelControler.Instance.rateLaterButtonText.text = LanguageManager.no.ToUpper();
		}else{
			LevelControler.Instance.rateLaterButtonText.text = LanguageManager.no;
		}
	}

	/// <summary>
	/// Animates the star counter gaining one: it shows total minus one, pops the text up, swaps in
	/// the real total at peak scale, then shrinks back to normal size.
	/// </summary>
	public IEnumerator ShowPlusCoinsAnimation(){
		LevelControler.Instance.starsText.text = ((GlobalVariables.totalPlayerStars-1).ToString());
		yield return new WaitForSeconds(0.5f);
		LevelControler.Instance.plusStarOneToZeroAnimator.Play("PlusStarAnimZeroToOne",-1,0);
		float lerpTime = 0f;
		
		while(lerpTime < 1f){
			// Eases toward 1.5 by a fraction 15*deltaTime of the remaining gap each step. At 60
			// fps that is about 0.25, so a quarter of the gap closes per frame, until about one
			// second of deltaTime has accumulated.
			LevelControler.Instance.starsText.transform.localScale = Vector3.Lerp(LevelControler.Instance.starsText.transform.localScale, new Vector3(1.5f,1.5f,1.5f), 15*Time.deltaTime);
			lerpTime += Time.deltaTime; 
			yield return new WaitForSeconds(Time.deltaTime);
		}

		LevelControler.Instance.starsText.text = GlobalVariables.totalPlayerStars.ToString();	

		lerpTime = 0f;
		while(lerpTime < 1f){
			LevelControler.Instance.starsText.transform.localScale = Vector3.Lerp(LevelControler.Instance.starsText.transform.localScale, Vector3.one, 15*Time.deltaTime);
			lerpTime += Time.deltaTime; 
			yield return new WaitForSeconds(Time.deltaTime);
		}	
	}
	
	/// <summary>
	/// Mirror of the plus animation: it starts from total plus one, plays the minus animation and
	/// sound, grows the text toward 3x, then settles on the real total and scale 1.
	/// </summary>
	public IEnumerator ShowMinusCoinsAnimation(){
		LevelControler.Instance.starsText.text = ((GlobalVariables.totalPlayerStars+1).ToString());
		yield return new WaitForSeconds(.5f);
		float lerpTime = 0f;
		LevelControler.Instance.minusStarOneToZeroAnimator.Play("MinusStarAnimZeroToOne",0,0);
		SoundManager.Instance.Play_StarMinus();
		
		while(lerpTime < 1f){
			LevelControler.Instance.starsText.transform.localScale = Vector3.Lerp(LevelControler.Instance.starsText.transform.localScale, 3*Vector3.one, 15*Time.deltaTime);
			lerpTime += Time.deltaTime; 
			yield return new WaitForSeconds(Time.deltaTime);
		}
		
		LevelControler.Instance.starsText.text = GlobalVariables.totalPlayerStars.ToString();

		lerpTime = 0f;
		while(lerpTime < 1f){
			LevelControler.Instance.starsText.transform.localScale = Vector3.Lerp(LevelControler.Instance.starsText.transform.localScale, Vector3.one, 15*Time.deltaTime);
			lerpTime += Time.deltaTime; 
			yield return new WaitForSeconds(Time.deltaTime);
		}		
	}
	
	public void UnpauseGameAfterWatchedVideo(){
		// Clears only the flag. No pause menu or time scale is touched here.
		gamePaused = false;
	}
	
	/// <summary>
	/// Unity passes false when the app regains focus, so returning to the game always lands in the
	/// paused state.
	/// </summary>
	void OnApplicationPause(bool paused){
		if(!paused){
			PauseGame();
		}
	}
	
	public void AttemptToBuyInapp(string ID){
		// Forwards the product ID unchanged to the in-app purchase singleton, which handles the
		// rest of the purchase.
		ZenvirixAndroidInApps.Instance.BuyInApp(ID);
	}
	
	public void RestoreInapps(){
		ZenvirixAndroidInApps.Instance.RestoreInapps();
	}
	
	public void GoToShopToUpdateGame(){
		// Opens the store listing for GlobalVariables.applicationID through the market URI scheme.
		Application.OpenURL("market://details?id="+ GlobalVariables.applicationID);
	}

	/// <summary>
	/// Formats a score with the last three digits always shown as "000". In story mode the value is
	/// tripled first: 400000 becomes 1200000, which gives "1 200 000", and 500 becomes 1500, which
	/// gives "1 000". In other modes 2345678 gives "2 345 000" and 999 gives "999".
	/// </summary>
	public string FormatPointsText(int points){
		string text = string.Empty;
		int shownPoints = points;

		if(GlobalVariables.gameMode == GlobalVariables.storyMode){
			shownPoints *= 3;
			if(shownPoints > 1000000){
				text += (shownPoints/1000000).ToString()+" ";
				text += (shownPoints%1000000/1000).ToString("000") + " 000";
			}else if(shownPoints > 1000){
				text += (shownPoints/1000).ToString() + " 000";
			}else if(basicPointsValue*3 < 1000){
				text += (shownPoints).ToString();
			}
		}else{
			if(shownPoints > 1000000){
				text += (shownPoints/1000000).ToString()+" ";
				text += (shownPoints%1000000/1000).ToString("000") + " 000";
			}else if(shownPoints >= 1000){
				text += (shownPoints/1000).ToString() + " 000";
			}else if(points < 1000){
				text += (shownPoints).ToString();
			}
		}

		return text;
	}

	public void RateGameButton(){
		// AlreadyRated set to 7 keeps the popup from showing again. The method then continues the
		// transition that ContinueToNextLevel deferred.
		PlayerPrefs.SetInt("AlreadyRated",7);
		PlayerPrefs.Save();
		RateButtonClicked();
		LevelControler.Instance.menuManager.ClosePopUpMenu(LevelControler.Instance.ratePopup);
		SoundManager.Instance.Play_ButtonClick();
		
		if(GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles){
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
		}else {
			StartCoroutine("PlayLoadingDepart");
		}
	}
	
	public void RateGameLater(){

		// Rate2 is already 27 from when the popup was shown. The method closes the popup and
		// resumes the same transition as the rate button.
		PlayerPrefs.SetInt("Rate2",27);
		PlayerPrefs.Save();
		LevelControler.Instance.menuManager.ClosePopUpMenu(LevelControler.Instance.ratePopup);		
		SoundManager.Instance.Play_ButtonClick();
		
		if(GlobalVariables.locationIndex >= AssetBundleManager.minNumberForAssetBundles){
			AssetBundleManager.Instance.AssetBundleDownloadSceneCheck();
		}else {
			StartCoroutine("PlayLoadingDepart");
		}
	}
	
	public void RateButtonClicked(){ 
		Application.OpenURL("market://details?id="+ GlobalVariables.applicationID);
	}

	/// <summary>
	/// Depth-first and post-order: children are handled before their parent. Only objects with a
	/// SpriteRenderer or ParticleSystem get the new GameObject.layer, which is the culling and
	/// physics layer, not a sorting layer. The layer must be in Unity's 0–31 range.
	/// </summary>
	public void SetSpriteRendererLayerForChildObjects(Transform root, int layer){
		if(root.childCount > 0){
			for(int i = 0; i < root.childCount; i++){
				SetSpriteRendererLayerForChildObjects(root.GetChild(i),layer);
			}
		}	

		if(root.GetComponent<SpriteRenderer>() != null || root.GetComponent<ParticleSystem>() != null){
			root.gameObject.layer = layer;
		}

	}
}
