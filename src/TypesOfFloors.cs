/// <summary>
/// Floors the player walks on; picks the steps sound.
/// </summary>
public enum TypesOfFloors
{
    NormalFloor,
    Sleeve
}
