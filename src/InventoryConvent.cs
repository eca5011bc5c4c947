/*
 * Keeps up to three collected item types and shows or hides the basket object to match. Listeners
 * learn of each item added and of the list being cleared.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class InventoryConvent : MonoBehaviour
{
    [SerializeField]List<ItemsType> itemsInList = new List<ItemsType>();
    public List<ItemsType> ItemsInList{get{return itemsInList;}}

    public UnityAction<int, ItemsType> newItem;
    public UnityAction finalList;
    public GameObject basket;
    private int itemCount;
    public void NewItemInList(ItemsType item)
    {
        // Caps the list at three items and ignores any further item without notice. The slot index
        // is passed before it is incremented, so the first item reports 0.
        if(itemCount<3)
        {
            itemsInList.Add(item);
            newItem?.Invoke(itemCount, item);
            itemCount++;
            basket.SetActive(true);
        }
    }

    public void RemoveItemInList()
    {
        itemsInList.Clear();
       // finalList is raised after the list is cleared but before itemCount is reset.
       finalList?.Invoke();
       itemCount = 0;
       basket.SetActive(false);
    }

    public void DisableBasket()
    {
        basket.SetActive(false);
    }

    public void ActivateBasket()
    {
        // Shows the basket only when the list holds at least one item; it never hides it.
        if(itemsInList.Count>0)
        {
            basket.SetActive(true);
        }
    }
    

}
