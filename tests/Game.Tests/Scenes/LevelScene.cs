using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

// The Level scene as Unity holds it: cameras, the UI canvas with its MenuManager, the LevelControler with its
// references, the GameplayManager with its inspector fields, and the location prefab Resources "Level<n>/SceneHolder".
public static class LevelScene
{
	/// <summary>
	/// Holds for any i in 0..11: i % 6 picks the column and i &lt; 6 the row, so Object0 is at (-5,
	/// 2) and Object11 at (5, -2).
	/// </summary>
	public const int ObjectCount = 12;	// hidden objects in the location: two rows of six, 2 units apart
	public const float CameraSize = 5.1f;

	public static GameplayManager Gameplay => GameplayManager.gameplayManager;
	public static LevelControler Controler => LevelControler.Instance;

	// Starts the persistent managers (sound and music on, tutorials seen unless asked) and then the level.
	public static GameplayManager Start(int world, int level, bool tutorialsDone = true)
	{
		// The splash comes first so that the SoundManager whose clips Sounds sets already exists
		// when the level starts.
		Splash(tutorialsDone);
		return Load(world, level);
	}

	public static void Splash(bool tutorialsDone = true)
	{
		// Marking every mode's tutorial completed lets a level start without a tutorial step; pass
		// false to keep them.
		if (tutorialsDone)
			foreach (string mode in new[] { "Regular", "TimeAttack", "Pictures", "Silhouettes", "Anagram", "Flashlight", "SceneParts", "FindTheDifference", "MosaicGame", "MemoryGame" })
				PlayerPrefs.SetInt("TutorialCompleted" + mode, 1);
		PlayerPrefs.SetInt("SoundOn", 1);
		PlayerPrefs.SetInt("MusicOn", 1);
		// The prefs are written before the splash is built, so anything reading them while it
		// starts sees them.
		SplashScene.Build();
		// This runs after Build because SoundManager.Instance is only looked up once the splash
		// exists.
		Sounds(SoundManager.Instance);
		// One frame lets the splash objects run their first update before a level is loaded.
		EngineHost.Frame();
	}

	// Selects the level as the main menu does, loads "Level" and runs until play starts.
	public static GameplayManager Load(int world, int level)
	{
		// These globals must all be set before LoadScene, because the level reads them as it
		// starts.
		GlobalVariables.selectedWorld = world;
		GlobalVariables.selectedLevel = level;
		// Mode and location come from the same world/level tables the game uses, so an
		// out-of-range world or level throws here, before any loading.
		GlobalVariables.gameMode = GlobalVariables.levelTypes[world][level];
		GlobalVariables.locationIndex = GlobalVariables.levelLocations[world][level];
		Register();
		// The location is registered only after locationIndex is set, so the prefab is registered
		// under the name that index gives.
		RegisterLocation(GlobalVariables.locationIndex);
		EngineHost.LoadScene("Level");
		// Gives up waiting after 10 seconds; the manager is returned whether or not play has
		// started.
		EngineHost.RunUntil(() => GameplayManager.gameStarted, 10f);
		return Gameplay;
	}

	// a further location prefab in Resources, for a level reached from this one
	public static void RegisterLocation(int location) => EngineHost.RegisterResource("Level" + location + "/SceneHolder", LocationPrefab());

	public static GameObject LocationPrefab() => EngineHost.Prefab(Location);

	// the scene's layout and its animator controllers, for the next load of "Level"
	public static void Register()
	{
		Animations();
		// Animations are registered before the scene, so the lengths are already in place when its
		// animators first play.
		EngineHost.RegisterScene("Level", Build);
	}

	// the animator controllers' state lengths and exit-time transitions the scripts wait for
	static void Animations()
	{
		EngineHost.AnimationLengths["InLeftOutRightPanel"] = 0.5f;
		EngineHost.AnimationTransitions["InLeftOutRightPanel"] = "RightPanelIdle";
		EngineHost.AnimationLengths["ToStoryMode"] = 0.5f;
		EngineHost.AnimationTransitions["ToStoryMode"] = "RightPanelIdle";
		EngineHost.AnimationLengths["GamePanelIn"] = 0.5f;
		EngineHost.AnimationLengths["ReadyGo"] = 0.1f;	// played at speed 0.1: one second
		EngineHost.AnimationTransitions["ReadyGo"] = "ReadyGoNothing";
	}

	// the Splash SoundManager's gameplay effects
	static void Sounds(SoundManager sound)
	{
		sound.soundCorrect = SplashScene.Audio(sound, "Correct", 0.5f);
		sound.soundWrong = SplashScene.Audio(sound, "Wrong", 0.5f);
		sound.soundHintClicked = SplashScene.Audio(sound, "HintClicked", 0.5f);
		sound.soundStarMinus = SplashScene.Audio(sound, "StarMinus", 0.5f);
		sound.soundLastFiveSeconds = SplashScene.Audio(sound, "LastFiveSeconds", 5f);
		sound.soundAddCoins = SplashScene.Audio(sound, "AddCoins", 0.5f);
		sound.soundWinStar = SplashScene.Audio(sound, "WinStar", 0.5f);
		sound.buttonArriveLevelFinish = SplashScene.Audio(sound, "ButtonArrive", 0.3f);
		sound.soundReadyGoCountdown = SplashScene.Audio(sound, "ReadyGoCountdown", 3f);
	}

	// where a world point shows on the screen through the main camera
	public static Vector3 ScreenPoint(Vector3 world) => Camera.main.WorldToScreenPoint(world);

	/// <summary>
	/// This aims at the ObjectSprite child's position, which is where the object's sprite is drawn.
	/// </summary>
	public static Vector3 ScreenPoint(ObjectProperties hidden) => ScreenPoint(hidden.transform.Find("AnimationHolder/ObjectSprite").position);

	// a finger's tap: down in one frame, up in the next (Unity's touch also drives the mouse)
	public static void Tap(Vector3 screen)
	{
		// Touch and mouse are both set, so a script reading either input sees the press. Down and
		// up come in separate frames, so each is seen once.
		EngineHost.SetTouches(new Touch { position = screen, phase = TouchPhase.Began });
		EngineHost.MouseDown(screen);
		EngineHost.Frame();
		EngineHost.SetTouches(new Touch { position = screen, phase = TouchPhase.Ended });
		EngineHost.MouseUp(screen);
		EngineHost.Frame();
	}

	public static void Tap(ObjectProperties hidden) => Tap(ScreenPoint(hidden));

	// two fingers moving apart (step > 0) or together, then lifted
	public static void Pinch(float step, int frames)
	{
		// With frames + 1 steps, the last step is the lift. If frames is 0 the only step is Began,
		// so the fingers are never lifted.
		for (int i = 0; i <= frames; i++)
		{
			// The fingers start 400 px apart about the centre of a 1920x1080 screen, and each step
			// widens the gap by 2 * step. For example, step 10 over 5 frames ends 500 px apart.
			float half = 200f + step * i;
			// On the Began step neither finger has moved yet, so its delta is zero.
			Vector2 delta = new Vector2(i == 0 ? 0f : step, 0f);
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == frames ? TouchPhase.Ended : TouchPhase.Moved;
			// The two deltas are opposite, so the midpoint stays at (960, 540) while the distance
			// changes.
			EngineHost.SetTouches(new Touch { position = new Vector2(960f - half, 540f), deltaPosition = -delta, phase = phase }, new Touch { position = new Vector2(960f + half, 540f), deltaPosition = delta, phase = phase });
			EngineHost.Frame();
		}
		// Runs one more second after the lift.
		EngineHost.Run(1f);
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		EngineHost.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
		EngineHost.Frame();
		// The whole movement is reported in one Moved frame, with the delta covering from→to.
		EngineHost.SetTouches(new Touch { position = to, deltaPosition = to - from, phase = TouchPhase.Moved });
		EngineHost.Frame();
		EngineHost.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
		EngineHost.Frame();
		// Runs half a second after the lift.
		EngineHost.Run(0.5f);
	}

	static void Build()
	{
		Camera main = NewCamera("Main Camera");
		main.tag = "MainCamera";
		main.gameObject.AddComponent<Animator>();
		// The cap equals CameraSize, so zoom starts at its maximum.
		main.gameObject.AddComponent<CameraZoom>().maxCameraSize = CameraSize;
		Camera second = NewCamera("SecondCamera");
		// This viewport covers the right half of the screen.
		second.rect = new Rect(0.5f, 0f, 0.5f, 1f);
		Camera textureCamera = NewCamera("TextureRenderCamera");
		// The 24 is the depth-buffer bits, and the texture matches the 1920x1080 screen used by
		// the touch helpers.
		textureCamera.targetTexture = new RenderTexture(1920, 1080, 24);
		new GameObject("EventSystem").AddComponent<EventSystem>();

		GameObject scene = new GameObject("ScenePrefab");
		GameObject canvas = Node(scene, "Canvas");
		canvas.AddComponent<Canvas>();
		canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920f, 1080f);
		// For example, 2 * 5.1 / 1080 ≈ 0.00944 world units per pixel, so 1080 px span 10.2 units.
		canvas.transform.localScale = Vector3.one * (2f * CameraSize / 1080f);	// a camera-space canvas: 1080 px over the view's height
		MenuManager menu = canvas.AddComponent<MenuManager>();
		GameObject panel = Node(canvas, "GameplayPanel");
		panel.AddComponent<Animator>();
		Node(panel, "ScenePartsHolder");

		LevelControler c = new GameObject("LevelControler").AddComponent<LevelControler>();
		GameplayManager g = new GameObject("GameplayManager").AddComponent<GameplayManager>();
		// Both managers are given the one MenuManager on this canvas.
		c.menuManager = g.menuManager = menu;
		c.interfaceCamera = NewCamera("InterfaceCamera");
		c.pauseButton = Wire(Add<Button>(panel, "PauseButton"), g.PauseGame).gameObject;

		GameObject bar = Node(panel, "BonusBar");
		Add<LayoutElement>(bar, "Space");
		c.bonusPointsTimeBar = Add<Image>(bar, "BonusPointsTimeBar");
		c.bonusPointsTimeBar.gameObject.AddComponent<LayoutElement>();
		Node(c.bonusPointsTimeBar.gameObject, "Glow").SetActive(false);
		Add<ParticleSystem>(c.bonusPointsTimeBar.gameObject, "Particles");
		c.bonusProgressHolder = Node(panel, "BonusProgress");
		c.pointsBarHolder = Add<Image>(c.bonusProgressHolder, "PointsBar").gameObject;

		c.hintButtonAnimator = Add<Animator>(panel, "HintButtonHolder");
		c.hintButtonAnimator.gameObject.AddComponent<Button>();
		c.hintButton = Add<Button>(c.hintButtonAnimator.gameObject, "HintButton");
		c.hintButtonIcon = Add<Image>(c.hintButton.gameObject, "Icon");
		c.hintButtonBackground = Add<Image>(c.hintButton.gameObject, "Background");
		c.hintProgressImage = Add<Image>(c.hintButton.gameObject, "Progress");
		c.hintHolder = Hints(panel, "HintHolder");
		c.findTheDifferenceHintHolder = Hints(panel, "FindTheDifferenceHintHolder");

		c.textHOHolder = Node(panel, "HiddenObjectsTextHolder");
		c.picturesHOHolder = Node(panel, "HiddenObjectsPicturesHolder");
		c.silhouettesHOHolder = Node(panel, "HiddenObjectsSilhouettesHolder");
		c.scenePartsHOHolder = Node(panel, "HiddenObjectsScenePartsHolder");
		// All four list holders start hidden.
		foreach (GameObject holder in new[] { c.textHOHolder, c.picturesHOHolder, c.silhouettesHOHolder, c.scenePartsHOHolder })
			holder.SetActive(false);
		c.textHOInterfacePrefab = ListItem("TextHiddenObject");
		c.picturesHOInterfacePrefab = ListItem("PictureHiddenObject");
		c.silhouettesHOInterfacePrefab = ListItem("SilhouetteHiddenObject");
		c.scenePartsHOInterfacePrefab = ListItem("ScenePartHiddenObject");
		c.scenePartPrefab = EngineHost.Prefab(ScenePart);

		c.timerHolder = NewTimer(panel, "TimerHolder", false).gameObject;
		c.timeAttackTimerHolder = NewTimer(panel, "TimeAttackTimerHolder", true);
		c.findTheDifferenceFrameHolder = Node(panel, "FindTheDifferenceFrame");
		c.findTheDifferenceText = Add<Text>(c.findTheDifferenceFrameHolder, "Found");
		c.findTheDifferenceRequirementText = Add<Text>(c.findTheDifferenceFrameHolder, "Required");
		c.findTheDifferenceBonusProgressImage = Add<Image>(c.findTheDifferenceFrameHolder, "BonusProgress");
		c.findTheDifferenceBonusProgressImage.gameObject.AddComponent<LayoutElement>();
		c.bonusProgressFindTheDifferenceHolder = Node(c.findTheDifferenceFrameHolder, "BonusProgressHolder");
		// Pool sizes: 8 difference markers, 5 hit popups and 5 miss popups.
		c.findTheDifferencePool = Pool(panel, "DifferenceFound", 8);
		c.hitGraphicsPool = Pool(panel, "Hit", 5);
		foreach (GameObject hit in c.hitGraphicsPool)
		{
			ObjectHitHolderInterface popup = hit.AddComponent<ObjectHitHolderInterface>();
			// Child 0 is the "Animation" node that Pool adds, so the points and X texts sit under
			// the animated part.
			popup.pointsNumberTextHolder = Add<Text>(hit.transform.GetChild(0).gameObject, "Points");
			popup.XTextHolder = Add<Text>(hit.transform.GetChild(0).gameObject, "X");
		}
		c.missGraphicsPool = Pool(panel, "Miss", 5);
		c.plusCoinsHolder = Coins(panel, "PlusCoins");
		c.plusCoinsTextHolder = c.plusCoinsHolder.GetComponent<PlusMinusHolderInterface>().plusMinusTextHolder;
		c.minusCoinsHolder = Coins(panel, "MinusCoins");
		c.minusCoinsTextHolder = c.minusCoinsHolder.GetComponent<PlusMinusHolderInterface>().plusMinusTextHolder;

		c.coinsAndStarsHolder = Node(panel, "CoinsAndStars");
		c.starsHolder = Node(c.coinsAndStarsHolder, "Stars");
		c.starsNumberHolder = Node(c.coinsAndStarsHolder, "StarsNumber");
		c.starsText = Add<Text>(c.starsNumberHolder, "Text");
		c.plusStarOneToZeroAnimator = Add<Animator>(c.starsHolder, "PlusStar");
		c.minusStarOneToZeroAnimator = Add<Animator>(c.starsHolder, "MinusStar");
		c.storyGameplayTrophyHolder = Node(panel, "StoryTrophy");

		c.mainMenu = Add<Animator>(canvas, "MainMenu").gameObject;
		c.leftPanelAnimator = Add<Animator>(canvas, "LeftPanel");
		c.rightPanelAnimator = Add<Animator>(canvas, "RightPanel");
		c.loadingAnimator = Add<Animator>(canvas, "LoadingAnimation");
		c.cardsCollectedAnimator = Add<Animator>(canvas, "CardsCollected");
		c.coinsCollectedAnimator = Add<Animator>(canvas, "CoinsCollected");
		c.backgroundButtonAnimator = Add<Animator>(canvas, "BackgroundButton");
		// It starts non-interactable, so clicks on the background do nothing at first.
		c.backgroundButtonAnimator.gameObject.AddComponent<Button>().interactable = false;
		c.gamePanelAnimator = Add<Animator>(canvas, "GamePanel");
		c.gamePanel = c.gamePanelAnimator.gameObject;
		c.readyGoAnimator = Add<Animator>(c.gamePanel, "ReadyGo");
		c.readyText = Add<Text>(c.readyGoAnimator.gameObject, "Ready");
		c.goText = Add<Text>(c.readyGoAnimator.gameObject, "Go");
		c.startGameTimerText = Add<TextMeshProUGUI>(c.gamePanel, "StartTimer");
		c.gamePanel.SetActive(false);

		c.pausePanel = Node(canvas, "PausePanel");
		c.pauseText = Add<Text>(c.pausePanel, "Paused");
		c.pauseText.tag = "UpperCase";
		c.pauseCounterText = Add<Text>(c.pausePanel, "Counter");
		c.pauseButtonsHolder = Node(c.pausePanel, "Buttons");
		c.continueButtonHolder = Wire(Add<Button>(Add<Animator>(c.pausePanel, "PauseCount").gameObject, "Continue"), g.UnpauseGame).gameObject;
		c.pauseContinueText = Add<Text>(c.continueButtonHolder, "Text");
		c.pauseResumeText = Add<Text>(c.pauseButtonsHolder, "Resume");
		c.pauseQuitText = Add<Text>(Wire(Add<Button>(c.pauseButtonsHolder, "Quit"), g.BackToMainMenu).gameObject, "Text");
		c.toggleSoundAnimator = Add<Animator>(Wire(Add<Button>(c.pauseButtonsHolder, "SoundToggle"), g.SoundOnOff).gameObject, "Switch");
		c.toggleMusicAnimator = Add<Animator>(Wire(Add<Button>(c.pauseButtonsHolder, "MusicToggle"), g.MusicOnOff).gameObject, "Switch");
		c.soundOffIcon = Node(c.pauseButtonsHolder, "SoundOff");
		c.musicOffIcon = Node(c.pauseButtonsHolder, "MusicOff");
		c.pausePanel.SetActive(false);

		c.gameOverPanel = Node(canvas, "GameOverPanel");
		c.gameOverPanelAnimator = c.gameOverPanel.AddComponent<Animator>();
		c.gameOverPanel.AddComponent<MoveAnimation>().enabled = false;
		c.gameOverPanel.GetComponent<MoveAnimation>().moveFrom = new Vector3(0f, -1080f, 0f);	// it moves in from below the screen
		c.gameOverScoreText = Add<Text>(c.gameOverPanel, "Score");
		c.gameOverStarsCollectedText = Add<Text>(c.gameOverPanel, "Stars");
		c.collectedCoinsText = Add<Text>(c.gameOverPanel, "Coins");
		c.finishContinueButton = FinishButton(c.gameOverPanel, "Continue", g.ContinueToNextLevel);
		c.finishReplayButton = FinishButton(c.gameOverPanel, "Replay", g.ReplayLevel);
		c.finishHomeButton = FinishButton(c.gameOverPanel, "Home", g.BackToMainMenu);
		// Five finish stars, each with its own particles. fillAmount 0 makes every star start
		// empty.
		c.levelFinishedStars = new Image[5];
		c.levelStarFinishParticles = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			c.levelFinishedStars[i] = Add<Image>(c.gameOverPanel, "Star" + i);
			c.levelFinishedStars[i].fillAmount = 0f;
			c.levelStarFinishParticles[i] = Node(c.levelFinishedStars[i].gameObject, "Particles");
			c.levelStarFinishParticles[i].SetActive(false);
		}
		c.levelFinishedParticlesHolder = Node(c.gameOverPanel, "Sparkle");
		c.pointsToNextStarHolder = Node(c.gameOverPanel, "PointsToNextStar");
		c.pointsLeftForNextStar = Add<Text>(c.pointsToNextStarHolder, "Points");
		c.levelFinishedPointsToNextStarText = Add<Text>(c.pointsToNextStarHolder, "Text");
		c.arrowGameObject = Node(c.gameOverPanel, "Arrow");
		c.allStarsCollectedHolder = Node(c.gameOverPanel, "AllStarsCollected");
		c.fillStarInterfaceHolder = Add<Animator>(c.gameOverPanel, "FillStar").gameObject;
		c.fillStarButton = Wire(Add<Button>(c.fillStarInterfaceHolder, "Button"), g.FillStarClicked);
		c.levelFinishedFillStarText = Add<Text>(c.fillStarButton.gameObject, "Text");
		c.levelFinishedFillStarPriceText = Add<Text>(c.fillStarButton.gameObject, "Price");
		c.doubleCoinsInterfaceHolder = Add<Animator>(c.gameOverPanel, "DoubleCoins").gameObject;
		c.levelFinishedDoubleCoinsText = Add<Text>(Wire(Add<Button>(c.doubleCoinsInterfaceHolder, "Button"), g.DoubleCoinsButtonClicked).gameObject, "Text");
		c.doubleCoinsInterfaceHolder.SetActive(false);	// shown when the CMS has a video for it
		c.levelFinishedCoinsRewardText = Add<Text>(c.gameOverPanel, "CoinsReward");
		c.levelFinishedContinueText = Add<Text>(c.finishContinueButton, "Text");
		c.levelFinishedPointsWonText = Add<Text>(c.gameOverPanel, "PointsWon");
		// These are hidden here while the panel is being built.
		foreach (GameObject shownAtTheEnd in new[] { c.finishContinueButton, c.finishReplayButton, c.finishHomeButton, c.fillStarInterfaceHolder })
			shownAtTheEnd.SetActive(false);
		c.gameOverPanel.SetActive(false);

		c.shopPopup = Node(canvas, "ShopPopup");
		Wire(Add<Button>(c.shopPopup, "Close"), g.CloseShopLevelScene);
		c.shopShopText = Add<Text>(c.shopPopup, "Title");
		c.shopRestoreText = Add<Text>(Wire(Add<Button>(c.shopPopup, "Restore"), g.RestoreInapps).gameObject, "Text");
		c.restoreInappsHolder = c.shopRestoreText.transform.parent.gameObject;
		c.shopWatchVideoText = Add<Text>(Wire(Add<Button>(c.shopPopup, "WatchVideo"), g.WatchVideoForFreeHint).gameObject, "Text");
		GameObject pack1 = Node(c.shopPopup, "CoinsPack1");
		c.coins600PriceText = Add<Text>(pack1, "Price");
		c.coins600AmountText = Add<Text>(pack1, "Amount");
		c.shopCoins600BuyText = Add<Text>(pack1, "Buy");
		c.coinsPack2Holder = Node(c.shopPopup, "CoinsPack2");
		c.coins1500PriceText = Add<Text>(c.coinsPack2Holder, "Price");
		c.coins1500AmountText = Add<Text>(c.coinsPack2Holder, "Amount");
		c.shopCoins1500BuyText = Add<Text>(c.coinsPack2Holder, "Buy");
		c.coinsPack3Holder = Node(c.shopPopup, "CoinsPack3");
		c.coins2500PriceText = Add<Text>(c.coinsPack3Holder, "Price");
		c.coins2500AmountText = Add<Text>(c.coinsPack3Holder, "Amount");
		c.shopCoins2500BuyText = Add<Text>(c.coinsPack3Holder, "Buy");
		c.coinsPack2PlusRemoveAdsHolder = Node(c.shopPopup, "CoinsPack2RemoveAds");
		c.coins1500RAPriceText = Add<Text>(c.coinsPack2PlusRemoveAdsHolder, "Price");
		c.coins1500RAAmountText = Add<Text>(c.coinsPack2PlusRemoveAdsHolder, "Amount");
		c.shopCoins1500RABuyText = Add<Text>(c.coinsPack2PlusRemoveAdsHolder, "Buy");
		c.coinsPack3PlusRemoveAdsHolder = Node(c.shopPopup, "CoinsPack3RemoveAds");
		c.coins2500RAPriceText = Add<Text>(c.coinsPack3PlusRemoveAdsHolder, "Price");
		c.coins2500RAAmountText = Add<Text>(c.coinsPack3PlusRemoveAdsHolder, "Amount");
		c.shopCoins2500RABuyText = Add<Text>(c.coinsPack3PlusRemoveAdsHolder, "Buy");
		GameObject removeAds = Node(c.shopPopup, "RemoveAds");
		c.removeAdsButton = Add<Button>(removeAds, "Button");
		c.removeAdsPriceText = Add<Text>(removeAds, "Price");
		c.removeAdsBuyText = Add<Text>(c.removeAdsButton.gameObject, "Buy");
		c.removeAdsIcon = Node(removeAds, "Icon");
		c.removeAdsBoughtIcon = Node(removeAds, "BoughtIcon");
		// skus and buys are matched by index; the fifth sku belongs to the fifth buy text.
		string[] skus = { "coins600", "coins1500", "coins2500", "coins1500ads", "coins2500ads" };
		Text[] buys = { c.shopCoins600BuyText, c.shopCoins1500BuyText, c.shopCoins2500BuyText, c.shopCoins1500RABuyText, c.shopCoins2500RABuyText };
		for (int i = 0; i < skus.Length; i++)
		{
			// Copying into a local gives each listener its own sku. A lambda capturing i would see
			// i == 5 after the loop and index past the end.
			string sku = skus[i];
			Wire(buys[i].gameObject.AddComponent<Button>(), () => g.AttemptToBuyInapp(sku));
		}
		Wire(c.removeAdsButton, () => g.AttemptToBuyInapp("remove_ads"));
		c.shopPopup.SetActive(false);
		Add<Text>(Node(Add<Animator>(Node(canvas, "+CoinsHolder"), "AnimationHolder").gameObject, "Holder"), "Count");	// the bought coins' animation

		c.watchVideoPanel = Node(canvas, "WatchVideoPanel");
		c.videoAvailableWatchVideoText = Add<Text>(c.watchVideoPanel, "Title");
		c.videoAvailableWatchVideoToGetMoreCoinsText = Add<Text>(c.watchVideoPanel, "Message");
		c.videoAvailableYesText = Add<Text>(Wire(Add<Button>(c.watchVideoPanel, "Yes"), g.WatchVideoForFreeHint).gameObject, "Text");
		c.videoAvailableNoText = Add<Text>(Add<Button>(c.watchVideoPanel, "No").gameObject, "Text");
		c.watchVideoPanel.SetActive(false);
		c.videoNotAvailablePanel = Node(canvas, "VideoNotAvailablePanel");
		c.videoUnavailableWatchVideoText = Add<Text>(c.videoNotAvailablePanel, "Title");
		c.videoUnavailableVideoNotAvailableText = Add<Text>(c.videoNotAvailablePanel, "Message");
		c.videoUnavailableOkText = Add<Text>(Add<Button>(c.videoNotAvailablePanel, "Ok").gameObject, "Text");
		c.videoNotAvailablePanel.SetActive(false);
		c.ratePopup = Node(canvas, "RatePopup");
		c.rateTakeMomentToReviewText = Add<Text>(c.ratePopup, "Message");
		c.rateButtonText = Add<Text>(Wire(Add<Button>(c.ratePopup, "Rate"), g.RateGameButton).gameObject, "Text");
		c.rateLaterButtonText = Add<Text>(Wire(Add<Button>(c.ratePopup, "Later"), g.RateGameLater).gameObject, "Text");
		c.ratePopup.SetActive(false);
		c.downloadingPopup = Node(canvas, "DownloadingPopup");
		c.downloadingText = Add<Text>(c.downloadingPopup, "Title");
		c.downloadingContentText = Add<Text>(c.downloadingPopup, "Message");
		c.downloadProgressBarImage = Add<Image>(c.downloadingPopup, "Progress");
		c.downloadProgressText = Add<Text>(c.downloadingPopup, "ProgressText");
		c.downloadingPopup.SetActive(false);
		c.loadingHolder = Node(canvas, "LoadingHolder");
		Add<Animator>(c.loadingHolder, "Transition");
		LoadingControler loading = c.loadingHolder.AddComponent<LoadingControler>();
		loading.gameplayIconHolder = Node(c.loadingHolder, "GameplayIcon").transform;
		loading.gameplayTypeText = Add<Text>(c.loadingHolder, "GameplayType");
		c.loadingHolder.SetActive(false);

		c.mosaicGamePanelHolder = Add<Animator>(Node(canvas, "MosaicHolder"), "MosaicGamePanel").gameObject;
		// The same holder is shared by both managers.
		c.cardGamePanelHolder = g.cardGamePanelHolder = Node(canvas, "CardGame");
		c.memoryGameInterfaceHolder = Node(canvas, "MemoryGameInterface");
		// This runs after the holders above are set, since it is given the controller carrying
		// them.
		MiniGameLayout.Build(c);
		c.storyCanvas = new GameObject("StoryCanvas");
		c.storyCanvas.AddComponent<Animator>();
		c.storyCanvas.AddComponent<StoryCanvasManager>();
		StoryLayout.Build(c.storyCanvas, g);

		// The flashlight goes under ScenePrefab, not under the canvas, so it is in world units.
		g.flashLightHolder = FlashLight(scene);
		g.findTheDifferenceCamera = second.gameObject;
		g.textureRenderCamera = textureCamera.gameObject;
		// Fixed inspector values the scene carries: 5 clicks, 1 s, a 3 s pause counter and step
		// speed 1.
		g.clicksTimeoutMaxClicks = 5;
		g.clicksTimeoutTime = 1f;
		g.pauseCounterTime = 3f;
		g.stepSpeed = 1f;
	}

	// the location prefab: background, hidden objects and ambient sounds
	static GameObject Location()
	{
		GameObject root = new GameObject("SceneHolder");
		root.AddComponent<SceneHolder>();
		// A 1920x1080 sprite at 100 px per unit is 19.2x10.8 units, taller than the 10.2-unit
		// view.
		Child(Child(root, "BackgroundHolder"), "BackgroundImage").AddComponent<SpriteRenderer>().sprite = NewSprite(1920, 1080);
		GameObject objects = Child(root, "ObjectsHolder");
		for (int i = 0; i < ObjectCount; i++)
		{
			GameObject hidden = Child(objects, "Object" + i);
			ObjectProperties properties = hidden.AddComponent<ObjectProperties>();
			properties.objectName = "Object" + i;
			properties.translationIndex = i;
			properties.objectSprite = NewSprite(100, 100);
			properties.isSilhouette = true;
			GameObject animation = Child(hidden, "AnimationHolder");
			properties.animator = animation.AddComponent<Animator>();
			GameObject sprite = Child(animation, "ObjectSprite");
			sprite.AddComponent<SpriteRenderer>().sprite = properties.objectSprite;
			// The colliders start disabled.
			sprite.AddComponent<BoxCollider2D>().enabled = false;
			Child(animation, "ParticlesHolder").AddComponent<ParticleSystem>();
			AudioSource audio = Child(animation, "AudioHolder").AddComponent<AudioSource>();
			Child(animation, "Pivot");
			// Only Object0 has an idle sound: a 3-second "Ticking" clip with a 3-second delay.
			if (i == 0)
			{
				audio.clip = properties.soundIdle = EngineHost.CreateAudioClip("Ticking", 3f);
				properties.idleSoundPlayTimeDelay = 3f;
				audio.gameObject.AddComponent<ObjectSound>().timeDelay = 3f;
			}
			hidden.transform.localPosition = new Vector3(-5f + i % 6 * 2f, i < 6 ? 2f : -2f, 0f);
		}
		// Ambient birds use a 10-second clip with a 5-second delay and start on awake.
		ObjectSound ambient = SplashScene.Audio(Child(root, "AmbientSoundsHolder").transform, "Birds", 10f).gameObject.AddComponent<ObjectSound>();
		ambient.timeDelay = 5f;
		ambient.playOnAwake = true;
		return root;
	}

	static GameObject ListItem(string name) => EngineHost.Prefab(() =>
	{
		GameObject item = new GameObject(name, typeof(RectTransform));
		item.AddComponent<Animator>();
		HiddenObjectInterface ui = item.AddComponent<HiddenObjectInterface>();
		ui.imagesGameplayHolder = Node(item, "ImagesHolder");
		ui.hiddenObjectText = Add<Text>(item, "Text");
		ui.textsGameplayHolder = ui.hiddenObjectText.gameObject;
		ui.hiddenObjectImage = Add<Image>(ui.imagesGameplayHolder, "Image");
		ui.hiddenObjectRawImage = Add<RawImage>(ui.imagesGameplayHolder, "RawImage");
		return item;
	});

	static GameObject ScenePart()
	{
		GameObject part = new GameObject("ScenePart", typeof(RectTransform));
		GameObject animation = Node(part, "AnimationHolder");
		animation.AddComponent<Animator>();
		BoxCollider2D collider = Add<RawImage>(Node(animation, "RawImageHolder"), "ScenePartImage").gameObject.AddComponent<BoxCollider2D>();
		// The size is in the RectTransform's local pixels, not world units.
		collider.size = new Vector2(294f, 99f);
		collider.enabled = false;
		Node(animation, "Pivot");
		return part;
	}

	static GameObject FlashLight(GameObject scene)
	{
		GameObject holder = Child(scene, "FlashLightHolder");
		GameObject light = Child(holder, "FlashLight");
		// At z -1 it sits between the location at z 0 and the cameras at z -10.
		light.transform.localPosition = new Vector3(0f, 0f, -1f);
		// A 2x2 trigger, the same as the 200x200 middle sprite at 100 px per unit.
		light.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		light.GetComponent<BoxCollider2D>().isTrigger = true;
		FlashLightControler controler = light.AddComponent<FlashLightControler>();
		controler.draggingSpeed = 10f;
		controler.middlePart = Part(light, "Middle", 200, 200);
		// Side strips are 20x2 units and top/bottom strips 42x10, all in world units.
		controler.leftPart = Part(light, "Left", 2000, 200);
		controler.rightPart = Part(light, "Right", 2000, 200);
		controler.topPart = Part(light, "Top", 4200, 1000);
		controler.bottomPart = Part(light, "Bottom", 4200, 1000);
		return holder;
	}

	static GameObject Part(GameObject light, string name, int width, int height)
	{
		GameObject part = Child(light, name);
		part.AddComponent<SpriteRenderer>().sprite = NewSprite(width, height);
		return part;
	}

	static GameObject Hints(GameObject parent, string name)
	{
		GameObject holder = Node(parent, name);
		// Two hint markers per holder.
		for (int i = 0; i < 2; i++)
			Add<Animator>(holder, "Hint" + i).gameObject.AddComponent<Image>();
		return holder;
	}

	static Timer NewTimer(GameObject parent, string name, bool timeAttack)
	{
		GameObject holder = Node(parent, name);
		Add<Animator>(holder, "Clock");
		Timer timer = holder.AddComponent<Timer>();
		timer.timer = Add<Text>(holder, "Text");
		timer.timeAttackTimer = timeAttack;
		// Both timers get a fill image; only the flag tells them apart.
		timer.timeAttackTimerImage = Add<Image>(holder, "Fill");
		return timer;
	}

	static GameObject[] Pool(GameObject parent, string name, int count)
	{
		GameObject[] pool = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			pool[i] = Node(parent, name + i);
			Add<Animator>(pool[i], "Animation");
			pool[i].SetActive(false);
		}
		return pool;
	}

	static GameObject Coins(GameObject parent, string name)
	{
		GameObject holder = Node(parent, name);
		Add<Animator>(holder, "Animation");
		holder.AddComponent<PlusMinusHolderInterface>().plusMinusTextHolder = Add<Text>(holder, "Text");
		holder.SetActive(false);
		return holder;
	}

	// a finish-panel button: holder / animated child / Button
	static GameObject FinishButton(GameObject parent, string name, UnityAction click)
	{
		GameObject holder = Node(parent, name);
		Wire(Add<Button>(Add<Animator>(holder, "Animation").gameObject, "Button"), click);
		return holder;
	}

	static Button Wire(Button button, UnityAction click)
	{
		button.onClick.AddListener(click);
		return button;
	}

	static Camera NewCamera(string name)
	{
		Camera camera = new GameObject(name).AddComponent<Camera>();
		camera.orthographicSize = CameraSize;
		// At z -10 the cameras look at the z 0 plane where the location and objects lie.
		camera.transform.position = new Vector3(0f, 0f, -10f);
		return camera;
	}

	/// <summary>
	/// At 100 px per unit with a centred pivot, a 100x100 sprite is 1x1 unit around its position.
	/// </summary>
	static Sprite NewSprite(int width, int height) => Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f), 100f);

	static GameObject Child(GameObject parent, string name) => SplashScene.Child(parent, name);

	// a UI child (RectTransform) kept at its local place under a scaled canvas
	static GameObject Node(GameObject parent, string name)
	{
		GameObject node = new GameObject(name, typeof(RectTransform));
		// Passing false keeps the default local position and scale. True would rescale the node to
		// cancel the canvas's 0.00944 scale.
		node.transform.SetParent(parent.transform, false);
		return node;
	}

	static T Add<T>(GameObject parent, string name) where T : Component => Node(parent, name).AddComponent<T>();
}
