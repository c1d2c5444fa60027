using UnityEngine;
using UnityEngine.UI;

// The MainMenu's cross-promotion parts: the START popup's cycling app button and the exit popup's grid of app tiles.
public static class PromotionLayout
{
	public static StartCrossPromotion StartButton()
	{
		// The returned value is whatever the callback assigned; it stays null if the callback did
		// not run.
		StartCrossPromotion start = null;
		EngineHost.Build(() =>
		{
			GameObject button = new GameObject("StartCrossPromotion");
			start = button.AddComponent<StartCrossPromotion>();
			start.currentIcon = SplashScene.Child(button, "Icon").AddComponent<RawImage>();
			start.currentText = SplashScene.Child(button, "TextGamePromotion").AddComponent<Text>();
		});
		return start;
	}

	// each tile: Button (ItemClicked(i)) / Frame / Content / {TextGamePromotion (upper case), Icon}
	public static ExitCrossPromotion ExitPopup(int tiles)
	{
		ExitCrossPromotion exit = null;
		EngineHost.Build(() =>
		{
			GameObject popup = new GameObject("ExitPopup");
			exit = popup.AddComponent<ExitCrossPromotion>();
			exit.appsHolder = SplashScene.Child(popup, "Grid").transform;
			// Zero tiles gives an empty grid.
			for (int i = 0; i < tiles; i++)
			{
				GameObject tile = SplashScene.Child(exit.appsHolder.gameObject, "App" + i);
				// A per-pass copy, so each tile reports its own index.
				int index = i;
				tile.AddComponent<Button>().onClick.AddListener(() => exit.ItemClicked(index));
				GameObject content = SplashScene.Child(SplashScene.Child(tile, "Frame"), "Content");
				// Tagged "UpperCase" like the other labels shown in capitals.
				SplashScene.Child(content, "TextGamePromotion").AddComponent<Text>().tag = "UpperCase";
				SplashScene.Child(content, "Icon").AddComponent<RawImage>();
			}
		});
		return exit;
	}
}
