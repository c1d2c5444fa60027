/*
 * Drives the tutorial through a hosted engine loop and checks it in three level starts, covering
 * the full classic flow, skipping, and the flashlight step. Helpers look up the live
 * TutorialManager and its popup, press popup buttons by hierarchy path, and wait for a line to
 * finish typing before tapping Continue. Each test alternates between waiting for a tutorial line
 * and doing the gesture it asks for, then checks the PlayerPrefs completion key, whether gameplay
 * is enabled, and the score.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tutorial shown the first time a mode is played (Resources "Languages/Tutorials/Tutorials_en.json").
public class TutorialTests : EngineTest
{
	/// <summary>
	/// Looked up again on every read rather than cached, so it returns null once the manager object
	/// is gone, which the tests assert at their end.
	/// </summary>
	static TutorialManager Tutorial => (TutorialManager)Object.FindObjectOfType(typeof(TutorialManager));

	/// <summary>
	/// Reading this after the manager is gone throws, because Tutorial is then null.
	/// </summary>
	static GameObject Popup => Tutorial.transform.Find("TutorialHolder").gameObject;

	/// <summary>
	/// Only checks base layer 0, so the state must be the current one and not a transition target.
	/// </summary>
	static bool Playing(Component owner, string state) => owner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	static void Press(string button)
	{
		Popup.transform.Find("CharacterPopUpHolder/" + button + "/Button").GetComponent<Button>().onClick.Invoke();
		// One frame after the click lets the handler's effects show before the caller asserts.
		EngineHost.Frame();
	}

	// waits for the popup to show the text typed out, then taps Continue
	static void Shown(string text, bool next = true)
	{
		// Fails the test if the exact text is not fully shown within 5 seconds of engine time.
		Assert.True(EngineHost.RunUntil(() => Popup.activeSelf && Tutorial.textTutorial.text == text, 5f));
		// The tap lands a little after the text completes, because a tap during typing only
		// completes the text instead of continuing.
		EngineHost.Run(0.1f);
		if (next)
			Press("BubbleHolder/YesButtonHolder");
	}

	static Collider2D Collider(ObjectProperties hidden) => hidden.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D>();

	[Fact]
	public void TheClassicTutorialLeadsThroughAFindAHintAZoomAndAPanToItsEnd()
	{
		Random.InitState(8);	// the first offered object lies in the lower middle
		GameplayManager gameplay = LevelScene.Start(0, 0, false);
		LevelControler c = LevelScene.Controler;
		TutorialManager tutorial = Tutorial;
		Transform hand = tutorial.transform.Find("TutorialHands/TapHandAnimationHolder");
		Assert.False(gameplay.enabled);
		Assert.Equal("TAP TO CONTINUE", Popup.transform.Find("CharacterPopUpHolder/BubbleHolder/YesButtonHolder/Button/CONTINUE").GetComponent<Text>().text);
		EngineHost.Run(1f);
		// After one second the first line is still being typed.
		Assert.NotEqual("Find the objects named at the bottom of the screen.", tutorial.textTutorial.text);
		Press("BubbleHolder/YesButtonHolder");	// a tap while typing shows the whole text
		Assert.Equal("Find the objects named at the bottom of the screen.", tutorial.textTutorial.text);
		Shown("Find the objects named at the bottom of the screen.");
		Assert.False(Popup.activeSelf);

		ObjectProperties first = gameplay.currentHiddenObjects[0];
		EngineHost.Run(3f);
		Assert.True(Playing(hand, "TutorialTap"));
		LevelScene.Tap(first);
		Assert.True(Playing(c.hitGraphicsPool[0].transform.GetChild(0), "ObjectCorrectHit"));
		Assert.DoesNotContain(first, gameplay.currentHiddenObjects);
		Shown("Well done! Stuck? The hint button shows you where an object is.");
		c.hintButton.onClick.Invoke();
		Assert.True(Playing(c.hintHolder.transform.GetChild(0), "HintActive"));
		Assert.Equal(100, GlobalVariables.coins);
		EngineHost.Run(2f);
		// During the hint step only the hinted object's collider is enabled; Single throws if none
		// or several are enabled.
		LevelScene.Tap(gameplay.currentHiddenObjects.Single(o => Collider(o).enabled));

		Shown("Spread two fingers to zoom in.");
		Assert.True(Playing(tutorial.transform.Find("TutorialHands/ZoomHand/zoomHandAnimationHolder"), "TutorialZoomInHand"));
		LevelScene.Pinch(20f, 10);
		// Pinching out takes the orthographic size from 5 to 2.5, and the pinch below brings it
		// back to 5.
		Assert.Equal(2.5f, Camera.main.orthographicSize);
		Shown("Drag one finger to look around.");
		LevelScene.Drag(new Vector2(900f, 500f), new Vector2(1100f, 500f));
		// Dragging 200 pixels to the right moves the camera left.
		Assert.True(Camera.main.transform.position.x < -0.5f);
		Shown("Pinch two fingers to zoom out.");
		LevelScene.Pinch(-20f, 5);
		Assert.Equal(5f, Camera.main.orthographicSize);
		Shown("You are ready. Good luck!");

		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedRegular"));
		Assert.True(gameplay.enabled);
		// Two objects found at 10 points each give 20.
		Assert.Equal(20, gameplay.score);
		Assert.Null(Camera.main.GetComponent<CameraZoom_Tut>());
		Assert.True(Camera.main.GetComponent<CameraZoom>().enabled);
		Assert.All(gameplay.currentHiddenObjects, o => Assert.True(Collider(o).enabled));
		EngineHost.Run(1f);
		// The manager is removed about a second after the last line.
		Assert.Null(Tutorial);
	}

	[Fact]
	public void SkipEndsTheTutorialForGoodAndThePlayStarts()
	{
		GameplayManager gameplay = LevelScene.Start(0, 1, false);
		Shown("Find all the objects before the time runs out.", false);
		Assert.Equal("Skip", Popup.transform.Find("CharacterPopUpHolder/NoButtonHolder/Button/Text").GetComponent<Text>().text);
		Assert.False(gameplay.enabled);
		Assert.All(gameplay.currentHiddenObjects, o => Assert.False(Collider(o).enabled));

		Press("NoButtonHolder");
		Assert.False(Popup.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedTimeAttack"));
		Assert.True(gameplay.enabled && !gameplay.gamePaused);
		LevelScene.Tap(gameplay.currentHiddenObjects[0]);
		Assert.Equal(10, gameplay.score);
		EngineHost.Run(1f);
		Assert.Null(Tutorial);
		// Reloading the same level shows no tutorial once its completion key is set.
		LevelScene.Load(0, 1);
		Assert.Null(Tutorial);
	}

	[Fact]
	public void TheFlashlightTutorialEndsOnceTheLitObjectIsFoundAndThatObjectStaysFound()
	{
		GameplayManager gameplay = LevelScene.Start(0, 5, false);
		TutorialManager tutorial = Tutorial;
		Transform hand = tutorial.transform.Find("TutorialHands/TapHandAnimationHolder");
		ObjectProperties target = tutorial.flashlightTutorialObject.GetComponent<ObjectProperties>();
		FlashLightControler light = gameplay.flashLightHolder.GetComponentInChildren<FlashLightControler>();
		Shown("It is dark here. Only the flashlight shows the objects.");
		Shown("Drag the flashlight to an object.");
		Assert.False(Popup.activeSelf);

		// The finger is held a fifth of the screen height below the target, and the light is
		// expected to end up within 0.4 units of it.
		Vector3 finger = LevelScene.ScreenPoint(target) - new Vector3(0f, Screen.height / 5, 0f);
		EngineHost.MouseDown(finger);
		// Sends a Began touch, then Stationary touches, for up to 150 frames until the tap hand
		// appears.
		for (int i = 0; i < 150 && !Playing(hand, "TutorialTap"); i++)
		{
			EngineHost.SetTouches(new Touch { position = finger, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary });
			EngineHost.Frame();
		}
		EngineHost.MouseUp(finger);
		EngineHost.Frame();
		Assert.True(Playing(hand, "TutorialTap"));
		Assert.InRange(Vector2.Distance(light.transform.position, target.transform.position), 0f, 0.4f);
		LevelScene.Tap(target);
		Shown("Great! Now find the others in the dark.");

		Assert.Equal(1, PlayerPrefs.GetInt("TutorialCompletedFlashlight"));
		Assert.Equal(10, gameplay.score);
		Assert.True(light.enabled);
		Assert.DoesNotContain(target, gameplay.currentHiddenObjects);
		// The found object's collider stays disabled, so it cannot be tapped again.
		Assert.False(Collider(target).enabled);
	}
}
