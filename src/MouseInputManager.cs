/*
 * Turns mouse input into game actions by casting a ray through everything under the pointer. A
 * hover poll every 0.1 s swaps and animates the cursor over interactable tags. While the left
 * button is held, Update routes the hits by tag in two passes: a priority pass for advice,
 * students, works, doors and similar targets, then an interactables pass for stealth, doors,
 * search and ground movement. Release drops a click marker and handles classroom doors, and press
 * reports Lord clicks. Nothing runs until an initializer sets isInitialized, and the held-button
 * path needs player and teach assigned.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class MouseInputManager : MonoBehaviour
{
    public UnityAction CompleteTutorialMovememnt;
    public UnityAction CompleteTutorialHide;
    public UnityAction CompleteTutorialSearch;
    /// <summary>
    /// Raised with the pressed transform for advice, students, popups, workplaces, workers,
    /// followers and hide targets.
    /// </summary>
    public UnityAction<Transform> PressingElement;
    public UnityAction OnInteractWithTeacher;

    public Action<GameObject> LordClicked;

    /// <summary>
    /// Index 0 is the idle cursor and indices from 1 up are hover animation frames, so at least two
    /// entries are needed.
    /// </summary>
    [SerializeField] private Texture2D[] cursors;
    [SerializeField] private GameObject handTutorial;
    [SerializeField] private GameObject clickParticle;
    [SerializeField] private GameObject holdParticle;

    Vector2 hotSpot = Vector2.zero;
    CursorMode cursorMode = CursorMode.Auto;

    [SerializeField] private PlayerAgentMovement player;
    Coroutine mouseAnimationCoroutine;

    /// <summary>
    /// Current hover frame, kept between 1 and cursors.Length - 1 so the idle cursor never appears
    /// in the animation; it is not reset when hovering ends.
    /// </summary>
    int mouseAnimCount = 1;

    /// <summary>
    /// While true, Update returns at once, so no clicks, releases, presses or marker cleanup
    /// happen; nothing in this class clears it after a student call sets it.
    /// </summary>
    public bool cannotInteract;

    private bool inTutorial;
    private bool inSearchTutorial;
    private bool isInitialized;
    /// <summary>
    /// True while the cursor rests over an interactable tag; ChangeCursor keeps the frame animation
    /// going only in that state.
    /// </summary>
    private bool mouseInRightPlace;
    /// <summary>
    /// Stops two overlapping animation runs from both advancing the frame before either has waited.
    /// </summary>
    private bool coroutineHelper;

    /// <summary>
    /// Once set, the hover poll stops rescheduling and the cursor stays idle; nothing in this class
    /// clears it.
    /// </summary>
    private bool stopTheCursor;
    /// <summary>
    /// True when the last held-click ray crossed a Stealth object; it then blocks WorkConvent and
    /// Door actions so hiding takes precedence.
    /// </summary>
    private bool hidePriority;

    GameObject currentClickParticle;
    GameObject currentHoldParticle;
    /// <summary>
    /// (999, 999, 999) marks "no pending move target"; the release branch only spawns a click
    /// marker while x is below 999, then restores the mark.
    /// </summary>
    Vector3 clickMovePos = new(999, 999, 999);

    [SerializeField] Player_Works playerWorks;
    [HideInInspector] public TeacherBehavior teach;

    [SerializeField] PlayerController info;

    #region public Functions

    public void Initialized(PlayerAgentMovement playerMove)
    {
        // The hand tutorial appears only at the very start of level 1 with tutorials on;
        // inTutorial then restricts clicks until the Respawn target is pressed.
        if (Level1Manager.playerLevel == 1 && Level1Manager.playerProcess == 0 && Constants.IsTutorialsActive)
            if (handTutorial)
            {
                handTutorial.SetActive(true);
                inTutorial = true;
            }

        player = playerMove;
        // Also unlocks click handling in Update; the call below starts the self-rescheduling hover
        // poll.
        isInitialized = true;
        //Begin of the raycast
        SendRaycastFromMouse();

        Cursor.visible = true;

        ChangeCursor(cursors[0]);
        //End of the raycast
    }

    public void Initialize(TeacherBehavior teacher)
    {
        teach = teacher;

        isInitialized = true;
    }

    public void InfoInitialized(PlayerController player)
    {
        info = player;

        isInitialized = true;
    }

    /// <summary>
    /// The animation chains itself: each NormalMouseAnimation run calls back here with
    /// normalAnimation true and starts the next run. Moving off a target calls in with
    /// mouseInRightPlace false, which stops the latest run and clears the handle so a new hover can
    /// start one.
    /// </summary>
    private void ChangeCursor(Texture2D cursorToSet, bool normalAnimation = false)
    {
        Cursor.SetCursor(cursorToSet, hotSpot, cursorMode);

        if (!mouseInRightPlace)
        {
            if (mouseAnimationCoroutine != null)
            {
                StopCoroutine(mouseAnimationCoroutine);
                mouseAnimationCoroutine = null;
            }
        }
        else if (normalAnimation)
            mouseAnimationCoroutine = StartCoroutine(NormalMouseAnimation());
    }

    /// <summary>
    /// Trace with three cursors: hover shows cursors[1], then this run raises the count to 2 and
    /// shows cursors[2]. The next run raises it to 3, wraps it to 1 and shows cursors[1], so frames
    /// 1 and 2 alternate every 0.1 s.
    /// </summary>
    IEnumerator NormalMouseAnimation()
    {
        if (!coroutineHelper)
        {
            mouseAnimCount++;
            coroutineHelper = true;
        }

        yield return new WaitForSeconds(.1f);

        if (mouseAnimCount >= cursors.Length)
            mouseAnimCount = 1;

        coroutineHelper = false;

        ChangeCursor(cursors[mouseAnimCount], true);
    }

    public void StopTheCursor()
    {
        if (mouseAnimationCoroutine != null)
            StopCoroutine(mouseAnimationCoroutine);

        ChangeCursor(cursors[0]);

        stopTheCursor = true;
    }


    /// <summary>
    /// Any hit with one of the listed tags counts as hovering. Entering starts the animation only
    /// if none is running, and leaving restores the idle cursor. With no main camera, or once
    /// stopTheCursor is set, it returns without rescheduling and polling ends.
    /// </summary>
    void SendRaycastFromMouse()
    {
        if (!Camera.main)
            return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit[] hits = Physics.RaycastAll(ray);

        if (!stopTheCursor)
        {
            bool hit = false;
            for (int i = 0; i < hits.Length; i++)
            {
                switch (hits[i].transform.tag)
                {
                    case "Stealth":
                    case "Student":
                    case "Door":
                    case "Search":
                    case "AI_Advice":
                    case "Advice":
                    case "Classroom":
                    case "WorkConvent":
                    case "PopUp":
                        hit = true;
                        break;
                    default:
                        break;
                }
            }

            if (hit)
            {
                if (!mouseInRightPlace && mouseAnimationCoroutine == null)
                {
                    mouseInRightPlace = true;
                    ChangeCursor(cursors[1], true);
                }
            }
            else
            {
                if (mouseInRightPlace)
                {
                    mouseInRightPlace = false;
                    ChangeCursor(cursors[0]);
                }
            }

            Invoke(nameof(SendRaycastFromMouse), .1f);
        }
        else
            ChangeCursor(cursors[0]);
    }

    // Update is called once per frame
    void Update()
    {
        if (cannotInteract)
            return;

        // Runs on every frame the button is held, so the actions below see repeats. RaycastAll
        // returns hits in no guaranteed order, so "first" below means array order, not nearest.
        if (Input.GetKey(KeyCode.Mouse0) && isInitialized && !player.inPriorityMove)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);
            //ANOTHER RAYCAST HIT
            for (int v = 0; v < hits.Length; v++)
            {
                // A Stealth hit anywhere sets hidePriority; with no hits it keeps its previous
                // value.
                if (hits[v].transform.CompareTag("Stealth"))
                {
                    hidePriority = true;
                    break;
                }
                else
                    hidePriority = false;
            }

            // Priority pass: the first target claimed sets blockingItem, after which later checks
            // here are skipped, and a BlockingRaycast hit ends the pass before hits after it in
            // the array are handled.
            bool blockingItem = false;

            for (int j = 0; j < hits.Length; j++)
            {
                if (hits[j].transform.CompareTag("BlockingRaycast"))
                {
                    blockingItem = true;
                    break;
                }

                if (hits[j].transform.CompareTag("AI_Advice") && !inTutorial && !inSearchTutorial && !blockingItem)
                {
                    // GetComponentInParent on the parent searches it and its ancestors; only a
                    // found BrotherController starts the advice minigame, while PressingElement
                    // fires either way.
                    if (hits[j].transform.parent.GetComponentInParent<BrotherController>())
                        player.MiniGameAdvicePressed(hits[j].transform.parent.GetComponentInParent<BrotherController>());

                    PressingElement?.Invoke(hits[j].transform);

                    blockingItem = true;
                    break;
                }
                if (hits[j].transform.CompareTag("Student") && !blockingItem)
                {
                    //Press
                    if (hits[j].transform.TryGetComponent(out StudentBehavior studentTarget))
                    {
                        PressingElement?.Invoke(hits[j].transform);
                        StartCoroutine(studentTarget.InteractionButtonPressed());

                        // Calling a student locks all input through cannotInteract; any other
                        // state opens a talk with the teacher.
                        if (studentTarget.CurrentStudentState == StudentState.Call)
                        {
                            teach.Interaction(InteractionTeacherType.Call, studentTarget);

                            cannotInteract = true;
                        }
                        else
                            teach.Interaction(InteractionTeacherType.Talkk, studentTarget);

                        // Disabling the collider keeps later frames of the same hold from pressing
                        // this student again, and the teacher is then told when the student starts
                        // moving.
                        studentTarget.BoxCollider.enabled = false;
                        studentTarget.ActiveMovement += teach.MovementActivated;

                        blockingItem = true;
                        break;
                    }
                }

                if (hits[j].transform.CompareTag("WorkConvent") && !hidePriority && !blockingItem)
                {
                    // The Works_Interactable may sit on the hit or on an ancestor; the player
                    // walks to it, it is registered with playerWorks, and it is checked against
                    // the player's PlayerController.
                    Works_Interactable n = null;

                    if (hits[j].transform.GetComponent<Works_Interactable>())
                        n = hits[j].transform.GetComponent<Works_Interactable>();
                    else
                        n = hits[j].transform.GetComponentInParent<Works_Interactable>();

                    StartCoroutine(n.InteractionButtonPressed());

                    player.MoveTowards(n.transform);

                    playerWorks.NewWork(n.transform.GetComponent<Works_Interactable>());

                    n.VerifyWork(player.GetComponent<PlayerController>());

                    blockingItem = true;
                    break;
                }

                if(hits[j].transform.tag == "PopUp")
                    PressingElement?.Invoke(hits[j].transform);

                // Reached only after the advice, student, work and popup checks, so those act even
                // over UI. Returning leaves Update entirely, so the release, press and marker
                // checks are skipped this frame.
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    print("Retorno por UI");
                    return;
                }

                // WorkPlace, Worker and Follower claim the click without breaking, so later hits
                // are still scanned but skip the claimed-only checks.
                if (hits[j].transform.CompareTag("WorkPlace") && !blockingItem)
                {
                    PressingElement?.Invoke(hits[j].transform);

                    blockingItem = true;
                }

                if (hits[j].transform.CompareTag("Worker") && !blockingItem)
                {
                    PressingElement?.Invoke(hits[j].transform);

                    blockingItem = true;

                    OnInteractWithTeacher?.Invoke();
                }

                if (hits[j].transform.CompareTag("Door") && !inTutorial && !inSearchTutorial && !hidePriority && !blockingItem)
                {
                    if (hits[j].transform.TryGetComponent(out DoorBehaviour door))
                    {
                        StartCoroutine(door.InteractionButtonPressed());

                        player.MoveTowards(hits[j].transform, door);

                        blockingItem = true;
                        break;
                    }
                    // A Door-tagged hit without DoorBehaviour ends Update for this frame.
                    return;
                }

                if (hits[j].transform.CompareTag("Follower") && !blockingItem)
                {
                    PressingElement?.Invoke(hits[j].transform);

                    blockingItem = true;
                }
            }

            //foreach de interactuables
            for (int i = 0; i < hits.Length; i++)
            {
                //Stealth object
                if (hits[i].transform.CompareTag("Stealth") && !inSearchTutorial)
                {
                    // Second pass: Stealth, Door and Search act regardless of blockingItem, and
                    // the first Stealth, Door, Search or Advice hit ends it. Hiding also reports
                    // the hide tutorial done when tutorials are on.
                    if (CompleteTutorialHide != null && Constants.IsTutorialsActive)
                        CompleteTutorialHide.Invoke();

                    StartCoroutine(hits[i].transform.parent.GetComponent<ActionStealthObject>().InteractionButtonPressed());

                    break;
                }
                else if (hits[i].transform.CompareTag("Door") && !inTutorial && !inSearchTutorial && !hidePriority)//Door
                {
                    // Here the door is both walked to and pressed; without DoorBehaviour the pass
                    // just ends.
                    if (!hits[i].transform.TryGetComponent(out DoorBehaviour door))
                        break;

                    player.MoveTowards(hits[i].transform, door);

                    door.OnPressed();

                    break;
                }
                else if (hits[i].transform.CompareTag("Search") && !inTutorial)//Search
                {
                    // The search tutorial completes on the first Search press and then leaves
                    // tutorial mode.
                    if (inSearchTutorial)
                    {
                        CompleteTutorialSearch?.Invoke();
                        inSearchTutorial = false;
                    }

                    StartCoroutine(hits[i].transform.GetComponent<SearchPlace>().InteractionButtonPressed());

                    player.MoveTowards(hits[i].transform, placeToSearch: hits[i].transform.GetComponent<SearchPlace>());

                    break;
                }
                else if(hits[i].transform.CompareTag("Advice") && !inTutorial && !inSearchTutorial)
                {
                    // Advice hits end the pass with no action, so ground behind them is never used
                    // for movement.
                    break;
                }
                else
                {
                    if (player.TryGetComponent(out PlayerUISignals playerSignals))
                    {
                        // Ground clicks move the player only if nothing was claimed and the player
                        // may move, with no pending worker target for players that have
                        // PlayerUISignals. The hold marker is created once and then follows the
                        // pointer, and the point is kept for the release marker.
                        if (hits[i].transform.CompareTag("ClickAble") && !inSearchTutorial && player.canMove && playerSignals.currentWorkerToGo == null && !blockingItem)//Click
                        {
                            if (!currentHoldParticle)
                            {
                                currentHoldParticle = Instantiate(holdParticle);
                                currentHoldParticle.transform.position = hits[i].point;
                            }
                            else
                                currentHoldParticle.transform.position = hits[i].point;

                            clickMovePos = hits[i].point;

                            player.Movement(hits[i].point);
                        }
                    }
                    else if (hits[i].transform.CompareTag("ClickAble") && !inSearchTutorial && player.canMove && !blockingItem)//Click
                    {
                        if (!currentHoldParticle)
                        {
                            currentHoldParticle = Instantiate(holdParticle);
                            currentHoldParticle.transform.position = hits[i].point;
                        }
                        else
                            currentHoldParticle.transform.position = hits[i].point;

                        clickMovePos = hits[i].point;

                        player.Movement(hits[i].point);
                    }

                    //Hide
                    if (hits[i].transform.CompareTag("Hide"))
                        PressingElement?.Invoke(hits[i].transform);
                    else if (hits[i].transform.CompareTag("Respawn") && inTutorial && !inSearchTutorial)
                    {
                        print("El raycast toco a respawn");
                        CompleteTutorialMovememnt?.Invoke();
                        inTutorial = false;
                        handTutorial.SetActive(false);
                        player.canMove = true;
                        player.Movement(hits[i].point);
                    }
                }
            }
        }

        // On release the hold marker goes, and a one-shot click marker with the Clic trigger
        // replaces any earlier one at the last move target; the line at the end of Update destroys
        // it once the player has no path.
        if (Input.GetKeyUp(KeyCode.Mouse0) && isInitialized)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);

            if (currentHoldParticle)
                Destroy(currentHoldParticle);

            if (clickMovePos.x < 999)
            {
                if (currentClickParticle)
                    Destroy(currentClickParticle);

                currentClickParticle = Instantiate(clickParticle, clickMovePos, clickParticle.transform.rotation);
                currentClickParticle.GetComponent<Animator>().SetTrigger("Clic");

                clickMovePos = Vector3.one * 999;
            }

            for (int i = 0; i < hits.Length; i++)
            {
                // Classroom doors act only on release, and only when the teacher can move and the
                // classroom reports the player close.
                if (hits[i].transform.CompareTag("Classroom") && teach.CanMove && hits[i].transform.GetComponent<ClassRoomController>().playerClose)
                {
                    StartCoroutine(hits[i].transform.GetComponent<ClassRoomController>().InteractionButtonPressed());
                    hits[i].transform.GetComponent<ClassRoomController>().CurrentTeacher(teach);
                    Debug.Log("Classroom door");
                }
            }
        }

        // Lord clicks fire once per press, on the frame the button goes down.
        if (Input.GetKeyDown(KeyCode.Mouse0) && isInitialized)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray);

            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].transform.CompareTag("Lord"))
                {
                    LordClicked?.Invoke(hits[i].transform.gameObject);
                }
            }
        }

        //Complete Trayect
        if (currentClickParticle && !player.HasPath)
            Destroy(currentClickParticle);
    }

    /// <summary>
    /// Puts clicks into search-tutorial mode, blocking most actions until a Search target is
    /// pressed.
    /// </summary>
    public void SetSearchTutorial()
    {
        inSearchTutorial = true;
    }

    /// <summary>
    /// Switches control to another character by taking its PlayerAgentMovement.
    /// </summary>
    public void UpdatePlayer(PlayerController player)
    {
        this.player = player.GetComponent<PlayerAgentMovement>();
    }

    public void UpdateTeacher(PlayerController teacher)
    {
        teach = teacher.GetComponent<TeacherBehavior>();
    }

    public void DestroyParticles()
    {
        if (currentClickParticle)
            Destroy(currentClickParticle);

        if (currentHoldParticle)
            Destroy(currentHoldParticle);
    }

    #endregion
}
