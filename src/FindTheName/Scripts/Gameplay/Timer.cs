/*
 * Updates an on-screen minutes:seconds clock every frame unless GameplayManager reports a pause.
 * In game mode 1 it counts down: it fills the time-attack image in proportion to the time left,
 * alerts once under five seconds, and on expiry shows 00:00 and calls GameOver once. Other modes
 * count up, and AddTime shifts the clock while keeping seconds in the range 0 to 59.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	public Text timer;
	public float minutes;
	public float seconds;
	/// <summary>
	/// Hundredths of a second; each time it runs out (counting down) or reaches 100 (counting up),
	/// one second moves.
	/// </summary>
	private float miliseconds;

	public bool gameOver;

	private string secondsString;
	private string milisecondsString;

	public bool gameoverCalled;
    public bool gamePaused;

    public bool countDownFiveSec;

	//Time attack gamemode
	public static Timer instance;

	public bool timeAttackTimer;
	public Image timeAttackTimerImage;

	void Awake()
    {
		gameoverCalled = false;
        gamePaused = false;	
		gameOver = false;

        countDownFiveSec = false;

		instance = this;
	}

	/// <summary>
	/// Example: 1:10 with sec = -30 gives seconds -20, minutes += Floor(-20/60) = -1 giving 0, and
	/// seconds (-20 % 60 + 60) % 60 = 40, so 0:40; any negative total clamps to 0:00.
	/// </summary>
	public void AddTime(float sec)
	{
		seconds += sec;
		if(seconds >= 60)
		{
			minutes += Mathf.Floor(seconds / 60);
			seconds = seconds % 60;
		}
		else if(seconds <= 0)
		{
			minutes += Mathf.Floor(seconds / 60);
			seconds = (seconds % 60 + 60) % 60;
			if(minutes < 0)
			{
				minutes = 0;
				seconds = 0;
			}
		}
	}

	void Update()
	{
		if(!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode == 1) //Timer counts down
		{
			if(miliseconds <= 0)
			{
				// Borrowing from minutes at 0 seconds is how the time runs out: 0:00 becomes
				// -1:59, which the minutes check below treats as expired.
				if(seconds <= 0)
				{
					minutes--;
					seconds = 59;
				}
				else if(seconds >= 0)
				{
					seconds--;
				}
				miliseconds = 100;
			}

			miliseconds -= Time.deltaTime * 100;

			//Time attack gamemode
			if(timeAttackTimer && (minutes*60+seconds)*100+miliseconds > 0)
			{
				// Example: 30 s left with timeAttackModeTime 60 gives 3000 / 6000 = 0.5.
				timeAttackTimerImage.fillAmount = ( (minutes*60+seconds)*100+miliseconds) /  ( GlobalVariables.timeAttackModeTime * 100);
			}
			
			if(seconds < 10)
			{
				 secondsString = "0" + ((int)(seconds)).ToString();
			}
			else
			{
				secondsString = ((int)(seconds)).ToString();
			}

			/* Gameplay 6 */
			if(seconds < 5 && minutes < 1 && !countDownFiveSec)
			{
				countDownFiveSec = true;
        		transform.GetChild(0).GetComponent<Animator>().Play("TimerEndAlert", 0, 0f);
				SoundManager.Instance.Play_LastFiveSeconds();
			}
			/* Gameplay 6 */

			if(miliseconds < 10)
			{
				milisecondsString = "0" + ((int)(miliseconds)).ToString();
			}
			else
			{
				milisecondsString = ((int)(miliseconds)).ToString();
			}
			
			if(minutes >= 0)
			{
				if(minutes < 10)
				{
					timer.text = "0" + ((int)(minutes)).ToString() + ":" + secondsString;
				}
				else
				{
					timer.text = ((int)(minutes)).ToString() + ":" + secondsString;
				}
			}
			else //Minutes are negative
			{
				timer.text = "00:00";
				
				//Time attack gamemode
				if(timeAttackTimer)
				{
					timeAttackTimerImage.fillAmount = 0f;
				}

				// Without this guard, GameOver would be called on every frame after the time runs
				// out.
				if(!gameoverCalled)
				{
					gameOver = true;
					GameplayManager.gameplayManager.GameOver();
					gameoverCalled = true;
				}
			}
		}
		else if (!GameplayManager.gameplayManager.gamePaused && GameplayManager.gameplayManager.gameMode != 1)
		{
			if(miliseconds >= 100)
			{
				// At 59 seconds the next tick rolls over to the next minute at 0 seconds.
				if(seconds >= 59)
				{
					minutes++;
					seconds = 0;
				}
				else if(miliseconds >= 100)
				{
					seconds++;
				}
				miliseconds = 0;
			}

			miliseconds += Time.deltaTime * 100;

			if(seconds < 10)
			{
				 secondsString = "0" + ((int)(seconds)).ToString();
			}
			else
			{
				secondsString = ((int)(seconds)).ToString();
			}

			if(miliseconds < 10)
			{
				milisecondsString = "0" + ((int)(miliseconds)).ToString();
			}
			else
			{
				milisecondsString = ((int)(miliseconds)).ToString();
			}
			
			if(minutes < 10)
			{
				timer.text = "0" + ((int)(minutes)).ToString() + ":" + secondsString;
			}
			else
			{
				timer.text = ((int)(minutes)).ToString() + ":" + secondsString;
			}
		}
	}

}
