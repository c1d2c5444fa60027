using UnityEngine;

// Root of a level's location prefab (Resources "Level<N>/SceneHolder" or the bundle's "SceneHolder.prefab").
public class SceneHolder : MonoBehaviour
{
	// true while the location's intro splashes play; the gameplay start waits for it (none are shown here)
	public static bool splashesAreShown;

	// the location's "BackgroundHolder" child, whose direct children are the background layers
	public static GameObject backgroundHolder;

	void Awake()
	{
		backgroundHolder = transform.Find("BackgroundHolder").gameObject;
	}
}
