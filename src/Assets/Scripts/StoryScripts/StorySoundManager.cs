using UnityEngine;

// Sounds of the story dialogue; played only while the game's sound is on. Sits in the Level scene.
public class StorySoundManager : MonoBehaviour
{
	public static StorySoundManager storySoundManager;

	public AudioSource soundClick;
	public AudioSource soundChoiceSelected;

	void Awake()
	{
		storySoundManager = this;
	}

	public void Play_ClickSound()
	{
		if (soundClick != null && SoundManager.soundOn == 1 && !SoundManager.forceTurnOff)
			soundClick.Play();
	}

	public void Play_ChoiceSelectedSound()
	{
		if (soundChoiceSelected != null && SoundManager.soundOn == 1 && !SoundManager.forceTurnOff)
			soundChoiceSelected.Play();
	}
}
