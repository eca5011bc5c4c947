/// <summary>
/// How a minigame was started: in the game or in one of the demos.
/// </summary>
public enum DemoOptions
{
    NoDemo,
    Game,
    DemoChapter,
    DemoMinigame,
    ArgMinigame
}
