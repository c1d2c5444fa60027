using UnityEngine;

public class StoryCharacter : MonoBehaviour {

	public string name;				// Name of the character used for finding it on the game scene

	public Vector3 scaleOnScene;
}
