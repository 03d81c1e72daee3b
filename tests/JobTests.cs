// A test a job of shared/JOBS.md, through the scripts as the example joins them, then the rules the
// jobs rest on. The scripts share static state, so the tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests that drive the game scripts through simulated fixed steps and check positions, animator
/// flags, counters and console output. xUnit builds a new instance for each test, so the
/// constructor below sets up a fresh scene every time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Captures everything written to the console during one test, so sound cues can be asserted as
    /// text such as "plays coin" or "plays shot".
    /// </summary>
    readonly StringWriter log = new();
    readonly GameObject hero;
    readonly CharacterController player;

    public JobTests()
    {
        // Static game state would otherwise carry over between tests, because they share one
        // process and run one at a time.
        Host.Clear();
        // The coin and robot-kill counters are static, so they are zeroed here to make counts like
        // 1 in the coin and robot tests exact.
        Constants._coinsCount = Constants._killRobot = 0;
        // Redirecting output after the reset means the log holds only what this test writes.
        Console.SetOut(log);
        Scene.Floor();
        Scene.Audio();
        hero = Scene.Hero(new Vector3(0, 1, 0));
        player = hero.GetComponent<CharacterController>();
    }

    /// <summary>
    /// Advances time in fixed 0.02 s ticks. Rounding the tick count matters with floats: Run(0.1f)
    /// gives 0.1/0.02 = 5 ticks even if the division lands just under 5, and Run(0.02f) is exactly
    /// one tick.
    /// </summary>
    static void Run(float seconds) { for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Host.Step(0.02f); }
    /// <summary>
    /// Fakes one of the hero's limbs, carrying the given tag, entering the target's trigger, as a
    /// punch or kick landing.
    /// </summary>
    void Hit(Component target, string tag) => target.gameObject.SendMessage("OnTriggerEnter", Scene.Limb(hero, tag));
    /// <summary>
    /// Fakes a collision from a "Spinner"-tagged limb of the hero, the spin attack.
    /// </summary>
    void Spin(Component target) => target.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = Scene.Limb(hero, "Spinner").gameObject });
    static bool Anim(Component c, string name) => c.GetComponent<Animator>().GetBool(name);
    /// <summary>
    /// Compares velocities as Vector3 strings, which round to two decimals, e.g. "(2.00, 2.00,
    /// 0.00)", so tiny float noise does not fail a test.
    /// </summary>
    static string Velocity(Component c) => c.GetComponent<Rigidbody>().velocity.ToString();
    /// <summary>
    /// Every brawler starts 10 units ahead of the origin on z. Only the height can be chosen.
    /// </summary>
    EnemyScript Brawler(float y = 1) => Scene.Brawler(new Vector3(0, y, 10), hero, Scene.PlayerCamera());
    float Y => hero.transform.position.y;

    [Fact]
    public void WalkAndJump()
    {
        // Walking for 5 ticks moves the hero 0.48 along z. The jump then lifts it to a y of 1.68,
        // and once Jump is released, one more second brings it back to the ground at y 1.
        Input.Set("Vertical", 1);
        Run(0.1f);
        Assert.Equal(0.48f, hero.transform.position.z, 3);
        Input.Set("Jump", 1);
        Run(0.1f);
        Assert.Equal(1.68f, Y, 3);
        Input.Set("Vertical", -1); // in the air input is ignored
        Run(0.1f);
        Assert.Equal(1.68f, hero.transform.position.z, 3);
        Input.Set("Jump", 0);
        Run(1);
        Assert.Equal(1, Y, 3);
    }

    [Theory]
    [InlineData(146, "FlyUpword", 150)]
    [InlineData(29, "FlyDownword", 25)]
    public void FlyButtonsMoveTheHeroUpToTheirHeight(float from, string flag, float to)
    {
        // The walker is switched off so only the fly script's motion shows up in the height.
        hero.GetComponent<FPSWalker>().enabled = false;
        hero.transform.position = new Vector3(0, from, 0);
        // dynamic lets the same buttonpress and buttonpressN calls reach either component without
        // a shared base type.
        dynamic fly = flag == "FlyUpword" ? hero.GetComponent<FlyUpScript>() : hero.GetComponent<FlyDown>();
        Run(0.02f);
        // Each case starts 4 units from its limit, 146 to 150 or 29 to 25. Within 5 ticks the hero
        // must reach that limit and stop there, and releasing the button must clear the animator
        // flag.
        fly.buttonpress(null);
        Run(0.1f);
        Assert.Equal(to, Y, 3);
        Assert.True(Anim(hero.transform, flag));
        fly.buttonpressN(null);
        Assert.False(Anim(hero.transform, flag));
    }

    [Fact]
    public void FlyDownStopsOnlyOverAFloor()
    {
        hero.GetComponent<FPSWalker>().enabled = false;
        hero.transform.position = new Vector3(0, 60, 0);
        // Only the roof carries the "Floor" tag, 1.5 below the hero. The crate sits the same
        // distance below the later position but has no tag.
        Scene.Make("Roof", new Vector3(0, 58.5f, 0), tag: "Floor").AddComponent<BoxCollider>();
        Scene.Make("Crate", new Vector3(0, 38.5f, 0)).AddComponent<BoxCollider>();
        var down = hero.GetComponent<FlyDown>();
        Run(0.02f);
        down.buttonpress(null);
        Run(0.1f);
        // Over the tagged roof the hero does not move at all.
        Assert.Equal(60, Y, 3);
        hero.transform.position = new Vector3(0, 40, 0);
        Run(0.1f);
        // Over the untagged crate it keeps descending, from 40 to 30 within 5 ticks.
        Assert.Equal(30, Y, 3);
    }

    [Fact]
    public void CoinCountsOnlyThePlayerOnce()
    {
        var coin = Scene.Coin(new Vector3(3, 1, 3));
        Run(0.02f);
        // A punch limb touching the coin must not count. Only the player's CharacterController
        // does, and only once.
        Hit(coin, "HPunch");
        Assert.Equal(0, Constants._coinsCount);
        coin.gameObject.SendMessage("OnTriggerEnter", player);
        Assert.Equal(1, Constants._coinsCount);
        Assert.False(coin.GetComponent<BoxCollider>().enabled || coin.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(coin.objParticle.activeSelf);
        Assert.Contains("plays coin", log.ToString());
        // After 2.92 s the coin still exists. By 3.12 s it has been destroyed, and Unity's bool
        // conversion then returns false.
        Run(2.9f);
        Assert.True(coin);
        Run(0.2f);
        Assert.False(coin);
    }

    [Fact]
    public void CarIsKnockedAwayAlongThePlayersFacing()
    {
        // Turning the hero 90 degrees makes its facing +x, which is why the knock-back velocities
        // carry x = 2.
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);
        var cars = new[] { Scene.Car(Vector3.zero), Scene.Car(Vector3.zero), Scene.Car(Vector3.zero) };
        Run(0.02f);
        Hit(cars[0], "Punch");
        Hit(cars[1], "Kick");
        Spin(cars[2]);
        // Punch and kick both give (2, 2, 0), which is along the facing plus upward. The spinner
        // gives straight up only and tips the car nose-down.
        Assert.Equal(new[] { "(2.00, 2.00, 0.00)", "(2.00, 2.00, 0.00)", "(0.00, 2.00, 0.00)" }, cars.Select(Velocity));
        Assert.True(cars[2].transform.forward.y < 0);
        Assert.All(cars, car => Assert.True(car.GetComponent<ParticleSystem>().isPlaying && car.mat.GetComponent<Renderer>().material.color.Equals(Color.black)));
        Run(3.1f);
        // By 3.12 s every car is inactive and its material is no longer black.
        Assert.All(cars, car => Assert.False(car.gameObject.activeSelf || car.mat.GetComponent<Renderer>().material.color.Equals(Color.black)));
    }

    [Fact]
    public void CivilianIsKnockedDownAlongThePlayersFacing()
    {
        hero.transform.rotation = Quaternion.Euler(0, 90, 0);
        var civilians = new[] { Scene.Civilian(Vector3.zero), Scene.Civilian(Vector3.zero), Scene.Civilian(Vector3.zero) };
        Run(0.02f);
        Hit(civilians[0], "HPunch");
        Hit(civilians[1], "HKick");
        Spin(civilians[2]);
        Run(1.9f);
        // At 1.92 s each civilian, whatever hit it, is falling, pushed at 2 along +x, and still
        // active. By 2.12 s all are gone.
        Assert.All(civilians, c => Assert.True(Anim(c, "Fall") && Velocity(c) == "(2.00, 0.00, 0.00)" && c.gameObject.activeSelf));
        Run(0.2f);
        Assert.All(civilians, c => Assert.False(c.gameObject.activeSelf));
    }

    [Fact]
    public void RobotAttacksNearChasesFarAndDiesOnce()
    {
        var robot = Scene.Robot(new Vector3(0, 1, 10));
        // The robot stands 10 away, within its range of 15, so the first ticks must show an
        // attack, not a run.
        robot.Distance = 15;
        var agent = robot.GetComponent<NavMeshAgent>();
        Run(0.04f);
        Assert.True(Anim(robot, "Attack") && !Anim(robot, "Run") && !agent.enabled);
        Assert.Equal(-1, robot.transform.forward.z, 3);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Missile"));
        // At z -10 the hero is 20 away, beyond the range. The robot must switch to running,
        // re-enable its agent and aim it at the hero.
        hero.transform.position = new Vector3(0, 1, -10);
        Run(0.02f);
        Assert.True(Anim(robot, "Run") && !Anim(robot, "Attack") && agent.enabled);
        Assert.Equal(hero.transform.position, agent.destination);
        Run(2);
        Assert.False(robot.transform.GetChild(0).gameObject.activeSelf);
        robot.Damage(40);
        Assert.True(Anim(robot, "Hit"));
        Run(0.02f);
        Assert.Equal(1.2f, robot.HealthSpirte.size.x, 3);
        robot.Damage(60);
        Run(0.02f);
        Assert.True(Anim(robot, "Dead"));
        robot.Damage(10);
        // Health stays at 0 after further damage on a dead robot, and the kill still counts only
        // once.
        Assert.Equal(0, robot.Health);
        Run(0.06f);
        Assert.Equal(1, Constants._killRobot);
        Assert.Single(GameObject.FindGameObjectsWithTag("Wreck"));
        Run(0.06f);
        // Once the robot is deactivated its minimap icon has been destroyed too.
        Assert.False(robot.gameObject.activeSelf || robot.GetComponent<bl_MiniMapItem>().Icon);
    }

    [Fact]
    public void RobotPicksTheNearestAcrossItsTagsWithinDistance()
    {
        var robot = Scene.Robot(new Vector3(0, 1, 0));
        // Targets of both tags are considered. At 40 away each, both are outside the range of 30,
        // so the robot neither attacks nor runs.
        robot.TargetTag = new[] { "Player", "Ally" };
        robot.Distance = 30;
        hero.transform.position = new Vector3(0, 1, -40);
        var ally = Scene.Make("Ally", new Vector3(-40, 1, 0), tag: "Ally");
        Run(0.04f);
        Assert.False(Anim(robot, "Attack") || Anim(robot, "Run"));
        hero.transform.position = new Vector3(0, 1, -5);
        ally.transform.position = new Vector3(10, 1, 0);
        Run(0.04f);
        // With the hero 5 away and the ally 10 away, the robot turns to face -z, toward the nearer
        // one.
        Assert.Equal(-1, robot.transform.forward.z, 3);
    }

    [Fact]
    public void BrawlerTakesHitsDiesAndIsDisabled()
    {
        var brawler = Brawler();
        brawler.healthCanvas.SetActive(false);
        brawler.Camerax.SetActive(true);
        brawler.MainCam.SetActive(false);
        Run(0.02f);
        Assert.True(brawler.healthCanvas.activeSelf);
        brawler.EnemyAttack();
        Assert.True(brawler.Punch.GetComponent<Collider>().enabled);
        brawler.EnemyAttackOff();
        Assert.False(brawler.Punch.GetComponent<Collider>().enabled);
        Hit(brawler, "HPunch");
        Hit(brawler, "HKick");
        // Two heavy hits take health from 200 to 180. The bar fill of 180/200 = 0.9 shows the
        // maximum is 200.
        Assert.Equal(180, brawler.EnemyHealth);
        Assert.Equal(0.9f, brawler.healthCanvas.transform.GetChild(0).GetChild(0).GetComponent<Image>().fillAmount, 3);
        Assert.True(brawler.anim.GetCurrentAnimatorStateInfo(0).IsName("GotHit"));
        // The log must show the punch cue before the kick cue.
        Assert.Matches("punch(.|\n)*kick", log.ToString());
        brawler.EnemyHealth = 10;
        Hit(brawler, "HPunch");
        Assert.True(brawler.death && Anim(brawler, "Death"));
        Assert.Contains("plays death", log.ToString());
        Assert.False(brawler.Surrender.activeSelf || brawler.healthCanvas.activeSelf || brawler.Cube.activeSelf);
        // After 2.02 s the dead brawler loses its icon, camera and collider, hands the view back
        // to the main camera and turns kinematic.
        Run(2.02f);
        Assert.False(brawler.GetComponent<bl_MiniMapItem>().Icon || brawler.Camerax.activeSelf || brawler.GetComponent<BoxCollider>().enabled);
        Assert.True(brawler.MainCam.activeSelf && brawler.rigi.isKinematic);
    }

    [Fact]
    public void BrawlerPunchKickSpinnerOrMagicKillsAtOnceAndLaterHitsDoNothing()
    {
        var brawlers = new[] { Brawler(), Brawler(), Brawler(), Brawler() };
        var playerCam = GameObject.Find("CameraX");
        Run(0.02f);
        Hit(brawlers[0], "Punch");
        Hit(brawlers[1], "Kick");
        brawlers[2].MagicDeath();
        Spin(brawlers[3]);
        // With the hero facing +z, a punch sends a brawler along facing and up, (0, 2, 2), while a
        // kick sends it only along facing.
        Assert.Equal(new[] { "(0.00, 2.00, 2.00)", "(0.00, 0.00, 2.00)" }, brawlers[..2].Select(Velocity));
        Assert.All(brawlers, b => Assert.True(b.death && Anim(b, "Death") && !b.Surrender.activeSelf));
        Hit(brawlers[0], "HPunch");
        Hit(brawlers[0], "HKick");
        Assert.Equal(0, brawlers[0].EnemyHealth);
        // Later hits on an already dead brawler change nothing and log nothing.
        Assert.DoesNotMatch("punch|kick", log.ToString());
        Assert.False(playerCam.activeSelf || playerCam.GetComponent<Camera>().enabled);
        Assert.True(brawlers[3].Camerax.activeSelf);
        Assert.Equal(0.4f, Time.timeScale); // the spinner's slow motion lasts 2 scaled seconds
        Run(4.9f);
        // Two scaled seconds at 0.4 take 2 / 0.4 = 5 real seconds. So the slow motion still holds
        // at 4.92 s and is back to 1 at 5.12 s.
        Assert.Equal(0.4f, Time.timeScale);
        Assert.All(brawlers, b => Assert.False(b.healthCanvas.activeSelf));
        Run(0.2f);
        Assert.Equal(1, Time.timeScale);
        // The brawler killed by magic is the only one left non-kinematic.
        Assert.Equal(new[] { true, true, false, true }, brawlers.Select(b => b.rigi.isKinematic));
    }

    [Fact]
    public void BrawlerShootsABulletAndFlashesItsLight()
    {
        var gunner = Brawler();
        Run(0.02f);
        gunner.FinalShoot();
        var bullet = GameObject.FindGameObjectWithTag("Bullet");
        Assert.True(gunner.gunParticles.isPlaying && gunner.gunLight.enabled);
        Assert.Equal(gunner.bulletShooter.transform.position, bullet.transform.position);
        // The bullet starts at the shooter and moves at 10 along +z.
        Assert.Equal("(0.00, 0.00, 10.00)", Velocity(bullet.transform));
        Assert.Contains("plays shot", log.ToString());
        Run(0.22f);
        // The muzzle light is out again by 0.24 s.
        Assert.False(gunner.gunLight.enabled);
        Run(0.4f);
        // Shoot lights the muzzle after a delay, so the light only shows after the 0.3 s wait,
        // then goes out 0.22 s later.
        gunner.Shoot();
        Run(0.3f);
        Assert.True(gunner.gunLight.enabled);
        Run(0.22f);
        Assert.False(gunner.gunLight.enabled);
    }

    [Fact]
    public void ChaseZoneRunsAGroundedLivingEnemyTowardTheCaptainThenShootsUpClose()
    {
        var brawler = Brawler();
        var others = new[] { Brawler(5), Brawler() };
        var zone = brawler.GetComponentInChildren<EnemyShoot>().gameObject;
        Run(0.02f);
        // A dead enemy must not react to the zone.
        others[1].death = true;
        foreach (var enemy in others)
            enemy.GetComponentInChildren<EnemyShoot>().gameObject.SendMessage("OnTriggerStay", player);
        Assert.True(Anim(others[0], "Run") && !Anim(others[1], "Run"));
        // Neither the brawler raised to y 5 nor the dead one moves along z.
        Assert.All(others, enemy => Assert.Equal(10, enemy.transform.position.z, 3));
        zone.SendMessage("OnTriggerStay", player);
        Assert.True(Anim(brawler, "Run") && !Anim(brawler, "Shoot"));
        Assert.Equal(10.2f, brawler.transform.position.z, 3);
        Assert.Equal(-1, brawler.transform.forward.z, 3);
        hero.transform.position = brawler.transform.position + new Vector3(0, 0, -0.5f);
        Run(0.02f);
        zone.SendMessage("OnTriggerStay", player);
        // Once the hero is only 0.5 away, the brawler stops running and shoots, staying at the
        // same z.
        Assert.True(!Anim(brawler, "Run") && Anim(brawler, "Shoot"));
        Assert.Equal(10.2f, brawler.transform.position.z, 3);
    }

    [Fact]
    public void StateEntryFindsTheEnemyScriptOnce()
    {
        var first = Brawler();
        var hook = new EnemyBehaviourScript();
        hook.OnStateEnter(first.GetComponent<Animator>(), new AnimatorStateInfo(), 0);
        hook.OnStateEnter(Brawler().GetComponent<Animator>(), new AnimatorStateInfo(), 0);
        // The private cached field is read through reflection. It must still hold the first
        // brawler's script after the second state entry.
        Assert.Same(first, typeof(EnemyBehaviourScript).GetField("enemy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hook));
    }

    [Fact]
    public void CloseHidesTheTaskPanel()
    {
        var close = Scene.TaskPanel();
        // Closing hides the panel's image object.
        close.close();
        Assert.False(close.image.activeSelf);
    }
}
