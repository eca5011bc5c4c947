using System;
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
    /// A player's click. On a UI element, what the event system sends: pointer down, then (after hold) up and click, each
    /// to the first of the element and its parents that handles it, while the element is active. On an object in the
    /// world: the mouse over its collider's center (on screen), Mouse0 pressed for hold seconds (a frame at least) and
    /// released, stepped until MouseInputManager has read the release.
    /// </summary>
    public static void Click(Component target, float hold = 0)
    {
        if (target.transform is RectTransform)
        {
            if (!target.gameObject.activeInHierarchy) return;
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

    static T Handler<T>(Component target) where T : class
    {
        for (Transform t = target.transform; t; t = t.parent)
            if (t.GetComponents<MonoBehaviour>().OfType<T>().FirstOrDefault() is T handler) return handler;
        return null;
    }

    // Two colliders meeting: each side's scripts get the message with the other's collider.
    public static void Touch(Component a, Component b, string message = "OnTriggerEnter")
    {
        Send(a, message, b.GetComponent<Collider>());
        Send(b, message, a.GetComponent<Collider>());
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
