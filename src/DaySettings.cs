using System;

/// <summary>
/// The citizens spawned on one day of chapter 4.
/// </summary>
[Serializable]
public class DaySettings
{
    public CitizenType[] citizens;
}
