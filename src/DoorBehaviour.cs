using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Interactable door that walks the player through a fade sequence and warps them to doorToGo. Only
/// one crossing runs at a time because canCross stays false until the sequence ends.
/// </summary>
public class DoorBehaviour : InteractuableObjectBase
{
    /// <summary>
    /// Shared by every door. True asks listeners to cover the screen and false asks them to uncover
    /// it.
    /// </summary>
    public static System.Action<bool> DoorFadeTime;
    public System.Action PlayerReachDestination = null;
    public System.Action<DoorBehaviour> CrossDoor = null;
    /// <summary>
    /// Called once the last person who crossed has moved at least 3 units away from this door.
    /// </summary>
    public UnityAction<Transform> CanCross = null;

    //Si la puerta esta Abierta o no, por defecto estan cerradas
    public bool openDoor;
    
    //Que tipo de puerta de transicion es 
    public DoorTransitionType myDoorType;

    //Variables importantees para las puertas
    public enum DoorType
    {
        NormalDoor, //Puertas de cada habitaciones
        Fencing, //Puerta hacia esgrima
        Horse, //Puerta hacia los caballos, Granero
        Music, //Puerta hacia la sala de pintura
        Latin, //Puerta hacia la capilla
        Up,//Puerta que subes de nivel
        Down,//Puerta que bajas de nivel
        Window,//Puerta en la que saltas por la ventana
        Studio,//Puerta hacia el estudio
        Vineyards, //Puerta hacia la ventana de los vinedos
        Sellers, //Puerta hacia la cueva
        SickRoom, // Puerta hacia la sala de enfermedad de Liliane
        Kitchen,//Puerta hacia la cocina
        Chapel, // Puerta hacia la capilla
        Chapter4Kitchen, //Puerta hacia la cocina capitulo 4
        Bars, // Puerta hacia los barracones
        Lake, // Puerta hacia el lago
        LeftNoDoor, // Puerta izquierda no sirve para espera solo saltar de sitio
        RightNoDoor, //Puerta derecha no sirves para esperas solo saltar de sitio
        StreetUp,
        StreetDown

    }

    //Una puerta en si, hacia donde va
    public Transform doorToGo;

    //Puertas para que no haya dos abiertas, espera de tween
    [SerializeField][Tooltip("0:Cerrado, 1: Abierta")]
    private Sprite[] spriteDoortransitions;
    /// <summary>
    /// Each of these gets TweenDoorPass after a crossing through this door.
    /// </summary>
    [SerializeField][Tooltip("Si hay puertas gemelas, osea puertas diferentes que llevan al mismo objetivo se colocan aquí")]
    private DoorBehaviour[] tweensDoor;
    [SerializeField][Tooltip("Se coloca si siempre va a estar activo el icono")]
    private bool alwaysDoorOpen;
    //la ultima persona que acaba de abrir la puerta
    private Transform lastCrossedPerson;

    /// <summary>
    /// Set false when an unlocked crossing starts and true again near the end of DoorFade, which
    /// blocks a second press.
    /// </summary>
    private bool canCross = true;
    private float opacity = 0.3f;
    public DoorType typeOfDoor = DoorType.NormalDoor;

    //Si se comprueba si estan en el establo o no
    private static bool inStable = false;

    //Si es la puerta final
    [SerializeField] private bool finalDoor;
    //Si ya empezo la secuencia de la puerta final
    private bool finalDoorStarted;
    [SerializeField] private bool dontPlayDoorAudio;
    [SerializeField] private bool barn;

    //Si necesita la key
    private bool needKey;
    /// <summary>
    /// Only meaningful while needKey is true.
    /// </summary>
    private int mykeyId;

    protected override void Awake()
    {
        base.Awake();
        actionObject = ActionsObjectsInteractuable.Door;
    }

    private bool isInitialized;
    public override void Initialized(PlayerAgentMovement playerMove = null)
    {
        base.Initialized(playerMove);
        if (!isInitialized)
        {
            isInitialized = true;
            this.playerMove = playerMove;
        }
    }

    //Se coloca la KEY necesaria en la puerta
    public void SetDoor(DoorSettings doorToSet)
    {
        // Key ids 0 and 11 leave the door unlocked. Once the key is used, needKey is cleared and
        // the door stays open.
        if (doorToSet.keyId != 0 && doorToSet.keyId != 11)
        {
            needKey = true;
            mykeyId = doorToSet.keyId;
        }
    }

    private bool playKeySoundOneTime;
    private bool cannotEnter=false;
    protected override void Update()
    {
        base.Update();
        // Copy the field and null it before invoking so the callback fires only once per crossing.
        if (lastCrossedPerson && Vector3.Distance(lastCrossedPerson.position, transform.position) >= 3f)
        {
            if (CanCross != null)
            {
                var currentPerson = lastCrossedPerson;
                lastCrossedPerson = null;
                if (currentPerson)
                {
                    CanCross(currentPerson);
                }
            }
        }
        // An interaction needs a press, a free player, the player in range, and no NavMesh path
        // still being followed.
        if (!playerMove || cannotEnter) return;
        if (playerMove.GetComponent<PlayerUISignals>().signalPress && canCross && playerMove.canMove && playerClose && !playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().hasPath)
        {
            playerMove.GetComponent<PlayerUISignals>().HideUISignal(99);

            if (doorToGo && !needKey)
            {
                canCross = false;
                StartCoroutine(DoorFade());
            }

            if (doorToGo && needKey)
            {
                //Primero comprobar si el player tiene la llave y si es asi abre
                if (playerMove.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(mykeyId) == mykeyId)
                {
                    // The door unlocks for good here. This path does not clear canCross.
                    needKey = false;
                    StartCoroutine(DoorFade());
                }
                else
                {
                    playerMove.GetComponent<PlayerUISignals>().ShowUISignal(10, true);
                    //Mostrar el icono que la puerta necesita una llave
                }
            }

            // Consume the press so it cannot fire again on the next frame.
            playerMove.GetComponent<PlayerUISignals>().signalPress = false;
        }

        //Puerta Final
        if (finalDoor && playerClose && !finalDoorStarted)
        {
            if (Level1Manager.playerProcess == 3)
            {
                if (!playerMove.inPiano)
                {
                    //comprobar si se el aviso al player
                    if (!playerMove.inPriorityMove)
                    {
                        playerMove.MiniGameAdvicePressed();
                    }

                }
                else
                {
                    finalDoorStarted = true;
                    StartCoroutine(DoorFade());

                }
            }
            else
            {
                finalDoorStarted = true;
                StartCoroutine(DoorFade());
            }

        }

    }

    protected override void IconInfo()
    {
        base.IconInfo();
        playerClose = true;
        //Si no tiene Key mostrar la de puerta de salida normal

        if (doorToGo && !needKey)
        {
            if (playerMove && !playerMove.inPriorityMove)
            {
                if (!finalDoor)
                {
                    //Primero mirar si el player esta en priority move o tiene una llave en mano
                    if ((int)typeOfDoor < 8)
                    {
                        playerMove.GetComponent<PlayerUISignals>().ShowUISignal((int)typeOfDoor, true);
                    }
                }
            }
        }

        //Si es una puerta Normal con llave o final con llave (si necesitar llave)
        if (doorToGo || finalDoor)
        {
            if (needKey && playerMove.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(mykeyId) == mykeyId)
            {
                playerMove.GetComponent<PlayerUISignals>().ShowUISignal(0, true);
            }
        }

        //Icono de necesitas una llave para abrir la puerta
        if (doorToGo || finalDoor)
        {            
            if (needKey && playerMove.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(mykeyId) != mykeyId)
            {
                // The key-question sound plays once per approach and is reset in IconHide.
                if (!playKeySoundOneTime)
                {
                    SoundManager.PlaySoundByName("Effect_KeyTextQuestion");
                    playKeySoundOneTime = true;
                }
                playerMove.GetComponent<PlayerUISignals>().ShowUISignal(9, true);
                playerMove.GetComponent<PlayerUISignals>().SetUIKey(mykeyId, true);
            }
        }
    }

    public void EnabledDisabled(bool enable)
    {
        cannotEnter = !enable;
        
    }

    protected override void IconHide()
    {
        base.IconHide();
        playerClose = false;
        playKeySoundOneTime = false;
        if (playerMove)
        {
            playerMove.GetComponent<PlayerUISignals>().HideUISignal(99);
            playerMove.GetComponent<PlayerUISignals>().SetUIKey(0, false);
        }
    }
         
    public void PlayerDiscovered()
    {
    }

    public void TweenDoorPass()
    {
    }

    public void LastDoorCrossed(Transform lastPersonCrossed)
    {
        lastCrossedPerson = lastPersonCrossed;
    }

    /// <summary>
    /// Crossing sequence: walk-out animation, fade to black, warp, fade back in, face the new
    /// direction, then give control back.
    /// </summary>
    IEnumerator DoorFade()
    {
        bool oneTimeEnter = false;
        playerMove.canMove = false;
        playerMove.GetComponent<PlayerUISignals>().signalPress = false;

        if (!finalDoor)
        {
            playerMove.MakeDoorAnimation(myDoorType, openDoor);
            switch (myDoorType)
            {
                case DoorTransitionType.Up:
                    // The agent is switched off so it cannot pull the player back while a tween or
                    // warp moves them.
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    yield return new WaitForSeconds(0.5f);
                    break;
                case DoorTransitionType.Down:
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    yield return new WaitForSeconds(0.5f);
                    break;
                case DoorTransitionType.LeftNoDoor:
                    if (!playerMove.GetComponent<PlayerFlip>().lookingLeft)
                    {
                        playerMove.GetComponent<PlayerFlip>().Rotate(true, true);
                    }
                    yield return new WaitForSeconds(0.5f);
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    // Walks 3.5 units left over 1 second, but the screen fades after only 0.5
                    // seconds.
                    LeanTween.moveX(playerMove.gameObject, playerMove.transform.position.x - 3.5f, 1);
                    yield return new WaitForSeconds(0.5f);
                    break;
                case DoorTransitionType.Left:
                    if (!playerMove.GetComponent<PlayerFlip>().lookingLeft)
                    {
                        playerMove.GetComponent<PlayerFlip>().Rotate(true, true);
                    }

                    // A closed door waits 1.5 seconds instead of 0.5 so the opening animation can
                    // play first.
                    if (!openDoor)
                    {
                        yield return new WaitForSeconds(1.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    LeanTween.moveX(playerMove.gameObject, playerMove.transform.position.x - 3.5f, 1);
                    yield return new WaitForSeconds(0.5f);
                    break;
                case DoorTransitionType.RightNoDoor:
                    if (playerMove.GetComponent<PlayerFlip>().lookingLeft)
                    {
                        playerMove.GetComponent<PlayerFlip>().Rotate(false, true);
                    }
                    yield return new WaitForSeconds(0.5f);
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    LeanTween.moveX(playerMove.gameObject, playerMove.transform.position.x + 3.5f, 1);
                    yield return new WaitForSeconds(0.5f);
                    break;
                case DoorTransitionType.Right:
                    if (playerMove.GetComponent<PlayerFlip>().lookingLeft)
                    {
                        playerMove.GetComponent<PlayerFlip>().Rotate(false, true);
                    }

                    if (!openDoor)
                    {
                        yield return new WaitForSeconds(1.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    LeanTween.moveX(playerMove.gameObject, playerMove.transform.position.x + 3.5f, 1);
                    yield return new WaitForSeconds(0.5f);
                    break;
            }
        }

        //Player hace animacion si es una puerta normal tanto de entrada como de entrada

        //Subir el TAPON de la pantalla
        if (DoorFadeTime != null)
        {
            DoorFadeTime(true);
        }

        //Cambiar el icono a puerta abierta
        if (spriteDoortransitions.Length > 0 && spriteToShowWhenInteraction)
        {
            spriteToShowWhenInteraction.sprite = spriteDoortransitions[1];
        }
        openDoor = true;

        // The normal door sound skips final, barn, level-change and no-door transitions, and doors
        // muted by dontPlayDoorAudio.
        if (!finalDoor && !barn && typeOfDoor != DoorType.Down && typeOfDoor != DoorType.Up && !dontPlayDoorAudio && myDoorType != DoorTransitionType.RightNoDoor && myDoorType != DoorTransitionType.LeftNoDoor)
        {
            //Sonidos de puertas (normales)
            SoundManager.PlaySoundByName("Effect_DoorOpened");
        }
        if (!finalDoor && barn && typeOfDoor != DoorType.Down && typeOfDoor != DoorType.Up)
        {
            //Sonido de puertas (auge)
            if (!dontPlayDoorAudio)
            {
                SoundManager.PlaySoundByName("Effect_BarnDoorOpened");
            }

            if (inStable && !oneTimeEnter)
            {
                oneTimeEnter = true;
                inStable = false;
            }
        }

        // The screen stays black for 1.3 seconds before the warp so the jump is hidden.
        yield return new WaitForSeconds(1.3f);

        // The agent is turned back on before warping, presumably because the warp goes through the
        // agent.
        playerMove.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;

        //Comprobar aqui la playerMove para las esperas
        if (!finalDoor)
        {
            MusicManager.ActiveMusicByName("Stealth", true);
            // Arrive at the first child of the target if it has no SpriteRenderer. Otherwise
            // arrive at the target itself.
            if (doorToGo.transform.childCount == 0)
            {
                playerMove.WarpNewPosition(doorToGo.transform.position);
            }
            else if ((doorToGo.transform.GetChild(0) && !(doorToGo.transform.GetChild(0)).GetComponent<SpriteRenderer>()))
            {
                playerMove.WarpNewPosition(doorToGo.transform.GetChild(0).position);
            }
            else
            {
                playerMove.WarpNewPosition(doorToGo.transform.position);
            }
            //Setear la puerta que acabo en la que toca reabrirse
            StartCoroutine(doorToGo.GetComponent<DoorBehaviour>().CloseEffect(1.5f));
            if (CrossDoor != null)
            {
                CrossDoor(this);
            }
            for (int i = 0; i < tweensDoor.Length; i++)
            {
                tweensDoor[i].TweenDoorPass();
            }
        }
        else
        {
            //Decirle al controller del nivel actual que el player llego al final
            if (PlayerReachDestination != null)
            {
                PlayerReachDestination();
            }
        }
        // Wait 1 second after the warp so the new room is in place before the screen uncovers.
        yield return new WaitForSeconds(1f);

        //Quitar el color negro haciendo fade
        if (DoorFadeTime != null && !finalDoor)
        {
            // A final door never uncovers the screen and leaves that to whoever handles
            // PlayerReachDestination.
            DoorFadeTime(false);
        }

        if (spriteDoortransitions.Length > 0 && spriteToShowWhenInteraction)
        {
            spriteToShowWhenInteraction.sprite = spriteDoortransitions[0];
        }


        yield return new WaitForSeconds(0.1f);

        //Sonido de puertas cerradas
        if (!finalDoor && !barn && typeOfDoor != DoorType.Down && typeOfDoor != DoorType.Up && !dontPlayDoorAudio && myDoorType != DoorTransitionType.RightNoDoor && myDoorType != DoorTransitionType.LeftNoDoor)
        {
            SoundManager.PlaySoundByName("Effect_DoorClosed");
        }
        openDoor = false;
        if (!finalDoor && barn && typeOfDoor != DoorType.Down && typeOfDoor != DoorType.Up)
        {
            //Sonido de puertas (auge)
            if (!dontPlayDoorAudio)
            {
                SoundManager.PlaySoundByName("Effect_BarnDoorClosed");
            }

            if (!inStable && !oneTimeEnter)
            {
                oneTimeEnter = true;
                inStable = true;
            }
        }

        canCross = true;

        if (playerMove && doorToGo)
        {
            // Face away from the arrival door. For example, arriving at a Left door turns the
            // player to face right.
            switch (doorToGo.GetComponent<DoorBehaviour>().myDoorType)
            {
                case DoorTransitionType.Up:
                    break;
                case DoorTransitionType.Down:
                    break;
                case DoorTransitionType.Left:
                    playerMove.GetComponent<PlayerFlip>().Rotate(false, false);
                    playerMove.GetComponent<PlayerFlip>().lookingLeft = false;
                    break;
                case DoorTransitionType.Right:
                    playerMove.GetComponent<PlayerFlip>().Rotate(true, false);
                    playerMove.GetComponent<PlayerFlip>().lookingLeft = true;
                    break;
                case DoorTransitionType.RightNoDoor:
                    playerMove.GetComponent<PlayerFlip>().Rotate(true, false);
                    break;
                case DoorTransitionType.LeftNoDoor:
                    playerMove.GetComponent<PlayerFlip>().Rotate(false, false);
                    break;

            }
            playerMove.canMove = true;
            // Moving to the current position clears any leftover destination.
            playerMove.Movement(playerMove.transform.position);
        }
    }

    /// <summary>
    /// Shows the open sprite for the given time and then the closed one. Nothing happens without a
    /// sprite renderer.
    /// </summary>
    public IEnumerator CloseEffect(float timeToChangeSprite = 1.5f)
    {
        if (spriteToShowWhenInteraction)
        {
            if (spriteDoortransitions.Length > 0)
            {
                spriteToShowWhenInteraction.sprite = spriteDoortransitions[1];
            }
            yield return new WaitForSeconds(timeToChangeSprite);
            if (spriteDoortransitions.Length > 0)
            {
                spriteToShowWhenInteraction.sprite = spriteDoortransitions[0];
            }
        }
    }
}
