// A stand-in for the Unity engine, which can't run here: not an engine, only the members that the
// game's scripts, the example and the tests call, each doing what Unity does with it. Host and
// Input.Set are the host's part, which Unity keeps inside: the scene, the frame loop and the devices.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    /// <summary>
    /// Any index other than 0 or 1 gives z here, while Unity throws for an index outside 0 to 2.
    /// </summary>
    public float this[int i] => i == 0 ? x : i == 1 ? y : z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var way = target - current;
        return way.magnitude <= maxDistanceDelta ? target : current + way.normalized * maxDistanceDelta;
    }
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Quaternion
{
    System.Numerics.Quaternion q;
    Quaternion(System.Numerics.Quaternion q) { this.q = q; }
    public static Quaternion identity => new(System.Numerics.Quaternion.Identity);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        var turned = System.Numerics.Vector3.Transform(new(v.x, v.y, v.z), r.q);
        return new Vector3(turned.X, turned.Y, turned.Z);
    }
    // In degrees; turned around z, then x, then y, as Unity does.
    public static Quaternion Euler(float x, float y, float z) =>
        new(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    // With Unity's default up, Vector3.up: no roll.
    public static Quaternion LookRotation(Vector3 forward)
    {
        var f = forward.normalized;
        return Euler(-MathF.Asin(f.y) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0);
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(System.Numerics.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0, 0, 0);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1, fixedDeltaTime = 0.02f;
}

public static class Input
{
    internal static readonly Dictionary<string, float> values = new();
    public static float GetAxis(string axisName) => values.GetValueOrDefault(axisName);
    public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
    // What a device reports for an axis or button (1 while held), until set again.
    public static void Set(string name, float value) => values[name] = value;
}

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void DrawRay(Vector3 start, Vector3 dir) { } // drawing is the renderer's
}

public static class LayerMask
{
    // Of the layers, only Default (layer 0) is set up here.
    public static int GetMask(params string[] layerNames) => layerNames.Contains("Default") ? 1 : 0;
}

public class RequireComponent : Attribute
{
    public readonly Type type;
    public RequireComponent(Type requiredComponent) { type = requiredComponent; }
}

public class Object
{
    public string name;
    internal bool destroyed;
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = original.Copy(null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }
    public static void Destroy(Object obj, float t = 0) => Host.Later(t, null, null, obj.Remove);
    internal virtual void Remove() => destroyed = true;
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.scene.Add(this);
    }
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// Only the flag changes; no OnEnable or OnDisable is called, unlike Unity.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    Component AddComponent(Type type)
    {
        foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (!components.Any(need.type.IsInstanceOfType)) AddComponent(need.type);
        var c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => Host.Active().FirstOrDefault(g => g.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Active().Where(g => g.tag == tag).ToArray();

    public void SendMessage(string methodName, object value = null)
    {
        // An object with no script that has the method gets nothing here, while Unity's
        // SendMessage reports an error by default when there is no receiver.
        foreach (var script in components.OfType<MonoBehaviour>().ToList()) script.Call(methodName, value);
    }

    internal GameObject Copy(Transform parent)
    {
        var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
        copy.transform.parent = parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.rotation = transform.rotation;
        foreach (var c in components.Where(c => c is not Transform)) copy.components.Add(c.CopyTo(copy));
        foreach (var child in transform.children.ToList()) child.gameObject.Copy(copy.transform);
        return copy;
    }
    internal override void Remove()
    {
        foreach (var child in transform.children.ToList()) child.gameObject.Remove();
        // No OnDestroy is called on the scripts, unlike Unity.
        components.ForEach(c => c.destroyed = true);
        Host.scene.Remove(this);
        base.Remove();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>()
    {
        if (!gameObject.activeInHierarchy) return default;
        var found = GetComponent<T>();
        foreach (var child in transform.children)
            if (found == null) found = child.GetComponentInChildren<T>();
        return found;
    }
    public T GetComponentInParent<T>()
    {
        var found = GetComponent<T>();
        return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
    }
    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        // Copied scripts wait for the next Host.Step to get Awake, while Unity calls Awake inside
        // Instantiate for an active copy.
        if (copy is MonoBehaviour script) script.awoken = script.started = false;
        return copy;
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation = Quaternion.identity;

    // In the order they were made.
    internal IEnumerable<Transform> children => Host.scene.Select(g => g.transform).Where(t => t.parent == this);
    public Vector3 position
    {
        // Parent rotation and scale are not applied, unlike Unity: a child's world position is its
        // parent's plus its local offset.
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
    public Vector3 forward => rotation * Vector3.forward;
    public Transform GetChild(int index) => children.ElementAt(index);
    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
    public void Rotate(float xAngle, float yAngle, float zAngle) => rotation *= Quaternion.Euler(xAngle, yAngle, zAngle);
    public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    // Counted in scaled time.
    public void Invoke(string methodName, float time) => Host.Later(time, this, methodName, () => Call(methodName, null));
    public void CancelInvoke(string methodName) => Host.timers.RemoveAll(t => t.owner == this && t.name == methodName);

    internal void Call(string methodName, object value)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var args = method?.GetParameters().Length == 1 ? new[] { value } : null;
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }
}

public static class Host
{
    internal record Timer(float due, Object owner, string name, Action run);
    internal static readonly List<GameObject> scene = new();
    internal static readonly List<Timer> timers = new();

    internal static List<GameObject> Active() => scene.Where(g => g.activeInHierarchy).ToList();
    internal static IEnumerable<BoxCollider> Boxes() =>
        Active().SelectMany(g => g.components.OfType<BoxCollider>()).Where(b => b.enabled);
    internal static void Later(float delay, Object owner, string name, Action run) => timers.Add(new Timer(Time.time + delay, owner, name, run));

    // One frame: Awake once, then Start once, then FixedUpdate and Update of every enabled script
    // on an active object; then the due Invoke calls and Destroys; then the bodies move.
    public static void Step(float seconds)
    {
        // FixedUpdate runs exactly once per step here, while Unity runs it on its own fixed
        // timestep, zero or more times a frame.
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        var scripts = Active().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        foreach (var s in scripts.Where(s => !s.awoken)) { s.awoken = true; s.Call("Awake", null); }
        foreach (var s in scripts.Where(s => s.enabled && !s.started)) { s.started = true; s.Call("Start", null); }
        foreach (var s in scripts.Where(s => s.enabled)) s.Call("FixedUpdate", null);
        foreach (var s in scripts.Where(s => s.enabled)) s.Call("Update", null);
        while (timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).FirstOrDefault() is Timer due)
        {
            timers.Remove(due);
            if (due.owner is null || due.owner) due.run();
        }
        foreach (var body in Active().SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.isKinematic))
            body.transform.position += body.velocity * Time.deltaTime;
    }

    // Empties the scene and resets time and input, for tests.
    public static void Clear()
    {
        scene.Clear();
        timers.Clear();
        Input.values.Clear();
        Time.time = Time.deltaTime = 0;
        Time.timeScale = 1;
    }
}

public class Animator : Behaviour
{
    readonly Dictionary<string, bool> parameters = new();
    string state = "";
    /// <summary>
    /// Any parameter name is stored here, while Unity keeps only those its controller defines and
    /// warns on others.
    /// </summary>
    public void SetBool(string name, bool value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.GetValueOrDefault(name);
    public void SetTrigger(string name) => parameters[name] = true;
    public void Play(string stateName) => state = stateName;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
}

public struct AnimatorStateInfo
{
    readonly string state;
    internal AnimatorStateInfo(string state) { this.state = state; }
    public bool IsName(string name) => name == state;
}

public class StateMachineBehaviour : Object
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}

public class Collider : Component
{
    public bool enabled = true;
}

// Axis-aligned: rotation and scale are not applied.
public class BoxCollider : Collider
{
    public Vector3 center, size = new Vector3(1, 1, 1);
    internal Vector3 min => transform.position + center - size * 0.5f;
    internal Vector3 max => transform.position + center + size * 0.5f;
    internal bool Under(Vector3 p) => p.x >= min.x && p.x <= max.x && p.z >= min.z && p.z <= max.z;
}

public enum CollisionFlags { None = 0, CollidedBelow = 4 }

// Collides only with the tops of enabled BoxColliders below it.
public class CharacterController : Collider
{
    public float height = 2;
    float feet => transform.position.y - height / 2;
    IEnumerable<BoxCollider> Below() => Host.Boxes().Where(b => b.gameObject != gameObject && b.Under(transform.position));
    /// <summary>
    /// The ground is tested live at each read, while Unity's isGrounded reports the result of the
    /// last Move.
    /// </summary>
    public bool isGrounded => Below().Any(b => MathF.Abs(feet - b.max.y) < 0.01f);

    public CollisionFlags Move(Vector3 motion)
    {
        float before = feet;
        transform.position += motion;
        foreach (var box in Below())
            if (before >= box.max.y - 0.01f && feet < box.max.y)
            {
                transform.position += Vector3.up * (box.max.y - feet);
                return CollisionFlags.CollidedBelow;
            }
        return CollisionFlags.None;
    }
}

public class Collision
{
    public GameObject gameObject;
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic;
    // ForceMode.Force on a body of mass 1, Unity's defaults.
    public void AddForce(Vector3 force)
    {
        if (!isKinematic) velocity += force * Time.fixedDeltaTime;
    }
}

public struct Ray
{
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit
{
    public Collider collider;
    public float distance;
}

public static class Physics
{
    // The nearest enabled BoxCollider that the ray meets within maxDistance: each is nearer than the last.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = new RaycastHit { distance = maxDistance };
        foreach (var box in Host.Boxes())
        {
            float near = 0, far = hitInfo.distance;
            for (int i = 0; i < 3; i++)
            {
                float a = (box.min[i] - ray.origin[i]) / ray.direction[i], b = (box.max[i] - ray.origin[i]) / ray.direction[i];
                if (float.IsNaN(a) || float.IsNaN(b)) { near = far + 1; break; } // on a face, parallel: a miss
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            if (near <= far) hitInfo = new RaycastHit { collider = box, distance = near };
        }
        return hitInfo.collider != null;
    }
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Material
{
    public Color color = new Color(1, 1, 1);
}

public class Renderer : Component
{
    public Material material = new Material();
}

public class SpriteRenderer : Renderer
{
    public Vector2 size;
}

public class LineRenderer : Renderer { }
public class Light : Behaviour { }
public class Camera : Behaviour { }
public class AudioClip : Object { }

// A speaker stand-in: it logs each clip it plays.
public class AudioSource : Behaviour
{
    public void PlayOneShot(AudioClip clip) => Debug.Log($"{gameObject.name} plays {clip.name}");
}
