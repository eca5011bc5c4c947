/*
 * Gathers every Door under this object and connects the doors to the rest of the scene. Each
 * door's events are re-raised as manager-wide events, and manager-wide signals such as a player
 * switch, a teleport block or a compass interaction reach every door. A door crossing drives a
 * radial screen fade with door sounds. Door icons load only while no finished fade-in is holding
 * them back.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Helper.CooperativeThreading;

[RequireComponent(typeof(DoorIcons))]
public class DoorsManagerDeluxe : MonoBehaviour
{
	/// <summary>
	/// Raised with the opposite of the fade state as soon as a fade begins, not when it finishes.
	/// </summary>
	[SerializeField] private CrossingDoorEvent OnCrossingDoor = null;
	[SerializeField] private DistanceCalculation distanceCalculation;
	private readonly DelayCallUntil DelayUntil = new DelayCallUntil();

	public event Action<CitizenType, GameObject> DisposedCitizen = null;
	public Door[] Doors { get; private set; } = null;

    public event Action<Room> AnyDoorIn = null;
    public event Action<Room> AnyDoorOut = null;
    public event Action<Founder, Vector3> CompassInteraction = null;

    private event Action<bool> BlockTeleport = null;
    private event Action<PlayerAgentMovement> SwitchPlayer = null;

    private Fade fade = null;
	/// <summary>
	/// False from the end of a fade-in until the next fade-out completes; icon loads wait on it.
	/// </summary>
	private bool allowPop = false;

	private DoorIcons icons = null;

	private void Awake()
	{
		allowPop = true;

		fade = new Fade(gameObject, new string[1] { "_radialFadeScreen" });

        // Init and DeInit walk this array, so it must be filled before either of them runs.
        Doors = GetComponentsInChildren<Door>();

		icons = GetComponent<DoorIcons>();
	}

	public void Init(MouseInputManager inputManager)
	{
        icons.Init();

		for (int i = 0; i < Doors.Length; i++)
		{
			Doors[i].Init();
			Doors[i].Distance = distanceCalculation;
			Doors[i].Fade += OnFade;
            Doors[i].DisposedFollower += Disposed;
			Doors[i].PopDoorIcon += OnPopDoorIcon;
			Doors[i].UnPopDoorIcon += icons.UnLoad;

			SwitchPlayer += Doors[i].OnSwitchPlayer;
            BlockTeleport += Doors[i].OnBlockTeleport;
			CompassInteraction += Doors[i].OnCompassInteraction;

            // Each lambda forwards one door's event to the manager-level event, so subscribers see
            // a crossing at any door without knowing which door it was.
            Doors[i].In += (Room room) => AnyDoorIn?.Invoke(room);
            Doors[i].Out += (Room room) => AnyDoorOut?.Invoke(room);
            // A door that enables mouse interaction clears the input block, and one that disables
            // it sets the block.
            Doors[i].MouseInteract += (bool state) => inputManager.cannotInteract = !state;
        }
	}

	public void DeInit()
	{
        // Setting the events to null drops every subscriber, including GameplayManager's and the
        // smart compass's handlers.
        AnyDoorIn = null;
        AnyDoorOut = null;

        SwitchPlayer = null;
        BlockTeleport = null;

        DisposedCitizen = null;
        CompassInteraction = null;

        for (int i = 0; i < Doors.Length; i++)
        {
            Doors[i].DeInit();
        }
    }

	public void CancelFade()
	{
		fade.Cancel();
    }

    public void Block(bool state)
    {
        BlockTeleport?.Invoke(state);
    }

	public void UpdatePlayer(PlayerAgentMovement player)
	{
		SwitchPlayer?.Invoke(player);
	}

	public void Disposed(CitizenType citizen, GameObject gameObject)
	{
        DisposedCitizen?.Invoke(citizen, gameObject);
    }

    public void OnCompassInteraction(Founder founder, Vector3 destination)
    {
        CompassInteraction?.Invoke(founder, destination);
    }

	private void OnFade(bool state, Action completed)
	{
		// A true state fades in and a false state fades out, with a duration of 1f; the callback,
		// icon gating and sound all wait until the fade finishes.
		fade.Begin(state ? Fade.Type.In : Fade.Type.Out, 1f, delegate
		{
			completed?.Invoke();

			// After a fade-in, icon popping is held back; after a fade-out it is allowed again,
			// and any deferred icons then load.
			allowPop = !state;

			if (state)
			{
				SoundManager.PlaySoundByName("Door_Open");
                return;
			} 

			SoundManager.PlaySoundByName("Door_Close");
		});

		OnCrossingDoor?.Invoke(!state);
	}

	private void OnPopDoorIcon(DoorType type, Transform parent)
	{
		if (allowPop)
		{
			icons.Load(type, parent);
            return;
        } 

		// Defers the load until allowPop is true; for example, an icon requested just after a
		// fade-in finished loads only when the following fade-out completes.
		DelayUntil.Start(() => allowPop, delegate 
		{
			icons.Load(type, parent);
		}, this);
    }
}

[Serializable]
public class CrossingDoorEvent : UnityEvent<bool> { }
