/// <summary>
/// Animations of the convent works, each the name of the player's Animator trigger.
/// </summary>
public enum AnimationConvent
{
    Leave,
    Gather,
    Wash,
    Pray
}
