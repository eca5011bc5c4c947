/// <summary>
/// Identifies the scene or section being played, for the loading screen and the closed captions.
/// </summary>
public enum ChapterID
{
    Stealth,
    IntroGameplay,
    Control1_Cap2,
    Control3_Cap2
}
