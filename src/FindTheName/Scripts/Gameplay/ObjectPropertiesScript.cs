using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectProperties : MonoBehaviour 
{
	public string objectName;
	public int translationIndex;
	public string translation;
	public string anagram;

	public Vector3 objectPosition;
	
    public Animator animator;
    public AudioClip soundIdle;
    public AudioClip soundClick;
    public ParticleSystem particleIdle;
    public ParticleSystem particleClick;    

	public Sprite objectSprite; //Silhouette
	public bool isSilhouette;

	public float idleSoundPlayTimeDelay;

	void Awake()
    {
		translation = LanguageManager.Instance.words[translationIndex];
		
		/* Gameplay 4 */
		if(GlobalVariables.gameMode == 4)
		{
			anagram = MakeAnagram(translation);
			while(anagram.Equals(translation)) 
			{
				anagram = MakeAnagram(translation);
			}
		}
		/* Gameplay 4 */

		objectPosition = transform.position;
		
		if(soundIdle != null)
        {
            PlayIdleSound();
        }
		
		name = objectName;
    }

	/* Sound */
    public void PlayIdleSound()
    {
        StartCoroutine("PlayIdleSoundCoroutine");
    }
    public void StopIdleSoundCoroutine()
    {
        StopCoroutine("PlayIdleSoundCoroutine");
    }

    public IEnumerator PlayIdleSoundCoroutine()
    {
        yield return new WaitForSeconds(idleSoundPlayTimeDelay);
        if(SoundManager.soundOn == 1)
        {
            transform.Find("AnimationHolder/AudioHolder").GetComponent<AudioSource>().Play();
        }
        StartCoroutine("PlayIdleSoundCoroutine");
    }
	/* Sound */

	public string MakeAnagram(string s)
    {
        //split the given string into words over whitespace
        string[] words = s.Split(' ');

        //the string which holds the final result
        string newWord = string.Empty;

        List<string> userDefinedList = new List<string>(); //temp list
        List<string> finalList = new List<string>(); //final list 

        for (int counter = 0; counter < words.Length; counter++)
        {
            //iterate through each letter and store it in the list
            for (int j = 0; j < words[counter].Length; j++)
            {
                if(j == 0) //First char in UpperCase
                    userDefinedList.Add(words[counter][j].ToString().ToUpper());
                else
                    userDefinedList.Add(words[counter][j].ToString());
            }

            //till all the alphabets are picked from the temp list
            while (userDefinedList.Count > 0)
            {
                //pick the alphabets randomly
                int randomwordPosition = UnityEngine.Random.Range(0, userDefinedList.Count);

                //Add the alphabets to the string
                newWord += userDefinedList[randomwordPosition];

                //Remove the alphabet which was added to the string
                userDefinedList.RemoveAt(randomwordPosition);
            }

            if (counter < words.Length - 1)
                newWord += " ";
        }

        return newWord;
    }
}
