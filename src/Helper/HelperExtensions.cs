using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shared extension methods. They are global, so callers need no using.
/// </summary>
public static class HelperExtensions
{
    public static bool IsNotNullOrEmpty<T>(this IEnumerable<T> items, out T[] array) => (array = items?.ToArray())?.Length > 0;

    /// <summary>
    /// The components in the children, leaving out the ones on the component's own object.
    /// </summary>
    public static T[] GetComponentsInChildrenIgnoringParent<T>(this Component component) where T : Component
    => component.GetComponentsInChildren<T>().Where(child => child.gameObject != component.gameObject).ToArray();

    public static bool Compare<T1, T2>(this Tuple<T1, T2> tuple, T1 item1, T2 item2) => tuple.Equals(Tuple.Create(item1, item2));

    public static bool Compare<T1, T2, T3>(this Tuple<T1, T2, T3> tuple, T1 item1, T2 item2, T3 item3) => tuple.Equals(Tuple.Create(item1, item2, item3));

    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
        foreach (T item in items)
            action(item);
    }

    public static Coroutine Start(this IEnumerator routine, MonoBehaviour host) => host.StartCoroutine(routine);

    /// <summary>
    /// Stops the routine if there is one. Returns null so the caller can clear its handle.
    /// </summary>
    public static Coroutine Cancel(this Coroutine routine, MonoBehaviour host)
    {
        if (routine != null)
            host.StopCoroutine(routine);
        return null;
    }

    /// <summary>
    /// Maps the value linearly from the range from1..to1 onto from2..to2.
    /// </summary>
    public static float Remap(this int value, float from1, float to1, float from2, float to2) => (value - from1) / (to1 - from1) * (to2 - from2) + from2;

    /// <summary>
    /// Cancels the tween if there is one. Returns null so the caller can clear its id.
    /// </summary>
    public static int? CancelLeanTween(this int? id, GameObject go)
    {
        if (id != null)
            LeanTween.cancel(go, id.Value);
        return null;
    }

    /// <summary>
    /// Turns a screen-space transform so that its right axis points at the world target as seen on
    /// screen.
    /// </summary>
    public static void FromScreenCoordinatesLookAt(this Transform transform, Vector3 target)
    {
        Vector3 direction = Camera.main.WorldToScreenPoint(target) - transform.position;
        transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
    }

    /// <summary>
    /// The screen point of a world position, kept inside the screen by padding (in viewport units).
    /// </summary>
    public static Vector3 PositionClampedToScreenPoint(this Vector3 position, Vector2 padding)
    {
        Vector3 viewport = Camera.main.WorldToViewportPoint(position);
        return Camera.main.ViewportToScreenPoint(new Vector3(Mathf.Clamp(viewport.x, padding.x, 1 - padding.x), Mathf.Clamp(viewport.y, padding.y, 1 - padding.y)));
    }

    public static TOut[] ConvertAll<TIn, TOut>(this TIn[] array, Converter<TIn, TOut> converter) => Array.ConvertAll(array, converter);
}
