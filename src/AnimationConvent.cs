/// <summary>
/// Animations of the convent works.
/// </summary>
public enum AnimationConvent
{
    Leave
}
