/// <summary>
/// Holds how a compass points at its destination.
/// </summary>
public static class CompassSystem
{
    public enum Behaviour
    {
        AlwaysPoint,
        OnlyPointOffscreenTargets
    }
}
