/// <summary>
/// Work state of a player; Available, the default, is a player who is not working.
/// </summary>
public enum PlayerState
{
    Available,
    Busy,
    Free,
    NotAvailable,
    NotRecluted,
    Selected
}
