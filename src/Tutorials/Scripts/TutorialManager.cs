/*
 * Runs a step-by-step tutorial inside the gameplay scene for one of ten game modes, and takes over
 * from GameplayManager while it runs. Start reads the mode and the language, loads that mode's
 * slice of localized texts into a shared queue, and prepares the pieces each mode needs.
 * ShowTutorial then copies gameplay state in, disables GameplayManager and starts typing the first
 * text. Taps on the popup, hint presses, clicks on hidden objects, and mosaic or card events
 * checked in Update all lead into NextStep, which advances currentStep and moves the mask hole,
 * the hand pointers and the popup for that mode. When currentStep reaches the mode's total,
 * SkipTutorial writes the state back, records completion in PlayerPrefs and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Awake, Start and the step methods look up children such as "MaskHoleHolder", "TutorialHands/..."
/// and "TutorialHolder/..." by path, and use a scene object named "Canvas" that carries
/// MenuManager. If any of these is missing, a null reference is dereferenced when the lookup result
/// is used.
/// </summary>
public class TutorialManager : MonoBehaviour {

	/// <summary>
	/// Queue of texts for the current mode. TypeTutorialText always shows entry 0 and then removes
	/// it, so Count is the number of texts still to show. The list is static, so it outlives this
	/// instance, and ParseTutorialForAdequateGameplay clears it before refilling it.
	/// </summary>
	public static List<string> tutorialTexts = new List<string>();

	/// <summary>
	/// Offset of this mode's first text in the tutorial JSON array. It is computed by summing the
	/// text counts of all earlier modes.
	/// </summary>
	private int startIndex;
	/// <summary>
	/// Number of texts per mode, indexed by gameMode 0 to 9. The entries must follow the order in
	/// which the modes' texts appear in the language files, or startIndex lands on another mode's
	/// texts.
	/// </summary>
	private int[] numberOfSteps_Text = { 6, 1, 1, 1, 1, 3, 1, 1, 3, 3 };
	/// <summary>
	/// Total step count per mode. Each NextStep_ method calls SkipTutorial once currentStep reaches
	/// this value. For mode 0 the value is 13, so steps 1 to 12 run and the twelfth increment ends
	/// the tutorial.
	/// </summary>
	private int[] numberOfSteps_WholeTutorial = { 13, 2, 2, 2, 2, 6, 1, 1, 6, 6 };
	public Text textTutorial;
	private int gameMode = 1;
	private string chosenLanguage = "en";
	/// <summary>
	/// Seconds between typed letters. A 50-letter text takes about 0.5 + 50 × 0.02 = 1.5 seconds to
	/// finish, counting the initial wait in TypeTutorialText.
	/// </summary>
	private float pauseBetween2Letters = 0.02f;
	/// <summary>
	/// Set by a tap while a text is still typing. TypeTutorialText checks it before each letter and
	/// jumps straight to the full text.
	/// </summary>
	private bool showFullMsg;
	/// <summary>
	/// True only after a text has finished typing. It decides whether a tap advances the tutorial
	/// or only completes the current text.
	/// </summary>
	private bool canTapToContinue;
	/// <summary>
	/// Public statics, readable without an instance. Regular-mode steps 7, 9 and 11 set them to
	/// true, and nothing in this class sets them back.
	/// </summary>
	public static bool zoomAllowed = false;
	public static bool canZoomIn = false;
	public static bool canZoomOut = false;
	/// <summary>
	/// Parent of the highlight hole and the four panels around it. Steps move this holder over
	/// whatever the player should look at.
	/// </summary>
	private Transform maskHoleHolder;
	private Transform canvas;

	/// <summary>
	/// Copies of GameplayManager's zoom flags, taken in CopyFromGameplayManager. isZooming blocks
	/// object clicks in Update, and isZoomedIn decides whether a hint, or the hand-back, zooms out
	/// first.
	/// </summary>
	public static bool isMovingZoomedImage;
	public static bool isZooming;
	public static bool isZoomedIn;
	/// <summary>
	/// Assigned by reference from GameplayManager, so the Add and RemoveAt calls in Update change
	/// gameplay's own list.
	/// </summary>
	private List<ObjectProperties> currentHiddenObjects;
	private int score;
	private int basicPointsValue;
	private int coinsCollected;
	private GameObject[] hitGraphicsPool;

	/// <summary>
	/// Shared with GameplayManager by reference as well. Entry 0 is the next object offered after a
	/// find.
	/// </summary>
	private List<ObjectProperties> remainingHiddenObjectsList;
	/// <summary>
	/// -1 means no object is hinted. It is reset to -1 when state is copied in, chosen at random by
	/// ShowHint, and cleared when the hinted object is found.
	/// </summary>
	private int hintedObjectIndex;
	private GameObject hintHolder;
	private Transform hiddenObjectsHolderInterface;

	/// <summary>
	/// Update tests clicks on hidden objects only while this is true. MoveHighlight or flashlight
	/// step 4 set it, and a successful hit clears it.
	/// </summary>
	private bool canClickOnObjects;
	public GameObject handObjectHolder;
	public Transform flashLightHolder;
	public GameObject flashlightTutorialObject;
	/// <summary>
	/// One-based step counter. Step 1 is the first text, started by ShowTutorial. Each NextStep_
	/// method increments the counter before acting, so a case label names the step being entered.
	/// </summary>
	private int currentStep = 1;
	/// <summary>
	/// Read by ShowFullTextForTutorial. When true, the popup stays open after a tap because the
	/// next step types another text. When false, the popup closes so the scene can be used.
	/// </summary>
	public static bool nextTutorialStepIsText;
	public MosaicGameManager mosaicGameManager;
	public MosaicPartScript mosaicPart;
	public MosaicPartScript secondMosaicPart;
	/// <summary>
	/// One-shot latch for Update's mosaic and card checks. It is set true when a condition fires,
	/// so NextStep runs only once, and step 4 resets it to false so the following check can fire.
	/// Memory mode reuses this same field.
	/// </summary>
	public bool mosaicPartSelected;

	public MemoryGameManager memoryGameManager;
	public CardScript card1;
	public CardScript card2;

	static TutorialManager instance;
	/// <summary>
	/// Found with FindObjectOfType on first access and cached afterwards. It is null when no
	/// TutorialManager exists in the scene.
	/// </summary>
	public static TutorialManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
			}

			return instance;
		}
	}

	/// <summary>
	/// Caches the transforms before Start runs, because StickToHole in Start needs maskHoleHolder.
	/// </summary>
	void Awake()
	{
		maskHoleHolder = transform.Find ("MaskHoleHolder");
		handObjectHolder = transform.Find ("TutorialHands/TapHandAnimationHolder").gameObject;
		canvas = GameObject.Find ("Canvas").transform;
	}

	void Start()
	{
        // The mode and language read here drive every later step and the text file name. They must
        // be set before this object starts.
        gameMode = GlobalVariables.gameMode;
        chosenLanguage = LanguageManager.selectedLanguage;
        StickToHole ();
		ParseTutorialForAdequateGameplay (gameMode);
		// On Amazon builds in regular mode, the hint is made ready at once: full fill, white icon,
		// enabled button and a hint value of 0. This lets the hint button be pressed at step 4
		// without waiting for it to fill.
		if (GlobalVariables.isAmazon && gameMode == 0) {
			GameplayManager.gameplayManager.hintReady = true;
			LevelControler.Instance.hintButtonIcon.color = Color.white;
			LevelControler.Instance.hintButtonBackground.fillAmount = 1;
			LevelControler.Instance.hintButtonAnimator.GetComponent<Button>().enabled = true;
			GameplayManager.gameplayManager.hintValue = 0;
		}

		// Flashlight mode needs a target far enough from the starting flashlight to require a
		// drag, a hand pointer placed on the flashlight, and the flashlight disabled until step 3.
		if (gameMode == 5) {
			flashLightHolder = GameObject.Find ("ScenePrefab/FlashLightHolder/FlashLight").transform;
			// Find first object of current hidden objects further than 1.7 distance from flashlight
			foreach (ObjectProperties op in GameplayManager.gameplayManager.currentHiddenObjects) {
				// If no object lies farther than 1.7 units away, flashlightTutorialObject keeps
				// the value it already had.
				if (Vector2.Distance (flashLightHolder.position, op.transform.position) > 1.7f) {
					flashlightTutorialObject = op.gameObject;
					break;
				}
			}

			// Deactivate collider for all other hidden objects until flashlight gets to them
			foreach (ObjectProperties op in GameplayManager.gameplayManager.currentHiddenObjects) {
				if (op != flashlightTutorialObject) {
					op.transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = false;
				}
			}

			// Move hand to flashlight
			SetObjectPositionToCanvasPosition (handObjectHolder, flashLightHolder.transform.position);
			currentHiddenObjects = GameplayManager.gameplayManager.currentHiddenObjects;
			// Step 3 enables the flashlight again, so the player cannot move it during the opening
			// texts.
			flashLightHolder.GetComponent<FlashLightControler> ().enabled = false;
			// Step 2 is also a text, so the first tap keeps the popup open.
			nextTutorialStepIsText = true;
		}

		// In mosaic mode steps 1 and 2 are both texts. The latch is cleared here so the step 3
		// selection check can fire.
		if (gameMode == 8) {
			nextTutorialStepIsText = true;
			mosaicGameManager = GameObject.Find ("MosaicGamePanel").GetComponent<MosaicGameManager> ();
			mosaicPartSelected = false;
		}

		// Every card's collider stays disabled until step 3 enables card1 and step 4 enables
		// card2, so only the guided card can be turned.
		if (gameMode == 9) {
			nextTutorialStepIsText = true;
			memoryGameManager = GameObject.Find ("CardGame").GetComponent<MemoryGameManager> ();
			mosaicPartSelected = false;
			for (int i = 0; i < memoryGameManager.cards.Count; i++) {
				memoryGameManager.cards [i].GetComponent<BoxCollider2D> ().enabled = false;
			}
		}

		// The continue label is upper-cased only when its object is tagged "UpperCase". The skip
		// label below follows the same rule.
		if (transform.Find ("TutorialHolder/CharacterPopUpHolder/BubbleHolder/YesButtonHolder/Button/CONTINUE").tag == "UpperCase") {
			transform.Find ("TutorialHolder/CharacterPopUpHolder/BubbleHolder/YesButtonHolder/Button/CONTINUE").GetComponent<Text> ().text = LanguageManager.tapToContinue.ToUpper ();
		} else {
			transform.Find ("TutorialHolder/CharacterPopUpHolder/BubbleHolder/YesButtonHolder/Button/CONTINUE").GetComponent<Text> ().text = LanguageManager.tapToContinue;
		}

		if (transform.Find ("TutorialHolder/CharacterPopUpHolder/NoButtonHolder/Button/Text").tag == "UpperCase") {
			transform.Find ("TutorialHolder/CharacterPopUpHolder/NoButtonHolder/Button/Text").GetComponent<Text> ().text = LanguageManager.skip.ToUpper ();
		} else {
			transform.Find ("TutorialHolder/CharacterPopUpHolder/NoButtonHolder/Button/Text").GetComponent<Text> ().text = LanguageManager.skip;
		}
	}
	
	/// <summary>
	/// Places the four panels around the hole so that their inner edges touch its edges. For
	/// example, a hole at x = 0 with width 200 has its left edge at -100, so a left panel 1000 wide
	/// is centred at -100 - 500 = -600. The vertical panels keep their x, and the horizontal panels
	/// keep their y.
	/// </summary>
	void StickToHole()
	{
		Transform maskHole = maskHoleHolder.Find ("MaskHole");
		float left = maskHole.GetComponent<RectTransform> ().anchoredPosition.x - maskHole.GetComponent<RectTransform> ().sizeDelta.x / 2f;
		float right = maskHole.GetComponent<RectTransform> ().anchoredPosition.x + maskHole.GetComponent<RectTransform> ().sizeDelta.x / 2f;
		float up = maskHole.GetComponent<RectTransform> ().anchoredPosition.y + maskHole.GetComponent<RectTransform> ().sizeDelta.y / 2f;
		float down = maskHole.GetComponent<RectTransform> ().anchoredPosition.y - maskHole.GetComponent<RectTransform> ().sizeDelta.y / 2f;
		Transform maskHoleCurrent = maskHoleHolder.Find ("MaskHoleLeft");
		maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (left - maskHoleCurrent.GetComponent<RectTransform> ().sizeDelta.x / 2f,
			maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition.y);
		maskHoleCurrent = maskHoleHolder.Find ("MaskHoleRight");
		maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (right + maskHoleCurrent.GetComponent<RectTransform> ().sizeDelta.x / 2f,
			maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition.y);
		maskHoleCurrent = maskHoleHolder.Find ("MaskHoleUp");
		maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition.x,
			up + maskHoleCurrent.GetComponent<RectTransform> ().sizeDelta.y / 2f);
		maskHoleCurrent = maskHoleHolder.Find ("MaskHoleDown");
		maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (maskHoleCurrent.GetComponent<RectTransform> ().anchoredPosition.x,
			down - maskHoleCurrent.GetComponent<RectTransform> ().sizeDelta.y / 2f);
	}

	/// <summary>
	/// Start calls this while startIndex is still 0. For mode 5, startIndex becomes 6 + 1 + 1 + 1 +
	/// 1 = 10, and the loop reads entries 10, 11 and 12 of the "xml" array into the queue. For mode
	/// 0, it reads entries 0 to 5.
	/// </summary>
	public void ParseTutorialForAdequateGameplay(int indexOfGameplay)
	{
		if (indexOfGameplay > 0) {
			for (int i = 0; i < indexOfGameplay; i++) {
				startIndex += numberOfSteps_Text [i];
			}
		} else {
			startIndex = 0;
		}

		if (tutorialTexts.Count > 0) {
			tutorialTexts.Clear ();
		}
		
		// Loads Resources/Languages/Tutorials/Tutorials_ followed by the language code. If that
		// asset does not exist, Resources.Load returns null and reading .text throws.
		TextAsset textXml = (TextAsset)Resources.Load("Languages/Tutorials/Tutorials_"+chosenLanguage);
		JsonData tutorialData = JsonMapper.ToObject(textXml.text);
		for (int i = startIndex; i < startIndex + numberOfSteps_Text[indexOfGameplay]; i++)
		{
			tutorialTexts.Add((string)tutorialData ["xml"][i]);
		}
	}
	
	/// <summary>
	/// State is copied in first, which disables the object colliders and rewires the hint button,
	/// and only then is GameplayManager switched off. The popup opens 0.2 s later through
	/// StartTutorial.
	/// </summary>
	public void ShowTutorial()
    {
		CopyFromGameplayManager ();
        GameplayManager.gameplayManager.enabled = false;

        showFullMsg = false;

		textTutorial.text = string.Empty;
		transform.Find ("TutorialHolder").gameObject.SetActive (true);
		Invoke ("StartTutorial", 0.2f);
    }

	void StartTutorial()
	{
        // The coroutine is started by name, so StopCoroutine("TypeTutorialText") in SkipTutorial
        // can stop it.
        canvas.GetComponent<MenuManager>().ShowPopUpMenu(transform.Find("TutorialHolder").gameObject);
        StartCoroutine("TypeTutorialText");
    }

	/// <summary>
	/// Steps that show a new text call this. When the queue is already empty, it closes the popup
	/// instead of typing.
	/// </summary>
	public void NextStepOfTutorial()
	{
		showFullMsg = false;
		if (tutorialTexts.Count > 0) {
			StartCoroutine ("TypeTutorialText");
		} else {
			canvas.GetComponent<MenuManager> ().ClosePopUpMenu (transform.Find ("TutorialHolder").gameObject);
		}
	}

	/// <summary>
	/// The first tap during typing only completes the text. A tap after typing has finished
	/// advances the tutorial. canTapToContinue is cleared before NextStep, so a quick second tap
	/// cannot advance twice.
	/// </summary>
	public void ShowFullTextForTutorial()
	{
		if (canTapToContinue) {
			canTapToContinue = false;
			if (!nextTutorialStepIsText) {
				canvas.GetComponent<MenuManager> ().ClosePopUpMenu (transform.Find ("TutorialHolder").gameObject);
			}
			NextStep ();
		} else {
			if (showFullMsg == false) {
				showFullMsg = true;
			}
		}
		SoundManager.Instance.Play_ButtonClick();
	}

	public void NextStep()
	{
		// Dispatches on the mode read in Start. A value outside 0 to 9 does nothing.
		switch (gameMode) {
			case 0:
				NextStep_Regular ();
			break;
			case 1:
				NextStep_TimeAttack ();
			break;
			case 2:
				NextStep_Pictures ();
			break;
			case 3:
				NextStep_Silhouettes ();
			break;
			case 4:
				NextStep_Anagram ();
			break;
			case 5:
				NextStep_FlashLight ();
			break;
			case 6:
				NextStep_SceneParts ();
			break;
			case 7:
				NextStep_FindTheDifference ();
			break;
			case 8:
				NextStep_MosaicGame ();
			break;
			case 9:
				NextStep_MemoryGame ();
			break;
		}
	}

	/// <summary>
	/// The queue must be non-empty when this starts. After a 0.5 s wait it appends one letter every
	/// pauseBetween2Letters seconds, and stops early when showFullMsg is set.
	/// </summary>
	IEnumerator TypeTutorialText()
	{
		yield return new WaitForSeconds(0.5f);
		textTutorial.text = string.Empty;
		for (int i = 0; i < tutorialTexts[0].Length; i++)
		{
			if (showFullMsg) {
				break;
			}

			textTutorial.text += tutorialTexts[0][i];
			yield return new WaitForSeconds(pauseBetween2Letters);
		}

		// Sets the full text both after a complete loop and after a break. It then clears
		// showFullMsg so the flag does not cut the next text short, removes the shown entry from
		// the queue, and only then allows a tap to advance.
		textTutorial.text = tutorialTexts[0];
		showFullMsg = false;
		tutorialTexts.RemoveAt(0);
		canTapToContinue = true;
	}
	
	/// <summary>
	/// Ends the tutorial from any step. It stops typing, closes the popup, and hands state and
	/// control back to gameplay before recording completion.
	/// </summary>
	public void SkipTutorial()
	{
         StopCoroutine("TypeTutorialText");

        canvas.GetComponent<MenuManager>().ClosePopUpMenu(transform.Find("TutorialHolder").gameObject);
		CopyToGameplayManager ();

		// Each mode stores its own completion key in PlayerPrefs and mirrors it in
		// GlobalVariables. Mosaic and memory modes also re-enable the parts and cards that their
		// steps disabled.
		switch (gameMode)
		{
		case 0:
			PlayerPrefs.SetInt ("TutorialCompletedRegular", 1);
			GlobalVariables.tutorialCompletedRegular = true;
			break;
		case 1:
			PlayerPrefs.SetInt ("TutorialCompletedTimeAttack", 1);
			GlobalVariables.tutorialCompletedTimeAttack = true;
			break;
		case 2:
			PlayerPrefs.SetInt ("TutorialCompletedPictures", 1);
			GlobalVariables.tutorialCompletedPictures = true;
			break;
		case 3:
			PlayerPrefs.SetInt ("TutorialCompletedSilhouettes", 1);
			GlobalVariables.tutorialCompletedSilhouettes = true;
			break;
		case 4:
			PlayerPrefs.SetInt ("TutorialCompletedAnagram", 1);
			GlobalVariables.tutorialCompletedAnagram = true;
			break;
		case 5:
			PlayerPrefs.SetInt ("TutorialCompletedFlashlight", 1);
			GlobalVariables.tutorialCompletedFlashlight = true;
			break;
		case 6:
			PlayerPrefs.SetInt ("TutorialCompletedSceneParts", 1);
			GlobalVariables.tutorialCompletedSceneParts = true;
			break;
		case 7:
			PlayerPrefs.SetInt ("TutorialCompletedFindTheDifference", 1);
			GlobalVariables.tutorialCompletedFindTheDifference = true;
			break;
		case 8:
			PlayerPrefs.SetInt ("TutorialCompletedMosaicGame", 1);
			GlobalVariables.tutorialCompletedMosaicGame = true;
			for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++) {
				mosaicGameManager.mosaicParts [i].enabled = true;
			}
			break;
		case 9:
			PlayerPrefs.SetInt ("TutorialCompletedMemoryGame", 1);
			GlobalVariables.tutorialCompletedMemoryGame = true;
			for (int i = 0; i < memoryGameManager.cards.Count; i++) {
				memoryGameManager.cards [i].GetComponent<BoxCollider2D> ().enabled = true;
			}
			break;
		}

		// On Amazon builds, the modes other than regular restart the hint fill from the current
		// time. Regular mode had its hint made ready in Start.
		if (GlobalVariables.isAmazon) {
			if (gameMode != 0) {
				GameplayManager.gameplayManager.hintFillStartTime = Time.time;
				GameplayManager.gameplayManager.StartCoroutine ("HintProgressCoroutine");
			}
		}

		// Writes the completion keys to storage immediately instead of waiting for the application
		// to quit.
		PlayerPrefs.Save ();

		SoundManager.Instance.Play_ButtonClick ();
	}

	/// <summary>
	/// Returns false, so callers take their phone path.
	/// </summary>
	public static bool IsTablet()
	{
		return false;
	}

	/// <summary>
	/// Regular mode alternates texts and actions. Step 2 highlights the first listed object, 3 is
	/// text, 4 highlights the hint button, 5 highlights the hinted object, 6 is text, 7 shows the
	/// zoom-in hand, 8 is text, 9 shows the move hand, 10 is text, 11 shows the zoom-out hand and
	/// 12 is text; the next increment reaches 13 and ends. The texts at steps 1, 3, 6, 8, 10 and 12
	/// match numberOfSteps_Text[0] = 6.
	/// </summary>
	private void NextStep_Regular()
	{
        if (IsTablet() && currentStep == 5)
        {
			Transform handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
			handAnimator.gameObject.SetActive (false);
			currentStep = 12;
            tutorialTexts.RemoveRange(0, 3);
        }
        else
        {
            currentStep++;
        }

        if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		} else {
			Transform handAnimator;
			switch(currentStep)
			{
				case 2:
				maskHoleHolder.gameObject.SetActive(true);
				// The hole starts over the first slot of the hidden-object list. After 0.8 s,
				// MoveHighlight slides it to hidden object 0 and enables only that object's
				// collider.
				maskHoleHolder.position = canvas.Find("GameplayPanel/HiddenObjectsTextHolder").GetChild(0).position;
				StartCoroutine (MoveHighlight (0.8f, GameplayManager.gameplayManager.currentHiddenObjects [0].objectPosition, 0));
				break;
                case 3:
				maskHoleHolder.gameObject.SetActive(false);
				handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
				handAnimator.gameObject.SetActive (false);
				// The popup was closed when the previous text was tapped away, so it is reopened
				// before the next queued text is typed.
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial();
				break;
                case 4:
				maskHoleHolder.gameObject.SetActive(true);
				// MoveHighlightToHint shows the hand only in regular mode at step 4. Step 5 is
				// entered when ShowHint calls NextStep.
				StartCoroutine (MoveHighlightToHint (LevelControler.Instance.hintButtonAnimator.transform.parent.position));
				break;
				case 5:
				handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
				handAnimator.gameObject.SetActive (false);
				// Moves with no delay to the object chosen by ShowHint. Passing hintedObjectIndex
				// makes MoveHighlight enable exactly that object's collider.
				StartCoroutine (MoveHighlight (0f, GameplayManager.gameplayManager.currentHiddenObjects [hintedObjectIndex].objectPosition, hintedObjectIndex));
				break;
				case 6:
				maskHoleHolder.gameObject.SetActive(false);
				handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
				handAnimator.gameObject.SetActive (false);
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial();
				break;
				case 7:
				maskHoleHolder.gameObject.SetActive(true);
				// Centres the hole on the middle of the screen, and the zoom hand follows it
				// there.
				SetObjectPositionToCanvasPosition (maskHoleHolder.gameObject, Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0f)));
				Transform zoomHand = transform.Find ("TutorialHands/ZoomHand/zoomHandAnimationHolder");
				zoomHand.position = maskHoleHolder.position;
				zoomHand.gameObject.SetActive (true);
				zoomHand.GetComponent<Animator> ().Play ("TutorialZoomInHand");
				zoomAllowed = true;
				canZoomIn = true;
				// Action steps empty the text box so that no old text stays visible behind the
				// highlight.
				textTutorial.text = string.Empty;
				break;
				case 8:
				zoomHand = transform.Find ("TutorialHands/ZoomHand/zoomHandAnimationHolder");
				zoomHand.gameObject.SetActive (false);
				maskHoleHolder.gameObject.SetActive(false);
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial();
				break;
				case 9:
				maskHoleHolder.gameObject.SetActive(true);
                handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
				handAnimator.position = maskHoleHolder.position;
				handAnimator.gameObject.SetActive (true);
				handAnimator.GetComponent<Animator> ().Play ("TutorialMoveHand");
				zoomAllowed = true;
				textTutorial.text = string.Empty;
				break;
				case 10:
				maskHoleHolder.gameObject.SetActive(false);
				handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
				handAnimator.gameObject.SetActive (false);
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial();
				break;
				case 11:
				maskHoleHolder.gameObject.SetActive(true);
				zoomHand = transform.Find ("TutorialHands/ZoomHand/zoomHandAnimationHolder");
				zoomHand.position = maskHoleHolder.position;
				zoomHand.gameObject.SetActive (true);
				zoomHand.GetComponent<Animator> ().Play ("TutorialZoomOutHand");
				zoomAllowed = true;
				canZoomOut = true;
				textTutorial.text = string.Empty;
				break;
				case 12:
				zoomHand = transform.Find ("TutorialHands/ZoomHand/zoomHandAnimationHolder");
				zoomHand.gameObject.SetActive (false);
				maskHoleHolder.gameObject.SetActive(false);
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial();
				break;
			}
		}
	}

	/// <summary>
	/// Modes made only of text steps just count taps. For TimeAttack the total is 2, so the first
	/// tap after its single text reaches step 2 and ends the tutorial.
	/// </summary>
	private void NextStep_TimeAttack()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	private void NextStep_Pictures()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	/// <summary>
	/// Flashlight sequence. Step 2 is the second text, and the next step is not text, so its tap
	/// closes the popup. Step 3 frees the flashlight and loops the drag hand. Update enters step 4
	/// once the flashlight is within 0.4 of the target. Step 4 taps the target, step 5 is the last
	/// text, and step 6 ends the tutorial.
	/// </summary>
	private void NextStep_FlashLight()
	{
		currentStep++;

		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		} else {
			switch (currentStep) {
			case 2:
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				nextTutorialStepIsText = false;
				NextStepOfTutorial ();
				break;
			case 3:
				flashLightHolder.GetComponent<FlashLightControler> ().enabled = true;
				handObjectHolder.SetActive (true);

				// Started by name so that step 4 and Update can stop it by name.
				StartCoroutine ("MoveHandObjectFromOnePointToAnother");

				GameplayManager.gameStarted = true;
				break;
			case 4:
				StopCoroutine ("MoveHandObjectFromOnePointToAnother");
				flashLightHolder.GetComponent<FlashLightControler> ().enabled = false;
				handObjectHolder.SetActive (true);
				handObjectHolder.GetComponent<Animator> ().Play ("TutorialTap");
				// Puts the hand 0.4 world units below the target, and enables only the target's
				// collider for the tap.
				SetObjectPositionToCanvasPosition (handObjectHolder, flashlightTutorialObject.transform.position - new Vector3 (0f, 0.4f, 0f));
				nextTutorialStepIsText = true;
				canClickOnObjects = true;
				flashlightTutorialObject.transform.Find("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
				break;
			case 5:
				handObjectHolder.SetActive (false);
				canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
				NextStepOfTutorial ();
				break;
			}
		}
	}

	/// <summary>
	/// The hand starts on the flashlight, 50 canvas units lower, and plays the press animation.
	/// After 1.2 s it glides toward a point 0.1 below the target, moving 2% of the starting
	/// distance per frame, so about 50 frames, until it is within 0.2. It then plays the release
	/// animation and restarts itself by name after 1 s, so stopping by name ends the loop.
	/// </summary>
	IEnumerator MoveHandObjectFromOnePointToAnother()
	{
		SetObjectPositionToCanvasPosition (handObjectHolder, flashLightHolder.position);
		handObjectHolder.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (handObjectHolder.GetComponent<RectTransform> ().anchoredPosition.x, handObjectHolder.GetComponent<RectTransform> ().anchoredPosition.y - 50f);
		float distToObject = Vector2.Distance (handObjectHolder.transform.position, flashlightTutorialObject.transform.position - new Vector3 (0f, 0.1f, 0f));
		handObjectHolder.GetComponent<Animator> ().Play ("FlashlightTap");
		yield return new WaitForSeconds (1.2f);
		float step = 0.02f * distToObject;
		while (distToObject > 0.2f) {
			handObjectHolder.transform.position = Vector3.MoveTowards (handObjectHolder.transform.position, flashlightTutorialObject.transform.position - new Vector3 (0f, 0.1f, 0f), step);
			distToObject = Vector2.Distance (handObjectHolder.transform.position, flashlightTutorialObject.transform.position - new Vector3 (0f, 0.1f, 0f));
			yield return null;
		}
		handObjectHolder.GetComponent<Animator> ().Play ("FlashlightTapUp");
		yield return new WaitForSeconds (1f);
		StartCoroutine ("MoveHandObjectFromOnePointToAnother");
	}

	/// <summary>
	/// Only counts steps. SceneParts ends after its single text.
	/// </summary>
	private void NextStep_SceneParts()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	/// <summary>
	/// Only counts steps. FindTheDifference ends after its single text.
	/// </summary>
	private void NextStep_FindTheDifference()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	/// <summary>
	/// Mosaic sequence. Step 2 picks two parts and shows a text. Step 3 highlights the misplaced
	/// part with a tap hand, and Update advances once a part is selected. Step 4 moves the
	/// highlight to the second part, and Update advances once the first part sits in its original
	/// slot. Step 5 shows the last text and frees all parts, and step 6 ends the tutorial.
	/// </summary>
	private void NextStep_MosaicGame()
	{
		currentStep++;

		if (currentStep >= numberOfSteps_WholeTutorial [gameMode]) {
			SkipTutorial ();
		} else {
			switch (currentStep)
			{
				case 2:
					for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++) {
						// mosaicPart becomes the first part whose current slot differs from its
						// original slot.
						if (mosaicGameManager.mosaicParts [i].GetComponent<MosaicPartScript> ().originalPositionIndex != mosaicGameManager.mosaicParts[i].GetComponent<MosaicPartScript> ().currentPositionIndex) {
							mosaicPart = mosaicGameManager.mosaicParts [i];
							break;
						}
					}

					// secondMosaicPart is the part currently occupying mosaicPart's original slot.
					for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++) {
						if (mosaicGameManager.mosaicParts[i].currentPositionIndex == mosaicPart.originalPositionIndex) {
							secondMosaicPart = mosaicGameManager.mosaicParts [i];
							break;
						}
					}

					// Disables every other part so that only the two chosen parts react during the
					// guided steps.
					for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++) {
						if (mosaicGameManager.mosaicParts [i] != mosaicPart && mosaicGameManager.mosaicParts [i] != secondMosaicPart) {
							mosaicGameManager.mosaicParts [i].enabled = false;
						}
					}

					transform.Find ("TutorialHolder").gameObject.SetActive (true);
					canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
					nextTutorialStepIsText = false;
					NextStepOfTutorial ();
					break;
				case 3:
					maskHoleHolder.gameObject.SetActive (true);
					// The hole's anchored position is the sum of the part's and its parent's
					// anchored positions.
					maskHoleHolder.GetComponent<RectTransform> ().anchoredPosition = mosaicPart.GetComponent<RectTransform>().anchoredPosition +
						mosaicPart.transform.parent.GetComponent<RectTransform>().anchoredPosition;
					handObjectHolder.SetActive (true);
					handObjectHolder.GetComponent<Animator> ().Play ("TutorialTap");
					SetObjectPositionToCanvasPosition (handObjectHolder, mosaicPart.transform.position - new Vector3(0f, 0.4f, 0f));
					break;
				case 4:
					// mosaicPart stays disabled while the highlight travels. MoveHighlight
					// re-enables it on arrival, and -1 tells MoveHighlight to skip enabling a
					// hidden-object collider.
					mosaicPart.enabled = false;
					mosaicPartSelected = false;
					handObjectHolder.SetActive (false);
					StartCoroutine (MoveHighlight (0.1f, secondMosaicPart.transform.position, -1));
					nextTutorialStepIsText = true;
					break;
				case 5:
					maskHoleHolder.gameObject.SetActive (false);
					handObjectHolder.SetActive (false);
					transform.Find ("TutorialHolder").gameObject.SetActive (true);
					canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
					NextStepOfTutorial ();
					for (int i = 0; i < mosaicGameManager.mosaicParts.Count; i++) {
						mosaicGameManager.mosaicParts [i].enabled = true;
					}
					break;
			}
		}
	}

	/// <summary>
	/// Memory sequence, shaped like mosaic mode. Step 2 picks a matching pair, step 3 guides
	/// turning card1, step 4 guides turning card2, step 5 shows the last text, and step 6
	/// re-enables all cards and ends.
	/// </summary>
	private void NextStep_MemoryGame()
	{
		currentStep++;

		if (currentStep >= numberOfSteps_WholeTutorial [gameMode]) {
			for (int i = 0; i < memoryGameManager.cards.Count; i++) {
				memoryGameManager.cards [i].GetComponent<BoxCollider2D> ().enabled = true;
			}
			SkipTutorial ();
		} else {
			switch (currentStep)
			{
				case 2:
					// card1 is the first card, and card2 is another card with the same index, so
					// the two form a pair. If no such card exists, card2 keeps its previous value.
					card1 = memoryGameManager.cards [0];

					for (int i = 1; i < memoryGameManager.cards.Count; i++) {
						if (memoryGameManager.cards[i].index == card1.index && memoryGameManager.cards[i] != card1) {
							card2 = memoryGameManager.cards [i];
							break;
						}
					}

					transform.Find ("TutorialHolder").gameObject.SetActive (true);
					canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
					nextTutorialStepIsText = false;
					NextStepOfTutorial ();
					break;
				case 3:
					card1.GetComponent<BoxCollider2D> ().enabled = true;
					maskHoleHolder.gameObject.SetActive (true);
					SetObjectPositionToCanvasPosition (maskHoleHolder.gameObject, card1.transform.position);
					handObjectHolder.SetActive (true);
					handObjectHolder.GetComponent<Animator> ().Play ("TutorialTap");
					SetObjectPositionToCanvasPosition (handObjectHolder, card1.transform.position - new Vector3(0f, 0.4f, 0f));
					break;
				case 4:
					// Only card2 is made clickable, in addition to card1, which step 3 enabled.
					// The latch is reset so that Update can detect card2 being turned.
					card2.GetComponent<BoxCollider2D> ().enabled = true;
					mosaicPartSelected = false;
					handObjectHolder.SetActive (false);
					StartCoroutine (MoveHighlight (0.1f, card2.transform.position, -1));
					nextTutorialStepIsText = true;
					break;
				case 5:
					maskHoleHolder.gameObject.SetActive (false);
					handObjectHolder.SetActive (false);
					transform.Find ("TutorialHolder").gameObject.SetActive (true);
					canvas.GetComponent<MenuManager> ().ShowPopUpMenu (transform.Find ("TutorialHolder").gameObject);
					NextStepOfTutorial ();
					break;
			}
		}
	}

	private void NextStep_Silhouettes()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	private void NextStep_Anagram()
	{
		currentStep++;
		if (currentStep >= numberOfSteps_WholeTutorial[gameMode])
		{
			SkipTutorial ();
		}
	}

	/// <summary>
	/// Converts the world target to a canvas position centred on the canvas, the same way
	/// SetObjectPositionToCanvasPosition does. The step is fixed once at distance × deltaTime. For
	/// example, a distance of 600 and a deltaTime of 0.016 give 9.6 units per frame, so roughly 63
	/// frames.
	/// </summary>
	IEnumerator MoveHighlight(float initialDelay, Vector3 end, int index)
	{
		yield return new WaitForSeconds (initialDelay);
		RectTransform canvasRect = canvas.GetComponent<RectTransform> ();
		RectTransform maskHole = maskHoleHolder.GetComponent<RectTransform> ();
		Vector2 viewportPoint = Camera.main.WorldToViewportPoint (end);
		Vector2 endValue = new Vector2(viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
			viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
		float distToEnd = Vector2.Distance (maskHole.anchoredPosition, endValue);
		float step = 1f * Time.deltaTime * distToEnd;
		// Only the vertical gap keeps the loop running. The assignment after the loop snaps the
		// hole exactly onto the target.
		while (Mathf.Abs(maskHole.anchoredPosition.y - endValue.y) > 1f) {
			maskHole.anchoredPosition = Vector2.MoveTowards (maskHole.anchoredPosition, endValue, step);
			yield return null;
		}

		maskHoleHolder.GetComponent<RectTransform> ().anchoredPosition = endValue;
		yield return new WaitForSeconds (0.25f);
		// In the shown code, mosaicPart is set only by mosaic step 2.
		if (mosaicPart != null) {
			mosaicPart.enabled = true;
		}
		canClickOnObjects = true;
		// An index of -1 skips the collider. Otherwise the indexed hidden object becomes clickable
		// just as clicks are allowed.
		if (index != -1) {
			currentHiddenObjects [index].transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
		}
		ShowHandClickOnPosition (endValue);
		textTutorial.text = string.Empty;
	}

	/// <summary>
	/// Starts from the screen centre and moves in world space by 2.5 × deltaTime × distance per
	/// frame, which takes about 0.4 s, until the vertical gap is at most 0.1.
	/// </summary>
	IEnumerator MoveHighlightToHint(Vector3 end)
	{
		SetObjectPositionToCanvasPosition (maskHoleHolder.gameObject, Camera.main.ViewportToWorldPoint (new Vector3 (0.5f, 0.5f, 0f)));
		float distToEnd = Vector2.Distance (maskHoleHolder.position, end);
		float step = Time.deltaTime * distToEnd * 2.5f;
		while (Mathf.Abs(maskHoleHolder.position.y - end.y) > 0.1f) {
			maskHoleHolder.position = Vector3.MoveTowards (maskHoleHolder.position, end, step);
			yield return null;
		}
		if (gameMode == 0 && currentStep == 4) {
			Transform handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
			// The hand is placed 0.26 right of and 0.5 below the hole, and only when regular mode
			// is at step 4.
			handAnimator.position = maskHoleHolder.position + new Vector3 (0.26f, -0.5f, 0f);
			handAnimator.gameObject.SetActive (true);
		}
	}

	private void ShowHandClickOnPosition(Vector2 pos)
	{
		Transform handAnimator = transform.Find ("TutorialHands/TapHandAnimationHolder");
		// Places the hand 20 units right of and 50 units below the given anchored position, then
		// restarts its tap animation.
		handAnimator.GetComponent<RectTransform> ().anchoredPosition = pos + new Vector2(20f, -50f);
		handAnimator.gameObject.SetActive (true);
		handAnimator.GetComponent<Animator> ().Play ("TutorialTap");
	}

	/// <summary>
	/// Mode 6 passes pos to the raycast as a world point without converting it. Other modes convert
	/// it from screen coordinates. Only the first two hits are tested, and a hit counts when its
	/// grandparent carries ObjectProperties.
	/// </summary>
	private Transform RaycastFunction2D(Vector3 pos, Camera cam)
	{
		RaycastHit2D[] hits;
		if (gameMode != 6) {
			hits = Physics2D.RaycastAll (cam.ScreenToWorldPoint (pos), Vector2.zero);
		} else {
			hits = Physics2D.RaycastAll (pos, Vector2.zero);
		}
        if (hits.Length > 0)
        {
			// Raycast on whole object
			if (hits[0].transform.parent.parent.GetComponent<ObjectProperties> () != null) {
				return hits [0].transform;
			} else if (hits.Length > 1 && hits [1].transform.parent.parent.GetComponent<ObjectProperties> () != null) {
				return hits [1].transform;
			}
        }
        return null;
	}

	/// <summary>
	/// Changes only the local copy of the score. CopyToGameplayManager writes it back.
	/// </summary>
	public void AddPoints(int amount)
	{
		score = score + amount;
	}

	/// <summary>
	/// Maps the world position to viewport 0..1, then to canvas units measured from the canvas
	/// middle. On a 1080 × 1920 canvas, viewport (0.75, 0.5) becomes (810 - 540, 960 - 960) = (270,
	/// 0).
	/// </summary>
	public void SetObjectPositionToCanvasPosition(GameObject obj, Vector3 worldPosition)
	{
        RectTransform canvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(worldPosition);
        Vector2 objectPosition = new Vector2(viewportPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            viewportPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        obj.GetComponent<RectTransform>().anchoredPosition = objectPosition;
    }

	/// <summary>
	/// Uses the first inactive entry of the pool, and nothing plays when every entry is active. The
	/// text is formatted from basicPointsValue.
	/// </summary>
	public void ObjectHitAnimationPlay(Vector3 position, int pointsNumber)
	{
		for (int i = 0; i < hitGraphicsPool.Length; i++) {
			if (!hitGraphicsPool[i].activeInHierarchy) {
				hitGraphicsPool [i].SetActive (true);
				SetObjectPositionToCanvasPosition (hitGraphicsPool [i], position);
				if (gameMode != 9) {
					LevelControler.Instance.hitGraphicsPool [i].GetComponent<ObjectHitHolderInterface> ().SetXText ("1");
				} else {
					LevelControler.Instance.hitGraphicsPool [i].GetComponent<ObjectHitHolderInterface> ().SetXText ("");
				}
				string pointsNumberText = string.Empty;
                // Values above one million show millions, a dot and thousands: 1500000 becomes
                // "1.500.000 PTS". Values of 1000 or more show thousands followed by ".000": 12000
                // becomes "12.000 PTS". Smaller values are shown as they are, such as "500 PTS".
                if (basicPointsValue > 1000000)
                {
                    pointsNumberText += (basicPointsValue / 1000000) + ".";
                    pointsNumberText += (((basicPointsValue) % 1000000) / 1000).ToString("000") + ".000 PTS";
                }
                else if (basicPointsValue >= 1000)
                {
                    pointsNumberText += (basicPointsValue / 1000) + ".000 PTS";
                }
                else if (basicPointsValue < 1000)
                {
                    pointsNumberText += basicPointsValue + " PTS";
                }
				LevelControler.Instance.hitGraphicsPool [i].GetComponent<ObjectHitHolderInterface> ().SetPointsNumberText (pointsNumberText);
				// Play animations
				if (position.x >= 4f && position.y >= 0f || position.x >= 0f && position.y >= 4.17f) {
					hitGraphicsPool [i].transform.GetChild (0).GetComponent<Animator> ().Play ("ObjectCorrectHitRightUp", 0, 0f);
				} else if (position.x >= 4f && position.y <= 0f || position.x >= 0f && position.y <= -4.17f) {
					hitGraphicsPool [i].transform.GetChild (0).GetComponent<Animator> ().Play ("ObjectCorrectHitRightDown", 0, 0f);
				} else if (-4f >= position.x && position.y >= 0f || 0f >= position.x && position.y >= 4.17f) {
					hitGraphicsPool [i].transform.GetChild (0).GetComponent<Animator> ().Play ("ObjectCorrectHitLeftUp", 0, 0f);
				} else if (-4f >= position.x && position.y <= 0f || 0f >= position.x && position.y <= -4.17f) {
					hitGraphicsPool [i].transform.GetChild (0).GetComponent<Animator> ().Play ("ObjectCorrectHitLeftDown", 0, 0f);
				} else {
					hitGraphicsPool [i].transform.GetChild (0).GetComponent<Animator> ().Play ("ObjectCorrectHit", 0, 0f);
				}
				break;
			}
		}
	}

    /// <summary>
    /// Finds the list slot that shows the found object and then does one of two things. While
    /// objects remain, it refills the slot with remainingHiddenObjectsList[0]. When none remain, it
    /// plays the departing animation and blanks the slot. Modes without a case leave the list
    /// unchanged.
    /// </summary>
    public void RefreshInterfaceOfferedHiddenObjects(ObjectProperties foundObjectProperties)
    {
        if (remainingHiddenObjectsList.Count > 0)
        {
            switch (gameMode)
            {
                // Text modes find the slot by matching the object's translation text.
                case 0:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshTextGraphics(remainingHiddenObjectsList[0].translation);
						break;
					}
				}
				break;
				case 1:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshTextGraphics(remainingHiddenObjectsList[0].translation);
						break;
					}
				}
				break;
                // Picture and silhouette modes find the slot by comparing sprite references.
                case 2:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshImageGraphics(remainingHiddenObjectsList[0].objectSprite);
						break;
					}
				}
				break;
                case 3:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshImageGraphics(remainingHiddenObjectsList[0].objectSprite);
						break;
					}
				}
				break;
                // Anagram mode matches the slot by either the anagram or the translation text and
                // always refills it with the next anagram. If the found object was the hinted one,
                // it clears the hint and parks the hint holder at x = -2200 with the idle
                // animation.
                case 4:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.anagram)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshTextGraphics(remainingHiddenObjectsList[0].anagram);
						if (hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
						{
							hintedObjectIndex = -1;
							LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200f, 0f, 0f);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
						}
						break;
					}
					else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshTextGraphics(remainingHiddenObjectsList[0].anagram);
						if (hintedObjectIndex != -1 && hintedObjectIndex == currentHiddenObjects.IndexOf(foundObjectProperties))
						{
							hintedObjectIndex = -1;
							LevelControler.Instance.hintHolder.GetComponent<RectTransform>().anchoredPosition = new Vector3(-2200f, 0f, 0f);
							LevelControler.Instance.hintHolder.transform.GetChild(0).GetComponent<Animator>().Play("HintIdle", 0, 0f);
						}
						break;
					}
				}
				break;
                case 5:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshTextGraphics(remainingHiddenObjectsList[0].translation);
						break;
					}
				}
				break;
                case 6:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					// Scene-part slots are matched when both the x and the y of the UV rect equal
					// those of the found object's RawImage.
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().RefreshRawImageGraphics(remainingHiddenObjectsList[0].transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>());
							break;
						}
					}
				}
				break;
            }
        }
        else
        {
            // Nothing is left to offer, so the slot plays its departing animation and is emptied.
            switch (gameMode)
            {
                case 0:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
						break;
					}
				}
				break;
                case 1:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = GameplayManager.gameplayManager.transparentSprite;
						break;
					}
				}
				break;
                case 2:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = GameplayManager.gameplayManager.transparentSprite;
						break;
					}
				}
				break;
                case 3:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite == foundObjectProperties.objectSprite)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectImage.sprite = GameplayManager.gameplayManager.transparentSprite;
						break;
					}
				}
				break;
                case 4:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
                    {
                        if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.anagram)
                        {
                            LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
						break;
					}
					else if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation
						&& hintedObjectIndex != -1 && foundObjectProperties == currentHiddenObjects[hintedObjectIndex])
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
						break;
					}
				}
				break;
                case 5:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text == foundObjectProperties.translation)
					{
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
						LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectText.text = string.Empty;
						break;
					}
				}
				break;
                case 6:
				for (int i = 0; i < LevelControler.Instance.hiddenObjectsHolderInterface.childCount; ++i)
				{
					if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.x == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.x)
					{
						if (LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<HiddenObjectInterface>().hiddenObjectRawImage.uvRect.y == foundObjectProperties.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RawImage>().uvRect.y)
						{
							LevelControler.Instance.hiddenObjectsHolderInterface.GetChild(i).GetComponent<Animator>().Play("HiddenObjectDeparting", 0, 0f);
							break;
						}
					}
				}
				break;
            }
        }
    }

	/// <summary>
	/// Takes gameplay state in by reference or value and routes the hint button to this class. It
	/// disables every hidden-object collider, so objects can be clicked only where a step enables
	/// them. It also swaps CameraZoom for CameraZoom_Tut.
	/// </summary>
	private void CopyFromGameplayManager()
	{
		isMovingZoomedImage = GameplayManager.gameplayManager.isMovingZoomedImage;
		isZooming = GameplayManager.gameplayManager.isZooming;
		isZoomedIn = GameplayManager.gameplayManager.isZoomedIn;
		currentHiddenObjects = GameplayManager.gameplayManager.currentHiddenObjects;
		score = GameplayManager.gameplayManager.score;
		basicPointsValue = GameplayManager.gameplayManager.basicPointsValue;
		coinsCollected = GameplayManager.gameplayManager.coinsCollected;
		hitGraphicsPool = LevelControler.Instance.hitGraphicsPool;
		remainingHiddenObjectsList = GameplayManager.gameplayManager.remainingHiddenObjectsList;
		hintedObjectIndex = -1;
		hintHolder = LevelControler.Instance.hintHolder;
		hiddenObjectsHolderInterface = LevelControler.Instance.hiddenObjectsHolderInterface;
		// Removing the existing listeners first keeps the press from also reaching
		// GameplayManager's own handler.
		LevelControler.Instance.hintButton.onClick.RemoveAllListeners ();
		LevelControler.Instance.hintButton.onClick.AddListener (delegate {HintButtonPressed();});
		for (int i = 0; i < currentHiddenObjects.Count; i++) {
			if (gameMode != 6) {
				currentHiddenObjects [i].transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = false;
			} else {
				currentHiddenObjects [i].transform.Find ("AnimationHolder/RawImageHolder/ScenePartImage").GetComponent<Collider2D> ().enabled = false;
			}
		}
		if (Camera.main.GetComponent<CameraZoom> () != null) {
			Camera.main.GetComponent<CameraZoom>().enabled = false;
			Camera.main.gameObject.AddComponent<CameraZoom_Tut>();
		}
	}

	/// <summary>
	/// Reverses CopyFromGameplayManager. It re-enables gameplay and every collider, writes the
	/// copied fields back, restores the hint button to GameplayManager, and unpauses and starts the
	/// game.
	/// </summary>
	private void CopyToGameplayManager()
	{
		GameplayManager.gameplayManager.enabled = true;
		isMovingZoomedImage = GameplayManager.gameplayManager.isMovingZoomedImage;
		GameplayManager.gameplayManager.isZooming = isZooming;
		GameplayManager.gameplayManager.isZoomedIn = isZoomedIn;
		if (gameMode == 5) {
			flashLightHolder.GetComponent<FlashLightControler> ().enabled = true;
		}
		for (int i = 0; i < currentHiddenObjects.Count; i++) {
			if (gameMode != 6) {
				currentHiddenObjects [i].transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
			} else {
				currentHiddenObjects [i].transform.Find ("AnimationHolder/RawImageHolder/ScenePartImage").GetComponent<Collider2D> ().enabled = true;
			}
		}
		GameplayManager.gameplayManager.currentHiddenObjects = currentHiddenObjects;
		GameplayManager.gameplayManager.score = score;
		GameplayManager.gameplayManager.basicPointsValue = basicPointsValue;
		GameplayManager.gameplayManager.coinsCollected = coinsCollected;
		LevelControler.Instance.hitGraphicsPool = hitGraphicsPool;
		GameplayManager.gameplayManager.remainingHiddenObjectsList = remainingHiddenObjectsList;
		LevelControler.Instance.hintHolder = hintHolder;
		LevelControler.Instance.hiddenObjectsHolderInterface = hiddenObjectsHolderInterface;
		LevelControler.Instance.hintButton.onClick.RemoveAllListeners ();
		LevelControler.Instance.hintButton.onClick.AddListener (delegate {GameplayManager.gameplayManager.HintButtonPressed();});
		GameplayManager.gameplayManager.gamePaused = false;
		GameplayManager.gameStarted = true;
		// Removes the tutorial zoom component and re-enables the regular one when the camera has
		// it.
		Destroy (Camera.main.GetComponent<CameraZoom_Tut> ());
		if (Camera.main.GetComponent<CameraZoom> () != null && !IsTablet()) {
			Camera.main.GetComponent<CameraZoom>().enabled = true;
		}
		// Destroy takes effect only after 1 s, so the rest of this method still runs.
		Destroy (this.gameObject, 1f);
		// If the tutorial ended while zoomed in, the camera zooms back out with no callback.
		if (isZoomedIn) {
			Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (delegate {});
		}
	}

	public void HintButtonPressed()
	{
		// Presses are ignored while the hint animation is already in its active state. When zoomed
		// in, the hint is shown only after the zoom-out finishes.
		if (!hintHolder.transform.GetChild (0).GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("HintActive")) {
			if (isZoomedIn) {
				Camera.main.GetComponent<CameraZoom> ().StartZoomingOut (delegate {
					ShowHint ();
				});
			} else {
				ShowHint ();
			}
		}
	}

	public void ShowHint()
	{
		// Picks one hint animator child at random, activates it and moves it to index 0. The loop
		// then deactivates every other child. Find-the-difference mode mirrors the choice on its
		// own holder.
		int animatorIndex = Random.Range (0, LevelControler.Instance.hintHolder.transform.childCount);
		LevelControler.Instance.hintHolder.transform.GetChild (animatorIndex).gameObject.SetActive (true);
		LevelControler.Instance.hintHolder.transform.GetChild (animatorIndex).SetAsFirstSibling ();
		if (gameMode == 7) {
			LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (animatorIndex).gameObject.SetActive (true);
			LevelControler.Instance.findTheDifferenceHintHolder.transform.GetChild (animatorIndex).SetAsFirstSibling ();
		}
		for (int i = 1; i < LevelControler.Instance.hintHolder.transform.childCount; i++) {
			LevelControler.Instance.hintHolder.transform.GetChild (i).gameObject.SetActive (false);
		}
		// An existing hint is kept. A new object is picked only when none is hinted yet.
		if (hintedObjectIndex == -1) {
			hintedObjectIndex = Random.Range (0, currentHiddenObjects.Count);
		}
		// Puts the hint holder over the object's "AnimationHolder/Pivot" child.
		SetObjectPositionToCanvasPosition (hintHolder, currentHiddenObjects [hintedObjectIndex].transform.FindChild ("AnimationHolder/Pivot").transform.position);
		hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintActive", 0, 0f);
		// In regular mode this moves from step 4 to step 5, which highlights the object chosen
		// here.
		NextStep ();

		SoundManager.Instance.Play_HintClicked ();
	}

	// Update is called once per frame
	void Update () 
	{
			// Object clicks count on mouse release, and only when no UI element is selected, no
			// zoom is in progress and a step has allowed clicks.
			if (Input.GetMouseButtonUp (0) && EventSystem.current.currentSelectedGameObject == null && !isZooming && canClickOnObjects)
			{
				Transform tHit = RaycastFunction2D (Input.mousePosition, Camera.main);

				// The hit's grandparent must be one of the current hidden objects. Clicks on other
				// objects are ignored.
				if (tHit != null && currentHiddenObjects.Contains (tHit.transform.parent.parent.GetComponent<ObjectProperties> ())) {
					tHit.GetComponent<BoxCollider2D> ().enabled = false;
					int i = currentHiddenObjects.IndexOf (tHit.transform.parent.parent.GetComponent<ObjectProperties> ());
					AddPoints (basicPointsValue);
					coinsCollected++;
					ObjectHitAnimationPlay (tHit.transform.parent.position, basicPointsValue);
					// The next remaining object becomes clickable and is appended to the list.
					// Because it is appended at the end, index i still points at the found object.
					if (remainingHiddenObjectsList.Count > 0) {
						remainingHiddenObjectsList [0].transform.FindChild ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
						currentHiddenObjects.Add (remainingHiddenObjectsList [0]);
					}
					// Runs before the found object is removed and before the remaining list's
					// first entry is dropped, since it reads both.
					RefreshInterfaceOfferedHiddenObjects (currentHiddenObjects [i]);
					// Clears the hint when the found object was the hinted one, parking the holder
					// at x = -2200.
					if (hintedObjectIndex == i) {
						hintedObjectIndex = -1;
						hintHolder.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (-2200f, 0f, 0f);
						hintHolder.transform.GetChild (0).GetComponent<Animator> ().Play ("HintIdle", 0, 0f);
					}
					if (remainingHiddenObjectsList.Count > 0) {
						remainingHiddenObjectsList.RemoveAt (0);
					}
					if (gameMode == 5) {
						foreach (ObjectProperties op in GameplayManager.gameplayManager.currentHiddenObjects) {
							if (op.gameObject != flashlightTutorialObject) {
								op.transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = true;
							}
						}
					}
					currentHiddenObjects.RemoveAt (i);
					tHit.transform.parent.GetComponent<Animator> ().Play ("ObjectClicked", 0, 0f);
					if (tHit.transform.parent.FindChild ("AudioHolder").GetComponent<AudioSource> () != null) {
						tHit.transform.parent.FindChild ("AudioHolder").GetComponent<AudioSource> ().Play ();
					}
					if (tHit.transform.parent.FindChild ("ParticlesHolder").GetComponent<ParticleSystem> () != null) {
						tHit.transform.parent.FindChild ("ParticlesHolder").GetComponent<ParticleSystem> ().Play ();
					}
					// Clicks stay blocked, and every current collider off, until the next step
					// enables a target again.
					canClickOnObjects = false;
					for (int j = 0; j < currentHiddenObjects.Count; j++) {
						currentHiddenObjects [j].transform.Find ("AnimationHolder/ObjectSprite").GetComponent<Collider2D> ().enabled = false;
					}
					NextStep ();
					SoundManager.Instance.Play_CorrectClick ();
				}
			}
				
			// During flashlight step 3, pressing hides the hand and stops its loop, and releasing
			// shows it again and restarts the loop.
			if (gameMode == 5 && Input.GetMouseButtonDown (0) && currentStep == 3) {
				handObjectHolder.SetActive (false);
				StopCoroutine ("MoveHandObjectFromOnePointToAnother");
			} else if (gameMode == 5 && Input.GetMouseButtonUp (0) && currentStep == 3) {
				handObjectHolder.SetActive (true);
				StartCoroutine ("MoveHandObjectFromOnePointToAnother");
			}

			// Holding the button while the flashlight is within 0.4 of the target enters step 4.
			// Step 4 raises currentStep, so this fires once.
			if (currentStep == 3 && gameMode == 5 && Input.GetMouseButton (0) && Vector2.Distance (flashLightHolder.position, flashlightTutorialObject.transform.position) < 0.4f ) {
				NextStep_FlashLight ();
			}

			// Mosaic step 3 advances when MosaicGameManager reports a selected part.
			if (gameMode == 8 && mosaicPartSelected == false && currentStep == 3 && mosaicGameManager.selectedPart != null) {
				mosaicPartSelected = true;
				NextStep ();
			} 
			// Mosaic step 4 advances once the highlighted part is back in its original slot.
			if (gameMode == 8 && mosaicPartSelected == false && currentStep == 4 && mosaicPart.currentPositionIndex == mosaicPart.originalPositionIndex) {
				mosaicPartSelected = true;
				NextStep ();
			}

			// Memory step 3 advances once card1 is turned.
			if (gameMode == 9 && mosaicPartSelected == false && currentStep == 3 && card1.turned) {
				mosaicPartSelected = true;
				NextStep ();
			}

			// Memory step 4 advances once card2 is turned, and step 5 then shows the closing text.
			if (gameMode == 9 && mosaicPartSelected == false && currentStep == 4 && card2.turned) {
				mosaicPartSelected = true;
				NextStep ();
			}
	}
}
