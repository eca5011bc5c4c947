/// <summary>
/// The next minigame of chapter 1, in the order of Level1Manager.playerProcess.
/// </summary>
public enum Chapter1Minigames
{
    Fencing,
    Horse,
    Latin,
    Piano,
    Final
}
