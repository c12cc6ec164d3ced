/*
 * Bounces the player upward on contact. In both cases the player's velocity is first zeroed, so
 * the push does not depend on fall speed. A normal cube reacts on trigger entry with miniCubeForce
 * and then deactivates itself. A big cube reacts on collision with bigCubeForce and stays active.
 */
using UnityEngine;

public class Cuber : MonoBehaviour {
    public typeCube cubers;
    public GameController _gm;
    public enum typeCube
    {
        normal,
        big
    }
    // Use this for initialization
	void Start () {
        _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
	}
	
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && cubers == typeCube.normal)
        {
            other.GetComponent<Rigidbody>().velocity = new Vector3(0,0,0);
            other.GetComponent<Rigidbody>().AddForce(Vector3.up * _gm._settings.miniCubeForce);
            this.gameObject.active = false;
        }
    }
    void OnCollisionEnter(Collision a)
    {
        if(a.gameObject.tag == "Player" && cubers == typeCube.big)
        {
            a.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            a.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * _gm._settings.bigCubeForce);
        }
    }
}
