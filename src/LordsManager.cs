/*
 * Shows the lords scheduled for a given day and runs the encounter when one is clicked. The
 * selected avatar walks to the lord, and then both turn to face each other and play their talk
 * animations. After a delay the player regains control, and 50 points go to the UI and to Score.
 * Init must run before clicks arrive, because it stores the input and avatar managers that the
 * click handler uses and then subscribes to LordClicked.
 */
using CooperativeThreading = Helper.CooperativeThreading;
using Puppet2D;
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class LordInfo
{
    public GameObject go;
    public int dayToAppear;
    public bool Acquired { get; set; }
    public Animator Animator { get; set; }
    public Puppet2D_GlobalControl Puppet2D { get; set; }
    public Sprite icon;
}

public class LordsManager : MonoBehaviour
{
    public Action<int> Score;
    public Action<bool> SetActiveTime;

    [SerializeField] private LordInfo[] lords;
    [Space]
    [SerializeField][Header("Test")] private bool everyoneIsAcquired;

    private readonly CooperativeThreading.DelayCallForFrames WaitForFrames = new CooperativeThreading.DelayCallForFrames();
    private readonly CooperativeThreading.DelayCallUntil DelayUntil = new CooperativeThreading.DelayCallUntil();
    /// <summary>
    /// Holds the pause, built with 4.0, between the start of the talk and the moment the player
    /// regains control.
    /// </summary>
    private readonly CooperativeThreading.DelayCall DelayedCall = new CooperativeThreading.DelayCall(4.0f);
    private MouseInputManager inputManager;
    private AvatarManager avatarManager;

    private void Awake()
    {
        for (int i = 0; i < lords.Length; i++)
        {
            var lord = lords[i];
            // The Animator and the Puppet2D control are looked up on the lord's first child, not
            // on go itself. A lord that lacks either keeps that property null, and
            // WaitAgentGetPath and LookAt both use it later.
            if (lord.go.transform.GetChild(0).TryGetComponent(out Animator animator))
            {
                lord.Animator = animator;
            }
            if (lord.go.transform.GetChild(0).TryGetComponent(out Puppet2D_GlobalControl global))
            {
                lord.Puppet2D = global;
            }

            // Test switch that marks each lord acquired at start, which makes OnLordClicked ignore
            // it until Unveil resets Acquired.
            if (everyoneIsAcquired)
            {
                lord.Acquired = true;
            }
            if (lord.go) lord.go.SetActive(false);
        }
    }

    public void Init(MouseInputManager inputManager, AvatarManager avatarManager)
    {
        this.inputManager = inputManager;
        this.avatarManager = avatarManager;

        Unveil(null);

        inputManager.LordClicked += OnLordClicked;
    }

    public void DeInit()
    {
        Score = null;
        SetActiveTime = null;
    }

    /// <summary>
    /// Hides every lord and resets Acquired, then shows only the lords whose dayToAppear equals
    /// day. A null day, as Init passes, leaves all of them hidden. For example, Unveil(2) shows the
    /// lords with dayToAppear 2 and makes them clickable again.
    /// </summary>
    public void Unveil(int? day)
    {
        for (int i = 0; i < lords.Length; i++)
        {
            var lord = lords[i];
            if (lord.go)
            {
                lord.go.SetActive(false);
                lord.Acquired = false;
                if (day != null)
                    if (day.Value.Equals(lord.dayToAppear))
                        lord.go.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Ignores objects that are not in lords and lords already acquired. Acquired is set as soon as
    /// the wait is scheduled, so a second click while the avatar walks does nothing. The flow waits
    /// twice: first until the agent has a path, then in WaitAgentGetPath until arrival. Checking
    /// arrival before a path exists could pass at once, since DestinationReached treats having no
    /// path as arrived.
    /// </summary>
    private void OnLordClicked(GameObject lord)
    {
        if (lords.FirstOrDefault(l => l.go == lord) is LordInfo info)
        {
            if (!info.Acquired)
            {
                SetActiveTime?.Invoke(true);
                PlayerAgentMovement currentAvatar = avatarManager.CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement;
                currentAvatar.Movement(info.go.transform.position);

                DelayUntil.Start(() => currentAvatar.Agent.hasPath, () => { WaitAgentGetPath(currentAvatar, info); }, this);
                info.Acquired = true;
            }
        }
    }

    /// <summary>
    /// Counts as arrived once no path is pending, the remaining distance is within
    /// stoppingDistance, and the agent either has no path, is standing still, or has a complete
    /// path.
    /// </summary>
    private bool DestinationReached(UnityEngine.AI.NavMeshAgent agent)
    {
        if (!agent.pathPending)
        {
            if (agent.remainingDistance <= agent.stoppingDistance)
            {
                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f || agent.path.status.Equals(UnityEngine.AI.NavMeshPathStatus.PathComplete))
                {
                    return true;
                }
            }
        }
        return false;
    }

    private void WaitAgentGetPath(PlayerAgentMovement currentAvatar, LordInfo lord)
    {
        DelayUntil.Start(
            () => DestinationReached(currentAvatar.Agent),
            () =>
            {
                // Input and avatar movement stay frozen for the whole talk and are restored only
                // in the final delayed call.
                inputManager.cannotInteract = true;
                currentAvatar.canMove = false;

                // Ten frames after arrival, picks the voice clip from the icon's sprite name;
                // names other than the four listed play no sound.
                WaitForFrames.Start(10, () =>
                {
                    switch (lord.icon.name)
                    {
                        case "Lord_0":
                            SoundManager.PlaySoundByName("Effect_Talk_Lord_Mauro", false);
                            break;

                        case "Lord_1":
                            SoundManager.PlaySoundByName("Effect_Talk_Lord_Green", false);
                            break;

                        case "Lord_2":
                            SoundManager.PlaySoundByName("Effect_Talk_Lord_Green", false);
                            break;

                        case "Lord_3":
                            SoundManager.PlaySoundByName("Effect_Talk_Lord_Flox", false);
                            break;

                        default: break;
                    }

                    // The avatar and the lord turn toward each other, and the lord's facing comes
                    // from LookAt flipping its Puppet2D rig.
                    avatarManager.CurrentPlayerSelected.GetPlayersComponents().playerFlip.LookAt(lord.go.transform.localPosition);
                    LookAt(lord.Puppet2D, lord.go, avatarManager.CurrentPlayerSelected.transform.localPosition);
                    avatarManager.CurrentPlayerSelected.GetPlayersComponents().playerAnimator.ChangeAnimation("Speak");
                    lord.Animator.SetTrigger("Talk");
                    DelayedCall.Start(
                        () =>
                        {
                            inputManager.cannotInteract = false;
                            currentAvatar.canMove = true;
                            // The value 50 is both the multiplier shown with the lord's icon and
                            // the score awarded.
                            UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.LordMultiplier, new DataWrapper(50, lord.icon));
                            Score?.Invoke(50);
                            SetActiveTime?.Invoke(false);
                        }
                    , this);
                }, this);
            }, this
        );
    }

    /// <summary>
    /// Sets flip when the direction to the target has a negative dot product with the object's
    /// world right. Example: object at x 0, target at x -3, right (1,0,0) gives direction (-1,0,0)
    /// and a dot of -1, so flip is true.
    /// </summary>
    private void LookAt(Puppet2D_GlobalControl puppet2D, GameObject gameObject, Vector3 target)
    {
        puppet2D.flip = Vector3.Dot((target - gameObject.transform.localPosition).normalized, gameObject.transform.TransformDirection(Vector3.right)) < 0;
    }
}
