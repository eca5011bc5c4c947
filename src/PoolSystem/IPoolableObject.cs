namespace PoolSystem
{
    /// <summary>
    /// Told by Pool when it is handed out and when it is handed back.
    /// </summary>
    public interface IPoolableObject
    {
        void OnLoad();
        void OnUnload();
    }
}
