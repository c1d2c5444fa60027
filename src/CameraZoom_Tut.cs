/*
 * Runs a tutorial step in which the player pinches to zoom an orthographic camera and drags one
 * finger to pan it, with the view kept inside the bounds of a background collider. Update works
 * only while TutorialManager.zoomAllowed is set, and it calls the pinch handler before the drag
 * handler on each frame. When a pinch passes its threshold, or a drag ends after moving,
 * zoomAllowed is cleared and TutorialManager.Instance.NextStep runs. For a pinch this happens
 * after a timed ZoomIn or ZoomOut coroutine, and for a drag it happens at once. Static
 * TutorialManager flags coordinate the handlers, and the Wait coroutine resets them once no finger
 * touches the screen. After every size or position change the camera centre is re-clamped so the
 * view edge stays on the background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CameraZoom_Tut : MonoBehaviour
{

    public GameObject background;

    private Camera linkedCamera;
    /// <summary>
    /// Collider of the background image. Its world bounds limit where the camera centre may go.
    /// </summary>
    private BoxCollider2D boxCollider;

    /// <summary>
    /// Limits for orthographicSize, which is half the visible height in world units. Wait treats
    /// exactly maxCameraSize as fully zoomed out.
    /// </summary>
    private const float minCameraSize = 2.5f;
    private const float maxCameraSize = 5f;
    private const float zoomFactor = 4;  

    private bool isMousePressed;

    /// <summary>
    /// Set once the pinch focus point is fixed for the current gesture. It is cleared when touch 0
    /// ends and again in Wait, so each new pinch picks its own focus.
    /// </summary>
    private bool isMidPointCalculated;
    /// <summary>
    /// Used only by PanZoomedCamera: origin is the world point under the cursor at press, and
    /// difference is the cursor's current world offset from the camera.
    /// </summary>
    private Vector3 origin;
    private Vector3 difference;

    //Stuff for touch and swipe
    private float dpcm;
    /// <summary>
    /// Length of the current drag step in centimetres. At 72 dpi, dpcm is 72 / 2.54 ≈ 28.35, so 100
    /// px of movement gives about 3.5 cm.
    /// </summary>
    private float swipeCm;
    private float dpi;
    /// <summary>
    /// Fallback for devices where Screen.dpi reports 0. dpcmFactor is the number of centimetres in
    /// an inch, used to turn dpi into dots per centimetre.
    /// </summary>
    private const float defaultDPI = 72f;
    private const float dpcmFactor = 2.54f;
    private const float minSwipeLength = 0.25f;

    private Vector2 firstPressPos;
    private Vector2 secondPressPos;
    private Vector2 currentSwipe;
    private float maxSwipeLenghtInThisSwipe;
    private bool wasSwipe;

    private bool waitForAnotherImput;

    //StuffForZooming

    private Vector2 prevDist = Vector2.zero;
    private Vector2 curDist = Vector2.zero;
    private Vector2 midPoint = Vector2.zero;

    /// <summary>
    /// Timer shared by ZoomIn and ZoomOut. Each of them resets it to 0 when it ends, so the next
    /// animation runs the full totalTime of 0.5 s.
    /// </summary>
    private float elapsedTime;
    private float totalTime = .5f;

    /// <summary>
    /// Multiplied by deltaTime to form the SmoothDamp smooth time. At 60 fps this is 10 × 0.0167 ≈
    /// 0.17 s.
    /// </summary>
    private int zoomMovementSpeed = 10;
    /// <summary>
    /// Turns the change in finger spacing in pixels into a change of size. At 60 fps, spreading the
    /// fingers 20 px gives -20 × 0.6 × 0.0167 ≈ -0.2.
    /// </summary>
    private float orthoZoomSpeed = 0.6f;
    private Vector3 velocity = Vector3.zero;

    private Vector2 touchDeltaPosition;

    /// <summary>
    /// Set when a drag ends and cleared when the glide delta falls below 0.01.
    /// </summary>
    private bool smoothEnd; //Setter for smooth Movement

    /// <summary>
    /// Camera position captured when a one-finger touch begins, then shifted against each drag
    /// delta.
    /// </summary>
    private Vector2 realPosition;

    private bool smoothZoom; //Setter for smooth Zoom

    /// <summary>
    /// Previous spacing minus current spacing of the two fingers. It is positive when they close
    /// (zoom out) and negative when they spread (zoom in). It is kept across frames so that frames
    /// with no movement reuse the last value, and the release easing can decay it.
    /// </summary>
    private float deltaMagnitudeDiff;

    private void Start()
    {
        // The object must exist at this hierarchy path when Start runs, or the lookup fails before
        // the camera is set up.
        boxCollider = GameObject.Find("SceneHolder/BackgroundHolder/BackgroundImage").GetComponent<BoxCollider2D> ();
        linkedCamera = GetComponent<Camera>();

        float camHeight = linkedCamera.orthographicSize * 2;
        float camWidth = camHeight * Screen.width / Screen.height;

        // Screen.dpi is 0 when the platform cannot report it, so 72 is used instead.
        dpi = Screen.dpi != 0 ? Screen.dpi : defaultDPI;
        dpcm = dpi / dpcmFactor;

        // Disabling the component stops Update and therefore all input handling. IsTablet returns
        // false, so the component stays enabled.
        if (IsTablet())
        {
            enabled = false;
        }

        Input.multiTouchEnabled = true; 
        

        isMousePressed = isMidPointCalculated =  false;
        
    }

    public static bool IsTablet()
    {
       
        return false;
    }

    private void Update()
    {
        if (TutorialManager.zoomAllowed)
        {
            ZoomFunction();
            MoveFunction();
            if (Input.touchCount > 0)
            {
                // Lifting the first finger ends the gesture, so the next pinch computes a fresh
                // midpoint.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {    
                    wasSwipe = false;
                    isMidPointCalculated = false;
                }
            }
        }
    }

    private void MoveFunction()
    {
       
        // A one-finger drag pans only when zoomed in below the maximum size and no pinch is in
        // progress. ZoomFunction runs first and sets isZooming on two touches, so panning waits
        // until Wait clears that flag.
        if (Input.touchCount == 1 && linkedCamera.orthographicSize < maxCameraSize && TutorialManager.isZooming == false)
        {
            Touch touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began)
            {
                // Record where the drag starts so the first Moved frame measures from here.
                realPosition = this.linkedCamera.transform.position;
                firstPressPos = Input.GetTouch(0).position;
                
            }

            // On each Moved frame, the screen movement since the last frame is converted to world
            // units and the camera moves the opposite way, so the image follows the finger.
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                secondPressPos = Input.GetTouch(0).position;
                currentSwipe = new Vector3(secondPressPos.x - firstPressPos.x, secondPressPos.y - firstPressPos.y);
                swipeCm = currentSwipe.magnitude / dpcm;

                // Marks that the finger actually moved, so an end phase only advances the tutorial
                // after a real drag.
                TutorialManager.isMovingZoomedImage = true;
                
                // Now move the camera based on the distance
                touchDeltaPosition = linkedCamera.ScreenToWorldPoint(firstPressPos) - linkedCamera.ScreenToWorldPoint(secondPressPos);
                this.linkedCamera.transform.position += new Vector3(touchDeltaPosition.x, touchDeltaPosition.y, 0);
                this.realPosition -= new Vector2(touchDeltaPosition.x, touchDeltaPosition.y);

                // Half-height and half-width of the view. For bounds x from -10 to 10, size 2.5
                // and a 16:9 screen, the half-width is about 4.44, so the centre x is clamped to
                // about ±5.56.
                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 position = this.linkedCamera.transform.position;

                Bounds boundaries = this.boxCollider.bounds;

                this.linkedCamera.transform.position = new Vector3(
                    Mathf.Clamp(position.x, boundaries.min.x + width,
                                boundaries.max.x - width),
                    Mathf.Clamp(position.y, boundaries.min.y + height,
                                boundaries.max.y - height),
                    position.z);

                // Rebasing makes the next frame apply only the new increment instead of the whole
                // distance from the first touch.
                firstPressPos = secondPressPos;
            }
            
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // A finished drag completes the tutorial step and starts the glide-out.
                if (TutorialManager.isMovingZoomedImage)
                {
                    TutorialManager.zoomAllowed = false;
                    TutorialManager.Instance.NextStep();
                    smoothEnd = true; //Smooth Ending
  
                }
            }
        
        }
        else
        {
            if (smoothEnd)
            {
                // After release, the last delta shrinks by 20% per frame (1, 0.8, 0.64, …). It is
                // applied scaled by deltaTime, which produces a short glide.
                touchDeltaPosition = Vector2.Lerp(touchDeltaPosition, Vector2.zero, 0.2f);
              
                this.linkedCamera.transform.Translate(new Vector3(touchDeltaPosition.x, touchDeltaPosition.y) * (Time.deltaTime * 1.5f));

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 position = this.linkedCamera.transform.position;

                Bounds boundaries = this.boxCollider.bounds;

                this.linkedCamera.transform.position = new Vector3(
                    Mathf.Clamp(position.x, boundaries.min.x + width,
                                boundaries.max.x - width),
                    Mathf.Clamp(position.y, boundaries.min.y + height,
                                boundaries.max.y - height),
                    position.z);

                if(Vector3.Magnitude(touchDeltaPosition) <= 0.01f && Vector3.Magnitude(touchDeltaPosition) >= -0.01f)
                {
                    smoothEnd = false;
                }
            }
            // Wait polls until every finger lifts, then resets the shared flags and decides
            // isZoomedIn.
            StartCoroutine(Wait());

        }
    }

    private void ZoomFunction()
    {
        if (Input.touchCount == 2)
        {
            // Setting isZooming blocks MoveFunction from treating either finger as a drag.
            TutorialManager.isZooming = true;
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
           
                // The previous finger positions are rebuilt by subtracting each touch's
                // deltaPosition from its current position. This local hides the field of the same
                // name.
                Vector2 prevDist = (touchZero.position - touchZero.deltaPosition) - (touchOne.position - touchOne.deltaPosition);
                float deltaPrevDist = prevDist.magnitude;
            
                Vector2 currentDist = touchZero.position - touchOne.position;
                float deltaCurDist = currentDist.magnitude;


            if (deltaPrevDist != deltaCurDist) //Skipping frames with no movement in fingers becouse it will give us 0 
            {
                deltaMagnitudeDiff = deltaPrevDist - deltaCurDist; //Difference in previous and current distance
            }

            // Spreading the fingers by more than 0.15 px counts as zoom-in, and closing them by
            // the same amount counts as zoom-out, each only while its TutorialManager permission
            // holds. Clearing that permission and zoomAllowed makes the gesture fire once. The
            // coroutine then animates to the size limit over 0.5 s and calls NextStep.
            if (deltaMagnitudeDiff <= -0.15f && TutorialManager.canZoomIn)
            {
                TutorialManager.zoomAllowed = false;
                TutorialManager.canZoomIn = false;
                StartZoomingIn(() => { TutorialManager.Instance.NextStep(); });
            }
            else if (deltaMagnitudeDiff >= 0.15f && TutorialManager.canZoomOut)
            {
                TutorialManager.zoomAllowed = false;
                TutorialManager.canZoomOut = false;
                StartZoomingOut(() => { TutorialManager.Instance.NextStep(); });
            }

            if (deltaPrevDist != deltaCurDist)
            {
                // Manual size change from the pinch, applied only on frames where the spacing
                // changed.
                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
            }
            linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);


            // Only above 2.6, just over the 2.5 minimum, does the camera glide toward the pinch
            // centre.
            if (linkedCamera.orthographicSize >= 2.6f)
            {
                //Calculate the mid point only once after achiveing the conditions
                if (!isMidPointCalculated)
                {
                    // The midpoint of the two fingers, converted to world space once per gesture,
                    // so the target stays fixed while the fingers move.
                    isMidPointCalculated = true;
                    this.midPoint = new Vector2((touchZero.position.x + ((touchOne.position.x - touchZero.position.x) / 2)), (touchZero.position.y + ((touchOne.position.y - touchZero.position.y) / 2)));
                    midPoint = linkedCamera.ScreenToWorldPoint(midPoint);
                }

                // The target z is set to -10, a fixed depth for the camera.
                linkedCamera.transform.position = Vector3.SmoothDamp(linkedCamera.transform.position, new Vector3(midPoint.x, midPoint.y, -10), ref velocity, zoomMovementSpeed * Time.deltaTime);
                
            }

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;
            Vector3 position = this.linkedCamera.transform.position;

            Bounds boundaries = this.boxCollider.bounds;
            this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);

            // When the first finger lifts, the release easing starts.
            if (Input.GetTouch(0).phase == TouchPhase.Ended )
            {
                smoothZoom = true; //Smooth bounce out of the bounderies
            }
        }
        else
        {
            if (smoothZoom)
            {
                // Lerping 10% toward zero each frame gives 10, 9, 8.1, … The zoom keeps drifting
                // in the last direction while it slows.
                deltaMagnitudeDiff = Mathf.Lerp(deltaMagnitudeDiff, 0, 0.1f);

                linkedCamera.orthographicSize += deltaMagnitudeDiff * (orthoZoomSpeed * Time.deltaTime);
                linkedCamera.orthographicSize = Mathf.Clamp(linkedCamera.orthographicSize, minCameraSize, maxCameraSize);


                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;

                Vector3 position = this.linkedCamera.transform.position;

                Bounds boundaries = this.boxCollider.bounds;

                this.linkedCamera.transform.position = new Vector3(
                    Mathf.Clamp(position.x, boundaries.min.x + width,
                                boundaries.max.x - width),
                    Mathf.Clamp(position.y, boundaries.min.y + height,
                                boundaries.max.y - height),
                    position.z);

                // The easing stops once the remaining rate is within ±0.1.
                if (deltaMagnitudeDiff <= 0.1f && deltaMagnitudeDiff >= -0.1f)
                {
                    smoothZoom = false;
                }

            }
            StartCoroutine(Wait());
        }
    }

    /// <summary>
    /// Mouse panning while zoomed in. origin is fixed at press, and the camera is placed at origin
    /// minus the cursor's offset, which keeps the world point grabbed at press under the cursor.
    /// </summary>
    private void PanZoomedCamera()
    {
        //Panning the camera
        if (Input.GetMouseButton(0) && TutorialManager.isZoomedIn)
        {

            difference = linkedCamera.ScreenToWorldPoint(Input.mousePosition) - this.linkedCamera.transform.position;
          
            if (!TutorialManager.isMovingZoomedImage)
            {
                TutorialManager.isMovingZoomedImage = true;
                origin = linkedCamera.ScreenToWorldPoint(Input.mousePosition);
            }

        }
        else
        {
            // Releasing the button clears the flag, so the next press captures a new origin.
            TutorialManager.isMovingZoomedImage = false;

        }

        if (TutorialManager.isMovingZoomedImage)
        {
            this.linkedCamera.transform.position = origin - difference;

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;

            Vector3 position = this.linkedCamera.transform.position;

            Bounds boundaries = this.boxCollider.bounds;

            this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);
        }
    }

    /// <summary>
    /// Arrow-key zoom that steps the size by 0.1 per frame while the key is held. Up also starts
    /// the ZoomIn animation and advances the tutorial, while Down only steps the size outward.
    /// </summary>
    private void CheckForMultiTouch()
    {
        //Zooming with the arrow keys
        if (Input.GetKey(KeyCode.UpArrow) && linkedCamera.orthographicSize <= maxCameraSize && linkedCamera.orthographicSize > minCameraSize)
        {
            linkedCamera.orthographicSize -= 0.1f;
            if (linkedCamera.orthographicSize < minCameraSize)
            {
                linkedCamera.orthographicSize = minCameraSize;
            }

            TutorialManager.zoomAllowed = false;
            TutorialManager.canZoomIn = false;
            StartZoomingIn(() => { TutorialManager.Instance.NextStep(); });

            float height = linkedCamera.orthographicSize;
            float width = height * Screen.width / Screen.height;

            Vector3 position = this.linkedCamera.transform.position;

            Bounds boundaries = this.boxCollider.bounds;

            this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);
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

            Vector3 position = this.linkedCamera.transform.position;

            Bounds boundaries = this.boxCollider.bounds;

            this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);
        }
    }

    IEnumerator Wait()
    {
        // Yields one frame at a time until no touches remain, so the resets happen once after the
        // gesture.
        while (Input.touchCount > 0)
        {
            yield return null;
        }
        TutorialManager.isMovingZoomedImage = false;
        TutorialManager.isZooming = false;
        isMidPointCalculated = false;

        // This exact comparison works because clamping and a finished ZoomOut set the size to
        // exactly maxCameraSize.
        if (linkedCamera.orthographicSize == maxCameraSize)
        {
            TutorialManager.isZoomedIn = false;
        }
        else
        {
            TutorialManager.isZoomedIn = true;
        }
       
    }


    /// <summary>
    /// Both starters only launch the matching coroutine, which invokes the callback after the
    /// animation.
    /// </summary>
    public void StartZoomingOut(System.Action callback)
    {
        StartCoroutine(ZoomOut(() => { callback(); }));
    }

    public void StartZoomingIn(System.Action callback)
    {
        StartCoroutine(ZoomIn(() => { callback(); }));
    }

    /// <summary>
    /// On each frame the size is lerped from its current value toward the maximum with t = elapsed
    /// / 0.5. Because the start point moves, the approach is faster than linear. Once t reaches 1,
    /// Lerp lands exactly on the limit.
    /// </summary>
    IEnumerator ZoomOut(System.Action callback)
    {
        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;

            float orthoSize = Mathf.Lerp(linkedCamera.orthographicSize, maxCameraSize, elapsedTime / totalTime);

            // Once the size reaches the maximum it is left alone, and the loop only runs out the
            // timer.
            if (linkedCamera.orthographicSize < maxCameraSize)
            {
                linkedCamera.orthographicSize = orthoSize;

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = this.linkedCamera.transform.position;

                Bounds boundaries = this.boxCollider.bounds;

                this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);
            }
            yield return null;
        }
        elapsedTime = 0;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Mirror of ZoomOut, moving toward minCameraSize with the same shared timer.
    /// </summary>
    IEnumerator ZoomIn(System.Action callback)
    {
        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;

            float orthoSize = Mathf.Lerp(linkedCamera.orthographicSize, minCameraSize, elapsedTime / totalTime);

            if (linkedCamera.orthographicSize > minCameraSize)
            {
                linkedCamera.orthographicSize = orthoSize;

                float height = linkedCamera.orthographicSize;
                float width = height * Screen.width / Screen.height;
                Vector3 position = this.linkedCamera.transform.position;

                Bounds boundaries = this.boxCollider.bounds;

                this.linkedCamera.transform.position = new Vector3(
                Mathf.Clamp(position.x, boundaries.min.x + width,
                            boundaries.max.x - width),
                Mathf.Clamp(position.y, boundaries.min.y + height,
                            boundaries.max.y - height),
                position.z);
            }
            yield return null;
        }
        elapsedTime = 0;
        if (callback != null)
        {
            callback();
        }
    }
}
