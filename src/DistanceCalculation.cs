/// <summary>
/// Whether a door measures the player in world or in local positions.
/// </summary>
public enum DistanceCalculation
{
    World,
    Local
}
