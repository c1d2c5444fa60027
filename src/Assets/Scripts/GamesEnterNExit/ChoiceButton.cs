/*
 * Implements a press-and-hold choice button: holding the pointer fills an image, releasing drains
 * it, and a full fill commits the choice. Committing sets the shared StoryManager.responseSelected
 * flag, then after a pause stores and loads the response for responseIndex.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class ChoiceButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	[HideInInspector] public int responseIndex;
	[HideInInspector] public UnityEngine.UI.Image responseFillImage;
	[HideInInspector] public UnityEngine.UI.Text choicePrice;

	void Awake()
	{
		responseFillImage = transform.Find("ChoiceBackground/ChoiceFillImage").GetComponent<UnityEngine.UI.Image>();
		choicePrice = transform.Find ("PriceHolder/Text").GetComponent<UnityEngine.UI.Text>();
	}

	public void SetPrice(int price)
	{
		// A zero or negative price hides the whole price holder instead of showing the number.
		if(price > 0)
		{
			choicePrice.text = price.ToString ();
			choicePrice.transform.parent.gameObject.SetActive (true);
		}
		else
		{
			choicePrice.transform.parent.gameObject.SetActive (false);
		}
	}

	public virtual void OnPointerDown (PointerEventData eventData)
	{
		if(!StoryManager.responseSelected)
		{
			// Only one of the fill or drain coroutines should run at a time, so the opposite one
			// is stopped by name first.
			StopCoroutine("EmptyImage");
			StartCoroutine("FillImage");
		}
	}

	public virtual void OnPointerUp (PointerEventData eventData)
	{
		if(!StoryManager.responseSelected)
		{
			StopCoroutine("FillImage");
			StartCoroutine("EmptyImage");
		}
	}

	private IEnumerator FillImage()
	{
		responseFillImage.fillAmount = 0;

		// Adds 0.1 per step, so a full fill takes about ten steps of Time.fixedDeltaTime each.
		while (responseFillImage.fillAmount < 1)
		{
			responseFillImage.fillAmount += 0.1f;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}

		// Because the flag is set before the delays, pointer events on every ChoiceButton are
		// ignored from here on.
		StoryManager.responseSelected = true;
		responseFillImage.fillAmount = 1;

		StorySoundManager.storySoundManager.Play_ChoiceSelectedSound();

		GetComponent<Animator>().Play("ChoiceSelected",0,0);
		yield return new WaitForSeconds(0.8f);
		StoryManager.selectedChoiceResponseIndex = responseIndex;
		StoryManager.Instance.LoadResponseStoryItem(responseIndex);
		yield return new WaitForSeconds(1);
		responseFillImage.fillAmount = 0;
	}

	private IEnumerator EmptyImage()
	{
		while (responseFillImage.fillAmount > 0)
		{
			responseFillImage.fillAmount -= 0.12f;
			yield return new WaitForSeconds(Time.fixedDeltaTime);
		}
		
		// Steps of 0.12 can overshoot below zero, so the fill is clamped back to exactly zero.
		responseFillImage.fillAmount = 0;
	}
}
