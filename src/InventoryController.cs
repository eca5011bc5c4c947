/*
 * Keeps the list of carried items. When automaticBasket is set, it calls SetBasket after every add
 * or removal so a basket object tracks whether anything is carried.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class InventoryController : MonoBehaviour
{
    public bool IsCarrying => currentItems.Count > 0;
    public List<PlayerInventoryItems> currentItems;
    public GameObject basket;

    [SerializeField] private bool automaticBasket;

    #region Core
    
    public void AddItem(PlayerInventoryItems itemToAdd) {
        currentItems.Add(itemToAdd);
        if (automaticBasket)
        {
            SetBasket(true);
        }
    }
    
    public void RemoveItems(PlayerInventoryItems? customItem = null) {
        if (customItem != null)
        {
            // Remove drops only the first equal entry, so duplicates need one call each.
            currentItems.Remove(customItem.Value);

            if (automaticBasket)
            {
                SetBasket(currentItems.Count > 0);
            }
            
            return;
        }
        
        currentItems.Clear();
        
        if (automaticBasket)
        {
            SetBasket(false);
        }
    }

    public void SetBasket(bool enabled) {
        if (!basket)
            return;

        // Even SetBasket(true) hides the basket while the list is empty.
        basket.SetActive(enabled && currentItems.Count > 0);
    }

    #endregion
}
