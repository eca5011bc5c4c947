/*
 * Moves a tutorial guide between positions listed per tutorial section, appearing at posToAppear
 * entries and, when allowed, moving to the posToGo entry with the same index. Movement uses the
 * NavMeshAgent or, in tween mode, a LeanTween move with the agent disabled; either way
 * CompleteMovement reports the current index when the move ends. While waiting, the guide faces
 * the player, plays a call animation every timeToMakeSignal seconds if waitForPlayer is set, and
 * starts its move once the player comes within distanceToWait. Initialized must run first, since
 * Update does nothing without a player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public enum TypesOfGuideAIMovement
{
    MoveAgentWithPaths,
    IdleWithAgentMoveWithTween
}

/// <summary>
/// One entry per tutorial section; posToAppear and posToGo are read with the same index, so posToGo
/// needs an entry for every appear index that gets reached.
/// </summary>
[System.Serializable]
public class AssistantTutorialSettings
{
    [Header("Sección del tutorial")]
    [Tooltip("En que seccion del tutorial va a estar")]
    public TutorialChapter2Manager.Tutorials tutorialSection;

    [Space(10), Header("Posiciones")]
    [Tooltip("Se coloca el punto donde va a aperecer")]
    public Vector3[] posToAppear;
    [Tooltip("Se coloca el punto donde va ir despues de que el jugador se acerque")]
    public Vector3[] posToGo;
}

public class GuideAI : MonoBehaviour
{
    public UnityEngine.Events.UnityAction<int> CompleteMovement;
    public enum GuideStates { Waiting, Walking }
    public GuideStates myCurrentState;

    [Space(10), Header("CurrentSate")]
    [SerializeField] bool closeToPlayer;

    [Space(10), Header("Settings")]
    [SerializeField] float distanceToWait = 4;
    [SerializeField] float movementSpeed = 2;
    [Tooltip("Esta variable muestra el tipo de movimiento con el que se va a mover el guia.")]
    [SerializeField] TypesOfGuideAIMovement currentGuideTypeOfMovement;

    [Tooltip("¿Esperamos al jugador para avanzar?")]
    public bool waitForPlayer;
    [SerializeField] float timeToMakeSignal = 3;
    [Tooltip("Si se necesita que este invertido al mirar")]
    [SerializeField] bool invertedLook;


    /// <summary>
    /// Indexed by the integer value of the tutorial enum in SetTutorialStep, not by each entry's
    /// tutorialSection field, so the array order must follow the enum.
    /// </summary>
    [SerializeField] AssistantTutorialSettings[] informationTutorialSection;

    NavMeshAgent agent;
    PlayerAgentMovement player;
    AnimatorAI myAnimator;

    /// <summary>
    /// Handle of the running StateStay; null means none is pending, which lets Update start
    /// another.
    /// </summary>
    Coroutine WaitingForPlayer;

    /// <summary>
    /// Destination held back by StarMovement until the player is close; Update retries it on each
    /// waiting frame.
    /// </summary>
    Vector3? destinationPos = null;

    /// <summary>
    /// Index into both position arrays of the current section.
    /// </summary>
    [SerializeField] int walkProcess;
    int currentSecuenceStep;

    private void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        myAnimator = GetComponentInChildren<AnimatorAI>();
        walkProcess = 0;
    }

    private void Update()
    {
        if (player)
        {
            switch (myCurrentState)
            {
                case GuideStates.Waiting:
                    Rotate((player.transform.position.x <= transform.position.x));
                    // StateStay clears its handle when done, so the call animation repeats every
                    // timeToMakeSignal seconds while waiting.
                    if (WaitingForPlayer == null && waitForPlayer) WaitingForPlayer = StartCoroutine(StateStay());
                    closeToPlayer = Vector3.Distance(player.transform.position, transform.position) <= distanceToWait;
                    // A held-back destination takes priority over the section's next posToGo, and
                    // StarMovement stores it again if the player is still too far. Without
                    // waitForPlayer neither move starts here.
                    if (waitForPlayer && destinationPos.HasValue)
                    {
                        StarMovement(destinationPos.Value);
                    }
                    else if (Vector3.Distance(player.transform.position, transform.position) <= distanceToWait && waitForPlayer)
                    {
                        StartMovement();
                    }
                    break;
                case GuideStates.Walking:
                    // A tween move turns the agent off, so this branch is skipped while it runs;
                    // the tween's complete callback ends the move itself.
                    if (!agent.enabled) return;
                    // Once the agent has no path, the state returns to Waiting and
                    // CompleteMovement gets the index.
                    if (agent.hasPath)
                    {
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
                        myCurrentState = GuideStates.Waiting;
                        CompleteMovement?.Invoke(walkProcess);
                    }
                    if (!agent.hasPath)
                    {
                        myAnimator.DeactiveAnimations();
                        return;
                    }
                    myAnimator.ChangeAnimation("Walk", false, true);
                    break;
            }
        }
    }

    #region Public Methods
    public void Initialized(PlayerAgentMovement player)
    {
        this.player = player;
        if (agent == null)
        {
            agent = GetComponent<NavMeshAgent>();
        }
        agent.speed = movementSpeed;

        // Places the guide at the current posToAppear entry without advancing.
        AdvancePos(true);
    }

    public void AdvancePos(bool justForPosition = false)
    {
        if (currentSecuenceStep < informationTutorialSection.Length)
        {
            // With justForPosition the current index must be in range; otherwise the next one must
            // be, and it is then taken. Example: with 3 positions and walkProcess 2, AdvancePos()
            // does nothing.
            if ((justForPosition ? walkProcess : walkProcess + 1) < informationTutorialSection[currentSecuenceStep].posToAppear.Length)
            {
                if (!justForPosition) walkProcess++;
                if (currentGuideTypeOfMovement == TypesOfGuideAIMovement.IdleWithAgentMoveWithTween)
                {
                    // Tween moves leave the agent disabled, so it is re-enabled before Warp.
                    agent.enabled = true;
                    agent.avoidancePriority = 1;
                }
                agent.Warp(informationTutorialSection[currentSecuenceStep].posToAppear[walkProcess]);
                myCurrentState = GuideStates.Waiting;
            }
        }
    }

    public void AdvancePos(Vector3 PosTP, bool justForPosition = false)
    {
        if (currentGuideTypeOfMovement == TypesOfGuideAIMovement.IdleWithAgentMoveWithTween)
        {
            agent.enabled = true;
            agent.avoidancePriority = 1;
        }
        agent.Warp(PosTP);
        myCurrentState = GuideStates.Waiting;
    }

    public void SetTutorialStep(TutorialChapter2Manager.Tutorials tutorialStep)
    {
        // Switches section and restarts at its first appear position.
        currentSecuenceStep = (int)tutorialStep;
        walkProcess = 0;

        AdvancePos(true);
    }

    void Rotate(bool right)
    {
        if (invertedLook)
        {
            right = !right;
        }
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

    public void StartMovement()
    {
        switch (currentGuideTypeOfMovement)
        {
            case TypesOfGuideAIMovement.MoveAgentWithPaths:
                agent.enabled = true;
                // Uses the posToGo entry matching the current appear index.
                agent.SetDestination(informationTutorialSection[currentSecuenceStep].posToGo[walkProcess]);
                break;
            case TypesOfGuideAIMovement.IdleWithAgentMoveWithTween:
                agent.enabled = false;
                LeanTween.move(gameObject, informationTutorialSection[currentSecuenceStep].posToGo[walkProcess], 2f).setSpeed(movementSpeed).setOnComplete(OnCompleteTweenMovement);
                Rotate((informationTutorialSection[currentSecuenceStep].posToGo[walkProcess].x <= transform.position.x));
                myAnimator.ChangeAnimation("Walk", false, true);
                break;
        }

        // Moving cancels any pending call animation.
        if (WaitingForPlayer != null)
        {
            StopCoroutine(WaitingForPlayer);
            WaitingForPlayer = null;
        }

        myCurrentState = GuideStates.Walking;
    }

    public void StarMovement(Vector3 posDirection)
    {
        // closeToPlayer is only refreshed in the Waiting branch of Update, so this uses the last
        // distance measured there.
        if (waitForPlayer && !closeToPlayer)
        {
            destinationPos = posDirection;
            return;
        }

        destinationPos = null;
        myCurrentState = GuideStates.Walking;
        switch (currentGuideTypeOfMovement)
        {
            case TypesOfGuideAIMovement.MoveAgentWithPaths:
                agent.enabled = true;
                agent.SetDestination(posDirection);
                break;
            case TypesOfGuideAIMovement.IdleWithAgentMoveWithTween:
                agent.enabled = false;
                LeanTween.move(gameObject, posDirection, 2f).setSpeed(movementSpeed).setOnComplete(OnCompleteTweenMovement);
                Rotate((posDirection.x <= transform.position.x));
                break;
        }

        if (WaitingForPlayer != null)
        {
            StopCoroutine(WaitingForPlayer);
            WaitingForPlayer = null;
        }
    }
    #endregion

    private void OnCompleteTweenMovement()
    {
        myAnimator.DeactiveAnimations();
        // Re-enabling the agent lets Warp and the Walking branch work again after the tween.
        agent.enabled = true;
        agent.avoidancePriority = 1;
        myCurrentState = GuideStates.Waiting;
        CompleteMovement?.Invoke(walkProcess);
    }

    #region Corrutinas
    IEnumerator StateStay()
    {
        yield return new WaitForSeconds(timeToMakeSignal);
        myAnimator.ChangeAnimation("Call", true, true);
        WaitingForPlayer = null;
    }
    #endregion
}
