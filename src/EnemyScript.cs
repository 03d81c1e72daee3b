/*
 * Tracks a melee enemy's health, knockdown and shooting. Health starts at 200 in Awake. "HPunch"
 * and "HKick" triggers subtract playerHit through enemyDie, which updates the fill image and runs
 * death once health reaches zero. "Punch" and "Kick" triggers, "Spinner" collisions and MagicDeath
 * kill outright. Death sets the Animator "Death" bool, pushes the rigidbody, removes the minimap
 * marker and hides Surrender. Most paths schedule disable two seconds later to restore cameras and
 * time scale. The death flag guards the repeat checks that exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyScript : MonoBehaviour 
{
    public float forceImpact = 100f;
    public bool walk = true;
    public float enemySpeed = 50f;
    public Rigidbody rigi;
    public Animator anim;
    public Transform target;
    public Collider child;
    public float distancemin = 0.4f;
    public HulkAnimationStates hulkstates;
    public HumanAnimationStates humanStates;
    Animator hulkAnim;
    public PlayerScript player;
    public GameObject character;
    Animator humanAnim;
    public HumanScript human;
    public GameObject humanCharacter;
    public GameObject Punch;
    public GameObject kick;
    public bool death;
    public GameObject Surrender;
    public float distance;
    public float random;
    bool die;
    public float EnemyHealth;
    public GameObject Camerax;
    public GameObject MainCam;
    public GameObject playerCam;
    public int damagePerShot = 1;
    public float range = 100f;
    float timer;
    Ray shootRay;
    RaycastHit shootHit;
    int shootableMask;
    float effectsDisplayTime = 0.2f;
    public LineRenderer gunLine;
    public Light gunLight;
    public ParticleSystem gunParticles;
    AudioSource gunAudio;
    public Transform shootingPoint;
    public GameObject bullet;
    public GameObject bulletShooter;
    public float shootSpeed;
    public GameObject Cube;
    public GameObject healthCanvas;

    float startingHealth = 200;

    public float playerHit = 10f;

    void Awake()
    {
        EnemyHealth = startingHealth;

        if (healthCanvas)
        {
            // The fill image is expected at child 0 of child 0 of the canvas; at Awake it is 200 /
            // 200 = 1.
            healthCanvas.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = EnemyHealth / startingHealth;
        }
        
    }
    void Start()
    {
        anim = GetComponent<Animator>();
        rigi = GetComponent<Rigidbody>();
        
    }

    void Update()
    {
       
        // The canvas is re-shown or hidden every frame from the current health.
        if (EnemyHealth <= 0)
        {
            if (healthCanvas)
                healthCanvas.SetActive(false);
        }
        else
        {
            if (healthCanvas)
                healthCanvas.SetActive(true);
        }

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Besides killing, this switches to the Camerax view and slows time to 0.4. Invoke runs on
        // scaled time, so disable fires after 2 / 0.4 = 5 real seconds.
        if (collision.gameObject.tag == "Spinner" && !death)
        {
            rigi.AddForce(Vector3.up * forceImpact);
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            Surrender.SetActive(false);
            AudioManager._Instance.EnemyDeath();
            Invoke("disable", 2f);
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            // The player camera is looked up by the name "CameraX" at the moment of impact.
            playerCam = GameObject.Find("CameraX");
            playerCam.GetComponent<Camera>().enabled = false;
            playerCam.SetActive(false);
            Camerax.SetActive(true);
            Time.timeScale = .4f;
            Cube.SetActive(false);
            EnemyHealth = 0;
            death = true;
        }
    }

    public void MagicDeath()
    {
        // MagicDeath schedules no disable call, so the body stays non-kinematic and no camera or
        // time scale is changed.
        if (!death)
        {
            death = true;
            EnemyHealth = 0;
            rigi.AddForce(Vector3.up * forceImpact);
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            Surrender.SetActive(false);
            AudioManager._Instance.EnemyDeath();
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Debug.Log("eFFECT");

        }


    }
 
   
   
    void OnTriggerEnter(Collider col)
    {
        // Punch and Kick kill at once at any health and run even when death is already set,
        // scheduling disable again.
        if (col.gameObject.tag == "Punch")
        {
            rigi.AddForce(Vector3.up * forceImpact);
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            death = true;
            EnemyHealth = 0;
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
            Invoke("disable", 2f);
        }
        if (col.gameObject.tag == "Kick")
        {
            rigi.AddForce(character.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            death = true;
            EnemyHealth = 0;
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
            Invoke("disable", 2f);
        }
        // Each HPunch or HKick deals playerHit (10 by default), so a full 200 health takes 20
        // hits.
        if (col.gameObject.tag == "HPunch" && !death)
        {
           

            anim.Play("GotHit");
            enemyDie(playerHit);
            AudioManager._Instance.OnPlayerPunchSound();
        }
        if (col.gameObject.tag == "HKick" && !death)
        {
           
            anim.Play("GotHit");
            enemyDie(playerHit);
            AudioManager._Instance.OnPlayerKickSound();
        }


    }
    
    /// <summary>
    /// Enables the Punch collider so it can register hits; EnemyAttackOff turns it off again.
    /// </summary>
    public void EnemyAttack()
    {
        Punch.GetComponent<Collider>().enabled = true;
    }
    public void EnemyAttackOff()
    {
        Punch.GetComponent<Collider>().enabled = false;
    }
    

    public void enemyDie(float amount)
    {
        // Health can go below zero; the fill is a plain ratio, for example 190 / 200 = 0.95 after
        // one default hit.
        EnemyHealth -= amount;
        if (healthCanvas)
            healthCanvas.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount = EnemyHealth / startingHealth;

        if (EnemyHealth <= 0 && !death)
        {
            // The knockback follows the target's forward direction.
            rigi.AddForce(target.transform.forward * forceImpact);
            anim.SetBool("Death", true);
            AudioManager._Instance.EnemyDeath();
            death = true;
            GetComponent<bl_MiniMapItem>().DestroyItem(die);
            Surrender.SetActive(false);
            
            if (healthCanvas)
            healthCanvas.SetActive(false);

            if (Cube)
                Cube.SetActive(false);
            Invoke("disable", 2f);
        }
    }

    /// <summary>
    /// Undoes the Spinner camera swap and slow motion, then freezes the body and turns off its
    /// BoxCollider.
    /// </summary>
    void disable()
    {
        Camerax.SetActive(false);
        MainCam.SetActive(true);
        rigi.isKinematic = true;
        Time.timeScale = 1;
        if (gameObject.GetComponent<BoxCollider>())
        {
            gameObject.GetComponent<BoxCollider>().enabled = false;
        }
           
    }

    public void FinalShoot()
    {
        // Shoot already schedules DisableEffects at 0.5 s, so this extra 0.2 s call turns the
        // light off sooner.
        Shoot();
        Invoke("DisableEffects", effectsDisplayTime);

    }

    public void Shoot()
    {
        // Stopping before playing restarts the particle burst from the beginning on each shot.
        gunParticles.Stop();
        gunParticles.Play();
        gunLight.enabled = true;
        GameObject obj = Instantiate(bullet, bulletShooter.transform.position, bulletShooter.transform.rotation);
        // Pushes the spawned bullet along the shooter's forward with a force of shootSpeed.
        obj.GetComponent<Rigidbody>().AddForce(bulletShooter.transform.forward * shootSpeed);
        AudioManager._Instance.OnShootingSound();
        Invoke("DisableEffects", 0.5f);
    }
    public void DisableEffects()
    {
        gunLight.enabled = false;
    }
}
