/*
 * Runs one level's flow: pause, a game-over freeze, and a level-complete tally that counts bonuses
 * up on screen and banks the total in the "CASH" PlayerPrefs key. The static gameOver and
 * levelcomplete flags are the shared state that decides which branch Update takes. Start must
 * reset those statics and levelstars, because statics keep their values across scene loads. UI
 * buttons and tween callbacks change Time.timeScale and the GUI, and OnLevelCompleteTweenFinished
 * must run before the tally in Update begins.
 */
using UnityEngine;
public class General : MonoBehaviour 
	{
		/// <summary>
		/// Static, so any script can raise these flags without a reference to this component; Start
		/// clears them for each level.
		/// </summary>
		public static bool gameOver, levelcomplete;
		public AudioSource planeSound, countingSound, bonusSound;
		public GameObject doubleEarningsButton, doubleEarningsPanel, levelPlayer, controlerGUI, mapCamera;

		public int levelTime;
		private float timetaken;
		private int timebonus, accuracybonus, starsbonus, totalEarnings;
		private float t_timebonus, t_accuracybonus, t_starsbonus,t_totalearnings;

		public static int levelstars;

		/// <summary>
		/// Seconds of scaled time to wait after levelcomplete is set before the tally starts;
		/// gameOverTimer does the same for game over.
		/// </summary>
		private float completetimer = 3;
		float gameOverTimer = 2;

		private bool once, pauseGame, quitGame, levelcompletestats;

		void  Start() 
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			AudioListener.volume = PlayerPrefs.GetFloat("SoundVolume");

			Time.timeScale = 1f;
		
			gameOver = false;
			levelcomplete = false;
			levelstars=0;

			totalEarnings = 0;
			accuracybonus = 0;
		}
		
		void Update()
		{
			// Stops the clock at completion, so timetaken is the value the time bonus is computed
			// from.
			if(!levelcomplete)
			{
				timetaken+=Time.deltaTime;
			}

			//pause game if escape is pressed
			if(Time.timeScale == 1f || Time.timeScale == 2f)
			{
				if(Input.GetKeyDown(KeyCode.Escape))
				{
					Time.timeScale = 0;
					
					OtherGUIClose();

					if(PlayerPrefs.GetInt("ADSUNLOCK") != 1) 
					{
					}
				}
			}
			
			if(gameOver)
			{
				if(gameOverTimer>=0){gameOverTimer-=Time.deltaTime;} 
				
				// The timer stays at or below zero, so this freeze repeats every later frame while
				// gameOver is true.
				if(gameOverTimer<=0)
				{
					AudioListener.volume = 0;
					Time.timeScale = 0;
					OtherGUIClose();
				}
			}
			
			if(levelcomplete)
			{
				if(completetimer>=0){completetimer-=Time.deltaTime;} 
				
				if(completetimer<=0)
				{
					//avoid noise sounds
					planeSound.Stop();
					levelPlayer.GetComponent<PlaneController>().enabled=false;
			
					OtherGUIClose();

					// Set by OnLevelCompleteTweenFinished; until then the level only waits with
					// the plane disabled.
					if(levelcompletestats)
					{
						//set counting sound
						if(t_totalearnings != totalEarnings)
						{
							if(!countingSound.isPlaying)
							{
								countingSound.Play();
							}
						}
						else
						{
							countingSound.Stop();
						}
						//calculate time bonus, accurracy bonus and total earnings
						timebonus = Mathf.RoundToInt(levelTime - timetaken);
						if(timebonus<0){timebonus=0;}
						
						// A zero value marks the bonus as not yet drawn, so it is rolled once, an
						// integer from 60 to 89, and then kept.
						if(accuracybonus==0)
						{
							accuracybonus = Random.Range(60,90);
						}
						
						
						starsbonus = levelstars * 100;
						
						// Computed only once. Example: 40 + 75 + 200 (two stars) = 315, doubled to
						// 630.
						if(totalEarnings==0)
						{
							totalEarnings = (timebonus+accuracybonus+starsbonus)*2;
						}
						
						//update counting guis
						t_timebonus = Mathf.MoveTowards(t_timebonus,timebonus, 5);
						t_accuracybonus = Mathf.MoveTowards(t_accuracybonus,accuracybonus, 5);
						t_starsbonus = Mathf.MoveTowards(t_starsbonus,starsbonus, 5);

						// The total only starts counting, 15 per frame, after all three bonus
						// counters have reached their targets.
						if(t_timebonus==timebonus && t_starsbonus == starsbonus && t_accuracybonus == accuracybonus)
						{
							t_totalearnings = Mathf.MoveTowards(t_totalearnings, totalEarnings, 15);
							// saveonce makes the cash deposit happen once, even though this block
							// runs every frame.
							if(!saveonce)
							{
								//store earned cash
								PlayerPrefs.SetInt("CASH",PlayerPrefs.GetInt("CASH")+totalEarnings);
								saveonce=true;
							}
						}
						
					}
				}
			}
		}



		public void StoreVariables()
		{
			// Scene n marks LEVELn as unlocked and saves the stars under LEVEL(n-1)STARS. For
			// example, scene 5 writes LEVEL5 and LEVEL4STARS, and scene 21 only saves
			// LEVEL20STARS.
			switch(Application.loadedLevel)
			{
			case 2:
				PlayerPrefs.SetInt("LEVEL2",1);
				PlayerPrefs.SetInt("LEVEL1STARS",levelstars);
				break;
			case 3:
				PlayerPrefs.SetInt("LEVEL3",1);
				PlayerPrefs.SetInt("LEVEL2STARS",levelstars);
				break;
			case 4:
				PlayerPrefs.SetInt("LEVEL4",1);
				PlayerPrefs.SetInt("LEVEL3STARS",levelstars);
				break;
			case 5:
				PlayerPrefs.SetInt("LEVEL5",1);
				PlayerPrefs.SetInt("LEVEL4STARS",levelstars);
				break;
			case 6:
				PlayerPrefs.SetInt("LEVEL6",1);
				PlayerPrefs.SetInt("LEVEL5STARS",levelstars);
				break;
			case 7:
				PlayerPrefs.SetInt("LEVEL7",1);
				PlayerPrefs.SetInt("LEVEL6STARS",levelstars);
				break;
			case 8:
				PlayerPrefs.SetInt("LEVEL8",1);
				PlayerPrefs.SetInt("LEVEL7STARS",levelstars);
				break;
			case 9:
				PlayerPrefs.SetInt("LEVEL9",1);
				PlayerPrefs.SetInt("LEVEL8STARS",levelstars);
				break;
			case 10:
				PlayerPrefs.SetInt("LEVEL10",1);
				PlayerPrefs.SetInt("LEVEL9STARS",levelstars);
				break;
			case 11:
				PlayerPrefs.SetInt("LEVEL11",1);
				PlayerPrefs.SetInt("LEVEL10STARS",levelstars);
				break;
			case 12:
				PlayerPrefs.SetInt("LEVEL12",1);
				PlayerPrefs.SetInt("LEVEL11STARS",levelstars);
				break;
			case 13:
				PlayerPrefs.SetInt("LEVEL13",1);
				PlayerPrefs.SetInt("LEVEL12STARS",levelstars);
				break;
			case 14:
				PlayerPrefs.SetInt("LEVEL14",1);
				PlayerPrefs.SetInt("LEVEL13STARS",levelstars);
				break;
			case 15:
				PlayerPrefs.SetInt("LEVEL15",1);
				PlayerPrefs.SetInt("LEVEL14STARS",levelstars);
				break;
			case 16:
				PlayerPrefs.SetInt("LEVEL16",1);
				PlayerPrefs.SetInt("LEVEL15STARS",levelstars);
				break;
			case 17:
				PlayerPrefs.SetInt("LEVEL17",1);
				PlayerPrefs.SetInt("LEVEL16STARS",levelstars);
				break;
			case 18:
				PlayerPrefs.SetInt("LEVEL18",1);
				PlayerPrefs.SetInt("LEVEL17STARS",levelstars);
				break;
			case 19:
				PlayerPrefs.SetInt("LEVEL19",1);
				PlayerPrefs.SetInt("LEVEL18STARS",levelstars);
				break;
			case 20:
				PlayerPrefs.SetInt("LEVEL20",1);
				PlayerPrefs.SetInt("LEVEL19STARS",levelstars);
				break;
			case 21:
				PlayerPrefs.SetInt("LEVEL20STARS",levelstars);
				break;
			}
		}
		
		public void OtherGUIClose()
		{
			controlerGUI.SetActive(false);
			mapCamera.SetActive(false);
		}
		
		public void OtherGUIShow()
		{
			controlerGUI.SetActive(true);
			mapCamera.SetActive(true);
		}

//GUI BUTTONS
		public void PauseButton()
		{
			Time.timeScale = 0;
			OtherGUIClose();
		}
		
		public void ResumeGameButton()
		{
		}
		
		public void MainMenuButton()
		{
			Application.LoadLevel(1);
		}
		
		public void RestartButton()
		{
			Application.LoadLevel(Application.loadedLevel);
		}
		
		public void NextLevelButton()
		{
			Application.LoadLevel(Application.loadedLevel+1);
		}
		
		public void QuitGameYesButton()
		{
			Application.Quit();
		}
		
		public void QuitGameNoButton()
		{
			
		}
		
		public void TimeChangeButton()
		{ 
			// Switches between normal and double speed and does nothing while paused (timeScale
			// 0).
			if(Time.timeScale == 1)
			{
				Time.timeScale = 2;
			}
			else if(Time.timeScale == 2)
			{
				Time.timeScale = 1;
			}
		}

		
//TWEEN FINISHEDS
		public void OnPauseTweenFinished()
		{
			// Alternates on each call. The first call marks the game paused, and the second
			// resumes it and restores the GUI. OnQuitTweenFinished works the same way.
			pauseGame=!pauseGame;
			
			if(!pauseGame)
			{
				//reset time scale
				Time.timeScale = 1f;
				OtherGUIShow();
			}
		}

		public void OnQuitTweenFinished()
		{
			quitGame=!quitGame;
			
			if(!quitGame)
			{
				//reset time scale
				Time.timeScale = 1f;
				OtherGUIShow();
			}
		}
		
		public void OnLevelCompleteTweenFinished()
		{
			// Any star count from 0 to 3 starts the tally in Update.
			if(levelstars==0)
			{
				levelcompletestats=true;
			}
			else if(levelstars==1)
			{
				levelcompletestats=true;
			}
			else if(levelstars==2)
			{
				levelcompletestats=true;
			}
			else if(levelstars==3)
			{
				levelcompletestats=true;
			}
		}
		
		int counter;
		public void SoundPlayStar()
		{
			// Each call plays one bonus sound until counter reaches levelstars; counter is never
			// reset within the scene.
			if(counter != levelstars)
			{
				bonusSound.Play();
				counter++;
			}
		}

	public void DoubleButton()
	{
		doubleEarningsPanel.SetActive(true);
		doubleEarningsButton.SetActive(false);
	}

	public void ShareButton()
	{
		// Doubles the stored total, then adds half of the new value, the pre-doubling amount, on
		// top of what was already banked. Example: 630 becomes 1260 and 630 more goes into CASH.
		totalEarnings = totalEarnings * 2;
		PlayerPrefs.SetInt("CASH",PlayerPrefs.GetInt("CASH")+totalEarnings/2);
		doubleEarningsPanel.SetActive(false);
	}
	private bool heyzaponce, saveonce;
	}
