/// <summary>
/// Actions of chapter 4 in the street; the order is that of UIManagerChapter4.actionContainers.
/// </summary>
public enum PlaceOutsideAction
{
    PickHomeless,
    PickOrphan,
    PickSick
}
