/// <summary>
/// Where a door takes the player.
/// </summary>
public enum DoorTransitionType
{
    Up,
    Down,
    Left,
    Right,
    LeftNoDoor,
    RightNoDoor
}
