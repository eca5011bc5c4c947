/// <summary>
/// Works of chapter 2.
/// </summary>
public enum Works
{
    NoWork,
    Harvest,
    SicknessCare,
    Selling,
    HouseKeeping,
    CollectBasket,
    vagabond
}
