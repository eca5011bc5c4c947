/*
 * Shared base for objects the player can interact with. A child NearObjectTrigger reports
 * proximity into OnIsNear, which decides whether the icon shows, toggles a child ResourceInHead
 * and broadcasts the change through IconState. Subclasses fill in the empty hooks for icon info
 * and hiding, actions, and player enter, stay and exit; this object's own Player-tagged trigger
 * callbacks call those hooks and keep playerClose current. Initialized or UpdatePlayer supplies
 * the PlayerAgentMovement.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class InteractuableObjectBase : MonoBehaviour
{
    /// <summary>
    /// Raised only when an object's shown state really changes, with its actionObject, its
    /// transform and the new state; being static, one subscription hears every interactable.
    /// </summary>
    public static UnityAction<ActionsObjectsInteractuable, Transform, bool> IconState;
    [Header("Settings")]
    [Tooltip("¿El icono siempre debe de estar prendido?")]
    public bool alwaysIconOn;

    [Header("Current state")]
    [Tooltip("¿El jugador esta tocando el collider de proximidad?")]
    public bool playerClose;

    [Tooltip("Shader Touch SUPER ESPECTACULAR TOMAS")]
    public SpriteRenderer spriteToShowWhenInteraction;
    [SerializeField] protected bool isNeedIcon = true;
    /// <summary>
    /// Read right after IconInfo when the player comes near, so a subclass can clear it inside
    /// IconInfo to keep the icon hidden although the player is close.
    /// </summary>
    protected bool canShowIcon = true;

    [SerializeField]
    protected PlayerAgentMovement playerMove;
    [SerializeField] private NearObjectTrigger objectTrigger;
    [SerializeField] DoorBehaviour door;

    /// <summary>
    /// Last state passed to ResourceInHead and IconState; it starts false, so a first "not near"
    /// report changes nothing and is not broadcast.
    /// </summary>
    private bool verifyShow;
    private ResourceInHead resourceInHead;

    Material highlineMaterialWhenInteraction;

    private const string PLAYER = "Player";

    protected ActionsObjectsInteractuable actionObject;

    #region Event Functions

    protected virtual void Awake()
    {
        if(GetComponentInChildren<NearObjectTrigger>()){
            if(objectTrigger == null)
                objectTrigger = GetComponentInChildren<NearObjectTrigger>();
        }

        resourceInHead = GetComponentInChildren<ResourceInHead>();

        if(objectTrigger)
            objectTrigger.IsNear += OnIsNear;
    }

    public virtual void Initialized(PlayerAgentMovement playerMove)
    {
        this.playerMove = playerMove;

        // Always-on icons are shown as soon as a player is given, without waiting for proximity.
        if (alwaysIconOn)
            OnIsNear(true);
    }
    /// <summary>
    /// Update the player of the object.
    /// </summary>
    public virtual void UpdatePlayer(PlayerAgentMovement currentPlayer)
    {
        this.playerMove = currentPlayer;

        // Has the trigger report "not near", so the icon is re-evaluated as if the old player had
        // left.
        if (objectTrigger)
            objectTrigger.UpdatePlayer();
    }

    public virtual void OnIsNear(bool isNear)
    {
        if (isNeedIcon)
        {
            if (!alwaysIconOn)
            {
                if (isNear)
                {
                    IconInfo();
                    // A near report only counts as shown if canShowIcon is still true after
                    // IconInfo ran.
                    isNear = canShowIcon;
                }
                else
                    IconHide();
            }
            else
            {
                isNear = true;
            }

            // Repeats are dropped: two enters in a row give true then true, and the second returns
            // here without touching ResourceInHead or IconState.
            if (verifyShow == isNear)
            {
                return;
            }

            verifyShow = isNear;

            if (resourceInHead)
            {
                resourceInHead.SetActivate(isNear);
            }

            IconState?.Invoke(actionObject, transform, isNear);
        }
    }

    public void EnabledHighlightIcon(bool enabled)
    {
        // Each call searches the children again, and nothing happens if there is no HighlightBase.
        if (GetComponentInChildren<HighlightBase>())
        {
            if (enabled)
                GetComponentInChildren<HighlightBase>().SetEnabled();
            else
                GetComponentInChildren<HighlightBase>().SetDisabled();
        }
    }

    public void EnableHighlightColor(bool enabled)
    {
        if (GetComponentInChildren<HighlightColor>())
        {
            if (enabled)
                GetComponentInChildren<HighlightColor>().SetEnabled();
            else
                GetComponentInChildren<HighlightColor>().SetDisabled();
        }
    }

    protected virtual void Update()
    {

    }

    protected virtual void ActionActive() { }

    protected virtual void IconInfo() { }

    protected virtual void IconHide() { }

    protected virtual void PlayerEnter(GameObject player) { }

    protected virtual void PlayerStay(GameObject player) { }

    protected virtual void PlayerExit(GameObject player) { }

    public virtual void OnPressed()
    {
        StartCoroutine(InteractionButtonPressed());
    }

    /// <summary>
    /// Sets the sprite material's _Highlight to 1 for half a second, then back to 0, as a press
    /// flash. It does nothing without an assigned sprite and must be run through StartCoroutine, as
    /// OnPressed does.
    /// </summary>
    public IEnumerator InteractionButtonPressed()
    {
        if (spriteToShowWhenInteraction)
        {
            if (spriteToShowWhenInteraction.GetComponent<SpriteRenderer>().material)
                spriteToShowWhenInteraction.GetComponent<SpriteRenderer>().material.SetFloat("_Highlight", 1);
            yield return new WaitForSeconds(.5f);
            if (spriteToShowWhenInteraction.GetComponent<SpriteRenderer>().material)
                spriteToShowWhenInteraction.GetComponent<SpriteRenderer>().material.SetFloat("_Highlight", 0);
        }

    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag(PLAYER))
        {
            playerClose = true;
            PlayerEnter(col.gameObject);
        }
    }

    protected virtual void OnTriggerStay(Collider col)
    {
        if (col.CompareTag(PLAYER))
        {
            playerClose = true;
            PlayerStay(col.gameObject);
        }
    }

    protected virtual void OnTriggerExit(Collider col)
    {
        if (col.CompareTag(PLAYER))
        {
            playerClose = false;
            PlayerExit(col.gameObject);

        }
    }

    #endregion
}
