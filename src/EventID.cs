/// <summary>
/// The events EventDispatcher carries.
/// </summary>
public enum EventID
{
}
