/*
 * Keeps one persistent music player named [MUSICER] and binds the scene's SoundClicker button to a
 * mute toggle. After a scene load the old button is gone, so Update finds the new button, adds the
 * listener again, finds GameController again and reapplies the stored settings. The toggle treats
 * a music volume of 0 as muted. It switches music and effects volumes between 0 and 1 together,
 * updating GameController's sliders, icon and soundOpen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Musicer : MonoBehaviour
{
    GameController _gm;
    public Button btn;
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        // GameController.MusicChanged looks this object up by this name.
        gameObject.name = "[MUSICER]";
        _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
        btn = GameObject.Find("SoundClicker").GetComponent<Button>();
        btn.onClick.AddListener(SoundOpenClose);
        Controller();
        gameObject.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("FLY_GAME_SOUND");
    }
    void Update()
    {
        // A destroyed Unity object compares equal to null, so this detects that the previous
        // scene's button was unloaded.
        if (btn == null)
        {
            btn = GameObject.Find("SoundClicker").GetComponent<Button>();
            btn.onClick.AddListener(SoundOpenClose);
            _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
            Controller();
        }

    }
    public void SoundOpenClose()
    {
        if (PlayerPrefs.GetFloat("FLY_GAME_SOUND") == 0)
        {
            PlayerPrefs.SetFloat("FLY_GAME_SOUND", 1);
            PlayerPrefs.SetFloat("FLY_GAME_FXSOUND", 1);
            _gm.soundOpen = true;
            _gm.soundicon.sprite = _gm.sound1icon;
            _gm.musicSliderD.value = 1;
            _gm.FxSliderD.value = 1;
            // A nonzero playback time means the track was paused midway, so it resumes instead of
            // restarting.
            if (gameObject.GetComponent<AudioSource>().time != 0)
            {
                gameObject.GetComponent<AudioSource>().UnPause();
            }
            else
                gameObject.GetComponent<AudioSource>().Play();
        }
        else
        {
            PlayerPrefs.SetFloat("FLY_GAME_SOUND", 0);
            PlayerPrefs.SetFloat("FLY_GAME_FXSOUND", 0);
            _gm.musicSliderD.value = 0;
            _gm.FxSliderD.value = 0;
            _gm.soundicon.sprite = _gm.sound2icon;
            _gm.soundOpen = false;
            gameObject.GetComponent<AudioSource>().Pause();
        }
    }
    /// <summary>
    /// Applies the stored settings without changing them. It pauses or resumes the music, picks the
    /// icon, and sets soundOpen from the effects volume.
    /// </summary>
    public void Controller()
    {
        if (PlayerPrefs.GetFloat("FLY_GAME_SOUND") == 0)
        {
            gameObject.GetComponent<AudioSource>().Pause();
        }
        else
        {
            if (gameObject.GetComponent<AudioSource>().time != 0)
            {
                gameObject.GetComponent<AudioSource>().UnPause();
            }
            else
                gameObject.GetComponent<AudioSource>().Play();
        }

        if (PlayerPrefs.GetFloat("FLY_GAME_SOUND") == 0 && PlayerPrefs.GetFloat("FLY_GAME_FXSOUND") == 0)
        {
            _gm.soundicon.sprite = _gm.sound2icon;
        }
        else
        {
            _gm.soundicon.sprite = _gm.sound1icon;
        }

        if (PlayerPrefs.GetFloat("FLY_GAME_FXSOUND") != 0)
        {
            _gm.soundOpen = true;
        }
        else
        {
            _gm.soundOpen = false;
        }
    }
}
