using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Every test starts on a fresh engine: no objects, no saved progress, time at zero, the statics as a new process has them.
public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		EngineHost.Reset();
		UnityEngine.Random.InitState(0);	// the same draws every run
		SoundManager.soundOn = SoundManager.musicOn = 1;
		FakeLoading.showFakeLoading = false;
		AndroidActivity.AmazonStore = false;
		AndroidActivity.NetworkAvailable = true;
		AndroidActivity.AdMobAppId = AndroidActivity.VersionCode = null;
		GlobalVariables.tutorialCompletedRegular = GlobalVariables.tutorialCompletedTimeAttack = GlobalVariables.tutorialCompletedPictures = GlobalVariables.tutorialCompletedSilhouettes = GlobalVariables.tutorialCompletedAnagram = false;
		GlobalVariables.tutorialCompletedFlashlight = GlobalVariables.tutorialCompletedSceneParts = GlobalVariables.tutorialCompletedFindTheDifference = GlobalVariables.tutorialCompletedMosaicGame = GlobalVariables.tutorialCompletedMemoryGame = GlobalVariables.firstStoryCompleted = false;
		TutorialManager.nextTutorialStepIsText = TutorialManager.zoomAllowed = TutorialManager.canZoomIn = TutorialManager.canZoomOut = false;
		TutorialManager.isZooming = TutorialManager.isZoomedIn = TutorialManager.isMovingZoomedImage = false;
		System.IO.Directory.CreateDirectory(EngineHost.PersistentDataPath);
		PlayerPrefs.Save();
	}

	public void Dispose()
	{
		EngineHost.Reset();
	}
}
