/// <summary>
/// Saved steps of chapter 3.
/// </summary>
public enum C3_Process
{
    ExitCisterDream
}
