/*
 * Reacts to hits from colliders tagged "Punch", "Kick" or "Spinner" by playing particles, turning
 * mat black and pushing the rigidbody, then hides the object after three seconds and restores
 * mat's colour. Start must run first, since the hit handlers use the components and colour it
 * caches.
 */
using UnityEngine;

public class ForceImpact : MonoBehaviour
{

    ParticleSystem par;
    Rigidbody rigi;
    public Transform target;
    public GameObject mat;
    public HulkAnimationStates hulkstates;
    private Animator hulkAnim;
    public PlayerScript player;
    public GameObject character;
    private Color carColor;
    public float force = 100f;
    public float UpForce = 100f;


    // Use this for initialization
    void Start()
    {
        character = GameObject.FindGameObjectWithTag("Player");
        rigi = GetComponent<Rigidbody>();
        par = GetComponent<ParticleSystem>();
        // Caches mat's colour before any hit blackens it, so Destroy can put it back.
        carColor = mat.GetComponent<Renderer>().material.color;
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void OnTriggerEnter(Collider col)
    {
        if(col.gameObject.tag == "Punch")
        {
            par.Play();
            mat.GetComponent<Renderer>().material.color = Color.black;
            rigi.AddForce(Vector3.up * UpForce);
            // The push follows the facing of the object tagged "Player", not the direction of the
            // hitting collider.
            rigi.AddForce(character.transform.forward * force);
            // Invoke finds Destroy by its string name, so renaming that method silently stops the
            // reset.
            Invoke("Destroy", 3f);
        }
        else if(col.gameObject.tag == "Kick")
        {
            par.Play();
            mat.GetComponent<Renderer>().material.color = Color.black;
            rigi.AddForce(Vector3.up * UpForce);
            rigi.AddForce(character.transform.forward * force);
            Invoke("Destroy", 3f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Spinner")
        {
            par.Play();
            mat.GetComponent<Renderer>().material.color = Color.black;
            rigi.AddForce(Vector3.up * UpForce);
            // A one-off turn of 7 degrees per second times this frame's delta, about 0.12 degrees
            // at 60 fps.
            transform.Rotate(7.0f * Time.deltaTime, 0.0f, 0.0f);
            Invoke("Destroy", 3f);
        }
    }

    void Destroy()
    {
        // Deactivates instead of destroying, so the object and its restored colour can be reused.
        gameObject.SetActive(false);
        mat.GetComponent<Renderer>().material.color = carColor;
        
    }
}
