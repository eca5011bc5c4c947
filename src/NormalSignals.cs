/// <summary>
/// Ids of the PlayerUISignals signals that are not one of its icons (0-14); ShowTutorial, GIO,
/// BLAIR and NonAction leave the icon as it is.
/// </summary>
public enum NormalSignals
{
    Interactive = 15,
    AudetAction,
    ShowTutorial,
    GIO,
    BLAIR,
    NonAction
}
