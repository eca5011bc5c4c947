/*
 * Drives a worker character from vagabond to hired follower to assigned job, reporting back
 * through its UnityAction events. Initialized spawns the beggar model, Hire swaps in the worker
 * model and attaches following, and SetToWork adds the job component. Once the state becomes
 * Walking, Update subscribes to FollowAI.ReachDestination and marks the workplace occupied. On
 * arrival the state becomes Working and the job is initialized. WorkCompleted reports the stock
 * count, CancelWork returns the worker to following, and Fire deactivates it. The flags
 * canInteract, cannotInteract and canCancel gate the player trigger and cancelling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System;
using UnityEngine.Events;

public class Worker : MonoBehaviour
{
    #region Events
    /// <summary>
    /// Each event passes this worker. InteractWithWorker comes from the player trigger,
    /// WorkerWorking from arrival, CancelWorking from CancelWork, and WorkComplete from
    /// WorkCompleted with the WorkBase stock count.
    /// </summary>
    public UnityAction<Worker> InteractWithWorker;
    public UnityAction<Worker> WorkerWorking;
    public UnityAction<Worker> CancelWorking;
    public UnityAction<Worker, int> WorkComplete;
    public UnityAction<Worker, string> WorkerWasActive;

    #endregion

    #region Worker States
    public bool inDoor;
    public bool isInitialized;
    /// <summary>
    /// Must be true for the trigger to raise InteractWithWorker. It is reset after each raise, so
    /// one set yields one interaction.
    /// </summary>
    public bool towardMe = false;
    public bool inSameRoom;
    [HideInInspector] public PlayerAgentMovement player;
    public myStates myCurrentState = myStates.Idle;
    public enum myStates
    {
        Idle,
        Following,
        Walking,
        Working,
        Ready,
        clockWise
    }
    /// <summary>
    /// Suffix for the model prefabs, with 0 promoted to 1. Example: skin 2 loads "Beggar02" and
    /// later "Worker2".
    /// </summary>
    public int skin;
    [SerializeField] private UnityEngine.UI.Button cancelWorkButton;
    #endregion

    #region Stats
    [Header("Worker Stats")]
    [Range(0, 100)] public int harvestStatus;
    [Range(0, 100)] public int collectBasketStatus;
    [Range(0, 100)] public int sicknessStatus;
    [Range(0, 100)] public int housekeepingStatus;
    [Range(0, 100)] public int sellingStatus;
    #endregion

    public Works myCurrentWork = Works.vagabond;
    [HideInInspector] public Sprite[] symbolsSprites;

    #region Components
    private GameObject myCharacter;
    private BoxCollider myCollider;
    private BoxCollider uiCollider;
    private Image adviceImage;
    #endregion
    #region Unity Methods
    private void Awake()
    {
        myCollider = GetComponent<BoxCollider>();
        // Requires a child-of-child holding both a BoxCollider and an Image. Both colliders start
        // disabled until Initialized, WorkCompleted or EnabledDisable turns them on.
        uiCollider = transform.GetChild(0).GetChild(0).GetComponent<BoxCollider>();

        adviceImage = uiCollider.GetComponent<Image>();
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

        uiCollider.enabled = false;
        myCollider.enabled = false;

        if (cancelWorkButton)
            cancelWorkButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Makes the Walking setup in Update run once per assignment. WorkCompleted and CancelWork
    /// clear it.
    /// </summary>
    bool waitingForWork;

    private void Update()
    {
        // Needs FollowAI and WorkBase components and a set player. The ReachDestination
        // subscription is removed again in OnReachDestination.
        if (myCurrentState == myStates.Walking && !waitingForWork)
        {
            waitingForWork = true;
            FollowAI followAi = GetComponent<FollowAI>();
            followAi.ReachDestination += OnReachDestination;
            canInteract = false;

            player.ResetFollowers(GetComponent<FollowAI>());
            GetComponent<WorkBase>().myWorkPlace.SetWorkerHere(true);

        }

        // && binds before ||, so the button shows whenever Working, or when Ready with the Selling
        // job. It is only hidden by CancelWork, and cancelWorkButton must be assigned here even
        // though Awake checks it.
        if (myCurrentState == myStates.Working || myCurrentState == myStates.Ready && myCurrentWork == Works.Selling)
        {
            cancelWorkButton.gameObject.SetActive(true);
        }
    }
    #endregion


    #region Workers Methods
    [SerializeField] private bool cannotInteract;
    private bool alreadySet = false;

    public void Initialized(Sprite[] _symbolSprites, PlayerAgentMovement _player)
    {
        // alreadySet turns every later call into a no-op.
        if (!alreadySet)
        {
            alreadySet = true;

            if (skin == 0)
                skin = 1;


            symbolsSprites = _symbolSprites;
            myCharacter = Instantiate(Resources.Load<GameObject>("Chapter2/Characters/" + "Beggar0" + skin.ToString()), transform);
            myCharacter.transform.localPosition = new Vector3(0, 2.5f, 0);
            myCollider.enabled = true;
            isInitialized = true;

            // A worker already Working at start gets the animator bool for its job. Selling and
            // SicknessCare share "Work".
            if (myCurrentState == myStates.Working)
            {
                switch (myCurrentWork)
                {
                    case Works.CollectBasket:
                        myCharacter.GetComponent<Animator>().SetBool("Cook", true);
                        break;

                    case Works.Harvest:
                        myCharacter.GetComponent<Animator>().SetBool("Harvest", true);
                        break;

                    case Works.HouseKeeping:
                        myCharacter.GetComponent<Animator>().SetBool("Sweeping", true);
                        break;
                    case Works.Selling:
                        myCharacter.GetComponent<Animator>().SetBool("Work", true);
                        break;

                    case Works.SicknessCare:
                        myCharacter.GetComponent<Animator>().SetBool("Work", true);
                        break;
                }
            }

            if (myCurrentWork == Works.vagabond)
            {
                // SetFollower needs a FollowAI component and uses the player given here.
                Invoke(nameof(SetFollower), 1);
            }
        }
    }

    bool firstTime = true;
    /// <summary>
    /// The model swap runs 0.5 later through SetNewSkinDelay, while the puff particle plays and is
    /// destroyed after 3.
    /// </summary>
    public void Hire(GameObject puffParticle)
    {
        myCurrentWork = Works.NoWork;
        myCurrentState = myStates.Following;

        Invoke(nameof(SetNewSkinDelay), 0.5f);

        GameObject mySparkleParticle = Instantiate(puffParticle, transform);
        mySparkleParticle.transform.localPosition = Vector3.zero;
        Destroy(mySparkleParticle, 3);

        FollowAI followAI = gameObject.GetComponent<FollowAI>();
        // When no NavMeshAgent exists, one is added and FollowAI is assumed to exist already.
        // Otherwise FollowAI is added if missing.
        if (!GetComponent<NavMeshAgent>())
        {
            gameObject.AddComponent<NavMeshAgent>();
            followAI.SetMeInPlayer(player);
        }

        else
        {
            if (followAI)
                followAI.SetMeInPlayer(player);
            else
                gameObject.AddComponent<FollowAI>().SetMeInPlayer(player);
        }

        firstTime = false;
    }

    void SetNewSkinDelay()
    {
        Destroy(myCharacter);
        myCharacter = Instantiate(Resources.Load<GameObject>("Chapter2/Characters/Worker" + skin.ToString()), transform);
        myCharacter.transform.localPosition = new Vector3(0, 2.5f, 0);
        GetComponent<FollowAI>().SetNewAvatar(myCharacter);
    }

    void SetFollower()
    {
        GetComponent<FollowAI>().SetMeInPlayer(player);
    }

    [SerializeField] private bool canInteract = true;

    public void CancelWork()
    {
        // Cancelling needs interaction allowed and canCancel true; otherwise only the flags are
        // logged.
        if (!cannotInteract && canCancel)
        {
            // Raised first, so subscribers still see the job component attached and myCurrentWork
            // holding the job.
            CancelWorking?.Invoke(this);

            GetComponent<WorkBase>().StopWorker();
            GetComponent<FollowAI>().SetMeInPlayer(player);
            myCurrentState = myStates.Following;
            myCurrentWork = Works.NoWork;
            cancelWorkButton.gameObject.SetActive(false);
            cannotInteract = false;
            canInteract = true;
            waitingForWork = false;
            Destroy(GetComponent<WorkBase>());
        }
        else
        {
            Debug.Log(string.Format("Cannot Interact:{0} / CanCancel:{1}", cannotInteract, canCancel));
        }
    }


    private bool canCancel = true;
    /// <summary>
    /// canCancel takes activeForCancelTutorial, so a plain call blocks CancelWork. Example: (true)
    /// turns both colliders on with cancel blocked. (true, true) turns both colliders off but keeps
    /// interaction and cancel allowed.
    /// </summary>
    public void EnabledDisable(bool enable, bool activeForCancelTutorial = false)
    {
        canCancel = activeForCancelTutorial;
        cannotInteract = !enable;
        GetComponent<BoxCollider>().enabled = enable;
        if (uiCollider)
        {
            if (activeForCancelTutorial)
            {
                GetComponent<BoxCollider>().enabled = false;
                uiCollider.enabled = false;
            }
            else
                uiCollider.enabled = enable;
        }
    }

    public void SetToWork(Works myWork)
    {
        // Any previous job component is destroyed before the new one is added. Works values
        // without a case, such as NoWork, add no component.
        Destroy(GetComponent<WorkBase>());

        myCurrentWork = myWork;
        switch (myWork)
        {
            case Works.Harvest:
                gameObject.AddComponent<Harvest>();
                break;

            case Works.CollectBasket:
                gameObject.AddComponent<CollectBascket>();
                break;

            case Works.SicknessCare:
                gameObject.AddComponent<SicknessCare>();
                break;

            case Works.HouseKeeping:
                gameObject.AddComponent<HouseKeeper>();
                break;

            case Works.Selling:
                gameObject.AddComponent<Selling>();
                break;

        }
    }

    private void WarpPosition(Vector3 posToWarp)
    {
        NavMeshAgent worker = GetComponent<NavMeshAgent>();
        worker.Warp(posToWarp);
        transform.position = posToWarp;
    }

    /// <summary>
    /// Removes the component for the current job, returns the worker to vagabond and deactivates
    /// it. It also hides the same player signal id used in OnTriggerExit.
    /// </summary>
    public void Fire()
    {
        switch (myCurrentWork)
        {
            case Works.Harvest:
                Destroy(gameObject.GetComponent<Harvest>());
                break;

            case Works.CollectBasket:
                Destroy(gameObject.GetComponent<CollectBascket>());
                break;

            case Works.SicknessCare:
                Destroy(gameObject.GetComponent<SicknessCare>());
                break;

            case Works.HouseKeeping:
                Destroy(gameObject.GetComponent<HouseKeeper>());
                break;

            case Works.Selling:
                Destroy(gameObject.GetComponent<Selling>());
                break;
        }

        myCurrentWork = Works.vagabond;
        gameObject.SetActive(false);
        if (player)
            player.GetComponent<PlayerUISignals>().HideUISignal(99);

    }

    /// <summary>
    /// Integer division drops the units digit of the stat. Example: harvestStatus 45 gives 45/10 =
    /// 4 and (30-4)*2 = 52. Over stats 0–100 the results range 60–40 for Harvest and CollectBasket,
    /// 120–80 for HouseKeeping, 90–60 for SicknessCare and 30–20 for Selling. Any other job returns
    /// 0.
    /// </summary>
    public float GetWorkTime()
    {
        float workTime = 0;
        switch (myCurrentWork)
        {
            case Works.Harvest:
                workTime = (30 - harvestStatus / 10) * 2;
                break;

            case Works.CollectBasket:
                workTime = (30 - collectBasketStatus / 10) * 2;
                break;

            case Works.HouseKeeping:
                workTime = (30 - housekeepingStatus / 10) * 4;
                break;
            case Works.SicknessCare:
                workTime = (30 - sicknessStatus / 10) * 3;
                break;
            case Works.Selling:
                workTime = (30 - sellingStatus / 10);
                break;
        }


        return workTime;
    }

    private void OnReachDestination()
    {
        FollowAI followAi = GetComponent<FollowAI>();
        // Unsubscribing makes the handler run once per trip, matching the single subscription made
        // in Update.
        followAi.ReachDestination -= OnReachDestination;
        myCurrentState = myStates.Working;
        GetComponent<WorkBase>().Initialized();

        if (WorkerWorking != null)
            WorkerWorking.Invoke(this);
    }
    /// <summary>
    /// Re-enables the advice collider and interaction, and clears waitingForWork so a later Walking
    /// state repeats the setup. A subscriber needs WorkBase still attached, since the event payload
    /// reads its stocks.
    /// </summary>
    public void WorkCompleted()
    {
        uiCollider.enabled = true;
        canInteract = true;
        waitingForWork = false;
        if (WorkComplete != null)
        {
            WorkComplete(this, GetComponent<WorkBase>().GetStocks());
        }
    }
    public void WorkerInDefault()
    {
        myCurrentWork = Works.NoWork;
        myCurrentState = myStates.Idle;
    }
    public Sprite[] GetSymbolSprites()
    {
        return symbolsSprites;
    }
    #endregion

    private void OnTriggerStay(Collider col)
    {
        if (col.CompareTag("Player") && canInteract)
        {
            // The player reference is refreshed from whichever player collider stays inside the
            // trigger.
            player = col.GetComponent<PlayerAgentMovement>();
            // && binds first: Following always passes, and any other state except Ready passes only
            // with fewer than four followers.
            if (myCurrentState != myStates.Ready && player.GetAllFollowers().Count < 4 || myCurrentState == myStates.Following)
            {
                if (!cannotInteract)
                {
                    // Only a vagabond or a current follower can raise InteractWithWorker.
                    if (myCurrentWork == Works.vagabond || myCurrentState == myStates.Following)
                    {
                        if (towardMe)
                        {
                            if (InteractWithWorker != null)
                            {
                                InteractWithWorker(this);
                                towardMe = false;
                            }
                        }

                    }

                }
            }
        }
    }

    private void OnTriggerExit(Collider col)
    {
        // Only a following worker reacts when the player leaves. It hides the signal and, once
        // hired, the advice image.
        if (col.CompareTag("Player") && myCurrentState == myStates.Following)
        {
            col.GetComponent<PlayerUISignals>().HideUISignal(99);
            if (myCurrentState != myStates.Ready)
            {

                if (myCurrentWork != Works.vagabond)
                {
                    adviceImage.gameObject.SetActive(false);
                }

            }
        }
    }
}
