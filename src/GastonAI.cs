/*
 * Runs a helper character that, when given a work type, stops following the player, reaches the
 * room for that work, takes resources from the matching worker holding the most and then follows
 * the player again. SetWorkToRecollect starts a trip only while the current work is vagabond.
 * StartMovement walks to the queued door, Update detects the arrival and calls WarpMovement to
 * jump to the work's door, and SearchForWorkers picks the worker. Update then moves the worker's
 * stocks into gastonStocks, and after a three-second wait TimeToGoBack fires; BackToLastDoor,
 * called from outside, hands the load to GiveToJeanne and restores FollowAI. Separately, a timer
 * coroutine fills the stocks counter shown on the canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GastonAI : MonoBehaviour
{
    public enum GastonStates { Waiting, Walking, Recollecting }
    /// <summary>
    /// Vagabond means no trip is in progress; SetWorkToRecollect only acts in that state, and
    /// BackToLastDoor sets it back.
    /// </summary>
    Works currentWorkToRecollect = Works.vagabond;

    public GastonStates myCurrentState;
    public UnityEngine.Events.UnityAction TimeToGoBack;
    public UnityEngine.Events.UnityAction<Works, Chapter2Resources[]> GiveToJeanne;

    /// <summary>
    /// Three carry slots filled during collection and handed out by BackToLastDoor; a slot holding
    /// Nothing is free.
    /// </summary>
    Chapter2Resources[] gastonStocks = new Chapter2Resources[3];
    public DoorBehaviour lastDoor;
    public Transform target;
    /// <summary>
    /// Counter from 0 to 3, raised by SetStocks and shown by UpdatesStocks; it is separate from the
    /// gastonStocks slots.
    /// </summary>
    public int stocks;
    [Tooltip("Si se necesita que este invertido al mirar")]
    [SerializeField] bool invertedLook;

    UnityEngine.Events.UnityAction<Worker> InteractWithWorkerAction;

    List<DoorBehaviour> doorsToCross;
    List<Worker> workers;
    NavMeshAgent agent;
    AnimatorAI myAnimator;
    PlayerAgentMovement player;
    DoorManager doors;
    DoorBehaviour destinationDoor;
    RoomController currentRoom;
    Canvas myButtonCanvas;

    Worker workerWithMoreStocks; //aqui se guarda el trabajador con mas stocks para poner como destino hacia él
    GameObject gastonStocksImages; //aqui se guarda las imagenes de los stocks de gaston


    /// <summary>
    /// Index of the next entry of doorsToCross to walk to; it is reset only in BackToLastDoor, not
    /// when a new trip starts.
    /// </summary>
    int walkProgress;
    /// <summary>
    /// Seconds per stock, a third of the time given to Initialized.
    /// </summary>
    float addOneStockTime;
    /// <summary>
    /// Set once a Harvest or CollectBasket collection fills a slot; only then does BackToLastDoor
    /// call GiveToJeanne.
    /// </summary>
    bool collectSuccess;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        myAnimator = GetComponentInChildren<AnimatorAI>();
        myButtonCanvas = GetComponentInChildren<Canvas>();
        // Canvas child 0 holds the stock images and child 1 the wait button, which starts hidden
        // until the player enters the trigger.
        gastonStocksImages = myButtonCanvas.transform.GetChild(0).gameObject;
        myButtonCanvas.worldCamera = Camera.main;
        myButtonCanvas.transform.GetChild(1).gameObject.SetActive(false);
    }

    bool isInitialized;
    /// <param name="timeToGiveMoney">El tiempo en el que la IA se carga completamente</param>
    public void Initialized(float timeToGiveMoney, UnityEngine.Events.UnityAction<Worker> callBackWorkerInteract)
    {
        // The worker callback is replaced on every call, but the stock timer starts only on the
        // first, so a later call keeps the first rate. Example: 9 seconds gives one stock every 3
        // seconds, full after 9.
        InteractWithWorkerAction = callBackWorkerInteract;

        if (!isInitialized)
        {
            addOneStockTime = timeToGiveMoney / 3;
            StartCoroutine(SetStocks());
            isInitialized = true;
        }
    }

    private IEnumerator SetStocks()
    {
        // Runs for the object's lifetime: each pass waits, adds one stock while under 3, then
        // starts a fresh copy of itself, so at 3 it keeps waiting without changing anything.
        yield return new WaitForSeconds(addOneStockTime); // espera para sumar una recoleccion
        if (stocks < 3)
        {
            stocks++; //suma una recoleccion
            UpdatesStocks();
        }
        StartCoroutine(SetStocks());
    }

    public void CollectStocks() //Se recolecta los stocks de gaston
    {
        // Empties the counter and refreshes the images so the timer fills again from zero.
        stocks = 0;
        UpdatesStocks();
    }

    private void UpdatesStocks()
    {
        // Example with 3 image children and stocks 2: children 0 and 1 get the SP_Workpoints_1
        // sprite, child 2 gets SP_Workpoints_2.
        for (int i = 0; i < gastonStocksImages.transform.childCount; i++) //este for recorre el numero de hijos del canvas y con un if evalua si cambiar la imagen o no
        {
            if (i < stocks)
            {
                gastonStocksImages.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_1");
            }
            else if(i >= stocks)
            {
                gastonStocksImages.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/SP_Workpoints_2");
            }
        }
    }

    public void SetWorkToRecollect(int workToRecollect, DoorManager doors, RoomController currentRoom, List<Worker> workers, PlayerAgentMovement player)
    {
        // Ignored while a trip is running. The follow component is removed from the player's
        // followers and destroyed so it stops steering; BackToLastDoor adds a new one.
        if (currentWorkToRecollect == Works.vagabond)
        {
            this.doors = doors;
            this.player = player;
            this.currentRoom = currentRoom;
            player.ResetFollowers(GetComponent<FollowAI>());
            GetComponent<FollowAI>().enabled = false;
            Destroy(GetComponent<FollowAI>());
            this.workers = new List<Worker>();
            doorsToCross = new List<DoorBehaviour>();
            this.workers = workers;
            destinationDoor = null;

            // Cases 0 to 4 map to Harvest, HouseKeeping, SicknessCare, CollectBasket and Selling,
            // with custom doors 5, 6, 8 and 7 for the door cases. If lastDoor differs from the
            // work's door, it is queued and walked to, and the work's door becomes the warp
            // destination; if it already is that door, the search starts at once. With no lastDoor
            // neither branch runs. Any other value leaves the work as vagabond after the follow
            // component is already gone.
            switch (workToRecollect)
            {
                case 0:
                    currentWorkToRecollect = Works.Harvest;
                    if (lastDoor && lastDoor != doors.GetCustomDoor(5))
                    {
                        destinationDoor = doors.GetCustomDoor(5);
                        if (lastDoor) doorsToCross.Add(lastDoor);
                        StartMovement();
                    }
                    if (lastDoor && lastDoor == doors.GetCustomDoor(5))
                    {
                        SearchForWorkers();
                    }
                    break;
                case 1:
                    currentWorkToRecollect = Works.HouseKeeping;
                    // HouseKeeping checks the room's parent sibling index instead of a door: index
                    // 0 searches in place, any other walks to lastDoor with destinationDoor left
                    // null, so WarpMovement falls back to custom door 0.
                    if (currentRoom.transform.parent.GetSiblingIndex() != 0)
                    {
                        if (lastDoor) doorsToCross.Add(lastDoor);
                        StartMovement();
                    }
                    else
                    {
                        SearchForWorkers();
                    }
                    break;
                case 2:
                    currentWorkToRecollect = Works.SicknessCare;
                    if (lastDoor && lastDoor != doors.GetCustomDoor(6))
                    {
                        destinationDoor = doors.GetCustomDoor(6);
                        if (lastDoor) doorsToCross.Add(lastDoor);
                        StartMovement();
                    }
                    if (lastDoor && lastDoor == doors.GetCustomDoor(6))
                    {
                        SearchForWorkers();
                    }
                    break;
                case 3:
                    currentWorkToRecollect = Works.CollectBasket;
                    if (lastDoor && lastDoor != doors.GetCustomDoor(8))
                    {
                        destinationDoor = doors.GetCustomDoor(8);
                        if (lastDoor) doorsToCross.Add(lastDoor);
                        StartMovement();
                    }
                    if (lastDoor && lastDoor == doors.GetCustomDoor(8))
                    {
                        SearchForWorkers();
                    }
                    break;
                case 4:
                    currentWorkToRecollect = Works.Selling;
                    if (lastDoor && lastDoor != doors.GetCustomDoor(7))
                    {
                        destinationDoor = doors.GetCustomDoor(7);
                        if (lastDoor) doorsToCross.Add(lastDoor);
                        StartMovement();
                    }
                    if (lastDoor && lastDoor == doors.GetCustomDoor(7))
                    {
                        SearchForWorkers();
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void StartMovement()
    {
        // Each trip queues at most one door, so the first call walks to lastDoor and the call
        // after the warp, with walkProgress 1, goes to SearchForWorkers.
        if (walkProgress < doorsToCross.Count)
        {
            agent.enabled = true;
            agent.SetDestination(doorsToCross[walkProgress].transform.position);
            target = doorsToCross[walkProgress].transform;
            walkProgress++;
            myCurrentState = GastonStates.Walking;
        }
        else
        {
            SearchForWorkers();
        }
    }

    void WarpMovement()
    {
        if (!destinationDoor)
        {
            // HouseKeeping trips set no destination, so they land at custom door 0.
            destinationDoor = doors.GetCustomDoor(0);
        }
        print("Warp con walkrpocess en " + destinationDoor.transform.name);
        agent.Warp(destinationDoor.transform.position);
        StartMovement();
    }

    void SearchForWorkers()
    {
        List<Worker> possibleWorkers = new List<Worker>();

        // Only workers doing the current work are candidates.
        for (int i = 0; i < workers.Count; i++)
        {
            if (workers[i].myCurrentWork == currentWorkToRecollect)
            {
                possibleWorkers.Add(workers[i]);
            }
        }

        if (workers.Count > 0)
        {
            //seleccionar cuantos stocks tiene cada trabajador de las posibles opciones
            for (int i = 0; i < possibleWorkers.Count; i++)
            {
                // The first candidate with more than 0 stocks seeds the choice, and any later one
                // with equal or more replaces it, so ties go to the later worker. Example: stocks
                // 0, 2, 2, 1 pick the third. Candidates with 0 are never picked. The field is
                // cleared in BackToLastDoor, not here.
                if (workerWithMoreStocks != null && possibleWorkers[i].GetComponent<WorkBase>().GetStocks() >= workerWithMoreStocks.GetComponent<WorkBase>().GetStocks())
                {
                    workerWithMoreStocks = possibleWorkers[i];
                }
                if (workerWithMoreStocks == null && possibleWorkers[i].GetComponent<WorkBase>().GetStocks() > 0)
                {
                    workerWithMoreStocks = possibleWorkers[i];
                }
            }

            // With a pick, Update walks to that worker; otherwise, including an empty workers
            // list, the trip ends after 3 seconds with TimeToGoBack.
            if (workerWithMoreStocks)
            {
                target = workerWithMoreStocks.transform;
                myCurrentState = GastonStates.Recollecting;
                return;
            }
           
            StartCoroutine(WaitAMoment(3));
        }
        else
        {
            StartCoroutine(WaitAMoment(3));
        }
    }

    public void BackToLastDoor(DoorBehaviour doorToGo, RoomController currentRoom)
    {
        // The same array instance is passed and then cleared by the loop below, so a listener has
        // to copy the values during the call.
        if (GiveToJeanne != null && collectSuccess) GiveToJeanne(currentWorkToRecollect, gastonStocks);
        for (int i = 0; i < gastonStocks.Length; i++)
        {
            gastonStocks[i] = Chapter2Resources.Nothing;
        }
        // Resets the trip state so the next SetWorkToRecollect starts its walk list and worker
        // search fresh.
        walkProgress = 0;
        collectSuccess = false;
        workerWithMoreStocks = null;
        this.currentRoom = currentRoom;

        // Warps to doorToGo unless it is the work's own door; for HouseKeeping, a new room whose
        // parent has sibling index 0 means no warp. The door numbers match those in
        // SetWorkToRecollect.
        switch (currentWorkToRecollect)
        {
            case Works.Harvest:
                if (doors.GetCustomDoor(5) != doorToGo)
                {
                    agent.Warp(doorToGo.transform.position);
                }
                break;
            case Works.SicknessCare:
                if (doors.GetCustomDoor(6) != doorToGo)
                {
                    agent.Warp(doorToGo.transform.position);
                }
                break;
            case Works.Selling:
                if (doors.GetCustomDoor(7) != doorToGo)
                {
                    agent.Warp(doorToGo.transform.position);
                }
                break;
            case Works.CollectBasket:
                if (doors.GetCustomDoor(8) != doorToGo)
                {
                    agent.Warp(doorToGo.transform.position);
                }
                break;
            case Works.HouseKeeping:
                if (currentRoom.transform.parent.GetSiblingIndex() != 0)
                {
                    agent.Warp(doorToGo.transform.position);
                }
                break;
        }
        target = null;
        // A new follow component takes over movement toward the player; the work returns to
        // vagabond last, which lets the wait button show again.
        gameObject.AddComponent<FollowAI>().SetMeInPlayer(player);
        GetComponent<FollowAI>().Initialized(player.transform, null, null);
        currentWorkToRecollect = Works.vagabond;
    }


    #region MISCELLANIOUS METHODS

    /// <summary>
    /// Ends a collection or a failed search; after the delay, TimeToGoBack listeners decide the
    /// return.
    /// </summary>
    IEnumerator WaitAMoment(float momentToWait)
    {
        yield return new WaitForSeconds(momentToWait);
        if (TimeToGoBack != null) TimeToGoBack();
    }

    void Rotate(bool right)
    {
        // invertedLook swaps the meaning for models that face the other way.
        if (invertedLook)
        {
            right = !right;
        }
        // Facing is set by both a 0 or 180 degree yaw and a z scale of 1 or -1, and
        // AnimatorAI.Rotate gets the opposite flag.
        if (right)
        {
            myAnimator.transform.localRotation = Quaternion.Euler(0, 0, 0);
            myAnimator.transform.localScale = new Vector3(myAnimator.transform.localScale.x, myAnimator.transform.localScale.y, 1);
            myAnimator.Rotate(false);
        }
        else
        {
            myAnimator.transform.localRotation = Quaternion.Euler(0, 180, 0);
            myAnimator.transform.localScale = new Vector3(myAnimator.transform.localScale.x, myAnimator.transform.localScale.y, -1);
            myAnimator.Rotate(true);
        }
    }

    private void OnTriggerEnter(Collider col) //activa el boton de Esperar
    {
        // The wait button appears only for the player and only when no trip is running; leaving
        // hides it in any state.
        if(col.transform.GetComponent<PlayerAgentMovement>() && currentWorkToRecollect == Works.vagabond)
        {
            myButtonCanvas.transform.GetChild(1).gameObject.SetActive(true);
        }
    }

    private void OnTriggerExit(Collider col) // desactiva el boton de Esperar
    {
        if (col.transform.GetComponent<PlayerAgentMovement>())
        {
            myButtonCanvas.transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    #endregion

    void Update()
    {
        //Esto es para que el canvas che appea detras del pnj
        if(transform.GetChild(0).localScale.z == -1)
        {
            // The first child's local x follows its z scale: exactly -1 gives -0.5, any other
            // value 0.5.
            transform.GetChild(0).localPosition = new Vector3(-0.5f, transform.GetChild(0).localPosition.y, transform.GetChild(0).localPosition.z);
        }
        else
        {
            transform.GetChild(0).localPosition = new Vector3(0.5f, transform.GetChild(0).localPosition.y, transform.GetChild(0).localPosition.z);
        }

        if (myCurrentState == GastonStates.Walking || myCurrentState == GastonStates.Recollecting)
        {
            // Within 1 unit the agent is told to stay where it is; otherwise it keeps chasing
            // target, which may move.
            var checkPasths = Vector3.Distance(target.position, transform.position) <= 1;
            if (checkPasths)
            {
                agent.SetDestination(transform.position);
            }

            if (target && !checkPasths)
            {
                agent.SetDestination(target.position);
            }

            if (agent.hasPath && !checkPasths)
            {
                myAnimator.ChangeAnimation("Walk", false, true);

                // A dead zone between -0.1 and 0.1 on x velocity keeps the current facing;
                // negative x calls Rotate(true).
                if (agent.velocity.x <= -0.1f)
                {
                    Rotate(true);
                }
                else if (agent.velocity.x >= 0.1f)
                {
                    Rotate(false);
                }
            }
            else
            {
                myAnimator.DeactiveAnimations();
                // Arrival counts only with no path and within 4 units; the state switches to
                // Waiting first, so this block runs once per arrival.
                if (Vector3.Distance(target.position, transform.position) <= 4)
                {
                    if (myCurrentState == GastonStates.Walking)
                    {
                        myCurrentState = GastonStates.Waiting;
                        // Reaching the queued door means leaving the room: the agent jumps to the
                        // work's door and continues.
                        WarpMovement();

                    }
                    else if (myCurrentState == GastonStates.Recollecting)
                    {
                        myCurrentState = GastonStates.Waiting;
                        var workerStocks = workerWithMoreStocks.GetComponent<WorkBase>().GetStocks();

                        // Fills free slots in order while the worker has stocks, and only for
                        // Harvest and CollectBasket; other works take nothing and leave
                        // collectSuccess false. Example: 3 free slots and 5 worker stocks give 3
                        // Grapes and leave the worker 2; 1 stock gives one Grape and leaves 0.
                        for (int i = 0; i < gastonStocks.Length; i++)
                        {
                            switch (currentWorkToRecollect)
                            {
                                case Works.Harvest:
                                    if(gastonStocks[i] == Chapter2Resources.Nothing && workerStocks > 0)
                                    {
                                        collectSuccess = true;
                                        gastonStocks[i] = Chapter2Resources.Grapes;
                                        workerStocks--;
                                    }                                    
                                    break;
                                case Works.CollectBasket:
                                    if (gastonStocks[i] == Chapter2Resources.Nothing && workerStocks > 0)
                                    {
                                        collectSuccess = true;
                                        gastonStocks[i] = Chapter2Resources.Grapes;
                                        workerStocks--;
                                    }
                                    break;
                            }
                        }
                        workerWithMoreStocks.GetComponent<WorkBase>().SetStocks(workerStocks); //se le actualiza los stocks a el
                        // The worker callback runs only when the worker reports Ready after its
                        // stocks are written back.
                        if(workerWithMoreStocks.myCurrentState == Worker.myStates.Ready)
                        {
                            //Todas las acciones que se activan cuando el trabajador lo termina de hacer estan aqui
                            if (InteractWithWorkerAction != null) InteractWithWorkerAction(workerWithMoreStocks);
                        }                     
                       
                        // The 3-second wait happens whether or not anything was taken.
                        StartCoroutine(WaitAMoment(3));
                    }
                }
            }
        }
    }

}
