/*
 * Plays single levels through the engine host and checks how each mode offers its objects, scores
 * finds, gives hints, pauses and zooms. Each test starts or loads a level with LevelScene and
 * reads its controller for the UI. It drives play by taps, touches, key presses, button clicks and
 * runs of simulated time. The helpers read the offered names, find a named child button, test an
 * animator's state, compare floats within a tolerance and hold a finger still over many frames. On
 * a fresh engine coins start at 100 unless a test saves another amount first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : EngineTest
{
	/// <summary>
	/// Names of the entries under the text holder, in child order; tests sort both sides where
	/// order is not compared.
	/// </summary>
	static string[] Offered(LevelControler c) => c.hiddenObjectsHolderInterface.GetComponentsInChildren<HiddenObjectInterface>().Select(item => item.hiddenObjectText.text).ToArray();

	static Button Button(GameObject holder, string path) => holder.transform.Find(path).GetComponent<Button>();

	/// <summary>
	/// Only layer 0 is checked, and only by state name.
	/// </summary>
	static bool Playing(Animator animator, string state) => animator.GetCurrentAnimatorStateInfo(0).IsName(state);

	/// <summary>
	/// Inclusive range of expected ± within, 0.01 by default.
	/// </summary>
	static void Near(float expected, float actual, float within = 0.01f) => Assert.InRange(actual, expected - within, expected + within);

	/// <summary>
	/// Puts one finger down for a frame and keeps it stationary at the same point for the given
	/// seconds, in steps of 0.02, so 1.5 s gives about 75 frames. One more frame then runs.
	/// </summary>
	static void Hold(Vector3 screen, float seconds)
	{
		EngineHost.SetTouches(new Touch { position = screen, phase = TouchPhase.Began });
		EngineHost.Frame();
		for (float t = 0f; t < seconds; t += 0.02f)
		{
			EngineHost.SetTouches(new Touch { position = screen, phase = TouchPhase.Stationary });
			EngineHost.Frame();
		}
		EngineHost.Frame();
	}

	[Fact]
	public void AClassicLevelOffersItsObjectsByName()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;

		Assert.NotNull(GameObject.Find("SceneHolder/ObjectsHolder/Object0"));
		// An unplayed level offers six objects whose translations match the offered names. Each
		// offered object's collider is on.
		Assert.Equal(6, gameplay.hiddenObjectsNumber);
		Assert.Equal(gameplay.currentHiddenObjects.Select(o => o.translation).OrderBy(t => t), Offered(c).OrderBy(t => t));
		Assert.Contains("Apple", Offered(c).Concat(gameplay.listOfAllHiddenObjects.Select(o => o.translation)));
		Assert.True(c.textHOHolder.activeSelf);
		Assert.True(gameplay.currentHiddenObjects.All(o => o.GetComponentInChildren<BoxCollider2D>().enabled));
		// The holders of the flashlight and time attack modes do not exist in a classic level.
		Assert.Null(GameObject.Find("ScenePrefab/FlashLightHolder"));
		Assert.Null(GameObject.Find("TimeAttackTimerHolder"));
		Assert.False(GlobalVariables.isStoryMode || GlobalVariables.isMemoryGame || GlobalVariables.isScrambledWords);
		// Starting the level records it as last played and stores two comma-separated object
		// entries.
		Assert.Equal("0,0", GlobalVariables.lastPlayedWorld + "," + GlobalVariables.lastPlayedLevel);
		Assert.Equal(2, GlobalVariables.lastTwoObjects.Split(',').Length);
	}

	[Fact]
	public void PictureLevelsOfferSpritesAndSilhouettesInBlack()
	{
		GameplayManager gameplay = LevelScene.Start(0, 2);
		HiddenObjectInterface[] items = LevelScene.Controler.picturesHOHolder.GetComponentsInChildren<HiddenObjectInterface>();

		// Level 2 offers pictures: five entries showing the current objects' sprites in the same
		// order, each image 150 high.
		Assert.Equal(5, items.Length);
		Assert.Equal(gameplay.currentHiddenObjects.Select(o => o.objectSprite), items.Select(item => item.hiddenObjectImage.sprite));
		Assert.Equal(150f, items[0].hiddenObjectImage.GetComponent<RectTransform>().sizeDelta.y);

		// Level 3, loaded within the same test, offers the same sprites as silhouettes tinted
		// black.
		gameplay = LevelScene.Load(0, 3);
		items = LevelScene.Controler.silhouettesHOHolder.GetComponentsInChildren<HiddenObjectInterface>();
		Assert.Equal(gameplay.currentHiddenObjects.Select(o => o.objectSprite), items.Select(item => item.hiddenObjectImage.sprite));
		Assert.All(items, item => Assert.Equal(Color.black, item.hiddenObjectImage.color));
	}

	[Fact]
	public void AScenePartsLevelCutsPartsOfTheRenderedScene()
	{
		GameplayManager gameplay = LevelScene.Start(1, 0);
		LevelControler c = LevelScene.Controler;
		Transform parts = GameObject.Find("ScenePrefab/Canvas/GameplayPanel/ScenePartsHolder").transform;
		RawImage[] offered = c.scenePartsHOHolder.GetComponentsInChildren<HiddenObjectInterface>().Select(item => item.hiddenObjectRawImage).ToArray();

		// This level has no objects holder and no zoom; its six parts come from the scene. Each of
		// the four offered entries shows the same render texture and uv rect as its object's part,
		// so an entry is a cut of the rendered scene.
		Assert.Equal(6, parts.childCount);
		Assert.Equal("Part1", parts.GetChild(0).name);
		Assert.Null(GameObject.Find("SceneHolder/ObjectsHolder"));
		Assert.Null(Camera.main.GetComponent<CameraZoom>());
		Assert.Equal(4, offered.Length);
		for (int i = 0; i < 4; i++)
		{
			RawImage part = gameplay.currentHiddenObjects[i].GetComponentInChildren<RawImage>();
			Assert.Same(gameplay.textureRenderCamera.GetComponent<Camera>().targetTexture, part.texture);
			Assert.Equal(part.uvRect, offered[i].uvRect);
			Assert.Same(part.texture, offered[i].texture);
		}
	}

	[Fact]
	public void FindTheDifferenceSplitsTheScreenAndCountsFinds()
	{
		Random.InitState(1);	// a draw with an object in the lower middle of the left view
		GameplayManager gameplay = LevelScene.Start(1, 1);
		LevelControler c = LevelScene.Controler;

		// The main camera covers half the screen and a second camera sits at the same position.
		// The objects' sprites use layer 9 or 10, and no offered list is built at all.
		Assert.Equal(0.5f, Camera.main.rect.width);
		Assert.Equal(Camera.main.transform.position, gameplay.findTheDifferenceCamera.transform.position);
		Assert.Equal(4, gameplay.currentHiddenObjects.Count);
		Assert.All(gameplay.currentHiddenObjects, o => Assert.Contains(o.transform.Find("AnimationHolder/ObjectSprite").gameObject.layer, new[] { 9, 10 }));
		Assert.Equal("/4", c.findTheDifferenceRequirementText.text);
		Assert.Empty(Object.FindObjectsOfType(typeof(HiddenObjectInterface)));

		// The tap picks an object right of 30% of the width and in the lower half. One find sets
		// the counter to 1 against the /4 total, removes the object from the current list and
		// turns on two markers from the pool.
		LevelScene.Tap(gameplay.currentHiddenObjects.First(o => LevelScene.ScreenPoint(o).x > Screen.width * 0.3f && LevelScene.ScreenPoint(o).y < Screen.height / 2));
		Assert.Equal("1", c.findTheDifferenceText.text);
		Assert.Equal(3, gameplay.currentHiddenObjects.Count);
		Assert.True(Playing(c.hitGraphicsPool[0].GetComponentInChildren<Animator>(), "ObjectCorrectHit"));
		Assert.True(c.findTheDifferencePool[0].activeSelf && c.findTheDifferencePool[1].activeSelf);
	}

	[Fact]
	public void QuickFindsScoreWithTheMultiplierAndTheNextObjectIsOffered()
	{
		PlayerPrefs.SetString("Difficulties_World0", "1,0,0,0,0,0");	// played once: eight objects, six offered
		Random.InitState(1);	// a draw offering an object in the lower middle
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		ObjectProperties first = gameplay.currentHiddenObjects.First(o => o.transform.position.y < 0f && Mathf.Abs(o.transform.position.x) < 4f);
		ObjectProperties second = gameplay.currentHiddenObjects.First(o => o != first), next = gameplay.remainingHiddenObjectsList[0];

		// The first find uses multiplier 1: 10 points and 1 coin, with a popup showing 1 and 10.
		// The first queued object joins the current ones and reaches the offered list within a
		// second.
		LevelScene.Tap(first);
		Assert.Equal(10, gameplay.score);
		Assert.Equal(1, gameplay.coinsCollected);
		Assert.DoesNotContain(first, gameplay.currentHiddenObjects);
		Assert.Contains(next, gameplay.currentHiddenObjects);
		ObjectHitHolderInterface popup = c.hitGraphicsPool[0].GetComponent<ObjectHitHolderInterface>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("1", popup.XTextHolder.text);
		Assert.Equal("10", popup.pointsNumberTextHolder.text);
		Assert.True(Playing(popup.GetComponentInChildren<Animator>(), "ObjectCorrectHit"));
		Assert.True(SoundManager.Instance.soundCorrect.isPlaying);
		EngineHost.Run(1f);
		Assert.Contains(next.translation, Offered(c));
		Assert.DoesNotContain(first.translation, Offered(c));

		// A second find soon after doubles: 10 × 2 = 20 points and 2 coins, for 30 and 3 in all.
		// The next popup from the pool shows 2.
		LevelScene.Tap(second);
		Assert.Equal(30, gameplay.score);
		Assert.Equal(3, gameplay.coinsCollected);
		Assert.Equal("2", c.hitGraphicsPool[1].GetComponent<ObjectHitHolderInterface>().XTextHolder.text);
	}

	[Fact]
	public void AMissShowsTheMissPopupAndManyQuickMissesPauseTheGame()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		// An object that exists but is not offered counts as a miss and scores nothing.
		ObjectProperties notOffered = gameplay.listOfAllHiddenObjects.First(o => !gameplay.currentHiddenObjects.Contains(o));

		LevelScene.Tap(notOffered);
		Assert.True(c.missGraphicsPool[0].activeSelf);
		Assert.True(SoundManager.Instance.soundWrong.isPlaying);
		Assert.Equal(0, gameplay.score);
		// Five more misses at the world origin's screen point; the pause comes after more than 9 s
		// and no later than 10.5 s, with the pause panel open.
		for (int i = 0; i < 5; i++)
			LevelScene.Tap(LevelScene.ScreenPoint(Vector3.zero));
		EngineHost.Run(9f);
		Assert.False(gameplay.gamePaused);
		EngineHost.Run(1.5f);
		Assert.True(gameplay.gamePaused);
		Assert.True(c.pausePanel.activeSelf);
	}

	[Fact]
	public void AHintTakesCoinsAndShowsWhereAnObjectIs()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		// After 3 s the hint meter is about half full.
		EngineHost.Run(3f);
		Near(0.5f, c.hintProgressImage.fillAmount, 0.02f);

		// The hint takes 20 of the starting 100 coins, saved at once, and points at one of the
		// offered objects.
		c.hintButton.onClick.Invoke();
		Animator hint = c.hintHolder.transform.GetChild(0).GetComponent<Animator>();
		ObjectProperties hinted = gameplay.hintedGameObject;
		Assert.Contains(hinted, gameplay.currentHiddenObjects);
		Assert.Equal(80, GlobalVariables.coins);
		Assert.Equal(80, PlayerPrefs.GetInt("Coins"));
		Assert.True(Playing(hint, "HintActive"));
		// The marker's anchored position is the pivot's viewport point mapped onto a 1920 × 1080
		// canvas centred at zero: a viewport x of 0.75 gives 0.75 × 1920 − 960 = 480.
		Vector3 view = Camera.main.WorldToViewportPoint(hinted.transform.Find("AnimationHolder/Pivot").position);
		Vector2 shown = c.hintHolder.GetComponent<RectTransform>().anchoredPosition;
		Near(view.x * 1920f - 960f, shown.x);
		Near(view.y * 1080f - 540f, shown.y);

		// Pressing again while a hint is shown costs nothing. Finding the hinted object clears the
		// index to -1 and returns the marker to idle.
		c.hintButton.onClick.Invoke();
		Assert.Equal(80, GlobalVariables.coins);
		LevelScene.Tap(hinted);
		Assert.Equal(-1, gameplay.hintedObjectIndex);
		Assert.True(Playing(hint, "HintIdle"));
	}

	[Fact]
	public void TooFewCoinsForAHintOpenTheShopOrTheWatchVideoPanel()
	{
		PlayerPrefs.SetInt("Coins", 10);
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;

		// 10 coins are below a hint's price, so the shop opens and pauses the game, with coins and
		// hinted index unchanged. Closing the shop resumes play.
		c.hintButton.onClick.Invoke();
		Assert.True(c.shopPopup.activeSelf);
		Assert.True(gameplay.gamePaused);
		Assert.Equal(10, GlobalVariables.coins);
		Assert.Equal(-1, gameplay.hintedObjectIndex);
		Button(c.shopPopup, "Close").onClick.Invoke();
		Assert.False(c.shopPopup.activeSelf);
		Assert.False(gameplay.gamePaused);

		GlobalVariables.hasInapps = false;	// a build whose level table sells no coins
		c.hintButton.onClick.Invoke();
		// Without in-app coins the watch video panel opens instead, and it also pauses.
		Assert.True(c.watchVideoPanel.activeSelf);
		Assert.True(gameplay.gamePaused);
		Assert.Equal(10, GlobalVariables.coins);
	}

	[Fact]
	public void PauseStopsTheBonusBarAndResumeGoesOnWithTheTimeItHadLeft()
	{
		PlayerPrefs.SetString("Difficulties_World0", "1,0,0,0,0,0");
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		// The first find comes after 10 s, and the game is paused a second later.
		EngineHost.Run(10f);
		LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		EngineHost.Run(1f);

		c.pauseButton.GetComponent<Button>().onClick.Invoke();
		EngineHost.Run(0.5f);
		// While paused the scene holder is gone and the bonus bar is hidden. Escape resumes after
		// 10 s of pause, and the scene comes back.
		Assert.True(gameplay.gamePaused);
		Assert.True(c.pausePanel.activeSelf);
		Assert.Null(GameObject.Find("SceneHolder"));
		Assert.False(c.bonusPointsTimeBar.gameObject.activeInHierarchy);
		EngineHost.Run(10f);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		EngineHost.KeyUp(KeyCode.Escape);
		EngineHost.Run(0.5f);
		Assert.False(gameplay.gamePaused);
		Assert.False(c.pausePanel.activeSelf);
		Assert.NotNull(GameObject.Find("SceneHolder/ObjectsHolder"));
		Assert.True(c.bonusPointsTimeBar.gameObject.activeInHierarchy);

		// 2.5 s after resuming, the bonus progress shows with the points bar between 0.7 and 0.95,
		// so the paused time did not use up the window. A tap a second later brings the score to
		// 20.
		EngineHost.Run(2.5f);
		Assert.True(c.bonusProgressHolder.activeSelf);
		Assert.InRange(c.pointsBarHolder.GetComponent<Image>().fillAmount, 0.7f, 0.95f);
		EngineHost.Run(1f);
		LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		Assert.Equal(20, gameplay.score);

		// A pause of the application and its return leave the game paused with the pause panel
		// open.
		EngineHost.ApplicationPause(true);
		EngineHost.ApplicationPause(false);
		Assert.True(gameplay.gamePaused);
		Assert.True(c.pausePanel.activeSelf);
	}

	[Fact]
	public void AfterAResumeTheBonusBarShrinksOnAndASecondPauseKeepsTheTimeLeft()
	{
		PlayerPrefs.SetString("Difficulties_World0", "1,0,0,0,0,0");
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		LayoutElement bar = c.bonusPointsTimeBar.GetComponent<LayoutElement>();
		Button pause = c.pauseButton.GetComponent<Button>(), resume = c.continueButtonHolder.GetComponent<Button>();
		// The first find opens a bonus window, and 1.5 s into it the game is paused.
		LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		EngineHost.Run(1.5f);
		pause.onClick.Invoke();
		EngineHost.Run(3f);
		// While paused the bar keeps its width of about 1015. Two seconds after resume it is about
		// 435, shrinking about 290 per second.
		Near(1015f, bar.minWidth, 15f);
		resume.onClick.Invoke();
		EngineHost.Run(2f);
		Near(435f, bar.minWidth, 15f);
		pause.onClick.Invoke();	// paused again in the resumed window
		EngineHost.Run(3f);
		resume.onClick.Invoke();
		EngineHost.Run(0.5f);

		LevelScene.Tap(gameplay.currentHiddenObjects[0]);	// the second quick find opens a new window
		// 30 = 10 + 20 with the second find's multiplier of 2, although two 3 s pauses fell in the
		// window.
		Assert.Equal(30, gameplay.score);
		EngineHost.Run(1f);
		pause.onClick.Invoke();
		EngineHost.Run(3f);
		resume.onClick.Invoke();
		EngineHost.Run(3f);
		LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		// 60 = 30 + 30, a multiplier of 3, with 7 s since the second find, 3 of them paused.
		Assert.Equal(60, gameplay.score);	// the third quick find
	}

	[Fact]
	public void TimeAttackCountsDownToGameOverWhileOtherModesCountUp()
	{
		GameplayManager gameplay = LevelScene.Start(0, 1);
		LevelControler c = LevelScene.Controler;
		Text clock = c.timeAttackTimerHolder.timer;

		Assert.Null(GameObject.Find("TimerHolder"));
		// A time attack level keeps all its objects in the current and queued lists and has no
		// count-up timer.
		Assert.Equal(LevelScene.ObjectCount, gameplay.currentHiddenObjects.Count + gameplay.remainingHiddenObjectsList.Count);
		// The countdown starts at 01:57 and loses a minute over 60 s of 0.1 s frames. After 58 s
		// more play is still running; one more second reaches 00:00, ends play and shows the game
		// over panel.
		Assert.Equal("01:57", clock.text);
		EngineHost.Run(60f, 0.1f);
		Assert.Equal("00:57", clock.text);
		EngineHost.Run(58f, 0.1f);
		Assert.False(c.gameOverPanel.activeSelf);
		EngineHost.Run(1f, 0.1f);
		Assert.Equal("00:00", clock.text);
		Assert.False(GameplayManager.gameStarted);
		Assert.True(c.gameOverPanel.activeSelf);

		// A classic level loaded afterwards counts up: 00:02 right after loading and 00:05 three
		// seconds later.
		LevelScene.Load(0, 0);
		Assert.Equal("00:02", LevelScene.Controler.timerHolder.GetComponent<Timer>().timer.text);
		EngineHost.Run(3f);
		Assert.Equal("00:05", LevelScene.Controler.timerHolder.GetComponent<Timer>().timer.text);
	}

	[Fact]
	public void PinchZoomsWithinBoundsAZoomedViewPansAndAHintZoomsOut()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		Camera camera = Camera.main;

		// A drag while zoomed out leaves the camera at x 0. A pinch of -20 keeps the starting
		// size, and one of 20 over ten steps stops at size 2.5 and marks the view zoomed in.
		LevelScene.Drag(new Vector2(900f, 500f), new Vector2(1100f, 500f));
		Assert.Equal(0f, camera.transform.position.x);
		LevelScene.Pinch(-20f, 5);
		Assert.Equal(LevelScene.CameraSize, camera.orthographicSize);
		Assert.False(gameplay.isZoomedIn);
		LevelScene.Pinch(20f, 10);
		Assert.Equal(2.5f, camera.orthographicSize);
		Assert.True(gameplay.isZoomedIn);
		Assert.False(gameplay.isZooming);
		LevelScene.Drag(new Vector2(900f, 500f), new Vector2(1000f, 500f));
		Assert.InRange(camera.transform.position.x, -0.6f, -0.47f);	// the drag's 0.46 and a glide on the same way

		// The hint does not charge at once: coins are still 100 on the click and 80 a second
		// later, once the view has zoomed back to the starting size.
		LevelScene.Controler.hintButton.onClick.Invoke();
		Assert.Equal(100, GlobalVariables.coins);
		EngineHost.Run(1f);
		Near(LevelScene.CameraSize, camera.orthographicSize);
		Assert.Equal(80, GlobalVariables.coins);

		// two fingers that stop moving stop the zoom
		Touch left = new Touch { position = new Vector2(740f, 540f), deltaPosition = new Vector2(-20f, 0f), phase = TouchPhase.Moved };
		// Two fingers spreading 20 px each within one frame zoom partway out, to a size between 4
		// and 5.
		Touch right = new Touch { position = new Vector2(1180f, 540f), deltaPosition = new Vector2(20f, 0f), phase = TouchPhase.Moved };
		EngineHost.SetTouches(left, right);
		EngineHost.Frame();
		float size = camera.orthographicSize;
		Assert.InRange(size, 4f, 5f);
		left.deltaPosition = right.deltaPosition = Vector2.zero;
		left.phase = right.phase = TouchPhase.Stationary;
		EngineHost.SetTouches(left, right);
		EngineHost.Run(0.1f);
		Assert.Equal(size, camera.orthographicSize);
	}

	[Fact]
	public void InFlashlightModeTheLightFollowsTheFingerAndOnlyObjectsInItCount()
	{
		GameplayManager gameplay = LevelScene.Start(0, 5);
		FlashLightControler light = gameplay.flashLightHolder.transform.GetChild(0).GetComponent<FlashLightControler>();
		ObjectProperties target = gameplay.currentHiddenObjects[0];
		Assert.Equal(gameplay.currentHiddenObjects.Select(o => o.translation).OrderBy(t => t), Offered(LevelScene.Controler).OrderBy(t => t));

		// A tap while the target is outside the light scores nothing. Holding a finger a fifth of
		// the screen height below the target for 1.5 s brings it inside the light, and the same
		// tap then scores 10.
		LevelScene.Tap(target);
		Assert.Equal(0, gameplay.score);
		Hold(LevelScene.ScreenPoint(target) - new Vector3(0f, Screen.height / 5, 0f), 1.5f);
		Assert.Contains(target, light.objectsInsideFlashlight);
		LevelScene.Tap(target);
		Assert.Equal(10, gameplay.score);

		// A hint moves the light onto the hinted object's x and y within 2 s and leaves the
		// dragging speed at 10.
		LevelScene.Controler.hintButton.onClick.Invoke();
		EngineHost.Run(2f);
		Assert.Equal((Vector2)gameplay.hintedGameObject.transform.position, (Vector2)light.transform.position);
		Assert.Equal(10f, light.draggingSpeed);
	}

	[Fact]
	public void AStoryBeforeAFlashlightLevelHidesThePlayAndItsEndBringsItBack()
	{
		LevelScene.Splash();
		GlobalVariables.storyLevelXmls[0][5] = "Story1.xml";	// the level table puts a story before this level
		GameplayManager gameplay = LevelScene.Load(0, 5);
		LevelControler c = LevelScene.Controler;

		gameplay.DisableNotStoryElements();	// as the story canvas does while it shows
		Assert.False(gameplay.flashLightHolder.activeSelf);
		Assert.False(c.hintButtonAnimator.gameObject.activeSelf);
		gameplay.EnableElementsAcordingToGameplay();	// and when it ends
		// Two seconds after the story ends no story canvas is left, and the flashlight, hint
		// button and text list are shown again.
		EngineHost.Run(2f);
		Assert.Null(GameObject.Find("StoryCanvas"));
		Assert.True(gameplay.flashLightHolder.activeSelf);
		Assert.True(c.hintButtonAnimator.gameObject.activeSelf);
		Assert.True(c.textHOHolder.activeSelf);
	}

	[Fact]
	public void AStoryEndBringsThePlayBackInALayoutWithoutTheHintButtonAnimator()
	{
		LevelScene.Splash();
		GlobalVariables.storyLevelXmls[0][5] = "Story1.xml";
		GameplayManager gameplay = LevelScene.Load(0, 5);
		// With the controller's hint button animator cleared, restoring the play still shows the
		// flashlight.
		LevelScene.Controler.hintButtonAnimator = null;
		gameplay.DisableNotStoryElements();
		gameplay.EnableElementsAcordingToGameplay();
		Assert.True(gameplay.flashLightHolder.activeSelf);
	}

	[Fact]
	public void TextsComeFromTheLanguageFileAndAJumbledWordHintCostsHalf()
	{
		GameplayManager gameplay = LevelScene.Start(0, 4);
		LevelControler c = LevelScene.Controler;

		// The interface texts are taken from the language file.
		Assert.Equal("PAUSE", c.pauseText.text);
		Assert.Equal("Shop", c.shopShopText.text);
		Assert.Equal("Go!", c.goText.text);
		Assert.True(GlobalVariables.isScrambledWords);
		// Each object's translation is its word from the language file. Its anagram differs from
		// it but has the same letters, compared upper-case and sorted.
		Assert.All(gameplay.listOfAllHiddenObjects, o =>
		{
			Assert.Equal(LanguageManager.Instance.words[o.translationIndex], o.translation);
			Assert.NotEqual(o.translation, o.anagram);
			Assert.Equal(o.translation.ToUpper().OrderBy(ch => ch), o.anagram.ToUpper().OrderBy(ch => ch));
		});
		Assert.Equal(gameplay.currentHiddenObjects.Select(o => o.anagram).OrderBy(t => t), Offered(c).OrderBy(t => t));

		// A hint in a jumbled word level costs 10, half the usual 20. Within 0.3 s the offered
		// entry shows the solved word in place of its anagram.
		c.hintButton.onClick.Invoke();
		Assert.Equal(90, GlobalVariables.coins);
		EngineHost.Run(0.3f);
		Assert.Contains(gameplay.hintedGameObject.translation, Offered(c));
		Assert.DoesNotContain(gameplay.hintedGameObject.anagram, Offered(c));
	}

	[Fact]
	public void AJumbledWordHintedWithNothingQueuedIsClearedWhenFound()
	{
		PlayerPrefs.SetInt("Coins", 35);
		GameplayManager gameplay = LevelScene.Start(0, 4);	// six words, all offered: nothing queued
		LevelControler c = LevelScene.Controler;
		Animator hint = c.hintHolder.transform.GetChild(0).GetComponent<Animator>();
		Assert.Empty(gameplay.remainingHiddenObjectsList);

		c.hintButton.onClick.Invoke();	// the word is solved
		EngineHost.Run(0.3f);
		c.hintButton.onClick.Invoke();	// then shown where it is
		Assert.True(Playing(hint, "HintActive"));
		LevelScene.Tap(gameplay.hintedGameObject);
		Assert.Equal(-1, gameplay.hintedObjectIndex);
		Assert.True(Playing(hint, "HintIdle"));

		c.hintButton.onClick.Invoke();	// the next hint
		Assert.NotEqual(-1, gameplay.hintedObjectIndex);
		// 5 coins remain, fewer than a hint costs, so the next press opens the shop.
		Assert.Equal(5, GlobalVariables.coins);
		EngineHost.Run(0.3f);
		c.hintButton.onClick.Invoke();
		Assert.True(c.shopPopup.activeSelf);
	}

	[Fact]
	public void MusicAndSoundOffSilenceAmbientAndIdleSoundsAndOnPlaysThemAgain()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		AudioSource birds = GameObject.Find("SceneHolder/AmbientSoundsHolder/Birds").GetComponent<AudioSource>();
		AudioSource ticking = GameObject.Find("SceneHolder/ObjectsHolder/Object0/AnimationHolder/AudioHolder").GetComponent<AudioSource>();
		EngineHost.Run(1f);
		Assert.True(birds.isPlaying && ticking.isPlaying);

		// Each pass pauses, toggles music and sound, resumes and waits 6 s. The first pass turns
		// both off, saving MusicOn 0 and stopping the birds and the object's audio; the second
		// turns them on again, so the pass index is the expected value.
		for (int toggle = 0; toggle < 2; toggle++)
		{
			c.pauseButton.GetComponent<Button>().onClick.Invoke();
			EngineHost.Run(0.5f);
			Button(c.pauseButtonsHolder, "MusicToggle").onClick.Invoke();
			Button(c.pauseButtonsHolder, "SoundToggle").onClick.Invoke();
			c.continueButtonHolder.GetComponent<Button>().onClick.Invoke();
			EngineHost.Run(6f);
			Assert.Equal(toggle, PlayerPrefs.GetInt("MusicOn"));
			Assert.Equal(toggle == 1, birds.isPlaying);
			Assert.Equal(toggle == 1, ticking.isPlaying);
		}
	}

	[Fact]
	public void OnAmazonTheHintMeterGoesOnAfterAPauseWithTheTimeItHadLeft()
	{
		AndroidActivity.AmazonStore = true;
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		Image meter = c.hintHolder.transform.GetChild(1).GetComponent<Image>();
		// After 10 s one hint is available. Using it restarts the meter, which reads about 0.2
		// after 2 s, so it fills over about 10 s.
		EngineHost.Run(10f);
		Assert.Equal(1, gameplay.hintValue);
		c.hintButton.onClick.Invoke();
		EngineHost.Run(2f);
		c.pauseButton.GetComponent<Button>().onClick.Invoke();
		float filled = meter.fillAmount;
		Near(0.2f, filled, 0.02f);
		// Five paused seconds leave the meter where it was.
		EngineHost.Run(5f);
		c.continueButtonHolder.GetComponent<Button>().onClick.Invoke();
		EngineHost.Frame();
		Near(filled, meter.fillAmount, 0.02f);
		EngineHost.Run(2f);
		c.pauseButton.GetComponent<Button>().onClick.Invoke();	// paused again while the meter fills on
		EngineHost.Run(5f);
		c.continueButtonHolder.GetComponent<Button>().onClick.Invoke();
		// Running time since the hint is 2 + 2 + 5.5 = 9.5 s, so the meter is just under full, and
		// at 10 s it is full.
		EngineHost.Run(5.5f);
		Assert.InRange(meter.fillAmount, 0.9f, 0.99f);
		EngineHost.Run(0.5f);
		Assert.Equal(1f, meter.fillAmount);
	}
}
