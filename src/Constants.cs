/// <summary>
/// Settings and progress shared by every scene, and the Resources folders of the chapters' prefabs.
/// </summary>
public static class Constants
{
    public static bool IsAudioActive = true;
    public static bool IsMusicActive = true;
    public static bool IsSubtitlesActive = true;
    public static bool IsTutorialsActive = true;
    public static bool IsIconsActive = true;

    public static Language language;
    public static Dificulty dificulty;

    /// <summary>
    /// The chapter reached, starting at 1.
    /// </summary>
    public static int chapterprogress = 1;

    /// <summary>
    /// Build index of the cinematic scene loaded on top of the gameplay, so it can be unloaded.
    /// </summary>
    public static int currentCinematicIndex;

    public const string Chapter1Prefab = "Chapter1/Prefabs/";
    public const string Chapter1UI = "Chapter1/Prefabs/UI/";
    public const string Chapter3Prefab = "Chapter3/Prefabs/";
}
