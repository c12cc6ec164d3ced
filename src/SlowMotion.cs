/*
 * Pickup trigger that plays a sound on any contact. When the player enters, it applies one
 * randomly chosen time or screen effect through the game controller, then deactivates itself so it
 * fires only once.
 */
using UnityEngine;

public class SlowMotion : MonoBehaviour
{
    private GameController _gm;
    private void Start()
    {
        _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        _gm.SlowMotionTriggerSound();
        if(other.gameObject.tag == "Player")
        {
            // The integer Range excludes its maximum, so value is 0 to 3 and each of the four
            // effects is equally likely.
            int value = UnityEngine.Random.Range(0,4);
            if(value == 0)
            {
                _gm.SlowMotion();
            }
            else if (value == 1)
            {
                _gm.FishEyeScreen();
            }
            else if (value == 2)
            {
                _gm.BlurScreen();
            }
            else if (value == 3)
            {
                _gm.ShakeScreen();
            }
            this.gameObject.active = false;
        }
    }
}
