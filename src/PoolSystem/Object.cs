namespace PoolSystem
{
    /// <summary>
    /// Pool keys. Write it PoolSystem.Object, since it shares its name with UnityEngine.Object.
    /// </summary>
    public enum Object
    {
        Icons
    }
}
