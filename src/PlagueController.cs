/*
 * Keeps a running life value between 0 and Life, moved by Score events from several gameplay
 * managers, and mirrors it to the plague bar and the background music. The constructor subscribes
 * three sources. Init loads the starting value, draws the bar, subscribes two more sources and
 * fetches the music sources that every update touches, so it must run before any score arrives.
 * Reaching either bound raises GameState, and Save writes the value back.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class PlagueController
{
    public event Action<Chapter4GameState> GameState;

    private readonly int Life;

    private int currentLife;

    private readonly GameplayManager GameplayManager;
    private readonly SaveManager SaveManager;

    private readonly AudioSource[] Backgrounds = new AudioSource[3];

    public PlagueController(int life, SaveManager saveManager, CitizenPoolController citizenPoolController,
        PlacesOutsideManager placesOutsideManager, GameplayManager gameplayManager)
    {
        Life = life;
        SaveManager = saveManager;
        GameplayManager = gameplayManager;

        GameplayManager.Score += score => { UpdatePlagueProgressBar(score, true); };
        placesOutsideManager.Score += score => { UpdatePlagueProgressBar(score, true); };
        citizenPoolController.Score += score => { UpdatePlagueProgressBar(score, true); };
    }

    public void Init()
    {
        // Load runs here, setting currentLife before any update adds to it.
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetPlagueBar, new DataWrapper(Life, Load()));

        GameplayManager.Get<LordsManager>().Score += score => { UpdatePlagueProgressBar(score, true); };
        // A true result adds 100 and a false one takes 100 away.
        GameplayManager.Get<PlacesInsideManager>().Score +=
            score => { UpdatePlagueProgressBar(score ? 100 : -100, true); };

        Backgrounds[0] = MusicManager.GetAudioSourceByName("Background_FirstPart");
        Backgrounds[1] = MusicManager.GetAudioSourceByName("Background_SecondPart");
        Backgrounds[2] = MusicManager.GetAudioSourceByName("Background_ThirdPart");
    }

    /// <summary>
    /// The music layers follow the running life. For example, a life of 600 mutes the second part
    /// but not the third.
    /// </summary>
    public void UpdatePlagueProgressBar(int amount, bool smooth = true, Action completed = null)
    {
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.ScoreParticle, new DataWrapper(amount));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.UpdatePlagueProgressBar,
            new DataWrapper(Check(amount), smooth, completed));

        foreach (AudioSource background in Backgrounds)
        {
            background.loop = true;
        }

        // Runs after Check, which is evaluated while the bar data is built, so it sees the new
        // life.
        Backgrounds[1].mute = currentLife > 500;
        Backgrounds[2].mute = currentLife > 800;
    }

    /// <summary>
    /// Adds and clamps in one step. With Life 1000 and life 950, an amount of 100 gives 1050,
    /// clamped to 1000, which raises GameCompleted. A result of 0 raises GameOver. Each call that
    /// lands on a bound raises the event again.
    /// </summary>
    private int Check(int amount)
    {
        int clampedAmount;
        int value = clampedAmount = Mathf.Clamp(currentLife += amount, 0, Life);

        switch (value)
        {
            case <= 0:
                GameState?.Invoke(Chapter4GameState.GameOver);
                break;
            case var _ when value >= Life:
                GameState?.Invoke(Chapter4GameState.GameCompleted);
                break;
        }

        currentLife = clampedAmount;
        return currentLife;
    }

    public void Save()
    {
        SaveManager.Chapter4CurrentLife = currentLife;
    }

    private int Load()
    {
        if (SaveManager.HasData)
        {
            currentLife = SaveManager.Chapter4CurrentLife;
        }
        else
        {
            // With no save, play starts halfway, e.g. 500 of 1000.
            currentLife = Life / 2;
        }

        return currentLife;
    }

    public void DeInit()
    {
        // Only clears GameState listeners; the Score subscriptions stay in place.
        GameState = null;
    }
}
