/*
 * Drives the end of a level through the engine host: a level is started, every offered object is
 * found, and then the finish panel's texts, the saved progress and the buttons are checked. Start
 * opens the level and registers the loading and main menu layouts. FindAll empties the level and
 * waits for the replay button. Through follows a button's scene change and returns the new level's
 * gameplay manager, which callers put in place of the old one. Each world's saved string holds one
 * points,stars pair per level, joined by #, with -1 stars for a closed level and 0 for an open one
 * not yet played.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests : EngineTest
{
	/// <summary>
	/// Evaluated on each use, so after a scene change it reads whatever controller LevelScene
	/// reports then.
	/// </summary>
	static LevelControler C => LevelScene.Controler;

	static string Scene => SceneManager.GetActiveScene().name;

	static void Click(GameObject holder) => holder.GetComponentInChildren<Button>().onClick.Invoke();

	/// <summary>
	/// Fill amount of each of the finish panel's star images in order, so 1f is a full star and 0f
	/// an empty one.
	/// </summary>
	static float[] Stars() => C.levelFinishedStars.Select(star => star.fillAmount).ToArray();

	// taps every offered object (or, in the dark of a flashlight level, presses a development build's debug key C) and waits for the finish panel's buttons
	static void FindAll(GameplayManager gameplay, bool debugKey = false)
	{
		// Set on every call, so a later call without the key also turns the development flag off
		// again.
		EngineHost.DevelopmentBuild = debugKey;
		// With nothing left to find the loop is skipped and only the wait runs, as in the first
		// test, where the objects were already tapped.
		while (gameplay.currentHiddenObjects.Count > 0)
			if (debugKey)
			{
				EngineHost.KeyDown(KeyCode.C);
				EngineHost.Frame();
				EngineHost.KeyUp(KeyCode.C);
				EngineHost.Frame();
			}
			else
				LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		// Waits up to 20 s for the replay button, then one more second before the panel's texts
		// and stars are read.
		Assert.True(EngineHost.RunUntil(() => C.finishReplayButton.activeSelf, 20f));
		EngineHost.Run(1f);
	}

	// the loading holder covers the level, the loading scene shows, then the scene named (a level until play starts)
	static GameplayManager Through(string scene)
	{
		// Checked right after the click, before any frame runs, so the covering holder has to come
		// on synchronously.
		Assert.True(C.loadingHolder.activeSelf);
		Assert.True(EngineHost.RunUntil(() => Scene == "LoadingScene", 1.5f));
		Assert.True(EngineHost.RunUntil(() => Scene == scene, 8f));
		// A level scene exists before play starts, so for a level the wait goes on until
		// gameStarted is set and the returned manager belongs to the new scene.
		if (scene == "Level")
			Assert.True(EngineHost.RunUntil(() => GameplayManager.gameStarted, 10f));
		return GameplayManager.gameplayManager;
	}

	static GameplayManager Start(int world, int level)
	{
		GameplayManager gameplay = LevelScene.Start(world, level);
		LoadingSceneLayout.Register();
		MainMenuScene.Register();
		return gameplay;
	}

	[Fact]
	public void FinishingALevelSavesItsStarsAndCoinsAndBelowThreeStarsTheNextLevelStaysClosed()
	{
		GameplayManager gameplay = Start(0, 0);
		while (gameplay.currentHiddenObjects.Count > 0)
			LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		// 0.75 s after the last find the panel is still below its place, and 0.5 s later it rests
		// at y 0.
		EngineHost.Run(0.75f);
		Assert.True(C.gameOverPanel.activeSelf);
		Assert.InRange(C.gameOverPanel.transform.localPosition.y, -1000f, -100f);
		EngineHost.Run(0.5f);
		Assert.Equal(0f, C.gameOverPanel.transform.localPosition.y);
		FindAll(gameplay);

		// Two stars for 200 points, with the next star 100 away at 300. The coins are the starting
		// 100 plus the 11 collected, saved at once. Level 1 keeps -1, so Continue stays hidden.
		Assert.Equal("200", C.gameOverScoreText.text);
		Assert.Equal("2", C.gameOverStarsCollectedText.text);
		Assert.Equal("100", C.pointsLeftForNextStar.text);
		Assert.Equal(new[] { 1f, 1f, 0f, 0f, 0f }, Stars());
		Assert.Equal("11", C.collectedCoinsText.text);
		Assert.Equal(111, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("200,2#0,-1#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));
		Assert.False(C.finishContinueButton.activeSelf);
		Assert.True(C.finishHomeButton.activeSelf);

		Assert.True(C.fillStarInterfaceHolder.activeSelf);	// the third star for 200 coins: too few
		Assert.Equal("200", C.levelFinishedFillStarPriceText.text);
		// 111 coins are below the 200 price, so the shop opens instead and the coins stay as they
		// were.
		C.fillStarButton.onClick.Invoke();
		Assert.True(C.shopPopup.activeSelf);
		Assert.Equal(111, GlobalVariables.coins);
		Click(C.shopPopup.transform.Find("Close").gameObject);
		Assert.False(C.shopPopup.activeSelf);
		Assert.True(C.gameOverPanel.activeSelf);
	}

	[Fact]
	public void ThreeStarsOpenTheNextLevelAndContinueGoesThroughTheLoadingSceneToIt()
	{
		// The saved 150 points are added to this play's 200: 350 gives three stars, and level 1's
		// -1 turns to 0.
		PlayerPrefs.SetString("StarsPoints_World0", "150,1#0,-1#0,-1#0,-1#0,-1#0,-1");
		GameplayManager gameplay = Start(0, 0);
		LevelScene.RegisterLocation(2);
		FindAll(gameplay);

		Assert.Equal("3", C.gameOverStarsCollectedText.text);
		Assert.Equal("350,3#0,0#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));
		Assert.True(C.finishContinueButton.activeSelf);
		Click(C.finishContinueButton);
		// Continue leads to level 1, whose mode is 1, with all its objects split between the shown
		// and queued lists.
		gameplay = Through("Level");
		Assert.Equal(1, GlobalVariables.selectedLevel);
		Assert.Equal(1, gameplay.gameMode);
		Assert.Equal(LevelScene.ObjectCount, gameplay.currentHiddenObjects.Count + gameplay.remainingHiddenObjectsList.Count);
	}

	[Fact]
	public void WithEnoughCoinsAStarIsFilledForItsPriceAndSaved()
	{
		// 500 saved coins plus 11 found give 511, and the 200 price leaves 311. The level's points
		// are set to 300, the third star's mark, and not added to.
		PlayerPrefs.SetInt("Coins", 500);
		GameplayManager gameplay = Start(0, 0);
		FindAll(gameplay);
		Assert.Equal(511, GlobalVariables.coins);

		C.fillStarButton.onClick.Invoke();
		Assert.Equal(311, GlobalVariables.coins);
		Assert.Equal(311, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("3", C.gameOverStarsCollectedText.text);
		EngineHost.Run(2.5f);
		Assert.Equal(new[] { 1f, 1f, 1f, 0f, 0f }, Stars());
		Assert.Equal("300,3#0,0#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));
		Assert.True(C.finishContinueButton.activeSelf);
		Assert.False(C.fillStarButton.enabled);
	}

	[Fact]
	public void ReplayPlaysTheLevelAgainAddingUpItsPointsAndHomeGoesBackToTheMainMenu()
	{
		GameplayManager gameplay = Start(0, 0);
		FindAll(gameplay);

		// The home button's Button is disabled as soon as replay is pressed. On replay the level
		// has 8 objects instead of 6, and this play's points are added to the saved 200, making
		// 500 with five stars.
		Click(C.finishReplayButton);
		Assert.False(C.finishHomeButton.GetComponentInChildren<Button>().enabled);
		gameplay = Through("Level");
		Assert.Equal(0, GlobalVariables.selectedLevel);
		Assert.Equal(8, gameplay.hiddenObjectsNumber);	// the level got harder
		Assert.False(C.gameOverPanel.activeSelf);
		FindAll(gameplay);
		Assert.Equal("500,5#0,0#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));

		// Home goes through the loading scene to the main menu, where one frame later the menu
		// music plays and the gameplay music does not.
		Click(C.finishHomeButton);
		Through("MainMenu");
		EngineHost.Frame();
		Assert.True(SoundManager.Instance.menuMusic[0].isPlaying);
		Assert.False(SoundManager.Instance.gameplayMusic[0].isPlaying);
	}

	[Fact]
	public void TheLastLevelOfAWorldOpensTheNextWorldOnlyWithTheStarsItRequires()
	{
		// The saved stars sum 3+2+1+1+1+2 = 10. Finishing level 5 with three stars raises its 2 to
		// 3, giving 11.
		PlayerPrefs.SetString("StarsPoints_World0", "300,3#200,2#200,1#200,1#200,1#400,2");
		GameplayManager gameplay = Start(0, 5);
		LevelScene.RegisterLocation(7);
		FindAll(gameplay, true);
		Assert.Equal("3", C.gameOverStarsCollectedText.text);	// 11 stars in all: world 1 needs 12
		Assert.Equal(-1, GlobalVariables.levelStars[1][0]);
		Assert.StartsWith("0,-1#", PlayerPrefs.GetString("StarsPoints_World1"));
		Assert.False(C.finishContinueButton.activeSelf);

		// Replaying gives the level four stars, 3+2+1+1+1+4 = 12, which opens world 1's first
		// level and shows Continue.
		Click(C.finishReplayButton);
		FindAll(Through("Level"), true);
		Assert.Equal("4", C.gameOverStarsCollectedText.text);
		Assert.StartsWith("0,0#", PlayerPrefs.GetString("StarsPoints_World1"));
		Assert.True(C.finishContinueButton.activeSelf);

		// The rate popup appears while the Level scene is still active. Later closes it without
		// opening any link, and the move to world 1 (mode 6) goes on.
		Click(C.finishContinueButton);	// on to world 2 level 1: the rate popup first
		Assert.True(C.ratePopup.activeSelf);
		Assert.Equal(27, PlayerPrefs.GetInt("Rate2"));
		Assert.Equal("Level", Scene);
		Click(C.ratePopup.transform.Find("Later").gameObject);
		Assert.False(C.ratePopup.activeSelf);
		Assert.Empty(EngineHost.OpenedUrls);
		gameplay = Through("Level");
		Assert.Equal(1, GlobalVariables.selectedWorld);
		Assert.Equal(6, gameplay.gameMode);
	}

	[Fact]
	public void RateNowOpensTheStorePageRemembersItAndGoesOn()
	{
		PlayerPrefs.SetString("StarsPoints_World0", "300,3#300,3#450,3#450,3#600,3#400,2");
		GameplayManager gameplay = Start(0, 5);
		LevelScene.RegisterLocation(7);
		FindAll(gameplay, true);

		// Rate opens one store link and stores the AlreadyRated value. The popup closes before the
		// loading scene and the next world's level follow.
		Click(C.finishContinueButton);
		Click(C.ratePopup.transform.Find("Rate").gameObject);
		Assert.Equal(new[] { "market://details?id=com.zenvirix.hiddenobjects" }, EngineHost.OpenedUrls);
		Assert.Equal(7, PlayerPrefs.GetInt("AlreadyRated"));
		Assert.False(C.ratePopup.activeSelf);
		Through("Level");
		Assert.Equal(1, GlobalVariables.selectedWorld);
	}

	[Fact]
	public void AFindTheDifferenceLevelWorthExactly1000ShowsItAndGivesTheScreenBack()
	{
		// The points table is read from the resources folder and registered again with basic
		// points raised from 10 to 50, so this level's score comes to exactly 1000.
		string xml = File.ReadAllText(Path.Combine(EngineHost.ResourcesRoot, "WorldLevelStarsPoints.xml"));
		EngineHost.RegisterResource("WorldLevelStarsPoints", new TextAsset(xml.Replace("<basicpoints value=\"10\"/>", "<basicpoints value=\"50\"/>")));
		PlayerPrefs.SetString("StarsPoints_World0", "300,3#300,3#450,3#450,3#600,3#600,3");
		PlayerPrefs.SetString("StarsPoints_World1", "0,0#0,0#0,-1#0,-1#0,-1#0,-1");
		PlayerPrefs.SetString("Difficulties_World1", "0,1,0,0,0,0");
		GameplayManager gameplay = Start(1, 1);
		// During play the split view halves the main camera's width, and the finish panel gives
		// back full width. The score is shown with a space between the thousands.
		Assert.Equal(0.5f, Camera.main.rect.width);
		FindAll(gameplay);

		Assert.Equal(1000, gameplay.score);
		Assert.Equal("1 000", C.gameOverScoreText.text);
		Assert.Equal("5", C.gameOverStarsCollectedText.text);
		Assert.Equal(1f, Camera.main.rect.width);
	}
}
