/// <summary>
/// Keys of chapter 1, counted from 1.
/// </summary>
public enum Keys
{
    None,
    Key1,
    Key2,
    Key3,
    Key4,
    Key5,
    Key6,
    Key7,
    Key8,
    Key9,
    Key10
}
