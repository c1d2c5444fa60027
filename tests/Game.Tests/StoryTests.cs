/*
 * Runs a story level through the StoryLayout objects. It checks what StoryManager writes into
 * bubbles, name tags, animator states and conditions, and what PlayerPrefs holds at the end. Tap
 * presses the full-screen tap area and runs a frame, Next also waits for canTapToContinue, and
 * Answers goes through to the first question. Load seeds world 1 stars so the story level opens,
 * and can give the following level a branching xml list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// A story level (world 2 level 5, Resources "Story/en/Story1.xml"): lines typed into the speaker's bubble, taps, choices.
public class StoryTests : EngineTest
{
	static StoryManager Story => StoryManager.Instance;

	/// <summary>
	/// Reads layer 0 of the Animator on owner's object.
	/// </summary>
	static bool Playing(Component owner, string state) => owner.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

	static void Tap()
	{
		GameObject.Find("StoryCanvas/TapArea").GetComponent<Button>().onClick.Invoke();
		EngineHost.Frame();
	}

	// taps on to the next line and waits until it is typed out
	static void Next()
	{
		Tap();
		// Fails the test if the line has not finished typing within five seconds.
		Assert.True(EngineHost.RunUntil(() => Story.canTapToContinue, 5f));
	}

	// plays the opening lines and the question, then taps to show the answers
	static ChoiceButton[] Answers()
	{
		Assert.True(EngineHost.RunUntil(() => Story.canTapToContinue, 10f));
		Next();
		Next();
		Next();
		Tap();
		// The answers are read from the left choices holder; the question sits among them but has
		// no ChoiceButton, so it is not returned.
		return Story.leftCharacterChoicesHolder.GetComponentsInChildren<ChoiceButton>();
	}

	// the player has reached the story level; a later level may branch on where this story leads
	static GameplayManager Load(string branchingXmls = null)
	{
		// Four levels at 3 stars each make 12, with the fifth open, so level index 4 of world
		// index 1 can be loaded.
		PlayerPrefs.SetString("StarsPoints_World1", "0,3#0,3#0,3#0,3#0,0#0,-1");
		LevelScene.Splash();
		if (branchingXmls != null)
		{
			// Both lists use '!' between options; as the save checks below show, the first answer
			// leads to the first option of each.
			GlobalVariables.storyLevelXmls[1][5] = branchingXmls;
			GlobalVariables.possibleStoryLocationsFromXml.Add("12!13");
		}
		return LevelScene.Load(1, 4);
	}

	static void Hold(ChoiceButton answer, float seconds)
	{
		// Only a pointer-down is sent; how long the answer is held comes from running the engine.
		answer.OnPointerDown(new PointerEventData(EventSystem.current));
		EngineHost.Run(seconds);
	}

	[Fact]
	public void AStoryLevelTypesEachLineIntoItsSpeakersBubbleAndATapFinishesOrContinuesIt()
	{
		Load();
		StoryManager story = Story;
		Assert.True(EngineHost.RunUntil(() => story.canTapToContinue, 10f));
		Assert.Equal("A <b>quiet</b> morning in the old town.", story.middleCharacterText.text);
		Assert.True(Playing(story.middleCharacterHolder.transform.parent, "Show"));
		Assert.True(story.middleCharacterHolder.transform.GetChild(0).gameObject.activeSelf);

		Tap();
		Assert.True(StorySoundManager.storySoundManager.soundClick.isPlaying);
		// Waits until typing has begun, then checks that the shown text is a proper prefix of the
		// full line.
		EngineHost.RunUntil(() => story.leftCharacterText.text.Length > 3, 3f);
		Assert.StartsWith(story.leftCharacterText.text, "Good morning, Me!");
		Assert.NotEqual("Good morning, Me!", story.leftCharacterText.text);
		Tap();
		EngineHost.Frame();
		// The second tap completes the line at once.
		Assert.Equal("Good morning, Me!", story.leftCharacterText.text);
		Assert.Equal("Anna", story.leftCharacterNameHolder.text);
		Assert.True(Playing(story.middleCharacterHolder.transform.parent, "Hide"));
		Assert.True(story.canTapToContinue);

		Next();
		Assert.Equal("Someone took my <b>watch</b>.", story.rightCharacterText.text);
		Assert.Equal("Bob", story.rightCharacterNameHolder.text);
		Assert.True(Playing(story.leftCharacterHolder.transform.parent, "Hide"));
		Assert.True(Playing(story.rightCharacterHolder.transform.parent, "Show"));
		// Holder child 0 is the character and its child 0 is the Body animator.
		Assert.True(Playing(story.rightCharacterHolder.transform.GetChild(0).GetChild(0), "Sad"));
	}

	[Fact]
	public void HoldingTheFirstAnswerPlaysItsResponseSetsItsConditionAndTheEndSavesTheStory()
	{
		GameplayManager gameplay = Load("scene_0002.xml!scene_0003.xml");
		ChoiceButton[] answers = Answers();
		Transform choices = Story.leftCharacterChoicesHolder;
		Assert.Equal(new[] { "Yes, let's look.", "Not today." }, answers.Select(a => a.transform.Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text));
		Assert.Equal("Shall we look for it?", choices.GetChild(2).Find("Text").GetComponent<TMPro.TextMeshProUGUI>().text);
		Assert.True(Playing(choices.parent, "ShowChoices"));

		// Holding for 0.3 seconds selects the answer, while a release after 0.1 seconds does not,
		// as the last test shows.
		Hold(answers[0], 0.3f);
		Assert.True(StorySoundManager.storySoundManager.soundChoiceSelected.isPlaying);
		Assert.True(Playing(answers[0], "ChoiceSelected"));
		Assert.True(EngineHost.RunUntil(() => Story.canTapToContinue, 5f));
		Assert.True(Playing(choices.parent, "HideChoices"));
		Assert.Equal("Thank you!", Story.rightCharacterText.text);
		Assert.Contains("Helped", Story.listOfTemporaryConditions);
		Next();
		Assert.Equal("Let's start in the <b>square</b>.", Story.leftCharacterText.text);
		Next();
		Assert.Equal("To be continued.", Story.middleCharacterText.text);

		Tap();
		EngineHost.Run(3f);
		Assert.True(Playing(Story.transparentBackgroundAnimator, "Hide"));
		// A finished story scores the entry at index 4 of starValuesLevel1.
		Assert.Equal(GlobalVariables.starValuesLevel1[4], gameplay.score);
		Assert.True(LevelScene.Controler.gameOverPanel.activeSelf);
		Assert.True(LevelScene.Controler.finishContinueButton.activeSelf);
		Assert.False(LevelScene.Controler.finishReplayButton.activeSelf);
		Assert.Equal("Helped", PlayerPrefs.GetString("Conditions"));
		Assert.Equal("12", PlayerPrefs.GetString("StoryLocations"));
		// The first answer led to the first option of each branching list.
		Assert.Equal("scene_0002.xml", PlayerPrefs.GetString("ChoiceXmls"));
		Assert.Contains("Story1.xml", PlayerPrefs.GetString("CompletedXMLs").Split(','));
	}

	[Fact]
	public void AStoryWhoseLastItemIsGatedByAnUnmetConditionEndsAfterTheItemBefore()
	{
		string xml = ((TextAsset)Resources.Load("Story/en/Story1")).text;
		// Inserts condition="Lost" before the last StoryLine's type attribute, gating the final
		// line on a condition this run never sets.
		EngineHost.RegisterResource("Story/en/Story1", new TextAsset(xml.Insert(xml.LastIndexOf("type=\"StoryLine\""), "condition=\"Lost\" ")));
		Load();
		Hold(Answers()[0], 0.3f);
		Assert.True(EngineHost.RunUntil(() => Story.canTapToContinue, 5f));
		Next();
		Assert.Equal("Let's start in the <b>square</b>.", Story.leftCharacterText.text);

		Tap();
		EngineHost.Run(3f);
		Assert.True(Playing(Story.transparentBackgroundAnimator, "Hide"));
		Assert.True(LevelScene.Controler.gameOverPanel.activeSelf);
	}

	[Fact]
	public void TheOtherAnswerLeavesTheConditionUnmetSoTheItemItGatesIsSkipped()
	{
		PlayerPrefs.SetString("Conditions", "MetAnna");	// kept from an earlier story
		Load();
		ChoiceButton[] answers = Answers();
		Image fill = answers[1].transform.Find("ChoiceBackground/ChoiceFillImage").GetComponent<Image>();

		Hold(answers[1], 0.1f);
		answers[1].OnPointerUp(new PointerEventData(EventSystem.current));
		EngineHost.Run(0.5f);
		// Released after 0.1 seconds, the fill resets to 0 and no response is selected.
		Assert.Equal(0f, fill.fillAmount);
		Assert.False(StoryManager.responseSelected);

		Hold(answers[1], 0.3f);
		Assert.True(EngineHost.RunUntil(() => Story.canTapToContinue, 5f));
		// The second answer goes straight to the last line, skipping the response and the square
		// line.
		Assert.Equal("To be continued.", Story.middleCharacterText.text);
		Assert.DoesNotContain("Helped", Story.listOfTemporaryConditions);
		Tap();
		EngineHost.Run(3f);
		Assert.True(LevelScene.Controler.gameOverPanel.activeSelf);
		// The earlier condition is kept and nothing is added, and no story location is saved.
		Assert.Equal("MetAnna", PlayerPrefs.GetString("Conditions"));
		Assert.Equal("", PlayerPrefs.GetString("StoryLocations"));
	}
}
