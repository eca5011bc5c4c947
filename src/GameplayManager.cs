/*
 * Owns the chapter's scene managers and connects them. Init sets up the compass chain, the places,
 * avatars, lords, doors and founders in order and subscribes to their events, and DeInit clears
 * these events and unsubscribes. Founder selection is routed to the compass and the places, and
 * icon clicks become either a compass interaction or agent movement. The active room camera
 * follows room entries and avatar switches, while each day section sets the ambience, door
 * blocking and the rooms' day-time index. Other objects reach the managers through Get.
 */
using System;
using System.Linq;
using UnityEngine;

public class GameplayManager : MonoBehaviour
{
    private const int START = 0;
    private const int END = 1;

    [SerializeField] private RoomManager roomManager = null;
    [SerializeField] private LordsManager lordsManager = null;
    [SerializeField] private CamerasManager camerasManager = null;
	[SerializeField] private MouseInputManager inputManager = null;
    [SerializeField] private DoorsManagerDeluxe doorsManager = null;
    [SerializeField] private PlacesInsideManager placesInsideManager = null;

    [Space][Header("Player")]
    [SerializeField] private float walkSpeed = 5f;
    [SerializeField] private float runSpeed = 5f;

    [SerializeField] private AvatarManager avatarManager = null;
    [SerializeField] private PlayerAgentMovement currentPlayer = null;
    [SerializeField] private Founder[] founders = null;

    [Space][Header("Compass")]
    [SerializeField] private SmartCompassController smartCompassController = null;
    [SerializeField] private CompassController compassController = null;
    [SerializeField] private DestinationManager destinationManager = null;

    public event Action<int> Score = null;
    public event Action<TimeState> TimeState = null;
    public event Action<Founder, Vector3> CompassInteraction = null;

	public Founder CurrentFounderPlaying { get; private set; } = null;
    private RoomController CurrentRoom = null;
    private TutorialManagerChapter4Deluxe tutorial = null;

    /// <summary>
    /// Builds an array of nine managers on every call and returns the one whose runtime type is
    /// exactly T, so a subclass of T does not match. Types outside the list, such as Founder, give
    /// null, and SingleOrDefault throws if two entries share a type.
    /// </summary>
    public T Get<T>() where T : Component
    {
        return Create(
            camerasManager, 
            roomManager,
            inputManager, 
            doorsManager, 
            lordsManager, 
            avatarManager,
            destinationManager,
            placesInsideManager,
            smartCompassController).SingleOrDefault(
            component => component.GetType() == typeof(T))
            as T;
    }

    private Component[] Create(params Component[] components)
    {
        return components;
    }

	public void Init(CitizenPoolController citizenPoolController, SaveManager saveManager, DayController dayController, TutorialManagerChapter4Deluxe tutorial)
	{
        // Order matters: each compass piece is handed the one set up just before it, and the
        // places need the destination manager.
        compassController.Init();

        smartCompassController.Init(compassController);
        destinationManager.Init(smartCompassController);

        placesInsideManager.Init(destinationManager, dayController);

        avatarManager.Initialized(saveManager.LoadAvatarConfig(false), inputManager);
        lordsManager.Init(inputManager, avatarManager);
        doorsManager.Init(inputManager);

        for (int i = 0; i < founders.Length; i++)
        {
            founders[i].Init(inputManager, destinationManager);
        }

        // Only doors linked to a Room receive the save manager and the places' incoming people.
        if (doorsManager.Doors.Where(door => door.Room).IsNotNullOrEmpty(out Door[] doors))
        {
            for (int i = 0; i < doors.Length; i++)
            {
                doors[i].SetRoom(saveManager, placesInsideManager.IncomingPeople);
            }
        }

        // The doors get the starting player before LegacyInit initialises that player.
        doorsManager.UpdatePlayer(currentPlayer);

        LegacyInit();

        doorsManager.AnyDoorIn += OnAnyDoorIn;
        doorsManager.AnyDoorOut += OnAnyDoorOut;

        avatarManager.SwitchAvatar += OnSwitchAvatar;

        lordsManager.SetActiveTime += OnSetActiveTime;

        doorsManager.DisposedCitizen += OnDisposedCitizen;

        // Chains this event to the doors manager, which relays it to every door.
        CompassInteraction += doorsManager.OnCompassInteraction;

        //Smart Compass
        doorsManager.AnyDoorIn += smartCompassController.OnAnyDoorIn;
        doorsManager.AnyDoorOut += smartCompassController.OnAnyDoorOut;
        doorsManager.DisposedCitizen += citizenPoolController.UnloadFollower;

        placesInsideManager.InsideActionWork += OnInsideActionWork;

        avatarManager.AvatarWorking += OnAvatarWorking;

        // Stored last; OnDisposedCitizen advances this tutorial, so it must be set before any
        // citizen is disposed.
        this.tutorial = tutorial;
	}

	public void DeInit()
	{
        Score = null;
        TimeState = null;
		CompassInteraction = null;

        lordsManager.DeInit();
        doorsManager.DeInit();
        placesInsideManager.DeInit();

        roomManager.EnterRoom -= OnEnterRoom;

        avatarManager.SwitchAvatar -= OnSwitchAvatar;

        inputManager.PressingElement -= OnPressingElement;
    }

	public void OnFounderChange(GameObject gameObject)
	{
        smartCompassController.OnFounderChange(gameObject);

        // Every founder in the array, and its destination, is turned off first, so at most one
        // stays active afterwards.
        for (int i = 0; i < founders.Length; i++)
        {
            founders[i].IsActive = false;

            if (founders[i].CurrentDestinationData != null)
            {
                founders[i].CurrentDestinationData.IsActive = false;
            }
        }

        if (gameObject.TryGetComponent(out Founder founder))
        {
            //Active - Destination - Verification to disabled.
            if (CurrentFounderPlaying && CurrentFounderPlaying != founder && CurrentFounderPlaying.CurrentDestinationData != null) CurrentFounderPlaying.CurrentDestinationData.IsActive = false;

            CurrentFounderPlaying = founder;
            CurrentFounderPlaying.IsActive = true;

            if (CurrentFounderPlaying.CurrentDestinationData != null) CurrentFounderPlaying.CurrentDestinationData.IsActive = true;

			placesInsideManager.OnFounderChange(CurrentFounderPlaying);
			return;
		}

        // Selecting a non-founder leaves no founder playing.
        CurrentFounderPlaying = null;
    }

	public void OnIconClickedMovement(Vector3 destination)
	{
        if (avatarManager.CurrentPlayerSelected.gameObject.TryGetComponent(out Founder founder))
        {
            // A founder who is leading a follower is not moved directly; the click becomes a
            // compass interaction that is relayed to the doors.
            if (founder.HasFollower)
            {
                CompassInteraction?.Invoke(founder, destination);

                return;
            }

            PlayerAgentMovement playerAgentMovement = avatarManager.CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement;

            // Stopping the agent and clearing its path first makes the new destination replace any
            // walk in progress.
            playerAgentMovement.Agent.isStopped = true;
            playerAgentMovement.Agent.ResetPath();

            playerAgentMovement.Movement(destination);
        }
    }

	#region Legacy
	public void SetDay(int day)
	{
		lordsManager.Unveil(day);

        avatarManager.UpdateDayTime(day);
    }

	public void SetDaySection(DaySection section)
	{
		// All three ambience tracks stop first, so only the current section's track plays.
		MusicManager.StopSoundByName("Ambience_EarlyNature");
		MusicManager.StopSoundByName("Ambience_AfternoonNature");
		MusicManager.StopSoundByName("Ambience_NightNature");

		switch (section)
		{
			case DaySection.Morning:
				doorsManager.Block(false);

				MusicManager.PlayMusicByName("Ambience_EarlyNature", true);

				// The rooms' day-time index runs from 0 at morning to 3 at night.
				roomManager.ChangeDayTime(0);
				break;

			case DaySection.Midday:
				// The hour chime plays on every section change except morning.
				SoundManager.PlaySoundByName("UI_HourOclock");

				MusicManager.PlayMusicByName("Ambience_AfternoonNature", true);

                doorsManager.Block(false);

				roomManager.ChangeDayTime(1);
				break;

			case DaySection.Sunset:
				SoundManager.PlaySoundByName("UI_HourOclock");

				MusicManager.PlayMusicByName("Ambience_AfternoonNature", true);

				doorsManager.Block(false);

				roomManager.ChangeDayTime(2);
				break;

			case DaySection.Night:
				SoundManager.PlaySoundByName("UI_HourOclock");

                MusicManager.PlayMusicByName("Ambience_NightNature", true);

				// Door teleporting is blocked only at night.
				doorsManager.Block(true);

				roomManager.ChangeDayTime(3);
				break;
		}
	}

    public void DayEnded()
    {
        avatarManager.ResetPosition();
        placesInsideManager.DayEnded();
        smartCompassController.DayEnded();
    }

    public void OnFadeStatus(Fade.Type type)
	{
		switch (type)
		{
			case Fade.Type.In:
				// Input is blocked during a fade-in and restored on fade-out.
				inputManager.cannotInteract = true;
				break;

			case Fade.Type.Out:
				inputManager.cannotInteract = false;
				break;
		}
	}

	public void Stop()
	{
		placesInsideManager.Stop();

		// Stops the room of each door that has one.
		if (doorsManager.Doors.Where(door => door.Room).IsNotNullOrEmpty(out Door[] doors))
		{
			for (int i = 0; i < doors.Length; i++)
			{
				doors[i].Room.Stop();
			}
		}
	}
	#endregion

	private void OnAnyDoorIn(Room room) { }

	private void OnAnyDoorOut(Room room) { }

    private void OnDisposedCitizen(CitizenType citizen, GameObject citizenGameObject)
    {
        tutorial.AdvanceTutorial();
    }

	private void OnSetActiveTime(bool value)
    {
        // true pauses the clock for the lord's visit and false resumes it.
        TimeState?.Invoke(value ? global::TimeState.Paused : global::TimeState.Resumed);
    }

    private void OnInsideActionWork(PlaceInsideAction action, Vector3 position)
    {
        avatarManager.CurrentPlayerSelected.SetChapter4Works(action, position);
    }

    public void CinematicTime(bool enable)
    {
        // Disabling the input component stops mouse input for the length of the cinematic.
        inputManager.enabled = !enable;

        avatarManager.SetVisibleAllButtons(!enable);
    }

	#region LegacyInit
	private void LegacyInit()
	{
        //Init Main
        currentPlayer.Initialized(0, 0);
        currentPlayer.UpdateChapter4Section(walkSpeed, runSpeed);

        roomManager.Initialized();
        // The rooms start at index 1, the index SetDaySection uses for midday.
        roomManager.ChangeDayTime(1);
        
        inputManager.Initialized(currentPlayer);

		roomManager.EnterRoom += OnEnterRoom;
        inputManager.PressingElement += OnPressingElement;

        // The starting room is the first RoomController found under the room manager's first
        // child.
        CurrentRoom = roomManager.transform.GetChild(0).GetComponentInChildren<RoomController>();
    }

    private void OnEnterRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
		// Each room sets its own camera projection through its flag.
		if (currentRoom.Othographic)
        {
            camerasManager.SetOrtographicCamera();
        }
        else
		{
            camerasManager.SetPerspectiveCamera();
        }

        CurrentRoom = currentRoom;
        camerasManager.UpdateCameraRoom(currentRoom, currentPlayer);
    }

    private void OnPressingElement(Transform elementTransform)
    {
        switch (elementTransform.tag)
        {
            case "Worker":
                avatarManager.InteractWithCharacter(elementTransform.GetComponent<PlayerController>().playerID);
                break;

            case "AI_Advice":
                currentPlayer.PauseMovement().Start(this);
                break;
        }
    }

	private void OnSwitchAvatar(PlayerController playerChanged)
    {
        currentPlayer = playerChanged.GetComponent<PlayerAgentMovement>();

        doorsManager.UpdatePlayer(currentPlayer);
        inputManager.UpdatePlayer(playerChanged);
        inputManager.UpdateTeacher(playerChanged);

        //Teleport Detect

        if (CurrentRoom != playerChanged.currentRoom)
        {
            CurrentRoom.myCamera.SetActive(false);

            CurrentRoom = playerChanged.currentRoom;
            CurrentRoom.myCamera.SetActive(true);
        }

        camerasManager.SetCameraTarget(CurrentRoom.myCamera.transform, currentPlayer.transform);

        if (CurrentRoom.Othographic)
        {
            camerasManager.SetOrtographicCamera();
            return;
        }

        camerasManager.SetPerspectiveCamera();
    }
	#endregion
    private void OnAvatarWorking(int id)
    {
        // Only avatar id 1 adds to the score, worth 30 each time.
        if (id == 1)
        {
            Score?.Invoke(30);
        }
    }
}
