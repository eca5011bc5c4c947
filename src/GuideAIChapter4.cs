/*
 * Moves a tutorial guide along a NavMesh between preset points, either warping or walking, and can
 * hold a walk until the player touches it. GoTo sets a destination and, after a delay, starts a
 * Poll running OnAwake, OnUpdate and a completion step; OnAsleep then switches to talking and
 * keeps facing the player. Init or Initialized must supply the avatar and input managers before a
 * walk completes or the guide looks at the player.
 */
using Helper.CooperativeThreading;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class GuideAIChapter4 : MonoBehaviour
{
    private System.Action Collision;

    private readonly DelayCallForFrames DelayForFrames = new DelayCallForFrames();

    public NavMeshAgent Agent { get; private set; }

    public float followDistance;
    [Tooltip("Puntos del tutorial: donde aparece el guia y hacia donde camina")]
    [SerializeField] private Transform[] points;
    private bool waitForPlayer;
    private Puppet2D.Puppet2D_GlobalControl puppet2D;
    private AnimatorAI animatorAI;
    private Transform target;
    private Poll poll;

   private AvatarManager avatarManager;
   private MouseInputManager inputManager;

    private void Awake()
    {
        poll = new Poll(this);

        Agent = GetComponent<NavMeshAgent>();
        animatorAI = GetComponentInChildren<AnimatorAI>();
        puppet2D = GetComponentInChildren<Puppet2D.Puppet2D_GlobalControl>();
    }

    public void Init(params object[] references)
    {
        // References are read by position: index 0 must be the AvatarManager and index 1 the
        // MouseInputManager; a wrong type leaves the field null through the as cast.
        avatarManager = references[0] as AvatarManager;
        inputManager = references[1] as MouseInputManager;
    }

    public void Stop(Transform restPoint)
    {
        poll.Stop();
        Agent.Warp(restPoint.localPosition);

        // Clearing the path is deferred until after the warp, leaving the agent unstopped and with
        // no destination.
        DelayForFrames.Start(null, () =>
        {
            Agent.ResetPath();
            Agent.isStopped = false;
        }, this);
    }

    public void SetActiveGuide(bool value) => gameObject.SetActive(value);

    /// <summary>
    /// Takes the managers from the player the tutorial starts with.
    /// </summary>
    public void Initialized(PlayerAgentMovement player) => Init(FindObjectOfType<AvatarManager>(), player.GetComponent<PlayerController>().GetPlayerData().inputManager);

    public void AdvancePosition(Vector3 position)
    {
        poll.Stop();
        Agent.Warp(position);
    }

    public void AdvancePosition(int index) => Stop(points[index]);

    /// <summary>
    /// While set, the next walk starts only once the player touches the guide.
    /// </summary>
    public void WaitForPlayer(bool value) => waitForPlayer = value;

    public void StartMovement(int index)
    {
        if (waitForPlayer)
            OnCollision(() => GoTo(points[index], null));
        else
            GoTo(points[index], null);
    }

    public void Talk()
    {
        animatorAI.ChangeAnimation("Talk");
    }

    private void LookAtTarget(Transform target)
    {
        // A negative dot product between the guide's right direction and the direction to the
        // target sets flip; for an unrotated guide, a target on its left flips it.
        puppet2D.flip = Vector3.Dot(transform.TransformDirection(Vector3.right), (target.transform.localPosition - transform.localPosition).normalized) < 0;
    }

    private void LookAtPlayer()
    {
        puppet2D.flip = Vector3.Dot(transform.TransformDirection(Vector3.right), (avatarManager.CurrentPlayerSelected.gameObject.transform.localPosition - transform.localPosition).normalized) < 0;
    }

    public void GoTo(Transform target, System.Action completed)
    {
        this.target = target;

        Agent.SetDestination(target.localPosition);
        poll.Stop();

        // The poll starts only after the delay, so its hasPath condition is checked once the agent
        // has had frames to build the path.
        DelayForFrames.Start(null, () =>
        {
            poll.Start(() => Agent.hasPath, OnAwake, OnUpdate, () =>
            {
                inputManager.cannotInteract = false;
                completed?.Invoke();
                OnAsleep();
            });
        }, this);
    }

    private void OnAwake()
    {
        LookAtTarget(target);
        animatorAI.ChangeAnimation("Walk");
    }

    private void OnUpdate()
    {
        // Within followDistance of the target the path is dropped, making hasPath, the poll's
        // condition, false.
        if (Vector3.Distance(transform.localPosition, target.transform.localPosition) < followDistance)
        {
            Agent.ResetPath();
            Agent.isStopped = false;
        }
    }

    private void OnAsleep()
    {
        animatorAI.DeactiveAnimations();

        DelayForFrames.Start(null, () =>
        {
            animatorAI.ChangeAnimation("Talk");
            // A poll with no condition calls LookAtPlayer on each update, so the guide keeps
            // turning toward the current player while it talks.
            poll.Start(null, null, () => LookAtPlayer());
        }, this);
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The pending action is cleared after a delay, so later player contacts no longer
            // repeat it.
            Collision?.Invoke();
            DelayForFrames.Start(null, () => Collision = null, this);
        }
    }

    public void OnCollision(System.Action OnCollision)
    {
        // Replaces any earlier pending action; only the latest runs on the next player contact.
        Collision = OnCollision;
    }
}
