/// <summary>
/// Intro cinematics of the chapter 1 levels.
/// </summary>
public enum ChapterOneIntroCinematics
{
    Reading,
    ReadingInRoom,
    Sit,
    SitInRoom,
    Embroidery,
    EmbroideryPiano,
    WalkWithBook
}
