/// <summary>
/// Sections of a chapter 4 day.
/// </summary>
public enum DaySection
{
    Morning,
    Midday,
    Sunset,
    Night
}
