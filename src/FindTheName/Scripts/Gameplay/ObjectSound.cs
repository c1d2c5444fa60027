/*
 * Plays this object's AudioSource clip every timeDelay seconds from Awake onward, and once
 * immediately if playOnAwake is set. Playback happens only while SoundManager.musicOn is 1, and
 * StopInvokingPlayAudioSound cancels the repeat and stops the current clip.
 */
using UnityEngine;

public class ObjectSound : MonoBehaviour
{

	private AudioSource audioSource;
	public float timeDelay;
	public bool playOnAwake;

	// Use this for initialization
	void Awake()
	{
		if(GetComponent<AudioSource>() != null)
		{
			audioSource = GetComponent<AudioSource>();
		}
		
		StartInvokingPlayAudioSound();
	}

	public void PlayAudioAfterDelay()
	{
		if(audioSource != null && audioSource.clip != null && SoundManager.musicOn == 1)
		{
			audioSource.Play();
		}
	}

	public void StartInvokingPlayAudioSound()
	{
        if(playOnAwake)
        {
            PlayAudioAfterDelay();
        }
		InvokeRepeating("PlayAudioAfterDelay", timeDelay, timeDelay);
	}

	public void StopInvokingPlayAudioSound()
	{
		CancelInvoke("PlayAudioAfterDelay");
		if(audioSource != null && audioSource.clip)
		{
			audioSource.Stop();
		}
	}

}
