/// <summary>
/// Items a convent work needs; the name is also the sprite name.
/// </summary>
public enum ItemsType
{
    No_Need,
    Water
}
