/// <summary>
/// Kinds of citizens of chapter 4; also the key of the citizen pool.
/// </summary>
public enum CitizenType
{
    None,
    Homeless,
    Orphan,
    Sick,
    Lord,
    Supplier,
    NurserySuppliesReceiver,
    OrphanageSuppliesReceiver,
    RefugeSuppliesReceiver
}
