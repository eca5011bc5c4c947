// Stand-in for Unity's player loop: the live objects, the life-cycle messages, coroutines, invokes, delayed destroys and the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Loop
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string methodName;
            internal double at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<Behaviour> deferred = new List<Behaviour>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int deferDepth, phase;
        static double clock, realClock, fixedClock;
        internal static bool inFrame;

        internal static bool Live(GameObject go) => !go.destroyed && go.SceneData.loaded;
        internal static List<GameObject> Found() => objects.FindAll(g => Live(g) && g.activeInHierarchy);
        internal static List<GameObject> Roots(SceneData s) => objects.FindAll(g => g.transform.parentT is null && g.sceneData == s && !g.destroyed);

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t) e = t.InnerException;
            Debug.LogException(e);
        }

        // Runs build with waking deferred, objects going to target (or the active scene); then Awake and OnEnable run in creation order.
        internal static T Deferred<T>(SceneData target, Func<T> build)
        {
            SceneData outer = SceneManager.target;
            if (target != null) SceneManager.target = target;
            deferDepth++;
            T result;
            try { result = build(); }
            finally { deferDepth--; SceneManager.target = outer; }
            if (deferDepth == 0)
            {
                Behaviour[] woken = deferred.ToArray();
                deferred.Clear();
                foreach (Behaviour b in woken) b.pending = false;
                foreach (Behaviour b in woken) Sync(b);
            }
            return result;
        }

        internal static void Added(Component c)
        {
            if (!(c is Behaviour b)) return;
            behaviours.Add(b);
            if (deferDepth > 0) { b.pending = true; deferred.Add(b); }
            else Sync(b);
        }

        // Brings a Behaviour's messages in line with its state: Awake once active, OnEnable/OnDisable as it turns on or off.
        internal static void Sync(Behaviour b)
        {
            if (b.pending || b.destroyed || !Live(b.gameObject)) return;
            if (b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
            if (on != b.isOn)
            {
                b.isOn = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
            if (!b.gameObject.activeInHierarchy) StopCoroutines(b, c => true);
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is Behaviour b) Sync(b);
            foreach (Transform child in go.transform.children.ToArray()) SyncTree(child.gameObject);
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (methods.TryGetValue((type, name, parameters), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == parameters);
            return methods[(type, name, parameters)] = m;
        }

        // Sends a Unity message; an exception is logged and the loop goes on, as in Unity. A Start that returns IEnumerator runs as a coroutine.
        internal static void Send(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour mb)) return;
            MethodInfo m = Method(b.GetType(), message, 0);
            if (m == null) return;
            object result;
            try { result = m.Invoke(b, null); }
            catch (Exception e) { Report(e); return; }
            if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
        }

        static void Each(string message)
        {
            foreach (Behaviour b in behaviours.ToArray())
                if (b.isOn && b.started) Send(b, message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // Runs the routine up to its next wait; a yielded IEnumerator runs nested and the parent goes on when it ends.
        static void Advance(Coroutine c)
        {
            c.wait = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); Stop(c); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    Stop(c);
                    foreach (Coroutine parent in coroutines.ToArray())
                        if (parent.wait == c) Advance(parent);
                    return;
                }
                if (top.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = top.Current;
                c.frame = Time.frameCount;
                c.phase = phase;
                if (c.wait is WaitForSeconds w) c.until = clock + w.seconds;
                return;
            }
        }

        static void Stop(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
        }

        internal static void StopCoroutines(Behaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && which(c)) Stop(c);
        }

        // Resumes the coroutines whose wait belongs to this point of the frame and is over.
        static void Resume(Type kind)
        {
            int now = ++phase;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.phase >= now) continue;
                object w = c.wait;
                bool ready = kind == typeof(WaitForEndOfFrame) || kind == typeof(WaitForFixedUpdate)
                    ? w != null && w.GetType() == kind
                    : !(w is WaitForEndOfFrame) && !(w is WaitForFixedUpdate) && c.frame < Time.frameCount
                      && (w is WaitForSeconds ? clock + 1e-6 >= c.until
                        : w is Coroutine other ? other.done
                        : w is AsyncOperation op ? op.isDone : true);
                if (ready) Advance(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time) =>
            invokes.Add(new Invocation { owner = owner, methodName = methodName, at = clock + time });

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (clock + 1e-6 < i.at || !invokes.Contains(i)) continue;
                invokes.Remove(i);
                MethodInfo m = Method(i.owner.GetType(), i.methodName, 0);
                if (m == null) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called."); continue; }
                try { m.Invoke(i.owner, null); }
                catch (Exception e) { Report(e); }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!obj) return;
            // Called outside Frame with no delay, this destroys at once, while Unity's Destroy
            // always waits until after the current Update loop.
            if (t <= 0f && !inFrame) DestroyNow(obj);
            else destroys.Add((obj, clock + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            if (obj is Component c)
            {
                if (c is Behaviour b && b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
                if (c is Behaviour a && a.awoken) Send(a, "OnDestroy");
                Kill(c);
                return;
            }
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Tree(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component x in g.components.ToArray())
                        if (x is Behaviour b && b.isOn) { b.isOn = false; Send(b, "OnDisable"); }
                foreach (GameObject g in tree)
                    foreach (Component x in g.components.ToArray())
                        if (x is Behaviour b && b.awoken) Send(b, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component x in g.components.ToArray()) Kill(x);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.parentT?.children.Remove(go.transform);
                return;
            }
            obj.destroyed = true;
        }

        static void Tree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) Tree(child.gameObject, into);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            if (!(c is Behaviour b)) return;
            behaviours.Remove(b);
            StopCoroutines(b, x => true);
            invokes.RemoveAll(i => ReferenceEquals(i.owner, b));
        }

        internal static void KeepOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (!(go is null)) go.transform.root.gameObject.sceneData = SceneManager.dontDestroyOnLoad;
        }

        // One frame: Start, FixedUpdate, Update, invokes, coroutines, StandInTick, Host.Tick, LateUpdate, end of frame, destroys, scene loads.
        internal static void Frame()
        {
            inFrame = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = Host.FrameSeconds;
            Time.deltaTime = Host.FrameSeconds * Time.timeScale;
            clock += Time.deltaTime;
            realClock += Host.FrameSeconds;
            Time.time = (float)clock;
            Time.unscaledTime = (float)realClock;
            Input.BeginFrame();
            try
            {
                Starts();
                float frameDelta = Time.deltaTime;
                // Each fixed step only sends FixedUpdate and resumes WaitForFixedUpdate. Unlike
                // Unity, no physics runs, so no trigger or collision messages come. The steps per
                // frame have no cap like Unity's Time.maximumDeltaTime. Time.time keeps the
                // frame's value, where Unity gives Time.fixedTime inside FixedUpdate.
                for (fixedClock += frameDelta; Time.fixedDeltaTime > 0f && fixedClock + 1e-6 >= Time.fixedDeltaTime; fixedClock -= Time.fixedDeltaTime)
                {
                    Time.deltaTime = Time.fixedDeltaTime;
                    Each("FixedUpdate");
                    Resume(typeof(WaitForFixedUpdate));
                }
                Time.deltaTime = frameDelta;
                Each("Update");
                RunInvokes();
                Resume(null);
                foreach (Behaviour b in behaviours.ToArray())
                    if (b.isOn)
                        try { b.StandInTick(); }
                        catch (Exception e) { Report(e); }
                try { Host.RaiseTick(); }
                catch (Exception e) { Report(e); }
                Each("LateUpdate");
                Resume(typeof(WaitForEndOfFrame));
                // Due destroys take effect only after the WaitForEndOfFrame coroutines have
                // resumed, while Unity carries out Destroy before rendering, and so before those
                // coroutines run.
                for (int i; (i = destroys.FindIndex(d => d.at <= clock + 1e-6)) >= 0;)
                {
                    Object obj = destroys[i].obj;
                    destroys.RemoveAt(i);
                    DestroyNow(obj);
                }
                SceneManager.Process();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        // Start runs once, before the first Update, for every Behaviour that is on; those made by a Start also start now.
        static void Starts()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (Behaviour b in behaviours.ToArray())
                    if (b.isOn && !b.started)
                    {
                        b.started = again = true;
                        Send(b, "Start");
                    }
            }
        }

        internal static void Reset()
        {
            destroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parentT is null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            deferred.Clear();
            deferDepth = phase = 0;
            clock = realClock = fixedClock = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            Time.frameCount = 0;
            inFrame = false;
        }
    }
}
