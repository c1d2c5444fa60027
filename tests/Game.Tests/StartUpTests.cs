using UnityEngine;
using Xunit;

public class StartUpTests : EngineTest
{
	[Fact]
	public void FirstStartReadsTheLevelTableAndCreatesProgress()
	{
		SplashScene.Build();
		EngineHost.Frame();

		Assert.Equal(2, GlobalVariables.levelTypes.Length);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, GlobalVariables.levelTypes[0]);
		Assert.Equal(10, GlobalVariables.levelTypes[1][4]);
		Assert.Equal(150, GlobalVariables.levelLocations[1][5]);
		Assert.Equal(100, GlobalVariables.coins);
		Assert.Equal(new[] { 0, -1, -1, -1, -1, -1 }, GlobalVariables.levelStars[0]);
		Assert.Equal(-1, GlobalVariables.levelStars[1][0]);
		Assert.Equal(12, GlobalVariables.worldRequirements[1]);
		Assert.Equal("0,0#0,-1#0,-1#0,-1#0,-1#0,-1", PlayerPrefs.GetString("StarsPoints_World0"));
		Assert.False(GlobalVariables.playWorldUnlockedOnStart);
		Assert.Same(GlobalVariables.globalVariables, Object.FindObjectOfType(typeof(GlobalVariables)));
	}

	[Fact]
	public void SavedProgressIsReadAndOpensTheNextWorldWhenItsStarsAreMet()
	{
		PlayerPrefs.SetInt("Coins", 640);
		PlayerPrefs.SetString("StarsPoints_World0", "500,5#400,4#300,3#0,0#0,-1#0,-1");
		PlayerPrefs.SetInt("RemoveAds", 17);
		PlayerPrefs.SetInt("TutorialCompletedRegular", 1);
		PlayerPrefs.SetString("Conditions", "metTheBaker,keyFound");

		SplashScene.Build();
		EngineHost.Frame();

		Assert.Equal(640, GlobalVariables.coins);
		Assert.Equal(12, GlobalVariables.totalPlayerStars);
		Assert.Equal(0, GlobalVariables.levelStars[1][0]);
		Assert.True(GlobalVariables.playWorldUnlockedOnStart);
		Assert.StartsWith("0,0#", PlayerPrefs.GetString("StarsPoints_World1"));
		Assert.True(GlobalVariables.removeAdsBought);
		Assert.True(GlobalVariables.tutorialCompletedRegular);
		Assert.Equal(new[] { "metTheBaker", "keyFound" }, GlobalVariables.listOfConditions);
	}

	[Fact]
	public void TooFewStarsKeepTheNextWorldLocked()
	{
		PlayerPrefs.SetString("StarsPoints_World0", "500,5#400,4#0,0#0,-1#0,-1#0,-1");

		SplashScene.Build();
		EngineHost.Frame();

		Assert.Equal(9, GlobalVariables.totalPlayerStars);
		Assert.Equal(-1, GlobalVariables.levelStars[1][0]);
		Assert.False(GlobalVariables.playWorldUnlockedOnStart);
	}
}
