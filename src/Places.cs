/// <summary>
/// Rooms and places of the chapters.
/// </summary>
public enum Places
{
    Attic,
    Bathroom,
    Bedroom,
    CastleEntrance,
    Crops,
    Hallway,
    HallwayDown,
    Harbour,
    Kitchen,
    Patio,
    SickRooms,
    Studio
}
