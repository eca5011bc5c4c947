/*
 * Loads pooled door icons by door type under a given parent after a delayed call, and returns the
 * latest loaded icon to the pool.
 */
using Helper.CooperativeThreading;
using PoolSystem;
using UnityEngine;

public class DoorIcons : MonoBehaviour
{
    private readonly ObjectSettings<DoorType> Setup = new ObjectSettings<DoorType>();
    private readonly DelayCallForFrames NextFrame = new DelayCallForFrames();

    public Transform pool;
    public DoorType[] doorTypes;

    private GameObject pooledIcon;
    private Pool<DoorType> icons;

    /// <summary>
    /// Init must run before Load or UnLoad, since both use the pool built here.
    /// </summary>
    public void Init() { icons = new Pool<DoorType>(doorTypes, pool); }

    public void Load(DoorType type, Transform parent)
    {
        Setup.Parent = parent;
        Setup.Key = type;
        Setup.Position = Vector3.zero;
        Setup.WorldPositionStays = true;

        // Setup is one shared object read only when the delayed callback runs, so the last Load
        // before then decides its values.
        NextFrame.Start(null, () =>
        {
            pooledIcon = icons.Load(Setup);
        }, this);
    }

    public void UnLoad(DoorType type)
    {
        Setup.Clean();
        icons.UnLoad(type, pooledIcon);
    }
}
