/// <summary>
/// Serialized save record for one avatar; currentState holds a PlayerState cast to int, and the
/// array index is the avatar's playerID.
/// </summary>
[System.Serializable]
public struct AvatarsConfig
{
    public int currentState;
}
