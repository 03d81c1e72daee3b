// The example: it does Unity's part for the game's scripts. It builds one small scene, runs frames,
// delivers the events a player would cause, and prints job by job what the scripts computed.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;

// Each call runs Math.Round(seconds / 0.02) frames of 0.02 s, so Run(0.5f) is 25 frames and
// Run(4.9f) is 245. It counts frames, so while Time.timeScale is below 1, Time.time advances less
// than the seconds asked.
void Run(float seconds) { for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Host.Step(0.02f); }
var line = "";
// Printed lines are built in two halves. The first reading is stored in line before more frames
// run, and Say prints it with the later reading, then empties line for the next job.
void Say(string text) { Console.WriteLine(line + text); line = ""; }
// The event goes by SendMessage to every script on the target's object. Each script that has
// OnTriggerEnter receives the other collider as its one argument.
void Enter(Component target, Collider other) => target.gameObject.SendMessage("OnTriggerEnter", other);
// A null or destroyed object tests false through Object's bool conversion. Otherwise activity is
// checked up through the parents, so a child of a hidden object also shows as hidden.
string Shown(GameObject g) => !g ? "destroyed" : g.activeInHierarchy ? "shown" : "hidden";

Scene.Floor();
var hero = Scene.Hero(new Vector3(0, 1, 0));
var heroAnim = hero.GetComponent<Animator>();
var body = hero.GetComponent<CharacterController>();
Collider hPunch = Scene.Limb(hero, "HPunch"), hKick = Scene.Limb(hero, "HKick"), punch = Scene.Limb(hero, "Punch");
var spinner = new Collision { gameObject = Scene.Limb(hero, "Spinner").gameObject };
Scene.Audio();
var playerCam = Scene.PlayerCamera();
var coin = Scene.Coin(new Vector3(3, 1, 3));
var car = Scene.Car(new Vector3(6, 0.5f, 0));
var civilian = Scene.Civilian(new Vector3(-6, 1, 0));
var robot = Scene.Robot(new Vector3(0, 1, 12));
robot.Distance = 15;
var brawler = Scene.Brawler(new Vector3(-30, 1, 30), hero, playerCam);
var puncher = Scene.Brawler(new Vector3(-40, 1, 30), hero, playerCam);
var spun = Scene.Brawler(new Vector3(-50, 1, 30), hero, playerCam);
var mage = Scene.Brawler(new Vector3(-60, 1, 30), hero, playerCam);
var gunner = Scene.Brawler(new Vector3(30, 1, 30), hero, playerCam);
var close = Scene.TaskPanel();
// The first frame runs every script's Awake and Start, so AudioManager._Instance is set before any
// event below is delivered.
Run(0.02f);

// Axis values hold until set again, so Vertical stays at 1 for all 25 frames of the half second.
Input.Set("Vertical", 1);
Run(0.5f);
Input.Set("Vertical", 0);
Input.Set("Jump", 1);
line = $"1 walked to {hero.transform.position}; ";
Run(0.1f);
Input.Set("Jump", 0);
line += $"jumped to y {hero.transform.position.y:F2}; ";
Run(1);
Say($"landed at {hero.transform.position}, grounded {body.isGrounded}");

hero.GetComponent<FPSWalker>().enabled = false; // no gravity in flight
var up = hero.GetComponent<FlyUpScript>();
// The press and release handlers are called directly with no event data. The flag is read once
// while the press holds and again just after the release.
up.buttonpress(null);
Run(2);
line = $"2 fly up 2 s: y {hero.transform.position.y:F2}, FlyUpword {heroAnim.GetBool("FlyUpword")}; ";
up.buttonpressN(null);
Say($"released: FlyUpword {heroAnim.GetBool("FlyUpword")}");
var down = hero.GetComponent<FlyDown>();
down.buttonpress(null);
Run(2.5f);
line = $"3 fly down 2.5 s: y {hero.transform.position.y:F2}, FlyDownword {heroAnim.GetBool("FlyDownword")}; ";
down.buttonpressN(null);
hero.GetComponent<FPSWalker>().enabled = true;
Run(2);
Say($"released: FlyDownword {heroAnim.GetBool("FlyDownword")}, walker landed at y {hero.transform.position.y:F2}");

// The coin gets two triggers in turn, first from an HPunch limb and then from the hero's
// CharacterController, and the shared count is read after each.
Enter(coin, hPunch);
line = $"4 coins {Constants._coinsCount} after an HPunch, ";
Enter(coin, body);
// GetChild(0) is the CoinMesh, since children come in the order made and Scene.Coin makes the mesh
// before the Sparkle.
line += $"{Constants._coinsCount} after the Player: collider on {coin.GetComponent<BoxCollider>().enabled}, mesh {Shown(coin.transform.GetChild(0).gameObject)}, particle {Shown(coin.objParticle)}; ";
Run(3);
Say($"3 s later {Shown(coin.gameObject)}");

// The Material is fetched once and kept, so later prints show changes made to that same object.
var paint = car.mat.GetComponent<Renderer>().material;
Enter(car, punch);
line = $"5 car punched: velocity {car.GetComponent<Rigidbody>().velocity}, {paint.color}, particles {car.GetComponent<ParticleSystem>().isPlaying}; ";
Run(3);
Say($"3 s later {Shown(car.gameObject)}, {paint.color}");
// The car is reactivated so its scripts run in frames again before the spinner collision is
// delivered.
car.gameObject.SetActive(true);
car.gameObject.SendMessage("OnCollisionEnter", spinner);
line = $"  spinner: {paint.color}, facing {car.transform.forward}; ";
Run(3);
Say($"3 s later {Shown(car.gameObject)}");

Enter(civilian, hPunch);
line = $"6 civilian hit: Fall {civilian.anim.GetBool("Fall")}, velocity {civilian.GetComponent<Rigidbody>().velocity}; ";
Run(2);
Say($"2 s later {Shown(civilian.gameObject)}");

var robotAnim = robot.GetComponent<Animator>();
var agent = robot.GetComponent<NavMeshAgent>();
string RobotState() => $"hero at {hero.transform.position}: Attack {robotAnim.GetBool("Attack")}, Run {robotAnim.GetBool("Run")}, agent on {agent.enabled}";
// The Missile prefab sits under an inactive holder, so only copies made in play are counted.
// GetChild(0) is the Ring, the robot's first child.
Say($"7 robot {RobotState()}, facing {robot.transform.forward}, missiles {GameObject.FindGameObjectsWithTag("Missile").Length}, ring {Shown(robot.transform.GetChild(0).gameObject)}");
// The hero backs away for 1.5 s, which is 75 frames, before the robot's flags and destination are
// read again.
Input.Set("Vertical", -1);
Run(1.5f);
Input.Set("Vertical", 0);
Say($"  {RobotState()}, destination {agent.destination}");
robot.Damage(40);
// One frame runs after each Damage call so that per-frame code and due Invoke calls act before the
// reads.
Run(0.02f);
line = $"  Damage(40): Hit {robotAnim.GetBool("Hit")}, health {robot.Health}, bar {robot.HealthSpirte.size.x:F2} wide; ";
robot.Damage(60);
Run(0.02f);
line += $"Damage(60): Dead {robotAnim.GetBool("Dead")}, kills {Constants._killRobot}, bodies {GameObject.FindGameObjectsWithTag("Wreck").Length}; ";
Run(0.2f);
Say($"0.2 s later {Shown(robot.gameObject)}, icon {Shown(robot.GetComponent<bl_MiniMapItem>().Icon)}");

Enter(brawler, hPunch);
Enter(brawler, hKick);
line = $"8 brawler hit: health {brawler.EnemyHealth}, GotHit {brawler.anim.GetCurrentAnimatorStateInfo(0).IsName("GotHit")}; ";
brawler.gameObject.SendMessage("EnemyAttack");
line += $"EnemyAttack: Punch collider on {brawler.Punch.GetComponent<Collider>().enabled}, ";
brawler.gameObject.SendMessage("EnemyAttackOff");
Say($"EnemyAttackOff: {brawler.Punch.GetComponent<Collider>().enabled}");
// Together with the hit and the kick above, this makes 20 trigger hits in all.
for (int i = 0; i < 18; i++) Enter(brawler, hPunch);
line = $"  18 more: health {brawler.EnemyHealth}, Death {brawler.anim.GetBool("Death")}, Surrender {Shown(brawler.Surrender)}, canvas {Shown(brawler.healthCanvas)}, Cube {Shown(brawler.Cube)}; ";
Run(2);
Say($"2 s later icon {Shown(brawler.GetComponent<bl_MiniMapItem>().Icon)}, Camerax {Shown(brawler.Camerax)}, MainCam {Shown(brawler.MainCam)}, kinematic {brawler.rigi.isKinematic}, collider on {brawler.GetComponent<BoxCollider>().enabled}");
// The three other brawlers are each brought down a different way, so their Death flags and bodies
// can be compared side by side.
Enter(puncher, punch);
mage.MagicDeath();
spun.gameObject.SendMessage("OnCollisionEnter", spinner);
line = $"  Punch, MagicDeath, spinner: Death {puncher.anim.GetBool("Death")} {mage.anim.GetBool("Death")} {spun.anim.GetBool("Death")}, punched velocity {puncher.rigi.velocity}, time scale {Time.timeScale}, CameraX {Shown(playerCam)}, Camerax {Shown(spun.Camerax)}; ";
// The run of 4.9 s and then 0.2 s straddles 5 s of frames, showing Time.timeScale before and after
// that mark.
Run(4.9f);
line += $"4.9 s later {Time.timeScale}; ";
Run(0.2f);
Say($"5.1 s later {Time.timeScale}, punched canvas {Shown(puncher.healthCanvas)}, kinematic {puncher.rigi.isKinematic} {mage.rigi.isKinematic} {spun.rigi.isKinematic}");

gunner.FinalShoot();
// Only active objects are searched, so the inactive Bullet prefabs are passed over and the first
// copy is returned.
var bullet = GameObject.FindGameObjectWithTag("Bullet");
line = $"9 FinalShoot: particles {gunner.gunParticles.isPlaying}, light {gunner.gunLight.enabled}, bullet at {bullet.transform.position}, velocity {bullet.GetComponent<Rigidbody>().velocity}; ";
Run(0.3f);
line += $"0.3 s later light {gunner.gunLight.enabled}; ";
Run(0.3f);
gunner.Shoot();
Run(0.3f);
line += $"Shoot: 0.3 s later light {gunner.gunLight.enabled}, ";
Run(0.3f);
Say($"0.6 s later {gunner.gunLight.enabled}");

// This is the ShootZone child made in Scene.Brawler; the search finds nothing if the gunner is
// inactive.
var zone = gunner.GetComponentInChildren<EnemyShoot>().gameObject;
line = $"10 Player in the zone 1 s: moved from {gunner.transform.position} ";
// Each of the 50 frames (1 s) is preceded by an OnTriggerStay carrying the hero's controller, as a
// continuing overlap would deliver it.
for (int i = 0; i < 50; i++) { zone.SendMessage("OnTriggerStay", body); Host.Step(0.02f); }
line += $"to {gunner.transform.position}, Run {gunner.anim.GetBool("Run")}, Shoot {gunner.anim.GetBool("Shoot")}; ";
// The hero is put 0.6 behind the gunner on z, and one frame runs before the next stay event.
hero.transform.position = gunner.transform.position + new Vector3(0, 0, -0.6f);
Run(0.02f);
zone.SendMessage("OnTriggerStay", body);
Say($"0.6 away: Run {gunner.anim.GetBool("Run")}, Shoot {gunner.anim.GetBool("Shoot")}, facing {gunner.transform.forward}");

// The hook is built and entered by hand with the gunner's Animator. Its private enemy field is
// then read by reflection to show what it found.
var hook = new EnemyBehaviourScript();
hook.OnStateEnter(gunner.anim, new AnimatorStateInfo(), 0);
var found = (EnemyScript)typeof(EnemyBehaviourScript).GetField("enemy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hook);
Say($"11 state entry: the hook found the EnemyScript at {found.transform.position}");

close.close();
Say($"12 task panel closed: {Shown(close.image)}");
