/// <summary>
/// Camera projection of a room.
/// </summary>
public enum BordeauxProjection
{
    Otrhographic,
    Perspective
}
