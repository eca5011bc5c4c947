/// <summary>
/// Identifies a citizen of chapter 4, kept by the room it is left in.
/// </summary>
public enum CitizenID
{
}
