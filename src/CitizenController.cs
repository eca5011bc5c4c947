/*
 * Runs a pooled citizen that the player can recruit or serve. When the player enters the trigger,
 * the citizen type and the player's inventory decide whether to show the talk icon and subscribe
 * the Founder. A click on the child CitizenBehaviour is forwarded as SetInteraction carrying this
 * controller, and Talk later swaps the icon to the destination. Once FollowTo assigns a lead, a
 * Poll runs OnUpdate while IsActive holds, steering the NavMeshAgent toward the lead and switching
 * between walk and idle animation. OnLoad and OnUnload reset this state for pool reuse and rely on
 * the child components Awake cached.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Puppet2D;

/// <summary>
/// DestinationReachedController is required because Awake fetches it and initialises it with the
/// agent of recruitable citizens.
/// </summary>
[RequireComponent(typeof(DestinationReachedController))]
public class CitizenController : InteractuableObjectBase, PoolSystem.IPoolableObject
{
	#region Variables

	/// <summary>
	/// While true, PlayerEnter, PlayerStay and PlayerExit ignore the player, so a following citizen
	/// offers no interaction and does not turn toward the player.
	/// </summary>
	public bool HasLead { get; set; }
	public bool IsActive { get; private set; }

	public Animator Animator { get; private set; }
	public NavMeshAgent Agent { get; private set; }
	public float StopFollowerAt { get; private set; }
	public Puppet2D_GlobalControl Puppet { get; private set; }
	public CitizenBehaviour CitizenBehaviour { get; private set; }
	public DestinationReachedController DestinationReachedController { get; private set; }

	[Header("Citizen")]
	[SerializeField] private CitizenType type = CitizenType.None;
	public bool Recruitable => recruitable;
	[SerializeField] private CitizenID id;
	[SerializeField] bool invertedRotation;
	[SerializeField] private bool recruitable = false;

    public CitizenType Type => type;
    public CitizenID CitizenID => id;

    [Space, SerializeField] private CitizenEvents.Interact OnInteract;
    [SerializeField] private CitizenEvents.AfterTalk OnTalkCompleted;

    /// <summary>
    /// Subscribers receive this controller; the invocation list is wiped in OnLoad, OnUnload and
    /// OnDisable, so subscriptions never outlive a disable.
    /// </summary>
    public event Action<CitizenController> SetInteraction;
	/// <summary>
	/// One shared delayed call used by Talk, constructed with the value 4.
	/// </summary>
	private readonly Helper.CooperativeThreading.DelayCall DelayCall = new Helper.CooperativeThreading.DelayCall(4f);
    #endregion

    public GameObject Lead { get; set; }
	private Helper.CooperativeThreading.Poll poll;
    private Helper.CooperativeThreading.DelayCallForFrames Frames = new Helper.CooperativeThreading.DelayCallForFrames();


	/// <summary>
	/// Only recruitable citizens get a poll and an agent setup. Clean and FollowTo use
	/// poll and Agent with no null check.
	/// </summary>
	protected override void Awake()
    {
        if (recruitable)
        {
            poll = new Helper.CooperativeThreading.Poll(this);

            //Cargar componentes
            if (TryGetComponent(out NavMeshAgent _Agent))
            {
                Agent = _Agent;
                StopFollowerAt = 5f;
                Agent.avoidancePriority = 0;
                // Stopping at two radii keeps the agent a body width short of its target; a radius
                // of 0.5 stops it 1 unit away.
                Agent.stoppingDistance = Agent.radius * 2;
                DestinationReachedController = GetComponent<DestinationReachedController>();
                DestinationReachedController.Init(Agent);
            }
        }
		Animator = GetComponentInChildren<Animator>();
		// CullCompletely stops animating the citizen while its renderers are not visible.
		Animator.cullingMode = AnimatorCullingMode.CullCompletely;
        Puppet = GetComponentInChildren<Puppet2D_GlobalControl>();
        CitizenBehaviour = GetComponentInChildren<CitizenBehaviour>();
        // The handler is removed again in OnDestroy.
        CitizenBehaviour.SetInteraction += OnSetInteraction;
	}

    public void OnLoad()
    {
		HasLead = false;
		// IsActive is the condition the follow poll keeps running under; OnUnload sets it false,
		// which ends any follow loop.
		IsActive = true;
		SetInteraction = null;
		SetAnimation(Status.Idle);
        CitizenBehaviour.HideAll();
        CitizenBehaviour.InteractionDone = false;
    }

    public void OnUnload()
    {
        Lead = null;
		HasLead = false;
		IsActive = false;
		SetInteraction = null;
		SetAnimation(Status.Idle);
        CitizenBehaviour.HideAll();
        CitizenBehaviour.InteractionDone = false;

		// The agent calls are skipped off the NavMesh, where Unity rejects isStopped and
		// ResetPath; non-recruitable citizens have no agent at all.
		if (Agent != null && Agent.isOnNavMesh)
        {
            Agent.isStopped = true;
            Agent.avoidancePriority = 0;
            Agent.velocity = Vector3.zero;
            Agent.ResetPath();
        }
        // World and then local transforms are zeroed, so the pooled object ends at its parent's
        // origin with no rotation.
        transform.position = Vector3.zero;
		transform.localPosition = Vector3.zero;
		transform.rotation = Quaternion.identity;
		transform.localRotation = Quaternion.identity;
	}

    private void OnSetInteraction()
    {
        // Founders subscribed through Interaction hear of the click first, then the
        // inspector-assigned OnInteract event runs.
        SetInteraction?.Invoke(this);
        OnInteract?.Invoke();
    }

    private void OnEnable()
    {
        if (CitizenBehaviour) CitizenBehaviour.HideAll();
    }

    private void OnDisable()
    {
        SetInteraction = null;
        if (CitizenBehaviour) CitizenBehaviour.HideAll();
    }

    public void CleanWhenChanged() => Clean(true);

    public void CleanWhenDelivered() => Clean(false);
	
    private void Clean(bool all)
    {
		// The follow poll is stopped first so OnUpdate cannot give the agent a new destination
		// after this reset. all is true for CleanWhenChanged, which also drops the lead;
		// CleanWhenDelivered keeps Lead and HasLead set.
		poll.Stop();

		if (all)
        {
            Lead = null;
            HasLead = false;
        }
		
        SetAnimation(Status.Idle);
		
        if (Agent.isOnNavMesh)
        {
            Agent.avoidancePriority = 0;
            Agent.isStopped = true;
            Agent.ResetPath();
            Agent.velocity = Vector3.zero;
        }
    }

    public void Talk(Action completed)
    {
		// The speaking animation runs for the length of DelayCall. The callback then swaps to the
		// destination icon, runs completed, returns to idle and raises OnTalkCompleted with this
		// citizen's type, in that order.
		SetAnimation(Status.Talking);

        DelayCall.Start(() =>
        {
            if (CitizenBehaviour) CitizenBehaviour.SetBehaviour(global::CitizenBehaviour.Behaviour.Destination, Type);
            completed?.Invoke();
            SetAnimation(Status.Idle);
            OnTalkCompleted?.Invoke(Type);
        }, this);
    }

    public void FollowTo(GameObject lead)
    {
        Lead = lead;
		SetFlip(lead);
        HasLead = true;

		// Enabling the agent and starting the poll are deferred through Frames rather than done in
		// this call.
		Frames.Start(null, () =>
		{
			// Each pass enables the agent if it is not yet active and checks again; once it is
			// active, Polling is scheduled through Frames and the loop ends.
			while (true)
            {
                if (Agent.isActiveAndEnabled)
                {
                    Frames.Start(null, Polling, this);
                    break;
                }
                else Agent.enabled = true;
            }
		}, this);
	}

	private void Polling()
	{
		poll.Start(() => IsActive, onUpdate: OnUpdate);
    }

    private void OnUpdate()
    {
		// Runs on every poll tick; without a lead nothing happens.
		if (Lead)
        {
			float distance, velocity;
			distance = Vector3.Distance(Lead.transform.position, transform.position);

			// With StopFollowerAt at 5, a lead 7 units away sets the agent's destination to the
			// lead's position, while a lead 4 units away stops the agent and clears its path. The
			// second branch covers every distance the first does not.
			if (distance > StopFollowerAt)
            {
				if (Agent.isActiveAndEnabled && Agent.isOnNavMesh)
                {
					Agent.isStopped = false;
					Agent.destination = Lead.transform.position;
				}
			}
			else if (distance <= StopFollowerAt * 3f)
            {
				if (Agent.isActiveAndEnabled && Agent.isOnNavMesh)
                {
					Agent.isStopped = true;
					Agent.ResetPath();
				}
			}

			SetFlip(Lead);
			// Squared speed decides the animation: any movement is Walking and a standstill is
			// Idle; the while block runs at most once.
			velocity = Agent.velocity.sqrMagnitude;
			while (velocity <= 0f)
            {
				SetAnimation(Status.Idle);
				break;
			}

			if (velocity > 0f)
            {
				SetAnimation(Status.Walking);
			}
		}
	}

	/// <summary>
	/// The dot product of the normalised direction to the target with the object's right axis is
	/// positive when the target lies to the right. That sets flip true, or the reverse when
	/// invertedRotation is set. For example, a target directly to the right gives 1, so flip is
	/// true without inversion.
	/// </summary>
	public void SetFlip(GameObject target)
    {
        if (!invertedRotation)
            Puppet.flip = Vector3.Dot((target.transform.position - transform.localPosition).normalized, transform.TransformDirection((Vector3.right))) >= 0 ? true : false;
        else
            Puppet.flip = Vector3.Dot((target.transform.position - transform.localPosition).normalized, transform.TransformDirection((Vector3.right))) <= 0 ? true : false;
    }
	

    public enum Status
    {
        Idle,
		Walking,
		Talking
    }

    /// <summary>
    /// Each state writes both Walk and Speak, so a flag from a previous state never stays set.
    /// </summary>
    public void SetAnimation(Status status)
    {
        switch (status)
        {
            case Status.Idle:
                Animator.SetBool("Walk", false);
                Animator.SetBool("Speak", false);
                break;

            case Status.Walking:
                Animator.SetBool("Speak", false);
                Animator.SetBool("Walk", true);
                break;

            case Status.Talking:
                Animator.SetBool("Walk", false);
                Animator.SetBool("Speak", true);
                break;
        }
    }

	private void Interaction(Founder founder)
    {
		// Subscribes the founder to this citizen's click and shows the talk icon; without a
		// CitizenBehaviour nothing happens.
		if (CitizenBehaviour)
        {
            SetInteraction += founder.OnSetInteraction;
            CitizenBehaviour.SetBehaviour(global::CitizenBehaviour.Behaviour.Talk, Type);
		}
	}

    protected override void PlayerEnter(GameObject player)
    {
        if (!HasLead && player.TryGetComponent(out Founder founder))
        {
            // Homeless, Orphan and Sick always offer an interaction. Supplier offers one only when
            // the player carries nothing and at least one of the orphanage, refuge or nursery has
            // a food alert. Each receiver offers one only when the player carries its matching
            // resupply item. Other types offer none.
            switch (Type)
            {
                case CitizenType.Homeless: Interaction(founder); break;
                case CitizenType.Orphan: Interaction(founder); break;
                case CitizenType.Sick: Interaction(founder); break;

                case CitizenType.Supplier:
                    if (!founder.PlayerController.GetPlayersComponents().inventoryController.IsCarrying)
                    {
                        if (PlacesInsideManager.OrphanagePlace.FoodAlert || PlacesInsideManager.RefugePlace.FoodAlert || PlacesInsideManager.NurseryPlace.FoodAlert)
                        {
                            Interaction(founder);
                        }
                    }
                    break;

                case CitizenType.OrphanageSuppliesReceiver:
                    if (founder.PlayerController.GetPlayersComponents().inventoryController.IsCarrying && founder.PlayerController.GetPlayersComponents().inventoryController.currentItems.Contains(PlayerInventoryItems.OrphanResupplies))
                    {
                        Interaction(founder);
                    }
                    break;

                case CitizenType.RefugeSuppliesReceiver:
                    if (founder.PlayerController.GetPlayersComponents().inventoryController.IsCarrying && founder.PlayerController.GetPlayersComponents().inventoryController.currentItems.Contains(PlayerInventoryItems.RefugeResupplies))
                    {
                        Interaction(founder);
                    }
                    break;

                case CitizenType.NurserySuppliesReceiver:
                    if (founder.PlayerController.GetPlayersComponents().inventoryController.IsCarrying && founder.PlayerController.GetPlayersComponents().inventoryController.currentItems.Contains(PlayerInventoryItems.NurseryResupplies))
                    {
                        Interaction(founder);
                    }
                    break;
            }
        }
    }
	
    protected override void PlayerStay(GameObject player)
    {
        // The citizen only turns toward the player while it is not following anyone.
        if (!HasLead) SetFlip(player);
	}
	
    protected override void PlayerExit(GameObject player)
    {
        if (!HasLead && player.TryGetComponent(out Founder founder))
        {
            // Undoes what Interaction did on enter: removes the founder's handler and hides the
            // icons.
            if (CitizenBehaviour)
            {
                SetInteraction -= founder.OnSetInteraction;
                CitizenBehaviour.HideAll();
            }
        }
    }

    private void OnDestroy() => CitizenBehaviour.SetInteraction -= OnSetInteraction;
}
