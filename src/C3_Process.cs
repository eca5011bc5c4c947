/// <summary>
/// Saved steps of chapter 3, after its stages 1 to 4 (horse, runner, convent, dream).
/// </summary>
public enum C3_Process
{
    ExitCisterDream = 5
}
