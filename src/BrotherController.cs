/*
 * A Unity MonoBehaviour that guides a companion NPC along scripted routes of AISectionPosition
 * waypoints, picked by Level1Manager.playerLevel and playerProcess. Update waits for the player to
 * come within 2 units, then Move sends the NavMeshAgent to the section's finalPosition. When the
 * path ends, OnEndMovement advances walkProcess and either idles, starts the repeating InKey loop,
 * or runs DoorTransition, which may hide the character and raise LeftRoom. ChangePosition reloads
 * the section through UpdateSectionInformation and warps to its initPosition. Self-rescheduling
 * Invoke and coroutine loops (facing, key UI, guard warnings, coughing, minigame bubble) run
 * alongside Update and share its flags.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Expects on the same object a BlinkController, a NavMeshAgent, a BoxCollider and a SortingGroup,
/// and among its children a BrotherCharacter, an Animator and an Image with at least two child
/// Images (symbol first, key second).
/// </summary>
public class BrotherController : MonoBehaviour
{
    /// <summary>
    /// Update polls the state every frame: Walk ends through OnEndMovement and Carring through
    /// OnEndToCarryObject once the agent has no path, while WalkTowardObs only clears canMove.
    /// </summary>
    public enum States
    {
        Idle, Walk, WalkTowardObs, Carring, Key, KeyTime
    }

    /// <summary>
    /// Raised by EnterToDoor when the NPC finishes a door transition while still walking;
    /// subscribers are optional because of the null check.
    /// </summary>
    public UnityAction LeftRoom;
    /// <summary>
    /// Raised from InKey only while playerLevel is 1 and playerProcess is 1.
    /// </summary>
    public UnityAction WaitForKeyAction;

    public States myCurrentState;
    //Variable para controlar cuanto tiempo debe esperar Audet para esperar que se le abra una puerta
    [Header("Wait For enter to door Behaviour")]
    [Tooltip("Es la cantidad de tiempo que se va a esperar si Adudet va a entrar a una puerta")]
    public float delayToWait;

    [SerializeField] GameObject player;

    /// <summary>
    /// When set, the Z key in Update advances the route by hand.
    /// </summary>
    [SerializeField] bool test;

    /// <summary>
    /// Indexed at 1 (hand symbol in key sections), 7 (guard warning), 6 (minigame past level 3) and
    /// playerProcess + 2 (minigame up to level 3), so it needs at least eight entries.
    /// </summary>
    [SerializeField] Sprite[] spritesSymbols;
    /// <summary>
    /// Indexed by keyToShow minus one, so key 1 uses element 0.
    /// </summary>
    [SerializeField] Sprite[] spritesKeys;

    /// <summary>
    /// UpdateSectionInformation picks one array per level: levels 1 to 3 by playerProcess 0 to 3,
    /// and level 4 only for process 1.
    /// </summary>
    [Header("Section 1")]
    [SerializeField] AISectionPosition[] section1ToFencing;
    [SerializeField] AISectionPosition[] section1ToHorse;
    [SerializeField] AISectionPosition[] section1ToLatin;
    [SerializeField] AISectionPosition[] section1ToMusic;
    [Header("Section 2")]
    [SerializeField] AISectionPosition[] section2ToFencing;
    [SerializeField] AISectionPosition[] section2ToHorse;
    [SerializeField] AISectionPosition[] section2ToLatin;
    [SerializeField] AISectionPosition[] section2ToMusic;
    [Header("Section 3")]
    [SerializeField] AISectionPosition[] section3ToFencing;
    [SerializeField] AISectionPosition[] section3ToHorse;
    [SerializeField] AISectionPosition[] section3ToLatin;
    [SerializeField] AISectionPosition[] section3ToMusic;
    [Header("Section 4")]
    [SerializeField] AISectionPosition[] section4ToWindow;

    /// <summary>
    /// Target speed copied into the agent; Update keeps it at 2 while Idle and ramps it between 2
    /// and 5 while walking.
    /// </summary>
    float walkSpeed;

    /// <summary>
    /// Static counters are shared by every instance; firstRoomProcess stores the door counter at
    /// Awake so PlayerHasReturned can put it back.
    /// </summary>
    static int enterToRoomProcess = 0;
    static int keyprocess = 0;
    /// <summary>
    /// Awake clears walkProcess before copying it, so this is 0 and PlayerHasReturned rewinds to
    /// the first section.
    /// </summary>
    int firstPlace;
    int firstRoomProcess;
    /// <summary>
    /// Index into currentSectionArray of the section being walked or waited at.
    /// </summary>
    int walkProcess;

    /// <summary>
    /// Length of the active array, used by MinigameRoom to jump to the last section.
    /// </summary>
    int currentSectionLenght;
    int carryprocess;
    /// <summary>
    /// Counts guard-warning showings since the last ChangePosition; CheckForGuardClose stops
    /// showing at 6.
    /// </summary>
    int showSymbolTimes;

    Image symbolImage;
    Image keyImage;
    BoxCollider myCollider;
    BoxCollider symbolCollider;
    SortingGroup mySortingGroup;

    NavMeshAgent agent;

    BrotherCharacter myCharacter;


    List<GuardBase> guardsInScene;

    /// <summary>
    /// Handle to the newest CheckForGuardClose run; each run stores its successor here, so stopping
    /// this handle ends the chain.
    /// </summary>
    Coroutine checkForGuards;
    /// <summary>
    /// Pending DisableUIForKey started while the player is more than 3 units away in KeyTime;
    /// cleared when the player comes back.
    /// </summary>
    Coroutine CloseKey;

    BlinkController blink;

    /// <summary>
    /// Material of the symbol image; its "_Highlight" float is 0 at start and set to 1 in the
    /// minigame loop.
    /// </summary>
    Material highLightMat;
    /// <summary>
    /// While true, Update starts Move as soon as the player is within 2 units.
    /// </summary>
    bool waitingForPlayer;
    bool lookRight;
    bool canMove;
    bool lookToPlayer;
    bool backingToBegin;
    /// <summary>
    /// Set only by MinigameRoom; once true, Move does nothing and ChangePosition only advances
    /// walkProcess.
    /// </summary>
    bool inMinigameZone;
    bool myBool;
    bool showKey;
    bool inRangeToKey;
    bool disableRotation;

    AISectionPosition[] currentSectionArray;
    AISectionPosition currentSection;

    /// <summary>
    /// Seconds left before the next "Come" trigger while Idle.
    /// </summary>
    float timeToComeSignal;

    GameObject depthMedidor;
    Animator myAnimator;

    DoorManager doorManager;

    private void Awake()
    {
        // Cleared before firstPlace copies it, which makes firstPlace 0.
        walkProcess = 0;
        blink = GetComponent<BlinkController>();
        blink.EnabledDisable(true);

        // After 2 seconds CheckForCought decides from the level whether the cough loop starts.
        Invoke("CheckForCought", 2);

        firstPlace = walkProcess;
        firstRoomProcess = enterToRoomProcess;

        guardsInScene = new List<GuardBase>();

        myCharacter = GetComponentInChildren<BrotherCharacter>();

        myAnimator = GetComponentInChildren<Animator>();

        // GetComponentInChildren also checks this object first, then its children in depth-first
        // order; the first Image it finds must have the symbol image as child 0 and the key image
        // as child 1.
        symbolImage = GetComponentInChildren<Image>().transform.GetChild(0).GetComponent<Image>();
        keyImage = GetComponentInChildren<Image>().transform.GetChild(1).GetComponent<Image>();
        // GetComponentInParent starts on the symbol image's own object and walks up, so the
        // collider can sit on the image or on one of its parents.
        symbolCollider = symbolImage.GetComponentInParent<BoxCollider>();
        highLightMat = symbolImage.material;
        myCollider = GetComponent<BoxCollider>();

        agent = GetComponent<NavMeshAgent>();

        highLightMat.SetFloat("_Highlight", 0f);

        // Sets the agent speed again at the end of the first frame.
        StartCoroutine(DelayForAgent());

        // Pushing is driven by the child character's Push event through OnPush.
        myCharacter.Push += OnPush;

        myCurrentState = States.Idle;

        // The symbol bubble stays hidden and cannot be clicked until a state or loop shows it.
        symbolCollider.enabled = false;
        symbolImage.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Coughing starts 3 seconds later only on level 2 from process 2 onward, or at any point on
    /// level 3; on other levels it never starts.
    /// </summary>
    private void CheckForCought()
    {
        if (Level1Manager.playerLevel == 2 && Level1Manager.playerProcess >= 2)
            Invoke("Cough", 3);

        if (Level1Manager.playerLevel == 3)
            Invoke("Cough", 3);
    }

    IEnumerator DelayForAgent()
    {
        yield return new WaitForEndOfFrame();
        agent = GetComponent<NavMeshAgent>();
        agent.speed = walkSpeed;
    }

    public void Initialized(GameObject depthM, DoorManager stealthDoorM)
    {
        doorManager = stealthDoorM;
        mySortingGroup = GetComponent<SortingGroup>();
        depthMedidor = depthM;
        myCharacter.Initialized(player.transform);
        ChangePosition();
    }

    void Cough()
    {
        StartCoroutine(StartCough());
    }

    /// <summary>
    /// Each cough stops the agent and holds the Cough bool for one second. The integer Random.Range
    /// excludes its upper bound, so level 2 coughs 1 to 3 times and level 3 coughs 4 or 5 times.
    /// Speed then goes back to 2 and the next bout is scheduled.
    /// </summary>
    IEnumerator StartCough()
    {
        int coughTimes = 1;

        if (Level1Manager.playerLevel == 2 && Level1Manager.playerProcess >= 2)
        {
            coughTimes = Random.Range(1, 4);
        }

        if (Level1Manager.playerLevel == 3)
        {
            coughTimes = Random.Range(4, 6);
        }

        for (int i = 0; i < coughTimes; i++)
        {
            walkSpeed = 0f;
            agent.speed = walkSpeed;

            myAnimator.SetBool("Cough", true);
            yield return new WaitForSeconds(1);
            myAnimator.SetBool("Walk", false);
        }

        myAnimator.SetBool("Cough", false);

        walkSpeed = 2f;
        agent.speed = walkSpeed;
        int timeToCough = 0;

        // The next bout comes 10 to 29 seconds later on level 3, or 20 to 39 seconds later on
        // level 2 from process 2 onward.
        if(Level1Manager.playerLevel == 3)
            timeToCough = Random.Range(10, 30);

        if (Level1Manager.playerLevel == 2 && Level1Manager.playerProcess >= 2)
            timeToCough = Random.Range(20, 40);

        Invoke("Cough", timeToCough);

    }

    /// <summary>
    /// Holds the Animator's Reset bool for one second, then clears it through a delayed Invoke.
    /// </summary>
    public void ResetBrother()
    {
        myAnimator.SetBool("Reset", true);

        Invoke("SetBrotherAgainWithAnimations", 1f);
    }

    private void SetBrotherAgainWithAnimations()
    {
        myAnimator.SetBool("Reset", false);
    }

    /// <summary>
    /// Scans the route from walkProcess onward for a section in the player's place. The first match
    /// with a place other than the current one calls ChangePosition, which moves at most one step.
    /// It then enters the minigame if that step reached the last index. Example: length 5,
    /// walkProcess 3 while walking → ChangePosition makes it 4, the last index, so MinigameRoom
    /// runs.
    /// </summary>
    public void CheckForUpdatePosition(Places playerPlace)
    {
        for (int i = walkProcess; i < currentSectionArray.Length; i++)
        {
            if (playerPlace == currentSectionArray[i].place)
            {
                if (playerPlace != currentSection.place)
                {
                    ChangePosition();

                    ResetBrother();

                    if (walkProcess != currentSectionArray.Length - 1)
                        break;

                    MinigameRoom();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Advances to the next route step and teleports there. On the first call from Initialized
    /// canMove is still false, so walkProcess stays 0 and the agent warps to the first section's
    /// initPosition.
    /// </summary>
    public void ChangePosition()
    {
        if (!inMinigameZone)
        {
            // A walk cut short still counts as done: key sections bump the static keyprocess and
            // door sections bump enterToRoomProcess, and each case advances walkProcess once.
            if (agent.hasPath && canMove)
            {
                bool isCasualMovement = true;

                //Si la posicion actual en el array de la posicion es llave esperamos a que el jugador llegue después de cambiar de posicion
                if (currentSection.behaviour == Audet_Behaviour.WaitForKey)
                {
                    isCasualMovement = false;
                    keyprocess++;
                    walkProcess++;
                }

                if (currentSection.behaviour == Audet_Behaviour.CrossDoor && isCasualMovement)
                {
                    isCasualMovement = false;
                    enterToRoomProcess++;
                    walkProcess++;
                }

                if (isCasualMovement)
                {
                    print("cambio de posicion");
                    isCasualMovement = false;
                    walkProcess++;
                }

                myAnimator.SetBool("Walk", false);
            }

            // Standing still past the first step also advances one step; the two conditions
            // exclude each other, so a call moves at most one index.
            if (!agent.hasPath && canMove && walkProcess > 0)
            {
                walkProcess++;
            }

            // The guard-warning loop is stopped here and is restarted only by AudetInNewRoom.
            if (checkForGuards != null)
                StopCoroutine(checkForGuards);

            // The symbol image is enabled but its parent bubble is hidden, so nothing shows until
            // a loop turns the parent on.
            symbolImage.gameObject.SetActive(true);
            symbolImage.transform.parent.gameObject.SetActive(false);

            // When walkProcess has run past the array, currentSection keeps its previous value
            // because UpdateSectionInformation checks the index.
            UpdateSectionInformation();

            carryprocess = 0;
            keyImage.gameObject.SetActive(false);
            // canMove and waitingForPlayer are set so Update starts Move again once the player
            // comes within 2 units.
            canMove = true;
            myAnimator.gameObject.SetActive(true);
            agent.enabled = true;
            myCollider.enabled = true;
            myCurrentState = States.Idle;
            waitingForPlayer = true;
            lookToPlayer = false;
            showSymbolTimes = 0;

            if (currentSection != null)
            {
                // Warp moves the agent without pathing; the transform is set too so both agree at
                // once.
                agent.Warp(currentSection.initPosition);
                this.transform.position = currentSection.initPosition;
            }

            // Starts the facing loop, which repeats every 0.1 seconds.
            LookAtTarget();
        }
        else
        {
            walkProcess++;
        }
    }

    /// <summary>
    /// Pins the NPC on the last section of the route: the destination equals the warp point, so the
    /// agent stays put. It also makes the symbol collider clickable and starts the bubble loop.
    /// </summary>
    private void MinigameRoom()
    {
        print("Minijuego!");
        inMinigameZone = true;
        walkProcess = currentSectionLenght - 1;

        UpdateSectionInformation();

        myAnimator.gameObject.SetActive(true);
        agent.enabled = true;
        keyImage.gameObject.SetActive(false);
        myCurrentState = States.Idle;
        lookToPlayer = true;
        myAnimator.SetBool("Walk", false);
        agent.Warp(currentSection.initPosition);
        agent.destination = currentSection.initPosition;
        this.transform.position = currentSection.initPosition;

        LookAtTarget();

        symbolCollider.enabled = true;
        StartCoroutine(WaitForPlayerInMinigame());
    }

    /// <summary>
    /// Runs every 0.1 seconds without end: it shows the bubble only while the player is farther
    /// than 2.5 units and re-applies the sprite and highlight. Example: level 2, process 1 uses
    /// spritesSymbols[3].
    /// </summary>
    IEnumerator WaitForPlayerInMinigame()
    {
        yield return new WaitForSeconds(0.1f);

        if (Vector2.Distance(player.transform.position, transform.position) > 2.5f)
        {
            symbolImage.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            symbolImage.transform.parent.gameObject.SetActive(false);
        }

        if (Level1Manager.playerLevel < 4)
        {
            symbolImage.sprite = spritesSymbols[Level1Manager.playerProcess + 2];
        }
        else
        {
            symbolImage.sprite = spritesSymbols[6];
        }
        highLightMat.SetFloat("_Highlight", 1);

        StartCoroutine(WaitForPlayerInMinigame());
    }

    /// <summary>
    /// The Walk state is set 0.1 seconds later. Update ends a walk as soon as hasPath is false, so
    /// a state set before the agent has a path could end the walk at once.
    /// </summary>
    void Move()
    {
        if (!inMinigameZone)
        {
            agent.speed = walkSpeed;

            agent.destination = currentSection.finalPosition;

            myAnimator.SetBool("Walk", true);

            //No puedo cambiar el tipo de caminar hasta que no se de el evento de que el jugador ha llegado
            //entonces hago un delay para llamar al cambio de estado; esto sucedera tambien con el estado carrying y WalkTowardObs
            Invoke("DelayForChangeStateForWalk", 0.1f);
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the string call without a compile
    /// error.
    /// </summary>
    void DelayForChangeStateForWalk()
    {
        myCurrentState = States.Walk;
    }

    /// <summary>
    /// In this state Update only clears canMove when the path ends and does not call OnEndMovement.
    /// </summary>
    void DelayForChangeStateForWalkTowardObs()
    {
        myCurrentState = States.WalkTowardObs;
    }

    /// <summary>
    /// In this state Update calls OnEndToCarryObject once the path ends.
    /// </summary>
    void DelayForChangeStateForCarring()
    {
        myCurrentState = States.Carring;
    }

    /// <summary>
    /// Handler for the child character's Push event: true resumes the agent at walkSpeed with a
    /// sound, false stops it with speed 0.
    /// </summary>
    void OnPush(bool push)
    {
        if (push)
        {
            SoundManager.PlaySoundByName("MovingTable_Effect", false);
            agent.speed = walkSpeed;
        }
        else
        {
            agent.speed = 0;

        }
    }

    /// <summary>
    /// Counts one carried object and goes back to Idle facing the player. A new Move then needs
    /// waitingForPlayer and the player within 2 units.
    /// </summary>
    private void OnEndToCarryObject()
    {
        walkSpeed = 2f;
        canMove = true;
        carryprocess++;
        myCurrentState = States.Idle;
        myAnimator.SetBool("Push", false);
        lookToPlayer = false;
        waitingForPlayer = true;
    }
    /// <summary>
    /// Called once per walk, because Update clears canMove first. isCasualMovement makes exactly
    /// one of three outcomes run: key wait, door transition, or plain idle.
    /// </summary>
    void OnEndMovement()
    {
        bool isCasualMovement = true;

        if (myCurrentState != States.WalkTowardObs && myCurrentState != States.Carring)
        {
            walkSpeed = 2f;
            agent.speed = walkSpeed;
        }

        if (currentSection.behaviour == Audet_Behaviour.WaitForKey)
        {
            // KeyTime makes Update run the key-bubble logic and keeps InKey rescheduling itself.
            myCurrentState = States.KeyTime;
            isCasualMovement = false;
            myAnimator.SetBool("Walk", false);
            keyprocess++;
            walkProcess++;
            lookToPlayer = true;
            InKey();
        }

        if (currentSection.behaviour == Audet_Behaviour.CrossDoor && isCasualMovement)
        {
            isCasualMovement = false;
            myAnimator.SetBool("Walk", false);
            // DoorTransition advances the counters itself, so this branch leaves walkProcess
            // alone.
            StartCoroutine(DoorTransition());
        }

        if (isCasualMovement)
        {
            myCurrentState = States.Idle;
            myAnimator.SetBool("Walk", false);
            lookToPlayer = true;
            walkProcess++;
        }
    }

    /// <summary>
    /// currentSection is stored first, so the character is hidden at the end only if nothing moved
    /// it to another section during the waits.
    /// </summary>
    IEnumerator DoorTransition()
    {
        AISectionPosition sectionBeforeDoor;
        sectionBeforeDoor = currentSection;
        DoorBehaviour doorToSet = doorManager.GetCustomDoor(currentSection.doorToTransition);
        // The door's close effect runs in parallel for 2 seconds.
        StartCoroutine(doorToSet.CloseEffect(2f));

        // 700 marks "no sideways slide": Up and Down doors keep it, so they skip the tween, while
        // side doors replace it with a target 3.5 units left or right.
        float posToTween = 700;
        switch (doorToSet.myDoorType)
        {
            case DoorTransitionType.Up:
                myAnimator.SetTrigger("OpenDoorUp");
                break;
            case DoorTransitionType.Down:
                myAnimator.SetTrigger("OpenDoorDown");
                break;
            case DoorTransitionType.Left:
                if (myAnimator.transform.localRotation != Quaternion.identity)
                {
                    Rotate(true);
                }
                myAnimator.SetTrigger("OpenDoorSide");
                posToTween = transform.position.x - 3.5f;
                break;
            case DoorTransitionType.LeftNoDoor:
                if (myAnimator.transform.localRotation != Quaternion.identity)
                {
                    Rotate(true);
                }
                myAnimator.SetTrigger("NoDoorSide");
                posToTween = transform.position.x - 3.5f;
                break;
            case DoorTransitionType.Right:
                if (myAnimator.transform.localRotation != Quaternion.Euler(0f, 180f, 0f))
                {
                    Rotate(false);
                }
                myAnimator.SetTrigger("OpenDoorSide");
                posToTween = transform.position.x + 3.5f;
                break;
            case DoorTransitionType.RightNoDoor:
                if (myAnimator.transform.localRotation != Quaternion.Euler(0f, 180f, 0f))
                {
                    Rotate(false);
                }
                myAnimator.SetTrigger("NoDoorSide");
                posToTween = transform.position.x + 3.5f;
                break;
        }

        // Counters advance when the transition starts, not when it ends.
        enterToRoomProcess++;
        walkProcess++;
        doorToSet.openDoor = true;

        if (doorToSet.myDoorType != DoorTransitionType.RightNoDoor && doorToSet.myDoorType != DoorTransitionType.LeftNoDoor)
            if (doorToSet.typeOfDoor == DoorBehaviour.DoorType.NormalDoor)
                SoundManager.PlaySoundByName("Effect_DoorOpened", false);


        // The agent is disabled so LeanTween can move the transform without the NavMeshAgent
        // pulling it back. Timing: Up and Down take 1.1 s, side doors wait 1.6 s and no-door sides
        // 0.5 s before the tween, then 1.1 s more.
        agent.enabled = false;
        if (posToTween != 700)
        {
            if (doorToSet.myDoorType == DoorTransitionType.Right || doorToSet.myDoorType == DoorTransitionType.Left)
            {
                yield return new WaitForSeconds(1.6f);
            }

            else
            {
                yield return new WaitForSeconds(0.5f);
            }

            LeanTween.moveX(gameObject, posToTween, 1.6f);
        }

        yield return new WaitForSeconds(1.1f);
        agent.enabled = true;

        if (currentSection == sectionBeforeDoor)
        {
            EnterToDoor();
        }

        doorToSet.openDoor = false;

        if (doorToSet.myDoorType != DoorTransitionType.RightNoDoor && doorToSet.myDoorType != DoorTransitionType.LeftNoDoor && doorToSet.typeOfDoor == DoorBehaviour.DoorType.NormalDoor)
            SoundManager.PlaySoundByName("Effect_DoorClosed", false);
    }

    /// <summary>
    /// Only acts if the state is still Walk, the state OnEndMovement leaves in place for door
    /// sections. It then hides the visuals, collider and bubble, disables the agent and notifies
    /// LeftRoom listeners.
    /// </summary>
    void EnterToDoor()
    {
        if(myCurrentState == States.Walk)
        {
            if(LeftRoom != null)
                LeftRoom();

            myAnimator.gameObject.SetActive(false);
            myCollider.enabled = false;
            symbolImage.transform.parent.gameObject.SetActive(false);
            agent.enabled = false;
        }
    }

    /// <summary>
    /// Repeats every second while the state is KeyTime or Key; after the state changes, one last
    /// run shows the symbol image, hides its bubble and stops.
    /// </summary>
    void InKey()
    {
        if (WaitForKeyAction != null)
            if (Level1Manager.playerLevel == 1 && Level1Manager.playerProcess == 1)
                WaitForKeyAction();

        //En el estado de Key se estableció que le iban a salir cierto símbolo de interacción
        //En cada uno de esos estados, para mostrar lo de las llaves y para atraer al jugador a la llave
        //se estableció una variable: SectionKeys en los secciones donde se mostrarán las llaves
        if (myCurrentState == States.KeyTime || myCurrentState == States.Key)
        {
            keyImage.gameObject.SetActive(true);
            // keyToShow is 1-based here; key 2 shows spritesKeys[1].
            keyImage.sprite = spritesKeys[(int)currentSection.keyToShow-1];
        }

        else
        {
            symbolImage.gameObject.SetActive(true);
        }

        //Si el jugador tiene la llave no saldra el símbolo de la mano
        if (player.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey((int)currentSection.keyToShow) == (int)currentSection.keyToShow)
        {
            symbolImage.gameObject.SetActive(false);
        }

        else
        {
            symbolImage.sprite = spritesSymbols[1];
        }

        //Si el estado es de tiempo de llave mostrara sus símbolos también, al final dejo en false al padre del symbol image
        //para que se vea en la escena, de acuerdo a una distancia que se calcula abajo cuando estado es Keytime
        if (myCurrentState != States.KeyTime && myCurrentState != States.Key)
            symbolImage.gameObject.SetActive(true);

        if (myCurrentState == States.KeyTime || myCurrentState == States.Key)
        {
            Invoke("InKey", 1f);
        }

        else
        {
            symbolImage.transform.parent.gameObject.SetActive(false);
            symbolImage.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Rewinds to the route start recorded at Awake and restores the static door counter. If the
    /// agent was active, its path is cleared and it is disabled, so the following ChangePosition
    /// sees walkProcess 0 and warps to section 0.
    /// </summary>
    public void PlayerHasReturned()
    {
        myCurrentState = States.Idle;
        myAnimator.SetBool("Walk", false);

        symbolImage.transform.parent.gameObject.SetActive(false);


        walkProcess = firstPlace;
        UpdateSectionInformation();
        enterToRoomProcess = firstRoomProcess;

        myCurrentState = States.Idle;
        myAnimator.gameObject.SetActive(true);

        if (agent.isActiveAndEnabled)
        {
            agent.enabled = true;
            agent.isStopped = true;
            agent.ResetPath();
            agent.enabled = false;
        }

        ChangePosition();
    }

    private void Update()
    {
        //Hardcodeado, es para testear, cuando toque la z solo avanza la historia
        if (Input.GetKeyDown(KeyCode.Z) && test)
        {
            // This local hides the field of the same name and lets one press do only one thing:
            // start walking if waiting, otherwise jump to the next position.
            bool myBool = false;

            if (waitingForPlayer)
            {
                if (myBool == false)
                {
                    myBool = true;
                    waitingForPlayer = false;
                    Move();
                }
            }

            if (!waitingForPlayer)
            {
                if (myBool == false)
                {
                    myBool = true;
                    ChangePosition();
                }
            }
        }


        if (waitingForPlayer)
        {
            // Vector2.Distance ignores z, so only the x/y gap counts.
            if (Vector2.Distance(transform.position, player.transform.position) <= 2f)
            {
                waitingForPlayer = false;
                Move();
            }
        }

        if (myCurrentState == States.Walk)
        {
            // Clearing canMove first makes OnEndMovement run once per walk.
            if (!agent.hasPath && canMove && !inMinigameZone)
            {
                canMove = false;
                OnEndMovement();
            }
        }

        if (myCurrentState == States.WalkTowardObs)
        {
            if (!agent.hasPath && canMove)
            {
                canMove = false;
            }
        }

        if (myCurrentState == States.Carring)
        {
            if (!agent.hasPath && canMove)
            {
                canMove = false;
                OnEndToCarryObject();
            }
        }

        // While Idle the speed is forced to 2 every frame, and "Come" fires at random 3 to 9
        // second gaps (integer Random.Range excludes 10).
        if (myCurrentState == States.Idle)
        {
            walkSpeed = 2f;
            agent.speed = walkSpeed;

            if(timeToComeSignal <= 0)
            {
                myAnimator.SetTrigger("Come");
                timeToComeSignal = Random.Range(3, 10);
            }

            else
            {
                timeToComeSignal -= Time.deltaTime;
            }
        }

        //Se provee un extra para que los elementos que deben salir se muestrén,
        //los Idle de las secciones hacen que los símbolos salgan, esto hace que salgan cuando la llave está en juego
        if (myCurrentState == States.KeyTime)
        {
            if (!showKey)
            {
                showKey = true;
                symbolImage.transform.parent.gameObject.SetActive(true);
                inRangeToKey = true;
                StartCoroutine(DisableUIForKey());
            }

            if (Vector3.Distance(transform.position, player.transform.position) <= 3)
            {
                if (!inRangeToKey && !symbolImage.transform.parent.gameObject.activeInHierarchy)
                {
                    symbolImage.transform.parent.gameObject.SetActive(true);
                    inRangeToKey = true;
                    StartCoroutine(DisableUIForKey());
                }
                if (CloseKey != null)
                {
                    StopCoroutine(CloseKey);
                    CloseKey = null;
                }
            }
            else
            {
                inRangeToKey = false;
                if (CloseKey == null)
                    CloseKey = StartCoroutine(DisableUIForKey());
            }
        }

        //Valida la animación
        if(agent.velocity.magnitude > 0)
            myAnimator.SetBool("Walk", true);

        if (agent.velocity.magnitude == 0)
            myAnimator.SetBool("Walk", false);

        // Outside level 3 the speed rises by 1.5 per second while more than 2 units from
        // finalPosition and falls by 1 per second to a floor of 2 when closer. The cap of 5 is
        // checked before the increase, so speed can pass 5 for one frame. Example: from 2, about 2
        // seconds of open walking reaches 5. The animator gets speed / 5.5, about 0.36 at 2 and
        // 0.91 at 5.
        if (myCurrentState == States.Walk || myCurrentState == States.WalkTowardObs)
        {
            if (Level1Manager.playerLevel != 3)
            {
                //Incrementa la velocidad si es que el hermano está corriendo
                if (myCurrentState != States.Carring)
                {
                    if (walkSpeed >= 5)
                        walkSpeed = 5;

                    //Disminuye la velocidad si esta cerca a su objetivo
                    if (Vector2.Distance(transform.position, currentSection.finalPosition) <= 2f)
                    {
                        walkSpeed -= 1f * Time.deltaTime;

                        if (walkSpeed <= 2)
                            walkSpeed = 2;
                    }
                    //Incrementa de nuevo
                    else
                    {
                        walkSpeed += 1.5f * Time.deltaTime;
                    }

                    
                    if(Level1Manager.playerLevel == 3)
                        walkSpeed = 2f;

                    agent.speed = walkSpeed;
                    myAnimator.SetFloat("WalkSpeed", walkSpeed / 5.5f);
                }
            }
        }
    }

    /// <summary>
    /// Hides the bubble 3 seconds after it starts unless stopped first.
    /// </summary>
    IEnumerator DisableUIForKey()
    {
        yield return new WaitForSeconds(3f);

        symbolImage.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Faces the player while waiting or when lookToPlayer is set, otherwise the section's
    /// finalPosition. A target at or left of the NPC's x gives Rotate(false), a target to the right
    /// gives Rotate(true). It reschedules itself even while the agent is disabled.
    /// </summary>
    void LookAtTarget()
    {
        if (agent.enabled)
        {
            float lookPos = 0;

            if (waitingForPlayer || lookToPlayer)
            {
                lookPos = player.transform.position.x;
            }
            else
            {
                lookPos = currentSection.finalPosition.x;
            }

            lookRight = lookPos <= transform.position.x;

            if (lookRight)
            {
                Rotate(false);
            }
            else
            {
                Rotate(true);
            }
        }

        Invoke("LookAtTarget", 0.1f);
    }

    /// <summary>
    /// false sets identity rotation with z scale 1, true turns 180° about Y with z scale -1; the
    /// child character is told the same direction.
    /// </summary>
    void Rotate(bool right)
    {
        if (!right)
        {
            myAnimator.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            myAnimator.transform.localScale = new Vector3(myAnimator.transform.localScale.x, myAnimator.transform.localScale.y, 1f);
            myCharacter.Rotate(false);
        }
        else
        {
            myAnimator.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            myAnimator.transform.localScale = new Vector3(myAnimator.transform.localScale.x, myAnimator.transform.localScale.y, -1f);
            myCharacter.Rotate(true);
        }
    }

    /// <summary>
    /// Replaces the guard list for the new room; the warning loop restarts only when one or more
    /// guards are present, so an empty room leaves it stopped.
    /// </summary>
    public void AudetInNewRoom(List<GuardBase> guardsInCurrentScene)
    {
        //Detener la corutina que checa para saber si el guardia está cerca a una puerta
        if (checkForGuards != null)
            StopCoroutine(checkForGuards);

        guardsInScene = guardsInCurrentScene;

        //Si hay mas de 1 guardia empieza nuevamente esa corutina
        if(guardsInScene.Count >= 1)
            checkForGuards = StartCoroutine(CheckForGuardClose());
    }

    /// <summary>
    /// Finds the nearest guard by linear scan (ties keep the earlier one), waits 0.5 s, then shows
    /// the warning sprite if that guard is within 10 units, the character is visible and fewer than
    /// 6 warnings were shown. Six ticks of at least 0.5 s each means about 3 s of warnings per
    /// position.
    /// </summary>
    IEnumerator CheckForGuardClose()
    {
        if (myCurrentState != States.KeyTime && myCurrentState != States.Key)
        {
            GuardBase closestGuard = null;

            //Si solo hay 1 guardia es el closestGuard por defecto
            if (guardsInScene.Count == 1)
            {
                closestGuard = guardsInScene[0];
            }

            //Si no, se checa cual es el closess
            else
            {
                for (int i = 0; i < guardsInScene.Count; i++)
                {
                    //Si el primer closest esta nulo se le asigna el primer guardia en cuestión
                    if (closestGuard == null)
                    {
                        closestGuard = guardsInScene[i];
                    }

                    //Si la distancia entre el closestGuard y el brother es mayor, entonces hay un closestGuard para comparar
                    else if (Vector2.Distance(closestGuard.transform.position, transform.position) > Vector2.Distance(guardsInScene[i].transform.position, transform.position))
                    {
                        closestGuard = guardsInScene[i];
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);

            if (!symbolImage.gameObject.activeInHierarchy || symbolImage.sprite == spritesSymbols[7])
            {

                //Este if round trip es para solamente el caso en el que esté cerca el guardia al hermano, debe de mostrar los símbolos;
                //Si no hay guardia cerca y sigue apareciendo, se desactiva
                if (Vector2.Distance(closestGuard.transform.position, transform.position) <= 10 &&
                   myCharacter.gameObject.activeInHierarchy && showSymbolTimes < 6)
                {
                    //Si no esta en el modo llave entonces se muestra tambien el symbolImage
                    if (myCurrentState != States.KeyTime)
                        symbolImage.transform.parent.gameObject.SetActive(true);

                    symbolImage.sprite = spritesSymbols[7];
                    showSymbolTimes++;
                }

                else
                {
                    if (myCurrentState != States.KeyTime)
                        symbolImage.transform.parent.gameObject.SetActive(false);
                }
            }
            // The next run starts only inside the non-key branch, so reaching KeyTime or Key ends
            // the chain until AudetInNewRoom starts it again.
            checkForGuards = StartCoroutine(CheckForGuardClose());
        }
    }

    /// <summary>
    /// Maps level and process to one route array. currentSection changes only when walkProcess is
    /// inside that array, and combinations not listed leave every field unchanged.
    /// </summary>
    void UpdateSectionInformation()
    {
        // Clearing this lets the KeyTime block in Update show the key bubble again for the new
        // section.
        showKey = false;

        switch (Level1Manager.playerLevel)
        {
            case 1:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentSectionLenght = section1ToFencing.Length;
                        if(walkProcess < section1ToFencing.Length)
                            currentSection = section1ToFencing[walkProcess];
                        currentSectionArray = section1ToFencing;
                        break;
                    case 1:
                        currentSectionLenght = section1ToHorse.Length;
                        if (walkProcess < section1ToHorse.Length)
                            currentSection = section1ToHorse[walkProcess];

                        currentSectionArray = section1ToHorse;
                        break;

                    case 2:
                        currentSectionLenght = section1ToLatin.Length;
                        if (walkProcess < section1ToLatin.Length)
                            currentSection = section1ToLatin[walkProcess];

                        currentSectionArray = section1ToLatin;
                        break;
                    case 3:
                        currentSectionLenght = section1ToMusic.Length;
                        if (walkProcess < section1ToMusic.Length)
                            currentSection = section1ToMusic[walkProcess];

                        currentSectionArray = section1ToMusic;
                        break;
                }
                break;

            case 2:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentSectionLenght = section2ToFencing.Length;
                        if (walkProcess < section2ToFencing.Length)
                            currentSection = section2ToFencing[walkProcess];

                        currentSectionArray = section2ToFencing;
                        break;
                    case 1:
                        currentSectionLenght = section2ToHorse.Length;
                        if (walkProcess < section2ToHorse.Length)
                            currentSection = section2ToHorse[walkProcess];

                        currentSectionArray = section2ToHorse;
                        break;

                    case 2:
                        currentSectionLenght = section2ToLatin.Length;
                        if (walkProcess < section2ToLatin.Length)
                            currentSection = section2ToLatin[walkProcess];

                        currentSectionArray = section2ToLatin;
                        break;
                    case 3:
                        currentSectionLenght = section2ToMusic.Length;
                        if (walkProcess < section2ToMusic.Length)
                            currentSection = section2ToMusic[walkProcess];

                        currentSectionArray = section2ToMusic;
                        break;
                }
                break;

            case 3:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentSectionLenght = section3ToFencing.Length;
                        if (walkProcess < section3ToFencing.Length)
                            currentSection = section3ToFencing[walkProcess];

                        currentSectionArray = section3ToFencing;
                        break;
                    case 1:
                        currentSectionLenght = section3ToHorse.Length;
                        if (walkProcess < section3ToHorse.Length)
                            currentSection = section3ToHorse[walkProcess];

                        currentSectionArray = section3ToHorse;
                        break;

                    case 2:
                        currentSectionLenght = section3ToLatin.Length;
                        if (walkProcess < section3ToLatin.Length)
                            currentSection = section3ToLatin[walkProcess];

                        currentSectionArray = section3ToLatin;
                        break;
                    case 3:
                        currentSectionLenght = section3ToMusic.Length;
                        if (walkProcess < section3ToMusic.Length)
                            currentSection = section3ToMusic[walkProcess];

                        currentSectionArray = section3ToMusic;
                        break;
                }
                break;

            // Level 4 has a route only for process 1; other processes keep the previous section
            // data.
            case 4:
                switch (Level1Manager.playerProcess)
                {
                    case 1:
                        currentSectionLenght = section4ToWindow.Length;
                        if (walkProcess < section4ToWindow.Length)
                            currentSection = section4ToWindow[walkProcess];

                        currentSectionArray = section4ToWindow;
                        break;
                }
                break;
        }
    }
}
