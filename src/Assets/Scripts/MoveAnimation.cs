using UnityEngine;

// Moves its object in, from moveFrom to the local position it has when StartMoving is called, over moveTime seconds.
public class MoveAnimation : MonoBehaviour
{
	public Vector3 moveFrom;
	public float moveTime = 0.5f;

	private Vector3 moveTo;
	private bool moveToSet;
	private float elapsedTime;
	private bool moving;

	public void StartMoving()
	{
		if (!moveToSet)
		{
			moveTo = transform.localPosition;
			moveToSet = true;
		}

		transform.localPosition = moveFrom;
		elapsedTime = 0f;
		moving = true;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}

		elapsedTime += Time.deltaTime;
		float progress = moveTime > 0f ? Mathf.Clamp(elapsedTime / moveTime, 0f, 1f) : 1f;
		transform.localPosition = Vector3.Lerp(moveFrom, moveTo, progress);

		if (progress >= 1f)
		{
			moving = false;
		}
	}
}
