// The parts of the example scene, each built as the editor would: the object, its components and
// the fields the editor assigns. The example and the tests build their scenes from these.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>
    /// The parent is set before the position, so at is relative to the parent; with no parent it is
    /// a world position.
    /// </summary>
    public static GameObject Make(string name, Vector3 at, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.localPosition = at;
        return made;
    }

    // Tagged with its name, under an inactive holder: as if not in the scene, while its copies are.
    public static GameObject Prefab(string name)
    {
        var holder = Make(name + " prefab", Vector3.zero);
        holder.SetActive(false);
        // Instantiate copies it with no parent, so each copy is an active root named with (Clone).
        // The prefab itself stays out of every search of active objects.
        return Make(name, Vector3.zero, holder.transform, name);
    }

    // Its top is at height 0.
    public static GameObject Floor()
    {
        // With center -0.5 and size 1 on y, the box spans -1 to 0. Being 400 wide, it covers x and
        // z from -200 to 200, under every object the example places.
        var floor = Make("Floor", Vector3.zero, tag: "Floor");
        var box = floor.AddComponent<BoxCollider>();
        box.size = new Vector3(400, 1, 400);
        box.center = new Vector3(0, -0.5f, 0);
        return floor;
    }

    public static GameObject Hero(Vector3 at)
    {
        var hero = Make("Hero", at, tag: "Player");
        hero.AddComponent<Animator>();
        hero.AddComponent<FPSWalker>();
        // Both fly scripts are given the hero's own transform.
        hero.AddComponent<FlyUpScript>().tron = hero.transform;
        hero.AddComponent<FlyDown>().tron = hero.transform;
        return hero;
    }

    // The hero's HPunch, HKick, Punch, Kick or Spinner collider.
    public static Collider Limb(GameObject hero, string tag)
    {
        // The limb sits one unit ahead of the hero on z and is named and tagged with the given
        // tag.
        return Make(tag, new Vector3(0, 0, 1), hero.transform, tag).AddComponent<BoxCollider>();
    }

    public static AudioManager Audio()
    {
        var audio = Make("Audio", Vector3.zero);
        // This is the AudioSource that AudioManager.Awake fetches from the same object. Each
        // clip's name below is what the log prints when that clip plays, as in "Audio plays coin".
        audio.AddComponent<AudioSource>();
        var manager = audio.AddComponent<AudioManager>();
        manager.coinSound = new AudioClip { name = "coin" };
        manager.enemyDeathSound = new AudioClip { name = "death" };
        manager.punchSound = new AudioClip { name = "punch" };
        manager.kickSound = new AudioClip { name = "kick" };
        manager.shootingSound = new AudioClip { name = "shot" };
        return manager;
    }

    public static GameObject PlayerCamera()
    {
        var cam = Make("CameraX", Vector3.zero);
        cam.AddComponent<Camera>();
        return cam;
    }

    public static CoinTrigger Coin(Vector3 at)
    {
        var coin = Make("Coin", at);
        coin.AddComponent<BoxCollider>();
        // The mesh is made before the Sparkle, so it is child 0.
        Make("CoinMesh", Vector3.zero, coin.transform);
        var trigger = coin.AddComponent<CoinTrigger>();
        trigger.objParticle = Make("Sparkle", Vector3.zero, coin.transform);
        // The particle object starts hidden.
        trigger.objParticle.SetActive(false);
        return trigger;
    }

    public static ForceImpact Car(Vector3 at)
    {
        var car = Make("Car", at);
        car.AddComponent<Rigidbody>();
        car.AddComponent<ParticleSystem>();
        var impact = car.AddComponent<ForceImpact>();
        impact.mat = Make("CarBody", Vector3.zero, car.transform);
        // The body starts red, so a later color change shows on this Material.
        impact.mat.AddComponent<Renderer>().material.color = new Color(1, 0, 0);
        return impact;
    }

    public static CivilianForceImpact Civilian(Vector3 at)
    {
        var civilian = Make("Civilian", at);
        civilian.AddComponent<Rigidbody>();
        var impact = civilian.AddComponent<CivilianForceImpact>();
        impact.anim = civilian.AddComponent<Animator>();
        return impact;
    }

    public static EnemyAI Robot(Vector3 at)
    {
        var robot = Make("Robot", at);
        // The Ring is made first, so it is child 0.
        Make("Ring", Vector3.zero, robot.transform);
        var weapon = Make("Weapon", Vector3.zero, robot.transform).AddComponent<WeaponController>();
        // The weapon holds one Missile prefab, at index 0.
        weapon.WeaponLists = new[] { Prefab("Missile") };
        robot.AddComponent<Animator>();
        robot.AddComponent<NavMeshAgent>();
        robot.AddComponent<AudioSource>();
        robot.AddComponent<bl_MiniMapItem>();
        var ai = robot.AddComponent<EnemyAI>();
        ai.Health = 100;
        // Copies of this prefab are what the example counts by the Wreck tag.
        ai.deadCharacter = Prefab("Wreck");
        ai.HealthSpirte = Make("HealthBar", new Vector3(0, 2, 0), robot.transform).AddComponent<SpriteRenderer>();
        return ai;
    }

    // With its own slow-motion camera, and a chase-and-shoot zone toward a captain 20 ahead.
    public static EnemyScript Brawler(Vector3 at, GameObject hero, GameObject mainCam)
    {
        var brawler = Make("Brawler", at);
        var body = brawler.transform;
        brawler.AddComponent<Rigidbody>();
        brawler.AddComponent<BoxCollider>();
        brawler.AddComponent<bl_MiniMapItem>();
        var enemy = brawler.AddComponent<EnemyScript>();
        enemy.character = hero;
        enemy.target = hero.transform;
        enemy.MainCam = mainCam;
        // Each brawler gets its own camera as a child, which starts inactive.
        enemy.Camerax = Make("Camerax", Vector3.zero, body);
        enemy.Camerax.AddComponent<Camera>();
        enemy.Camerax.SetActive(false);
        enemy.healthCanvas = Make("HealthCanvas", new Vector3(0, 2, 0), body);
        // A Fill image is nested under a Panel, which sits under the health canvas.
        Make("Fill", Vector3.zero, Make("Panel", Vector3.zero, enemy.healthCanvas.transform).transform).AddComponent<Image>();
        enemy.Surrender = Make("Surrender", Vector3.zero, body);
        enemy.Cube = Make("Cube", Vector3.zero, body);
        enemy.Punch = Make("Punch", new Vector3(0, 0, 1), body);
        // The punch collider starts off.
        enemy.Punch.AddComponent<BoxCollider>().enabled = false;
        enemy.bulletShooter = Make("Gun", new Vector3(0, 0, 0.5f), body);
        enemy.gunParticles = enemy.bulletShooter.AddComponent<ParticleSystem>();
        enemy.gunLight = enemy.bulletShooter.AddComponent<Light>();
        // The gun light starts off.
        enemy.gunLight.enabled = false;
        // Each brawler makes its own Bullet prefab, which is inactive like every prefab here.
        enemy.bullet = Prefab("Bullet");
        enemy.bullet.AddComponent<Rigidbody>();
        enemy.shootSpeed = 500;
        var zone = Make("ShootZone", Vector3.zero, body).AddComponent<EnemyShoot>();
        // The zone's CharacterController sits on the zone object, not on the brawler.
        zone.cc = zone.gameObject.AddComponent<CharacterController>();
        // The Animator is added to the brawler itself, not to the zone.
        zone.anim = brawler.AddComponent<Animator>();
        zone.enemy = body;
        zone.enemyScript = enemy;
        // The captain is a root object, so at + 20 on z is its world position.
        zone.captain = Make("Captain", at + new Vector3(0, 0, 20));
        return enemy;
    }

    public static TaskCloseScript TaskPanel()
    {
        var close = Make("CloseButton", Vector3.zero).AddComponent<TaskCloseScript>();
        // The panel is a separate root object, not a child of the button.
        close.image = Make("TaskPanel", Vector3.zero);
        return close;
    }
}
