/*
 * Models a workplace that holds up to three stocked resources of one configured type and that one
 * compatible worker can occupy. SetResourcesInMe pulls matching items out of a caller's array, and
 * RestResources drops the newest item. Both redraw the slot icons under the canvas's second child
 * and refresh the store display through UpdateStore. The interaction icon shows only when the
 * player can do this work type and nobody is working here. SetWorkerHere, DisableWorkPlace and
 * WorkPlacesManager all write that occupancy flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorkPlace : InteractuableObjectBase
{
    private float rangeToUi = 2;
    /// <summary>
    /// Number of stocked resources. SetResourcesInMe caps it at 3, and RestResources resets it to
    /// currentResources.Count.
    /// </summary>
    public int stocks;
    public Works workPlaceType;
    public bool someoneIsWorkingHere;
    [SerializeField] private GameObject store;
    [Header("Store Settings")]
    [SerializeField] private Chapter2Resources storeType;
    private PlayerAgentMovement player;

    private Canvas stocksCanvas;
    Color myInteractableColor;

    new Rigidbody rigidbody;
    List<Chapter2Resources> currentResources;
    /// <summary>
    /// Ends up as the resource in the last filled slot, or Nothing once stock is emptied or
    /// cleared.
    /// </summary>
    Chapter2Resources currentResourceToSell;

    protected override void Awake()
    {
        base.Awake();
        currentResources = new List<Chapter2Resources>();
        // Null when no child has a Canvas. In that case every slot and store refresh in Awake,
        // SetResourcesInMe and RestResources is skipped.
        stocksCanvas = GetComponentInChildren<Canvas>();
        actionObject = ActionsObjectsInteractuable.WorkPlace;
        // Stays false until IconInfo or IconHide evaluates compatibility, so no icon appears
        // before then.
        canShowIcon = false;
        if (stocksCanvas)
        {
            UpdateStore();
        }
    }
    public override void Initialized(PlayerAgentMovement playerMove = null)
    {
        player = playerMove;
    }

    protected override void ActionActive()
    {
        base.ActionActive();
    }

    protected override void IconInfo()
    {
        // Dereferences player, so Initialized must have run with a non-null player before the base
        // icon hooks call this.
        canShowIcon = player.GetWorkerCompatibility(workPlaceType) && !someoneIsWorkingHere;
        base.IconInfo();
    }

    protected override void IconHide()
    {
        canShowIcon = player.GetWorkerCompatibility(workPlaceType) && !someoneIsWorkingHere;
        base.IconHide();
    }

    public void SetWorkerHere(bool workerHere)
    {
        if (workerHere)
        {
            // An arriving worker first triggers the base near-handler with false, and only then is
            // the place marked occupied.
            OnIsNear(false);
        }
        someoneIsWorkingHere = workerHere;
        canShowIcon = !workerHere;
    }

    public void SetForTutorial()
    {
        // Drops the two newest resources. RemoveAt(-1) throws if fewer than two are stocked.
        RestResources();
        RestResources();
    }
    /// <summary>
    /// Matching entries are replaced with Nothing through the ref array, so the caller sees them
    /// consumed. Example: storeType Grapes, stocks 2, array [Grapes, Grapes, FoodBasket]. The first
    /// Grapes is taken and stocks becomes 3, the second is left because the cap is reached, and the
    /// array ends as [Nothing, Grapes, FoodBasket].
    /// </summary>
    public void SetResourcesInMe(ref Chapter2Resources[] resourcesSended)
    {
        for (int i = 0; i < resourcesSended.Length; i++)
        {
            if (resourcesSended[i] == storeType && stocks < 3)
            {
                currentResources.Add(resourcesSended[i]);
                resourcesSended[i] = Chapter2Resources.Nothing;
                stocks++;
            }
        }

        if (stocksCanvas)
        {
            print("Stocks " + stocks);
            // The canvas is enabled even when nothing matched.
            stocksCanvas.enabled = true;

            // Each slot image below stocks gets the Grapes icon for grapes and the basket icon for
            // anything else. Every remaining slot gets the free icon. UpdateStore runs once per
            // filled slot.
            for (int i = 0; i < stocksCanvas.transform.GetChild(1).childCount; i++)
            {
                if (i < stocks)
                {
                    if (currentResources[i] == Chapter2Resources.Grapes)
                    {
                        stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_Grapes");
                    }

                    else
                    {
                        stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_basketicon");
                    }
                    currentResourceToSell = currentResources[i];
                    UpdateStore();
                }

                else
                    stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_freeicon");

            }
        }
    }

    public void RestResources()
    {
        // Throws ArgumentOutOfRangeException when the list is empty, because the index becomes -1.
        currentResources.RemoveAt(currentResources.Count - 1);
        stocks = currentResources.Count;
        if (stocksCanvas)
        {
            stocksCanvas.enabled = true;
            for (int i = 0; i < stocksCanvas.transform.GetChild(1).childCount; i++)
            {
                if (i < stocks)
                {
                    // The icon is picked here by testing for FoodBasket. Anything else gets the
                    // grapes icon.
                    if (currentResources[i] == Chapter2Resources.FoodBasket)
                    {
                        stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_basketicon");
                    }

                    else
                    {
                        stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_Grapes");
                    }
                    currentResourceToSell = currentResources[i];
                    UpdateStore();
                }

                else
                    stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_freeicon");

            }
            // When the last item is gone, UpdateStore runs with stocks 0, which turns off the
            // stocked indicator for the store type.
            if (stocks == 0)
            {
                currentResourceToSell = Chapter2Resources.Nothing;
                UpdateStore();
            }
        }
    }

    /// <summary>
    /// Under store, child 0 holds the type markers and child 1 the stocked markers. Index 0 is
    /// FoodBasket and index 1 is Grapes. Example: Grapes with stocks 2 turns on both index-1
    /// children and turns off both index-0 children. Nothing turns all four off. Other enum values
    /// change nothing.
    /// </summary>
    private void UpdateStore()
    {
        switch (storeType)
        {
            case Chapter2Resources.FoodBasket:
                store.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                store.transform.GetChild(1).GetChild(0).gameObject.SetActive(stocks > 0);
                store.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                store.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);
                break;
            case Chapter2Resources.Grapes:
                store.transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                store.transform.GetChild(1).GetChild(1).gameObject.SetActive(stocks > 0);
                store.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                store.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
                break;
            case Chapter2Resources.Nothing:
                store.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                store.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
                store.transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                store.transform.GetChild(1).GetChild(1).gameObject.SetActive(false);

                break;
        }
    }

    public void DisableWorkPlace(bool forTutorialComplete = false)
    {
        // With forTutorialComplete true, occupancy and canvas visibility are kept, but the stock
        // is still cleared.
        if (!forTutorialComplete)
            someoneIsWorkingHere = false;

        // Assumes exactly three slots.
        if (stocksCanvas)
        {
            // Stock and the resource list are reset only when a canvas exists; without one they
            // keep their values.
            stocks = 0;
            currentResources.Clear();
            for (int i = 0; i < 3; i++)
                stocksCanvas.transform.GetChild(1).GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_freeicon");

            if (!forTutorialComplete)
                stocksCanvas.enabled = false;

            currentResourceToSell = Chapter2Resources.Nothing;
        }
    }
}
