/*
 * Builds the main menu scene in code as a hierarchy of UI objects: a root canvas with the menu
 * manager and its popups, then a level-select menu with a vertical list of world cards and one
 * horizontal list of level cards per world. Build runs when the engine host loads "MainMenu". The
 * static accessors find the built objects again by where Build put them, so they rely on the order
 * in which it creates children. At start only the world list is visible; each world's level list
 * is built hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The MainMenu scene as Unity holds it: the root "Canvas" (MenuManager, popups, dialog) and the level-select menu with
// its registry (LevelSelectControler) and LevelSelectManager, a vertical world list and one horizontal level list per
// world (world 0's with the native-ad card first), shown one at a time; each card's button calls its list's
// SelectWorld/SelectLevel, and the back button shows the world list again.
public static class MainMenuScene
{
	/// <summary>
	/// With these counts, world 0's level list holds 7 cards: the ad card and 6 levels. World 1's
	/// list holds the 6 levels only.
	/// </summary>
	public const int Worlds = 2, Levels = 6;

	public static void Register()
	{
		EngineHost.RegisterScene("MainMenu", Build);
	}

	/// <summary>
	/// Finds the world list's snap controller, which List placed on the "Content" child of the
	/// worlds scroll rect.
	/// </summary>
	public static ScrollRectSnapController WorldList => LevelSelectControler.Instance.worldsScrollRectHolder.GetComponentInChildren<ScrollRectSnapController>();

	/// <summary>
	/// Child `world` of the levels holder is that world's "World{w}Levels" object, because the back
	/// button is parented to the menu and not to the holder. Its child 0 is the "Content" object
	/// that List creates first.
	/// </summary>
	public static ScrollRectSnapController LevelList(int world) => LevelSelectControler.Instance.levelsScrollRectsHolder.transform.GetChild(world).GetChild(0).GetComponent<ScrollRectSnapController>();

	/// <summary>
	/// World cards are the only children of the list's content, so child index equals world index.
	/// </summary>
	public static WorldInterface World(int world) => WorldList.transform.GetChild(world).GetComponent<WorldInterface>();

	/// <summary>
	/// Looks the card up by name because an index would be shifted by one in world 0. There the ad
	/// card is child 0, so "Level2" is child 3.
	/// </summary>
	public static LevelInterface Level(int world, int level) => LevelList(world).transform.Find("Level" + level).GetComponent<LevelInterface>();

	static void Build()
	{
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		// A null parent leaves the canvas at the scene root.
		GameObject canvas = Ui("Canvas", null);
		canvas.AddComponent<Canvas>();
		MenuManager menus = canvas.AddComponent<MenuManager>();
		menus.popUpDialog = Popup("PopUpDialog", canvas);
		menus.popUpDialogTitleText = Ui("Title", menus.popUpDialog).AddComponent<Text>();
		menus.popUpDialogCustomMessageText = Ui("Message", menus.popUpDialog).AddComponent<Text>();

		GameObject menu = Ui("LevelSelect", canvas);
		LevelSelectControler controler = menu.AddComponent<LevelSelectControler>();
		menu.AddComponent<LevelSelectManager>();
		controler.levelSelectMenu = menu;
		controler.menuManager = menus;
		controler.coinsNumber = Ui("CoinsNumber", menu).AddComponent<Text>();
		// The click blocker and loading holder start hidden.
		controler.clickBlocker = Off(Ui("ClickBlocker", menu));
		controler.loadingHolder = Off(Ui("LoadingHolder", menu));
		// Two separate "AnimationHolder" objects exist here: one under the menu wrapping
		// "+CoinsHolder", and one inside "+CoinsHolder" wrapping the number text.
		GameObject plusCoins = Ui("+CoinsHolder", Ui("AnimationHolder", menu));
		controler.plusCoinsNumberText = Ui("TextNumber", Ui("AnimationHolder", plusCoins)).AddComponent<Text>();
		controler.plusCoinsHolder = Off(plusCoins);
		controler.currentScrollForwardButton = Button(Ui("ForwardButton", menu));
		controler.currentScrollBackwardButton = Button(Ui("BackwardButton", menu));
		controler.shopPopup = Popup("ShopPopup", canvas);
		controler.coins600Button = Button(Ui("Coins600", controler.shopPopup));
		controler.coins1500Button = Button(Ui("Coins1500", controler.shopPopup));
		controler.coins2500Button = Button(Ui("Coins2500", controler.shopPopup));
		controler.coins1500RAButton = Button(Ui("Coins1500RemoveAds", controler.shopPopup));
		controler.coins2500RAButton = Button(Ui("Coins2500RemoveAds", controler.shopPopup));
		controler.settingsPopup = Popup("SettingsPopup", canvas);
		controler.watchVideoPopup = Popup("WatchVideoPopup", canvas);
		controler.videoNotAvailablePopup = Popup("VideoNotAvailablePopup", canvas);
		controler.noConnectionPopup = Popup("NoConnectionPopup", canvas);
		controler.downloadingPopup = Popup("DownloadingPopup", canvas);
		controler.downloadProgressBarImage = Ui("ProgressBar", controler.downloadingPopup).AddComponent<Image>();
		controler.noConnectionHeaderText = Ui("Header", controler.noConnectionPopup).AddComponent<Text>();
		controler.noConnectionText = Ui("Text", controler.noConnectionPopup).AddComponent<Text>();
		controler.noInternetConnectionText = Ui("NoInternetHeader", controler.noConnectionPopup).AddComponent<Text>();
		controler.pleaseTurnOnInternetConnectionText = Ui("NoInternetText", controler.noConnectionPopup).AddComponent<Text>();
		// The shop and settings popups open through ShowMenu, while the coins button opens the
		// video offer through ShowPopUpMenu.
		Button(Ui("ShopButton", menu)).onClick.AddListener(() => menus.ShowMenu(controler.shopPopup));
		Button(Ui("SettingsButton", menu)).onClick.AddListener(() => menus.ShowMenu(controler.settingsPopup));
		Button(Ui("CoinsButton", menu)).onClick.AddListener(() => menus.ShowPopUpMenu(controler.watchVideoPopup));

		GameObject worlds = Ui("Worlds", menu);
		controler.worldsScrollRectHolder = Ui("WorldsScrollRect", worlds);
		ScrollRectSnapController worldList = List(controler.worldsScrollRectHolder, false);
		for (int w = 0; w < Worlds; w++)
		{
			GameObject content = Card("World" + w, worldList);
			WorldInterface world = content.transform.parent.gameObject.AddComponent<WorldInterface>();
			world.lockedElementsHolder = Ui("Locked", content);
			world.unlockedElementsHolder = Ui("Unlocked", content);
			world.collectedStarsNumberText = Ui("CollectedStars", content).AddComponent<Text>();
			world.collectedStarsRequiredStars = Ui("RequiredStars", content).AddComponent<Text>();
			// The loop variable gets a per-iteration copy. A C# for-loop variable is shared across
			// iterations, so capturing `w` would make every button pass 2 once the loop ends.
			int index = w;
			// The button is added to the card itself, which Card's caller reaches as the content's
			// parent.
			Button(world.gameObject).onClick.AddListener(() => worldList.SelectWorld(index));
		}

		controler.levelsScrollRectsHolder = Ui("Levels", menu);
		// This button is parented to the menu, so it is not one of the holder's children that
		// LevelList indexes.
		Button(Ui("BackButton", menu)).onClick.AddListener(() =>	// from the levels back to the world list
		{
			worlds.SetActive(true);
			controler.levelsScrollRectsHolder.SetActive(false);
		});
		for (int w = 0; w < Worlds; w++)
		{
			GameObject levels = Ui("World" + w + "Levels", controler.levelsScrollRectsHolder);
			ScrollRectSnapController levelList = List(levels, true);
			if (w == 0)
			{
				// The ad card is created before any level, so it is the first entry of this list's
				// elements.
				levelList.hasNativeAd = true;
				GameObject ad = Card("NativeAdHolder", levelList);
				ad.AddComponent<FacebookNativeAd>();
				Off(Ui("Visible", ad));
			}
			for (int l = 0; l < Levels; l++)
			{
				GameObject content = Card("Level" + l, levelList);
				// The level component sits on the card, not on its content.
				LevelInterface level = content.transform.parent.gameObject.AddComponent<LevelInterface>();
				level.lockedHolder = Ui("Locked", content);
				level.unlockedHolder = Ui("Unlocked", content);
				level.star1FillImage = Ui("Star1", content).AddComponent<Image>();
				level.star2FillImage = Ui("Star2", content).AddComponent<Image>();
				level.star3FillImage = Ui("Star3", content).AddComponent<Image>();
				level.star4FillImage = Ui("Star4", content).AddComponent<Image>();
				level.star5FillImage = Ui("Star5", content).AddComponent<Image>();
				level.playButtonGameObject = Ui("Play", content);
				int index = l;
				Button(level.playButtonGameObject).onClick.AddListener(() => levelList.SelectLevel(index));
			}
			// Each world's level list is hidden, while the holder above them stays active.
			Off(levels);
		}
	}

	/// <summary>
	/// Parents with worldPositionStays left at its default of true, unlike MiniGameLayout's Node.
	/// </summary>
	static GameObject Ui(string name, GameObject parent)
	{
		GameObject ui = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			ui.transform.SetParent(parent.transform);
		return ui;
	}

	static GameObject Off(GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Each button also gets an Image on the same object.
	/// </summary>
	static Button Button(GameObject go)
	{
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}

	static GameObject Popup(string name, GameObject parent)
	{
		GameObject popup = Ui(name, parent);
		popup.AddComponent<Animator>();
		popup.AddComponent<Menu>();
		// Popups start inactive.
		return Off(popup);
	}

	// a ScrollRect whose content (a GridLayoutGroup) holds the snap controller
	static ScrollRectSnapController List(GameObject scrollRect, bool horizontal)
	{
		scrollRect.AddComponent<ScrollRect>();
		GameObject content = Ui("Content", scrollRect);
		content.AddComponent<GridLayoutGroup>();
		ScrollRectSnapController list = content.AddComponent<ScrollRectSnapController>();
		list.horizontalList = horizontal;
		// Vertical lists are marked as world lists, and horizontal ones as level lists.
		list.worldsScrollRect = !horizontal;
		list.snapPositions = new List<float>();
		list.listOfElements = new List<GameObject>();
		list.spacing = 20f;
		list.lerpingSpeed = 0.3f;
		list.focusedElementScale = 1.2f;
		list.unfocusedElementsScale = 1f;
		list.unfocusedElementsScale2 = 0.9f;
		return list;
	}

	// a card (Canvas, GraphicRaycaster) in the list; returns its content, child 0, which the list shows or hides
	static GameObject Card(string name, ScrollRectSnapController list)
	{
		GameObject card = Ui(name, list.gameObject);
		card.AddComponent<Canvas>();
		card.AddComponent<GraphicRaycaster>();
		// Elements are recorded in creation order, so the list's element order matches its child
		// order.
		list.listOfElements.Add(card);
		// The ad card's content is named "Ad", and every other card's content is named "Content".
		return Ui(name == "NativeAdHolder" ? "Ad" : "Content", card);
	}
}
