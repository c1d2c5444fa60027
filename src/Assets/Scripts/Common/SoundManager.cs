/*
 * Plays the game's music and sound effects from one object that persists across scenes, and stores
 * the player's music and sound on/off choices in PlayerPrefs. Awake allows only one instance and
 * either loads the saved flags or writes their defaults, while Instance lets other code reach the
 * manager, falling back to a scene search. Music starts and stops through the FadeIn and FadeOut
 * coroutines, taking a random track from an array, and each effect method plays one assigned
 * AudioSource. The static flags musicOn, soundOn and forceTurnOff are checked by every Play_
 * method, so they must be set before playback is requested.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {

	/// <summary>
	/// Music flag: 1 means on, 0 off; written to the PlayerPrefs key "MusicOn" on first run and on
	/// every toggle.
	/// </summary>
	public static int musicOn =1; 
	/// <summary>
	/// Sound-effect flag with the same 1/0 meaning, stored under "SoundOn".
	/// </summary>
	public static int soundOn =1;
	/// <summary>
	/// While true, every Play_ method does nothing whatever the saved flags say; the Stop_ methods
	/// do not check it.
	/// </summary>
	public static bool forceTurnOff = false;
	/// <summary>
	/// Candidate tracks: each Play_ call picks one at random, so every entry needs an AudioSource
	/// with a clip, and the array needs at least one entry.
	/// </summary>
	public AudioSource[] menuMusic;
	public AudioSource[] gameplayMusic;
	public AudioSource soundButtonClick;
	public AudioSource soundCorrect;
	public AudioSource soundEyeBlink;
	public AudioSource soundFinishMenuCoinsReward;
	public AudioSource soundFinishMenuNextStar;
	public AudioSource soundFinishMenuPointsWon;
	public AudioSource soundFinishMenuStarsWon;
	public AudioSource soundFinishScreen;
	public AudioSource soundHintClicked;
	public AudioSource soundHintInactive;
	public AudioSource soundLevelFinished;
	public AudioSource soundLevelUnlock;
	public AudioSource soundLockedWorldClick;
	public AudioSource soundLogo;
	public AudioSource soundMenuScroll;
	public AudioSource soundPeopleInFinishMenu;
	public AudioSource soundReadyGoCountdown;
	public AudioSource soundShowMenuAnimation;
	public AudioSource soundShowStartButton;
	public AudioSource soundWinStar;
	public AudioSource soundWrong;
	public AudioSource soundLevelSelected;
	public AudioSource soundLoadingScreenArrive;
	public AudioSource soundLoadingScreenDepart;
	public AudioSource soundLoadingScreenTipsArrive;
	public AudioSource soundAddCoins;
	public AudioSource soundLastFiveSeconds;
	public AudioSource soundMosaicPartsSwap;
	public AudioSource soundMosaicPartCorrect;
	public AudioSource soundMosaicPartSelected;
	public AudioSource soundMosaicGameFinish;
	public AudioSource soundCardTurnedFront;
	public AudioSource soundWrongCardsSelected;
	public AudioSource soundCorrectCardsSelected;
	public AudioSource worldToLevelsSwipe;
	public AudioSource starsArriveLevelFinish;
	public AudioSource coinsArriveLevelFinish;
	public AudioSource buttonArriveLevelFinish;
	public AudioSource coinsLoading;
	public AudioSource soundStarMinus;

	/// <summary>
	/// Cached singleton, set by Awake or lazily by the Instance getter.
	/// </summary>
	private static SoundManager instance;
	public static SoundManager Instance {
		get {
			// Falls back to searching the loaded objects when nothing is cached; the result is
			// still null if no SoundManager exists.
			if(instance == null)
			{
				instance =  FindObjectOfType(typeof(SoundManager)) as SoundManager;	
			}
				
			return instance;
		}
	}

	void Awake()
	{
		// A second copy destroys its own GameObject and returns before touching any state, so the
		// first manager and its cached flags stay in charge.
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		// Keeps the manager alive across scene loads, so a playing track is not cut off by a scene
		// change.
		DontDestroyOnLoad(this.gameObject);
		this.gameObject.name = this.GetType().ToString();

		// Only the "SoundOn" key is tested; on first run both keys are written together below, so
		// its presence is taken to mean both exist.
		if(PlayerPrefs.HasKey("SoundOn"))
		{
			musicOn = PlayerPrefs.GetInt("MusicOn");
			soundOn = PlayerPrefs.GetInt("SoundOn");
		}
		else
		{
			// First run: store the defaults so later launches take the branch above.
			PlayerPrefs.SetInt("MusicOn",musicOn); //set as on
			PlayerPrefs.SetInt("SoundOn",soundOn); //set as on
			PlayerPrefs.Save();
		}
	}

	public void SoundOnOff()
	{
		// Flips between 1 and 0 and saves the result right away.
		if(soundOn == 1)
			soundOn = 0;
		else
		{
			// The flag is set before the click so that Play_ButtonClick, which checks soundOn, is
			// heard as confirmation; turning sound off plays nothing.
			soundOn = 1;
			Instance.Play_ButtonClick();
		}
		PlayerPrefs.SetInt("SoundOn",soundOn);
		PlayerPrefs.Save();
	}

	public void MusicOnOff()
	{
		if(musicOn == 1)
		{
			// Stop must run while musicOn is still 1, because Stop_MenuMusic does nothing once
			// music is off; swapping these two lines would leave the track playing.
			Instance.Stop_MenuMusic();
			musicOn = 0;
		}
		else
		{
			// Set first so Play_MenuMusic passes its musicOn check.
			musicOn = 1;
			Instance.Play_ButtonClick();
			Instance.Play_MenuMusic();
		}
		PlayerPrefs.SetInt("MusicOn",musicOn);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Lowers the volume by at most time per frame (not per second), then stops the source and puts
	/// the old volume back so the next play starts at that level. Example: volume 1 with time 0.5
	/// goes 0.5, then 0, so it stops after two frames.
	/// </summary>
	public IEnumerator FadeOut (AudioSource sound,float time) {
		var lastVolume = sound.volume;
		while(sound.volume != 0f)
		{
			sound.volume = Mathf.MoveTowards(sound.volume, 0, time);
			yield return null;
		}
		sound.Stop();
		sound.volume = lastVolume;
		yield break;
	}

	/// <summary>
	/// Starts playback at a random point in the clip, so a clip must be assigned, then raises the
	/// volume from 0 to its previous level by time per frame; for example 0.8 with time 0.5 goes 0,
	/// 0.5, 0.8.
	/// </summary>
	public IEnumerator FadeIn (AudioSource sound,float time) {
		var lastVolume = sound.volume;
		sound.volume = 0f;
		sound.time = Random.Range(0f,sound.clip.length);
		sound.Play();
		while(sound.volume != lastVolume)
		{
			sound.volume = Mathf.MoveTowards(sound.volume, lastVolume, time);	
			yield return null;
		}
		sound.volume = lastVolume;
		yield break;
	}

	public void Play_MenuMusic()
	{
		if(menuMusic != null && musicOn == 1 && !forceTurnOff)
		{
			// The int overload of Random.Range excludes the upper bound, so the index falls in
			// 0..Length-1.
			int musicSelected = Random.Range(0,menuMusic.Length);
			StartCoroutine(FadeIn(menuMusic[musicSelected], 0.5f));
		}
	}

	public void Play_GameplayMusic()
	{
		if(gameplayMusic != null && musicOn == 1 && !forceTurnOff)
		{
			// Outside SpecialSubject mode, a random gameplay track is always used.
			if(GlobalVariables.gameMode != (int)EnumGameMode.SpecialSubject)
			{
				int musicSelected = Random.Range(0,gameplayMusic.Length);
				StartCoroutine(FadeIn(gameplayMusic[musicSelected], 0.5f));
			}
			else
			{
				// SpecialSubject mode prefers the scene's own theme source at
				// SceneHolder/LocationThemeMusic when it exists and has a clip; otherwise a random
				// gameplay track is used.
				if(GameObject.Find("SceneHolder/LocationThemeMusic") != null && GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>().clip != null)
				{
					StartCoroutine(FadeIn(GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>(), 0.5f));
				}
				else
				{
					int musicSelected = Random.Range(0,gameplayMusic.Length);
					StartCoroutine(FadeIn(gameplayMusic[musicSelected], 0.5f));
				}
			}
		}
	}

	public void Stop_MenuMusic()
	{
		// Acts only while music is on; forceTurnOff is not checked, so tracks can still be faded
		// out while it is set.
		if(menuMusic != null && musicOn == 1)
		{
			for(int i=0;i<menuMusic.Length;i++)
			{
				// Fades out the first playing track it finds and stops searching; any other
				// playing tracks are left running.
				if(menuMusic[i].isPlaying){
					StartCoroutine(FadeOut(menuMusic[i], 0.5f));
					break;
				}
			}
		}
	}

	public void Stop_GameplayMusic()
	{
		if(gameplayMusic != null && musicOn == 1)
		{
			// Follows the same branch as Play_GameplayMusic, so the kind of source that was
			// started is the one faded out.
			if(GlobalVariables.gameMode != (int)EnumGameMode.SpecialSubject)
			{
				for(int i=0;i<gameplayMusic.Length;i++)
				{
					if(gameplayMusic[i].isPlaying){
						StartCoroutine(FadeOut(gameplayMusic[i], 0.5f));
						break;
					}
				}
			}
			else
			{
				if(GameObject.Find("SceneHolder/LocationThemeMusic") != null && GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>().clip != null)
				{
					StartCoroutine(FadeOut(GameObject.Find("SceneHolder/LocationThemeMusic").GetComponent<AudioSource>(), 0.5f));
				}
				else
				{
					for(int i=0;i<gameplayMusic.Length;i++)
					{
						if(gameplayMusic[i].isPlaying){
							StartCoroutine(FadeOut(gameplayMusic[i], 0.5f));
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each effect method plays its source only when the source is assigned, soundOn is 1 and
	/// forceTurnOff is false; calling AudioSource.Play on a source that is already playing restarts
	/// it.
	/// </summary>
	public void Play_ButtonClick()
	{
		if(soundButtonClick != null && soundOn == 1 && !forceTurnOff)
			soundButtonClick.Play();
	}

	public void Play_CorrectClick()
	{
		if(soundCorrect != null && soundOn == 1 && !forceTurnOff)
			soundCorrect.Play();
	}

	public void Play_ButtonEyeBlink()
	{
		if(soundEyeBlink != null && soundOn == 1 && !forceTurnOff)
			soundEyeBlink.Play();
	}

	public void Play_FinishMenuNextStar()
	{
		if(soundFinishMenuNextStar != null && soundOn == 1 && !forceTurnOff)
			soundFinishMenuNextStar.Play();
	}

	public void Play_FinishMenuPointsWon()
	{
		if(soundFinishMenuPointsWon != null && soundOn == 1 && !forceTurnOff)
			soundFinishMenuPointsWon.Play();
	}

	public void Play_FinishMenuStarsWon()
	{
		if(soundFinishMenuStarsWon != null && soundOn == 1 && !forceTurnOff)
			soundFinishMenuStarsWon.Play();
	}

	public void Play_FinishScreen()
	{
		if(soundFinishScreen != null && soundOn == 1 && !forceTurnOff)
			soundFinishScreen.Play();
	}

	public void Play_HintClicked()
	{
		if(soundHintClicked != null && soundOn == 1 && !forceTurnOff)
			soundHintClicked.Play();
	}

	public void Play_HintInactive()
	{
		if(soundHintInactive != null && soundOn == 1 && !forceTurnOff)
			soundHintInactive.Play();
	}

	public void Play_LevelFinished()
	{
		if(soundLevelFinished != null && soundOn == 1 && !forceTurnOff)
			soundLevelFinished.Play();
	}

	public void Play_LevelUnlock()
	{
		if(soundLevelUnlock != null && soundOn == 1 && !forceTurnOff)
			soundLevelUnlock.Play();
	}

	public void Play_LockedWorldClick()
	{
		if(soundLockedWorldClick != null && soundOn == 1 && !forceTurnOff)
			soundLockedWorldClick.Play();
	}

	public void Play_Logo()
	{
		if(soundLogo != null && soundOn == 1 && !forceTurnOff)
			soundLogo.Play();
	}

	public void Play_MenuScroll()
	{
		if(soundMenuScroll != null && soundOn == 1 && !forceTurnOff)
			soundMenuScroll.Play();
	}

	public void Play_PeopleInFinishMenu()
	{
		if(soundPeopleInFinishMenu != null && soundOn == 1 && !forceTurnOff)
			soundPeopleInFinishMenu.Play();
	}

	public void Play_ReadyGoCountdown()
	{
		if(soundReadyGoCountdown != null && soundOn == 1 && !forceTurnOff)
			soundReadyGoCountdown.Play();
	}

	public void Play_StarMinus()
	{
		if(soundStarMinus != null && soundOn == 1 && !forceTurnOff)
			soundStarMinus.Play();
	}

	public void Play_ShowMenuAnimation()
	{
		if(soundShowMenuAnimation != null && soundOn == 1 && !forceTurnOff)
			soundShowMenuAnimation.Play();
	}

	public void Play_ShowStartButton()
	{
		if(soundShowStartButton != null && soundOn == 1 && !forceTurnOff)
			soundShowStartButton.Play();
	}

	public void Play_WinStar()
	{
		if(soundWinStar != null && soundOn == 1 && !forceTurnOff)
			soundWinStar.Play();
	}

	public void Play_Wrong()
	{
		if(soundWrong != null && soundOn == 1 && !forceTurnOff)
			soundWrong.Play();
	}

	public void Play_LevelSelected()
	{
		if(soundLevelSelected != null && soundOn == 1 && !forceTurnOff)
			soundLevelSelected.Play();
	}

	public void Play_LoadingScreenArrive()
	{
		if(soundLoadingScreenArrive != null && soundOn == 1 && !forceTurnOff)
			soundLoadingScreenArrive.Play();
	}

	public void Play_LoadingScreenDepart()
	{
		if(soundLoadingScreenDepart != null && soundOn == 1 && !forceTurnOff)
			soundLoadingScreenDepart.Play();
	}

	public void Play_LoadingScreenTipsArrive()
	{
		if(soundLoadingScreenTipsArrive != null && soundOn == 1 && !forceTurnOff)
			soundLoadingScreenTipsArrive.Play();
	}

	public void Play_AddCoins()
	{
		if(soundAddCoins != null && soundOn == 1 && !forceTurnOff)
			soundAddCoins.Play();
	}

	public void Play_LastFiveSeconds()
	{
		if(soundLastFiveSeconds != null && soundOn == 1 && !forceTurnOff)
			soundLastFiveSeconds.Play();
	}

	public void Play_MosaicPartsSwap()
	{
		if(soundMosaicPartsSwap != null && soundOn == 1 && !forceTurnOff)
			soundMosaicPartsSwap.Play();
	}

	public void Play_MosaicPartCorrect()
	{
		if(soundMosaicPartCorrect != null && soundOn == 1 && !forceTurnOff)
			soundMosaicPartCorrect.Play();
	}

	public void Play_MosaicPartSelected()
	{
		if(soundMosaicPartSelected != null && soundOn == 1 && !forceTurnOff)
			soundMosaicPartSelected.Play();
	}

	public void Play_MosaicGameFinish()
	{
		if(soundMosaicGameFinish != null && soundOn == 1 && !forceTurnOff)
			soundMosaicGameFinish.Play();
	}

	public void Play_CardTurnedFront()
	{
		if(soundCardTurnedFront != null && soundOn == 1 && !forceTurnOff)
			soundCardTurnedFront.Play();
	}

	public void Play_WrongCardsSelected()
	{
		if(soundWrongCardsSelected != null && soundOn == 1 && !forceTurnOff)
			soundWrongCardsSelected.Play();
	}

	public void Play_CorrectCardsSelected()
	{
		if(soundCorrectCardsSelected != null && soundOn == 1 && !forceTurnOff)
			soundCorrectCardsSelected.Play();
	}

	/// <summary>
	/// Same check for any source the caller passes in, for effects that have no field of their own.
	/// </summary>
	public void Play_Sound(AudioSource sound)
	{
		if(sound != null && soundOn == 1 && !forceTurnOff)
			sound.Play();
	}

	public void Play_WorldsToLevelsSwipe()
	{
		if(worldToLevelsSwipe != null && soundOn == 1 && !forceTurnOff)
			worldToLevelsSwipe.Play();
	}

	public void Play_StarsArriveLevelFinish()
	{
		if(starsArriveLevelFinish != null && soundOn == 1 && !forceTurnOff)
			starsArriveLevelFinish.Play();
	}

	public void Play_CoinsArriveLevelFinish()
	{
		if(coinsArriveLevelFinish != null && soundOn == 1 && !forceTurnOff)
			coinsArriveLevelFinish.Play();
	}

	public void Play_ButtonArriveLevelFinish()
	{
		if(buttonArriveLevelFinish != null && soundOn == 1 && !forceTurnOff)
			buttonArriveLevelFinish.Play();
	}

	/// <summary>
	/// Plays the coinsLoading source under the same check as the other effects.
	/// </summary>
	public void Play_CoinsArriveLoading()
	{
		if(coinsLoading != null && soundOn == 1 && !forceTurnOff)
			coinsLoading.Play();
	}
}
