/*
 * Wraps Unity's Debug logging and simple assertion checks in static helpers whose calls are
 * compiled in only when the DEBUG or ASSERT symbol is defined.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Common
{
    /// <summary>
    /// With Conditional, calls and their argument expressions vanish from builds lacking DEBUG, so
    /// arguments must not carry side effects the game needs.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Log(object message) { Debug.Log(message); }

    [Conditional("DEBUG")]
    public static void Log(string format, params object[] args) { Debug.Log(string.Format(format, args)); }


    [Conditional("DEBUG")]
    public static void LogWarning(object message, Object context) { Debug.LogWarning(message, context); }
    [Conditional("DEBUG")]
    public static void LogWarning(Object context, string format, params object[] args) { Debug.LogWarning(string.Format(format, args), context); }

    /// <summary>
    /// Logs only when the condition is false, so callers pass the expected state; for example
    /// Warning(count &gt; 0, ...) warns when count is 0.
    /// </summary>
    [Conditional("DEBUG")]
    public static void Warning(bool condition, object message)
    {
        if (!condition)
            Debug.LogWarning(message);
    }

    [Conditional("DEBUG")]
    public static void Warning(bool condition, object message, Object context)
    {
        if (!condition)
            Debug.LogWarning(message, context);
    }

    [Conditional("DEBUG")]
    public static void Warning(bool condition, Object context, string format, params object[] args)
    {
        if (!condition)
            Debug.LogWarning(string.Format(format, args), context);
    }

    /// <summary>
    /// Throws UnityException on a false condition, but only in builds defining ASSERT; in other
    /// builds the check never runs.
    /// </summary>
    [Conditional("ASSERT")]
    public static void Assert(bool condition)
    {
        if (!condition) throw new UnityException();
    }

    [Conditional("ASSERT")]
    public static void Assert(bool condition, string message)
    {
        if (!condition) throw new UnityException(message);
    }

    [Conditional("ASSERT")]
    public static void Assert(bool condition, string format, params object[] args)
    {
        if (!condition) throw new UnityException(string.Format(format, args));
    }

}
