/// <summary>
/// Changes of the chapter 4 clock.
/// </summary>
public enum TimeState
{
    Morning,
    Night,
    Paused,
    Resumed
}
