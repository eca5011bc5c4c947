/*
 * Records one needed item type and whether it has been obtained. ObtainItem only sets the flag to
 * true, and both fields can also be written through their properties.
 */
using UnityEngine;

[System.Serializable]

public class ItemsNeed
{
    [SerializeField] private ItemsType item;
    [SerializeField] private bool isComplete;
    
    public ItemsType Item 
    {
        get{return item;}
        set{item = value;}
    }
    public bool IsComplete
    {
        get{return isComplete;}
        set{isComplete = value;}
    }

    public void ObtainItem()
    {
        isComplete = true;
    }

}
