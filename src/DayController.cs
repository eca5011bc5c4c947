using Helper.CooperativeThreading;
using System;
using UnityEngine;

/// <summary>
/// Controls the current state of the game based on the day
/// </summary>
public class DayController
{
	public event Action<int> DayBegan;
	public event Action<int> DayEnd;
	public int CurrentDay { get; private set; }
	public event Action<float, DaySection> Sections;
	/// <summary>
	/// Tells the gameplay manager when a fade starts, before the fade itself begins.
	/// </summary>
	private event Action<Fade.Type> FadeStatus;
	
	
	private readonly DayTimeController DayTimeController;
	private readonly CorpseCollector CorpseCollector;
	private readonly GameplayManager GameplayManager;
	private readonly PlacesOutsideManager placesOutsideManager;
	private readonly SaveManager SaveManager;
	private readonly Fade Fade;
	private readonly int Days;
	/// <summary>
	/// Relies on DaySection values 0..3 lining up with the section ids the clock sends.
	/// </summary>
	private readonly Func<int, DaySection> Format = (i) => (DaySection)i;
	
	
	public DayController(int days, DayTimeController dayTimeController, CorpseCollector corpseCollector, PlacesOutsideManager placesOutsideManager, SaveManager saveManager, GameplayManager gameplayManager)
	{
		//Set parameters
		Days = days;
		DayTimeController = dayTimeController;
		SaveManager = saveManager;
		this.placesOutsideManager = placesOutsideManager;
		CorpseCollector = corpseCollector;
		GameplayManager = gameplayManager;

		//Intialization of the fade system
		Fade = new Fade(null, "_classicFadeScreen", "_inkFadeScreen");
		
		//Events listeners for fading screen during the day
		DayTimeController.DayEnded += FadeIn;
		// Clock start fades the screen out into the day; clock end fades it in and runs the night
		// sequence.
		DayTimeController.DayBegan += FadeOut;

		//Event listener for day sections
		DayTimeController.Sections += OnSections;
		
		//Event listener from the pause menu for pausing the day controller
		GameplayManager.TimeState += OnTimeState;

		FadeStatus += gameplayManager.OnFadeStatus;
		// Reads CurrentDay when the event fires, not when it is subscribed, so it always gets the
		// current value.
		DayTimeController.DayBegan += () => gameplayManager.SetDay(CurrentDay);

		DayTimeController.Rotation += (rotation) => UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.ClockHand, new DataWrapper(rotation));
	}

	//Exposed functions
	/// <summary>
	/// Initialization of variables
	/// </summary>
	public void Init()
	{
		//Set day information from Save  
		CurrentDay = Load();

		//Sets off the corpse collector visuals
		CorpseCollector.gameObject.SetActive(false);
	}

	/// <summary>
	/// Initiates the day cycle
	/// </summary>
	public void Start(bool stop = false)
	{
		DayTimeController.StartDay();

		// Starting then stopping fires DayBegan and section 0 at once but leaves the clock hand
		// frozen.
		if (stop)
			DayTimeController.Stop();
	}

	//Events for handling fade  
	/// <summary>
	/// Flows to next day
	/// </summary>
	private void FadeOut()
	{
		//Notification for special effects related to transition for the day
		FadeStatus?.Invoke(Fade.Type.Out);
		
		// Runs before the fade so places for the current day are ready when the screen shows them.
		placesOutsideManager.DayPackage(CurrentDay);

		Fade.Begin(Fade.Type.Out, 1.5f, OnDayBegan);
		
		//Release UI
		UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveAll, new DataWrapper(true));
		
		//Corpse Collector is backed to the pool
		CorpseCollector.gameObject.SetActive(false);

		MusicManager.GetAudioSourceByName("Background_FirstPart").Play();
		MusicManager.GetAudioSourceByName("Background_SecondPart").Play();
		MusicManager.GetAudioSourceByName("Background_ThirdPart").Play();

		//Effect for wooden wheel and environment sound stops
		SoundManager.StopSoundByName("Effect_DeathCollector_Wheel", false);
		SoundManager.StopSoundByName("Effect_DeathCollector_Ambience", false);
	}

	/// <summary>
	/// Ends the current day
	/// </summary>
	private void FadeIn()
	{
		//Cleans all the resources used for the day except the corpse collector
		placesOutsideManager.Clean(CurrentDay);
		
		//Notification for special effects related to transition for the day
		FadeStatus?.Invoke(Fade.Type.In);

		// The fade passes OnDayEnd to SetCorpseCollector, so the day counter moves on only once
		// the cart signals it is done.
		Fade.Begin<Action>(Fade.Type.In, 1.5f, OnDayEnd, SetCorpseCollector);

		//Hide the frequently hideable hud
		UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveFrequentlyHideables, new DataWrapper(false));
	}

	/// <summary>
	/// Initializes or set the corpse collector to the location it works
	/// </summary>
	/// <param name="Completed">What to do when the corpse collector is in the right place</param>
	private void SetCorpseCollector(Action Completed)
	{
		//Set the sprite collector to start the collecting people animation
		CorpseCollector.gameObject.SetActive(true);

		CorpseCollector.SignalAction(Completed);

		MusicManager.GetAudioSourceByName("Background_FirstPart").Stop();
		MusicManager.GetAudioSourceByName("Background_SecondPart").Stop();
		MusicManager.GetAudioSourceByName("Background_ThirdPart").Stop();

		//Effect for wooden wheel and environment sound starts
		SoundManager.PlaySoundByName("Effect_DeathCollector_Wheel", false);
		SoundManager.PlaySoundByName("Effect_DeathCollector_Ambience", false);
	}

	/// <summary>
	/// When the day change phase has started
	/// </summary>
	private void OnDayBegan() => DayBegan?.Invoke(CurrentDay);

	/// <summary>
	/// When the day change phase has ended; DayEnd gets the day that begins, which is the one saved
	/// </summary>
	private void OnDayEnd()
	{
		//Initiates the next day operations 
		CurrentDay = (CurrentDay + 1) >= Days ? 0 : CurrentDay + 1;
		DayEnd?.Invoke(CurrentDay);

		// Marks a save as present after the first finished day, so later loads read
		// Chapter4CurrentDay.
		if (!SaveManager.HasData)
			SaveManager.HasData = true;
	}

	private void OnTimeState(TimeState status)
	{
		switch (status)
		{
			case TimeState.Paused:
				DayTimeController.Pause();
				break;
			case TimeState.Resumed:
				DayTimeController.Resume();
				break;
		}
	}

	/// <summary>
	/// Announces when a section is changed
	/// </summary>
	/// <param name="sectionID">ID of the section to use</param>
	private void OnSections(int sectionID)
	{
		switch (Format(sectionID))
		{
			case DaySection.Morning:
				GameplayManager.SetDaySection(DaySection.Morning);
				Sections?.Invoke(DayTimeController.Morning, DaySection.Morning);
			break;

			case DaySection.Midday:
				GameplayManager.SetDaySection(DaySection.Midday);
				Sections?.Invoke(DayTimeController.Midday, DaySection.Midday);
			break;

			case DaySection.Sunset:
				GameplayManager.SetDaySection(DaySection.Sunset);
				Sections?.Invoke(DayTimeController.Sunset, DaySection.Sunset);
			break;

			case DaySection.Night:
				GameplayManager.SetDaySection(DaySection.Night);
				Sections?.Invoke(DayTimeController.Night, DaySection.Night);
			break;
		}
	}

	/// <summary>
	/// The corpse cart is stopped first, so its day-end signal no longer fires. With fade the
	/// completed callback runs when the fade ends; without it, the fade is cancelled and the callback
	/// runs straight away. Both paths then stop the systems and reset the day to 0 at once.
	/// </summary>
	public void Stop<T>(bool fade, T parameter, Action<T> completed)
	{
		//Restart day and corpse system 
		CorpseCollector.Stop();

		if (fade)
			Fade.Begin(Fade.Type.In, 1.5f, parameter, completed);
		else
		{
			Fade.Cancel();

			if (completed != null)
				completed(parameter);
		}

		GameplayManager.Stop();
		placesOutsideManager.Stop();
		DayTimeController.Stop();
		
		CurrentDay = 0;
	}
	
	/// <summary>
	/// Sets information for a new save
	/// </summary>
	public void Save() => SaveManager.Chapter4CurrentDay = CurrentDay;

	/// <summary>
	/// Sets the day in the current state from the save
	/// </summary>
	/// <returns>Day to set in controller</returns>
	private int Load()
	{
		// Without saved data the game always starts on day 0.
		if (SaveManager.HasData)
			CurrentDay = SaveManager.Chapter4CurrentDay;
		else
			CurrentDay = 0;
		
		return CurrentDay;
	}

	/// <summary>
	/// Clean resources used by the day controller
	/// </summary>
	public void DeInit()
	{
		// Only events this class raises are cleared; handlers it added to DayTimeController and
		// GameplayManager stay attached.
		FadeStatus = null;
		DayBegan = null;
		Sections = null;
		DayEnd = null;

		Fade.Clean();
	}
}
