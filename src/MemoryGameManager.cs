/*
 * Runs a memory pair-matching round. On start, a coroutine reads the level's difficulty, gathers
 * sprites from the hidden-objects holder and picks numberOfPairs of them. It then builds a
 * shuffled list of pair indices, trims the pre-placed cards and gives each remaining card a pair
 * index and sprite; these steps must run in that order, since each reads what the previous one
 * filled. The static fields hits, gamePaused, clickedCards and memoryGameManager are shared with
 * other scripts, and Awake resets them. ShowHint reads clickedCards to highlight a matching pair,
 * and FinishedGame passes score and coins to GameplayManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MemoryGameManager : MonoBehaviour
{
    /// <summary>
    /// Pre-placed cards. SetSpritesAndIndicesToCards trims this list in place, and later code
    /// indexes it by position.
    /// </summary>
    public List<CardScript> cards;
    public List<Sprite> listOfAllSprites;
    /// <summary>
    /// One sprite per pair; a card's index selects its sprite from this list.
    /// </summary>
    public List<Sprite> selectedSprites;
    public static int hits;
    public int numberOfPairs;
    public static bool gamePaused;
    public int difficulty;
    public Transform configHolder;
    /// <summary>
    /// Layout prefabs for difficulty 0 and 1; child j of the spawned layout supplies the position
    /// and scale of card j.
    /// </summary>
    public GameObject[] easyConfigs, mediumConfigs;
    public GameObject configObject;
    /// <summary>
    /// Ascending card positions removed for the difficulty 2 layouts, filled in Awake.
    /// </summary>
    private int[] config1, config2, config3;
    public Text numberOfHitsTextHolder;
    public List<CardScript> hintCards;
    public static MemoryGameManager memoryGameManager;

    /// <summary>
    /// Each pair index appears twice in random order; entry j goes to card j.
    /// </summary>
    public List<int> randomizedIndices = new List<int>();

    public void SelectSpritesForGame()
    {
        // Copies the sprite of every child that has ObjectProperties with a non-null sprite; the
        // holder is destroyed right after, so this is the only read.
        foreach (Transform t in GameplayManager.gameplayManager.hiddenObjectsHolder.transform)
        {
            if (t.GetComponent <ObjectProperties>() != null && t.GetComponent<ObjectProperties>().objectSprite != null)
            {
                listOfAllSprites.Add(t.GetComponent<ObjectProperties>().objectSprite);
            }
        }

        Destroy(GameplayManager.gameplayManager.hiddenObjectsHolder);

        int randomConfig;
        // Difficulty 0 and 1 spawn a random layout prefab. Difficulty 2 spawns none, because its
        // cards keep their scene positions. Any other value leaves numberOfPairs unchanged.
        switch (difficulty)
        {
            case 0:
                randomConfig = UnityEngine.Random.Range(0, easyConfigs.Length);
                configObject = Instantiate(easyConfigs[randomConfig], Vector2.zero, easyConfigs[randomConfig].transform.rotation);
                configObject.transform.position = Vector3.zero;
                configObject.transform.localScale = Vector3.one;

                
                numberOfPairs = 5;
                break;

            case 1:
                randomConfig = UnityEngine.Random.Range(0, mediumConfigs.Length);
                configObject = Instantiate(mediumConfigs[randomConfig], Vector2.zero, mediumConfigs[randomConfig].transform.rotation);
                configObject.transform.position = Vector3.zero;
                configObject.transform.localScale = Vector3.one;

                
                numberOfPairs = 8;
                break;

            case 2:
                numberOfPairs = 12;
                break;

        }
        // For easy this shows "0 / 5".
        numberOfHitsTextHolder.text = "0 / " + numberOfPairs.ToString();

        // Draws without replacement by removing each pick from the pool, which must hold at least
        // numberOfPairs sprites.
        while (selectedSprites.Count < numberOfPairs)
        {
            randomConfig = UnityEngine.Random.Range(0, listOfAllSprites.Count);
            selectedSprites.Add(listOfAllSprites[randomConfig]);
            listOfAllSprites.Remove(listOfAllSprites[randomConfig]);
        }
    }

    public void PauseGame()
    {
        // Pauses only if the game has started; before that gamePaused becomes false.
        gamePaused = GameplayManager.gameStarted;
    }

    public void UnpauseGame()
    {
        gamePaused = false;
    }

    private void RandomizeIndices()
    {
        // Adds each pair index twice, e.g. 5 pairs gives 0,0,1,1,2,2,3,3,4,4.
        List<int> indices = new List<int>();
        for (int i = 0; i < numberOfPairs; i++)
        {
            indices.Add(i);
            indices.Add(i);
        }

        // Remove drops the first element equal to the drawn value rather than the one at
        // randomIndex, but equal values are interchangeable, so the shuffle is unchanged.
        while (randomizedIndices.Count < numberOfPairs * 2)
        {
            int randomIndex = UnityEngine.Random.Range(0, indices.Count);
            randomizedIndices.Add(indices[randomIndex]);
            indices.Remove(indices[randomIndex]);
        }
    }

    public void SetSpritesAndIndicesToCards()
    {
        // Snapshot taken before the loop, because removals shrink cards.Count.
        int initialCardCount = cards.Count;
        int randomConfig;

        switch (difficulty)
        {
            case 0:
                // Removes initialCardCount minus 10 random cards, leaving 10 for 5 pairs; with 30
                // cards, 20 are removed.
                for (int i = 10; i < initialCardCount; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, cards.Count);
                    GameObject objectToDestroy = cards[randomIndex].gameObject;
                    cards.RemoveAt(randomIndex);
                    Destroy(objectToDestroy);
                }
                
                // Card j takes pair randomizedIndices[j], its sprite, and the placement of layout
                // child j.
                for (int j = 0; j < randomizedIndices.Count; j++)
                {
                    if (cards[j].gameObject.activeInHierarchy == true)
                    {
                        cards[j].index = randomizedIndices[j];
                        cards[j].image = selectedSprites[randomizedIndices[j]];
                        cards[j].GetComponent<CardScript>().frontImage.sprite = selectedSprites[randomizedIndices[j]];

                        cards[j].transform.localScale = configObject.transform.GetChild(j).transform.localScale;
                        cards[j].transform.position = configObject.transform.GetChild(j).transform.position;
                    }
                }
                break;

            case 1:
                // Same as easy, but keeps 16 cards for 8 pairs.
                for (int i = 16; i < initialCardCount; i++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, cards.Count);
                    GameObject objectToDestroy = cards[randomIndex].gameObject;
                    cards.RemoveAt(randomIndex);
                    Destroy(objectToDestroy);
                }
                
                for (int j = 0; j < randomizedIndices.Count; j++)
                {
                    if (cards[j].gameObject.activeInHierarchy == true)
                    {
                        cards[j].index = randomizedIndices[j];
                        cards[j].image = selectedSprites[randomizedIndices[j]];
                        cards[j].GetComponent<CardScript>().frontImage.sprite = selectedSprites[randomizedIndices[j]];

                        cards[j].transform.localScale = configObject.transform.GetChild(j).transform.localScale;
                        cards[j].transform.position = configObject.transform.GetChild(j).transform.position;
                    }
                }
                break;

            case 2:
                //sets the existing number of cards based on the configuration used
                randomConfig = UnityEngine.Random.Range(0, 3);
                switch (randomConfig)
                {
                    case 0:
                        for (int i = 0; i < config1.Length; i++)
                        {
                            // Walks the array from last to first so each RemoveAt leaves the
                            // earlier positions still to be removed unshifted; config1 removes 21,
                            // 20, 15, 14, 9, then 8.
                            GameObject objectToDestroy = cards[config1[config1.Length - 1 - i]].gameObject;
                            cards.RemoveAt(config1[config1.Length - 1 - i]);
                            Destroy(objectToDestroy);
                        }
                        break;

                    case 1:
                        for (int i = 0; i < config2.Length; i++)
                        {
                            GameObject objectToDestroy = cards[config2[config2.Length - 1 - i]].gameObject;
                            cards.RemoveAt(config2[config2.Length - 1 - i]);
                            Destroy(objectToDestroy);
                        }
                        break;

                    case 2:
                        for (int i = 0; i < config3.Length; i++)
                        {
                            GameObject objectToDestroy = cards[config3[config3.Length - 1 - i]].gameObject;
                            cards.RemoveAt(config3[config3.Length - 1 - i]);
                            Destroy(objectToDestroy);
                        }
                        break;
                }

                // Unlike the other difficulties, cards keep their scene positions here.
                for (int j = 0; j < randomizedIndices.Count; j++)
                {
                    if (cards[j].gameObject.activeInHierarchy == true)
                    {
                        cards[j].index = randomizedIndices[j];
                        cards[j].image = selectedSprites[randomizedIndices[j]];
                        cards[j].GetComponent<CardScript>().frontImage.sprite = selectedSprites[randomizedIndices[j]];
                    }
                }
                break;
        }
    }

    public void FinishedGame()
    {
        GameplayManager.gameStarted = false;

        // Score is pairs × basicPointsValue × 3, so 5 pairs give 15 × basicPointsValue.
        GameplayManager.gameplayManager.score = numberOfPairs * GlobalVariables.basicPointsValue * 3;

        switch (difficulty)
        {
            // Coins equal the pair count of each difficulty.
            case 0: GameplayManager.gameplayManager.coinsCollected = 5; break;
            case 1: GameplayManager.gameplayManager.coinsCollected = 8; break;
            case 2: GameplayManager.gameplayManager.coinsCollected = 12; break;
        }

        GameplayManager.gameplayManager.GameOver();
    }

    void Awake()
    {
        transform.localPosition = Vector3.zero;
        gamePaused = false;

        // Six positions per hard layout; they are removed back to front in
        // SetSpritesAndIndicesToCards.
        config1 = new int[] { 8, 9, 14, 15, 20, 21 };
        config2 = new int[] { 2, 3, 12, 17, 26, 27 };
        config3 = new int[] { 6, 11, 12, 17, 18, 23 };

        hits = 0;
        memoryGameManager = this;

        hintCards = new List<CardScript>();
        // clickedCards is static and outlives this instance, so it is emptied here.
        clickedCards.Clear();

        // In game mode 9 setup starts by itself; otherwise StartGame must be called.
        if (GlobalVariables.gameMode == 9)
        {
            StartGame();
        }
    }

    public void StartGame()
    {
        StartCoroutine("StartGameCoroutine");
    }

    IEnumerator StartGameCoroutine()
    {
        // The short delay lets setup run after this frame's Awake and Start calls.
        yield return new WaitForSeconds(0.04f);

        GameplayManager.gameplayManager.GetNumberOfHiddenObjects();

        // Difficulty is stored as text per level and parsed to 0, 1 or 2.
        difficulty = int.Parse(GameplayManager.gameplayManager.difficultiesByLevels[GlobalVariables.selectedLevel]);
        SelectSpritesForGame();
        RandomizeIndices();
        SetSpritesAndIndicesToCards();
    }

    public void ShowHint()
    {
        // With no card face-up, a random unfinished card and its twin become the hint. Later calls
        // replay the same pair until hintCards is cleared.
        if (clickedCards.Count == 0)
        {
            if (hintCards.Count == 0)
            {
                bool hintCardFound = false;
                while (!hintCardFound)
                {
                    int rand = UnityEngine.Random.Range(0, cards.Count);
                    if (!cards[rand].done)
                    {
                        hintCards.Add(cards[rand]);
                        hintCardFound = true;
                        break;
                    }  
                }

                for (int i = 0; i < cards.Count; i++)
                {
                    // The twin is the other card with the same pair index.
                    if (cards[i].index == hintCards[0].index && cards[i] != hintCards[0])
                    {
                        hintCards.Add(cards[i]);
                        break;
                    }
                }

                for (int i = 0; i < hintCards.Count; i++)
                {
                    hintCards[i].transform.GetChild(0).GetComponent<Animator>().Play("CardHintedAnimation", 0, 0);
                }
            }
            else
            {
                for (int i = 0; i < hintCards.Count; i++)
                {
                    hintCards[i].transform.GetChild(0).GetComponent<Animator>().Play("CardHintedAnimation", 0, 0);
                }
            }
        }
        else if (clickedCards.Count == 1)
        {
            // With one card face-up, the hint is its twin, and the clicked card becomes
            // hintCards[0].
            hintCards.Clear();
            hintCards.Add(clickedCards[0]);

            // Switches the clicked card's first child from its child 0 to its child 2.
            hintCards[0].transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            hintCards[0].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);

            for (int i = 0; i < cards.Count; i++)
            {
                if (cards[i].index == hintCards[0].index && cards[i] != hintCards[0])
                {
                    hintCards.Add(cards[i]);
                    break;
                }
            }

            // Only the twin is animated, so a twin must exist in cards.
            hintCards[1].transform.GetChild(0).GetComponent<Animator>().Play("CardHintedAnimation", 0, 0);
        }      
    }

    /// <summary>
    /// Shared list of face-up cards, filled by code outside this class.
    /// </summary>
    public static List<CardScript> clickedCards = new List<CardScript>();
}
