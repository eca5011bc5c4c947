/// <summary>
/// Dresses of Jeanne in chapter 5.
/// </summary>
public enum Chapter5Dresses
{
    Civil,
    Nun
}
