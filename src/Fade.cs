using System;
using UnityEngine;

/// <summary>
/// Fades the screen through global shader values: 1 covers the screen, 0 shows it. In covers it
/// (0 to 1), Out shows it again (1 to 0). The fade is tweened on its owner, or on an object of its
/// own when there is no owner.
/// </summary>
public class Fade
{
    public enum Type { In, Out }

    private readonly GameObject owner;
    private readonly string[] names;
    private int? id;

    public Fade(GameObject owner, params string[] names)
    {
        this.owner = owner ? owner : new GameObject(nameof(Fade));
        this.names = names;
    }

    public void Begin(Type type, float duration, Action completed) => Begin(type, duration, completed, action => action?.Invoke());

    /// <summary>
    /// Stops the fade still running, then fades; completed gets param at the end.
    /// </summary>
    public void Begin<T>(Type type, float duration, T param, Action<T> completed = null)
    {
        Cancel();
        float from = type == Type.In ? 0 : 1;
        id = LeanTween.value(owner, Set, from, 1 - from, duration).setOnComplete(() =>
        {
            id = null;
            completed?.Invoke(param);
        }).uniqueId;
    }

    /// <summary>
    /// Stops the fade where it is, without calling back.
    /// </summary>
    public void Cancel() => id = id.CancelLeanTween(owner);

    /// <summary>
    /// Stops the fade and shows the screen.
    /// </summary>
    public void Clean()
    {
        Cancel();
        Set(0);
    }

    private void Set(float value)
    {
        foreach (string name in names)
            Shader.SetGlobalFloat(name, value);
    }
}
