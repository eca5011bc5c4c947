/// <summary>
/// Sprite repositories of SpriteFinder.
/// </summary>
public enum RepositoryType
{
    UI
}
