/*
 * Checks what the splash objects do in their first frames. This covers reading the level table
 * into GlobalVariables, creating or reading saved progress in PlayerPrefs, taking answers to
 * native calls, the sound manager's flags and fades, and the fake loading popup. Each test seeds
 * PlayerPrefs or AndroidActivity before SplashScene.Build, because those values are read during
 * startup. The Splash helper builds the scene and runs one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartUpTests : EngineTest
{
	[Fact]
	public void FirstStartReadsTheLevelTableAndCreatesProgress()
	{
		SplashScene.Build();
		EngineHost.Frame();

		// Two worlds; world 0 has six levels with types 0 to 5.
		Assert.Equal(2, GlobalVariables.levelTypes.Length);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, GlobalVariables.levelTypes[0]);
		Assert.Equal(10, GlobalVariables.levelTypes[1][4]);
		Assert.Equal(150, GlobalVariables.levelLocations[1][5]);
		// A first start gets 100 coins.
		Assert.Equal(100, GlobalVariables.coins);
		// Only world 0's first level is open, at 0 stars; -1 marks a locked level.
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, GlobalVariables.levelStars[0]);
		Assert.Equal(-1, GlobalVariables.levelStars[1][0]);
		// World 1 needs 12 stars, which the next test meets exactly.
		Assert.Equal(12, GlobalVariables.worldRequirements[1]);
		// Each level is saved as points,stars, with '#' between levels.
		Assert.Equal("0,0#0,-1#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));
		Assert.False(GlobalVariables.playWorldUnlockedOnStart);
		Assert.Equal("0,0,0,0,0,0", PlayerPrefs.GetString("Difficulties_World1"));
		Assert.Equal(0, PlayerPrefs.GetInt("SecondEnter"));
		Assert.Equal("0", PlayerPrefs.GetString("AnyInappBought"));
		Assert.Empty(GlobalVariables.storyLocations);
		// The static instance is the single GlobalVariables component in the scene.
		Assert.Same(GlobalVariables.globalVariables, Object.FindObjectOfType(typeof(GlobalVariables)));
	}

	[Fact]
	public void SavedProgressIsReadAndOpensTheNextWorldWhenItsStarsAreMet()
	{
		PlayerPrefs.SetInt("Coins", 640);
		// Stars 5 + 4 + 3 + 0 = 12 meet world 1's requirement of 12, so its first level opens.
		PlayerPrefs.SetString("StarsPoints_World0", "500,5#400,4#300,3#0,0#0,-1#0,-1");
		PlayerPrefs.SetInt("RemoveAds", 17);
		PlayerPrefs.SetInt("TutorialCompletedRegular", 1);
		PlayerPrefs.SetString("Conditions", "metTheBaker,keyFound");
		PlayerPrefs.SetString("StoryLocations", "12,14");
		PlayerPrefs.SetString("ChoiceXmls", "Story2.xml,Story3.xml");
		PlayerPrefs.SetString("CompletedXMLs", "Story1.xml");
		PlayerPrefs.SetInt("AlreadyRated", 0);

		SplashScene.Build();
		EngineHost.Frame();

		Assert.Equal(640, GlobalVariables.coins);
		Assert.Equal(12, GlobalVariables.totalPlayerStars);
		Assert.Equal(0, GlobalVariables.levelStars[1][0]);
		Assert.True(GlobalVariables.playWorldUnlockedOnStart);
		// World 1's progress is written with its first level open.
		Assert.StartsWith("0,0#", PlayerPrefs.GetString("StarsPoints_World1"));
		Assert.True(GlobalVariables.removeAdsBought);
		Assert.True(GlobalVariables.tutorialCompletedRegular);
		Assert.Equal(new[] { "metTheBaker", "keyFound" }, GlobalVariables.listOfConditions);
		Assert.Equal(new[] { "12", "14" }, GlobalVariables.storyLocations);
		// The comma lists are split in order, so index 1 holds the second name.
		Assert.Equal("Story3.xml", GlobalVariables.choiceXmlNames[1]);
		Assert.Equal(new[] { "Story1.xml" }, GlobalVariables.completedStoryXMLs);
		Assert.Equal("jeste", PlayerPrefs.GetString("AnyInappBought"));
		Assert.Equal(7, PlayerPrefs.GetInt("SecondEnter"));
	}

	[Fact]
	public void TooFewStarsKeepTheNextWorldLocked()
	{
		// 5 + 4 + 0 = 9 stars, below the 12 world 1 needs.
		PlayerPrefs.SetString("StarsPoints_World0", "500,5#400,4#0,0#0,-1#0,-1#0,-1");

		SplashScene.Build();
		EngineHost.Frame();

		Assert.Equal(9, GlobalVariables.totalPlayerStars);
		Assert.Equal(-1, GlobalVariables.levelStars[1][0]);
		Assert.False(GlobalVariables.playWorldUnlockedOnStart);
	}

	[Fact]
	public void NativeAnswersSetStoreAdMobIdAndVersionCode()
	{
		AndroidActivity.AmazonStore = true;
		AndroidActivity.AdMobAppId = "ca-app-pub-1~2";
		AndroidActivity.VersionCode = "12005";
		SplashScene.Build();
		EngineHost.Run(0.04f);

		// A subset check, so other calls may be logged as well.
		Assert.Subset(new HashSet<string>(AndroidActivity.Calls), new HashSet<string> { "SetFacebookPlacementInUnity()", "CheckAndroidStore()", "SetAdMobAppId()", "isNetworkAvailable()", "SetApkVersionCodeNative()" });
		Assert.True(GlobalVariables.isAmazon);
		Assert.True(GlobalVariables.isInternetAvailable);
		Assert.Equal("ca-app-pub-1~2", GoogleMobileAds.Api.MobileAds.InitializedAppId);
		// gameVersionCode is worked out from the version code strings; the test fixes 5 and 12 as
		// the results for these two inputs.
		Assert.Equal(5, GlobalVariables.gameVersionCode);
		GameObject.Find("GlobalVariables").SendMessage("SetVersionCode", "10090512");
		Assert.Equal(12, GlobalVariables.gameVersionCode);
	}

	[Fact]
	public void SoundAndMusicFlagsAreSavedAndToggled()
	{
		SoundManager sound = Splash();
		// A first start writes both flags as 1.
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
		sound.Play_MenuMusic();
		EngineHost.Run(0.1f);
		Assert.True(sound.menuMusic[0].isPlaying);

		sound.SoundOnOff();
		sound.Play_ButtonClick();
		// With sound off, Play_ButtonClick plays nothing; turning sound on again plays the click
		// at once.
		Assert.False(sound.soundButtonClick.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		sound.SoundOnOff();
		Assert.True(sound.soundButtonClick.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));

		sound.MusicOnOff();
		EngineHost.Run(0.1f);
		Assert.False(sound.menuMusic[0].isPlaying);
		// Turning music off stops the menu track but leaves its volume at 1.
		Assert.Equal(1f, sound.menuMusic[0].volume);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		sound.Play_GameplayMusic();
		// Turning music on again resumes the menu track, not the gameplay track requested while
		// music was off.
		sound.MusicOnOff();
		EngineHost.Run(0.1f);
		Assert.False(sound.gameplayMusic[0].isPlaying);
		Assert.True(sound.menuMusic[0].isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
	}

	[Fact]
	public void LevelPauseTogglesSwitchSoundAndMusic()
	{
		LevelScene.Start(0, 0);
		SoundManager sound = SoundManager.Instance;
		LevelControler level = LevelScene.Controler;
		Assert.True(sound.gameplayMusic[0].isPlaying);
		level.pauseButton.GetComponent<Button>().onClick.Invoke();
		// Each toggle's Button sits on the parent of its animator's object.
		Button soundToggle = level.toggleSoundAnimator.transform.parent.GetComponent<Button>();
		Button musicToggle = level.toggleMusicAnimator.transform.parent.GetComponent<Button>();

		soundToggle.onClick.Invoke();
		EngineHost.Run(0.3f);
		Assert.False(sound.soundButtonClick.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("SoundOn"));
		Assert.True(level.toggleSoundAnimator.GetCurrentAnimatorStateInfo(0).IsName("ToggleSwitchOFF"));
		soundToggle.onClick.Invoke();
		Assert.True(sound.soundButtonClick.isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("SoundOn"));

		musicToggle.onClick.Invoke();
		EngineHost.Run(0.1f);
		Assert.False(sound.gameplayMusic[0].isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("MusicOn"));
		Assert.True(level.toggleMusicAnimator.GetCurrentAnimatorStateInfo(0).IsName("ToggleSwitchOFF"));
		musicToggle.onClick.Invoke();
		EngineHost.Run(0.1f);
		Assert.True(sound.gameplayMusic[0].isPlaying);
		Assert.Equal(1, PlayerPrefs.GetInt("MusicOn"));
	}

	[Fact]
	public void SavedSoundAndMusicOffKeepEverythingSilent()
	{
		PlayerPrefs.SetInt("SoundOn", 0);
		PlayerPrefs.SetInt("MusicOn", 0);
		// Both flags are 0 before the build, so neither play call makes a sound.
		SoundManager sound = Splash();
		sound.Play_ButtonClick();
		sound.Play_MenuMusic();
		EngineHost.Run(0.1f);
		Assert.False(sound.soundButtonClick.isPlaying);
		Assert.False(sound.menuMusic[0].isPlaying);
	}

	[Fact]
	public void MenuMusicFadesOutAsGameplayMusicFadesIn()
	{
		SoundManager sound = Splash();
		sound.Play_MenuMusic();
		EngineHost.Run(0.1f);
		sound.Stop_MenuMusic();
		sound.Play_GameplayMusic();
		// Right after the two calls both volumes read 0.5; 0.1 seconds later the menu track has
		// stopped and gameplay is at 1.
		Assert.Equal(0.5f, sound.menuMusic[0].volume);
		Assert.Equal(0.5f, sound.gameplayMusic[0].volume);
		EngineHost.Run(0.1f);
		Assert.False(sound.menuMusic[0].isPlaying);
		Assert.True(sound.gameplayMusic[0].isPlaying);
		Assert.Equal(1f, sound.gameplayMusic[0].volume);
	}

	[Fact]
	public void PauseShowsTheLoadingPopupUntilItsTimeIsUp()
	{
		Splash();
		GameObject fakeLoading = GameObject.Find("FakeLoading");
		GameObject popup = fakeLoading.transform.GetChild(0).gameObject;
		EngineHost.ApplicationPause(true);
		// Before it is armed, a pause shows nothing.
		Assert.False(popup.activeSelf);
		fakeLoading.SendMessage("SetShowFakeLoading");	// the native side arms it

		EngineHost.ApplicationPause(true);
		Assert.True(popup.activeSelf);
		Assert.Contains("CMSLoadingStarted()", AndroidActivity.Calls);
		EngineHost.ApplicationPause(false);
		// The popup is still up at 7.9 seconds and gone by 8.1, so its time runs out between the
		// two.
		EngineHost.Run(7.9f);
		Assert.True(popup.activeSelf);
		EngineHost.Run(0.2f);
		Assert.False(popup.activeSelf);
		Assert.Contains("CMSLoadingHidden()", AndroidActivity.Calls);

		EngineHost.ApplicationPause(true);
		fakeLoading.SendMessage("SetShowFakeLoading");
		// Arming it again while already paused shows nothing, and CMSLoadingHidden has now been
		// reported twice.
		Assert.False(popup.activeSelf);
		Assert.Equal(2, AndroidActivity.Calls.FindAll(call => call == "CMSLoadingHidden()").Count);
	}

	[Fact]
	public void LoadingPopupMovesInFrontOfEachNewSceneCamera()
	{
		Splash();
		EngineHost.RegisterScene("MainMenu", () => new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.position = new Vector3(3f, 2f, -10f));
		EngineHost.LoadScene("MainMenu");
		Transform popup = GameObject.Find("FakeLoading").transform.GetChild(0);
		// The new camera is at (3, 2, -10), yet both children are expected at (0, 0, -9): only z
		// follows the camera, one unit in front of it.
		Assert.Equal(new Vector3(0f, 0f, -9f), popup.GetChild(0).position);
		Assert.Equal(new Vector3(0f, 0f, -9f), popup.GetChild(1).position);
	}

	static SoundManager Splash()
	{
		SplashScene.Build();
		EngineHost.Frame();
		return SoundManager.Instance;
	}
}
