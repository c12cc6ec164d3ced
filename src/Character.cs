/*
 * Drives the player body from input each frame. The horizontal axis turns it with torque, and the
 * vertical axis sets forward speed while keeping the current vertical speed. Space jumps only
 * while jump is set by touching a Plane-tagged object, and E spends a booster for an upward push.
 * Collisions feed GameController's booster meter, and falling faster than 100 while airborne ends
 * the game.
 */
using UnityEngine;

public class Character : MonoBehaviour {
    public bool jump;
    float timer;
    GameController _gm;
    public string lastPanelName;
    GameObject shadow;
    float boosterTime;
    bool boosterTimerOn;
    float boosterClickTimer;
    public Vector3 lastConPoint;
	// Use this for initialization
	void Start () {
        _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
        // The shadow must stay the fifth child, index 4, in the hierarchy.
        shadow = transform.GetChild(4).gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	    if(boosterTimerOn)
        {
            // The timer restarts at 3 seconds on each contact and counts only while touching,
            // since leaving a collider stops it. The meter therefore resets only after resting on
            // one surface for more than three seconds.
            if(boosterTime < 0)
            {
                _gm.ResetBooster();
                boosterTimerOn = false;
            }
            else
            {
                boosterTime -= Time.deltaTime;
            }
        }    
        if(Input.GetKeyDown(KeyCode.Space) && jump)
        {
            this.GetComponent<Rigidbody>().AddForce(Vector3.up * _gm._settings.jumpForce);
        }
        if(jump == false)
        {
            if(this.GetComponent<Rigidbody>().velocity.y < -100){
                _gm.GameOver();
            }
        }
        this.GetComponent<Rigidbody>().AddTorque(Vector3.up * Input.GetAxis("Horizontal") * _gm._settings.rotateSpeed * Time.deltaTime, ForceMode.VelocityChange);

        Vector3 moveVec = Input.GetAxis("Vertical") * transform.forward * _gm._settings.moveSpeed;
        this.GetComponent<Rigidbody>().velocity = new Vector3(moveVec.x,this.GetComponent<Rigidbody>().velocity.y,moveVec.z);
        RaycastHit hit;
        if (Physics.Raycast(this.transform.position, -Vector3.up, out hit))
        {
            shadow.active = true;
            shadow.transform.position = new Vector3(hit.point.x, hit.point.y + 0.01f, hit.point.z);
        }
        else
        {
            shadow.active = false;
        }
        // boosterClickTimer is a one-second cooldown. It is set to 1, counts down below, and is
        // clamped back to exactly 0 so this equality test can pass again.
        if(Input.GetKeyDown(KeyCode.E) && _gm.boosterCount != 0 && boosterClickTimer == 0)
        {
            boosterClickTimer = 1f;
            _gm.boosterCount -= 1;
            _gm.boosterCountText.text = _gm.boosterCount.ToString();
            this.GetComponent<Rigidbody>().AddForce(Vector3.up * _gm._settings.boosterJumpForce);
        }
        if(boosterClickTimer > 0)
        {
            boosterClickTimer -= Time.deltaTime;
        }
        else if(boosterClickTimer <= 0)
        {
            boosterClickTimer = 0;
        }

    }
    void OnCollisionEnter(Collision a)
    {
        boosterTimerOn = true;
        boosterTime = 3f;
        Debug.Log(lastPanelName + a.collider.gameObject.name);
        // lastPanelName holds the name of the last collider left. Landing back on the same object
        // resets the meter instead of adding progress.
        if (lastPanelName == a.collider.gameObject.name)
        {
            
            _gm.ResetBooster();
        }
        else
        {
            _gm.BoosterAdd();
        }

        _gm.PlatformTriggerSound();
        if (a.gameObject.tag == "Plane")
        {
            jump = true;
        }
    }
    void OnCollisionExit(Collision a)
    {
        boosterTimerOn = false;
        lastPanelName = a.collider.gameObject.name;
        if (a.gameObject.tag == "Plane")
        {
            jump = false;
        }
    }
}
