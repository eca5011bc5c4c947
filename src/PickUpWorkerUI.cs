using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PickUpWorkerUI : MonoBehaviour
{
    public UnityAction<int> CompleteWorkerSelection = null;

    [Header("Current State")]
    [SerializeField] private Transform target = null;
    
    [Header("Settings")]
    [SerializeField] private GameObject[] workersSlots = null;

    /// <summary>
    /// Holds the head sprites indexed by Worker.skin; stays null until Initialized runs, and
    /// SetWorkerSlot needs it set.
    /// </summary>
    private Sprite[] spriteHeads = null;

    private void Awake()
    {
    }

    //Change the worker window position to near the character
    private void Update()
    {
        //If there isnt a target return
        if (!target)
            return;

        //Change position worker window
        this.transform.position = target.position;
    }

    //shows the worker UI with the characteres inside the window assigned on this method
    public void Initialized(Sprite []workersHeads)
    {
        this.spriteHeads = workersHeads;
        // Starts with every slot hidden and no target, so Update does not move the window until
        // SetWorkerSlot gives it one.
        this.HideWorkerSlots();
    }

    /// <summary>
    /// Metodo que pone en el window del trabajo a las personas
    /// </summary>
    public void SetWorkerSlot(Transform windowToSet, List<FollowAI> followers)
    {
        //Save the target ICompliebleSystem
        this.target = windowToSet;

        //Create the worker list
        List<Worker> workers = new List<Worker>();
        //Turn the followers into Worker list
        for (int i = 0; i < followers.Count; i++)
        {
            // Followers without a Worker component are skipped, so slot i shows the i-th follower
            // that has one, not followers[i].
            if(followers[i].TryGetComponent(out Worker worker))
            {
                workers.Add(worker);
            }
        }

        //for each slot on window active and Set head.
        for (int i = 0; i < this.workersSlots.Length; i++)
        {
            //if there is more followers active slot
            if (workers.Count > i)
            {
                this.workersSlots[i].SetActive(true);
                // Here skin indexes spriteHeads directly, while UIActionsManager uses skin - 1 for
                // its faces, so the two sprite arrays are offset by one.
                this.workersSlots[i].transform.GetChild(0).GetComponent<Image>().sprite = this.spriteHeads[workers[i].skin];
            }
            else
            {
                //Disable slot
                this.workersSlots[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// hide all last worker slot activated
    /// </summary>
    public void HideWorkerSlots()
    {
        for (int i = 0; i < workersSlots.Length; i++)
        {
            workersSlots[i].SetActive(false);
        }
        // Clearing the target stops Update from moving the hidden window.
        target = null;
    }

    /// <summary>
    /// Call event wich send the index of the worker selected
    /// </summary>
    /// <param name="workerId">Index of worker selected</param>
    public void SelectWorker(int workerId)
    {
        //if there is a subscribedMethod, send.
        if(CompleteWorkerSelection != null)
        {
            CompleteWorkerSelection(workerId);
        }
    }

    /// <summary>
    /// No bounds check: workerId must be below the number of slots.
    /// </summary>
    public GameObject GetCustomWorkerSlot(int workerId)
    {
        return workersSlots[workerId];
    }
}
