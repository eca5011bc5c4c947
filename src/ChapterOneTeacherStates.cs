/// <summary>
/// States of the teacher in the chapter 1 intro cinematics.
/// </summary>
public enum ChapterOneTeacherStates
{
    None,
    Idle,
    Sleeping,
    Speaking
}
