/*
 * Holds one compass destination: its Type, whether it overrides the icon, a Behaviour, an optional
 * callback, an optional ID and an active flag. The constructor overloads cover the combinations of
 * optional arguments. Every overload sets IsActive to true. Omitted arguments default to
 * Behaviour.AlwaysPoint, OverrideIcon false and no callback.
 */
using System;
using static CompassSystem;
using static Destination;
using Type = Destination.Type;

public class DestinationData
{
    /// <summary>
    /// Type and OverrideIcon are fixed at construction; the other members stay writable.
    /// </summary>
    public readonly Type Type;
    public readonly bool OverrideIcon;

    /// <summary>
    /// Left null by every constructor until a caller assigns it.
    /// </summary>
    public int? ID { get; set; }
    public bool IsActive { get; set; }
    public Behaviour Behaviour { get; set; }

    /// <summary>
    /// Declared as an event, so outside code can only add or remove handlers; the constructors
    /// assign it directly.
    /// </summary>
    public event Action Callback;

    public DestinationData(Type type)
    {
        IsActive = true;
        Type = type;
        Callback = null;
        OverrideIcon = false;
        Behaviour = Behaviour.AlwaysPoint;
    }


    public DestinationData(Type type, Behaviour behaviour)
    {
        IsActive = true;
        Type = type;
        Callback = null;
        OverrideIcon = false;
        Behaviour = behaviour;
    }

    public DestinationData(Type type, Behaviour behaviour, Action callback)
    {
        IsActive = true;
        Type = type;
        Callback = callback;
        OverrideIcon = false;
        Behaviour = behaviour;
    }

    public DestinationData(Type type, bool overrideIcon)
    {
        IsActive = true;
        Type = type;
        Callback = null;
        OverrideIcon = overrideIcon;
        Behaviour = Behaviour.AlwaysPoint;
    }

    public DestinationData(Type type, Behaviour behaviour, bool overrideIcon)
    {
        IsActive = true;
        Type = type;
        Callback = null;
        OverrideIcon = overrideIcon;
        Behaviour = behaviour;
    }

    public DestinationData(Type type, Action callback, bool overrideIcon)
    {
        IsActive = true;
        Type = type;
        Callback = callback;
        OverrideIcon = overrideIcon;
        Behaviour = Behaviour.AlwaysPoint;
    }

    public DestinationData(Type type, Behaviour behaviour, Action callback, bool overrideIcon)
    {
        IsActive = true;
        Type = type;
        Callback = callback;
        OverrideIcon = overrideIcon;
        Behaviour = behaviour;
    }

    /// <summary>
    /// The finalizer drops any subscribed handlers when the object is collected.
    /// </summary>
    ~DestinationData() => Callback = null;
}
