/// <summary>
/// Kinds of chapter 5 class rooms.
/// </summary>
public enum RoomType
{
}
