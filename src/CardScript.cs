/*
 * Handles one card of a memory matching game: a click flips it face up, and when it is the second
 * selection the pair is checked after a short delay. Cards coordinate through MemoryGameManager's
 * static clickedCards list, which holds at most two cards, and through its hintCards list of
 * highlighted cards. A mismatch flips both cards back and clears their turned flags. A match marks
 * both cards done, awards points, updates the hit counter and ends the game once every pair is
 * found. Either outcome empties clickedCards so new clicks are accepted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardScript : MonoBehaviour
{
    public Sprite image;
    
    /// <summary>
    /// done is set once the card is matched, and turned is set while it is face up. Either flag
    /// blocks further clicks on it.
    /// </summary>
    public bool done;
    public bool turned;

    /// <summary>
    /// Two cards form a pair when their index values are equal.
    /// </summary>
    public int index;

    public Image frontImage;
    private Animator anim;

    void Start()
    {
        // The flip animations live on the first child.
        anim = transform.GetChild(0).GetComponent<Animator>();
        turned = false;
        done = false;
    }

    void OnMouseDown()
    {
        if (!MemoryGameManager.gamePaused)
        {
            // A third click during the check delay, or a click on a face-up or matched card, is
            // ignored.
            if (MemoryGameManager.clickedCards.Count < 2 && !done && !turned)
            {
                MemoryGameManager.clickedCards.Add(this);

                anim.Play("TurnFront", 0, 0f);
                SoundManager.Instance.Play_CardTurnedFront();

                
                // Picking a non-hint card as the first of a pair returns both hint cards to idle.
                // This reads entries 0 and 1, so a non-empty hintCards must hold at least two
                // cards.
                if (!(MemoryGameManager.memoryGameManager.hintCards.Contains(this))) 
                { 
                    if (MemoryGameManager.clickedCards.Count < 2)
                    {
                        if (MemoryGameManager.memoryGameManager.hintCards.Count > 0) 
                        { 
                            MemoryGameManager.memoryGameManager.hintCards[0].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                            MemoryGameManager.memoryGameManager.hintCards[1].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                        }
                    }
                }

                turned = true;
                // Only the second selection starts the check, so it runs once per pair.
                if (MemoryGameManager.clickedCards.Count == 2)
                {

                    StartCoroutine(CheckCards());

                }

               

            }
        }

    }

    public void TurnToImage()
    {
    }

    public void TurnToBack()
    {
    }

    public void Paired()
    {
    }

    IEnumerator CheckCards()
    {
        // The delay lets the second card's flip show before the result.
        yield return new WaitForSeconds(0.3f);
        if (MemoryGameManager.clickedCards[0].index != MemoryGameManager.clickedCards[1].index)
        {
             MemoryGameManager.clickedCards[0].transform.GetChild(0).GetComponent<Animator>().Play("TurnBack", 0, 0f);
            MemoryGameManager.clickedCards[1].transform.GetChild(0).GetComponent<Animator>().Play("TurnBack", 0, 0f);

            if (MemoryGameManager.memoryGameManager.hintCards.Count > 0) 
            { 
                if (!MemoryGameManager.clickedCards.Contains(MemoryGameManager.memoryGameManager.hintCards[0]))
                {
                    MemoryGameManager.memoryGameManager.hintCards[0].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                }

                if (!MemoryGameManager.clickedCards.Contains(MemoryGameManager.memoryGameManager.hintCards[1]))
                {
                    MemoryGameManager.memoryGameManager.hintCards[1].transform.GetChild(0).GetComponent<Animator>().Play("CardIdle", 0, 0f);
                }
            }
            SoundManager.Instance.Play_WrongCardsSelected();


            // Resetting turned and clearing the list makes both cards clickable again.
            MemoryGameManager.clickedCards[0].GetComponent<CardScript>().turned = false;
            MemoryGameManager.clickedCards[1].GetComponent<CardScript>().turned = false;
            MemoryGameManager.clickedCards.Clear();
        }
        else
        {
            SoundManager.Instance.Play_CorrectCardsSelected();

            // Matching the hinted pair removes the hint.
            if (MemoryGameManager.memoryGameManager.hintCards.Contains(MemoryGameManager.clickedCards[0]))
            {
                MemoryGameManager.memoryGameManager.hintCards.Clear();
            }

            // The score popup appears at the second card and is worth three times the basic points
            // value.
            GameplayManager.gameplayManager.ObjectHitAnimationPlay(MemoryGameManager.clickedCards[1].transform.position, GlobalVariables.basicPointsValue * 3);

            MemoryGameManager.clickedCards[0].done = true;
            MemoryGameManager.clickedCards[0].transform.GetChild(0).GetComponent<Animator>().Play("DoneAnimation", 0, 0f);

            MemoryGameManager.clickedCards[1].done = true;
            MemoryGameManager.clickedCards[1].transform.GetChild(0).GetComponent<Animator>().Play("DoneAnimation", 0, 0f);
            MemoryGameManager.clickedCards.Clear();
            MemoryGameManager.hits++;
            MemoryGameManager.memoryGameManager.numberOfHitsTextHolder.text = MemoryGameManager.hits + " / " +
                MemoryGameManager.memoryGameManager.numberOfPairs;
            // The game ends when the number of hits equals the number of pairs.
            if (MemoryGameManager.hits == MemoryGameManager.memoryGameManager.numberOfPairs)
            {
                MemoryGameManager.memoryGameManager.FinishedGame();
            }
        }

        // If the first object of the pool is active, the first two pool objects are hidden after
        // either outcome.
        if(LevelControler.Instance.findTheDifferencePool[0].activeInHierarchy == true)
        {
            LevelControler.Instance.findTheDifferencePool[0].SetActive(false);
            LevelControler.Instance.findTheDifferencePool[1].SetActive(false);
        }
    }

}
