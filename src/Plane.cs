/*
 * Each platform picks a normal or bouncing type at random and recycles itself forward. Once it is
 * more than 250 units from the player and behind it in z, it moves past GameController's lastPlane
 * and advances lastPlane and lastindex. Big platforms hide their first two children and throw the
 * player up with bigCubeForce on contact. Above displayed scores of 4000 and 10000, a recycled
 * platform grows or starts sliding sideways.
 */
using UnityEngine;

public class Plane : MonoBehaviour
{
    GameObject player;
    GameController _gm;
    public Material mat1, mat2;
    public typer planeType;
    public float maxX, minx;
    public bool right = false, left = true;
    public bool movement;
    GameObject jumperer, slowMotion;
    public enum typer
    {
        normal,
        big,
    }
    // Use this for initialization
    void Start()
    {
        player = GameObject.Find("Game_Player");
        _gm = GameObject.Find("--------GameController-------").GetComponent<GameController>();
        // Range(0, 100) yields 0 to 99. The multiples of 7 among them are 0, 7, ..., 98, which is
        // 15 values, so about 15% of platforms are big.
        if (Random.Range(0, 100) % 7 == 0)
        {
            gameObject.GetComponent<Renderer>().material = mat2;
            planeType = typer.big;
            transform.GetChild(0).gameObject.active = false;
            transform.GetChild(1).gameObject.active = false;
        }
        else
        {
            gameObject.GetComponent<Renderer>().material = mat1;
            planeType = typer.normal;
        }



    }

    // Update is called once per frame
    void Update()
    {
        if (Vector3.Distance(transform.position, player.transform.position) > 250)
        {
            // Only platforms the player has passed are moved; distant ones ahead stay put.
            if (player.transform.position.z > transform.position.z)
            {

                // The new x is a random whole number from 19 below to 18 above the last platform's
                // x. Height is 42 plus 3 per index and depth is 12 per index, so lastindex 40
                // gives y 162, z 480.
                transform.position = new Vector3(Random.Range((int)(_gm.lastPlane.x - 19), (int)(_gm.lastPlane.x + 19)), 42 + (_gm.lastindex * 3), _gm.lastindex * 12);
                _gm.lastPlane = transform.position;
                _gm.lastindex += 1;
                // ReCreated runs after the move so its slide limits are centred 15 either side of
                // the new x.
                ReCreated();
                if (planeType == typer.normal)
                {
                    transform.GetChild(0).gameObject.active = true;
                }
                else
                {
                    transform.GetChild(0).gameObject.active = false;
                    transform.GetChild(1).gameObject.active = false;
                }

            }
        }
        if (movement)
        {
            // Slides 3 units per second along its local x axis and reverses on passing minx or
            // maxX.
            if (left)
            {
                transform.Translate(Vector3.left * Time.deltaTime * 3);
                if (minx > transform.position.x)
                {
                    left = false;
                    right = true;
                }
            }
            else if (right)
            {
                transform.Translate(Vector3.right * Time.deltaTime * 3);
                if (maxX < transform.position.x)
                {
                    right = false;
                    left = true;
                }
            }
        }


    }
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Player" && planeType == typer.big)
        {
            other.gameObject.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            other.gameObject.GetComponent<Rigidbody>().AddForce(Vector3.up * _gm._settings.bigCubeForce);
        }
    }
    void ReCreated()
    {
        minx = this.gameObject.transform.position.x - 15;
        maxX = this.gameObject.transform.position.x + 15;
        // Convert.ToInt32 requires the score label to hold a plain integer string.
        if (System.Convert.ToInt32(_gm.scoreLabel.text) > 4000)
        {
            Debug.Log("Denem");
            // Nothing here restores the scale, so a grown platform keeps this size.
            transform.localScale = new Vector3(5, 0.5f, 5);

        }

        // Unlike Start, this branch leaves the children alone; Update sets them right after from
        // the new type.
        if (Random.Range(0, 100) % 7 == 0)
        {
            gameObject.GetComponent<Renderer>().material = mat2;
            planeType = typer.big;
        }
        else
        {
            gameObject.GetComponent<Renderer>().material = mat1;
            planeType = typer.normal;
        }
        if (System.Convert.ToInt32(_gm.scoreLabel.text) > 10000)
        {
            // Once set, movement stays on for this platform.
            movement = true;
        }

    }
}
