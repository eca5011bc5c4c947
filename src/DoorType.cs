/// <summary>
/// Doors of chapter 4; not DoorBehaviour.DoorType.
/// </summary>
public enum DoorType
{
    None,
    Common,
    Nursery,
    Orphanage,
    Refuge
}
