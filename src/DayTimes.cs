/// <summary>
/// Parts of the day, in the order of DayTimeManager's countdowns.
/// </summary>
public enum DayTimes
{
    Morning,
    Midday,
    Sunset,
    Night
}
