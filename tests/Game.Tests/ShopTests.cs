/*
 * Drives the shop, ad and store flows through a level or menu scene. Results are checked by
 * counting calls recorded in AndroidActivity.Calls, by reading coins from GlobalVariables and
 * PlayerPrefs, and by reading animator states. Store and CMS answers arrive through SendMessage on
 * the objects SplashScene creates, so the tests depend on those object names. OpenShop starts with
 * 10 coins so that the hint button opens the shop.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests : EngineTest
{
	/// <summary>
	/// Both are looked up by the object names SplashScene gives them; SendMessage on them delivers
	/// the same messages the native side would.
	/// </summary>
	static GameObject Store => GameObject.Find("ZenvirixAndroidInApps");
	static GameObject Cms => GameObject.Find("ZenvirixCMS");
	static ZenvirixAndroidInApps InApps => ZenvirixAndroidInApps.Instance;

	/// <summary>
	/// The path is relative to holder, for example "CoinsPack1/Buy".
	/// </summary>
	static void Click(GameObject holder, string path) => holder.transform.Find(path).GetComponent<Button>().onClick.Invoke();

	/// <summary>
	/// Counts exact matches only, so the call text has to include its argument, as in
	/// "BuyInApp(coins600)".
	/// </summary>
	static int Calls(string call) => AndroidActivity.Calls.Count(c => c == call);

	/// <summary>
	/// Only animator layer 0 is checked.
	/// </summary>
	static bool Playing(GameObject holder, string state) => holder.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	// a level started with too few coins for a hint: the hint button opens the shop
	static LevelControler OpenShop()
	{
		PlayerPrefs.SetInt("Coins", 10);
		LevelScene.Start(0, 0);
		LevelScene.Controler.hintButton.onClick.Invoke();
		Assert.True(LevelScene.Controler.shopPopup.activeSelf);
		return LevelScene.Controler;
	}

	static void FinishLevel(GameplayManager gameplay)
	{
		// Always taps the first remaining object, then runs one second; the loop ends only if each
		// tap takes an object out of the list.
		while (gameplay.currentHiddenObjects.Count > 0)
		{
			LevelScene.Tap(gameplay.currentHiddenObjects[0]);
			EngineHost.Run(1f);
		}
		// Allows up to ten seconds for the finish screen's replay button to appear.
		Assert.True(EngineHost.RunUntil(() => LevelScene.Controler.finishReplayButton.activeInHierarchy, 10f));
	}

	[Fact]
	public void ABuyGoesToTheStoreAndOnlyItsSuccessCallbackAddsTheCoins()
	{
		LevelControler c = OpenShop();

		Click(c.shopPopup, "CoinsPack1/Buy");
		// The buy reaches native code as BuyInApp with its SKU, and coins do not change at this
		// point.
		Assert.Equal(1, Calls("BuyInApp(coins600)"));
		EngineHost.Frame();	// the store answers: not paid
		Assert.True(InApps.dialogPopup.activeSelf);
		Assert.True(LevelScene.Gameplay.menuManager.popupOpened);
		Assert.Equal("Purchase canceled!", InApps.dialogTitle.text);
		Assert.Equal(10, GlobalVariables.coins);

		Store.SendMessage("InAppBought", "coins600#0");	// as the store answers a paid purchase
		// 10 + 600 = 610, saved to PlayerPrefs in the same step.
		Assert.Equal(610, GlobalVariables.coins);
		Assert.Equal(610, PlayerPrefs.GetInt("Coins"));
		GameObject shown = GameObject.Find("ScenePrefab/Canvas/+CoinsHolder");
		Assert.Equal("600", shown.transform.Find("AnimationHolder/Holder/Count").GetComponent<Text>().text);
		// The +Coins animation plays on the first child of the +CoinsHolder object.
		Assert.True(Playing(shown.transform.GetChild(0).gameObject, "+Coins"));
		Assert.Equal(1, Calls("FlurryInappBoughtEvent(coins600)"));
		Assert.Equal("jeste", PlayerPrefs.GetString("AnyInappBought"));
		// After 2.6 seconds the holder is expected to be hidden again.
		EngineHost.Run(2.6f);
		Assert.False(shown.activeSelf);
	}

	[Fact]
	public void OfflineTheStoreReportsAConnectionProblemAndUntilItHasLoadedNothingIsAsked()
	{
		LevelControler c = OpenShop();
		// With the network off, a buy shows the connection dialog texts.
		AndroidActivity.NetworkAvailable = false;
		Click(c.shopPopup, "CoinsPack2/Buy");
		EngineHost.Frame();
		Assert.Equal("Connection problem!", InApps.dialogTitle.text);
		Assert.Equal("No internet, please connect to internet and try again!", InApps.dialogMessage.text);

		ZenvirixAndroidInApps.canBuyInApp = false;	// the store has not loaded
		Click(c.shopPopup, "CoinsPack3/Buy");
		// While canBuyInApp is false, no BuyInApp call is made and the title becomes "Connection
		// error!".
		Assert.Equal(0, Calls("BuyInApp(coins2500)"));
		Assert.Equal("Connection error!", InApps.dialogTitle.text);
		// After OnInAppLoad the same click gets through; coins stay at 10 because no success
		// message follows.
		Store.SendMessage("OnInAppLoad", "1#0");
		Click(c.shopPopup, "CoinsPack3/Buy");
		Assert.Equal(1, Calls("BuyInApp(coins2500)"));
		Assert.Equal(10, GlobalVariables.coins);
	}

	[Fact]
	public void EachProductGrantsItsCoinsOrRemovesTheAdOffersAndIsReportedOnce()
	{
		LevelControler c = OpenShop();

		Store.SendMessage("InAppBought", "coins2500#0");
		// 10 + 2500 = 2510; this SKU leaves removeAdsBought false and the combined offer visible.
		Assert.Equal(2510, GlobalVariables.coins);
		Assert.False(GlobalVariables.removeAdsBought);
		Assert.True(c.coinsPack2PlusRemoveAdsHolder.activeSelf);

		Store.SendMessage("InAppBought", "remove_ads#0");
		Assert.Equal(2510, GlobalVariables.coins);
		Assert.True(GlobalVariables.removeAdsBought);
		Assert.Equal(17, PlayerPrefs.GetInt("RemoveAds"));
		Assert.False(c.removeAdsButton.transform.parent.gameObject.activeSelf);
		// Once ads are removed, both holders of packs with ad removal hide and the plain packs 2
		// and 3 show.
		Assert.False(c.coinsPack2PlusRemoveAdsHolder.activeSelf || c.coinsPack3PlusRemoveAdsHolder.activeSelf);
		Assert.True(c.coinsPack2Holder.activeSelf && c.coinsPack3Holder.activeSelf);

		Store.SendMessage("InAppBought", "coins2500ads#0");
		// coins2500ads adds another 2500: 2510 + 2500 = 5010.
		Assert.Equal(5010, PlayerPrefs.GetInt("Coins"));
		// Each of the three SKUs is reported exactly once.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { "coins2500", "remove_ads", "coins2500ads" }.Select(sku => Calls("FlurryInappBoughtEvent(" + sku + ")")));
	}

	[Fact]
	public void StorePricesAreShownInTheShopAndAnOwnedAdRemovalIsRestored()
	{
		LevelScene.Splash();
		// Entries are separated by '!' and fields by '#'. The PriceInApp message that follows
		// replaces coins600 alone, so its label shows "1,09 €" rather than "0,99 €".
		Store.SendMessage("PriceForAllInApps", "coins600#0,99 €#false!coins1500#2,99 €#false!coins1500ads#4,49 €#true!coins2500#4,99 €#false!coins2500ads#6,99 €#false!remove_ads#1,99 €#false");
		Store.SendMessage("PriceInApp", "coins600#1,09 €");
		// Load rather than Start, because the prices are sent after the splash and before the
		// level reads them.
		LevelScene.Load(0, 0);
		LevelControler c = LevelScene.Controler;

		Text[] labels = { c.coins600PriceText, c.coins1500PriceText, c.coins1500RAPriceText, c.coins2500PriceText, c.coins2500RAPriceText, c.removeAdsPriceText };
		// The expected prices follow the label order above: 600, 1500, 1500 without ads, 2500,
		// 2500 without ads, remove ads.
		Assert.Equal(new[] { "1,09 €", "2,99 €", "4,49 €", "4,99 €", "6,99 €", "1,99 €" }, labels.Select(label => label.text));
		Assert.True(GlobalVariables.removeAdsBought);
		Assert.Equal(17, PlayerPrefs.GetInt("RemoveAds"));
		Assert.False(c.removeAdsButton.transform.parent.gameObject.activeSelf);
		Assert.False(c.coinsPack2PlusRemoveAdsHolder.activeSelf);
	}

	[Fact]
	public void TheStoreSwitchesTheMenuShopButtonsAndSaysWhenItCannotSell()
	{
		// The splash and menu are built by hand because this test needs the main menu's
		// LevelSelectControler.
		SplashScene.Build();
		EngineHost.Frame();
		MainMenuScene.Register();
		EngineHost.LoadScene("MainMenu");
		EngineHost.Frame();
		LevelSelectControler c = LevelSelectControler.Instance;
		Button[] packs = { c.coins600Button, c.coins1500Button, c.coins2500Button, c.coins1500RAButton, c.coins2500RAButton };

		// DisableInappClicks is sent with no argument and EnableInappClicks with an empty string;
		// each switches all five pack buttons.
		Store.SendMessage("DisableInappClicks");
		Assert.All(packs, pack => Assert.False(pack.interactable));
		Store.SendMessage("EnableInappClicks", "");
		Assert.All(packs, pack => Assert.True(pack.interactable));

		Store.SendMessage("CantBuyPopUp");
		Assert.True(c.menuManager.popUpDialog.GetComponent<Menu>().IsOpen);
		Assert.Equal("InApp Currently Not Available", c.menuManager.popUpDialogTitleText.text);
		Assert.StartsWith("This InApp purchase is not available", c.menuManager.popUpDialogCustomMessageText.text);
	}

	[Fact]
	public void AVideoForCoinsIsAskedForAndOnlyItsRewardAddsTheCoins()
	{
		LevelControler c = OpenShop();
		string stars = c.starsText.text;

		Click(c.shopPopup, "WatchVideo");
		// This video reward uses id 6; the double-coins video below uses 9.
		Assert.Equal(1, Calls("IsVideoRewardAvailable(6)"));
		EngineHost.Frame();	// the CMS answers: not ready
		Assert.False(c.videoNotAvailablePanel.activeSelf);
		// The not-available panel is still hidden one frame after the answer and shows only after
		// a further 1.2 seconds.
		EngineHost.Run(1.2f);
		Assert.True(c.videoNotAvailablePanel.activeSelf);
		Assert.Equal(10, GlobalVariables.coins);

		// A Ready status for id 6 is enough for the game to call ShowVideoReward(6) itself.
		Cms.SendMessage("VideoRewardStatus", "Ready#6");	// as the CMS answers when it has one
		Assert.Equal(1, Calls("ShowVideoReward(6)"));
		Cms.SendMessage("VideoRewardStatus", "Reward#6");
		// The reward is 50 coins, 10 + 50 = 60, and the game is left unpaused.
		Assert.Equal(60, GlobalVariables.coins);
		Assert.Equal(60, PlayerPrefs.GetInt("Coins"));
		Assert.False(LevelScene.Gameplay.gamePaused);
		Assert.Equal(1, Calls("FlurryEventEmpty(VideoRewardClicked)"));
		EngineHost.Run(0.5f);
		Assert.True(c.plusCoinsHolder.activeSelf);
		Assert.Equal("+50", c.plusCoinsTextHolder.text);
		Assert.Equal(stars, c.starsText.text);
	}

	[Fact]
	public void TheDoubleCoinsVideoAddsTheLevelsCoinsAgainAndLeavingTheFinishedLevelAsksForOneInterstitial()
	{
		GameplayManager gameplay = LevelScene.Start(0, 0);
		LevelControler c = LevelScene.Controler;
		FinishLevel(gameplay);
		int collected = gameplay.coinsCollected, coins = GlobalVariables.coins;
		// A first start has 100 coins, so the total is 100 plus what the level collected.
		Assert.Equal(100 + collected, coins);
		Assert.False(c.doubleCoinsInterfaceHolder.activeSelf);

		Cms.SendMessage("VideoRewardStatus", "Ready#9");	// the CMS has a video for it
		// Ready#9 on its own makes the double-coins offer appear.
		Assert.True(c.doubleCoinsInterfaceHolder.activeSelf);
		Click(c.doubleCoinsInterfaceHolder, "Button");
		Assert.Equal(1, Calls("ShowVideoReward(9)"));
		EngineHost.Frame();	// not ready: nothing is given
		Assert.Equal(coins, GlobalVariables.coins);
		Cms.SendMessage("VideoRewardStatus", "Reward#9");
		// The saved total gains collected once more, while the labels show 2 * collected; for
		// example, collected 30 saves coins + 30 and shows "+60".
		Assert.Equal(coins + collected, PlayerPrefs.GetInt("Coins"));
		Assert.True(Playing(c.doubleCoinsInterfaceHolder, "DoubleCoinsButtonDepart"));
		Assert.Equal("+" + 2 * collected, c.plusCoinsTextHolder.text);
		Assert.Equal((2 * collected).ToString(), c.levelFinishedCoinsRewardText.text);
		Assert.Equal(1, Calls("FlurryEventEmpty(DoubleCoinsVideoRewardClicked)"));

		Click(c.finishHomeButton, "Animation/Button");
		Assert.Equal(1, Calls("ShowInterstitial(" + ZenvirixCMS.gameOverInterstitial + ")"));
		Click(c.finishReplayButton, "Animation/Button");	// already leaving: no second ad
		// Counts every interstitial call whatever its id, so the replay click must add none.
		Assert.Equal(1, AndroidActivity.Calls.Count(call => call.StartsWith("ShowInterstitial")));
	}

	[Fact]
	public void AnAdOverlayPausesTheMusicAndAMissingExitAdQuits()
	{
		LevelScene.Start(0, 0);
		AudioSource music = SoundManager.Instance.gameplayMusic[0];
		// Set false first so that the BannerStatus messages below can be seen changing it.
		ZenvirixCMS.bannerReady = false;

		Cms.SendMessage("RegulateMusic", "off");
		EngineHost.Run(0.5f);
		// RegulateMusic off sets the time scale to 0 and stops the gameplay music; on restores
		// both.
		Assert.Equal(0f, Time.timeScale);
		Assert.False(music.isPlaying);
		Cms.SendMessage("RegulateMusic", "on");
		EngineHost.Run(0.5f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(music.isPlaying);

		Cms.SendMessage("BannerStatus", "NotReady");
		Assert.False(ZenvirixCMS.bannerReady);
		Cms.SendMessage("BannerStatus", "Ready");
		Assert.True(ZenvirixCMS.bannerReady);
		Cms.SendMessage("InterstitialStatus", "NotReady#" + ZenvirixCMS.gameOverInterstitial);
		// A missing game-over interstitial does not quit; only a missing exit interstitial does.
		Assert.False(EngineHost.QuitCalled);
		Cms.SendMessage("InterstitialStatus", "NotReady#" + ZenvirixCMS.exitInterstitial);
		Assert.True(EngineHost.QuitCalled);
	}

	[Fact]
	public void TheStartInterstitialReplacesTheNativeLoadingScreenOnceBothSidesAreReady()
	{
		CrossPromotion.loadingFinished = false;	// as a new process has it
		SplashScene.Build();
		Cms.SendMessage("OnCMSReady", "true");
		Cms.SendMessage("FakeLoadingStatus", "Ready");
		Assert.True(ZenvirixCMS.CMSinitialized);
		// CMS ready plus fake loading ready sends nothing at once; the start interstitial waits
		// for loadingFinished.
		Assert.Empty(ZenvirixCMSBinding.Messages);

		Assert.True(EngineHost.RunUntil(() => CrossPromotion.loadingFinished, 5f));
		// The message text is compared exactly, ### separators included.
		Assert.Equal(new[] { "ShowStartInterstitial###1" }, ZenvirixCMSBinding.Messages);
		Cms.SendMessage("FakeLoadingStatus", "Ready");
		// A later Ready sends it again, which makes two.
		Assert.Equal(2, ZenvirixCMSBinding.Messages.Count(message => message == "ShowStartInterstitial###1"));
	}
}
