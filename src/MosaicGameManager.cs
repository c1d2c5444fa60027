/*
 * Runs a mosaic puzzle in which pieces are swapped until each one sits at its original index.
 * Start caches the background texture and starts SetGameParameters. After a short delay, that
 * coroutine lays out 7, 10 or 13 pieces in three staggered rows, chosen by the level's difficulty,
 * and then publishes the static instance. StartGame must be called afterwards: it shuffles the
 * pieces with random swaps, tints the misplaced ones and sets gameStarted. SwapElements serves the
 * shuffle, ShowHint and any outside caller. GameFinished awards score and coins, plays the closing
 * animations and hands off to GameplayManager.GameOver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MosaicGameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance. It stays false until the shuffle ends and is
    /// reset by GameFinished.
    /// </summary>
    public static bool gameStarted;
    /// <summary>
    /// Count of random swaps in the shuffle. It also divides the shuffle's 2-second budget; zero
    /// skips the shuffle.
    /// </summary>
    public int mixNumber;
    public Transform mosaicPartsHolder, mosaicDarkPartsHolder, mosaicLightPartsHolder;
    /// <summary>
    /// Assigned only at the end of SetGameParameters, so it stays unset until the layout is done.
    /// </summary>
    public static MosaicGameManager mosaicGameManager;
    /// <summary>
    /// Filled in the same order as the children of mosaicPartsHolder, so a list index equals a
    /// child index.
    /// </summary>
    public List<MosaicPartScript> mosaicParts;
    public GameObject mosaicPartPrefab;
    public float partSizeX, partSizeY;
    public float partOnTextureSizeX, partOnTextureSizeY;
    public float yOffset;
    public GameObject levelFinishedParticleObject;
    public Texture2D levelTexture;

    public MosaicPartScript selectedPart;

    void Start()
    {
        gameStarted = false;

        // Find returns null if this exact scene path is missing, so the chained calls then fail.
        levelTexture = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").GetComponent<SpriteRenderer>().sprite.texture;

        mosaicParts = new List<MosaicPartScript>();
        
        StartCoroutine("SetGameParameters");
    }

    public IEnumerator SetGameParameters()
    {
        // Waits 0.04 s, so GameplayManager is read after every Start in the first frame has run.
        yield return new WaitForSeconds(0.04f);

        GameplayManager.gameplayManager.GetNumberOfHiddenObjects();

        // The entry is parsed as a number; only 0, 1 and 2 lay out pieces, and any other value
        // leaves mosaicParts empty.
        int difficulty = int.Parse(GameplayManager.gameplayManager.difficultiesByLevels[GlobalVariables.selectedLevel]);
        switch(difficulty)
        {
            //3 x 3
            case 0:
                // Rows of 2, 3 and 2 pieces (indices 0-1, 2-4, 5-6). Starting at -w/2 centres the
                // two-piece row at -w/2 and +w/2; the middle row becomes -w, 0 and w.
                float x = -partSizeX / 2;
                float y = partSizeY + yOffset;

                // Each piece's texture offset steps by 0.2 across a row. The rows run 0.3/0.5,
                // then 0.2/0.4/0.6, then 0.3/0.5, at heights 0.553, 0.4 and 0.247.
                float xOnTexture = 0.3f;
                float yOnTexture = 0.553f;

                for (int i = 0; i < 7; i++)
                {
                    // The dark and light holders mirror the main layout, so each needs at least as
                    // many children as the loop count.
                    mosaicPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);
                    mosaicDarkPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);
                    mosaicLightPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);

                    // Rect is a struct, so the copy is edited and then assigned back; changing uv
                    // alone would not update the image.
                    Rect uv = mosaicPartsHolder.GetChild(i).transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().uvRect;
                    uv.x = xOnTexture;
                    uv.y = yOnTexture;
                    mosaicPartsHolder.GetChild(i).transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().uvRect = uv;

                    // The step is applied before the end-of-row check, so the row reset below
                    // overrides it.
                    x += partSizeX;
                    xOnTexture += 0.2f;

                    if (i == 1)
                    {
                        x = -partSizeX;
                        y -= partSizeY;

                        xOnTexture = 0.2f;
                        yOnTexture = 0.4f;
                    }
                    else if (i == 4)
                    {
                        x = -partSizeX / 2;
                        y -= partSizeY;

                        xOnTexture = 0.3f;
                        yOnTexture = 0.247f;
                    }

                    mosaicParts.Add(mosaicPartsHolder.GetChild(i).GetComponent<MosaicPartScript>());
                }
                break;

                //4 x 3
                case 1:
                // Rows of 3, 4 and 3 (indices 0-2, 3-6, 7-9). The outer rows sit at -w, 0 and w;
                // the middle row sits at -1.5w, -0.5w, 0.5w and 1.5w. The UV x values run 0.3-0.7,
                // then 0.2-0.8.
                x = -partSizeX;
                y = partSizeY + yOffset;

                xOnTexture = 0.3f;
                yOnTexture = 0.553f;

                for (int i = 0; i < 10; i++)
                {
                    mosaicPartsHolder.GetChild(i).transform.localPosition = new Vector3(x, y, 0);
                    mosaicDarkPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);
                    mosaicLightPartsHolder.GetChild(i).localPosition = new Vector3(x, y , 0);

                    Rect uv = mosaicPartsHolder.GetChild(i).transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().uvRect;
                    uv.x = xOnTexture;
                    uv.y = yOnTexture;
                    mosaicPartsHolder.GetChild(i).transform.Find("MaskHolder/ScenePartHolder").GetComponent<RawImage>().uvRect = uv;

                    x += partSizeX;
                    xOnTexture += 0.2f;

                    if (i == 2)
                    {
                        x = -partSizeX - partSizeX / 2;
                        y -= partSizeY;

                        xOnTexture = 0.2f;
                        yOnTexture = 0.4f;
                    }
                    else if (i == 6)
                    {
                        x = -partSizeX;
                        y -= partSizeY;

                        xOnTexture = 0.3f;
                        yOnTexture = 0.247f;
                    }

                    mosaicParts.Add(mosaicPartsHolder.GetChild(i).GetComponent<MosaicPartScript>());
                }
                break;

                //5 x 3
                case 2:
                // Rows of 4, 5 and 4 (indices 0-3, 4-8, 9-12). This case sets no uvRect, so the
                // pieces keep the rects they already have.
                x = -partSizeX - partSizeX / 2;
                y = partSizeY + yOffset;
                for (int i = 0; i < 13; i++)
                {
                    mosaicPartsHolder.GetChild(i).transform.localPosition = new Vector3(x, y, 0);
                    mosaicDarkPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);
                    mosaicLightPartsHolder.GetChild(i).localPosition = new Vector3(x, y, 0);

                    x += partSizeX;

                    if (i == 3)
                    {
                        x = -partSizeX * 2;
                        y -= partSizeY;
                    }
                    else if (i == 8)
                    {
                        x = -partSizeX - partSizeX / 2;
                        y -= partSizeY;
                    }

                    mosaicParts.Add(mosaicPartsHolder.GetChild(i).GetComponent<MosaicPartScript>());
                }
                break;
        }

        selectedPart = null;
        mosaicGameManager = this;
    }

    public void StartGame()
    {
        StartCoroutine("StartGameCoroutine");
    }

    IEnumerator StartGameCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
        GetComponent<Animator>().enabled = false;

        for (int i = 0; i < mixNumber; i++)
        {
            // The inner loop needs mosaicParts to hold at least two entries to find a second,
            // distinct index.
            int randomIndex1 = UnityEngine.Random.Range(0, mosaicParts.Count);
            int randomIndex2 = UnityEngine.Random.Range(0, mosaicParts.Count);
            while (randomIndex1 == randomIndex2)
            {
                randomIndex2 = UnityEngine.Random.Range(0, mosaicParts.Count);
            }

            SwapElements(mosaicParts[randomIndex1], mosaicParts[randomIndex2]);
            // Spreads the shuffle over about 2 s; for example, mixNumber 20 gives a 0.1 s wait
            // after each swap. A piece can end up back in its own slot by chance.
            yield return new WaitForSeconds(2f / mixNumber);
        }

        //show the correct and wrong placed puzzle parts
        for (int i = 0; i < mosaicParts.Count; i++)
        {
            // Pieces that land in their original slot stay full white and play their correct
            // animation; the rest are dimmed to 0.7 grey.
            if (mosaicParts[i].currentPositionIndex == mosaicParts[i].originalPositionIndex)
            {
                mosaicParts[i].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().color = new Color(1f, 1f, 1f);
                mosaicParts[i].GetComponent<Animator>().Play("PuzzlePartCorrect", 0, 0);
            }
            else
            {
                mosaicParts[i].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().color = new Color(0.7f, 0.7f, 0.7f);
            }
        }

        if (GameplayManager.gameplayManager.tutorialObject != null)
        {
            GameplayManager.gameplayManager.tutorialObject.GetComponent<TutorialManager>().ShowTutorial();
        }

        gameStarted = true;
    }

    /// <summary>
    /// Swaps only the indices and the target start positions, then flags both parts to return. The
    /// parts carry out the movement toward their exchanged positions.
    /// </summary>
    public void SwapElements(MosaicPartScript element1, MosaicPartScript element2)
    {
        int index1 = element1.currentPositionIndex;
        element1.currentPositionIndex = element2.currentPositionIndex;
        element2.currentPositionIndex = index1;

        Vector3 position1 = element1.startPosition;
        element1.startPosition = element2.startPosition;
        element2.startPosition = position1;

        element1.returningToStartPosition = true;
        element2.returningToStartPosition = true;
        selectedPart = null;

        SoundManager.Instance.Play_MosaicPartsSwap();
    }

    public bool CheckIfAllElementsAreSet()
    {
        for (int i = 0; i < mosaicParts.Count; i++)
        {
            // A part that isHoldingItem also counts as unfinished, even when it is in the right
            // place.
            if (mosaicParts[i].currentPositionIndex != mosaicParts[i].originalPositionIndex || mosaicParts[i].isHoldingItem)
            {
                return false;
            }
        }
        return true;
    }

    public void GameFinished()
    {
        gameStarted = false;
        GameplayManager.gameStarted = false;

        for (int i = 0; i < mosaicParts.Count; i++)
        {
            mosaicParts[i].transform.GetChild(0).GetChild(0).GetComponent<RawImage>().color = new Color(1f, 1f, 1f);
        }

        // Score is the piece count × basicPointsValue × 3; for example, 10 pieces at 10 points
        // each give 300.
        GameplayManager.gameplayManager.score = mosaicParts.Count * GlobalVariables.basicPointsValue * 3;

        StartCoroutine("GameFinishedCoroutine");
    }

    IEnumerator GameFinishedCoroutine()
    {
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < mosaicParts.Count; i++)
        {
            mosaicParts[i].GetComponent<Animator>().Play("PuzzleFinished", 0, 0);
        }
        yield return new WaitForSeconds(0.7f);

        // Re-enables the Animator that StartGameCoroutine disabled, so the departure animation
        // below can play.
        GetComponent<Animator>().enabled = true;

        for (int i = 0; i < mosaicParts.Count; i++)
        {
            // Removes the piece Animators only after the 0.7 s wait above has let PuzzleFinished
            // play.
            Destroy(mosaicParts[i].GetComponent<Animator>());
        }

        GetComponent<Animator>().Play("MosaicBackgroundDepart", 0, 0);
        SoundManager.Instance.Play_MosaicGameFinish();

        // Coins depend on the layout size: 7 pieces give 5, 10 give 7, 13 give 9. Any other count
        // leaves coinsCollected unchanged.
        switch(mosaicParts.Count)
        {
            case 7: GameplayManager.gameplayManager.coinsCollected = 5; break;
            case 10: GameplayManager.gameplayManager.coinsCollected = 7; break;
            case 13: GameplayManager.gameplayManager.coinsCollected = 9; break;
        }

        // Together these wait 2.5 s before GameOver.
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(2);

        GameplayManager.gameplayManager.GameOver();
    }

    /// <summary>
    /// Finds the first misplaced part A in list order. It then swaps A with the first later part
    /// whose current index equals A's original index, which puts A in its slot. Example: p1 (orig
    /// 1, cur 3) and p3 (orig 3, cur 1) are swapped, so both become correct. If the occupant comes
    /// earlier in the list, or every part is placed, nothing happens.
    /// </summary>
    public void ShowHint()
    {
        MosaicPartScript correctMosaicPart = null;
        for (int i = 0; i < mosaicParts.Count; i++)
        {
            if (correctMosaicPart == null && mosaicParts[i].GetComponent<MosaicPartScript>().currentPositionIndex != mosaicParts[i].GetComponent<MosaicPartScript>().originalPositionIndex)
            {
                correctMosaicPart = mosaicParts[i].GetComponent<MosaicPartScript>();
            }
            else if (correctMosaicPart!= null && mosaicParts[i].GetComponent<MosaicPartScript>().currentPositionIndex == correctMosaicPart.originalPositionIndex)
            {
                SwapElements(mosaicParts[i].GetComponent<MosaicPartScript>(), correctMosaicPart);
                break;
            }
        }
    }
}
