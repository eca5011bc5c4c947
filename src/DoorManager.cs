/*
 * Collects the DoorBehaviour components under this object, passes player setup, key settings and
 * enable or disable calls on to them, and re-raises each door's CrossDoor event through its own
 * CrossDoor. Awake gathers the doors, then one second later activates one child group chosen from
 * Level1Manager progress and gathers them again, so the array changes and door events are
 * subscribed only after that delay. The indexes used by SetAllDoors, GetCustomDoor and
 * EnableCustomDoor are positions in that gathered array, so they depend on hierarchy order and on
 * which children are active.
 */
using UnityEngine;

public class DoorManager:MonoBehaviour{

    //Prueba de acción de las puertas
    public System.Action<DoorBehaviour> CrossDoor = null;
    [SerializeField]
    private DoorBehaviour[] currentDoors;

    private void Awake()
    {
        // Without includeInactive, GetComponentsInChildren returns only doors on active objects,
        // so doors under children activated later are missed until the array is rebuilt.
        currentDoors = GetComponentsInChildren<DoorBehaviour>();
        // Until this delayed call runs, no door's CrossDoor is subscribed, and Initilized or
        // SetAllDoors calls reach only the doors found here.
        Invoke("DelayForActiveMinigame", 1f);
    }

    private void DelayForActiveMinigame()
    {
        //Para poder moverse
        if (Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1)
        {
            // Level 4 at process 1 activates child 4. Any other case uses playerProcess as the
            // child index, so process 2 activates child 2, and GetChild throws if that child does
            // not exist.
            transform.GetChild(4).gameObject.SetActive(true);
            currentDoors = GetComponentsInChildren<DoorBehaviour>();
        }
        else
        {
            transform.GetChild(Level1Manager.playerProcess).gameObject.SetActive(true);
            currentDoors = GetComponentsInChildren<DoorBehaviour>();
        }
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].CrossDoor += OnCrossDoor;
        }
    }

    //Un player para que las interacciones puedan hacerse desde aquí todas las puertas.
    public void Initilized(PlayerAgentMovement playerMovement)
    {
        // Each door keeps the first player it is given, because DoorBehaviour guards that
        // assignment with isInitialized. Later calls still run the base Initialized.
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].Initialized(playerMovement);
        }
    }

    public void UpdatePlayer(PlayerAgentMovement playerMovement)
    {
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].UpdatePlayer(playerMovement);
        }
    }
    
    public void SetAllDoors(AllDoorSettings allDoors)
    {
        // These are fixed array positions, and slots 0 and 9 get no settings. The array needs at
        // least 45 doors. SetDoor only marks a key requirement when keyId is neither 0 nor 11, and
        // it never clears one.
        currentDoors[1].SetDoor(allDoors.doorRightToExitLiving);
        currentDoors[2].SetDoor(allDoors.doorLeftToExitLiving);
        currentDoors[3].SetDoor(allDoors.doorToKitchen);
        currentDoors[4].SetDoor(allDoors.doorToMusic);
        currentDoors[5].SetDoor(allDoors.doorMusicToLiving);
        currentDoors[6].SetDoor(allDoors.doorMusicToHallway);
        currentDoors[7].SetDoor(allDoors.doorHallwayToMusic);
        currentDoors[8].SetDoor(allDoors.doorHallwayToKitchen);
        //10
        currentDoors[10].SetDoor(allDoors.doorHallwayToStairs);
        currentDoors[11].SetDoor(allDoors.doorHallwayToFencing);
        currentDoors[12].SetDoor(allDoors.doorHallwayToDinner);
        currentDoors[13].SetDoor(allDoors.doorKitchenToHallway);
        currentDoors[14].SetDoor(allDoors.doorKitchenToLiving);
        currentDoors[15].SetDoor(allDoors.doorKitchenToDinner);
        currentDoors[16].SetDoor(allDoors.doorFencingToHallway);
        currentDoors[17].SetDoor(allDoors.doorFencingToStairs);
        currentDoors[18].SetDoor(allDoors.doorStairsToHallway);
        currentDoors[19].SetDoor(allDoors.doorStairsToDinner);
        currentDoors[20].SetDoor(allDoors.doorStairsToFencing);
        currentDoors[21].SetDoor(allDoors.stairsLeftToUpStairs);
        currentDoors[22].SetDoor(allDoors.stairsRightToUpStairs);
        currentDoors[23].SetDoor(allDoors.upStairsLeftToStairs);
        currentDoors[24].SetDoor(allDoors.upStairsRightToStairs);
        currentDoors[25].SetDoor(allDoors.doorUpStairsToUpHallway);
        currentDoors[26].SetDoor(allDoors.doorDinnerToStairs);
        currentDoors[27].SetDoor(allDoors.doorDinnerToHallway);
        currentDoors[28].SetDoor(allDoors.doorDinnerToKitchen);
        currentDoors[29].SetDoor(allDoors.doorStudioToUpHallway);
        currentDoors[30].SetDoor(allDoors.doorLectureRoomToUpHallway);
        currentDoors[31].SetDoor(allDoors.doorUpHallwayToLecture);
        currentDoors[32].SetDoor(allDoors.doorUpHallwayToAudetRoom);
        currentDoors[33].SetDoor(allDoors.doorLectureRoomToAttic);
        currentDoors[34].SetDoor(allDoors.doorAtticToLecture);
        currentDoors[35].SetDoor(allDoors.doorUpHallwayToJeanneRoom);
        currentDoors[36].SetDoor(allDoors.doorUpHallwayToStudio);
        currentDoors[37].SetDoor(allDoors.doorUpHallwayToUpStairs);
        currentDoors[38].SetDoor(allDoors.doorJeanneRoomToUpHallway);
        currentDoors[39].SetDoor(allDoors.doorAudetRoomToUpHallway);
        currentDoors[40].SetDoor(allDoors.doorExitLivingToExitStable);
        currentDoors[41].SetDoor(allDoors.doorExitLivingToLiving);
        currentDoors[42].SetDoor(allDoors.doorExitStableToExitliving);
        currentDoors[43].SetDoor(allDoors.doorExitStableToStable);
        currentDoors[44].SetDoor(allDoors.doorStableToExitStable);
    }

    public DoorBehaviour GetCustomDoor(int customDoorID)
    {
        // This repeats the level 4 activation so that the index points into the same array layout
        // as after the delayed setup, even if it is called before that setup runs.
        if (Level1Manager.playerLevel == 4 && Level1Manager.playerProcess == 1)
        {
            transform.GetChild(4).gameObject.SetActive(true);
            currentDoors = GetComponentsInChildren<DoorBehaviour>();
        }
        return currentDoors[customDoorID];
    }

    private void OnCrossDoor(DoorBehaviour currentDoor)
    {
        if (CrossDoor != null)
        {
            CrossDoor(currentDoor);
        }
    }

    public void PlayerDetected()
    {
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].PlayerDiscovered();
        }
    }

    public void EnableCustomDoor(int customDoor)
    {
        // Clearing cannotEnter lets the door's Update handle interaction presses again.
        currentDoors[customDoor].EnabledDisabled(true);
        Debug.Log(currentDoors[customDoor].name);
    }

    public void DisableAllDoors()
    {
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].EnabledDisabled(false);
            // The highlight icon is turned off here but is not turned back on by ActivateAllDoors.
            currentDoors[i].EnabledHighlightIcon(false);
        }
    }
    public void ActivateAllDoors()
    {
        for (int i = 0; i < currentDoors.Length; i++)
        {
            currentDoors[i].EnabledDisabled(true);
        }
    }

}
