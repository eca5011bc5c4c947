/*
 * Collects the RoomController components under this object, numbers the Harbour rooms, relays
 * their EnterRoom events, and pushes camera and time-of-day changes to each room. Awake assigns
 * harbour IDs before any lookup by ID can match. Initialized hands the player to each room and
 * wires up event forwarding. ChangeDayTime sets the ambience sounds and a night switch on a
 * material, then updates every room.
 */
using UnityEngine;
using UnityEngine.Events;

public class RoomManager : MonoBehaviour
{
    [SerializeField] private Material nightMaterial;
    [SerializeField] private RoomController[] myRooms;
    private int harbourCount;
    
    public UnityAction<RoomController,bool, Places> EnterRoom;

    private void Awake()
    {
        // Replaces any array set in the Inspector with the child rooms found here. Inactive
        // children are left out by default.
        myRooms = GetComponentsInChildren<RoomController>();
        for (int i = 0; i < myRooms.Length; i++)
        {
            if (myRooms[i].place == Places.Harbour)
            {
                // Harbour rooms get IDs 0, 1, 2 and so on, in the order the array lists them.
                myRooms[i].harbourID = harbourCount;
                harbourCount++;
            }
        }

        if (nightMaterial)
        {
            // Starts in day mode.
            nightMaterial.SetFloat("_Night_Switch", 0f);
        }
    }

    public void Initialized(PlayerAgentMovement player = null)
    {
        for (int i = 0 ; i < myRooms.Length ; i++)
        {
            myRooms[i].Initialized(player);
            // Removed first so a second call does not make each room entry raise EnterRoom twice.
            myRooms[i].EnterRoom -= OnEnterRoom;
            myRooms[i].EnterRoom += OnEnterRoom;
        }
    }

    public void ActivateAllCameras()
    {
        for (int i = 0; i < myRooms.Length; i++)
        {
            myRooms[i].ActivateMyCamera();
        }
    }
    
    public void DesactivateAllCameras()
    {
        for (int i = 0; i < myRooms.Length; i++)
        {
            myRooms[i].DesactiveMyCamera();
        }
    }

    public void ChangeDayTime(int dayTime)
    {
        // Day times 0 and 1 start the morning sounds. Any other value pauses the house ambience.
        if (dayTime is 0 or 1)
        {
            SoundManager.PlaySoundByName("Ambience_MorningRooster");
            SoundManager.PlaySoundByName("Ambience_MorningHouse");
        }
        else
        {
            SoundManager.PauseSoundByName("Ambience_MorningHouse");
        }
        
        // Only 3 turns on the night ambience and the material switch. For example, 2 pauses both
        // the morning house and night ambience and keeps the day look.
        if (dayTime == 3)
        {
            SoundManager.PlaySoundByName("Ambience_Night");
            if (nightMaterial) nightMaterial.SetFloat("_Night_Switch", 1f);
        }
        else
        {
            if (nightMaterial) nightMaterial.SetFloat("_Night_Switch", 0f);
            SoundManager.PauseSoundByName("Ambience_Night");
        }
        
        for (int i = 0; i < myRooms.Length; i++)
        {
            myRooms[i].currentDayTime = dayTime;
            myRooms[i].ChangeMyDayTime();
        }
    }

    private void OnEnterRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
        EnterRoom?.Invoke(currentRoom, firstTime, currentPlace);
    }

    public RoomController GetCustomRoom(Places roomPlace, int? hallwayId = null)
    {
        RoomController foundRoom = null;
        
        for (int i = 0; i < myRooms.Length; i++)
        {
            // With an ID given, both place and harbourID must match; otherwise place alone
            // decides. The loop does not stop early, so when two rooms match, the later one in the
            // array is returned.
            if (hallwayId != null)
            {
                if (myRooms[i].place == roomPlace && myRooms[i].harbourID == hallwayId)
                {
                    foundRoom = myRooms[i];
                }    
            }
            else
            {
                if (myRooms[i].place == roomPlace)
                {
                    foundRoom = myRooms[i];
                }
            }
        }

        // When no room matches, this logs an error and returns null, so callers must check the
        // result.
        if (foundRoom)
        {
            return foundRoom;   
        }
        Debug.LogError("No se encontro la habitación");
        return null;
    }
}
