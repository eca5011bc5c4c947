/// <summary>
/// Saved progress steps.
/// </summary>
public enum ProgressState
{
    ChangeScene
}
