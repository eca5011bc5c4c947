/// <summary>
/// State of the chapter 4 game.
/// </summary>
public enum Chapter4GameState
{
    Gameplay,
    TutorialCompleted,
    GameOver,
    GameCompleted
}
