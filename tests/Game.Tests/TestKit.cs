using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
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
