/// <summary>
/// Levels of chapter 1, indexed from 0 while Level1Manager.playerLevel starts at 1.
/// </summary>
public enum Chapter1Levels
{
    Easy,
    Medium,
    Hard,
    Final
}
