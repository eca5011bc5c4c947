/*
 * Drives the player character through a NavMeshAgent. Move requests (Movement, the MoveTowards
 * overloads, WarpNewPosition) only store a target in posToMove and set isMoving and afterClick;
 * FixedUpdate then ramps walkSpeed and passes the target to the agent, while Update watches for a
 * lost or stalled path. The canMove flag gates all of this: timed animations clear it, and
 * OnCompleteAnimation, which every child MyCharacterController raises, sets it again. Chapter
 * update methods swap which child model is active and rebind the animator and blink. SetInfo must
 * run before any method that touches playerComponents or playerData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Helper.CooperativeThreading;
using Puppet2D;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using TMPro;
using UnityEngine.Events;

//I use this script for the player control, from movement to other interactions
public class PlayerAgentMovement : MonoBehaviour
{
    /// <summary>
    /// Current agent speed. FixedUpdate rewrites it every step between walkSpeedLimit and
    /// runSpeedLimit, Update resets it to walkMinSpeed when there is no path, and StartCough forces
    /// it to 3.
    /// </summary>
    [Header("Current states")]
    [Tooltip("Estado actual de la velocidad del personaje")]
    public float walkSpeed = 1.5f;

    /// <summary>
    /// When false, FixedUpdate pins walkSpeed to walkSpeedLimit, so the player never accelerates
    /// past walking unless inStealth forces run speed.
    /// </summary>
    [SerializeField]
    private bool canRun = true;

    //This is for the miniGame
    private static bool passedAway;
    /// <summary>
    /// Raised at the end of OnCompleteAnimation for every animation name, after this class has
    /// handled its own cases.
    /// </summary>
    public UnityEngine.Events.UnityAction<string> CompleteSelectedAnimation;

    public UnityEngine.Events.UnityAction<float[]> PlayerInNewRoom;
    /// <summary>
    /// Raised by FadeFall once the fade has played and passedAway has been set.
    /// </summary>
    public UnityEngine.Events.UnityAction JeanneFall;

    /// <summary>
    /// Speed that Update restores whenever the agent has no path, so every new walk starts from
    /// here.
    /// </summary>
    [Header("Speed settings")]
    [Tooltip("La velocidad minima de caminar")]
    [SerializeField]
    private float walkMinSpeed = 2;

    /// <summary>
    /// Floor of the slowdown inside 2 units of the target, and the fixed speed when canRun is
    /// false.
    /// </summary>
    [Tooltip("La velocidad maxima a caminar")]
    [SerializeField]
    private float walkSpeedLimit = 3;

    /// <summary>
    /// Ceiling of the speed ramp, and the speed always used while inStealth is true.
    /// </summary>
    [Tooltip("La velocidad maxima a correr")]
    [SerializeField]
    private float runSpeedLimit = 5;

    /// <summary>
    /// Applied with Time.fixedDeltaTime. With the defaults, speed climbs from 2 to 5 in (5 - 2) / 2
    /// = 1.5 seconds of steps while the target is more than 2 units away.
    /// </summary>
    [Tooltip("Velocidad de aceleración")]
    [SerializeField]
    private float aceleration = 2;

    /// <summary>
    /// Set and cleared by the Hide-tagged trigger callbacks.
    /// </summary>
    public bool inHide;
    /// <summary>
    /// Set true by CheckForPianoSit once the walk to the piano spot has ended.
    /// </summary>
    [HideInInspector]
    public bool inPiano;

    /// <summary>
    /// While true, both MoveTowards overloads that take a Transform ignore requests.
    /// MiniGameAdvicePressed sets it, and no method here clears it.
    /// </summary>
    public bool inPriorityMove;

    /// <summary>
    /// Master movement gate. While it is false, FixedUpdate calls StopPlayerMovement every step,
    /// which pins the destination to the current position.
    /// </summary>
    public bool canMove;

	/// <summary>
	/// Refilled in Awake from the child Animators. The order GetComponentsInChildren returns
	/// decides which model is slot 0, 1 or 2 for the chapter update methods.
	/// </summary>
	[Header("Characters settings")]
	[SerializeField]
	private Animator[] charactersAnimators;
	/// <summary>
	/// Indexed by minigameID in Initialized. If the array is too short, myPosition keeps its
	/// previous value.
	/// </summary>
	[SerializeField]
	private Vector3[] positionsToAppear;
	/// <summary>
	/// Ordered follow chain: entry 0 follows the player and each later entry follows the one before
	/// it. Awake replaces any serialized contents with an empty list.
	/// </summary>
	[SerializeField]
	private List<FollowAI> followers;

	/// <summary>
	/// Spawn point that ResetPosition warps back to. Initialized and MoveAfterFall update it.
	/// </summary>
	private Vector3 myPosition;
	/// <summary>
	/// Target that FixedUpdate copies into Agent.destination while isMoving and canMove are both
	/// true.
	/// </summary>
	private Vector3 posToMove;
    /// <summary>
    /// Read by Contraction on each cycle, so the contraction loop stops after the state leaves the
    /// pregnant states.
    /// </summary>
    private JeanneChapter2States.JeanneState jeanneChapter2State = JeanneChapter2States.JeanneState.Normal;
    /// <summary>
    /// Handle that lets RestartContraction stop the running loop before starting another, so only
    /// one loop runs at a time.
    /// </summary>
    private Coroutine contractionRoutine;

    private SortingGroup mySortingGroup;

    /// <summary>
    /// First MyCharacterController under this object. It receives lookRight and raises SitPose
    /// during the piano sequence.
    /// </summary>
    private MyCharacterController characterController;

    public NavMeshAgent Agent { get; private set; }

    private PlayerUISignals signals;

    /// <summary>
    /// Door picked by the last MoveTowards call. Update raises the interaction signal when this
    /// door matches closestDoor.
    /// </summary>
    private DoorBehaviour currentDoorToEnter;
    /// <summary>
    /// Last door trigger entered. OnTriggerExit clears it only when the player leaves that same
    /// door.
    /// </summary>
    private DoorBehaviour closestDoor;
    /// <summary>
    /// OnTriggerStay raises the signal only inside this particular search place, then clears it so
    /// the signal fires once.
    /// </summary>
    private SearchPlace currentSearchPlace;
    private ActionStealthObject currentHidingPlace;
    /// <summary>
    /// Set by SetNewFollower when a follower named "Son(Clone)" joins. SonPayAttention ends early
    /// if it is missing.
    /// </summary>
    private GameObject son;

    [HideInInspector]
    public BlinkController blink;

    /// <summary>
    /// Mirrors Agent.hasPath, but Update only refreshes it while canMove is true and reports false
    /// otherwise.
    /// </summary>
    public bool HasPath { get; private set; }

    private float xPosition;
    private float yPosition;
    private float xAxis;
    private float yAxis;
    /// <summary>
    /// Seconds the agent has kept a path while barely moving. At 0.2 Update re-warps the agent in
    /// place to cancel the stuck path.
    /// </summary>
    private float stunDuration;

    /// <summary>
    /// Limits CollectLetter to once per section. Each chapter update method resets it.
    /// </summary>
    private bool letterCollected = false;
    /// <summary>
    /// True when the current target is a hiding place, which makes FixedUpdate use runSpeedLimit.
    /// </summary>
    private bool inStealth = false;
    /// <summary>
    /// Set by every move request. FixedUpdate consumes it once to face the current velocity, and
    /// until then Update will not clear isMoving.
    /// </summary>
    private bool afterClick = false;
    /// <summary>
    /// FixedUpdate only steers while this is true. Update clears it once the agent has no path and
    /// afterClick has been consumed.
    /// </summary>
    private bool isMoving = false;

    /// <summary>
    /// Set by Initialized. StartCough uses both the level and the section to pick how many coughs
    /// to play and how long to wait between them.
    /// </summary>
    private int currentLevel;
    private int currentSection;
    /// <summary>
    /// Step of the son interaction: 0 waits and lets the son call, and 1 turns toward the son and
    /// plays Son_Mom.
    /// </summary>
    private int sonPayAttentionProcess;

    private PlayerData playerData;

    private PlayerComponents playerComponents;

    [SerializeField]
    private Player_Works playerWorks;

    /// <summary>
    /// Created in Awake through InitMoveTowards, and must exist before MoveTowards is called with
    /// canTalk set.
    /// </summary>
    private Poll checkDistance;

    /// <summary>
    /// Recomputed by the poll body in MoveTowards; the poll's condition is !tooClose.
    /// </summary>
    private bool tooClose;

    /// <summary>
    /// Delay between the Speak animation starting and movement being given back in MoveTowards.
    /// </summary>
    private readonly DelayCall DelayCall = new DelayCall(4.5f);

    private void Awake()
    {
	    // Replaces the serialized list so the chain always starts empty.
	    followers = new List<FollowAI>();
		charactersAnimators = GetComponentsInChildren<Animator>();
        Agent = GetComponent<NavMeshAgent>();

        blink = GetComponent<BlinkController>();

        signals = GetComponent<PlayerUISignals>();

        // Subscribes every model that has a MyCharacterController, not just the active one, so
        // animation ends still arrive after the chapter methods swap models.
        for (var i = 0; i < charactersAnimators.Length; i++)
	    {
		    if (!charactersAnimators[i].GetComponent<MyCharacterController>())
		    {
			    continue;
			}

		    var controller = charactersAnimators[i].GetComponent<MyCharacterController>();
		    controller.AnimationComplete += OnCompleteAnimation;
	    }

	    characterController = GetComponentInChildren<MyCharacterController>();

	    mySortingGroup = GetComponent<SortingGroup>();

        if (blink)
        {
            blink.EnabledDisable(true);
        }

	    characterController.lookRight = false;
	    
	    // Builds the Poll that MoveTowards(GameObject, ...) relies on.
	    InitMoveTowards();
	}

    public void SetInfo(PlayerController playerInfo)
    {
        // Both references are used by almost every other method, so this call has to come before
        // Initialized and before any movement.
        playerComponents = playerInfo.GetPlayersComponents();
        playerData = playerInfo.GetPlayerData();
    }

    public void Initialized(int level=0, int minigameID = 0)
    {
        canMove = true;

        // With the default level 0 the position is left alone. Movement is only unlocked, and the
        // post-fall spot is applied if passedAway is set.
        if (level > 0)
        {
            if (positionsToAppear.Length > minigameID)
            {
                myPosition = positionsToAppear[minigameID];
            }

            transform.position = myPosition;

            currentLevel = level;
            currentSection = minigameID;

            // Level 1, section 0 overrides the table spawn point. Movement stays locked while
            // tutorials are active.
            if (level == 1 && minigameID == 0)
            {
                transform.position = new Vector3(0, -1, -1);
                myPosition = new Vector3(0, -1, -1);
                // Held only for the movement tutorial, whose walk target click frees her.
                canMove = !Constants.IsTutorialsActive;
			}

            // Level 4, section 0 forbids running and briefly shows UI signal 1.
            if (level == 4 && minigameID == 0 && signals)
            {
                canRun = false;
                signals = GetComponent<PlayerUISignals>();
                signals.ShowUIForAMoment(1);
            }

            // Fainting sequence, run only while the static passedAway is still false. The cough
            // starts after 0.1 s and PassAway runs at 3 s.
            if (level >= 4 && !passedAway && minigameID == 4)
            {
                transform.position = new Vector3(152, 17, -3);
                myPosition = new Vector3(152, 17, -3);
                Invoke("Cough", 0.1f);
                Invoke("PassAway", 3f);
            }

            // Because && binds tighter than ||, this matches level 3 in any section, or level 4 in
            // section 0 only. Cancelling the pending Invoke and the string-started coroutine
            // leaves a single cough chain, which restarts in 3 s.
            if (level == 3 || level == 4 && minigameID==0)
            {
                CancelInvoke("Cough");
                StopCoroutine("StartCough");
                Invoke("Cough", 3f);
            }
        }

        // passedAway is static, so it keeps its value across calls, and after the fall the player
        // reappears at MoveAfterFall's spot.
        if (passedAway)
        {
            MoveAfterFall();
        }

        // The player animator is bound one second later, through SetAnimatorWithDelay.
        Invoke("SetAnimatorWithDelay", 1);
    }

    private void SetAnimatorWithDelay()
    {
        playerComponents.playerAnimator.SetAnimator();
    }

    /// <summary>
    /// Returns true once the path is computed and the remaining distance is within the stopping
    /// distance, provided the agent has no path, is at rest, or has a complete path. Example:
    /// remaining 0.3, stopping 0.5, moving along a complete path gives true; a partial path while
    /// still moving gives false.
    /// </summary>
    public bool DestinationReached()
    {
        if (!Agent.pathPending)
        {
            if (Agent.remainingDistance <= Agent.stoppingDistance)
            {
                if (!Agent.hasPath || Agent.velocity.sqrMagnitude == 0f || Agent.path.status.Equals(NavMeshPathStatus.PathComplete))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public IEnumerator CollectLetter()
    {
        // Runs once per section. Movement stays frozen until the "Letter" completion in
        // OnCompleteAnimation restores it and hides signal 14.
        if (!letterCollected)
        {
            letterCollected = true;
            canMove = false;

            yield return new WaitForSeconds(1f);

            playerComponents.playerAnimator.ChangeAnimation("Letter", true, true);

            signals.ShowUISignal(14, true);
        }
    }

    private void Cough()
    {
        StartCoroutine("StartCough");
    }

    public void UpdateChapter2Section(PlayerConfiguration playerConfiguration, JeanneChapter2States.JeanneState currentJeanneState)
    {
        letterCollected = false;
        jeanneChapter2State = currentJeanneState;

        // Copies the speed settings from the configuration, replacing the serialized or previous
        // values.
        walkMinSpeed = playerConfiguration.walkMinSpeed;
        walkSpeedLimit = playerConfiguration.walkSpeedLimit;
        runSpeedLimit = playerConfiguration.runSpeedLimit;
        aceleration = playerConfiguration.aceleration;
        canRun = playerConfiguration.canRun;

		// Hides every model first, so exactly one slot ends up active after the switch.
		for (var i = 0; i < charactersAnimators.Length; i++)
        {
	        //desactive every character model
	        charactersAnimators[i].gameObject.SetActive(false);
		}

        switch (jeanneChapter2State)
        {
	        // Slot 0 is the normal model, slot 1 the pregnant model, and slot 2 the aged model,
	        // whose face index 0, 1 or 2 selects the age. The aged states need at least three
	        // child Animators.
	        case JeanneChapter2States.JeanneState.Normal:
		        charactersAnimators[0].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[0];
		        if (charactersAnimators.Length > 1)
		        {
			        charactersAnimators[1].gameObject.SetActive(false);
		        }
		        break;
	        case JeanneChapter2States.JeanneState.Pregnant:
		        charactersAnimators[1].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[1];
		        charactersAnimators[0].gameObject.SetActive(false);
		        // Both pregnant states restart the contraction loop, so a repeated call never
		        // leaves two loops running.
		        RestartContraction();
		        break;
	        case JeanneChapter2States.JeanneState.PregnantAndSon:
		        charactersAnimators[1].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[1];
		        charactersAnimators[0].gameObject.SetActive(false);
		        RestartContraction();
		        break;
	        case JeanneChapter2States.JeanneState.Normal20s:
		        charactersAnimators[2].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[2];
		        charactersAnimators[2].GetComponent<JeanneAgeController>().SetFace(0);
		        break;
	        case JeanneChapter2States.JeanneState.Normal30s:
		        charactersAnimators[2].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[2];
		        charactersAnimators[2].GetComponent<JeanneAgeController>().SetFace(1);
		        break;
	        case JeanneChapter2States.JeanneState.Normal36years:
		        charactersAnimators[2].gameObject.SetActive(true);
		        playerData.myAnim = charactersAnimators[2];
		        charactersAnimators[2].GetComponent<JeanneAgeController>().SetFace(2);
		        break;
        }

        // myAnim must be set before this point: the current character, animator binding and blink
        // controller are all taken from it.
        playerData.currentCharacter = playerData.myAnim.transform;
        playerComponents.playerAnimator.SetAnimator();
        blink = playerData.currentCharacter.GetComponent<BlinkController>();
        blink.EnabledDisable(true);
    }

    private IEnumerator Contraction()
    {
        // Integer Random.Range excludes the upper bound, so the wait is 10 to 29 seconds.
        var time = UnityEngine.Random.Range(10, 30);
        yield return new WaitForSeconds(time);

        // If the state has left the pregnant states by then, the chain ends here. Otherwise
        // movement freezes until "Contraction" completes, and the next cycle is scheduled.
        if (jeanneChapter2State == JeanneChapter2States.JeanneState.Pregnant
	        || jeanneChapter2State == JeanneChapter2States.JeanneState.PregnantAndSon)
        {
	        playerComponents.playerAnimator.ChangeAnimation("Contraction",false,true);
	        canMove = false;
            contractionRoutine = StartCoroutine(Contraction());
        }
    }

    private void RestartContraction()
    {
        if (contractionRoutine != null)
        {
            StopCoroutine(contractionRoutine);
        }

        contractionRoutine = StartCoroutine(Contraction());
    }

    private IEnumerator SonPayAttention()
    {
        // Only runs in the PregnantAndSon state. The step is chosen by sonPayAttentionProcess and
        // moved forward by OnCompleteAnimation.
        if (jeanneChapter2State == JeanneChapter2States.JeanneState.PregnantAndSon)
        {
            switch (sonPayAttentionProcess)
            {
	            case 0:
		            SoundManager.PlaySoundByName("Effect_JeannePlayWithSon", false);
		            // Waits 10 to 29 seconds, then quits if the son has left.
		            var time = UnityEngine.Random.Range(10, 30);
		            yield return new WaitForSeconds(time);

		            if (!son)
		            {
			            yield break;
		            }

		            son.GetComponentInChildren<Animator>().SetTrigger("Call");

		            // Checks whether the player already faces the son: son to the left while
		            // looking left, or to the right while not. If so, Listen plays and its
		            // completion starts step 1. Otherwise step 1 starts after one second.
		            if ((son.transform.position.x < transform.position.x && playerComponents.playerFlip.lookingLeft) ||
		                (son.transform.position.x > transform.position.x && !playerComponents.playerFlip.lookingLeft))
		            {
			            playerComponents.playerAnimator.ChangeAnimation("Listen", true, true);
		            }
		            else
		            {
			            yield return new WaitForSeconds(1);
			            sonPayAttentionProcess = 1;
			            StartCoroutine(SonPayAttention());
		            }

		            canMove = false;
		            break;
	            case 1:
		        {
			        // Turns toward the son's side, using the same Rotate(true) means left
			        // convention as FixedUpdate.
			        if (son.transform.position.x < transform.position.x)
			        {
				        playerComponents.playerFlip.Rotate(true);
			        }
			        else
			        {
				        playerComponents.playerFlip.Rotate(false);
			        }

			        playerComponents.playerAnimator.ChangeAnimation("Son_Mom", true, true);
			
			        // The son's Son_Mom trigger fires one second after the player's animation. The
			        // player's Son_Mom completion then resets the step to 0, restores movement and
			        // starts the cycle again.
			        yield return new WaitForSeconds(1);
			
			        son.GetComponentInChildren<Animator>().SetTrigger( "Son_Mom");
			        break;
		        }
            }
        }
    }

    public void UpdateFloorInfo(TypesOfFloors floorToUpdate)
    {
	    // Writes to the controller on the currently active model, so it should come after any
	    // chapter model swap.
	    playerData.currentCharacter.gameObject.GetComponent<MyCharacterController>().currentTypeOfFloor = floorToUpdate;
    }

    public void UpdateChapter4Section(float walkLimitSpeed, float runLimitSpeed)
    {
        letterCollected = false;

        walkSpeedLimit = walkLimitSpeed;
        runSpeedLimit = runLimitSpeed;

        // Keeps whichever model is active, but rebinds the animator and blink controller to it.
        playerData.currentCharacter = playerData.myAnim.transform;

        playerComponents.playerAnimator.SetAnimator();
        blink = playerData.currentCharacter.GetComponent<BlinkController>();
        blink.EnabledDisable(true);
    }

    public void UpdateChapter5Section(float walkLimitSpeed, float runLimitSpeed, Chapter5Dresses chapter5Dresses)
    {
	    letterCollected = false;

	    walkSpeedLimit = walkLimitSpeed;
	    runSpeedLimit = runLimitSpeed;

	    for (var i = 0; i < charactersAnimators.Length; i++)
	    {
		    //desactive every character model
		    charactersAnimators[i].gameObject.SetActive(false);
	    }

	    // Civil uses model slot 0 and Nun uses slot 1.
	    switch (chapter5Dresses)
	    {
		    case Chapter5Dresses.Civil:
			    charactersAnimators[0].gameObject.SetActive(true);
			    playerData.myAnim = charactersAnimators[0];
			    charactersAnimators[1].gameObject.SetActive(false);
			    break;
		    case Chapter5Dresses.Nun:
			    charactersAnimators[1].gameObject.SetActive(true);
			    playerData.myAnim = charactersAnimators[1];
			    charactersAnimators[0].gameObject.SetActive(false);
			    break;
	    }

	    playerData.currentCharacter = playerData.myAnim.transform;

	    playerComponents.playerAnimator.SetAnimator();
	    blink = playerData.currentCharacter.GetComponent<BlinkController>();
	    blink.EnabledDisable(true);
    }

    public void BackToStartedPosition(Vector3? customPos= null)
    {
	    // Uses the custom point if one is given, otherwise a fixed default spot.
	    if (customPos != null)
	    {
		    transform.position = (Vector3)customPos;
	    }
	    else
	    {
		    transform.position = new Vector3(69, 25, -4);
	    }

	    // Warp moves the agent itself. Clearing posToMove and the destination stops FixedUpdate
	    // from walking the player back to the old target.
	    Agent.Warp(transform.position);

	    posToMove = transform.position;

	    Agent.destination = transform.position;

	    // Followers are moved to the same point, so the chain is not left behind.
	    for (var i = 0; i < followers.Count; i++)
	    {
		    followers[i].WarpNewPosition(transform.position);
	    }
    }

    public Vector3 GetAgentVelocity()
    {
       return Agent.velocity;
    }

    public void SetAgentVelocity(Vector3 velocityToSet)
    {
        Agent.velocity = velocityToSet;
    }

    IEnumerator StartCough()
    {
        // Cough count: 2 to 3 on level 3, 4 to 5 on level 4, and 1 on any other level, because
        // integer Range excludes its upper bound.
        var coughTimes = 1;

        if (currentLevel == 3)
        {
            coughTimes = UnityEngine.Random.Range(2, 4);
        }

        if (currentLevel == 4)
        {
            coughTimes = UnityEngine.Random.Range(4, 6);
        }

        for (var i = 0; i < coughTimes; i++)
        {
            // Each cough sets speed 3, but FixedUpdate overwrites walkSpeed again whenever the
            // player is moving.
            walkSpeed = 3;
            Agent.speed = walkSpeed;
            playerComponents.playerAnimator.ChangeAnimation("Sick", false, true);
            yield return new WaitForSeconds(1f);
        }

        playerComponents.playerAnimator.ChangeAnimation("Sick", false, false);
        var time = 0;

        // Next cough in 10 to 29 seconds on level 4 and above in section 1, otherwise 20 to 39.
        // The Invoke keeps the chain going until CancelInvoke in Initialized.
        if (currentLevel >= 4 && currentSection == 1)
        {
            time = UnityEngine.Random.Range(10, 30);
        }
        else
        {
            time = UnityEngine.Random.Range(20, 40);
        }

        Invoke("Cough", time);
    }

    private void OnCompleteAnimation(string animationCompletedName)
    {
        // Only these four names change state here. Every name, handled or not, is still passed on
        // to CompleteSelectedAnimation.
        switch (animationCompletedName)
        {
            case "Letter":
                canMove = true;
                signals.ShowUISignal(14, false);
                break;
            case "Contraction":
                canMove = true;
                break;
            case "Listen":
                sonPayAttentionProcess = 1;
                StartCoroutine(SonPayAttention());
                break;
            case "Son_Mom":
                sonPayAttentionProcess = 0;
                canMove = true;
                StartCoroutine(SonPayAttention());
                break;
        }

        CompleteSelectedAnimation?.Invoke(animationCompletedName);
    }

    /// <summary>
    /// Freezes the player and plays the fainting animation. FadeFall then fades the screen and
    /// marks the fall.
    /// </summary>
    private void PassAway()
    {
        canMove = false;
        playerComponents.playerAnimator.ChangeAnimation("Faiting", false, true);
        StartCoroutine(FadeFall());
    }

    private IEnumerator FadeFall()
    {
        yield return new WaitForSeconds(1.5f);

        // Loads the fade canvas from Resources and creates it under the player. After one more
        // second it sets the static passedAway and raises JeanneFall.
        var canvasFade = Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade");

        var uiController = UIFactory.SetUI(canvasFade, transform);

        uiController.DeactiveAnimations();
        uiController.ChangeAnimation(UIController.FadeAnimations.Fade_In, false, true);
        yield return new WaitForSeconds(1);
        passedAway = true;
        JeanneFall?.Invoke();
    }

    public void SetNewFollower(FollowAI newFollower)
    {
        // The first follower follows the player unless it is a Worker in the clockWise state.
        if (followers.Count == 0)
		{
			if (!newFollower.GetComponent<Worker>() || (newFollower.GetComponent<Worker>() && newFollower.GetComponent<Worker>().myCurrentState != Worker.myStates.clockWise))
            {
                newFollower.SetTarget(transform, TypeOfTargetMovement.Follow);
            }
        }
        else
        {
            // Drops followers that are inactive in the hierarchy first, so a newcomer is never
            // attached behind a hidden one.
            var deleteFollower = new List<FollowAI>();

	        for (var i = 0; i < followers.Count; i++)
	        {
		        if (!followers[i].gameObject.activeInHierarchy)
		        {
			        deleteFollower.Add(followers[i]);
				}
	        }

	        for (var i = 0; i < deleteFollower.Count; i++)
	        {
		        followers.Remove(deleteFollower[i]);
	        }

			// Joins behind the last remaining follower, or behind the player if pruning emptied
			// the list. Vagabond and clockWise workers are not given a target.
			if (!newFollower.GetComponent<Worker>() || (newFollower.GetComponent<Worker>() && newFollower.GetComponent<Worker>().myCurrentWork != Works.vagabond
				&& newFollower.GetComponent<Worker>().myCurrentState != Worker.myStates.clockWise))
			{
				if (followers.Count > 0)
				{
					newFollower.SetTarget(followers[followers.Count - 1].transform, TypeOfTargetMovement.Follow);
				}
				else
				{
					newFollower.SetTarget(transform, TypeOfTargetMovement.Follow);
				}
			}
        }

		// Unity gives an instantiated copy of a prefab named Son this name, and that is how the
		// son reference is found.
		if (newFollower.transform.name == "Son(Clone)")
		{
			son = newFollower.gameObject;
		}

		// Uses the same filter as above, so vagabond and clockWise workers are never added. A
		// vagabond worker arriving on an empty list is given the player as target but is not
		// stored.
		if (!newFollower.GetComponent<Worker>() || (newFollower.GetComponent<Worker>() && newFollower.GetComponent<Worker>().myCurrentWork != Works.vagabond
	        && newFollower.GetComponent<Worker>().myCurrentState != Worker.myStates.clockWise))
		{
			followers.Add(newFollower);
        }
    }

    public List<FollowAI> GetAllFollowers()
    {
        // Returns the list itself, so changes made by a caller alter the chain.
        return followers;
    }

    public void ResetFollowers(FollowAI unfollower)
    {
        var findUnfollower = false;

		// Removes only the first match. The chain is rebuilt only if something was removed and
		// followers remain. Example: A, B, C minus B gives A following the player and C following
		// A.
		for (var i = 0; i < followers.Count; i++)
        {
            if (followers[i] == unfollower)
			{
                followers.Remove(unfollower);
                findUnfollower = true;
                break;
            }
        }

        if (findUnfollower && followers.Count > 0)
        {
	        for (var i = 0; i < followers.Count; i++)
	        {
		        if (i == 0)
		        {
			        followers[i].SetTarget(transform, TypeOfTargetMovement.Follow);
		        }
		        else
		        {
			        followers[i].SetTarget(followers[i - 1].transform,
				        TypeOfTargetMovement.Follow);
		        }
			}
        }
    }

    public bool GetWorkerCompatibility(Works workToCheck)
    {
	    var inSameRoom = false;
		// True as soon as any follower with a Worker component reports inSameRoom. An empty list
		// or no workers gives false.
		for (var i = 0; i < followers.Count; i++)
        {
            if (followers[i].GetComponent<Worker>())
            {
                if (followers[i].GetComponent<Worker>().inSameRoom)
				{
						inSameRoom = true;
                        break;
		        }
            }
        }
        return inSameRoom;
    }

    public void Movement(Vector3 posToMove)
    {
        // Unlike MoveTowards, this ignores canMove and inPriorityMove. It clears every pending
        // door, search and hiding target, so arriving somewhere triggers nothing.
        inStealth = false;
        currentDoorToEnter = null;
        currentSearchPlace = null;
        currentHidingPlace = null;

        if (playerComponents.player_Works)
        {
            playerComponents.player_Works.DesActiveRef();
		}

		this.posToMove = posToMove;

        if (signals)
        {
            signals.signalPress = false;
        }

        isMoving = true;
        afterClick = true;
    }

    private void InitMoveTowards()
    {
	    checkDistance = new Poll(this);
	}

    public void MoveTowards(GameObject target, bool canTalk, Action completed = null)
    {
	    // Goes through the Transform overload, so the walk request is dropped while canMove is
	    // false or a priority move is active.
	    MoveTowards(target.transform);
	    if (canTalk)
	    {
		    // The poll's step recomputes tooClose from the local-position distance (under 4
		    // units). The last callback resets tooClose for reuse, stops the agent, faces the
		    // target and plays Speak.
		    checkDistance.Start(() => !tooClose, null, () =>
		    {
			    tooClose = Vector3.Distance(transform.localPosition, target.transform.localPosition) < 4;
		    }, () =>
		    {
			    tooClose = false;
			    Agent.ResetPath();
			    Agent.isStopped = false;
			    canMove = false;
			    
			    playerComponents.playerFlip.LookAt(target.transform.localPosition);
			    playerComponents.playerAnimator.ChangeAnimation("Speak", false, true);
			    
			    // Looks for the puppet control on the target, then on its first child, which
			    // requires the target to have at least one child.
			    if (target.TryGetComponent<Puppet2D_GlobalControl>(out var componentControl))
			    {
				    LookAt(componentControl, target);
			    }
			    else if (target.transform.GetChild(0).TryGetComponent<Puppet2D_GlobalControl>(out var componentControlB))
			    {
				    LookAt(componentControlB, target);
			    }

			    // After 4.5 seconds movement is restored and completed runs.
			    DelayCall.Start(() =>
			    {
				    canMove = true;
				    completed?.Invoke();
			    }, this);
		    });

	    }
	    else
	    {
		    // Without talking, completed runs immediately instead of waiting for the walk to
		    // finish.
		    completed?.Invoke();
	    }
    }

    private void LookAt(Puppet2D_GlobalControl puppet2D, GameObject target)
    {
	    // Projects the direction from the target to the player onto the target's right axis.
	    // Example: player at x=5, unrotated target at x=0 gives a dot of 1, so flip is true; a dot
	    // of exactly 0 also gives true.
	    var direction = (transform.localPosition - target.transform.localPosition).normalized;
	    var dot = Vector3.Dot(direction, target.transform.TransformDirection(Vector3.right));
	    puppet2D.flip = !(dot < 0);
    }

    private void ConventCallBackFuncion(AnimationConvent animationConvent)
    {
	    canMove = false;
	    playerComponents.playerAnimator.ChangeAnimation(animationConvent, true, true);
    }

    public void MoveTowards(Transform targetToMove, DoorBehaviour currentDoorToGo= null, SearchPlace placeToSearch = null, ActionStealthObject currentHidingPlace = null)
    {
        if (canMove && !inPriorityMove)
		{
            currentDoorToEnter = currentDoorToGo;
            currentSearchPlace = placeToSearch;
            this.currentHidingPlace = currentHidingPlace;

			// A hiding place marks the walk as stealth, which forces runSpeedLimit in FixedUpdate.
			// The target point is the transform position either way.
			inStealth = currentHidingPlace != null;

			if (inStealth)
			{
                posToMove = targetToMove.position;
            }
			else
			{
                posToMove = targetToMove.position;
            }

			if (signals)
            {
                signals.signalPress = false;
            }

            isMoving = true;
            afterClick = true;
		}
    }

	public void MoveTowards(Transform targetToMove)
	{
		// Sets only the target and leaves the door, search and hiding targets as they were.
		if (canMove && !inPriorityMove)
		{
			posToMove = targetToMove.position;
			isMoving = true;
			afterClick = true;
		}
	}

	public void ResetMovement()
    {
        // Clears the door's playerClose flag before dropping the reference, so the door does not
        // keep it set.
        if (currentDoorToEnter)
        {
            currentDoorToEnter.playerClose = false;
        }

        currentDoorToEnter = null;
        currentSearchPlace = null;
        currentHidingPlace = null;

        // Makes the target the current position. It is then under 0.5 units away, so FixedUpdate
        // stops steering.
        posToMove = transform.position;
    }

    public IEnumerator PauseMovement()
    {
        // Must be started as a coroutine. After 0.5 s it sets canMove back to true, whatever other
        // code did in between.
        canMove = false;
        yield return new WaitForSeconds(0.5f);
        canMove = true;
    }

    public void StopPlayerMovement()
    {
        canMove = false;
        posToMove = transform.position;
        // Skips the destination while the agent is disabled, for example after BeenSee.
        if (Agent.enabled)
        {
            Agent.destination = posToMove;
        }
    }

    public void MakeDoorAnimation(DoorTransitionType doorType, bool closedDoor)
    {
        switch (doorType)
        {
            case DoorTransitionType.Up:
                playerComponents.playerAnimator.ChangeAnimation("OpenDoorUp", true, true);
                break;
            case DoorTransitionType.Down:
                playerComponents.playerAnimator.ChangeAnimation("OpenDoorDown", true, true);
                break;
            case DoorTransitionType.Left:
                // Left and Right doors play the open animation unless closedDoor is set. The
                // no-door types always play NoDoorSide.
                if (!closedDoor)
                {
                    playerComponents.playerAnimator.ChangeAnimation("OpenDoorSide", true, true);
                }
                else
                {
                    playerComponents.playerAnimator.ChangeAnimation("NoDoorSide", true, true);
                }
                break;
            case DoorTransitionType.Right:
                if (!closedDoor)
                {
                    playerComponents.playerAnimator.ChangeAnimation("OpenDoorSide", true, true);
                }
                else
                {
                    playerComponents.playerAnimator.ChangeAnimation("NoDoorSide", true, true);
                }
                break;
            case DoorTransitionType.RightNoDoor:
                playerComponents.playerAnimator.ChangeAnimation("NoDoorSide", true, true);
                break;
            case DoorTransitionType.LeftNoDoor:
                playerComponents.playerAnimator.ChangeAnimation("NoDoorSide", true, true);
                break;
        }
    }

    public void WarpNewPosition(Vector3 posToWrap)
    {
        // The agent is enabled first because Warp and SetDestination act on an active agent. The
        // target equals the position, so FixedUpdate's 0.5 unit threshold keeps it from steering.
        Agent.enabled = true;
        transform.position = posToWrap;
        Agent.Warp(posToWrap);
        Agent.SetDestination(posToWrap);

        posToMove = posToWrap;

        if (signals)
        {
            signals.signalPress = false;
        }

        isMoving = true;
        afterClick = true;
    }

    private void OnEndMovement()
    {
		playerComponents.playerAnimator.ChangeAnimation("Walk", false, false);
		playerComponents.playerAnimator.ChangeAnimation("Stealth", false, false);
		playerComponents.playerAnimator.ChangeAnimation("MoveSpeed", false, false);
	}

    public void BeenSee()
    {
        MusicManager.ActiveMusicByName("Stealth", true, 0);
        // Disables the agent outright. ResetPosition is what enables it again.
        canMove = false;
        Agent.speed = 0;
        Agent.enabled = false;
        playerComponents.playerAnimator.ChangeAnimation("Scared", false, true);
    }

    public void ResetPosition()
    {
        playerComponents.playerAnimator.ChangeAnimation("Scared", false, false);

        isMoving = false;
        Agent.enabled = true;

        // Returns to the spawn point and sets a target 1.5 units below it, but leaves canMove
        // false, so movement stays frozen until other code releases it.
        transform.position = myPosition;
        Agent.Warp(myPosition);
        posToMove = new Vector3(myPosition.x, myPosition.y - 1.5f, myPosition.z);
        isMoving = true;
        afterClick = true;
        canMove = false;
        playerComponents.playerAnimator.ChangeAnimation("Hide", false, false);
    }

    public void MiniGameAdvicePressed(BrotherController brother = null)
    {
        // Blocks MoveTowards requests from here on.
        inPriorityMove = true;

        var posToGo = Vector3.zero;

        if (Level1Manager.playerProcess != 3)
        {
            // Stands 1 unit on the player's side of the brother. Example: brother at x=10, player
            // at x=4 gives a target at x=9. Requires brother to be non-null when playerProcess is
            // not 3.
            if (brother.transform.position.x > transform.position.x)
            {
                posToGo = new Vector3(brother.transform.position.x - 1, brother.transform.position.y, brother.transform.position.z);
            }
            else
            {
                posToGo = new Vector3(brother.transform.position.x + 1, brother.transform.position.y, brother.transform.position.z);
            }
        }
        else
        {
            print("Se presiono");
            // On process step 3 the player walks to the piano spot instead and starts the sitting
            // sequence.
            posToGo = new Vector3(-2.77f, 18.4f, -3.18f);
            Movement(posToGo);
            StartCoroutine(CheckForPianoSit());
        }

        posToMove = posToGo;
        isMoving = true;
        afterClick = true;

        Invoke("DelayForSignalPress", 1);
    }

    private void DelayForSignalPress()
    {
        // Shows the signal only if the agent is still walking one second later. The piano step
        // shows its own signal.
        if (Agent.hasPath && Level1Manager.playerProcess != 3 && signals)
        {
            signals.signalPress = true;
        }
    }

    IEnumerator CheckForPianoSit()
    {
        // Hooks SitPose before the walk ends. OnSitPose unhooks itself, so the hook fires once.
        characterController.SitPose += OnSitPose;

        // The one-second wait gives the agent time to compute a path before the loop polls hasPath
        // every 0.5 s.
        yield return new WaitForSeconds(1);

        while (Agent.hasPath)
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (!Agent.hasPath)
        {
            // Faces the same way FixedUpdate uses for positive x velocity, then plays Piano and
            // raises the signal two seconds later.
            playerComponents.playerFlip.Rotate(false);
            yield return new WaitForSeconds(1);
            inPiano = true;
            playerComponents.playerAnimator.ChangeAnimation("Piano", true, true);
            yield return new WaitForSeconds(2);

            if (signals)
            {
                signals.signalPress = true;
            }
        }
    }

    private void OnSitPose()
    {
        canMove = false;

        // Tweens the active model's local offset to (-0.75, 1.5) over half a second, to seat it.
        LeanTween.moveLocalX(playerData.currentCharacter.gameObject, -0.75f, 0.5f);
        LeanTween.moveLocalY(playerData.currentCharacter.gameObject, 1.5f, 0.5f);

        characterController.SitPose -= OnSitPose;
    }

    private void FixedUpdate()
    {
	    // A frozen player is re-pinned on every physics step, so a destination set elsewhere does
	    // not survive.
	    if (!canMove)
        {
	        StopPlayerMovement();
        }

	    // Faces the agent's current velocity once per move request.
	    if (canMove && afterClick)
	    {
		    playerComponents.playerFlip.Rotate(Agent.velocity.x < 0);
		    Debug.DrawLine(transform.position, posToMove);
		    afterClick = false;
	    }

        if (canMove && isMoving)
        {
            // Within 0.5 units nothing is steered. Within 2 units speed falls, but never below
            // walkSpeedLimit; farther out it rises. Example: walkSpeed 2, limit 3, inside 2 units:
            // 2 - 0.04 is at most 3, so speed jumps to 3.
            if (Vector3.Distance(transform.position, posToMove) >= 0.5f)
            {
                if (Vector3.Distance(transform.position, posToMove) <= 2)
                {
                    walkSpeed -= aceleration * Time.fixedDeltaTime;
                    if (walkSpeed <= walkSpeedLimit)
                    {
                        walkSpeed = walkSpeedLimit;
                    }
                }
                else
                {
                    walkSpeed += aceleration * Time.fixedDeltaTime;
                }

                // Clamp order matters: canRun false pins speed to the walk limit first, then
                // stealth or overshoot pins it to runSpeedLimit, so stealth still runs even when
                // running is disabled.
                if (!canRun)
                {
                    walkSpeed = walkSpeedLimit;
                }
                
                if (walkSpeed >= runSpeedLimit || inStealth)
                {
                    walkSpeed = runSpeedLimit;
                }

                Agent.speed = walkSpeed;

                if (Agent.isActiveAndEnabled && canMove)
                {
                    Agent.isStopped = false;
                    Agent.destination = posToMove;
                }
	            
	            // Animator speed parameter (walkSpeed + 0.5) / 10. For example, 5 gives 0.55.
	            playerComponents.playerAnimator.ChangeAnimation("MoveSpeed", (walkSpeed + 0.5f) / 10);
	            playerComponents.playerAnimator.ChangeAnimation("Walk", false, true);

                // A ±0.1 dead zone stops the facing from flickering near zero horizontal velocity.
                // Turning while heading to a door sets canRotate.
                if (Agent.velocity.x <= -0.1f)
                {
                    playerComponents.playerFlip.Rotate(true);
                    if (currentDoorToEnter)
                    {
                        playerData.canRotate = true;
                    }
                }

                if (Agent.velocity.x >= 0.1f)
                {
                    playerComponents.playerFlip.Rotate(false);
                    if (currentDoorToEnter)
                    {
                        playerData.canRotate = true;
                    }
                }
            }
        }
    }
    
    void Update()
    {
        if (canMove)
        {
            if (!Agent.hasPath)
            {
                HasPath = false;
                stunDuration = 0;
                // A request whose path is still pending keeps isMoving, because afterClick stays
                // true until FixedUpdate consumes it.
                if (!afterClick)
                {
                    isMoving = false;
                }

                playerComponents.playerAnimator.ChangeAnimation("Walk", false, false);
                playerComponents.playerAnimator.ChangeAnimation("Stealth", false, false);

                walkSpeed = walkMinSpeed;
            }

            if (Agent.hasPath)
            {
                HasPath = true;
                // Stall check on x and y only. After 0.2 s of near-zero speed while holding a
                // path, the agent is warped in place, which drops the path.
                if (Mathf.Abs(Agent.velocity.x) < 0.1f && Mathf.Abs(Agent.velocity.y) < 0.1f)
                {
                    stunDuration += Time.deltaTime;
                    if (stunDuration >= 0.2f)
                    {
                        playerComponents.playerAnimator.ChangeAnimation("Walk", false, false);
                        playerComponents.playerAnimator.ChangeAnimation("Stealth", false, false);

                        Agent.velocity = Vector3.zero;
                        Agent.speed = 0;
                        WarpNewPosition(transform.position);
                        stunDuration = 0f;
                    }
                }
                else
                {
                    stunDuration = 0f;
                }
            }
        }
        else
        {
			HasPath = false;

			// Checks the animator before resetting, then zeroes the agent's velocity so a frozen
			// player does not drift.
			if (playerComponents.playerAnimator)
			{
                stunDuration = 0f;
				playerComponents.playerAnimator.ChangeAnimation("Walk", false, false);
				playerComponents.playerAnimator.ChangeAnimation("Stealth", false, false);
                Agent.velocity = Vector3.zero;
            }
        }

		// Arrival at a door is detected by name against the last door trigger entered. Clearing
		// currentDoorToEnter makes the signal fire once.
		if (currentDoorToEnter && closestDoor && currentDoorToEnter.name == closestDoor.name && signals)
		{
			signals.signalPress = true;
            currentDoorToEnter = null;
		}
    }

    private void OnTriggerEnter(Collider col)
    {
	    if (col.GetComponent<DoorBehaviour>())
        {
            closestDoor = col.GetComponent<DoorBehaviour>();
        }
    }

    private void OnTriggerStay(Collider col)
    {
        // Fires only for the search place chosen by MoveTowards, and only once, because the
        // reference is then cleared.
        if (col.CompareTag("Search"))
        {
            if (currentSearchPlace == col.GetComponent<SearchPlace>() && signals)
            {
                signals.signalPress = true;
                currentSearchPlace = null;
            }
        }

        // Reapplied on every physics step while the player stays inside a Hide trigger.
        if (col.CompareTag("Hide"))
        {
            playerComponents.playerAnimator.ChangeAnimation("Hide", false, true);
            inHide = true;
        }
    }

    private void OnTriggerExit(Collider col)
    {
        if (col.GetComponent<DoorBehaviour>() == closestDoor)
            closestDoor = null;

        if (col.CompareTag("Hide"))
        {
            playerComponents.playerAnimator.ChangeAnimation("Hide", false, false);
            inHide = false;
        }

        if (col.CompareTag("Search"))
        {
            // Leaving any search place gives movement back.
            if (col.GetComponent<SearchPlace>())
            {
                canMove = true;
            }
        }
    }

    public void MoveAfterFall()
    {
	    canMove = true;

		// Rebinds myAnim to the first active child Animator. The post-fall spot also becomes the
		// spawn point used by ResetPosition.
		playerData.myAnim = GetComponentInChildren<Animator>();
		playerComponents.playerAnimator.ChangeAnimation("Faiting", false, false);
        transform.position = new Vector3(66f, 37.9f, -3f);
        myPosition = new Vector3(66f, 37.9f, -3f);
    }
}
