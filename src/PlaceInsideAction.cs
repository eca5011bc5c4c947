/// <summary>
/// Actions of chapter 4 inside the places.
/// </summary>
public enum PlaceInsideAction
{
    FeedHomeless,
    FeedOrphan,
    FeedSick_0,
    FeedSick_1,
    FeedSick_2,
    TakeCareSick_0,
    TakeCareSick_1,
    TakeCareSick_2,
    ResupplyNursery_0,
    ResupplyNursery_1,
    ResupplyNursery_2,
    ResupplyOrphanage,
    ResupplyRefuge
}
