/// <summary>
/// The difficulty chosen in the settings screen; Constants.dificulty holds the current one.
/// </summary>
public enum Dificulty
{
    Easy,
    Normal
}
