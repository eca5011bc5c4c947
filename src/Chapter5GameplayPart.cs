/// <summary>
/// Parts of the chapter 5 gameplay.
/// </summary>
public enum Chapter5GameplayPart
{
    Part_1,
    Part_2,
    Part_3
}
