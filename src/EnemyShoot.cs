/*
 * While the Player stays inside this trigger and the enemy is not dead, the script faces the
 * player and runs toward captain. It switches to "Shoot" once within distancemin. Update re-finds
 * the Player by tag every frame, and OnTriggerStay reads that reference. Start fetches the parent
 * NavMeshAgent and NavFollow.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyShoot : MonoBehaviour {


    
    public Animator anim;
    public NavMeshAgent nav;

    public NavFollow navFollow;
    public Transform enemy;
    public float speed = 10f;
    public float distancemin = 1f;
    public GameObject player;
    public float distance;
    public EnemyScript enemyScript;
    public float random;
    public GunShoot gunShoot;
    public GameObject playerCam;
    public GameObject mainCam;
    public GameObject captain;
   
    public CharacterController cc;
    
    void Start()
    {

        nav = GetComponentInParent<NavMeshAgent>();
        navFollow = GetComponentInParent<NavFollow>();
    }

    void Update()
    {
        player = GameObject.FindGameObjectWithTag("Player");
    }

    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player" && !enemyScript.death)
        {
            
            // Distance is measured to the player, but Move steps toward captain.
            distance = Vector3.Distance(enemy.position, player.transform.position);
            anim.SetBool("Run", true);
            Move();
            enemy.LookAt(player.transform.position);
           
                // Move has just run, so here the enemy only stops running and starts shooting.
                if (distance < distancemin && !enemyScript.death)
                {
                    anim.SetBool("Run", false);
                    enemy.LookAt(player.transform.position);
                    anim.SetBool("Shoot", true);
                }
         
        }
    }

    public void Move()
    {
            // Movement happens only while the CharacterController reports it is grounded.
            if (distance > distancemin && cc.isGrounded  )
            {
                anim.SetBool("Shoot", false);
                // At the default speed of 10 and 50 frames per second, each step is 0.2 units.
                float step = speed * Time.deltaTime;
                enemy.position = Vector3.MoveTowards(enemy.position, captain.transform.position, step);
              
            }
    }
    void punch()
    {
        anim.SetTrigger("Punch");
    }
}
