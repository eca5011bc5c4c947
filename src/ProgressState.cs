/// <summary>
/// Progress saved through SaveManager.SaveProgress, as the chapter reached.
/// </summary>
public enum ProgressState
{
    // Leaving chapter 3's dream reaches chapter 4.
    ChangeScene = 4
}
