/*
 * Runs a tap-driven dialogue scene from a story XML file. Awake picks and parses the file, builds
 * the map from character id to display name and copies the global conditions, then
 * LoadFirstStoryItem calls LoadStoryItem after a delay. LoadStoryItem turns the current storyItem
 * into a StoryLine or a Choices object and starts the TypeText coroutine. TypeText runs the queued
 * actions, moves characters between the left, right and middle holders through animator states,
 * and types the text. When it finishes it advances currentStoryLineIndex and sets
 * canTapToContinue. ShowFullText then either cuts typing short or moves on to the next line, the
 * next item, the choice buttons or the end of the level. LoadResponseStoryItem plays the lines
 * nested under a chosen answer, and DoTheAction changes flags, conditions and the next-scene
 * target that later steps read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryManager : MonoBehaviour
{
    /// <summary>
    /// Cached scene instance, assigned at the end of Awake whatever the game mode is, so the getter
    /// below only searches the scene when it is used before that Awake has run.
    /// </summary>
    private static StoryManager instance;

    /// <summary>
    /// Lazy accessor: the first call made before Awake searches the scene with FindObjectOfType,
    /// and it returns null if no StoryManager exists there.
    /// </summary>
    public static StoryManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(StoryManager)) as StoryManager;
            }
            return instance;
        }
    }

    [Header("UI ELEMENTS")]
    public GameObject leftCharacterHolder;
    public GameObject rightCharacterHolder;
    public GameObject middleCharacterHolder;

    /// <summary>
    /// Speech text boxes. On each one the grandparent (transform.parent.parent) carries an Animator
    /// with "ShowText" and "HideText" states, and the code reads that state to decide whether a box
    /// is visible.
    /// </summary>
    public TextMeshProUGUI leftCharacterText;
    public TextMeshProUGUI rightCharacterText;
    public TextMeshProUGUI middleCharacterText;

    /// <summary>
    /// Name labels for the plain and cloud boxes on each side. They are filled from characterNames
    /// with the part of the actor name before the first underscore.
    /// </summary>
    public TextMeshProUGUI leftCharacterNameHolder;
    public TextMeshProUGUI leftCharacterCloudNameHolder;

    public TextMeshProUGUI rightCharacterNameHolder;
    public TextMeshProUGUI rightCharacterCloudNameHolder;

    public TextMeshProUGUI middleCharacterNameHolder;
    public TextMeshProUGUI middleCharacterCloudNameHolder;

    /// <summary>
    /// Containers for the choice buttons and the question object. Their parent animates
    /// "ShowChoices"/"HideChoices", and their grandparent holds a child named
    /// "ChoicesTransparentBG" that plays "BGShow"/"BGHide".
    /// </summary>
    public Transform leftCharacterChoicesHolder;
    public Transform rightCharacterChoicesHolder;
    public Transform middleCharacterChoicesHolder;

    /// <summary>
    /// Thought-cloud boxes used instead of the plain boxes while currentCharacterIsThinking is
    /// true. The middle position has no cloud box.
    /// </summary>
    public TextMeshProUGUI leftCharacterCloudText;
    public TextMeshProUGUI rightCharacterCloudText;
    /// <summary>
    /// Set only by DoTheAction (SelfCloud or Thinking). TypeText clears it before running the
    /// actions of the line, so it holds only for the line whose actions set it.
    /// </summary>
    public bool currentCharacterIsThinking;

    [Header("XML")]
    public XmlDocument xml;
    /// <summary>
    /// currentStoryItemIndex is the position among the top-level storyItem nodes.
    /// currentStoryLineIndex is the position in storyLineItem.lines, and TypeText raises it once
    /// each line is fully shown.
    /// </summary>
    public int currentStoryItemIndex;
    public int currentStoryLineIndex;
    /// <summary>
    /// Either "StoryLine" or "Choices"; ShowFullText switches on it to decide what a tap does next.
    /// </summary>
    public string currentStoryLineType;
    /// <summary>
    /// Created on first use and then cleared and refilled for each new item, so other code that
    /// holds these references sees the current content.
    /// </summary>
    public StoryLine storyLineItem;
    public Choices choicesItem;
    /// <summary>
    /// Handshake between ShowFullText and TypeText. ShowFullText sets showFullMessage to make the
    /// typing loop stop and print the whole text. TypeText clears it and raises canTapToContinue
    /// once the line is complete.
    /// </summary>
    public bool showFullMessage;
    public bool canTapToContinue;

    [Header("CHARACTERS")]
    public List<StoryCharacter> listOfCharacters;
    /// <summary>
    /// Index in listOfCharacters of the current speaker. The emotion animator and the SMS text
    /// holder are taken from this entry.
    /// </summary>
    public int currentCharacterIndex;
    /// <summary>
    /// Empty until the first line is typed. TypeText compares it with the new actor to choose
    /// between entrance, side switch and same-speaker handling.
    /// </summary>
    public string lastCharacterName;
    /// <summary>
    /// "left" or "right"; the side the current regular speaker occupies. The next different regular
    /// speaker is placed on the other side.
    /// </summary>
    public string activeCharacterPosition;

    [Header("DEPENDENCIES")]
    public Animator transparentBackgroundAnimator;
    public GameObject choicePrefab;
    public GameObject questionPrefab;

    [Header("CHOICES")]
    public static int selectedChoiceResponseIndex;
    public static bool responseSelected;

    [Header("ANIMATION ACTIONS")]
    public List<string> listOfActions;
    public float currentActionLenght;

    [Header("NARATOR")]
    public bool naratorActive;

    [Header("STORY LOCATION")]
    public string nextStoryLocation;
    public string nextStoryXml;

    [Header("XML Name")]
    public string xmlName;


    [Header("CONDITIONS")]

    public List<string> listOfTemporaryConditions;

    [HideInInspector]
    public bool phoneCallStarted;
    [HideInInspector]
    public bool chatingStarted;

    [Header("CHARACTER NAMES")]

    public Dictionary<string, string> characterNames;



    private void Awake()
    {
        // All setup runs only when GlobalVariables.gameMode equals 10. In any other mode this
        // component only registers itself as the instance.
        if (GlobalVariables.gameMode == 10)
        {
            Input.multiTouchEnabled = false;

            TextAsset textAsset;
            // A '!' in the level's entry marks a level with alternative scenes. The file then
            // comes from the last name in choiceXmlNames instead. In both cases the text before
            // the first '.' names the resource: "scene_0012.xml" loads
            // "Story/<selectedLanguage>/scene_0012".
            if (GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split(new char[] { '!' }).Length > 1)
            {

                textAsset = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split(new char[] { '.' })[0]);
                Debug.Log(GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split(new char[] { '.' })[0]);
                xmlName = GlobalVariables.choiceXmlNames[GlobalVariables.choiceXmlNames.Count - 1].Split(new char[] { '.' })[0];
              
            }
            else
            {
                textAsset = (TextAsset)Resources.Load("Story/" + LanguageManager.selectedLanguage + "/" + GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split(new char[] { '.' })[0]);
                Debug.Log(GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split(new char[] { '.' })[0]);
                xmlName = GlobalVariables.storyLevelXmls[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel].Split(new char[] { '.' })[0];
            }
          
            // If no resource exists at that path, textAsset is null and reading its text throws
            // here, before any state below is set.
            xml = new XmlDocument();
            xml.LoadXml(textAsset.text);

            showFullMessage = false;
            canTapToContinue = false;

            responseSelected = false;

            currentCharacterIsThinking = false;

            listOfActions = new List<string>();

            listOfTemporaryConditions = new List<string>();
            listOfTemporaryConditions.AddRange(GlobalVariables.listOfConditions);


            characterNames = new Dictionary<string, string>();
            // Both lists are split on commas and paired by position. The translation list needs at
            // least as many entries as the id list. A repeated id makes Dictionary.Add throw.
            // Example: "Ben#2,Mia" with "Benjamin,Mila" maps Ben to Benjamin and Mia to Mila.
            string[] charactersIds = xml.SelectSingleNode("xml/characters_en").InnerText.Split(new char[] { ',' });
            string[] charactersTranslation = xml.SelectSingleNode("xml/characters_Translation").InnerText.Split(new char[] { ',' });

            for (int i = 0; i < charactersIds.Length; i++)
            {
                characterNames.Add(charactersIds[i].Split(new char[] { '#' })[0], charactersTranslation[i]);
            }

            currentStoryItemIndex = 0;
            currentStoryLineIndex = 0;

            nextStoryLocation = string.Empty;
            nextStoryXml = string.Empty;

            // -1 marks that no choice response is selected yet.
            selectedChoiceResponseIndex = -1;

            lastCharacterName = string.Empty;

            // The camera animation starts after 0.5 s. The first item loads after
            // LoadFirstStoryItem's 4 s plus 0.5 s, so the first line begins about 4.5 s after
            // Awake.
            Invoke("PlayCameraAnimation", 0.5f);

            // Started by its string name, so renaming the coroutine breaks this call without a
            // compile error; the same holds for the Invoke above.
            StartCoroutine("LoadFirstStoryItem");
        }

        // Assigned after the setup block, so a call to Instance during the setup still goes
        // through FindObjectOfType.
        instance = this;
    }

    public void PlayCameraAnimation()
    {
        // Plays the state from its start on layer 0. The main camera must carry an Animator with
        // this state.
        Camera.main.GetComponent<Animator>().Play("StoryBeginningAnimation", 0, 0);
    }

    IEnumerator LoadFirstStoryItem()
    {
        // Waits for the opening camera move to play before the dark backdrop is shown and the
        // first item is loaded.
        yield return new WaitForSeconds(4f);

        transparentBackgroundAnimator.Play("Show", 0, 0);

        yield return new WaitForSeconds(0.5f);

        LoadStoryItem(currentStoryItemIndex);
    }

    public void LoadStoryItem(int storyItemIndex)
    {
        // Skips forward past every storyItem whose condition attribute is not in
        // listOfTemporaryConditions. Example: with items [A, B condition="met", C] and a start at
        // 1 while "met" is absent, both indexes move to 2 and C is loaded.
        bool foundNewItem = false;

        while (!foundNewItem)
        {
            if (xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes != null && xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["condition"] != null)
            {
                //This storyItem should be skipped and game should load next item
                if (!listOfTemporaryConditions.Contains(xml.SelectNodes("xml/storyItem").Item(storyItemIndex).Attributes["condition"].Value))
                {
                    currentStoryItemIndex++;
                    storyItemIndex++;

                    // Every remaining item was skipped. The tap flag is raised so that
                    // ShowFullText runs its end-of-story check against an index that now equals
                    // the item count.
                    if (storyItemIndex == xml.SelectNodes("xml/storyItem").Count) //No item is left to show, so the story ends
                    {
                        canTapToContinue = true;
                        ShowFullText();
                        return;
                    }
                }

                else //We found correct item
                {
                    foundNewItem = true;
                }
            }

            else //No attributes, no condition
            {
                foundNewItem = true;
            }
        }

        // Each item starts its own line list and clears the phone and chat flags of the previous
        // item.
        currentStoryLineIndex = 0;

        phoneCallStarted = false; 
        chatingStarted = false;

        XmlNode storyItemNode = xml.SelectNodes("xml/storyItem").Item(storyItemIndex);

        //Ignore Background Item
        if (storyItemNode.Attributes["type"].Value == "Background")
        {
            storyItemIndex++;
            currentStoryItemIndex++;
            storyItemNode = xml.SelectNodes("xml/storyItem").Item(storyItemIndex);
        }

        // Narator items are read the same way as StoryLine items; the actor name alone later sends
        // them to the middle holder.
        if (storyItemNode.Attributes["type"].Value == "StoryLine" || storyItemNode.Attributes["type"].Value == "Narator")
        {
            currentStoryLineType = "StoryLine";
            List<Line> lines = new List<Line>();

            foreach (XmlNode lineNode in storyItemNode.ChildNodes)
            {
                // Lines whose actor contains "Empty" are left out of the list entirely, so they
                // never reach TypeText from here.
                if (!lineNode.Attributes["actor"].Value.Contains("Empty"))
                {
                    Line currentLine;
                    if (lineNode.Attributes["action"] != null) //PHONE CALL
                    {
                        // The emotion is normalized to a capital first letter and lower-case rest
                        // ("HAPPY" becomes "Happy") so it matches an animator state name. An empty
                        // emotion attribute throws at First().
                        currentLine = new Line(lineNode.Attributes["actor"].Value, lineNode.Attributes["emotion"].Value.First().ToString().ToUpper() + lineNode.Attributes["emotion"].Value.Substring(1).ToLower(), lineNode.InnerText, lineNode.Attributes["action"].Value);

                        // The first keyword found in the lower-cased action (sms, then phone,
                        // clock, calendar) suffixes the actor. "Ben" with action
                        // "PhoneRing#Condition_x" becomes "Ben_Phone", which loads from its own
                        // resource folder. The name label still resolves "Ben" because lookups cut
                        // at '_'.
                        if (currentLine.action.ToLower().Contains("sms"))
                        {
                            currentLine.actor += "_SMS";
                        }
                        else if (currentLine.action.ToLower().Contains("phone"))
                        {
                            currentLine.actor += "_Phone";
                        }
                        else if (currentLine.action.ToLower().Contains("clock"))
                        {
                            currentLine.actor += "_Clock";
                        }
                        else if (currentLine.action.ToLower().Contains("calendar"))
                        {
                            currentLine.actor += "_Calendar";
                        }
                    }

                    else
                    {
                        currentLine = new Line(lineNode.Attributes["actor"].Value, lineNode.Attributes["emotion"].Value.First().ToString().ToUpper() + lineNode.Attributes["emotion"].Value.Substring(1).ToLower(), lineNode.InnerText);
                    }

                    lines.Add(currentLine);

                    // Spawns a character only the first time its actor name appears. It loads
                    // "Characters/<actor>/Character" from Resources. Narator and SMS actors are
                    // parented to the middle holder and all others to the left one. Each is
                    // scaled, centred and left inactive until TypeText shows it.
                    bool alreadyInitialized = false;

                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (currentLine.actor == listOfCharacters[i].name)
                        {
                            alreadyInitialized = true;
                        }
                    }

                    if (!alreadyInitialized)
                    {
                        GameObject character = Instantiate(Resources.Load("Characters/" + currentLine.actor + "/Character")) as GameObject;

                        if (currentLine.actor.Contains("Narator") || currentLine.actor.Contains("SMS"))
                        {
                            character.transform.SetParent(middleCharacterHolder.transform);
                        }
                        else
                        {
                            character.transform.SetParent(leftCharacterHolder.transform);
                        }

                        character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                        character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                        listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                        character.SetActive(false);
                    }
                }
            }

            // The StoryLine object is reused: its list is cleared and refilled with the new item's
            // lines.
            if (storyLineItem == null)
            {
                storyLineItem = new StoryLine(lines);
            }
            else
            {
                storyLineItem.ClearAllLines();
                storyLineItem.AddLinesToList(lines);
            }

            //Check for action
            if (lines[currentStoryLineIndex].action.Length > 1)
            {
                listOfActions.AddRange(lines[currentStoryLineIndex].action.Split(new char[] { '#' }).ToList());
            }

            // The actor passed on carries any suffix added above, and TypeText matches it against
            // listOfCharacters names.
            StartCoroutine(TypeText(lines[currentStoryLineIndex].actor, lines[currentStoryLineIndex].emotion, lines[currentStoryLineIndex].text));
        }

        else if (storyItemNode.Attributes["type"].Value == "Choices" || storyItemNode.Attributes["type"].Value == "ChoicesHairClothes")
        {
            currentStoryLineType = "Choices";

            Line question;

            // The first child node of a Choices item is the question. When it has no action
            // attribute, an empty action is stored, so no suffix is added and no action is queued.
            if (storyItemNode.ChildNodes.Item(0).Attributes["action"] != null)
            {
                question = new Line(storyItemNode.ChildNodes.Item(0).Attributes["actor"].Value, storyItemNode.ChildNodes.Item(0).Attributes["emotion"].Value.First().ToString().ToUpper() + storyItemNode.ChildNodes.Item(0).Attributes["emotion"].Value.Substring(1).ToLower(), storyItemNode.ChildNodes.Item(0).InnerText, storyItemNode.ChildNodes.Item(0).Attributes["action"].Value);

            }

            else
            {
                question = new Line(storyItemNode.ChildNodes.Item(0).Attributes["actor"].Value, storyItemNode.ChildNodes.Item(0).Attributes["emotion"].Value.First().ToString().ToUpper() + storyItemNode.ChildNodes.Item(0).Attributes["emotion"].Value.Substring(1).ToLower(), storyItemNode.ChildNodes.Item(0).InnerText, string.Empty);
            }

            if (question.action.ToLower().Contains("sms"))
            {
                question.actor += "_SMS";
            }
            else if (question.action.ToLower().Contains("phone"))
            {
                question.actor += "_Phone";
            }
            else if (question.action.ToLower().Contains("clock"))
            {
                question.actor += "_Clock";
            }
            else if (question.action.ToLower().Contains("calendar"))
            {
                question.actor += "_Calendar";
            }

            // Only child elements named "answer" become buttons. The nested storyItem children
            // hold the response lines that LoadResponseStoryItem reads.
            XmlNodeList responses = storyItemNode.SelectNodes("answer");

            List<Answer> answers = new List<Answer>();

            bool alreadyInitialized = false;
            //is character initialized?
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (question.actor == listOfCharacters[i].name)
                {
                    alreadyInitialized = true;
                }
            }
            // A new question actor is always parented to the left holder, even when its name
            // contains Narator or SMS.
            if (!alreadyInitialized)
            {
                GameObject character = Instantiate(Resources.Load("Characters/" + question.actor + "/Character")) as GameObject;
                character.transform.SetParent(leftCharacterHolder.transform);
                character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;

                listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                character.SetActive(false);
            }

            foreach (XmlNode response in responses)
            {
                Answer newAnswer;

                // idResponse is parsed with int.Parse, so a missing or non-numeric value throws.
                // price is optional and defaults to 0 through the two-argument constructor.
                if (response.Attributes["price"] == null)
                {
                    newAnswer = new Answer(int.Parse(response.Attributes["idResponse"].Value), response.InnerText);
                }

                else
                {
                    newAnswer = new Answer(int.Parse(response.Attributes["idResponse"].Value), response.InnerText, int.Parse(response.Attributes["price"].Value));
                }

                answers.Add(newAnswer);
            }

            // The question is replaced and the answer list is cleared and refilled, so buttons
            // built from the previous Choices see the new answers.
            if (choicesItem == null)
            {
                choicesItem = new Choices(question, answers);
            }
            else
            {
                choicesItem.ClearAndAllAnswers();
                choicesItem.question = question;
                choicesItem.AddAnswersToList(answers);
            }

            //Check for action
            if (question.action.Length > 1)
            {
                listOfActions.AddRange(question.action.Split(new char[] { '#' }).ToList());
            }

            // The question is typed like a normal line. When it finishes, TypeText raises
            // currentStoryLineIndex from 0 to 1, and the Choices branch of ShowFullText waits for
            // exactly that value before showing the buttons.
            StartCoroutine(TypeText(question.actor, question.emotion, question.text));
        }
    }

    public void LoadResponseStoryItem(int responseIndex)
    {
        // The choice panel and its dimmed background are hidden only on the side that is active;
        // other position values hide nothing.
        if (activeCharacterPosition == "left")
        {
            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide", 0, 0);
            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices", 0, 0);
        }
        else if (activeCharacterPosition == "right")
        {
            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGHide", 0, 0);
            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("HideChoices", 0, 0);
        }

        currentStoryLineIndex = 0;

        // responseIndex is used as a position among the nested storyItem children of the current
        // item, so it must count from 0 in document order. The first child of that node holds the
        // response lines.
        XmlNode responseLinesNode = xml.SelectNodes("xml/storyItem").Item(currentStoryItemIndex).SelectNodes("storyItem").Item(responseIndex).FirstChild;

        // A response with no lines goes straight on to the next top-level item, which
        // LoadStoryItem condition-checks as usual.
        if (responseLinesNode == null)
        {
            currentStoryItemIndex = currentStoryItemIndex + 1;

            LoadStoryItem(currentStoryItemIndex);
            return;
        }

        // currentStoryItemIndex is not advanced here. Once these response lines run out,
        // ShowFullText moves on to the item after the Choices item.
        currentStoryLineType = "StoryLine";
        List<Line> lines = new List<Line>();

        // Same line parsing as in LoadStoryItem: Empty actors are dropped, actions suffix the
        // actor, and unseen actors are spawned.
        foreach (XmlNode lineNode in responseLinesNode.ChildNodes)
        {
            if (!lineNode.Attributes["actor"].Value.Contains("Empty"))
            {
                Line currentLine;

                if (lineNode.Attributes["action"] != null) //PHONE CALL
                {
                    currentLine = new Line(lineNode.Attributes["actor"].Value, lineNode.Attributes["emotion"].Value.First().ToString().ToUpper() + lineNode.Attributes["emotion"].Value.Substring(1).ToLower(), lineNode.InnerText, lineNode.Attributes["action"].Value);

                    if (currentLine.action.ToLower().Contains("sms"))
                    {
                        currentLine.actor += "_SMS";
                    }
                    else if (currentLine.action.ToLower().Contains("phone"))
                    {
                        currentLine.actor += "_Phone";
                    }
                    else if (currentLine.action.ToLower().Contains("clock"))
                    {
                        currentLine.actor += "_Clock";
                    }
                    else if (currentLine.action.ToLower().Contains("calendar"))
                    {
                        currentLine.actor += "_Calendar";
                    }
                }

                else
                {
                    currentLine = new Line(lineNode.Attributes["actor"].Value, lineNode.Attributes["emotion"].Value.First().ToString().ToUpper() + lineNode.Attributes["emotion"].Value.Substring(1).ToLower(), lineNode.InnerText);
                }

                lines.Add(currentLine);

                bool alreadyInitialized = false;

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (currentLine.actor == listOfCharacters[i].name)
                    {
                        alreadyInitialized = true;
                    }
                }

                if (!alreadyInitialized)
                {
                    GameObject character = Instantiate(Resources.Load("Characters/" + currentLine.actor + "/Character")) as GameObject;
                    if (currentLine.actor.Contains("Narator") || currentLine.actor.Contains("SMS"))
                    {
                        character.transform.SetParent(middleCharacterHolder.transform);
                    }
                    else
                    {
                        character.transform.SetParent(leftCharacterHolder.transform);
                    }

                    character.transform.localScale = character.GetComponent<StoryCharacter>().scaleOnScene;
                    character.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    listOfCharacters.Add(character.GetComponent<StoryCharacter>());
                    character.SetActive(false);
                }
            }
        }

        if (storyLineItem == null)
        {
            storyLineItem = new StoryLine(lines);
        }
        else
        {
            storyLineItem.ClearAllLines();
            storyLineItem.AddLinesToList(lines);
        }

        //Check for action
        if (lines[currentStoryLineIndex].action.Length > 1)
        {
            listOfActions.AddRange(lines[currentStoryLineIndex].action.Split(new char[] { '#' }).ToList());
        }

        // As in LoadStoryItem, only the first line is started here. At least one non-Empty line
        // must exist or the index above throws.
        StartCoroutine(TypeText(lines[currentStoryLineIndex].actor, lines[currentStoryLineIndex].emotion, lines[currentStoryLineIndex].text));
    }

    IEnumerator TypeText(string characterName, string characterEmotion, string text)
    {
        if (currentStoryLineIndex > 0)
        {
            // Kept while the first line of a list plays and cleared from the second line on.
            selectedChoiceResponseIndex = -1;
        }

        currentCharacterIsThinking = false;

        // "****" in the text is a placeholder replaced by the player's chosen main character name.
        text = text.Replace("****", GlobalVariables.mainCharacterName);

       

        // Each queued action runs, then the routine waits currentActionLenght. DoTheAction sets
        // that to 0 for every action except a "Bell" content, which keeps the previous value.
        if (listOfActions.Count > 0)
        {
            for (int i = 0; i < listOfActions.Count; i++)
            {
                DoTheAction(listOfActions[i]);

                yield return new WaitForSeconds(currentActionLenght);
            }

            listOfActions.Clear();
        }

        // Regular speakers: any actor name that contains none of Narator, SMS, Note or Empty.
        if (!characterName.Contains("Narator") && !characterName.Contains("SMS") && !characterName.Contains("Note") && !characterName.Contains("Empty"))
        {
            // First speaker of the scene: always placed on the left, with a camera move toward
            // that side.
            if (lastCharacterName == string.Empty)
            {
                activeCharacterPosition = "left";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                //Change the camera view to the left for 2 seconds
                Camera.main.GetComponent<Animator>().Play("MiddleToLeft", 0, 0);

                // The display name is looked up by the part before the first underscore
                // ("Ben_Phone" becomes "Ben"). An id missing from characterNames throws
                // KeyNotFoundException.
                leftCharacterNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];
                leftCharacterCloudNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];

                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                // The cloud box is used when this line's actions set thinking. An empty text shows
                // the character without any box.
                if (currentCharacterIsThinking && text != string.Empty)
                {
                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }
                else if (text != string.Empty)
                {
                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }
            }
            else if (lastCharacterName != characterName)
            {
                // A new speaker clears both sides' text first, so stale text never flashes while
                // boxes animate.
                rightCharacterText.text = string.Empty;
                rightCharacterCloudText.text = string.Empty;

                leftCharacterText.text = string.Empty;
                leftCharacterCloudText.text = string.Empty;

                // The new speaker takes the side opposite the active one. The old side, or the
                // middle holder if a narrator was showing, is hidden, the camera pans, and after
                // 0.4 s the new side is shown. Example: A speaks on the left, then B appears on
                // the right, then A returns to the left.
                if (activeCharacterPosition == "left")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    // Coming from a narrator, note or SMS, only the middle holder is hidden. Its
                    // text box is hidden only when the last speaker was not an SMS actor, whose
                    // text lives inside the character object.
                    if (naratorActive)
                    {
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        if (!lastCharacterName.Contains("SMS"))
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                    }

                    else
                    {
                        leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        // Only a box whose animator is currently in ShowText is told to hide.
                        if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        };
                        if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        };
                    }

                    Camera.main.GetComponent<Animator>().Play("LeftToRight", 0, 0);

                    // Gives the hide animations and camera pan time to run before the new side
                    // appears.
                    yield return new WaitForSeconds(0.4f);

                    rightCharacterText.text = string.Empty;
                    rightCharacterNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];
                    rightCharacterCloudNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];

                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (currentCharacterIsThinking && text != string.Empty)
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    else if(text != string.Empty)
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    // The active side flips here, after the wait, so a tap during the wait still
                    // acts on the old side.
                    activeCharacterPosition = "right";
                }

                else if (activeCharacterPosition == "right")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }
                    if (naratorActive)
                    {
                        naratorActive = false;
                        middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        if (!lastCharacterName.Contains("SMS"))
                        {
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        }

                    }

                    else
                    {
                        rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                        if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        };
                        if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                        };
                    }

                    Camera.main.GetComponent<Animator>().Play("RightToLeft", 0, 0);

                    yield return new WaitForSeconds(0.4f);

                    leftCharacterText.text = string.Empty;
                    leftCharacterNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];
                    leftCharacterCloudNameHolder.text = characterNames[characterName.Split(new char[] { '_' })[0]];

                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (currentCharacterIsThinking && text != string.Empty)
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    else if(text != string.Empty)
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                    activeCharacterPosition = "left";
                }
            }

            else if (activeCharacterPosition == "left" && !leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText") || (activeCharacterPosition == "left" && !leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")))
            {
                //Vidi u koju gomilu ce se smijestiti
                if (currentCharacterIsThinking && !leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    //Provjera da je aktivna Text gomila
                    if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        //ako je ugasenja je
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    }

                    yield return new WaitForSeconds(0.5f);

                    //Ukljucuje cloud gomilu
                    if (text != string.Empty)
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                }

                //If the Text wasnt active
                else
                {
                    //Proverava da li je aktivan text
                    if (!leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        //ako nije i cloud je aktivan
                        if (!currentCharacterIsThinking)
                        {
                            if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                            {
                                //ukinuce se cloud i prohadci dalje
                                leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                yield return new WaitForEndOfFrame();
                            }
                        }

                        if (!leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            yield return new WaitForSeconds(0.5f);

                            //Play text
                            if (text != string.Empty)
                            {
                                leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                            }
                        }
                    }
                }
            }
            else if (activeCharacterPosition == "right" && !rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText") || (activeCharacterPosition == "right" && !rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText")))
            {
                //Vidi u koju gomilu ce se smijestiti
                if (currentCharacterIsThinking && !rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                {
                    //Provjera da je aktivna Text gomila
                    if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        //ako je ugasenja je
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    }

                    yield return new WaitForSeconds(0.5f);

                    //Ukljucuje cloud gomilu
                    if (text != string.Empty)
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                }

                //If the Text wasnt active
                else
                {
                    //Proverava da li je aktivan text
                    if (!rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        //ako nije i cloud je aktivan
                        if (!currentCharacterIsThinking)
                        {
                            if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                            {
                                //ukinuce se cloud i prohadci dalje
                                rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                yield return new WaitForEndOfFrame();
                            }
                        }


                        if (!rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                        {
                            yield return new WaitForSeconds(0.5f);
                            //Play text
                            if (text != string.Empty)
                            {
                                rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                            }
                        }
                    }
                }
            }

            //Ako je isti karakter onda se ono uzme nested karatker vec ubacenog karaktera ---> Story_Character --> Character_Object --> I tu se odipa play emocije
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;

                yield return new WaitForSeconds(0.5f);
            }

            // Hides every other spawned character, so only the current speaker stays active after
            // side or middle switches.
            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            //Promijeni emociju ovisno o konkretnom karakteru *** Change emotion, Check for special character name
            if (!characterName.Contains("Phone"))
            { 

                listOfCharacters[currentCharacterIndex].transform.GetChild(0).GetComponent<Animator>().Play(characterEmotion, 0, 0);

            }

            switch (activeCharacterPosition)
            {
                case "left": //Ako je aktivna lijeva pozicija

                    // Both boxes on the side are cleared because only one of them receives the new
                    // text.
                    leftCharacterText.text = string.Empty;
                    leftCharacterCloudText.text = string.Empty;

                    string toShowText = string.Empty;
                    bool ignoreText = false;

                    // Escaped angle brackets are restored so they are treated as rich-text tags
                    // below.
                    text = text.Replace("&lt;", "<").Replace("&gt;", ">");

                    // Visible characters are appended one at a time with a 0.04 s pause.
                    // Everything from '<' to '>' is gathered and appended at once, so a tag never
                    // shows half-written. "Hi <b>you</b>" types H, i, space, adds "<b>", types y,
                    // o, u, then adds "</b>". A tap that sets showFullMessage breaks the loop at
                    // the next check.
                    for (int i = 0; i < text.Length; i++) //Handling special characters
                    {
                        if (showFullMessage)
                        {
                            break;
                        }

                        if (text[i] == '<')
                        {
                            ignoreText = true;
                        }

                        if (text[i] == '>')
                        {
                            toShowText += text[i];

                            if (currentCharacterIsThinking)
                            {
                                leftCharacterCloudText.text += toShowText;
                            }
                            else
                            {
                                leftCharacterText.text += toShowText;
                            }
                            toShowText = string.Empty;
                            ignoreText = false;
                            continue;
                        }

                        if (!ignoreText)
                        {
                            if (currentCharacterIsThinking)
                            {
                                leftCharacterCloudText.text += text[i];
                            }
                            else
                            {
                                leftCharacterText.text += text[i];
                            }
                            yield return new WaitForSeconds(0.04f);
                        }
                        else
                        {
                            toShowText += text[i];
                        }
                    }

                    // The full text is set after the loop, which completes a line cut short by
                    // showFullMessage and also covers an unclosed '<' that swallowed the rest.
                    if (currentCharacterIsThinking)
                    {
                        leftCharacterCloudText.text = text;

                    }
                    else
                    {
                        leftCharacterText.text = text;
                    }
               
                    // Completion order matters: the flag is cleared and the line index advanced
                    // before canTapToContinue, so the next tap in ShowFullText sees the new index.
                    showFullMessage = false;

                    currentStoryLineIndex++;

                    canTapToContinue = true;



                    break;

                // Mirror of the left case, writing into the right-side boxes.
                case "right": //Ako je aktivna desna pozicija
            
                    rightCharacterText.text = string.Empty;
                    rightCharacterCloudText.text = string.Empty;

                    toShowText = string.Empty;
                    ignoreText = false;

                    text = text.Replace("&lt;", "<").Replace("&gt;", ">");

                    for (int i = 0; i < text.Length; i++) //Handling special characters
                    {
                        if (showFullMessage)
                        {
                            break;
                        }

                        if (text[i] == '<')
                        {
                            ignoreText = true;
                        }

                        if (text[i] == '>')
                        {
                            toShowText += text[i];

                            if(currentCharacterIsThinking)
                            {
                                rightCharacterCloudText.text += toShowText;
                            }
                            else
                            {
                                rightCharacterText.text += toShowText;
                            }
                            
                            toShowText = string.Empty;
                            ignoreText = false;
                            continue;
                        }

                        if (!ignoreText)
                        {
                            if (currentCharacterIsThinking)
                            {
                                rightCharacterCloudText.text += text[i];
                            }
                            else
                            {
                                rightCharacterText.text += text[i];
                            }
                            yield return new WaitForSeconds(0.04f);
                        }
                        else
                        {
                            toShowText += text[i];
                        }
                    }

                    if (currentCharacterIsThinking)
                    {
                        rightCharacterCloudText.text = text;
                    }
                    else
                    {
                        rightCharacterText.text = text;
                    }

                    showFullMessage = false;

                    currentStoryLineIndex++;

                    canTapToContinue = true;



                    break;
            }
        }

        else if (characterName.Contains("Narator") || characterName.Contains("Note"))
        {
            naratorActive = true;

            // As the first speaker, the position is set to "right", so the first regular speaker
            // afterwards goes through the right branch and lands on the left. Example: Narator,
            // then Ben, puts Ben on the left.
            if (lastCharacterName == string.Empty)
            {
                activeCharacterPosition = "right";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }
                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                if (text != string.Empty)
                {
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                }
            }

            else if (lastCharacterName != characterName)
            {
                // The previous speaker was also a middle character. The middle holder closes, and
                // after 0.4 s the new character is the only one active under it before it reopens.
                if (lastCharacterName.Contains("Narator") || lastCharacterName.Contains("SMS") || lastCharacterName.Contains("Note")) //Ovdje dodano je narator SMS
                {
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                    middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);

                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                        }
                        else
                        {
                            listOfCharacters[i].gameObject.SetActive(false);
                        }
                    }

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (text != string.Empty)
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }

                }

                else if (activeCharacterPosition == "left")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }
                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                    if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };
                    if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };

                    yield return new WaitForSeconds(0.4f);

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (text != string.Empty)
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                }

                else if (activeCharacterPosition == "right")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                    if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };
                    if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    }

                    yield return new WaitForSeconds(0.4f);

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);

                    if (text != string.Empty)
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("ShowText", 0, 0);
                    }
                }

            }

            //Ako je isti karakter onda se ono uzme nested karatker vec ubacenog karaktera ---> Story_Character --> Character_Object --> I tu se odipla play emocije
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;

                yield return new WaitForSeconds(0.5f);
            }

            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            // Middle text is typed with the same tag-skipping loop as the sides; there is no cloud
            // variant here.
            middleCharacterText.text = string.Empty;

            string toShowText = string.Empty;
            bool ignoreText = false;

            text = text.Replace("&lt;", "<").Replace("&gt;", ">"); ;

            for (int i = 0; i < text.Length; i++) //Handling special characters
            {
                if (showFullMessage)
                {
                    break;
                }

                if (text[i] == '<')
                {
                    ignoreText = true;
                }

                if (text[i] == '>')
                {
                    toShowText += text[i];
                    middleCharacterText.text += toShowText;
                    toShowText = string.Empty;
                    ignoreText = false;
                    continue;
                }

                if (!ignoreText)
                {
                    middleCharacterText.text += text[i];
                    yield return new WaitForSeconds(0.04f);
                }
                else
                {
                    toShowText += text[i];
                }
            }

            middleCharacterText.text = text;

            showFullMessage = false;

            // Same completion order as the side branches: index advanced before taps are allowed.
            currentStoryLineIndex++;

            canTapToContinue = true;

        }

        else if (characterName.Contains("SMS"))
        {
            // SMS actors also count as middle characters, but their text goes into a text holder
            // inside the spawned character, not into middleCharacterText.
            naratorActive = true;

            if (lastCharacterName == string.Empty)
            {
                activeCharacterPosition = "right";

                for (int i = 0; i < listOfCharacters.Count; i++)
                {
                    if (listOfCharacters[i].name == characterName)
                    {
                        listOfCharacters[i].gameObject.SetActive(true);
                        currentCharacterIndex = i;
                        break;
                    }
                }

                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
            }

            else if (lastCharacterName != characterName)
            {
                if (lastCharacterName.Contains("Narator") || lastCharacterName.Contains("SMS") || lastCharacterName.Contains("Note")) //Here added SMS
                {

                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                    // The middle text box is hidden only when the previous middle speaker was a
                    // narrator or note, since an SMS speaker never opened it.
                    if (lastCharacterName.Contains("Narator") || lastCharacterName.Contains("Note"))
                    {
                        middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    }

                    yield return new WaitForSeconds(0.4f);

                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                        }
                        else
                        {
                            listOfCharacters[i].gameObject.SetActive(false);
                        }
                    }

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                }

                else if (activeCharacterPosition == "left")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }
                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                    if (leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };
                    if (leftCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };

                    yield return new WaitForSeconds(0.4f);

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);



                }

                else if (activeCharacterPosition == "right")
                {
                    for (int i = 0; i < listOfCharacters.Count; i++)
                    {
                        if (listOfCharacters[i].name == characterName)
                        {
                            listOfCharacters[i].gameObject.SetActive(true);
                            listOfCharacters[i].transform.SetParent(middleCharacterHolder.transform);
                            listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                            listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                            currentCharacterIndex = i;
                            break;
                        }
                    }

                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                    if (rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    };
                    if (rightCharacterText.transform.parent.parent.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("ShowText"))
                    {
                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                    }

                    yield return new WaitForSeconds(0.4f);

                    middleCharacterText.text = string.Empty;
                    middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                }

                // With a chat already running, "OpenSMS" is played at normalized time 1, which
                // shows its end state at once instead of animating the opening again.
                if (chatingStarted)
                {
                    listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().Play("OpenSMS", 0, 1);
                }

            }
            else
            {
                if (listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("SMSDefault"))
                {
                    listOfCharacters[currentCharacterIndex].transform.Find("TextHolder").GetComponent<Animator>().Play("OpenSMS", 0, 0);

                    chatingStarted = true;

                    yield return new WaitForSeconds(1f);
                }
            }

            // The character's name tag uses the same lookup as the side labels, the id before the
            // first underscore.
            listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/NameTagHolder/NameHolder/Text").GetComponent<TextMeshProUGUI>().text = characterNames[characterName.Split(new char[] { '_' })[0]];

            //Ako je isti karakter onda se ono uzme nested karatker vec ubacenog karaktera ---> Story_Character --> Character_Object --> I tu se odipla play emocije
            if (characterName != lastCharacterName)
            {
                lastCharacterName = characterName;

                yield return new WaitForSeconds(0.5f);
            }

            for (int i = 0; i < listOfCharacters.Count; i++)
            {
                if (listOfCharacters[i].name != characterName)
                {
                    listOfCharacters[i].gameObject.SetActive(false);
                }
            }

            var smsText = listOfCharacters[currentCharacterIndex].transform.Find("TextHolder/CharacterTextHolder/Text").GetComponent<TextMeshProUGUI>();

            smsText.text = string.Empty;

            // Until the chat has started, the line shows nothing and the index is not advanced.
            // The next tap's ShowNextLine replays the same line, queuing its actions again.
            // Because lastCharacterName now matches, that replay opens the SMS holder, starts the
            // chat and types the text.
            if(!chatingStarted)
                text = "";

            string toShowText = string.Empty;
            bool ignoreText = false;

            text = text.Replace("&lt;", "<").Replace("&gt;", ">"); ;

            for (int i = 0; i < text.Length; i++) //Handling special characters
            {
                if (showFullMessage)
                {
                    break;
                }

                if (text[i] == '<')
                {
                    ignoreText = true;
                }

                if (text[i] == '>')
                {
                    toShowText += text[i];
                    smsText.text += toShowText;
                    toShowText = string.Empty;
                    ignoreText = false;
                    continue;
                }

                if (!ignoreText)
                {
                    smsText.text += text[i];
                    yield return new WaitForSeconds(0.04f);
                }
                else
                {
                    toShowText += text[i];
                }
            }

            // Set in full after the loop for the same reason as the side branches: a skipped or
            // tag-truncated typing still ends with the complete message.
            smsText.text = text;

            middleCharacterText.text = text; //Added to know in which textbox we are if clicked resume button in pause menu

            showFullMessage = false;
            if(chatingStarted)
                currentStoryLineIndex++;

            canTapToContinue = true;
        }

        //Ako se radi o ne nekakvom specifičnim karakteru
        else
        {
            if (characterName.Contains("Empty"))
            {
                ShowNextLine();
            }
        }
    }

    /// <summary>
    /// Continues the current StoryLine at currentStoryLineIndex, which TypeText has already
    /// advanced. The caller must make sure the index is still inside the list, as ShowFullText
    /// does.
    /// </summary>
    public void ShowNextLine()
    {
        //Check for action
        if (storyLineItem.lines[currentStoryLineIndex].action.Length > 1)
        {
            listOfActions.AddRange(storyLineItem.lines[currentStoryLineIndex].action.Split(new char[] { '#' }).ToList());
        }

        StartCoroutine(TypeText(storyLineItem.lines[currentStoryLineIndex].actor, storyLineItem.lines[currentStoryLineIndex].emotion, storyLineItem.lines[currentStoryLineIndex].text));
    }

    public void ShowFullText()
    {
        // Two roles. With canTapToContinue set, it advances the story. Otherwise it asks a running
        // TypeText to finish the line at once.
        if (canTapToContinue)
        {
            StorySoundManager.storySoundManager.Play_ClickSound();

            // Cleared first so repeated taps cannot start a second coroutine before TypeText
            // raises the flag again.
            canTapToContinue = false;

            switch (currentStoryLineType)
            {
                case "StoryLine":

                    // All lines of the item have been shown. If a later item exists it is loaded;
                    // otherwise the scene ends. Example: with 5 items, index 3 loads item 4, and
                    // index 4 ends the scene.
                    if (currentStoryLineIndex >= storyLineItem.lines.Count)
                    {
                        if (currentStoryItemIndex < xml.SelectNodes("xml/storyItem").Count - 1)
                        {
                            currentStoryItemIndex++;
                            LoadStoryItem(currentStoryItemIndex);
                        }
                        else
                        {
                            // Closing: the active side and whichever of its boxes matches the
                            // thinking flag are hidden, or the middle holder for narrator, SMS and
                            // note speakers.
                            if (!lastCharacterName.Contains("Narator") && !lastCharacterName.Contains("SMS") && !lastCharacterName.Contains("Note"))
                            {
                                if (activeCharacterPosition == "left")
                                {
                                    leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);


                                    if (currentCharacterIsThinking)
                                    {
                                        leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    else
                                    {
                                        leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                }
                                else if (activeCharacterPosition == "right")
                                {
                                    rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);

                                    if (currentCharacterIsThinking)
                                    {
                                        rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                    else
                                    {
                                        rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                    }
                                }
                            }

                            else //Else narator 
                            {
                                middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                                middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                            }
                            transparentBackgroundAnimator.Play("Hide", 0, 0);

                            // The score is set to the entry at position 4 of the star-value array
                            // chosen by the level's difficulty value 0 to 4. Any other value
                            // leaves the score as it was before GameOver.
                            switch (GlobalVariables.levelStarsDifficulty[GlobalVariables.selectedWorld][GlobalVariables.selectedLevel])
                            {
                                case 0:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel1[4];
                                    break;

                                case 1:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel2[4];
                                    break;

                                case 2:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel3[4];
                                    break;

                                case 3:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel4[4];
                                    break;

                                case 4:
                                    GameplayManager.gameplayManager.score = GlobalVariables.starValuesLevel5[4];
                                    break;
                            }

                            GameplayManager.gameplayManager.GameOver();
                        }
                    }

                    else
                    {
                        ShowNextLine();
                    }

                    break;

                case "Choices":

                    // The question line has finished typing (TypeText raised the index from 0 to
                    // 1). Earlier taps on a Choices item only clear canTapToContinue.
                    if (currentStoryLineIndex == 1) //Ovo je ono kada dodje na choices
                    {
                        if (activeCharacterPosition == "left")
                        {
                           
                            // The last child is the question object added the previous time.
                            // Unity's Destroy takes effect at the end of the frame, so childCount
                            // below still includes it. That is why new buttons are created only
                            // when i exceeds childCount - 2.
                            if (leftCharacterChoicesHolder.childCount > 0)
                            {
                                Destroy(leftCharacterChoicesHolder.GetChild(leftCharacterChoicesHolder.childCount - 1).gameObject);
                            }

                            // Surplus buttons from a longer previous choice are removed. Example:
                            // 3 old answers plus the old question give 4 children. For 2 new
                            // answers, indexes 3 and 2 are destroyed and children 0 and 1 are
                            // reused.
                            if (choicesItem.answers.Count < leftCharacterChoicesHolder.childCount)
                            {
                                for (int i = leftCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(leftCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }
                        }

                        if (activeCharacterPosition == "right")
                        {
           
                            if (rightCharacterChoicesHolder.childCount > 0)
                            {
                                Destroy(rightCharacterChoicesHolder.GetChild(rightCharacterChoicesHolder.childCount - 1).gameObject);
                            }

                            if (choicesItem.answers.Count < rightCharacterChoicesHolder.childCount)
                            {
                                for (int i = rightCharacterChoicesHolder.childCount - 1; i > choicesItem.answers.Count - 1; i--)
                                {
                                    Destroy(rightCharacterChoicesHolder.GetChild(i).gameObject);
                                }
                            }
                        }

                        // Existing buttons are refilled in place and missing ones are created from
                        // choicePrefab. Example: 2 old answers plus the question give 3 children;
                        // for 3 new answers, children 0 and 1 are reused and a third button is
                        // instantiated because 2 > 3 - 2. Each button gets its text, the answer's
                        // idResponse and its price.
                        for (int i = 0; i < choicesItem.answers.Count; i++)
                        {
                            if (activeCharacterPosition == "left")
                            {
                                if(i > leftCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject newAnswer = Instantiate(choicePrefab, leftCharacterChoicesHolder);

                                    newAnswer.transform.localScale = Vector3.one;

                                    newAnswer.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    newAnswer.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    newAnswer.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);

                                    responseSelected = false;
                                }

                                else
                                {
                                    leftCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    leftCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);

                                    responseSelected = false;
                                }

                            }
                            else if (activeCharacterPosition == "right")
                            {
                              
                                if (i > rightCharacterChoicesHolder.childCount - 2)
                                {
                                    GameObject newAnswer = Instantiate(choicePrefab, rightCharacterChoicesHolder);

                                    newAnswer.transform.localScale = Vector3.one;

                                    newAnswer.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    newAnswer.GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    newAnswer.GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);

                                    responseSelected = false;
                                }

                                else
                                {
                                    rightCharacterChoicesHolder.GetChild(i).transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.answers[i].text;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().responseIndex = choicesItem.answers[i].idResponse;
                                    rightCharacterChoicesHolder.GetChild(i).GetComponent<ChoiceButton>().SetPrice(choicesItem.answers[i].price);

                                    responseSelected = false;
                                }
                            }
                        }
             
                        // A fresh question object is appended after the buttons each time, which
                        // keeps it as the last child for the next cleanup above.
                        if (activeCharacterPosition == "left")
                        {
                            GameObject question = Instantiate(questionPrefab, leftCharacterChoicesHolder);

                            question.transform.localScale = Vector3.one;

                            question.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }

                        else if (activeCharacterPosition == "right")
                        {
                            GameObject question = Instantiate(questionPrefab, rightCharacterChoicesHolder);

                            question.transform.localScale = Vector3.one;

                            question.transform.Find("Text").GetComponent<TextMeshProUGUI>().text = choicesItem.question.text.Replace("****", GlobalVariables.mainCharacterName);
                        }

                        //NARATOR CHECK
                        bool naratorPlayed = false;

                        // When the question came from the narrator, the middle holder closes and
                        // the "Me" character is shown on the active side instead.
                        // lastCharacterName becomes "Me", so the next TypeText treats "Me" as the
                        // previous speaker.
                        if (lastCharacterName.Contains("Narator"))
                        {
                            naratorPlayed = true;

                            naratorActive = false;
                            middleCharacterHolder.transform.parent.GetComponent<Animator>().Play("Hide", 0, 0);
                            middleCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);

                            lastCharacterName = "Me";

                            if(activeCharacterPosition == "left")
                            {
                                bool alreadyInitialized = false;

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        alreadyInitialized = true;
                                    }
                                }

                                // "Me" is spawned from Resources on first use, under the active
                                // side's holder, and kept inactive until the loop below activates
                                // it.
                                if (!alreadyInitialized)
                                {
                                    GameObject meCharacter = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    meCharacter.transform.SetParent(leftCharacterHolder.transform);
                                    meCharacter.transform.localScale = meCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                                    meCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(meCharacter.GetComponent<StoryCharacter>());
                                    meCharacter.SetActive(false);
                                }

                                //Znam da je slicno isto kao i u rutini naratora ali kada nije bio aktivan tu prvi play mi ne ide???
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(leftCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }

                                //sad zavrini play
                                leftCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0); 
                            }

                            else if(activeCharacterPosition == "right")
                            {
                                bool alreadyInitialized = false;

                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == "Me")
                                    {
                                        alreadyInitialized = true;
                                    }
                                }

                                if (!alreadyInitialized)
                                {
                                    GameObject meCharacter = Instantiate(Resources.Load("Characters/Me/Character")) as GameObject;
                                    meCharacter.transform.SetParent(rightCharacterHolder.transform);
                                    meCharacter.transform.localScale = meCharacter.GetComponent<StoryCharacter>().scaleOnScene;
                                    meCharacter.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                    listOfCharacters.Add(meCharacter.GetComponent<StoryCharacter>());
                                    meCharacter.SetActive(false);
                                }

                                //Znam da je slicno isto kao i u rutini naratora ali kada nije bio aktivan tu prvi play mi ne ide???
                                for (int i = 0; i < listOfCharacters.Count; i++)
                                {
                                    if (listOfCharacters[i].name == lastCharacterName)
                                    {
                                        listOfCharacters[i].gameObject.SetActive(true);
                                        listOfCharacters[i].transform.SetParent(rightCharacterHolder.transform);
                                        listOfCharacters[i].transform.localScale = listOfCharacters[i].GetComponent<StoryCharacter>().scaleOnScene;
                                        listOfCharacters[i].transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                                        currentCharacterIndex = i;
                                        break;
                                    }
                                }

                                //sad zavrini play
                                rightCharacterHolder.transform.parent.GetComponent<Animator>().Play("Show", 0, 0);
                            }

                        }

                        //Prvo transparent background otvaram jer on je background i neposredno se prebacuje prva faza u choice
                        if (activeCharacterPosition == "left")
                        {
                            // The dimmed background is shown and the speech box of the active side
                            // is hidden before the choices animate in. After a narrator question
                            // there is no side box to hide.
                            leftCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0);

                            if (!naratorPlayed)
                            {
                                if (currentCharacterIsThinking)
                                {
                                    leftCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                                else
                                {
                                    leftCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                             
                            }
                            leftCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0);
                        }

                        else if (activeCharacterPosition == "right")
                        {
                            rightCharacterChoicesHolder.parent.parent.Find("ChoicesTransparentBG").GetComponent<Animator>().Play("BGShow", 0, 0);


                            if (!naratorPlayed)
                            {
                                if (currentCharacterIsThinking)
                                {
                                    rightCharacterCloudText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }
                                else
                                {
                                    rightCharacterText.transform.parent.parent.GetComponent<Animator>().Play("HideText", 0, 0);
                                }

                            }

                            rightCharacterChoicesHolder.parent.GetComponent<Animator>().Play("ShowChoices", 0, 0);
                        }

                    }

                    break;
            }
        }

        else
        {
            // A tap during typing: the first one sets showFullMessage with a click sound, and
            // further taps are ignored until TypeText clears the flag.
            if (showFullMessage)
            {
                return;
            }

            StorySoundManager.storySoundManager.Play_ClickSound();
            showFullMessage = true;
        }
    }

    public void DoTheAction(string action)
    {
        // Splits on '_' into a type and a content and ignores any further parts.
        // "Condition_metBen" gives type "Condition" and content "metBen". A string with no
        // underscore has an empty content.
        string actionType = string.Empty;
        string actionContent = string.Empty;

        if (action.Split(new char[] { '_' }).Length > 1)
        {
            actionType = action.Split(new char[] { '_' })[0];
            actionContent = action.Split(new char[] { '_' })[1];
        }

        else
        {
            actionType = action.Split(new char[] { '_' })[0];
        }

        // The content is checked first. SelfCloud and SelfCloudStop toggle thinking whatever the
        // type is. Every content except "Bell" sets the post-action pause to 0.
        switch (actionContent)
        {
            case "SelfCloud":
                currentActionLenght = 0f;

                currentCharacterIsThinking = true;
                break;

            case "SelfCloudStop":
                currentActionLenght = 0f;

                currentCharacterIsThinking = false;
                break;

            case "Bell":
                break;

            default:
                currentActionLenght = 0f;
                break;
        }

        switch (actionType)
        {
            case "NextScene":

                // The scene number is left-padded with zeros until it has 4 non-letter characters.
                // "12" becomes "0012", and "5a" (one letter) becomes "0005a", giving
                // "scene_0012.xml" and "scene_0005a.xml".
                int letterCount = System.Text.RegularExpressions.Regex.Matches(actionContent, @"[a-zA-Z]").Count;

                if (actionContent.Length - letterCount < 4)
                {
                    string paddedContent = actionContent;

                    for (int i = 0; i < 4 - actionContent.Length + letterCount; i++)
                    {
                        paddedContent = "0" + paddedContent;
                    }

                    actionContent = paddedContent;
                }

                nextStoryXml = "scene_" + actionContent + ".xml";

                bool foundMatch = false;
                int index = -1;

                // Searches every level entry that lists '!'-separated alternatives. The position
                // of the matching alternative is kept in index and used below to pick the
                // location.
                for (int k = 0; k < GlobalVariables.storyLevelXmls.Length; k++)
                {
                    for (int l = 0; l < GlobalVariables.storyLevelXmls[k].Count; l++)
                    {
                        if (!foundMatch && GlobalVariables.storyLevelXmls[k][l].Split(new char[] { '!' }).Length > 1)
                        {
                            string[] alternativeXmls = GlobalVariables.storyLevelXmls[k][l].Split(new char[] { '!' });

                            for (int m = 0; m < alternativeXmls.Length; m++)
                            {
                                if (alternativeXmls[m] == nextStoryXml)
                                {
                                    index = m;
                                    foundMatch = true;
                                    break;
                                }
                            }
                        }

                        else if (!foundMatch && GlobalVariables.storyLevelXmls[k][l] == nextStoryXml && GlobalVariables.storyLevelXmls[k][l] == "0") //Ovo staviti ze svaki levl koji ima vise storyija
                        {
                            nextStoryLocation = string.Empty;
                            nextStoryXml = string.Empty;

                            foundMatch = true;
                            break;

                        }

                        if (foundMatch)
                        {
                            break;
                        }
                    }

                    if (foundMatch)
                    {
                        break;
                    }
                }

                if (foundMatch)
                {
                    // The location entry is chosen by the number of story locations already
                    // recorded and split on '!'. The match index is used as is, so both global
                    // lists must list their alternatives in the same order.
                    nextStoryLocation = GlobalVariables.possibleStoryLocationsFromXml[GlobalVariables.storyLocations.Count].Split(new char[] { '!' })[index];

                }
                else
                {
                    nextStoryLocation = string.Empty;
                    nextStoryXml = string.Empty;
                }

                break;


            // Condition and SetCondition add the content once, ignoring duplicates, and
            // ClearCondition removes it. These edits change which conditional storyItems
            // LoadStoryItem shows later in this scene.
            case "Condition":

                if (!listOfTemporaryConditions.Contains(actionContent))
                {
                    listOfTemporaryConditions.Add(actionContent);
                }

                break;

            case "SoundOn":

                    

                break;

            // Marks the chat as started, so the next SMS line is typed at once instead of first
            // showing an empty holder.
            case "SmsMe":


                    chatingStarted = true;

                break;

            case "Thinking":

                // Has the same effect as a SelfCloud content: the current line is shown in a
                // thought cloud.
                currentCharacterIsThinking = true;

                break;

            case "SetCondition":

                Debug.Log("testis da li ulazi u set condition");


                if (!listOfTemporaryConditions.Contains(actionContent))
                {
                    listOfTemporaryConditions.Add(actionContent);
                }

                break;

            case "ClearCondition":

                if (listOfTemporaryConditions.Contains(actionContent))
                {
                    listOfTemporaryConditions.Remove(actionContent);
                }

                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Linear search by GameObject name; it returns the first match, or null when no spawned
    /// character has that name.
    /// </summary>
    public StoryCharacter FindCharacterWithName(string name)
    {
        for (int i = 0; i < listOfCharacters.Count; i++)
        {
            if (listOfCharacters[i].name == name)
            {
                return listOfCharacters[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Holds the lines of the current item or response. The constructor stores the list it is
    /// given, not a copy, and later refills clear and extend that same list.
    /// </summary>
    public class StoryLine
    {
        public List<Line> lines;

        public StoryLine()
        {
            lines = new List<Line>();
        }

        public StoryLine(List<Line> lines)
        {
            this.lines = lines;
        }

        public void ClearAllLines()
        {
            lines.Clear();
        }

        public void AddLinesToList(List<Line> newLines)
        {
            lines.AddRange(newLines);
        }
    }

    /// <summary>
    /// The question line and the answers of the current Choices item. The answers are read by
    /// ShowFullText when it fills the choice buttons.
    /// </summary>
    public class Choices
    {
        public Line question;
        public List<Answer> answers;

        public Choices(Line question, List<Answer> answers)
        {
            this.question = question;
            this.answers = answers;
        }

        /// <summary>
        /// Empties the existing answer list in place; AddAnswersToList then appends to that same
        /// list.
        /// </summary>
        public void ClearAndAllAnswers()
        {
            answers.Clear();
        }

        public void AddAnswersToList(List<Answer> answers)
        {
            this.answers.AddRange(answers);
        }
    }

    /// <summary>
    /// One spoken line. actor may carry a "_SMS", "_Phone", "_Clock" or "_Calendar" suffix added
    /// while parsing, and action is a '#'-separated list of action strings, empty when the node has
    /// none.
    /// </summary>
    public class Line
    {
        public string actor;
        public string emotion;
        public string text;
        public string action;

        /// <summary>
        /// The three-argument form sets action to an empty string, never null, so the action length
        /// checks elsewhere do not fail.
        /// </summary>
        public Line(string actor, string emotion, string text)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            action = string.Empty;
        }

        public Line(string actor, string emotion, string text, string action)
        {
            this.actor = actor;
            this.emotion = emotion;
            this.text = text;
            this.action = action;
        }
    }

    /// <summary>
    /// One choice. idResponse is copied into the button's responseIndex, and price is 0 when the
    /// answer node has no price attribute.
    /// </summary>
    public class Answer
    {
        public int idResponse;
        public string text;
        public int price = 0;

        public Answer(int idResponce, string text)
        {
            idResponse = idResponce;
            this.text = text;
            price = 0;
        }

        public Answer(int idResponce, string text, int price)
        {
            idResponse = idResponce;
            this.text = text;
            this.price = price;
        }
    }
}
