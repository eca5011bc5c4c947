using System;
using UnityEngine;

/// <summary>
/// A compass target of chapter 4: the points it can be reached at and the icon shown for it.
/// </summary>
[Serializable]
public class Destination
{
    public Type type;
    public Sprite icon;
    public Transform[] points;

    public enum Type
    {
        Nursery_0_Enter, Nursery_1_Enter, Nursery_2_Enter,
        Nursery_0_Inside, Nursery_1_Inside, Nursery_2_Inside,
        Nursery_0_Receiver, Nursery_1_Receiver, Nursery_2_Receiver,
        Orphanage_Enter, Orphanage_Inside, Orphanage_Receiver,
        Refuge_Enter, Refuge_Inside, Refuge_Receiver,
        Street_Enter, Street_Exit, Supplier_Enter, Place_Exit
    }
}
