/// <summary>
/// What kind of object the player can interact with; picks the icon and the action.
/// </summary>
public enum ActionsObjectsInteractuable
{
    Door,
    HidingPlace,
    SearchPlace,
    WorkPlace,
    WorkConvent,
    Classroom,
    Student
}
