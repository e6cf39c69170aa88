/*
 * Runs a timed level: a countdown from maxTime, the mission, pause, time-up and success dialogues,
 * and which controls show for the truck or the horse. Start leaves pauseActive true with the
 * mission dialogue up, so nothing can time out or finish until btn_Play clears it. Pause, time-up
 * and success each set Time.timeScale to 0, which also stops the countdown. CarController and
 * HorsePlay raise isLevelFinish and switchControl on the instance found on "MainCamera", and
 * HorsePlay.reachCount picks the active arrow; the ad SDK's network callbacks pass their result
 * into its init.
 */
using UnityEngine;
using System.Collections;

public class GameSetup : GssAdSdk.GSSNetworkHandlerDelegate  {

    public GameObject timeBar, successDialogue, timeUpDialogue, missionStatementDialogue;
    public GameObject pauseButton, pauseDialogue, levelDialogue;
    public GameObject brake, gear, race, joyStick, arrow, truckarrow;
    public GameObject[] horseArrow;
    public GameObject horseObject;
    public TextMesh timeText;

    public float maxTime;
    public float timePassed;

    bool timeUp;
    public GameObject truck, horse, parkedTruck;
    public bool isLevelFinish;
    public bool pauseActive;
    public bool switchControl; //used at Level 4
    // Use this for initialization
	void Start ()
    {
        Time.timeScale = 1;
        // The countdown starts full, and btn_Play fills it again.
        timePassed = maxTime;
        pauseActive = true;
        timeUp = false;
        missionStatementDialogue.SetActive(true);
        arrow.SetActive(false);
        pauseButton.SetActive(false);
        timeBar.SetActive(false);
        GssAdSdk.MelrovikAds.getInterestitial("GamePlay1");
    }
	
	// Update is called once per frame
	void Update ()
    {
        // In the other levels the arrow follows HorsePlay.reachCount every frame, so pause and
        // finish act on the current horse's arrow; reachCount must stay inside horseArrow.
        if (Application.loadedLevelName != "level2" && Application.loadedLevelName != "level5")
        {
            arrow = horseArrow[HorsePlay.reachCount];
        }
            

            // Counts scaled time, so it stops when timeScale is 0 but runs behind the mission
            // dialogue until btn_Play refills it. For example, 37.4 left of 120 shows "037/120".
            timePassed -= Time.deltaTime;
        timeText.text = Mathf.Round(timePassed).ToString("000") + "/" + maxTime.ToString("000");
        // Escape only pauses; resuming goes through btn_Resume.
        if (Input.GetKeyDown(KeyCode.Escape) && !pauseActive)
        {
            btn_Pause();
        }

        // Once HorsePlay sets switchControl in level4, this swap repeats every frame.
        if(Application.loadedLevelName == "level4" && switchControl)
        {
            horseObject.SetActive(false);
            parkedTruck.SetActive(false);
            truck.SetActive(true);
            truckarrow.SetActive(true);
        }
        //controls
        if (truck.activeSelf && !pauseActive)
        {
            // Runs only while unpaused. When paused with the truck active, neither this nor the
            // else branch runs, so what btn_Pause hid stays hidden.
            truck.GetComponent<CarController>().enabled = true;
            truck.GetComponent<Rotation>().enabled = true;
            race.SetActive(true);
            gear.SetActive(true); 
            brake.SetActive(true);
        }
        else if (!truck.activeSelf)
        {
            truck.GetComponent<CarController>().enabled = false;
            truck.GetComponent<Rotation>().enabled = false;
			race.SetActive(false);
            gear.SetActive(false);
            brake.SetActive(false);
        }
        if (horse.activeSelf && !pauseActive)
        {
            joyStick.SetActive(true);
        }
        else if(!horse.activeSelf)
        {
            joyStick.SetActive(false);
        }

        //if timer is 0.
       

        if (timePassed <= 0 && !timeUp && !pauseActive)
        {
            // timeUp makes this fire once per scene load.
            timeUp = true;
            Time.timeScale = 0;
            timeBar.SetActive(false);
            arrow.SetActive(false);
            if (truck.activeSelf)
            {
                truck.GetComponent<Rotation>().enabled = false;
                race.SetActive(false);
                gear.SetActive(false);
                brake.SetActive(false);
            }
            else if (horse.activeSelf)
            {
                joyStick.SetActive(false);
            }
            pauseButton.SetActive(false);
            timeUpDialogue.SetActive(true);
            pauseActive = true;
            GssAdSdk.MelrovikAds.getInterestitial("GamePlay");
            Debug.Log("TimeUp");
        }
        
        //if reach destination.
        if (isLevelFinish && !pauseActive)
        {
            // Setting pauseActive here stops the block from running again. LevelOpen only rises,
            // e.g. a stored 2 on build index 3 becomes 3.
            Time.timeScale = 0;
            pauseActive = true;
            arrow.SetActive(false);
            if (truck.activeSelf)
            {
                truck.GetComponent<Rotation>().enabled = false;
                race.SetActive(false);
                gear.SetActive(false);
                brake.SetActive(false);
            }
            else if (horse.activeSelf)
            {
                joyStick.SetActive(false);
            }
            timeBar.SetActive(false);
            pauseButton.SetActive(false);
            successDialogue.SetActive(true);
            GssAdSdk.MelrovikAds.getInterestitial("GamePlay");
            if (PlayerPrefs.GetInt("LevelOpen") < Application.loadedLevel)
            {
                PlayerPrefs.SetInt("LevelOpen", Application.loadedLevel);
            }
        }
	}

    /// <summary>
    /// Sets the same frozen state as time-up but shows the pause dialogue.
    /// </summary>
    public void btn_Pause()
    {
        Time.timeScale = 0;
        pauseActive = true;
        arrow.SetActive(false);
        if (truck.activeSelf)
        {
            truck.GetComponent<Rotation>().enabled = false;
            race.SetActive(false);
            gear.SetActive(false);
            brake.SetActive(false);
        }
        else if (horse.activeSelf)
        {
            joyStick.SetActive(false);
        }
        timeBar.SetActive(false);
        pauseButton.SetActive(false);
        pauseDialogue.SetActive(true);

        GssAdSdk.MelrovikAds.getInterestitial("Pause");
    }

    public void btn_Resume()
    {
        Time.timeScale = 1;
        pauseActive = false;
        arrow.SetActive(true);
        if (truck.activeSelf)
        {
            truck.GetComponent<Rotation>().enabled = true;
            race.SetActive(true);
            gear.SetActive(true);
            brake.SetActive(true);
        }
        else if (horse.activeSelf)
        {
            joyStick.SetActive(true);
        }
        timeBar.SetActive(true);
        pauseButton.SetActive(true);
        pauseDialogue.SetActive(false);
    }

    /// <summary>
    /// levelDialogue stays up for two seconds of scaled time, so a pause in between stretches it.
    /// </summary>
    public void btn_Play()
    {
        levelDialogue.SetActive(true);
        StartCoroutine(LevelDelay(2));
        pauseActive = false;
        timePassed = maxTime;
        arrow.SetActive(true);
        if (truck.activeSelf)
        {
            truck.GetComponent<Rotation>().enabled = true;
            race.SetActive(true);
            gear.SetActive(true);
            brake.SetActive(true);
        }
        else if (horse.activeSelf)
        {
            joyStick.SetActive(true);
        }
        timeBar.SetActive(true);
        pauseButton.SetActive(true);
        missionStatementDialogue.SetActive(false);
    }

    /// <summary>
    /// Scenes are loaded by build index: index 0, the next index, or the current one again.
    /// </summary>
    public void btn_main()
    {
        Application.LoadLevel(0);
    }

    public void btn_next()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }

    public void btn_restart()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// A failed network call still initialises the ads, with null data.
    /// </summary>
    public override void NetworkCallFailure(string errorMsg)
    {
        GssAdSdk.MelrovikAds.init(null);
    }

    public override void NetworkCallSuccess(string data)
    {
        GssAdSdk.MelrovikAds.init(data);
    }
    IEnumerator LevelDelay(float time)
    {
        yield return new WaitForSeconds(time);
        levelDialogue.SetActive(false);
    }
}
