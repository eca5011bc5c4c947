/// <summary>
/// The teachers of chapter 5.
/// </summary>
public enum Teachers
{
    Teacher1,
    Teacher2,
    Teacher3,
    Teacher4,
    Teacher5
}
