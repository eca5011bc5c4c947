/*
 * A world object where the player performs a convent work. After ActivateInteraction(true), a
 * player entering its trigger is checked against the work they currently hold. A match plays the
 * work animation and sound and disables the basket, and for anything other than Leave it locks the
 * object until EndUse. The icon bobs up and down continuously from Awake. A linked nun is told to
 * show her basket while the player still carries items.
 */
using UnityEngine;

public class Works_Interactable : InteractuableObjectBase
{
    [SerializeField]
    private Works_Convent_Type typeWork;
    [SerializeField]
    private ItemsType item;
    [SerializeField]
    private AnimationConvent animC;

    [SerializeField]
    private GameObject icon;
    [SerializeField]
    private CanvasGroup iconCanvasGroup;
    /// <summary>
    /// Toggled on each bob leg: true moves the icon up 0.5, false moves it down 0.5.
    /// </summary>
    private bool moveState;
    [Header("Testing")]
    [SerializeField]
    private bool inUse;

    [Header("Leave basket settings")]
    [SerializeField]
    private NunReciever nun;

    /// <summary>
    /// Off until ActivateInteraction(true). It gates both the base trigger logic and inPos on
    /// entry.
    /// </summary>
    private bool activate;
    /// <summary>
    /// Set on entry only while active, and cleared on any player exit.
    /// </summary>
    private bool inPos;

    public Works_Convent_Type TypeWork { get => typeWork; }
    public AnimationConvent AnimC { get => animC; }
    public ItemsType Item { get => item; }

    protected override void Awake()
    {
        base.Awake();
        actionObject = ActionsObjectsInteractuable.WorkConvent;
        MoveIcon();
        inUse = false;
    }

    protected override void OnTriggerEnter(Collider col)
    {
        if (activate)
        {
            base.OnTriggerEnter(col);
            if (col.CompareTag("Player"))
            {
                inPos = true;
                VerifyWork(col.GetComponent<PlayerController>());
            }
        }
    }

    protected override void OnTriggerExit(Collider col)
    {
        base.OnTriggerExit(col);
        if (col.CompareTag("Player"))
        {
            inPos = false;
        }
    }

    public void VerifyWork(PlayerController player)
    {
        // All three must hold: the player's current work is this object, it is not locked, and the
        // player is inside the trigger.
        if (player.GetPlayersComponents().player_Works.CurrentWork == this && !inUse && inPos)
        {

            player.GetPlayersComponents().player_Works.PlayAnimation();
            SoundManager.PlaySoundByName(item.ToString(), false);
            player.GetPlayersComponents().playerInventory.DisableBasket();

            // Leave works are never locked, so they can be used again right away.
            if(animC != AnimationConvent.Leave)
            {
                inUse = true;
            }

            // The nun is optional; Unity's bool conversion is false when it is unassigned.
            if (nun && player.GetPlayersComponents().playerInventory.ItemsInList.Count > 0)
            {
                nun.SetNunBasket(true);
            }
        }
        else
        {
            Debug.Log($"{player.GetPlayersComponents().player_Works.CurrentWork} no es el mismo trabajo que {this}. inUse:{inUse}. inPos{inPos}");
        }
    }
    /// <summary>
    /// Each leg moves 0.5 from the current position over 1 s, and its completion starts the reverse
    /// leg.
    /// </summary>
    private void MoveIcon()
    {
        moveState = !moveState;
        LeanTween.move(icon, icon.transform.position + new Vector3(0, moveState ? 0.5f : -0.5f, 0), 1).setOnComplete(MoveIcon);
    }

    public void EndUse()
    {
        inUse = false;
    }

    public void ActivateInteraction(bool isActive)
    {
        icon.SetActive(isActive);

        // The CanvasGroup is optional; its alpha follows the icon's visibility.
        if (iconCanvasGroup)
        {
            if (isActive)
            {
                iconCanvasGroup.alpha = 1;
            }
            else
            {
                iconCanvasGroup.alpha = 0;
            }
        }

        activate = isActive;
    }
}
