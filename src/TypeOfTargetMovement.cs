/// <summary>
/// How a FollowAI goes to its target.
/// </summary>
public enum TypeOfTargetMovement
{
    Follow,
    Tween,
    WaitInPlace
}
