using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Per-room state. Turns on the camera, guards and day-time lighting while the player is inside and
/// turns them off when the player leaves.
/// </summary>
public class RoomController : MonoBehaviour
{
    //Controla la habitacion donde esta
    private Color dayColor = new Color(0.7529f, 0.7394f, 0.7152f);
    private Color middayColor = new Color(0.8f, 0.7593f, 0.68f);
    private Color sunsetColor = new Color(0.6156f, 0.545f, 0.5254f);
    private Color nightColor = new Color(0.18f, 0.18f, 0.3f);

    [Space]
    [Header("Projection")]
    [SerializeField]private BordeauxProjection projection = BordeauxProjection.Otrhographic;

    public bool Othographic => projection == BordeauxProjection.Otrhographic;

    public UnityAction<RoomController, bool, Places> EnterRoom = null;
    //Que tiempo del dia es 0 dia 1 medio dia 2 tarde 3 noche
    public int currentDayTime = 0;

    //Si el jugador esta actualmente en la habitacion
    public bool playerInRoom;

    //Por si es el harbour tiene una posicion en el vector 3 donde cambia la camara
    [HideInInspector]
    public int harbourID;

    //Que lugar es
    public Places place;

    //Los GameObject de cada momento del tiempo
    public GameObject night;

    public GameObject myCamera;

    [HideInInspector][SerializeField]private GameObject dummy;

    //Lista de los guardias que entran aqui
    private List<GuardBase> myGuards;

    //Lista de la puestos de trabajo
    private List<WorkPlace> myWorkPlaces;

    //Lista de fugaces que entran
    private List<ActionStealthObject> myHidingPlaces;

    private bool firstTimePlayer=true;
    private bool dontActivate;

    private void Awake()
    {
        myGuards = new List<GuardBase>();
        myWorkPlaces = new List<WorkPlace>();
        myHidingPlaces = new List<ActionStealthObject>();
        //Primero debesactivar y respectivamente activar 
        for (int i = 0; i < night.transform.childCount; i++)
        {
            // All day-time variants start hidden. ChangeMyDayTime does nothing here because
            // playerInRoom is false.
            night.transform.GetChild(i).gameObject.SetActive(false);
        }
        if(dummy && Level1Manager.playerLevel == 4)
        {
            dummy.SetActive(true);
        }
        playerInRoom = false;
        ChangeMyDayTime();
    }

    public void Initialized(PlayerAgentMovement player = null)
    {
        if (player)
        {
            for (int i = 0; i < myHidingPlaces.Count; i++)
            {
                myHidingPlaces[i].Initialized(player);
            }
        }
    }

    public void AddNewGuard(GuardBase currentGuard)
    {
        myGuards.Add(currentGuard);
    }

    private void DesactivateGuard()
    {
        for (int i = 0; i < myGuards.Count; i++)
        {
            myGuards[i].Restore();
        }
    }

    public void ChangeMyDayTime()
    {
        //Cuando se cambia el dia a la hora full lO hace tambien
        if (playerInRoom)
        {
            for (int i = 0; i < night.transform.childCount; i++)
            {
                night.transform.GetChild(i).gameObject.SetActive(false);
            }
            night.transform.GetChild(currentDayTime).gameObject.SetActive(true);

            // Any value outside 0 to 3 leaves the ambient light as it was.
            switch (currentDayTime)
            {
                case 0:
                    RenderSettings.ambientLight = dayColor;
                    break;
                case 1:
                    RenderSettings.ambientLight = middayColor;
                    break;
                case 2:
                    RenderSettings.ambientLight = sunsetColor;
                    break;
                case 3:
                    RenderSettings.ambientLight = nightColor;
                    break;
            }
        }
    }
    public void ActivateMyCamera()
    {
        dontActivate = false;
        // The camera turns on only if the player is already in the room.
        myCamera.SetActive(playerInRoom);
    }

    public void DesactiveMyCamera()
    {
        dontActivate = true;
        myCamera.SetActive(false);
    }

    private void OnTriggerEnter(Collider col)
    {

        //Dent a servira para hacer los layer mask de la habitacion
        if (col.transform.GetComponent<PlayerAgentMovement>())
        {
            //temporal para race
            if (col.transform.GetComponent<PlayerController>())
            {
                var player = col.transform.GetComponent<PlayerController>();
                player.currentRoom = this;
                // A player who is working sets currentRoom but raises no EnterRoom event, so
                // firstTimePlayer is not used up; the selected one is not working.
                if (player.currentWorkState != PlayerState.Available && player.currentWorkState != PlayerState.Selected)
                {
                    return;
                }
            }
 
            EnterRoom?.Invoke(this, firstTimePlayer, place);       
            firstTimePlayer = false;
        }
        //Porter paron
        if (col.GetComponent<BrotherController>())
        {
            col.GetComponent<BrotherController>().AudetInNewRoom(myGuards);
        }
        if (col.transform.CompareTag("Hide"))
        {
            if (col.GetComponent<ActionStealthObject>())
            {
                // Hiding places and workplaces are added on every entry, so the same object can be
                // listed more than once.
                myHidingPlaces.Add(col.GetComponent<ActionStealthObject>());
            }
        }

        if (col.transform.CompareTag("WorkPlace"))
        {
            if (col.GetComponent<WorkPlace>())
            {
                myWorkPlaces.Add(col.GetComponent<WorkPlace>());
            }
        }
    }

    private void OnTriggerStay(Collider col)
    {
        //Dont para que solo se active una vez
        if (col.CompareTag("Player"))
        {
            if (col.GetComponent<PlayerController>()) {
                if (col.GetComponent<PlayerController>().currentWorkState != PlayerState.Available && col.GetComponent<PlayerController>().currentWorkState != PlayerState.Selected)
                {
                    return;
                }
            }

            // Guards and lighting are switched on once per stay. The camera is switched on every
            // frame unless DesactiveMyCamera is in effect.
            if (!playerInRoom)
            {
                for (int i = 0; i < myGuards.Count; i++)
                {
                    myGuards[i].Activate();
                }
                playerInRoom = true;
                //Si alguien que no es player llega aquí no activar la camara
                ChangeMyDayTime();
            }

            if (!dontActivate)
            {
                myCamera.SetActive(true);
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Player") && myCamera)
        {
            playerInRoom = false;            
            myCamera.SetActive(false);
            // Hides only the current variant, so if currentDayTime changed while the player was
            // inside, the variant shown before can stay on.
            night.transform.GetChild(currentDayTime).gameObject.SetActive(false);
            DesactivateGuard();
        }
    }
}
