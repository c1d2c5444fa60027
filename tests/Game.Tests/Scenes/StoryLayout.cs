/*
 * Writes the story objects straight into a StoryManager's fields, and the manager's own object is
 * built outside the canvas. Bubble returns the text and, through an out parameter, the name tag,
 * so each call fills two fields. The character, choice, question and tutorial objects go in as
 * EngineHost prefabs. Characters are also registered as resources under the path a story loads
 * them from. Every UI node is a RectTransform parented with worldPositionStays false.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// The Level scene's story parts as Unity holds them: StoryManager and StorySoundManager on their own object, and the
// story canvas with the character holders (parent animates Show/Hide), speech and thought bubbles (ShowText/HideText),
// name tags, choice panels and a full-screen tap area; the story characters Resources "Characters/<actor>/Character",
// the choice and question prefabs, and the tutorial prefab (TutorialManager with its mask hole, hands and popup).
public static class StoryLayout
{
	/// <summary>
	/// The canvas must already exist; of gameplay, only its tutorialPrefab field is written.
	/// </summary>
	public static void Build(GameObject storyCanvas, GameplayManager gameplay)
	{
		StoryManager story = new GameObject("StoryManager").AddComponent<StoryManager>();	// stays when the canvas goes
		// The three lists start empty; the story tests read listOfTemporaryConditions after a
		// choice.
		story.listOfCharacters = new List<StoryCharacter>();
		story.listOfActions = new List<string>();
		story.listOfTemporaryConditions = new List<string>();
		story.transparentBackgroundAnimator = Add<Animator>(storyCanvas, "TransparentBackground");
		story.leftCharacterHolder = Holder(storyCanvas, "Left");
		story.rightCharacterHolder = Holder(storyCanvas, "Right");
		story.middleCharacterHolder = Holder(storyCanvas, "Middle");
		story.leftCharacterText = Bubble(storyCanvas, "LeftSpeech", out story.leftCharacterNameHolder);
		story.leftCharacterCloudText = Bubble(storyCanvas, "LeftCloud", out story.leftCharacterCloudNameHolder);
		story.rightCharacterText = Bubble(storyCanvas, "RightSpeech", out story.rightCharacterNameHolder);
		story.rightCharacterCloudText = Bubble(storyCanvas, "RightCloud", out story.rightCharacterCloudNameHolder);
		story.middleCharacterText = Bubble(storyCanvas, "MiddleSpeech", out story.middleCharacterNameHolder);
		story.leftCharacterChoicesHolder = Choices(storyCanvas, "LeftChoices");
		story.rightCharacterChoicesHolder = Choices(storyCanvas, "RightChoices");
		// Passes the Choice method group itself, so EngineHost.Prefab receives a factory rather
		// than a built object.
		story.choicePrefab = EngineHost.Prefab(Choice);
		story.questionPrefab = EngineHost.Prefab(() =>
		{
			GameObject question = new GameObject("Question", typeof(RectTransform));
			Add<TextMeshProUGUI>(question, "Text");
			return question;
		});
		// ShowFullText is the tap area's only listener; the story tests press this button to
		// finish or advance a line.
		Wire(Add<Button>(storyCanvas, "TapArea"), story.ShowFullText);
		// The sound manager shares the StoryManager's object, so its clips become children of that
		// object and stay with it when the canvas goes.
		StorySoundManager sounds = story.gameObject.AddComponent<StorySoundManager>();
		sounds.soundClick = SplashScene.Audio(sounds, "StoryClick", 0.2f);
		sounds.soundChoiceSelected = SplashScene.Audio(sounds, "ChoiceSelected", 0.5f);
		// One prefab per actor, each registered under Characters/<actor>/Character.
		foreach (string actor in new[] { "Narator", "Anna", "Bob", "Me" })
			EngineHost.RegisterResource("Characters/" + actor + "/Character", EngineHost.Prefab(() => Character(actor)));
		gameplay.tutorialPrefab = EngineHost.Prefab(Tutorial);
	}

	static GameObject Character(string actor)
	{
		GameObject root = new GameObject("Character", typeof(RectTransform));
		StoryCharacter character = root.AddComponent<StoryCharacter>();
		// Setting a component's name renames its object, so the root ends up named after the actor
		// rather than "Character".
		character.name = actor;
		character.scaleOnScene = Vector3.one;
		// This Body animator is what the tests reach through holder child 0, then child 0, for
		// emotion states such as Sad.
		Add<Animator>(root, "Body");	// one state per emotion
		return root;
	}

	// a held answer: fill image, price tag, "ChoiceSelected" animation
	static GameObject Choice()
	{
		// The root carries the Animator that the tests check for ChoiceSelected; ChoiceButton is
		// added last, once all the children exist.
		GameObject choice = new GameObject("Choice", typeof(RectTransform));
		choice.AddComponent<Image>();
		choice.AddComponent<Animator>();
		Add<TextMeshProUGUI>(choice, "Text");
		Add<Image>(Node(choice, "ChoiceBackground"), "ChoiceFillImage");
		Add<Text>(Node(choice, "PriceHolder"), "Text");
		choice.AddComponent<ChoiceButton>();
		return choice;
	}

	static GameObject Tutorial()
	{
		GameObject root = new GameObject("Tutorial", typeof(RectTransform));
		TutorialManager tutorial = root.AddComponent<TutorialManager>();
		GameObject mask = Node(root, "MaskHoleHolder");
		// The central hole is 200 by 200, and each of the four side pieces is 4000 by 4000.
		Node(mask, "MaskHole").GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
		foreach (string side in new[] { "Left", "Right", "Up", "Down" })
			Node(mask, "MaskHole" + side).GetComponent<RectTransform>().sizeDelta = new Vector2(4000f, 4000f);
		// The mask, both hands and the popup holder all start inactive.
		mask.SetActive(false);
		GameObject hands = Node(root, "TutorialHands");
		Add<Animator>(hands, "TapHandAnimationHolder").gameObject.SetActive(false);
		Add<Animator>(Node(hands, "ZoomHand"), "zoomHandAnimationHolder").gameObject.SetActive(false);
		GameObject holder = Node(root, "TutorialHolder");
		GameObject popup = Node(holder, "CharacterPopUpHolder");
		GameObject bubble = Node(popup, "BubbleHolder");
		tutorial.textTutorial = Add<Text>(bubble, "Text");
		// The Yes button calls ShowFullTextForTutorial; its label object is named CONTINUE and
		// tagged UpperCase.
		Add<Text>(Wire(Add<Button>(Node(bubble, "YesButtonHolder"), "Button"), tutorial.ShowFullTextForTutorial).gameObject, "CONTINUE").tag = "UpperCase";
		// The No button hangs directly under the popup rather than the bubble, and calls
		// SkipTutorial.
		Add<Text>(Wire(Add<Button>(Node(popup, "NoButtonHolder"), "Button"), tutorial.SkipTutorial).gameObject, "Text");
		holder.SetActive(false);
		return root;
	}

	/// <summary>
	/// Returns the inner Holder; the animated object is its parent, which is why the tests read
	/// holder.transform.parent for Show and Hide.
	/// </summary>
	static GameObject Holder(GameObject parent, string name) => Node(Add<Animator>(parent, name).gameObject, "Holder");

	// bubble (animated) / Panel / Text and Name
	static TextMeshProUGUI Bubble(GameObject parent, string name, out TextMeshProUGUI nameTag)
	{
		// Name and Text are siblings under Panel, while the Animator sits on the outer named
		// object.
		GameObject panel = Node(Add<Animator>(parent, name).gameObject, "Panel");
		nameTag = Add<TextMeshProUGUI>(panel, "Name");
		return Add<TextMeshProUGUI>(panel, "Text");
	}

	// panel / ChoicesTransparentBG (animated) and Choices (animated) / Holder
	static Transform Choices(GameObject parent, string name)
	{
		GameObject panel = Node(parent, name);
		Add<Animator>(panel, "ChoicesTransparentBG");
		// Returns Holder's transform; the tests go to its parent for the ShowChoices and
		// HideChoices states.
		return Node(Add<Animator>(panel, "Choices").gameObject, "Holder").transform;
	}

	static Button Wire(Button button, UnityAction click)
	{
		// Returns the same button so calls can be chained, as Tutorial does when it adds a label
		// to it.
		button.onClick.AddListener(click);
		return button;
	}

	static GameObject Node(GameObject parent, string name)
	{
		GameObject node = new GameObject(name, typeof(RectTransform));
		// With worldPositionStays false, the new RectTransform keeps its local values.
		node.transform.SetParent(parent.transform, false);
		return node;
	}

	/// <summary>
	/// Returns the component added to the new child node, not the node itself.
	/// </summary>
	static T Add<T>(GameObject parent, string name) where T : Component => Node(parent, name).AddComponent<T>();
}
