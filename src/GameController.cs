/*
 * Holds the shared game state that other scripts reach by this object's name. Start lays out the
 * platform chain and records lastPlane and lastindex, which Plane advances when it recycles
 * platforms. Update turns the highest height the ship reaches into the score and runs one timed
 * screen effect at a time. SlowMotion, BlurScreen, FishEyeScreen or ShakeScreen start an effect,
 * and Update ends it after slowMotionWait seconds. The remaining methods manage the booster meter
 * and wire menus, sound, language and quality to PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;
using Steamworks;

public class GameController: MonoBehaviour
{
    public SettingsData _settings;
    public GameObject gameMusicPrefab;
    /// <summary>
    /// Holds planeParent's children, filled once in Start in hierarchy order.
    /// </summary>
    List<GameObject> planeList = new List<GameObject>();
    public GameObject planeParent;
    public GameObject ship;
    public Text scoreLabel;
    public GameObject Cameras;
    /// <summary>
    /// Position and index of the furthest platform placed. Plane reads both to place a recycled
    /// platform and then advances them.
    /// </summary>
    public Vector3 lastPlane;
    public int lastindex;
    /// <summary>
    /// Highest y the ship has reached. It never decreases within a scene, so the score only grows.
    /// </summary>
    float maxScore;
    /// <summary>
    /// Update checks these flags in the order slow motion, blur, fisheye, shake and runs only the
    /// first one set, so a later effect waits until earlier ones finish.
    /// </summary>
    bool slowMotionOBS;
    bool fishEyeOBS;
    bool BlurOBS;
    bool shakeOBS;
    float smTimer;
    float blurTimer;
    float shakeTimer;
    float fishTimer;
    public AudioSource MusicerG;
    public AudioSource smSound;
    public AudioSource platformSound;
    [HideInInspector]
    public bool soundOpen;
    public int boosterCount;
    /// <summary>
    /// Partial booster progress below 1. Each whole unit rolls over into boosterCount.
    /// </summary>
    float boosterFloat;
    public Slider boosterSlider1;
    public Slider boosterSlider2;
    public Animator slowAnimator;
    /// <summary>
    /// Ship position at the last landing that added progress, used to skip repeated contacts at the
    /// same height.
    /// </summary>
    public Vector3 lastConnectPoint;
    public Text boosterCountText;
    public GameObject _gameOverPanel;
    public GameObject _tutorialPanel;
    public GameObject _infoPanel;
    public GameObject _GodMode;
    public GameObject _mainMenu;
    public GameObject _settingsPanel;
    public Sprite sound1icon, sound2icon;
    public Image soundicon;
    public Text bestScoreText, normalScoreText;
    public GameObject Musicer;
    public bool mainMenu;
    public Dropdown lgDP;
    public Slider musicSliderD, FxSliderD;
    public Dropdown qualityDP;
    public GameObject bottomBar;
    void OnLevelWasLoaded()
    {
        // When MainScene loads, it hides the menu, blur and cursor so play starts directly.
        if (Application.loadedLevelName == "MainScene")
        {
            Debug.Log("b");
            mainMenu = false;
            Cameras.GetComponent<BlurOptimized>().enabled = false;
            _mainMenu.active = false;
            Cursor.visible = false;
        }
    }
	void Start () {
        // Fills the dropdown with the quality level names in order, so a dropdown index equals the
        // quality level stored in FLY_GAME_QUALITY.
        qualityDP.ClearOptions();
        string[] qualityNames = QualitySettings.names;
        List<string> qualityOptions = new List<string>();
        for (int i = 0; i < qualityNames.Length; i++)
        {
            qualityOptions.Add(qualityNames[i]);
        }
        qualityDP.AddOptions(qualityOptions);
        qualityDP.value = PlayerPrefs.GetInt("FLY_GAME_QUALITY");
        GameObject[] musicObjects = GameObject.FindGameObjectsWithTag("Music");
        // Creates the music prefab only when no object tagged Music exists, so reloading the scene
        // does not add a second player.
        if (musicObjects.Length == 0)
        {

            Instantiate(Musicer, new Vector3(0, 0, 0), new Quaternion(0, 0, 0, 0));
   
        }

        // Time scale is global and survives scene loads, so it is reset in case a reload happened
        // during slow motion at 0.5.
        Time.timeScale = 1;
		for(int a = 0; a <planeParent.transform.childCount;a++)
        {
            planeList.Add(planeParent.transform.GetChild(a).gameObject);
        }
        // Each platform sits 3 higher and 12 further in z than the one before, at a random whole x
        // from 14 below to 13 above the previous platform's newly assigned x, since the integer
        // Range excludes its maximum. For example, index 2 lands at y 51, z 24. Every tenth
        // platform, starting at index 0, has its second child enabled.
        for(int a = 0; a< planeList.Count; a++)
        {
            float lastPlaneX = 0;
            if(a != 0)
            {
                lastPlaneX = planeList[a - 1].transform.position.x;
            }
            if(a % 10 == 0)
            {
                planeList[a].transform.GetChild(1).gameObject.active = true;
            }
            else
            {
                planeList[a].transform.GetChild(1).gameObject.active = false;
            }
            planeList[a].transform.position = new Vector3(Random.Range((int)(lastPlaneX - 14), (int)(lastPlaneX + 14)), 45 + (a * 3), a * 12);
         
        }
        // lastindex is the final index, not the count.
        lastindex = planeList.Count - 1;
        lastPlane = planeList[planeList.Count - 1].transform.position;
        // In menu mode the Character component is disabled so input cannot move the ship behind
        // the blurred menu.
        if(mainMenu)
        {
            Cursor.visible = true;
            Cameras.GetComponent<BlurOptimized>().enabled = true;
            _mainMenu.active = true;
            ship.GetComponent<Character>().enabled = false;
            bottomBar.active = false;
            
        }
        else
        {
            Cursor.visible = false;
        }
        // Missing preferences default to 1, full volume, on a first run.
        musicSliderD.value = PlayerPrefs.GetFloat("FLY_GAME_SOUND", 1);
        FxSliderD.value = PlayerPrefs.GetFloat("FLY_GAME_FXSOUND", 1);
        lgDP.value = PlayerPrefs.GetInt("FLY_GAME_LG");


    }
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.visible = true;
        }
        // The score is (rounded maxScore times scoreKa) minus (45 times scoreKa), so the starting
        // height of 45 scores 0. With scoreKa 10 and a peak of 95.4, it shows (95 - 45) * 10 =
        // 500.
        if (maxScore < ship.transform.position.y)
            maxScore = ship.transform.position.y;
        scoreLabel.text = ((System.Convert.ToInt32(maxScore) * _settings.scoreKa) - (45 * _settings.scoreKa)).ToString();

        // An achievement is set only on frames where the displayed text equals a milestone
        // exactly, and it is set again on every such frame.
        if (scoreLabel.text == "500")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_0");
        }

        if(scoreLabel.text == "1000")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_1");
        }
        if (scoreLabel.text == "2500")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_2");
        }
        if (scoreLabel.text == "5000")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_3");
        }

        if (scoreLabel.text == "7500")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_4");
        }
        if (scoreLabel.text == "10000")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_5");
        }
        if (scoreLabel.text == "25000")
        {
            SteamUserStats.SetAchievement("NEW_ACHIEVEMENT_1_6");
        }
        // Each effect branch shows the announcement animator and advances its own timer, turning
        // Deneme on during the final second. On expiry it resets the timer, clears its flag, hides
        // the animator and undoes its camera or time change. With slowMotionWait 5, Deneme turns
        // on past 4 and the effect ends past 5.
        if(slowMotionOBS)
        {
            slowAnimator.gameObject.active = true;
            slowAnimator.speed = 2;
            smTimer += Time.deltaTime;
            if(_settings.slowMotionWait - smTimer < 1)
            {
                slowAnimator.gameObject.active = true;
                slowAnimator.SetBool("Deneme", true);
            }
            if(smTimer > _settings.slowMotionWait)
            {
                smTimer = 0;
                slowMotionOBS = false;
                Time.timeScale = 1;
                slowAnimator.SetBool("Deneme", false);
                slowAnimator.gameObject.active = false;
            }
        }
        else if(BlurOBS)
        {
            slowAnimator.gameObject.active = true;
            slowAnimator.speed = 2;
            blurTimer += Time.deltaTime;
            Cameras.GetComponent<BlurOptimized>().enabled = true;
            if (_settings.slowMotionWait - blurTimer < 1)
            {
                slowAnimator.gameObject.active = true;
                slowAnimator.SetBool("Deneme", true);
            }
            if (blurTimer > _settings.slowMotionWait)
            {
                blurTimer = 0;
                BlurOBS = false;
                slowAnimator.SetBool("Deneme", false);
                slowAnimator.gameObject.active = false;
                Cameras.GetComponent<BlurOptimized>().enabled = false;

            }
        }
        else if (fishEyeOBS)
        {
            slowAnimator.gameObject.active = true;
            slowAnimator.speed = 2;
     
            fishTimer += Time.deltaTime;
            Cameras.GetComponent<Fisheye>().enabled = true;
            if (_settings.slowMotionWait - fishTimer < 1)
            {
                slowAnimator.gameObject.active = true;
                slowAnimator.SetBool("Deneme", true);
            }
            if (fishTimer > _settings.slowMotionWait)
            {
                fishTimer = 0;
                fishEyeOBS = false;
                slowAnimator.SetBool("Deneme", false);
                slowAnimator.gameObject.active = false;
                Cameras.GetComponent<Fisheye>().enabled = false;
                
            }
        }
        else if (shakeOBS)
        {
            slowAnimator.gameObject.active = true;
            slowAnimator.speed = 2;
            shakeTimer += Time.deltaTime;
            Cameras.GetComponent<Twirl>().enabled = true;
            if (_settings.slowMotionWait - shakeTimer < 1)
            {
                slowAnimator.gameObject.active = true;
                slowAnimator.SetBool("Deneme", true);
            }
            if (shakeTimer > _settings.slowMotionWait)
            {
                shakeTimer = 0;
                shakeOBS = false;
                slowAnimator.SetBool("Deneme", false);
                slowAnimator.gameObject.active = false;
                Cameras.GetComponent<Twirl>().enabled = false;

            }
        }


    }
    /// <summary>
    /// Update adds scaled deltaTime, so at half speed the slowMotionWait period lasts twice as long
    /// in real time.
    /// </summary>
    public void SlowMotion()
    {
        Time.timeScale = 0.5f;
        // The localized arrays are indexed by the stored language, so each needs an entry for
        // every language index.
        slowAnimator.GetComponent<Text>().text = GetComponent<LgData>().obstaclesLG.SlowMotion[PlayerPrefs.GetInt("FLY_GAME_LG")];
        slowMotionOBS = true;


    }
    public void BlurScreen()
    {
        slowAnimator.GetComponent<Text>().text = GetComponent<LgData>().obstaclesLG.Blur[PlayerPrefs.GetInt("FLY_GAME_LG")];
        BlurOBS = true;
        

    
    }
    public void FishEyeScreen()
    {
        slowAnimator.GetComponent<Text>().text = GetComponent<LgData>().obstaclesLG.Fish[PlayerPrefs.GetInt("FLY_GAME_LG")];
        fishEyeOBS = true;
    }
    public void ShakeScreen()
    {
        slowAnimator.GetComponent<Text>().text = GetComponent<LgData>().obstaclesLG.Shake[PlayerPrefs.GetInt("FLY_GAME_LG")];

        shakeOBS = true;
    }
    /// <summary>
    /// Effect sounds play only while soundOpen is set, which mirrors whether the effects volume is
    /// nonzero.
    /// </summary>
    public void PlatformTriggerSound()
    {
        if(soundOpen)
        platformSound.Play();
    }
    public void SlowMotionTriggerSound()
    {
        if(soundOpen)
        smSound.Play();
    }
    public void BoosterAdd()
    {
        // Progress is added only when the ship's height differs from the last counted landing. For
        // example, the seventh counted landing takes progress from 0.90 to about 1.05, which
        // yields one booster and leaves about 0.05.
        if (lastConnectPoint.y != ship.transform.position.y)
        {
            boosterFloat += 0.15f;
            lastConnectPoint = ship.transform.position;
        }
        if(boosterFloat >= 1)
        {
            boosterCount += 1;
            boosterFloat -= 1;
            boosterCountText.text = boosterCount.ToString();
        }
        boosterSlider1.value = boosterFloat;
        boosterSlider2.value = boosterFloat;
    }
    /// <summary>
    /// Clears partial progress only; boosters already earned are kept.
    /// </summary>
    public void ResetBooster()
    {
        boosterFloat = 0;
        boosterSlider1.value = boosterFloat;
        boosterSlider2.value = boosterFloat;
    }
    /// <summary>
    /// Uses the same score formula as Update. It stores the score as the high score only when it
    /// beats the saved one, then shows both values.
    /// </summary>
    public void GameOver()
    {
        _gameOverPanel.active = true;
        scoreLabel.text = "0";
        int score = ((System.Convert.ToInt32(maxScore) * _settings.scoreKa) - (45 * _settings.scoreKa));
        normalScoreText.text = score.ToString();
        if (PlayerPrefs.GetInt("FLY_GAME_HIGHSCORE") < score)
        {
            PlayerPrefs.SetInt("FLY_GAME_HIGHSCORE", score);
        }
        bestScoreText.text = PlayerPrefs.GetInt("FLY_GAME_HIGHSCORE").ToString();
    }
    public void RestartGame()
    {
        // Scenes are loaded by build index: 0 for restart and 1 for the other mode.
        Application.LoadLevel(0);
    }
    public void ParkurModu()
    {
        Application.LoadLevel(1);
    }
    public void infoButton()
    {
        // The info panel opens only while the game-over panel is hidden.
        if (!_gameOverPanel.active)
        {
            _infoPanel.active = true;
        }
    }
    public void infoClose()
    {
        _infoPanel.active = false;
    }
    public void GodModeOpen()
    {
        _GodMode.active = true;
        _infoPanel.active = false;
    }
    public void TuttorialOpen()
    {
        _tutorialPanel.active = true;
        _infoPanel.active = false;
    }
    public void TuttorialClose()
    {
        _tutorialPanel.active = false;
    }
    public void closeSettings()
    {
        _settingsPanel.active = false;
        _mainMenu.active = true;
    }
    public void OpenSettings()
    {
        _settingsPanel.active = true;
        _mainMenu.active = false;
    }
    public void OpenMainMenu()
    {
        Cameras.GetComponent<BlurOptimized>().enabled = true;
        mainMenu = true;
        _mainMenu.active = true;
        bottomBar.active = false;
        Cursor.visible = true;
    }
    public void MusicChanged(float sliderValue)
    {
        PlayerPrefs.SetFloat("FLY_GAME_SOUND", sliderValue);
        // When the reference is empty, the music source is looked up by the name Musicer gives its
        // object.
        if (MusicerG == null)
        {
            MusicerG = GameObject.Find("[MUSICER]").GetComponent<AudioSource>();
            MusicerG.volume = sliderValue;
        }
        else
            MusicerG.volume = sliderValue;
        // The muted icon shows only when both the music and effects sliders are at 0.
        if (FxSliderD.value == 0 && musicSliderD.value == 0)
        {
            soundicon.sprite = sound2icon; 
        }
        else
        {
            soundicon.sprite = sound1icon;
        }
        // A volume of 0 pauses the music. Otherwise, a nonzero playback time means the track was
        // paused midway and is resumed, while time 0 starts it from the beginning.
        if (sliderValue == 0)
        {
            MusicerG.Pause();
        }
        else
        {

            if (MusicerG.time != 0)
            {
                MusicerG.UnPause();
            }
            else
                MusicerG.Play();

        }
    }
    public void FxChanged(float sliderValue)
    {
        PlayerPrefs.SetFloat("FLY_GAME_FXSOUND", sliderValue);
        platformSound.volume = sliderValue;
        smSound.volume = sliderValue;
        // soundOpen tracks whether the effects volume is nonzero; PlatformTriggerSound and
        // SlowMotionTriggerSound check it.
        if (sliderValue == 0)
        {
            soundOpen = false;
        }
        else
        {
            soundOpen = true;
        }

        if (FxSliderD.value == 0 && musicSliderD.value == 0)
        {
            soundicon.sprite = sound2icon;
        }
        else
        {
            soundicon.sprite = sound1icon; 
        }
    }
    public void ChangeLeanguage(int index)
    {
        PlayerPrefs.SetInt("FLY_GAME_LG", index);
        // Rewrites every registered label in the new language immediately.
        gameObject.GetComponent<LgData>().ReLabel();
    }
    public void ChangedQualityLevel(int value)
    {
        PlayerPrefs.SetInt("FLY_GAME_QUALITY", value);
        // The dropdown index is used directly as the quality level, matching the order Start
        // filled.
        QualitySettings.SetQualityLevel(value);
    }
    public void ExitGame()
    {
        Application.Quit();
    }
}
