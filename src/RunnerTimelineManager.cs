/*
 * Plays intro and final cutscenes for a runner minigame as numbered step sequences. introAmount
 * starts at -1, and each Advance or AdvanceWithDelay raises it and runs the step with that index
 * from the enum picked by the runner type and cinematic type. Steps chain themselves through fade
 * callbacks, direct calls or a delayed Invoke, except StartTimeLine, which does not advance by
 * itself and waits for Advance to be called from elsewhere. The last step raises
 * CompleteCinematic.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using Helper.CooperativeThreading;

public class RunnerTimelineManager : MonoBehaviour
{
    public enum CinematicType
    {
        Intro,
        Final
    }

    /// <summary>
    /// The three step enums keep the same order and are cast from introAmount, so the same index
    /// means the matching step in each, and reordering members changes the sequence.
    /// </summary>
    private enum IntroHorsePursuit
    {
        SetIntro,
        StartTimeLine,
        SetFadeIn,
        SetPlayerRunningInBackground,
        SetFadeOut,
        EndIntro
    }

    private enum IntroRunnerPursuit
    {
        SetIntro,
        StartTimeLine,
        SetFadeIn,
        SetPlayerRunningInBackground,
        SetFadeOut,
        EndIntro
    }

    private enum FinalRunnerPursuit
    {
        SetForFade,
        StartTimeLine,
        SetFadeIn,
        SetPlayerRunningInBackground,
        SetFadeOut,
        EndFinal
    }

    /// <summary>
    /// CompleteCinematic fires at the last step; JeanneteStopTime fires only at the first step of
    /// the final cinematic.
    /// </summary>
    public UnityAction CompleteCinematic;
    public UnityAction JeanneteStopTime;

    [Header("Timelines")]
    [SerializeField] private PlayableDirector timelineIntroDirector;
    [SerializeField] private PlayableDirector timelineFinalDirector;

    /// <summary>
    /// -1 means no step has run yet; the first Advance raises it to 0, the first step.
    /// </summary>
    private int introAmount = -1;

    private IntroHorsePursuit introPursuitState;
    private IntroRunnerPursuit introRunnerPursuitState;
    private FinalRunnerPursuit finalRunnerPursuitState;


    private CinematicType cinematicType;
    private RunnerGameManager.TypeOfRunner typeOfRunner;

    private HorseUIManager uiManager;
    private HorsePlayerController player;

    public void Initialized(RunnerGameManager.TypeOfRunner typeOfRunner, HorseUIManager uiManager, HorsePlayerController player)
    {

        this.typeOfRunner = typeOfRunner;
        this.uiManager = uiManager;
        this.player = player;

        // This call already runs step 0, so SetCinematicType must come before it when the final
        // cinematic is wanted.
        Advance();
    }
    public void SetCinematicType(CinematicType cinematicType)
    {
        this.cinematicType = cinematicType;
        // Resetting to -1 makes the next Advance start at step 0 of the chosen sequence.
        introAmount = -1;
    }

    private void UpdateHorsePursuitIntro()
    {
        // The counter is cast with no range check; past the last member, for example at index 6,
        // the default branch logs an error.
        introPursuitState = (IntroHorsePursuit)introAmount;
        Debug.Log($"Comenzo el estado {introPursuitState}");

        switch (introPursuitState)
        {
            case IntroHorsePursuit.SetIntro:
                timelineIntroDirector.gameObject.SetActive(true);
                timelineIntroDirector.Pause();
                // Advance is handed to SetFade, so that call, not this method, starts the next
                // step.
                uiManager.SetFade(false, 10, true, Advance);
                break;
            case IntroHorsePursuit.StartTimeLine:
                // Nothing advances from here; the next step begins only when Advance is called
                // from outside.
                timelineIntroDirector.Play();
                break;
            case IntroHorsePursuit.SetFadeIn:
                uiManager.SetFade(true, 20, false, AdvanceWithDelay);
                break;
            // Hides the timeline object and schedules the next step one second later.
            case IntroHorsePursuit.SetPlayerRunningInBackground:
                timelineIntroDirector.gameObject.SetActive(false);
                AdvanceWithDelay();
                break;
            case IntroHorsePursuit.SetFadeOut:
                player.gameObject.SetActive(true);
                uiManager.SetFade(false, 10, true);
                // Advance is called right after starting this fade rather than from its callback.
                Advance();
                break;
            case IntroHorsePursuit.EndIntro:
                CompleteCinematic?.Invoke();
                break;
            default:
                Debug.LogError("Se ha seleccionado un estado invalido para el intro");
                break;
        }
    }
    private void UpdateRunnerPursuitIntro()
    {
        
        // Same steps as the horse intro, except the timeline is not paused before the fade.
        introRunnerPursuitState = (IntroRunnerPursuit)introAmount;
        Debug.Log($"Comenzo el estado {introRunnerPursuitState}");

        switch (introRunnerPursuitState)
        {
            case IntroRunnerPursuit.SetIntro:

                timelineIntroDirector.gameObject.SetActive(true);
                uiManager.SetFade(false, 10, true, Advance);
                break;
            case IntroRunnerPursuit.StartTimeLine:
                timelineIntroDirector.Play();
                break;
            case IntroRunnerPursuit.SetFadeIn:
                uiManager.SetFade(true, 20, false, AdvanceWithDelay);
                break;
            case IntroRunnerPursuit.SetPlayerRunningInBackground:
                timelineIntroDirector.gameObject.SetActive(false);
                AdvanceWithDelay();
                break;
            case IntroRunnerPursuit.SetFadeOut:
                player.gameObject.SetActive(true);
                uiManager.SetFade(false, 10, true);
                Advance();
                break;
            case IntroRunnerPursuit.EndIntro:
                CompleteCinematic?.Invoke();
                break;
            default:
                Debug.LogError("Se ha seleccionado un estado invalido para el intro");
                break;
        }
    }
    private void UpdateRunnerPursuitFinal()
    {
        finalRunnerPursuitState = (FinalRunnerPursuit)introAmount;
        Debug.Log($"Comenzo el estado {finalRunnerPursuitState}");

        switch (finalRunnerPursuitState)
        {
            case FinalRunnerPursuit.SetForFade:
                // The final sequence first raises JeanneteStopTime, then runs the same fade and
                // timeline steps with the final director.
                JeanneteStopTime?.Invoke();
                timelineFinalDirector.gameObject.SetActive(true);
                uiManager.SetFade(false, 10, true, Advance);
                break;
            case FinalRunnerPursuit.StartTimeLine:
                timelineFinalDirector.Play();
                break;
            case FinalRunnerPursuit.SetFadeIn:
                uiManager.SetFade(true, 20, false, AdvanceWithDelay);
                break;
            case FinalRunnerPursuit.SetPlayerRunningInBackground:
                timelineFinalDirector.gameObject.SetActive(false);
                AdvanceWithDelay();
                break;
            case FinalRunnerPursuit.SetFadeOut:
                player.gameObject.SetActive(true);
                uiManager.SetFade(false, 10, true);
                Advance();
                break;
            case FinalRunnerPursuit.EndFinal:
                CompleteCinematic?.Invoke();
                break;
            default:
                Debug.LogError("Se ha seleccionado un estado invalido para el intro");
                break;
        }
    }

    public void Advance()
    {
        // Both runner types with cinematics raise the counter before running a step;
        // Chapter1Horse, or any value not listed, changes nothing.
        switch (typeOfRunner)
        {
            case RunnerGameManager.TypeOfRunner.Chapter3Pursuit:
                introAmount++;
                UpdateHorsePursuitIntro();
                break;
            case RunnerGameManager.TypeOfRunner.JeannetRunner:
                introAmount++;
                switch (cinematicType)
                {
                    case CinematicType.Intro:
                        UpdateRunnerPursuitIntro();

                        break;
                    case CinematicType.Final:
                        UpdateRunnerPursuitFinal();
                        break;

                }
                break;
            case RunnerGameManager.TypeOfRunner.Chapter1Horse:
                break;
        }
    }
    public void AdvanceWithDelay()
    {
        switch (typeOfRunner)
        {
            case RunnerGameManager.TypeOfRunner.Chapter3Pursuit:
                introAmount++;
                // Invoke by method name runs the step after 1 second of scaled game time, and the
                // step reads introAmount then, not now.
                Invoke(nameof(UpdateHorsePursuitIntro), 1f);
                break;
            case RunnerGameManager.TypeOfRunner.JeannetRunner:
                introAmount++;
                switch (cinematicType)
                {
                    case CinematicType.Intro:
                        Invoke(nameof(UpdateRunnerPursuitIntro), 1f);
                        break;
                    case CinematicType.Final:
                        Invoke(nameof(UpdateRunnerPursuitFinal), 1f);
                        break;

                }
                break;
            case RunnerGameManager.TypeOfRunner.Chapter1Horse:
                break;
        }
    }
}
