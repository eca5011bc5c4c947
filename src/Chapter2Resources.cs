/// <summary>
/// Resources a worker or a work place of chapter 2 holds.
/// </summary>
public enum Chapter2Resources
{
    Nothing,
    Grapes,
    FoodBasket
}
