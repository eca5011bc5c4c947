/// <summary>
/// State of a chapter 5 student; saved by name.
/// </summary>
public enum StudentState
{
    NotRecluted,
    Student,
    Mentor,
    Call
}
