/*
 * Drives a ranged enemy that picks the nearest object under any tag in TargetTag within Distance,
 * turns toward it and fires when roughly facing it. It then chases or stops relative to the last
 * picked target using the NavMeshAgent and the Animator bools. Update runs in this order: aim or
 * search, move or attack, one-time death handling, then the health bar. Damage lowers Health and
 * briefly sets "Hit". Start must run first, since it caches the components and records TotalHealth
 * for the bar.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour {
    public string[] TargetTag = new string[]{"Player"};
    public float Distance = 1000f;
    /// <summary>
    /// Weapon slot passed to LaunchWeapon; it is chosen at random whenever a nearer candidate is
    /// found during the search.
    /// </summary>
    int indexWeapon;
    GameObject target;
    Transform lastTarget;
    WeaponController weapon;
    /// <summary>
    /// Time.time when the current target was picked; the target is dropped 3 seconds later so the
    /// search runs again.
    /// </summary>
    float timeAIattack;
    public NavMeshAgent mynavagt;
    Animator anim;
    bool isdead;
    public SpriteRenderer HealthSpirte;
    AudioSource audiosource;
    public AudioClip SpawnSound;
    public AudioClip WalkSound;
    public AudioClip FireSound;
    public AudioClip HurtSound;
    public AudioClip DeadSound;
    public GameObject deadCharacter;
    public int Health;
    /// <summary>
    /// Health as it was at Start, used as the full-bar value.
    /// </summary>
    int TotalHealth;
    public bool type2;
    void Start() {
        if (!audiosource) { audiosource = GetComponent<AudioSource>(); }
        weapon = GetComponentInChildren<WeaponController>();
        mynavagt = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        TotalHealth = Health;
        // Hides the first child after 2 seconds.
        Invoke("OffRing", 2);
    }
    void Update() {
        if (target) {
            lastTarget = target.transform;
            Vector3 direction = (target.transform.position - transform.position).normalized;
            Quaternion lookRotation = Quaternion.LookRotation(target.transform.position - transform.position);
            transform.rotation = Quaternion.Lerp(transform.rotation, lookRotation, Time.deltaTime * 3f);
            // A dot product above 0.9 between unit vectors means the enemy faces within about 25.8
            // degrees of the target, so it fires only once the gradual Lerp turn has nearly
            // finished.
            float dotProduct = Vector3.Dot(direction, transform.forward);
            if (dotProduct > 0.9f) {
                if (weapon)
                    if (Health > 0) {
                        weapon.LaunchWeapon(indexWeapon);
                    }
            }
            // Dropping the target after 3 seconds lets a nearer object take over on the next
            // frame.
            if (Time.time > timeAIattack + 3f) {
                target = null;
            }
        } else {
            // MinDist starts at Distance, so objects farther than Distance are never picked. It
            // starts once for all tags, so the nearest object under any tag wins.
            float MinDist = Distance;
            for (int i = 0; i < TargetTag.Length; i++) {
                if (GameObject.FindGameObjectsWithTag(TargetTag[i]).Length > 0) {
                    var t = GameObject.FindGameObjectsWithTag(TargetTag[i]);
                    for (int n = 0; n < t.Length; n++) {
                        float dist = Vector3.Distance(t[n].transform.position, this.transform.position);
                        if (MinDist > dist) {
                            MinDist = dist;
                            target = t[n];
                            // The integer Random.Range excludes its upper bound, so with 3 weapons
                            // it gives 0, 1 or 2.
                            if (weapon) { indexWeapon = UnityEngine.Random.Range(0, weapon.WeaponLists.Length); }
                            timeAIattack = Time.time;
                        }
                    }
                }
            }
        }
        // lastTarget keeps the last target after target is cleared, so chasing and attacking
        // continue toward it.
        if (lastTarget != null) {
            float targetDistance = Vector3.Distance(lastTarget.position, this.transform.position);
            // A target is only picked within Distance, so this branch runs once the remembered
            // target has moved away; the agent chases it.
            if (targetDistance > Distance) {
                mynavagt.enabled = true;
                mynavagt.destination = lastTarget.position;
                anim.SetBool("Attack", false);
                anim.SetBool("Run", true);
                anim.SetBool("Idle", false);
                if (Health > 0) {
                    weapon.LaunchWeapon(indexWeapon);
                }
                // type2 enemies also fire slot 1 on top of the chosen slot.
                if (type2) {
                    weapon.LaunchWeapon(1);
                }
            }
            if (targetDistance < Distance) {
                mynavagt.enabled = false;
                // Clearing target here makes the next frame search again while the enemy stands
                // and attacks.
                target = null;
                anim.SetBool("Attack", true);
                anim.SetBool("Run", false);
                anim.SetBool("Idle", false);
                if (Health > 0) {
                    weapon.LaunchWeapon(indexWeapon);
                }
                if (type2) {
                    weapon.LaunchWeapon(1);
                }
            }
            transform.LookAt(lastTarget.position);
            // isdead makes this run once. It sits inside the lastTarget check, so it runs only
            // after a target has been seen. "Dead" is cleared after 0.1 s, and the object is
            // hidden.
            if (Health <= 0 && !isdead) {
                anim.SetBool("Dead", true);
                Invoke("DeadFalse", 0.1f);
                Instantiate(deadCharacter, this.transform.position, this.transform.rotation);
                Invoke("DestroyComp", .1f);
                isdead = true;
                Constants._killRobot ++;
            }
        }
        // Width scales linearly from 2 at full health; for example, with TotalHealth 100 and
        // Health 25 the width is 2 / 100 * 25 = 0.5.
        HealthSpirte.size = new Vector2(2f / TotalHealth * Health, .5f);
    }
    public void Damage(int damage) {
        // Hits are ignored once Health reaches zero or below.
        if (Health > 0) {
            anim.SetBool("Hit", true);
            Health -= damage;
            Invoke("HitFalse", .1f);
        }
    }
    void HitFalse() {
        anim.SetBool("Hit", false);
    }
    void DeadFalse() {
        anim.SetBool("Dead", false);
    }
    void DestroyComp() {
        CancelInvoke("DestroyComp");
        // Removes the minimap marker, then deactivates rather than destroys the object.
        GetComponent<bl_MiniMapItem>().DestroyItem(true);
        gameObject.SetActive(false);
    }
    void OffRing() {
        CancelInvoke("OffRing");
        transform.GetChild(0).gameObject.SetActive(false);
    }
}
