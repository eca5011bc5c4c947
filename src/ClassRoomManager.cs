/*
 * Finds every ClassRoomController among its children in Awake and applies settings to all of them
 * at once: initialization with the player's movement, day or night mode, door interactivity and
 * the end-of-day reset. Initilized must run before TimeOfClass, because the night follow step
 * reads the stored avatar manager.
 */
using UnityEngine;

public class ClassRoomManager : MonoBehaviour
{
    public ClassRoomController[] currentClassRooms;
    private AvatarManager avatarManager;

    private void Awake() 
    {
        currentClassRooms = GetComponentsInChildren<ClassRoomController>();
    }

    public void Initilized(PlayerAgentMovement playerMovement, AvatarManager avatar) 
    {
        avatarManager = avatar;
        for (int i = 0; i < currentClassRooms.Length; i++)
        {
            currentClassRooms[i].Initialized(playerMovement);
        }
    }

    public void TimeOfClass(bool isMorningClass) 
    {
        // Sets the day and night flags on every room as exact opposites.
        if (isMorningClass)
        {
            for (int i = 0; i < currentClassRooms.Length; i++)
            {
                currentClassRooms[i].IsDayClass = true;
                currentClassRooms[i].IsNightClass = false;
                NightClassFollow(false);
            }
        }
        else 
        {
            for (int j = 0; j < currentClassRooms.Length; j++)
            {
                currentClassRooms[j].IsDayClass = false;
                currentClassRooms[j].IsNightClass = true;
                NightClassFollow(true);
            }
        }
    }

    public void NightClassFollow(bool active)
    {
        // Avatar following is only switched when exactly five characters are available; otherwise
        // the call does nothing.
        if (avatarManager.charactersAvailable.Count == 5)
        {
            if (active) avatarManager.SetAllAvatarsFollowingJeanne();
            else avatarManager.SetAllAvatarsAsNormal();
        }
    }

    public void EnableCustomDoor(int customDoor)
    {
        // customDoor is an index into currentClassRooms, in child order.
        currentClassRooms[customDoor].CanInteractWith(true);
    }

    public void DisableAllClassrooms()
    {
        for (int i = 0; i < currentClassRooms.Length; i++)
        {
            currentClassRooms[i].CanInteractWith(false);
        }
    }

    public void ActiveAllClassrooms()
    {
        for (int i = 0; i < currentClassRooms.Length; i++)
        {
            currentClassRooms[i].CanInteractWith(true);
        }
    }

    public void RestartDayClassRooms()
    {
        for (int i = 0; i < currentClassRooms.Length; i++)
        {
            // Rooms without a teacher are skipped, because EmptyClassRoom reads the current
            // teacher.
            if (currentClassRooms[i].CurrentTeacherInRoom != null)
            {
                currentClassRooms[i].RestartDay();
            }
        }
    }
}
