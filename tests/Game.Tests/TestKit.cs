using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityStandIn;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// What the tests share: a fresh run with its own PlayerPrefs file and its log kept, private fields read, and what
/// the engine's physics and animation events would send, which the stand-in does not simulate.
/// </summary>
static class TestKit
{
    public static StringWriter Log;

    public static void Fresh()
    {
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs"));
        Host.Reset();
        Host.Log = Log = new StringWriter();
        worlds.Clear();
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                return (T)f.GetValue(target);
        throw new MissingFieldException(field);
    }

    public static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>().First(c => c.name == name);

    public static bool Until(Func<bool> condition, float seconds = 60) => Host.StepUntil(condition, (int)(seconds / Host.FrameSeconds));

    // A message as the engine sends it: a Unity message by name, or an animation event, to every script of the object.
    public static void Send(Component to, string message, object arg = null)
    {
        foreach (MonoBehaviour script in to.GetComponents<MonoBehaviour>())
            for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is MethodInfo m)
                {
                    m.Invoke(script, m.GetParameters().Length == 0 ? null : new[] { arg });
                    break;
                }
    }

    /// <summary>
    /// A player's click. On a UI element, where the scene holds an event system, what it sends: pointer down, then
    /// (after hold) up and click, each to the first of the element and its parents that handles it, while the element
    /// is active. On an object in the world: the mouse over its collider's center (on screen), Mouse0 pressed for hold
    /// seconds (a frame at least) and released, stepped until MouseInputManager has read the release.
    /// </summary>
    public static void Click(Component target, float hold = 0)
    {
        if (target.transform is RectTransform)
        {
            if (!target.gameObject.activeInHierarchy || !EventSystem.current) return;
            Handler<IPointerDownHandler>(target)?.OnPointerDown(new PointerEventData(EventSystem.current));
            Host.StepSeconds(hold);
            Handler<IPointerUpHandler>(target)?.OnPointerUp(new PointerEventData(EventSystem.current));
            Handler<IPointerClickHandler>(target)?.OnPointerClick(new PointerEventData(EventSystem.current));
            Host.Step();
            return;
        }
        Vector3 at = target.TryGetComponent(out BoxCollider box) ? target.transform.TransformPoint(box.center) : target.transform.position;
        Click(at, hold);
    }

    public static void Click(Vector3 world, float hold = 0)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Assert.True(screen.x >= 0 && screen.x <= Screen.width && screen.y >= 0 && screen.y <= Screen.height, $"{world} is off screen");
        Host.MousePosition = screen;
        Host.Press(KeyCode.Mouse0);
        Host.Step(Math.Max(1, (int)Math.Ceiling(hold / Host.FrameSeconds - 1e-4)));
        Host.Release(KeyCode.Mouse0);
        Host.Step();
    }

    /// <summary>
    /// A player's drag of a UI element (on a screen-space canvas, where positions are the screen's pixels), where the
    /// scene holds an event system: the mouse over the element pressed, pointer down and begin drag; the mouse moved to
    /// the screen point given over the frames, a drag at each; released there, pointer up and end drag. Each goes to
    /// the first of the element and its parents that handles it. Both points must be on the screen.
    /// </summary>
    public static void Drag(Component target, Vector3 to, int frames = 10)
    {
        if (!target.gameObject.activeInHierarchy || !EventSystem.current) return;
        Vector3 from = target.transform.position;
        foreach (Vector3 point in new[] { from, to })
            Assert.True(point.x >= 0 && point.x <= Screen.width && point.y >= 0 && point.y <= Screen.height, $"{point} is off screen");
        Host.MousePosition = from;
        Host.Press(KeyCode.Mouse0);
        Handler<IPointerDownHandler>(target)?.OnPointerDown(new PointerEventData(EventSystem.current));
        Handler<IBeginDragHandler>(target)?.OnBeginDrag(new PointerEventData(EventSystem.current));
        for (int i = 1; i <= frames; i++)
        {
            Host.MousePosition = Vector3.Lerp(from, to, (float)i / frames);
            Handler<IDragHandler>(target)?.OnDrag(new PointerEventData(EventSystem.current));
            Host.Step();
        }
        Host.Release(KeyCode.Mouse0);
        Handler<IPointerUpHandler>(target)?.OnPointerUp(new PointerEventData(EventSystem.current));
        Handler<IEndDragHandler>(target)?.OnEndDrag(new PointerEventData(EventSystem.current));
        Host.Step();
    }

    static T Handler<T>(Component target) where T : class
    {
        for (Transform t = target.transform; t; t = t.parent)
            if (t.GetComponents<MonoBehaviour>().OfType<T>().FirstOrDefault() is T handler) return handler;
        return null;
    }

    /// <summary>
    /// What the physics sends from now until the next Fresh, each frame: the colliders of the bodies (the ones that
    /// move) against every other enabled collider of an active object that passes the filter, as their boxes
    /// (axis-aligned, in world space; a 3D sphere's is the box around it) overlap: Enter, then Stay each frame, then Exit
    /// once they part while both are on. A body left out of the list sleeps: its contacts stand, and nothing is sent of
    /// them until it is listed again. Each side's scripts get the message with the other's collider. Kinds: "OnTrigger"
    /// (3D boxes), "OnTrigger2D" and "OnCollision2D" (2D boxes, which meet at any depth; the collision's message carries
    /// a Collision2D).
    /// </summary>
    public static void Collide(string kind, Func<IEnumerable<Component>> bodies, Func<Component, bool> filter = null) =>
        worlds.Add(new Contacts { kind = kind, bodies = bodies, filter = filter ?? (c => true) });

    /// <summary>
    /// The 2D physics of bodies that jump, from now until the next Fresh, each frame: the dynamic Rigidbody2D of each
    /// active body moves at its velocity, which gravity (9.81 × its gravityScale) pulls down, until it is back at the
    /// height it stood at, where it rests; then their colliders meet others as Collide("OnTrigger2D") sends it.
    /// </summary>
    public static void Gravity(Func<IEnumerable<Component>> bodies)
    {
        Dictionary<Rigidbody2D, float> ground = new Dictionary<Rigidbody2D, float>();
        worlds.Add(new Contacts { kind = "OnTrigger2D", bodies = bodies, filter = c => true, move = () =>
        {
            foreach (Rigidbody2D body in bodies().Where(b => b && b.gameObject.activeInHierarchy).Select(b => b.GetComponent<Rigidbody2D>()))
            {
                if (!body || body.bodyType != RigidbodyType2D.Dynamic) continue;
                Vector3 at = body.transform.position;
                if (!ground.ContainsKey(body)) ground[body] = at.y;
                Vector2 velocity = body.velocity - Vector2.up * (9.81f * body.gravityScale * Time.deltaTime);
                at += (Vector3)velocity * Time.deltaTime;
                if (at.y <= ground[body])
                {
                    at.y = ground[body];
                    velocity.y = 0;
                }
                body.velocity = velocity;
                body.transform.position = at;
            }
        } });
    }

    // Of the bodies of type T, the ones the physics keeps awake: the one played, who moves at the player's clicks, and
    // each other in a frame it has moved; standing still, the others sleep.
    public static Func<IEnumerable<Component>> Awake<T>(Func<Component> played) where T : Component
    {
        Dictionary<T, Vector3> stood = new Dictionary<T, Vector3>();
        return () => Object.FindObjectsOfType<T>().Where(body =>
        {
            bool moved = !stood.TryGetValue(body, out Vector3 was) || was != body.transform.position;
            stood[body] = body.transform.position;
            return moved || body.gameObject == played()?.gameObject;
        }).ToList<Component>();
    }

    static readonly List<Contacts> worlds = new List<Contacts>();

    static TestKit() => Host.Tick += () =>
    {
        foreach (Contacts world in worlds.ToArray()) world.Step();
    };

    class Contacts
    {
        public string kind;
        public Func<IEnumerable<Component>> bodies;
        public Func<Component, bool> filter;
        public Action move;
        List<(Component, Component)> touching = new List<(Component, Component)>();

        bool Flat => kind.EndsWith("2D");

        public void Step()
        {
            move?.Invoke();
            Component[] boxes = Flat ? Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray<Component>()
                : Object.FindObjectsOfType<Collider>().Where(b => b.enabled).ToArray<Component>();
            List<(Component, Component)> now = new List<(Component, Component)>();
            Component[] awake = bodies().Where(b => b).ToArray();
            List<(Component, Component)> asleep = touching.Where(p => On(p.Item1) && On(p.Item2)
                && !awake.Any(b => b.gameObject == p.Item1.gameObject || b.gameObject == p.Item2.gameObject)).ToList();
            foreach (Component body in awake)
                foreach (Component mine in boxes.Where(b => b.gameObject == body.gameObject))
                    foreach (Component other in boxes)
                        if (other.gameObject != body.gameObject && filter(other) && !now.Contains((other, mine)) && Meet(mine, other))
                            now.Add((mine, other));
            foreach ((Component a, Component b) in touching.Where(p => On(p.Item1) && On(p.Item2) && !now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && !asleep.Contains(p)).ToList())
                Tell(a, b, "Exit");
            foreach ((Component a, Component b) in now)
                Tell(a, b, touching.Contains((a, b)) || touching.Contains((b, a)) ? "Stay" : "Enter");
            touching = now.Concat(asleep).ToList();
        }

        static bool On(Component box) => box && box.gameObject.activeInHierarchy && (box is Collider c ? c.enabled : ((Behaviour)box).enabled);

        void Tell(Component a, Component b, string phase)
        {
            string message = kind.Replace("2D", "") + phase + (Flat ? "2D" : "");
            object Arg(Component other) => kind == "OnCollision2D" ? new Collision2D { collider = (Collider2D)other } : (object)other;
            Send(a, message, Arg(b));
            Send(b, message, Arg(a));
        }

        // Two boxes overlap on every axis (2D ones on x and y).
        bool Meet(Component a, Component b)
        {
            (Vector3 ca, Vector3 sa) = Box(a);
            (Vector3 cb, Vector3 sb) = Box(b);
            Vector3 d = ca - cb, reach = (sa + sb) / 2;
            return Math.Abs(d.x) < reach.x && Math.Abs(d.y) < reach.y && (Flat || Math.Abs(d.z) < reach.z);
        }

        static (Vector3 center, Vector3 size) Box(Component box)
        {
            Vector3 scale = box.transform.lossyScale;
            if (box is SphereCollider sphere)
                return (box.transform.TransformPoint(sphere.center), Vector3.one * 2 * sphere.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z))));
            (Vector3 center, Vector3 size) = box is BoxCollider b ? (b.center, b.size) : ((Vector3)((BoxCollider2D)box).offset, (Vector3)((BoxCollider2D)box).size);
            return (box.transform.TransformPoint(center), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
        }
    }
}

/// <summary>
/// A test class whose runs must log no exception; each test ends back at the stand-in's frame rate.
/// </summary>
public abstract class LogChecked : IDisposable
{
    public void Dispose()
    {
        Host.FrameSeconds = 1f / 60f;
        Assert.DoesNotContain("Exception", TestKit.Log.ToString());
    }
}
