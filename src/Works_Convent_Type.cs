/// <summary>
/// Works of the convent; the name is also the sprite name.
/// </summary>
public enum Works_Convent_Type
{
    Collect,
    Pray,
    Wash
}
