/// <summary>
/// Keys of the student pool.
/// </summary>
public enum StudentPoolType
{
    AllTypes
}
