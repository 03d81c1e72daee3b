/*
 * Reacts to a trigger tagged "HPunch" or "HKick", or a collision with a "Spinner"-tagged object,
 * by setting the animator's "Fall" bool and pushing the Rigidbody. It then deactivates itself two
 * seconds later. Every hit reads the player object and the Rigidbody cached in Start.
 */
using UnityEngine;

public class CivilianForceImpact : MonoBehaviour {
    Rigidbody rigi;
    public GameObject target;
    Animator hulkAnim;
    public PlayerScript player;
    public GameObject character;
    public Animator anim;
    public float force = 100f;
    // Use this for initialization
    void Start () {
        // This replaces any target assigned in the inspector; FindGameObjectWithTag returns null
        // if no object is tagged "Player".
        target = GameObject.FindGameObjectWithTag("Player");
        rigi = GetComponent<Rigidbody>();
          
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "HPunch")
        {
            anim.SetBool("Fall", true);

            // The push follows the player's facing, not the line from hitter to civilian, so
            // civilians fly the way the player looks.
            rigi.AddForce(target.transform.forward * force);
            // Invoked by name, so renaming Deactivate breaks this silently; each further hit
            // schedules another call.
            Invoke("Deactivate", 2f);
        }
        else if (col.gameObject.tag == "HKick")
        {
            anim.SetBool("Fall", true);

            rigi.AddForce(target.transform.forward * force);
            Invoke("Deactivate", 2f);
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Spinner")
        {
            anim.SetBool("Fall", true);
             
            rigi.AddForce(target.transform.forward * force);
            Invoke("Deactivate", 2f);
        }
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
