/*
 * Pinch-zooms and drags an orthographic camera over a background image during gameplay, keeping
 * the view inside that image. Start gives the background a BoxCollider2D sized to the camera's
 * starting view, and every pan or zoom step then clamps the camera position to those bounds. While
 * the game is unpaused, Update runs ZoomFunction for two touches and MoveFunction for one, and
 * both keep a decaying motion going after release. Flags on GameplayManager (isZooming,
 * isMovingZoomedImage, isTap, isZoomedIn) are set here and cleared by the Wait coroutine once all
 * fingers lift. StartZoomingOut animates back to maxCameraSize and then runs a callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Class for handling camera panning and zooming
/// </summary>
public class CameraZoom : MonoBehaviour
{
    public GameObject background;
    private Camera linkedCamera;
    BoxCollider2D boxCollider;

    /// <summary>
    /// These limits apply to orthographicSize, which is half the visible height in world units, so
    /// a smaller value means zoomed in further.
    /// </summary>
    private const float minCameraSize = 2.5f;
    private const float zoomFactor = 4f;
    //max camera size is set from inspector
    public float maxCameraSize = 5.1f;
    private Vector2 prevDist = Vector2.zero;
    private Vector2 curDist = Vector2.zero;
    private Vector2 midPoint = Vector2.zero;

    /// <summary>
    /// isMidPointCalculated makes ZoomFunction fix the pinch centre only once per gesture. It is
    /// cleared when the touch ends and in Wait.
    /// </summary>
    private bool isMousePressed, isMidPointCalculated = false;

    /// <summary>
    /// This is the duration of ZoomOut in seconds. elapsedTime counts toward it and is reset after
    /// each run.
    /// </summary>
    private float totalTime = 0.5f;

    int zoomMovementSpeed = 10;

    private Vector3 origin;
    private Vector3 difference;

    float orthoZoomSpeed = 0.5f;        // The rate of change of the orthographic size in orthographic mode.

    Vector3 velocity = Vector3.zero;

    //dpcm of the current device
    private float dpcm;

    //Dpi contstat. 72 is for android
    private const float defaultDPI = 72.0f;
    //this is used for coverting dpi -> dpcm
    private const float dpcmFactor = 2.54f;



    //swipe length determining factor
    private float swipeCm;
    //min swipe length
    private const float minSwipeLength = 120;

    //starts of swipe
    private Vector2 firstPressPos;
    //ends of swipe
    private Vector2 secondPressPos;
    //current swipe
    private Vector2 currentSwipe;


    //firstPressPos, secondPressPos and currentSwipe are used to determine if the current input is swipe, and is not used anywhere outside of the input processing


    //this is used for smoothly moving while using fingers
    private float deltaMagnitudeDiff;


    //used for calculating the length of the swipe
    private float dpi;

    private float maxSwipeLenghtInThisSwipe;

    private bool wasSwipe;
    private bool waitForAnotherImput;

    private float elapsedTime;


    private Vector2 touchDeltaPosition;
    /// <summary>
    /// smoothEnd and smoothZoom keep the camera gliding after a drag or pinch ends, until the
    /// decaying delta becomes small.
    /// </summary>
    private bool smoothEnd;
    private Vector2 realPosition;

    private bool smoothZoom;

    public Vector3 movingTouchStartPosition;


    // Use this for initialization
    void Start()
    {
        // The collider is added at runtime to supply clamping bounds. The path must exist, because
        // Find returns null otherwise and the next line fails.
        background = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage");
        background.AddComponent<BoxCollider2D>();
        boxCollider = background.GetComponent<BoxCollider2D>();

        linkedCamera = gameObject.GetComponent<Camera>();

        // The collider matches the starting view. For example, size 5.1 on a 16:9 screen gives a
        // box 10.2 high and about 18.13 wide.
        float height = linkedCamera.orthographicSize * 2;
        float width = height * Screen.width / Screen.height;
        boxCollider.size = new Vector2(width, height);

        // Screen.dpi reports 0 when it is unknown, so 72 is used instead. Dividing by 2.54 gives
        // dots per centimetre, for example about 28.3 for 72.
        dpi = Screen.dpi != 0 ? Screen.dpi : defaultDPI;
        dpcm = dpi / dpcmFactor;


        // IsTablet returns false, so the component is never disabled here.
        if (IsTablet())
        {
            enabled = false;
        }


        Input.multiTouchEnabled = true;

        isMousePressed = isMidPointCalculated = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameplayManager.gameStarted)
        {
            //if the game is paused, we don't want to check for any input processing
            if (!GameplayManager.gameplayManager.gamePaused)
            {
                ZoomFunction();
                MoveFunction();
            }

            // When the first touch lifts, the swipe and pinch-centre flags reset, so the next
            // pinch picks a new midpoint.
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    wasSwipe = isMidPointCalculated = false;
                }
            }
        }
    }


    /// <summary>
    /// Moving function
    /// </summary>
    void MoveFunction()
    {
        // This branch handles a one-finger drag while zoomed in (size below the maximum) and not
        // pinching, when gameMode is not 5.
        if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode != 5)
        {

            //set the first press pos to the position of the mouse
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                realPosition = linkedCamera.transform.position;
                firstPressPos = Input.GetTouch(0).position;
                movingTouchStartPosition = firstPressPos;
            }

            //if the input is swipe...
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {

                secondPressPos = Input.GetTouch(0).position;
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);

                GameplayManager.gameplayManager.isMovingZoomedImage = true;
  
                // Subtracting the world points makes the content follow the finger. Moving the
                // finger one world unit right gives x = -1, which shifts the camera left. Because
                // firstPressPos is then set to this frame's position, each frame applies only the
                // new increment.
                touchDeltaPosition = (linkedCamera.ScreenToWorldPoint(firstPressPos) -linkedCamera.ScreenToWorldPoint(secondPressPos));
                linkedCamera.transform.position += new Vector3(touchDeltaPosition.x, touchDeltaPosition.y, 0.0f);
                realPosition -= new Vector2(touchDeltaPosition.x, touchDeltaPosition.y);

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                // The camera centre may come no closer to a background edge than half the view. At
                // size 2.5 on a 16:9 screen the half-width is about 4.44, so with the collider
                // spanning -9.07..9.07 the x position stays within -4.62..4.62.
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                          Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                          pos.z);


                //make the previous touch pos the current one
                firstPressPos = secondPressPos;

                // This is the distance in pixels from where the touch began. Once it passes 120,
                // the touch no longer counts as a tap.
                swipeCm = Vector2.Distance(movingTouchStartPosition, secondPressPos);

                if (swipeCm > minSwipeLength)
                {
                    GameplayManager.isTap = false;
                }
            }


            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // Releasing starts the glide, which the else branch runs on later frames.
                smoothEnd = true;
            }
        }
        else if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && !GameplayManager.gameplayManager.isZooming && GlobalVariables.gameMode == 5)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                realPosition = linkedCamera.transform.position;
                firstPressPos = Input.GetTouch(0).position;
                movingTouchStartPosition = firstPressPos;
            }

            if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                Input.GetTouch(0).phase == TouchPhase.Stationary)
            {

                secondPressPos = Input.GetTouch(0).position;
                // In mode 5 the camera moves only while the finger is held within 40 pixels of a
                // screen edge, and it moves on every frame the finger stays there.
                if(secondPressPos.x < 40 || secondPressPos.x > Screen.width - 40 || secondPressPos.y < 40 || secondPressPos.y > Screen.height - 40)
                {
                    GameplayManager.gameplayManager.isMovingZoomedImage = true;

                    // Viewport coordinates run from 0 to 1, so subtracting 0.5 gives the direction
                    // from the screen centre. A touch at the right edge (x near 1) moves the
                    // camera about 0.06 units right per frame, with no frame-time scaling.
                    Vector3 mousePositionOnScreen = Camera.main.ScreenToViewportPoint(secondPressPos);

                    linkedCamera.transform.position += new Vector3((mousePositionOnScreen.x - 0.5f) * 0.12f, (mousePositionOnScreen.y - 0.5f) * 0.12f, 0);

                    float height = linkedCamera.orthographicSize;
                    float width = height * Screen.width / Screen.height;

                    Vector3 pos = linkedCamera.transform.position;
                    Bounds bounds = boxCollider.bounds;
                    linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                              Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                              pos.z);

                    swipeCm = Vector2.Distance(movingTouchStartPosition, secondPressPos);

                    if (swipeCm > minSwipeLength)
                    {
                        GameplayManager.isTap = false;
                    }
                }
                
            }


            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothEnd = true;
            }
        }
        else
        {

            // When zoomed out or with a touch count other than one, drag distance is still tracked
            // so isTap can be cleared, but the camera does not move.
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    firstPressPos = Input.GetTouch(0).position;
                    swipeCm = 0;
                }


                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    secondPressPos = Input.GetTouch(0).position;

                    swipeCm = Vector2.Distance(firstPressPos, secondPressPos);

                    if (swipeCm > minSwipeLength)
                    {
                        GameplayManager.isTap = false;
                    }
                }
            }

            if(smoothEnd == true)
            {
                // Each frame keeps 80% of the last drag delta. For example, a delta of 0.5 falls
                // to 0.01 or less after 18 frames, which ends the glide.
                touchDeltaPosition = Vector3.Lerp(touchDeltaPosition, Vector3.zero,0.2f);
                // The glide translates along the camera's local axes, scaled by frame time.
                linkedCamera.transform.Translate(touchDeltaPosition.x * (Time.deltaTime * 1.5f), touchDeltaPosition.y * (Time.deltaTime * 1.5f), 0);

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                          Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                          pos.z);


                if(Vector3.Magnitude(touchDeltaPosition) >= -0.01f && Vector3.Magnitude(touchDeltaPosition) <= 0.01f)
                {
                    smoothEnd = false;
                }
            }

            // A Wait coroutine is started on every frame this branch runs, and each one finishes
            // once no touches remain.
            StartCoroutine(Wait());
        }
    }



    //Zooming function
    void ZoomFunction()
    {
        
        if (Input.touchCount == 2)
        {
            // Setting isZooming keeps MoveFunction from dragging during a pinch.
            GameplayManager.gameplayManager.isZooming = true;

            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // The previous finger positions are rebuilt from this frame's deltaPosition.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            float prevMagnitude;

            prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;

            float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

            //IF the magnitudes are the same then the input is relaised possibly not a good move. Do not update the 
            //touch magnitudes (basically reject input)
            if (prevMagnitude != currentMagnitude)
            {
                // Spreading the fingers makes the difference negative, which shrinks the size and
                // zooms in. For example, going from 300 to 320 pixels apart gives -20, and at
                // 0.016 s per frame the size changes by -20 × 0.5 × 0.016 = -0.16.
                deltaMagnitudeDiff = prevMagnitude- currentMagnitude;
                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
            }

            linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

            // Near the minimum size of 2.5, the camera stops easing toward the pinch centre.
            if (linkedCamera.orthographicSize >= 2.6f)
            {
                if (isMidPointCalculated == false)
                {
                    // The midpoint of the two touches is taken once per pinch and converted to
                    // world space. The camera then eases toward it with z fixed at -10.
                    isMidPointCalculated = true;
                    midPoint = new Vector2(touchZero.position.x + (touchOne.position.x - touchZero.position.x) / 2,
                                        touchZero.position.y + (touchOne.position.y - touchZero.position.y) / 2);

                    midPoint = linkedCamera.ScreenToWorldPoint(midPoint);
                }

                linkedCamera.transform.position = Vector3.SmoothDamp(linkedCamera.transform.position, new Vector3(midPoint.x, midPoint.y, -10.0f), ref velocity, zoomMovementSpeed * Time.deltaTime);


            }

            //keep the background image in the camera view
            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;

            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                      Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                      pos.z);



            // The zoom glide starts only when the first finger lifts while two touches are still
            // counted.
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                smoothZoom = true;
            }
        }
        else
        {
            if(smoothZoom == true)
            {
                // Each frame keeps 90% of the last pinch change, and the glide stops once that
                // change is within ±0.1.
                deltaMagnitudeDiff = Mathf.Lerp(deltaMagnitudeDiff, 0.0f, 0.1f);

                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
                linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                          Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                          pos.z);
                if (deltaMagnitudeDiff >= -0.1f && deltaMagnitudeDiff <= 0.1f)
                {
                    smoothZoom = false;
                }
            }
            StartCoroutine(Wait());
        }



    }



    void PanZoomedCamera()
    {


    }



    /// <summary>
    /// Arrow keys zoom in steps of 0.1: Up shrinks the size toward minCameraSize and Down grows it
    /// toward maxCameraSize. Each step is clamped and followed by the same bounds clamp. Up acts
    /// only while the size is above the minimum, and Down only while it is below the maximum.
    /// </summary>
    void CheckForMultiTouch()
    {
        //camera zoom
        if (Input.GetKey(KeyCode.UpArrow) && linkedCamera.orthographicSize <= maxCameraSize && linkedCamera.orthographicSize > minCameraSize)
        {
            linkedCamera.orthographicSize -= 0.1f;

            if (linkedCamera.orthographicSize < minCameraSize)
            {
                linkedCamera.orthographicSize = minCameraSize;
            }

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;

            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                      Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                      pos.z);
        }
        else if (Input.GetKey(KeyCode.DownArrow) && linkedCamera.orthographicSize >= minCameraSize && linkedCamera.orthographicSize < maxCameraSize)
        {
            linkedCamera.orthographicSize += 0.1f;

            if (linkedCamera.orthographicSize > maxCameraSize)
            {
                linkedCamera.orthographicSize = maxCameraSize;
            }

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;

            Vector3 pos = linkedCamera.transform.position;
            Bounds bounds = boxCollider.bounds;
            linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                      Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                      pos.z);
        }
    }

    /// <summary>
    /// Waits frame by frame until no touches remain, then clears the pan and zoom flags. isZoomedIn
    /// becomes true for any size other than exactly maxCameraSize.
    /// </summary>
    IEnumerator Wait()
    {
        while (Input.touchCount > 0)
        {
            yield return null;
        }

        GameplayManager.gameplayManager.isMovingZoomedImage = GameplayManager.gameplayManager.isZooming = isMidPointCalculated = false;
        GameplayManager.gameplayManager.isZoomedIn = (linkedCamera.orthographicSize == maxCameraSize) ? false : true;
    }

    public void StartZoomingOut(System.Action callback)
    {
        // The callback runs only after ZoomOut has finished its full duration.
        StartCoroutine(ZoomOut(() => {
            callback();            
        }));
    }

    IEnumerator ZoomOut(System.Action callback)
    {
        float orthoSize;

        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;


            // The lerp starts from the current size each frame, so the change eases out. For
            // example, at 0.1 s of 0.5 s with size 2.5 and max 5.1, the size becomes 3.02, and t
            // reaches 1 by the end.
            orthoSize = Mathf.Lerp(linkedCamera.orthographicSize, maxCameraSize, elapsedTime / totalTime);

            // The size is written only while it is below maxCameraSize, but the loop still runs
            // for the full 0.5 s.
            if (linkedCamera.orthographicSize < maxCameraSize)
            {
                linkedCamera.orthographicSize = orthoSize;

                //keep the background image in the camera view
                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 pos = linkedCamera.transform.position;
                Bounds bounds = boxCollider.bounds;
                linkedCamera.transform.position = new Vector3(Mathf.Clamp(pos.x, bounds.min.x + width, bounds.max.x - width),
                                          Mathf.Clamp(pos.y, bounds.min.y + height, bounds.max.y - height),
                                          pos.z);
            }

            yield return null;
        }

        // Resetting elapsedTime lets the next zoom-out run its full duration.
        elapsedTime = 0;

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Returns false, so Start leaves the component enabled.
    /// </summary>
    public static bool IsTablet()
    {
        return false;
    }
}
