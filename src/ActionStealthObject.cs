/*
 * Marks a hiding place the player can interact with. On Awake it reads Level1Manager.playerLevel
 * against the KeyInLevel flags to decide whether this spot holds the key, and tags itself as a
 * HidingPlace action. Initialized has to run before the icon callbacks, because IconHide uses the
 * stored player transform without checking it.
 */
using UnityEngine;

public class ActionStealthObject : InteractuableObjectBase
{
    [Tooltip("si por ejemplo este armario tendrá la llave en el nivel 1 se debe de checkear en verdadero el elemento 0")]
    [SerializeField]
    bool[] KeyInLevel = new bool[4];

    public bool hideHere;
    [HideInInspector]
    public bool hasTheKey;

    Transform player;
    Transform myParent;
    Material highLightMat;
    Color myInteractableColor;

    float opacity = 0.3f;

    bool isInitialized;
    bool audetClose;

    protected override void Awake()
    {
        base.Awake();

        myParent = transform.parent;

        // KeyInLevel is indexed by level minus one, so level 1 reads element 0. At level 5 or
        // above the check is skipped and hasTheKey stays false.
        if (Level1Manager.playerLevel < 5)
            if (KeyInLevel[Level1Manager.playerLevel -1])
            {
                hasTheKey = true;
            }

        actionObject = ActionsObjectsInteractuable.HidingPlace;


    }

    public override void Initialized(PlayerAgentMovement playerMove = null)
    {
        base.Initialized(playerMove);

        // Keeps the player's transform so the action and icon callbacks can fetch its
        // PlayerAgentMovement and PlayerUISignals components.
        player = playerMove.transform;
    }

    protected override void ActionActive()
    {
        base.ActionActive();

        if (playerClose)
        {
            if (player)
            {
                // While the player is not hidden, the interactive signal is shown; once hidden,
                // the AudetAction signal is hidden instead.
                if (!player.GetComponent<PlayerAgentMovement>().inHide)
                {
                    player.GetComponent<PlayerUISignals>().ShowUISignal((int)NormalSignals.Interactive, true);
                }
                else
                {
                    player.GetComponent<PlayerUISignals>().HideUISignal((int)NormalSignals.AudetAction);
                }
            }
        }

    }

    protected override void IconInfo()
    {
        base.IconInfo();

        playerClose = true;
        // hideHere takes whether the player is hidden at the moment the icon appears; IconHide
        // sets it back to false.
        hideHere = playerMove.inHide;
    }

    protected override void IconHide()
    {
        base.IconHide();

        // The AudetAction signal is hidden only when IconInfo had marked the player as close.
        if(playerClose)
        {
            playerClose = false;
            player.GetComponent<PlayerUISignals>().HideUISignal((int)NormalSignals.AudetAction);
        }

        hideHere = false;
    }

    public void Pushig()
    {

    }

    public void BackToNormal()
    {
        // Restores the parent cached in Awake.
        transform.SetParent(myParent);
    }
}
