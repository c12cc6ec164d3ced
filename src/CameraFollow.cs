/*
 * Each frame, keeps this object's x and z and sets its height 55 units below the target's.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
    public GameObject target;
    float timer;
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        transform.position = new Vector3(transform.position.x, target.transform.position.y - 55f, transform.position.z);
	}
    void FixedUpdate()
    {
        
    }
}
