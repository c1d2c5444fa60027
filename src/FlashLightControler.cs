/*
 * Lets the player drag a flashlight sprite by touch and keeps track of which ObjectProperties
 * objects overlap it. Awake lays out four edge sprites around a middle sprite. Update moves the
 * object toward the touch point, raised by an offset, and one-finger dragging starts only after a
 * short delay sets canMove. A coroutine glides the light to hintObjectPosition, and the trigger
 * callbacks keep objectsInsideFlashlight up to date.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class FlashLightControler : MonoBehaviour
{
    public float draggingSpeed;
    public bool isHoldingItem;
    public Vector3 startPosition;
    public Vector3 offsetVector;

    public List<ObjectProperties> objectsInsideFlashlight;

    public GameObject middlePart;
    public GameObject bottomPart;
    public GameObject topPart;
    public GameObject leftPart;
    public GameObject rightPart;

    public bool canMove;

    public Vector3 hintObjectPosition;

    private void Awake()
    {
        transform.parent.localPosition = Vector3.zero;
        objectsInsideFlashlight = new List<ObjectProperties>();
        isHoldingItem = false;

        startPosition = transform.localPosition;
        // Integer division gives a fifth of the screen height in pixels, for example 384 on a
        // 1920-pixel screen; adding it to the touch point keeps the light above the finger.
        offsetVector = new Vector3(0, Screen.height / 5, 0);

        // Each edge part sits at the middle sprite's half-size plus its own half-size from the
        // world origin, so it meets the middle sprite's edge.
        leftPart.transform.position =
            new Vector3(-middlePart.GetComponent<SpriteRenderer>().bounds.extents.x - leftPart.GetComponent<SpriteRenderer>().bounds.extents.x, 0, 0);

        rightPart.transform.position =
            new Vector3(middlePart.GetComponent<SpriteRenderer>().bounds.extents.x + rightPart.GetComponent<SpriteRenderer>().bounds.extents.x, 0, 0);

        bottomPart.transform.position =
            new Vector3(0, -middlePart.GetComponent<SpriteRenderer>().bounds.extents.y - bottomPart.GetComponent<SpriteRenderer>().bounds.extents.y, 0);

        topPart.transform.position =
            new Vector3(0, middlePart.GetComponent<SpriteRenderer>().bounds.extents.y + topPart.GetComponent<SpriteRenderer>().bounds.extents.y, 0);
    }

    private void Update()
    {
        if (GameplayManager.gameStarted)
        {
            if (Input.touchCount == 1 && EventSystem.current.currentSelectedGameObject == null && !canMove)
            {
                Touch touch = Input.GetTouch(0);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        // Cancelling any pending call first means a new touch restarts the full
                        // 0.2 second wait before dragging begins.
                        CancelInvoke("CanMoveSetToTrue");
                        Invoke("CanMoveSetToTrue", 0.2f);
                        break;

                }
            }
            else if(Input.touchCount == 1 && EventSystem.current.currentSelectedGameObject == null && canMove)
            {
                Vector3 position = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position + offsetVector);
                position.z = transform.position.z;
                // The lerp factor scales with frame time, so the light eases toward the finger
                // rather than jumping to it.
                transform.position = Vector3.Lerp(transform.position, position, draggingSpeed * Time.deltaTime);
            }
            else if (Input.touchCount == 2 && EventSystem.current.currentSelectedGameObject == null)
            {
                Vector3 position = Camera.main.ScreenToWorldPoint((Vector3)Input.GetTouch(0).position + offsetVector);
                position.z = transform.position.z;
                transform.position = Vector3.Lerp(transform.position, position, draggingSpeed * Time.deltaTime);
            }
            else if(Input.touchCount == 0 && canMove)
            {
                canMove = false;
            }
        }
    }

    public void CanMoveSetToTrue()
    {
        canMove = true;
    }

    public void GoToHintObject()
    {
        StartCoroutine("GoToHintObjectCoroutine");
    }

    IEnumerator GoToHintObjectCoroutine()
    {
        float draggingSpeedBefore = draggingSpeed;
        // The speed is raised to 5 only while the coroutine runs and is restored once it finishes.
        draggingSpeed = 5;
        // Vector2.Distance ignores z; once within 0.2 units the loop ends and the light snaps to
        // the exact position.
        while (Vector2.Distance(transform.position, hintObjectPosition) > 0.2f)
        {
            transform.position =
                Vector3.Lerp(transform.position, this.hintObjectPosition,
                draggingSpeed * Time.deltaTime);

            yield return new WaitForSeconds(Time.deltaTime);
        }

        draggingSpeed = draggingSpeedBefore;
        transform.position = hintObjectPosition;
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        // The component is looked up two parents above the collider; the Contains check is needed
        // because OnTriggerStay2D fires every physics step.
        if (coll.transform.parent.parent.GetComponent<ObjectProperties>() != null &&
            !objectsInsideFlashlight.Contains(coll.transform.parent.parent.GetComponent<ObjectProperties>()))
        {
            objectsInsideFlashlight.Add(coll.transform.parent.parent.GetComponent<ObjectProperties>());
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if(coll.transform.parent.parent.GetComponent<ObjectProperties>() != null)
        {
            // Removing an object that is not in the list leaves the list unchanged.
            objectsInsideFlashlight.Remove(coll.transform.parent.parent.GetComponent<ObjectProperties>());
        }
    }
}
