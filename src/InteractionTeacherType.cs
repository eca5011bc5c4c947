/// <summary>
/// What a teacher does with the student she is sent to: 1 talks to the student's parent, 2 to the
/// student, as TeacherBehavior.Interaction numbers them.
/// </summary>
public enum InteractionTeacherType
{
    Call = 1,
    Talkk
}
