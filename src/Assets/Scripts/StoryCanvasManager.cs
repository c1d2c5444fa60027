using System.Collections;
using UnityEngine;

// Sits on the "StoryCanvas" that shows a level's story before play.
public class StoryCanvasManager : MonoBehaviour
{
	private const float hideAnimationTime = 1f;

	// plays the canvas out (Animator state "Hide") and removes it; finishes once the canvas is gone.
	// An instance method with no parameters: it does not hide Object.Destroy(Object), which stays callable below.
	public IEnumerator Destroy()
	{
		Animator animator = GetComponent<Animator>();

		if (animator != null)
		{
			animator.Play("Hide", 0, 0f);
			yield return new WaitForSeconds(hideAnimationTime);
		}

		Destroy(gameObject);
		yield return null;
	}
}
