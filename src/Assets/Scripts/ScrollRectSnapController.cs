/*
 * Lays out the active children of a GridLayoutGroup as a single row or column inside a parent
 * ScrollRect and makes the list settle on one element at a time. SetScrollRect reads or writes the
 * grid's cell size and spacing, sizes the content and viewport, and fills snapPositions with one
 * local coordinate per active child. SetCurrentElement and SetLerpPositionToClosestSnapPoint map
 * the content's localPosition back to an element index, using windows of half a cell pitch around
 * each snap point. Each frame, Update reads mouse input and ScrollRect velocity, eases the
 * transform toward newLerpPosition, rescales cards near the centre and dims the arrow buttons at
 * the ends. SetVisibleElements keeps content active only near currentElement and drives an
 * optional native ad child, whose slot shifts level indices by one in SelectLevel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollRectSnapController : MonoBehaviour {

    /// <summary>
    /// Local x (horizontal) or y (vertical) at which each element sits centred in the viewport, in
    /// descending order, one per entry of listOfElements; rebuilt by SetScrollRect.
    /// </summary>
    public List <float> snapPositions;
    /// <summary>
    /// Used only when the GridLayoutGroup's cell size is zero; otherwise SetScrollRect overwrites
    /// these from the grid, so the grid wins when both are set.
    /// </summary>
    public float cellSizeX;
    public float cellSizeY;
    /// <summary>
    /// Gap between cells along the scroll axis; SetScrollRect replaces it with the grid's value on
    /// that axis whenever that value is non-zero.
    /// </summary>
    public float spacing;

    /// <summary>
    /// Half of one cell pitch (cell plus spacing) on the scroll axis. Position checks treat the
    /// content as on element i when it lies within this distance of snapPositions[i], and since
    /// neighbouring snap points are one full pitch apart the windows cover the whole range.
    /// Example: cell 400 and spacing 50 give 225.
    /// </summary>
    private float currentElemCheckTemp;

    /// <summary>
    /// Target local position that Update eases the content toward while lerping is true; reset to
    /// the current position while the pointer is held.
    /// </summary>
    public Vector3 newLerpPosition;
    private bool lerping;
    /// <summary>
    /// Fraction of the remaining distance covered each frame by Vector3.Lerp, so motion slows near
    /// the target and its duration depends on frame rate; 0.2 closes 20% of the gap per frame.
    /// </summary>
    public float lerpingSpeed;

    /// <summary>
    /// True from a mouse press until its release; while set, Update only tracks the current element
    /// and never starts a snap.
    /// </summary>
    private bool holdingRect;

    /// <summary>
    /// Scale of the centred element; the next two scales go to neighbours at distance one and two
    /// while dragging, and unfocusedElementsScale also goes to every element but the first on
    /// rebuild.
    /// </summary>
    public float focusedElementScale;
    public float unfocusedElementsScale;
    public float unfocusedElementsScale2;

    /// <summary>
    /// Active children in sibling order, rebuilt by SetScrollRect. Its indices are also used
    /// directly as child indices of this transform, which line up only while every child is active.
    /// </summary>
    public List<GameObject> listOfElements;

    public bool horizontalList;

    public GameObject backwardButton;
    public GameObject forwardButton;
    /// <summary>
    /// Debounce set by the arrow handlers and cleared 0.4 seconds later; while set, more arrow
    /// presses are ignored and Update does not treat the mouse as dragging.
    /// </summary>
    private bool buttonPressed;

    /// <summary>
    /// Index into listOfElements of the focused element. In horizontal mode it equals the snap
    /// index; in vertical mode it is reversed, so element Count - i - 1 sits at snapPositions[i].
    /// </summary>
    public int currentElement;

    /// <summary>
    /// How many elements on each side of currentElement keep their content active in horizontal
    /// mode; vertical mode always keeps one per side.
    /// </summary>
    public int numberOfVisibleElements = 1;

    public GameObject crossPromotionPopup;

    public GameObject nativeAd;

    /// <summary>
    /// Position of the native ad holder among active children, or -1 when there is none;
    /// SelectLevel uses it to shift level indices past the ad by one.
    /// </summary>
    public int nativeAdIndex = 0;

    /// <summary>
    /// Set once the ad load has been requested; cleared in OnDisable so the next enable requests a
    /// fresh load.
    /// </summary>
    public bool nativeAdLoadedOnce;

    public bool nativeAdShown;

    /// <summary>
    /// Set true by SetScrollRect and by a vertical snap match, cleared on every mouse release.
    /// </summary>
    public bool levelsLoaded;

    public GameObject dotsHolder;
    public GameObject dotPrefab;

    /// <summary>
    /// Set once SetScrollRect has built snapPositions; OnEnable only snaps a horizontal list after
    /// that.
    /// </summary>
    private bool dotsCreated;

    /// <summary>
    /// Cleared on every mouse release. In horizontal mode it lets the lerp block's inner body run
    /// once per release; vertical mode enters that body on every lerp frame regardless.
    /// </summary>
    private bool dotsAndWorldFrameSet;

    /// <summary>
    /// Extra width added at each end of a horizontal content rect; it widens the rect and moves the
    /// first snap point by the same amount.
    /// </summary>
    public int frontAndBackAdditionSize;

    /// <summary>
    /// Selects sorting orders 3 and 4 instead of 1 and 2 in SetCurrentElement and skips the ad
    /// click toggling there.
    /// </summary>
    public bool worldsScrollRect;

    /// <summary>
    /// Set by SelectLevel and cleared when a lerp finishes; while set, a horizontal mouse release
    /// does not start its own snap.
    /// </summary>
    public bool levelClicked;

    /// <summary>
    /// Limits the random ad placement in SetScrollRect to a single run; Awake resets it.
    /// </summary>
    public bool nativeAdPositionSet;

    public bool hasNativeAd;

    public GameObject soundButton;

    void Awake()
    {
        // When isAmazon applies to a horizontal list or ads were removed, the ad element is
        // dropped from the serialized list before layout. DestroyImmediate takes it out of the
        // hierarchy at once, so SetScrollRect below no longer finds it among the children.
        if ((GlobalVariables.isAmazon && horizontalList) || (GlobalVariables.removeAdsBought))
        {
            if (nativeAdIndex != -1 && hasNativeAd)
            {
                if (listOfElements.Count > 0)
                {
                    GameObject g = listOfElements[nativeAdIndex];
                    listOfElements.RemoveAt(nativeAdIndex);
                    DestroyImmediate(g);
                }
            }

            // Cleared even when nothing was destroyed, so later code treats the list as having no
            // ad slot.
            hasNativeAd = false;
            nativeAdIndex = -1;
        }

        dotsCreated = false;

        dotsAndWorldFrameSet = true;

        levelClicked = false;

        nativeAdPositionSet = false;

        // The arrow buttons come from the LevelSelectControler singleton and replace any inspector
        // references, so Instance must already exist when this Awake runs.
        forwardButton = LevelSelectControler.Instance.currentScrollForwardButton.gameObject;
        backwardButton = LevelSelectControler.Instance.currentScrollBackwardButton.gameObject;

        SetScrollRect();
    }

    /// <summary>
    /// Waits until the end of the current frame and then destroys g at once.
    /// </summary>
    IEnumerator InitiateImediateDistruction(GameObject g)
    {
        yield return new WaitForEndOfFrame();
        DestroyImmediate(g);
    }

    /// <summary>
    /// Rebuilds the layout only after two end-of-frame waits, so it reads sizes and children as
    /// they stand two frames later.
    /// </summary>
    IEnumerator SetScrollRectAfterAFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        SetScrollRect();
    }

    void OnEnable()
    {
        // Re-running Awake strips the ad and rebuilds the layout; Awake sets nativeAdIndex to -1,
        // so this check fails on later enables.
        if (horizontalList && GlobalVariables.removeAdsBought && nativeAdIndex != -1)
            Awake();

        if (horizontalList && dotsCreated)
        {
            // Snaps only when the ScrollRect is practically at rest on x (at most 0.01), so an
            // ongoing fling is not cut short.
            if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.x) <= 0.01f)
            {
                SetLerpPositionToClosestSnapPoint();
            }
        }

        // Recounts the ad holder's index among active children only, matching how listOfElements
        // is built; if no active child has that name, the previous value stays.
        if (hasNativeAd)
        {
            int j = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeInHierarchy)
                {
                    if (child.name == "NativeAdHolder")
                    {
                        nativeAdIndex = j;
                        break;
                    }
                    j++;
                }
            }
        }
        else
        {
            nativeAdIndex = -1;
        }
    }

    public void OnDisable()
    {
        // Clearing both flags makes SetVisibleElements request a new load the next time the ad
        // slot comes near focus.
        nativeAdLoadedOnce = false;
        nativeAdShown = false;
    }

    /// <summary>
    /// Rebuilds the whole layout from the current children and resets focus scales; the ad
    /// placement branch calls it once more recursively after reordering children.
    /// </summary>
    public void SetScrollRect()
    {
        nativeAdShown = false;
        lerping = false;
        buttonPressed = false;
        levelsLoaded = true;

        // A zero grid cell size takes the inspector values; otherwise the grid's size is copied
        // back into the fields.
        if (GetComponent<GridLayoutGroup>().cellSize == Vector2.zero)
        {
            GetComponent<GridLayoutGroup>().cellSize = new Vector2(cellSizeX, cellSizeY);
        }
        else
        {
            cellSizeX = GetComponent<GridLayoutGroup>().cellSize.x;
            cellSizeY = GetComponent<GridLayoutGroup>().cellSize.y;
        }

        // Horizontal mode scrolls only on x, with the grid fixed to one row so each child occupies
        // its own column.
        if (horizontalList)
        {
            transform.parent.GetComponent<ScrollRect>().horizontal = true;
            transform.parent.GetComponent<ScrollRect>().vertical = false;

            if (GetComponent<GridLayoutGroup>().spacing == Vector2.zero)
            {
                GetComponent<GridLayoutGroup>().spacing = new Vector2(spacing, 0);
            }
            else
            {
                if (GetComponent<GridLayoutGroup>().spacing.x != 0)
                {
                    spacing = GetComponent<GridLayoutGroup>().spacing.x;
                }
            }

            GetComponent<GridLayoutGroup>().startAxis = GridLayoutGroup.Axis.Vertical;
            GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
            GetComponent<GridLayoutGroup>().constraintCount = 1;

            currentElemCheckTemp = (cellSizeX + spacing) / 2;
        }
        else
        {
            transform.parent.GetComponent<ScrollRect>().horizontal = false;
            transform.parent.GetComponent<ScrollRect>().vertical = true;

            if (GetComponent<GridLayoutGroup>().spacing == Vector2.zero)
            {
                GetComponent<GridLayoutGroup>().spacing = new Vector2(0, spacing);
            }
            else
            {
                if (GetComponent<GridLayoutGroup>().spacing.y != 0)
                {
                    spacing = GetComponent<GridLayoutGroup>().spacing.y;
                }
            }

            GetComponent<GridLayoutGroup>().startAxis = GridLayoutGroup.Axis.Horizontal;
            GetComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            GetComponent<GridLayoutGroup>().constraintCount = 1;

            currentElemCheckTemp = (cellSizeY + spacing) / 2;
        }

        // The parent viewport shrinks to exactly one cell, so one element shows at a time while
        // the content moves beneath it.
        transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(cellSizeX, cellSizeY);

        snapPositions.Clear();
        snapPositions = new List<float>();

        listOfElements.Clear();

        // Only active children count. An ad holder is left out when ads were removed, and Destroy
        // removes it at the end of the frame.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                if (child.name == "NativeAdHolder")
                {
                    if (!GlobalVariables.removeAdsBought)
                    {
                        listOfElements.Add(child.gameObject);
                        nativeAd = child.gameObject;
                    }
                    else
                    {
                        Destroy(child.gameObject);
                    }
                }
                else
                {
                    listOfElements.Add(child.gameObject);
                }
            }
        }

        dotsCreated = true;

        if (horizontalList)
        {

            // Content width is n cells, n - 1 gaps and padding at both ends. Example: 5 cells of
            // 400, spacing 50 and padding 100 give 2000 + 200 + 200 = 2400.
            GetComponent<RectTransform>().sizeDelta = new Vector2(((listOfElements.Count  * cellSizeX) + ((listOfElements.Count - 1) * spacing) + 2 * frontAndBackAdditionSize), cellSizeY);
            // Starting x is width - 2 * spacing + padding, which is 2400 - 100 + 100 = 2400 in the
            // example.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().sizeDelta.x - 2 * (spacing) + frontAndBackAdditionSize, GetComponent<RectTransform>().anchoredPosition.y);

            // The first snap point is half the width minus half a cell, 1200 - 200 = 1000 in the
            // example, and each further element subtracts one pitch of 450, giving 1000, 550, 100,
            // -350, -800. Reading element 0 requires at least one active child.
            float currentPosition = GetComponent<RectTransform>().sizeDelta.x / 2 - cellSizeX / 2;

            snapPositions.Add(currentPosition);
            listOfElements[0].transform.localScale = new Vector3(focusedElementScale, focusedElementScale, 1);

            for (int i = 1; i < listOfElements.Count; i++)
            {
                currentPosition -= (cellSizeX + spacing);
                snapPositions.Add(currentPosition);
                listOfElements[i].transform.localScale = new Vector3(unfocusedElementsScale, unfocusedElementsScale, 1);
            }

            if (!nativeAdPositionSet)
            {
                if (!GlobalVariables.isAmazon && !GlobalVariables.removeAdsBought && hasNativeAd)
                {
                    // Picks a slot from 1 to childCount - 2 (the int Random.Range excludes its
                    // upper bound) and moves child 0 there while keeping the others in order. With
                    // children A,B,C,D,E and slot 2, A goes last (B,C,D,E,A), then child 2 goes
                    // last twice, first D and then E, leaving B,C,A,D,E. childCount includes
                    // inactive children.
                    int randomInt = Random.Range(1, transform.childCount - 1);
                    transform.GetChild(0).SetAsLastSibling();
                    for (int i = 0; i < transform.childCount - randomInt - 1; i++)
                    {
                        transform.GetChild(randomInt).SetAsLastSibling();
                    }
                    nativeAdIndex = randomInt;
                    nativeAdPositionSet = true;
                    // Rebuilds with the new order; nativeAdPositionSet keeps the nested call from
                    // reordering again, and the outer call then runs SetVisibleElements once more.
                    SetScrollRect();
                }
            }

            SetVisibleElements();

        }
        else
        {
            // Vertical content is one cell wide and n cells plus n - 1 gaps tall, with no end
            // padding. Example: 3 cells of 200 and spacing 20 give 640.
            GetComponent<RectTransform>().sizeDelta = new Vector2(cellSizeX, ((listOfElements.Count * cellSizeY) + ((listOfElements.Count - 1) * spacing)));
            GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x, -(GetComponent<RectTransform>().sizeDelta.y - 2 * (spacing)));

            // In that example the snap points are 320 - 100 = 220, then 0 and -220. Because
            // currentElement is reversed in vertical mode, snap 0 belongs to the last element.
            float currentPosition = GetComponent<RectTransform>().sizeDelta.y / 2 - cellSizeY / 2;

            snapPositions.Add(currentPosition);
            listOfElements[0].transform.localScale = new Vector3(focusedElementScale, focusedElementScale, 1);

            for (int i = 1; i < listOfElements.Count; i++)
            {
                currentPosition -= (cellSizeY + spacing);
                snapPositions.Add(currentPosition);
                listOfElements[i].transform.localScale = new Vector3(unfocusedElementsScale, unfocusedElementsScale, 1);
            }

            SetVisibleElements();

        }

    }

    /// <summary>
    /// After one second, rebuilds listOfElements from active children; every active child is added
    /// whichever branch runs, and the last active ad holder found becomes nativeAd. snapPositions
    /// is left as it is.
    /// </summary>
    IEnumerator RearangeListOfElements()
    {
        yield return new WaitForSeconds(1);
        listOfElements.Clear();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                if (child.name == "NativeAdHolder" && !GlobalVariables.removeAdsBought)
                {
                    listOfElements.Add(child.gameObject);
                }
                else
                {
                    listOfElements.Add(child.gameObject);
                }
                if (child.name == "NativeAdHolder")
                {
                    nativeAd = child.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Chooses the first snap window containing the content position, makes that snap point the
    /// lerp target and updates currentElement. The window for snap s is (s - tol - 1, s + tol].
    /// With snaps 1000 and 550 and tol 225, x = 800 lies in (774, 1225] and picks 0, while x = 770
    /// misses it and lies in (324, 775], picking 1; the one-unit overlap goes to the lower index.
    /// </summary>
    public void SetLerpPositionToClosestSnapPoint()
    {
        for (int i = 0; i < snapPositions.Count; i++)
        {
            if (horizontalList)
            {
                if (transform.localPosition.x > snapPositions[i] - currentElemCheckTemp - 1f && transform.localPosition.x <= snapPositions[i] + currentElemCheckTemp)
                {
                    newLerpPosition = new Vector3(snapPositions[i], 0, 0);
                    lerping = true;
                    currentElement = i;
                    SetVisibleElements();
                    break;
                }
                else if (transform.localPosition.x <= snapPositions[i] && i == snapPositions.Count - 1)
                {
                    newLerpPosition = new Vector3(snapPositions[i], 0, 0);
                    lerping = true;
                    currentElement = i;
                    SetVisibleElements();
                    break;
                }
                
            }
            else
            {
                
                // Vertical mode reverses the index and leaves SetVisibleElements to
                // SetCurrentElement, which calls it when the index changes.
                if (transform.localPosition.y > snapPositions[i] - currentElemCheckTemp - 1f && transform.localPosition.y <= snapPositions[i] + currentElemCheckTemp)
                {
                    newLerpPosition = new Vector3(0, snapPositions[i], 0);
                    lerping = true;

                    if (!levelsLoaded)
                    {
                        levelsLoaded = true;
                    }
   
                    currentElement = listOfElements.Count - i - 1;

                    break;
                }
               
            }
        }
    }

    public void SetVisibleElements()
    {
        if (horizontalList)
        {
            // Each element's first child holds its content; the focused one is always switched on
            // first.
            transform.GetChild(currentElement).transform.GetChild(0).gameObject.SetActive(true);

            if (hasNativeAd && !GlobalVariables.isAmazon && !GlobalVariables.removeAdsBought)
            {
                // The ad is touched only when its slot is focused or adjacent, no popup is open,
                // and its inner content is not already active. The first such arrival requests a
                // load; later arrivals call ShowNativeAd only while nativeAdShown is true.
                if (currentElement == nativeAdIndex || currentElement - 1 == nativeAdIndex || currentElement + 1 == nativeAdIndex)
                {
                    if (!LevelSelectControler.Instance.menuManager.popupOpened)
                    {
                        if (!nativeAd.transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy)
                        {
                            if (!nativeAdLoadedOnce)
                            {
                                nativeAdLoadedOnce = true;
                                nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().LoadAd();
                            }
                            else if (nativeAdShown)
                            {
                                nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().ShowNativeAd();
                            }
                        }
                    } 
                }
            }

            // Example with currentElement 4 and numberOfVisibleElements 1: children 3, 4 and 5 are
            // activated, while 0 to 2 and 6 onward are deactivated. The ad is hidden whenever its
            // index falls in a deactivated range.
            for (int i = 1; i < numberOfVisibleElements + 1; i++)
            {
                if (currentElement > 0 && (currentElement - i) >= 0)
                {
                    transform.GetChild(currentElement - i).transform.GetChild(0).gameObject.SetActive(true);
                }
                if (currentElement < listOfElements.Count - 1 && (currentElement + i) <= listOfElements.Count - 1)
                {
                    transform.GetChild(currentElement + i).transform.GetChild(0).gameObject.SetActive(true);
                }
            }
            for (int i = 0; i < currentElement - numberOfVisibleElements; i++)
            {
                if (i == nativeAdIndex)
                {
                    nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().HideBothAds();
                }
                transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            }

            for (int i = currentElement + numberOfVisibleElements + 1; i < listOfElements.Count; i++)
            {
                if (i == nativeAdIndex)
                {
                    nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().HideBothAds();
                }
                transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            }

        }
        else
        {
            // Vertical mode always keeps exactly one element active on each side of the focus.
            transform.GetChild(currentElement).transform.GetChild(0).gameObject.SetActive(true);
            if (currentElement > 0)
            {
                transform.GetChild(currentElement - 1).transform.GetChild(0).gameObject.SetActive(true);
            }
            if (currentElement < listOfElements.Count - 1)
            {
                transform.GetChild(currentElement + 1).transform.GetChild(0).gameObject.SetActive(true);
            }

            for (int i = 0; i < currentElement - 1; i++)
            {
                transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            }

            for (int i = currentElement + 2; i < listOfElements.Count; i++)
            {
                transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Runs every frame to track focus while the content moves. It uses the same windows as
    /// SetLerpPositionToClosestSnapPoint but never sets a lerp target, does work only when the
    /// index changes, and has no past-the-end fallback.
    /// </summary>
    void SetCurrentElement()
    {
        for (int i = 0; i < snapPositions.Count; i++)
        {
            if (horizontalList)
            {
                if (transform.localPosition.x > snapPositions[i] - currentElemCheckTemp - 1f && transform.localPosition.x <= snapPositions[i] + currentElemCheckTemp)
                {
                    if (currentElement != i)
                    {
                        
                        // The element before the old focus loses its sorting override and clicks.
                        // This happens before the new focus is set up, so when moving back by one
                        // (new = old - 1) the later assignments turn that element back on.
                        if (currentElement - 1 >= 0)
                        {
                            listOfElements[currentElement - 1].GetComponent<Canvas>().overrideSorting = false;
                            listOfElements[currentElement - 1].GetComponent<GraphicRaycaster>().enabled = false;
                        }

                        if (!worldsScrollRect)
                        {

                            // The focused element draws at order 2 above its right neighbour at 1,
                            // the element two ahead drops its override, and only the focused
                            // element's GraphicRaycaster takes clicks. The old focus keeps order 1
                            // with raycasts off.
                            listOfElements[currentElement].GetComponent<Canvas>().sortingOrder = 1;
                            listOfElements[currentElement].GetComponent<GraphicRaycaster>().enabled = false;

                            currentElement = i;

                            listOfElements[currentElement].GetComponent<Canvas>().overrideSorting = true;
                            listOfElements[currentElement].GetComponent<Canvas>().sortingOrder = 2;
                            listOfElements[currentElement].GetComponent<GraphicRaycaster>().enabled = true;

                            // Ad clicks follow focus and are enabled only while the ad slot itself
                            // is centred.
                            if (currentElement == nativeAdIndex)
                            {
                                nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().EnableAllClicks();
                            }
                            else if (hasNativeAd)
                            {
                                nativeAd.transform.GetChild(0).GetComponent<FacebookNativeAd>().DisableAllClicks();
                            }

                            if ((currentElement + 1) <= listOfElements.Count - 1)
                            {
                                listOfElements[currentElement + 1].GetComponent<Canvas>().overrideSorting = true;
                                listOfElements[currentElement + 1].GetComponent<Canvas>().sortingOrder = 1;
                                listOfElements[currentElement + 1].GetComponent<GraphicRaycaster>().enabled = false;
                            }

                            if ((currentElement + 2) <= listOfElements.Count - 1)
                            {
                                listOfElements[currentElement + 2].GetComponent<Canvas>().overrideSorting = false;
                                listOfElements[currentElement + 2].GetComponent<GraphicRaycaster>().enabled = false;
                            }
                        }
                        else
                        {
                            // Same layering with orders 4 and 3, and without ad click toggling.
                            listOfElements[currentElement].GetComponent<Canvas>().sortingOrder = 3;
                            listOfElements[currentElement].GetComponent<GraphicRaycaster>().enabled = false;

                            currentElement = i;

                            listOfElements[currentElement].GetComponent<Canvas>().overrideSorting = true;
                            listOfElements[currentElement].GetComponent<Canvas>().sortingOrder = 4;
                              listOfElements[currentElement].GetComponent<GraphicRaycaster>().enabled = true;

                             if ((currentElement + 1) <= listOfElements.Count - 1)
                            {
                                listOfElements[currentElement + 1].GetComponent<Canvas>().overrideSorting = true;
                                listOfElements[currentElement + 1].GetComponent<Canvas>().sortingOrder = 3;
                                listOfElements[currentElement + 1].GetComponent<GraphicRaycaster>().enabled = false;
                            }

                            if ((currentElement + 2) <= listOfElements.Count - 1)
                            {
                                listOfElements[currentElement + 2].GetComponent<Canvas>().overrideSorting = false;
                                listOfElements[currentElement + 2].GetComponent<GraphicRaycaster>().enabled = false;
                            }
                        }

                        SetVisibleElements();
                    }
                    break;
                }
            }
            else
            {
                if (transform.localPosition.y > snapPositions[i] - currentElemCheckTemp - 1f && transform.localPosition.y <= snapPositions[i] + currentElemCheckTemp)
                {
                    // Converts the snap index to the reversed vertical element index.
                    if (currentElement != listOfElements.Count - i - 1)
                    {
                        currentElement = listOfElements.Count - i - 1;
                        SetVisibleElements();
                    }
                    break;
                }
            }
        }

    }

    IEnumerator ButtonPressed()
    {
        // Clears the arrow debounce 0.4 seconds after a press.
        yield return new WaitForSeconds(0.4f);
        buttonPressed = false;
    }

    public void BackwardButtonPressed()
    {
        if (horizontalList)
        {
            // Ignored at the first element or during the debounce. Otherwise focus moves one
            // element back and a lerp starts toward that snap point, keeping the other axis
            // unchanged.
            if (currentElement > 0 && !buttonPressed)
            {
                buttonPressed = true;

                currentElement--;

                newLerpPosition = new Vector3(snapPositions[currentElement], transform.localPosition.y, 0);
                lerping = true;

                StartCoroutine(ButtonPressed());
            }
        }
        else
        {
            if (currentElement > 0 && !buttonPressed)
            {
                buttonPressed = true;

                currentElement--;

                // Vertical snap points are stored in reverse element order.
                newLerpPosition = new Vector3(transform.localPosition.x, snapPositions[listOfElements.Count - currentElement - 1], 0);
                lerping = true;

                StartCoroutine(ButtonPressed());


                // Only the vertical branch plays the scroll sound.
                SoundManager.Instance.Play_MenuScroll();
            }
        }
    }

    public void ForwardButtonPressed()
    {
        if (horizontalList)
        {
            // The horizontal bound uses snapPositions.Count and the vertical one
            // listOfElements.Count; SetScrollRect makes both equal.
            if (currentElement < snapPositions.Count - 1 && !buttonPressed)
            {
                buttonPressed = true;

                currentElement++;

                newLerpPosition = new Vector3(snapPositions[currentElement], transform.localPosition.y, 0);
                lerping = true;

                StartCoroutine(ButtonPressed());
            }
        }
        else
        {
            if (currentElement < listOfElements.Count - 1 && !buttonPressed)
            {
                buttonPressed = true;

                currentElement++;

                newLerpPosition = new Vector3(transform.localPosition.x, snapPositions[listOfElements.Count - currentElement - 1], 0);
                lerping = true;

                StartCoroutine(ButtonPressed());

                SoundManager.Instance.Play_MenuScroll();
            }
        }
    }

    public void SetButtonActive(GameObject button)
    {
        // Sets the image tint to opaque white, discarding any previous tint, and makes the button
        // clickable.
        Color c = button.GetComponent<Image>().color;
        c = new Color(1, 1, 1, 1);
        button.GetComponent<Image>().color = c;
        button.GetComponent<Button>().interactable = true;
    }

    public void SetButtonInactive(GameObject button)
    {
        // Same tint at 30% alpha, and clicks are disabled.
        Color c = button.GetComponent<Image>().color;
        c = new Color(1, 1, 1, 0.3f);
        button.GetComponent<Image>().color = c;
        button.GetComponent<Button>().interactable = false;
    }

    public void SelectWorld(int index)
    {
        // Tapping a world other than the focused one moves focus only one step toward it per call.
        // Tapping the focused world re-snaps and reports it to LevelSelectManager.
        if (index > currentElement)
        {
            ForwardButtonPressed();
        }
        else if (index < currentElement)
        {
            BackwardButtonPressed();
        }
        else
        {
            SetLerpPositionToClosestSnapPoint();
            LevelSelectManager.levelSelectManager.WorldSelected(index);
        }
    }

    public void SelectLevel(int index)
    {
        // Blocks the horizontal release snap in Update until the lerp this tap starts has
        // finished.
        levelClicked = true;

        // When any of these three conditions holds, the level index is compared with
        // currentElement unchanged.
        if (GlobalVariables.isAmazon || GlobalVariables.removeAdsBought || LevelSelectControler.Instance.worldsScrollRectHolder.transform.parent.gameObject.activeInHierarchy)
        {
            // A level that is not focused moves focus one step per tap; the level starts only once
            // it is focused.
            if (currentElement < index)
            {
                ForwardButtonPressed();
            }
            else if (currentElement > index)
            {
                BackwardButtonPressed();
            }
            else
            {
                // Mode and location come from per-world tables indexed by level index. A location
                // of 0 falls back to the last storyLocations entry, parsed as an integer.
                GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][index];
                GlobalVariables.locationIndex = GlobalVariables.levelLocations[GlobalVariables.selectedWorld][index];

                if (GlobalVariables.locationIndex == 0)
                {
                    GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count - 1]);
                }

                // Non-boss levels always start. A boss level starts only if the last played story
                // world comes before this one, or is this world with a last played story level
                // below index; otherwise the tap does nothing.
                if (GlobalVariables.gameMode != (int)GlobalVariables.GameMode.Boss)
                    LevelSelectManager.levelSelectManager.LevelSelected(index);
                else
                {
                    if (GlobalVariables.lastPlayedStoryWorld < GlobalVariables.selectedWorld)
                        LevelSelectManager.levelSelectManager.LevelSelected(index);
                    else if (GlobalVariables.lastPlayedStoryWorld == GlobalVariables.selectedWorld && GlobalVariables.lastPlayedStoryLevel < index)
                        LevelSelectManager.levelSelectManager.LevelSelected(index);
                }
            }
           
        }
        else
        {
            // Levels before the ad slot keep the same index in the list.
            if (index < nativeAdIndex)
            {
                if (currentElement < index)
                {
                    ForwardButtonPressed();
                }
                else if (currentElement > index)
                {
                    BackwardButtonPressed();
                }
                else
                {
                    GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][index];
                    GlobalVariables.locationIndex = GlobalVariables.levelLocations[GlobalVariables.selectedWorld][index];

                    if (GlobalVariables.locationIndex == 0)
                    {
                        GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count - 1]);
                    }

                    if (GlobalVariables.gameMode != (int)GlobalVariables.GameMode.Boss)
                        LevelSelectManager.levelSelectManager.LevelSelected(index);
                    else
                    {
                        if (GlobalVariables.lastPlayedStoryWorld < GlobalVariables.selectedWorld)
                            LevelSelectManager.levelSelectManager.LevelSelected(index);
                        else if (GlobalVariables.lastPlayedStoryWorld == GlobalVariables.selectedWorld && GlobalVariables.lastPlayedStoryLevel < index)
                            LevelSelectManager.levelSelectManager.LevelSelected(index);
                    }
                }
            }
            else if (index >= nativeAdIndex)
            {
                // From the ad slot onward the ad takes up one element, so level index maps to
                // element index + 1; with the ad at element 2, level 3 is element 4. The level
                // tables are still read with the unshifted index.
                if (currentElement < index + 1)
                {
                    ForwardButtonPressed();
                }
                else if (currentElement > index + 1)
                {
                    BackwardButtonPressed();
                }
                else
                {
                    GlobalVariables.gameMode = GlobalVariables.levelTypes[GlobalVariables.selectedWorld][index];
                    GlobalVariables.locationIndex = GlobalVariables.levelLocations[GlobalVariables.selectedWorld][index];

                    if (GlobalVariables.locationIndex == 0)
                    {
                        GlobalVariables.locationIndex = int.Parse(GlobalVariables.storyLocations[GlobalVariables.storyLocations.Count - 1]);
                    }

                    if (GlobalVariables.gameMode != (int)GlobalVariables.GameMode.Boss)
                        LevelSelectManager.levelSelectManager.LevelSelected(index);
                    else
                    {
                        if (GlobalVariables.lastPlayedStoryWorld < GlobalVariables.selectedWorld)
                            LevelSelectManager.levelSelectManager.LevelSelected(index);
                        else if (GlobalVariables.lastPlayedStoryWorld == GlobalVariables.selectedWorld && GlobalVariables.lastPlayedStoryLevel < index)
                            LevelSelectManager.levelSelectManager.LevelSelected(index);
                    }
                }
            }
        }
    }
    
    void Update()
    {
        // While the pointer is down outside the debounce, the target follows the current position.
        // An active lerp therefore makes no progress and ends further down in the same frame,
        // because its distance is under 1, which also zeroes the ScrollRect velocity.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(0))
        {
            if (!buttonPressed)
            {
                holdingRect = true;
                SetCurrentElement();
                newLerpPosition = transform.localPosition;
            }
        }

            if (horizontalList)
            {
                // When released and not lerping, a slow glide (speed from 0.1 up to 100) is
                // snapped. A faster fling is left to ScrollRect inertia and only tracked until it
                // slows into that range.
                if (!lerping && !holdingRect)
                {
                    if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.x) >= 0.1f && Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.x) < 100f)
                    {
                        SetLerpPositionToClosestSnapPoint();
                    }
                    else
                    {
                        SetCurrentElement();
                    }
                }
                else
                {
                    SetCurrentElement();
                }
            }
            else
            {
                if (!lerping && !holdingRect)
                {
                    if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.y) >= 0.1f && Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.y) < 100f)
                    {
                        SetLerpPositionToClosestSnapPoint();
                    }
                    else
                    {
                        SetCurrentElement();
                    }
                }
                else
                {
                    SetCurrentElement();
                }
            }

            // Horizontal scaling: each scale is |d * (F - U) / pitch - F| clamped below at U,
            // where d is the distance from the content position to that element's snap point. With
            // F 1, U 0.8 and pitch 450, the focused element is 1 and the next 0.8 at d 0, and both
            // are 0.9 halfway at d 225.
            if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.x) >= 0f && horizontalList)
            {
                // At the first element, only motion toward the next one (x at or below its snap
                // point) rescales. Subtracting the pitch gives the distance to the next element's
                // snap point. This branch reads element currentElement + 1, so it needs at least
                // two elements.
                if (currentElement == 0 && ((snapPositions[currentElement] - transform.localPosition.x) >= 0))
                {
                    float nextNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x - currentElemCheckTemp * 2))
                        * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    float currentNextValue = Mathf.Abs(Mathf.Abs(snapPositions[currentElement] - transform.localPosition.x)
                          * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    if (currentNextValue <= unfocusedElementsScale)
                    {
                        currentNextValue = unfocusedElementsScale;
                    }

                    if (nextNextValue <= unfocusedElementsScale)
                    {
                        nextNextValue = unfocusedElementsScale;
                    }

                    listOfElements[currentElement].transform.localScale = new Vector3(currentNextValue, currentNextValue, 1);

                    listOfElements[currentElement + 1].transform.localScale = new Vector3(nextNextValue, nextNextValue, 1);

                    if (listOfElements.Count > currentElement + 2)
                    {
                        // The element two ahead uses unfocusedElementsScale2 with the next
                        // element's offset and is not clamped.
                        float farthestNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x - currentElemCheckTemp * 2))
                            * (focusedElementScale - unfocusedElementsScale2) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                        listOfElements[currentElement + 2].transform.localScale = new Vector3(farthestNextValue, farthestNextValue, 1);
                    }

                }
                else if (currentElement == listOfElements.Count - 1 && (transform.localPosition.x - snapPositions[currentElement] >= 0))
                {
                    // At the last element, only motion toward the previous one rescales. Adding
                    // the pitch gives the distance to the previous element's snap point.
                    float previousNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x + currentElemCheckTemp * 2))
                       * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    float currentNextValue = Mathf.Abs(Mathf.Abs(snapPositions[currentElement] - transform.localPosition.x)
                       * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    if(previousNextValue <= unfocusedElementsScale)
                    {
                        previousNextValue = unfocusedElementsScale;
                    }

                    if(currentNextValue <= unfocusedElementsScale)
                    {
                        currentNextValue = unfocusedElementsScale;
                    }

                    listOfElements[currentElement - 1].transform.localScale = new Vector3(previousNextValue, previousNextValue, 1);

                    listOfElements[currentElement].transform.localScale = new Vector3(currentNextValue, currentNextValue, 1);

                    if (currentElement - 2 >= 0)
                    {

                        float farthestNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x + currentElemCheckTemp * 2))
                            * (focusedElementScale - unfocusedElementsScale2) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                        listOfElements[currentElement - 2].transform.localScale = new Vector3(farthestNextValue, farthestNextValue, 1);
                    }

                }
                else if (currentElement != listOfElements.Count - 1 && currentElement != 0)
                {
                    // A middle element rescales both neighbours whichever way the content moves;
                    // the two elements at distance two use unfocusedElementsScale2 without a
                    // clamp.
                    float nextNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x - currentElemCheckTemp * 2))
                            * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    float currentValue = Mathf.Abs(Mathf.Abs(snapPositions[currentElement] - transform.localPosition.x)
                       * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    float nextBackValue = Mathf.Abs(Mathf.Abs(snapPositions[currentElement] - transform.localPosition.x + currentElemCheckTemp * 2)
                        * (focusedElementScale - unfocusedElementsScale) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                    if (currentValue <= unfocusedElementsScale)
                    {
                        currentValue = unfocusedElementsScale;
                    }

                    if (nextNextValue <= unfocusedElementsScale)
                    {
                        nextNextValue = unfocusedElementsScale;
                    }

                    if (nextBackValue <= unfocusedElementsScale)
                    {
                        nextBackValue = unfocusedElementsScale;
                    }

                    listOfElements[currentElement - 1].transform.localScale = new Vector3(nextBackValue, nextBackValue, 1);

                    listOfElements[currentElement].transform.localScale = new Vector3(currentValue, currentValue, 1);

                    listOfElements[currentElement + 1].transform.localScale = new Vector3(nextNextValue, nextNextValue, 1);

                    if (listOfElements.Count > currentElement + 2)
                    {
                        float farthestNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x - currentElemCheckTemp * 2))
                            * (focusedElementScale - unfocusedElementsScale2) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                        listOfElements[currentElement + 2].transform.localScale = new Vector3(farthestNextValue, farthestNextValue, 1);
                    }

                    if (currentElement - 2 >= 0)
                    {

                        float farthestNextValue = Mathf.Abs(Mathf.Abs((snapPositions[currentElement] - transform.localPosition.x + currentElemCheckTemp * 2))
                            * (focusedElementScale - unfocusedElementsScale2) / Mathf.Abs(currentElemCheckTemp * 2) - focusedElementScale);

                        listOfElements[currentElement - 2].transform.localScale = new Vector3(farthestNextValue, farthestNextValue, 1);
                    }
                }
            }

            if (lerping)
            {
                
                // Eases toward the target by lerpingSpeed of the remaining distance each frame.
                transform.localPosition = Vector3.Lerp(transform.localPosition, newLerpPosition, lerpingSpeed);

                // In vertical mode this runs on every lerp frame and reports currentElement to
                // LevelSelectManager whenever it differs from the selected world. In horizontal
                // mode it only sets the flag again after a release.
                if (!dotsAndWorldFrameSet || !horizontalList)
                {
                    dotsAndWorldFrameSet = true;

                    if (!horizontalList)
                    {
                        if(currentElement != LevelSelectManager.levelSelectManager.selectedWorld)
                        {
                            LevelSelectManager.levelSelectManager.WorldSelected(currentElement);
                        }
                    }
                }

                // Within one unit, the content is placed exactly on target and the ScrollRect
                // velocity is zeroed, so inertia cannot drift it off the snap point. Finishing the
                // lerp also clears levelClicked.
                if (Vector3.Distance(transform.localPosition, newLerpPosition) < 1f)
                {
                    transform.localPosition = newLerpPosition;
                    transform.parent.GetComponent<ScrollRect>().velocity = new Vector3(0, 0, 0);
                    lerping = false;

                    levelClicked = false;
                }
            }

            // On release, content that is nearly still and not lerping snaps at once; moving
            // content is caught by the velocity window above as it slows. A horizontal list with
            // levelClicked set takes the else branch, which tests the y velocity.
            if (Input.GetMouseButtonUp(0))
            {
                holdingRect = false;
                levelsLoaded = false;
                dotsAndWorldFrameSet = false;

                if (horizontalList && !levelClicked)
                {
                    if (!lerping && !holdingRect)
                    {
                        if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.x) < 0.1f)
                        {
                            SetLerpPositionToClosestSnapPoint();
                        }
                    }
                }
                else
                {
                    if (!lerping && !holdingRect)
                    {
                        if (Mathf.Abs(transform.parent.GetComponent<ScrollRect>().velocity.y) < 0.1f)
                        {
                            SetLerpPositionToClosestSnapPoint();
                        }
                    }
                }
            }

        // Each frame, the arrow buttons of a horizontal list are dimmed at the ends and enabled
        // elsewhere.
        if (horizontalList)
        {
            if (currentElement != snapPositions.Count - 1)
                SetButtonActive(forwardButton);
            else
                SetButtonInactive(forwardButton);

            if (currentElement != 0)
                SetButtonActive(backwardButton);
            else
                SetButtonInactive(backwardButton);
        }
    }

    void OnApplicationPause(bool paused)
    {
        // On resuming from pause, the content snaps back to the nearest element.
        if (!paused)
        {
            SetLerpPositionToClosestSnapPoint();
        }
    }
}
