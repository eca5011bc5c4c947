/// <summary>
/// The languages the game is localized in; Constants.language holds the current one.
/// </summary>
public enum Language
{
    Spanish,
    English
}
