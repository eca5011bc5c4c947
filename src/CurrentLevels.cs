/// <summary>
/// Levels of a teacher; they are consecutive, as a level up adds one.
/// </summary>
public enum CurrentLevels
{
    None,
    Level_1,
    Level_2,
    Level_3,
    Level_4,
    Level_5,
    Level_6
}
