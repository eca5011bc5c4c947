/// <summary>
/// Scenes of the cinematics that end a section of chapter 5; the name is loaded as a scene.
/// </summary>
public enum Chapter5FinalCinematic
{
    C5_2,
    C5_3,
    C5_4
}
