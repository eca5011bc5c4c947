/// <summary>
/// Regions of the procession, in the order it walks them.
/// </summary>
public enum ProcessionRegionType
{
    None,
    first,
    second,
    third,
    fourth,
    fifth
}
