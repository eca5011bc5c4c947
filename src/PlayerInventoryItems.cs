/// <summary>
/// Supplies the chapter 4 player carries.
/// </summary>
public enum PlayerInventoryItems
{
    NurseryResupplies,
    OrphanResupplies,
    RefugeResupplies
}
