/// <summary>
/// What the brother does when he reaches a section position.
/// </summary>
public enum Audet_Behaviour
{
    CrossDoor,
    WaitForKey
}
