/*
 * Makes one mosaic tile draggable and tappable, working with the shared MosaicGameManager through
 * its static gameStarted flag and its selectedPart field. A press brightens the tile and brings it
 * to the front. A release within 0.3 s and 30 pixels counts as a tap that selects this tile,
 * clears the selection, or swaps with the selected tile. A longer hold drags the tile after the
 * pointer, and touching another tile swaps the two. After release, Update eases the tile back to
 * startPosition and, once it settles, marks it as correct or greys it out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MosaicPartScript : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// When the tile settles, this is compared with currentPositionIndex; if they are equal, the
	/// tile counts as being in its correct slot.
	/// </summary>
	public int originalPositionIndex;
	public int currentPositionIndex;
	/// <summary>
	/// Lerp rate per second while dragging; the return movement uses a third less (divided by 1.5).
	/// </summary>
	public float draggingSpeed;
	public bool isHoldingItem;
	public Vector3 startPosition;
	public Vector3 offsetVector;
	public bool returnToStartPosition;
	/// <summary>
	/// Set on release or pause and cleared on arrival, while returnToStartPosition must also be
	/// enabled for any return to happen.
	/// </summary>
	public bool returningToStartPosition;
	public Vector3 tapStartPosition;
	/// <summary>
	/// Stays true from the press until release or until SetInputType fires 0.3 s later; while it is
	/// true, Update does not drag.
	/// </summary>
	public bool isTap;

	void Awake()
	{
		isHoldingItem = false;
		returningToStartPosition = false;
		isTap = false;
		StartCoroutine("SetStartPositionCoroutine");
	}

	IEnumerator SetStartPositionCoroutine()
	{
		// Until this wait ends, startPosition keeps its serialized value.
		yield return new WaitForSeconds(0.1f);
		startPosition = transform.localPosition;
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		// Input is ignored before the game starts and once every tile is already in place.
		if(MosaicGameManager.gameStarted && !MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet())
		{
			isTap = true;
			tapStartPosition = Input.mousePosition;
			
			// Cancelling first restarts the 0.3 s tap window on a fresh press instead of letting
			// an earlier timer end it early.
			CancelInvoke("SetInputType");
			Invoke("SetInputType", 0.3f);
			
			//Drag
			isHoldingItem = true;
			// Being the last sibling, the tile is drawn above the other UI tiles.
			transform.SetAsLastSibling();
			//OnPointerDown Animation
			transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().color = new Color(1f, 1f, 1f);
		}	
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(MosaicGameManager.gameStarted && !MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet())
		{
			isHoldingItem = false;
			returningToStartPosition = true;

			// Example: a press at (100,100) released at (120,110) is about 22.4 px away, so it
			// counts as a tap if isTap is still true.
			if(isTap && Vector3.Distance(tapStartPosition, Input.mousePosition) < 30f)
			{
				isTap = false;
				//Tap
				if(MosaicGameManager.mosaicGameManager.selectedPart == null)
				{
					transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
					transform.GetChild(0).GetChild(2).GetComponent<Animator>().Play("PartSelected", 0, 0f);
					MosaicGameManager.mosaicGameManager.selectedPart = this;
					SoundManager.Instance.Play_MosaicPartSelected();
				}
				else if(MosaicGameManager.mosaicGameManager.selectedPart != this)
				{
					// Hides the highlight on the earlier selection before the manager swaps the
					// two tiles.
					MosaicGameManager.mosaicGameManager.selectedPart.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
					MosaicGameManager.mosaicGameManager.SwapElements(MosaicGameManager.mosaicGameManager.selectedPart, this);
					MosaicGameManager.mosaicGameManager.selectedPart = null;
				}
				else
				{
					// Tapping the selected tile again deselects it.
					MosaicGameManager.mosaicGameManager.selectedPart.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
					MosaicGameManager.mosaicGameManager.selectedPart = null;
				}
			}
		}
	}

	public void SetInputType()
	{
		isTap = false;
	}

	/// <summary>
	/// Drops the tile and sends it back so a drag does not resume after the app returns.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			isHoldingItem = false;
			returningToStartPosition = true;
		}
	}

	void Update()
	{
		// Dragging waits out the tap window and is blocked while any tile is selected.
		if(isHoldingItem && MosaicGameManager.mosaicGameManager.selectedPart == null && !isTap)
		{
			Vector3 dragDestination = Input.mousePosition + offsetVector;
			// z sets the distance from the camera that ScreenToWorldPoint uses.
			dragDestination.z = 100;
			transform.position = Vector3.Lerp(transform.position, Camera.main.ScreenToWorldPoint(dragDestination), draggingSpeed * Time.deltaTime);
		}
		if(!isHoldingItem && returnToStartPosition && returningToStartPosition)
		{
			Vector3 destination = startPosition;
			destination.z = 10;
			transform.localPosition = Vector3.Lerp(transform.localPosition, destination, draggingSpeed * Time.deltaTime / 1.5f);

			// Lerp only approaches the target, so the tile snaps once it is within 0.2 units.
			if(Vector3.Distance(transform.localPosition, destination) < 0.2f)
			{
				transform.localPosition = destination;
				returningToStartPosition = false;

				if(currentPositionIndex == originalPositionIndex)
				{
					transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().color = new Color(1f, 1f, 1f);
					if(MosaicGameManager.mosaicGameManager.selectedPart == null)
					{
						// Prevents restarting the animation and sound if they are already playing.
						if(!GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PuzzlePartCorrect"))
						{
							GetComponent<Animator>().Play("PuzzlePartCorrect", 0, 0f);
							SoundManager.Instance.Play_MosaicPartCorrect();
						}
					}
					/* Gameplay 6 */
					if (MosaicGameManager.mosaicGameManager.CheckIfAllElementsAreSet() && MosaicGameManager.gameStarted)
					{
						//All objects are set correcly 
						MosaicGameManager.mosaicGameManager.GameFinished();
					}
				}
				else
				{
					GetComponent<Animator>().Play("Empty", 0, 0f);
					transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.RawImage>().color = new Color(0.7f, 0.7f, 0.7f);
				}
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		// After the swap, isHoldingItem is cleared, so further contacts during this press trigger
		// no more swaps.
		if(isHoldingItem && coll.tag == "MosaicPart")
		{
			MosaicGameManager.mosaicGameManager.SwapElements(this, coll.GetComponent<MosaicPartScript>());
			
			isHoldingItem = false;
		}
	}
	
}
