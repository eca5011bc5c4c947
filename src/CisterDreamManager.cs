/*
 * Runs a two-stage dream sequence built from two timelines. The intro timeline plays first. When
 * it completes, a fade swaps to the final timeline, and when that one completes the progress is
 * saved and another scene is loaded. Pause, resume and completion calls come in through the public
 * methods, which pick the director from currentProcess. Each pause also shows the next action
 * button through the UI manager, using cisterProcess as a running index that is reset between
 * stages. Awake has to run before any of these calls, because it sets up the intro stage and its
 * button canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

public class CisterDreamManager : MonoBehaviour
{
    [Header("Current State")]
    [SerializeField]
    private DreamTimelineProcess currentProcess;

    [Header("Timelines")]
    [SerializeField]
    private PlayableDirector timelineIntroDirector;
    [SerializeField]
    private PlayableDirector timelineFinalDirector;

    [Header("Settings")]
    [SerializeField]
    private float timeToReaction;

    [Header("Main Components")]
    [SerializeField]
    private DreamUIManager uiManager;

    [Header("Characters Interact")]
    [SerializeField]
    private GameObject[] charactersToInteract;

    private SaveManager saveManager;
    /// <summary>
    /// Index of the button shown at the next pause. It is advanced after each pause and reset to 0
    /// when the intro completes.
    /// </summary>
    private int cisterProcess; 

    /// <summary>
    /// Cast to int for the UI: None is 0, OnlyJeanne is 1 and RescuePeople is 2.
    /// </summary>
    enum DreamTimelineProcess
    {
        None,
        OnlyJeanne,
        RescuePeople
    }

    private void Awake()
    {
        saveManager = new SaveManager();
        // Only the intro director's object starts active; FadeTransition switches the two later.
        timelineFinalDirector.gameObject.SetActive(false);
        timelineIntroDirector.gameObject.SetActive(true);

        currentProcess = DreamTimelineProcess.OnlyJeanne;
        // Enables the first action canvas (process 1) with every button hidden, because disableAll
        // is true and button 0 is not shown.
        uiManager.SetActionButton(1, 0, true);
        Cursor.visible = true;
    }



    /// <summary>
    /// Pauses the current stage's director, then shows the button at index cisterProcess and
    /// advances the index. The first pause of a stage therefore shows button 0, the second shows
    /// button 1, and so on.
    /// </summary>
    public void PauseTimeline(int timelineId)
    {
        switch (currentProcess)
        {
            case DreamTimelineProcess.OnlyJeanne:
                timelineIntroDirector.Pause();
                break;
            case DreamTimelineProcess.RescuePeople:
                timelineFinalDirector.Pause();
                print("Pausoooo");
                break;
        }
        
        uiManager.SetActionButton((int)currentProcess, cisterProcess, false);
        cisterProcess++;
    }

    /// <summary>
    /// The current stage alone picks which director resumes.
    /// </summary>
    public void PressInteractionButton(int timelineId)
    {
        switch (currentProcess)
        {
            case DreamTimelineProcess.OnlyJeanne:
                timelineIntroDirector.Play();
                break;
            case DreamTimelineProcess.RescuePeople:
                timelineFinalDirector.Play();
                break;
        }
    }

    public void OnCompleteTimeline(int timelineId)
    {
        switch (currentProcess)
        {
            case DreamTimelineProcess.OnlyJeanne:
                // Resetting here makes the first pause of the final timeline show button 0 of the
                // second canvas.
                cisterProcess = 0;
                StartCoroutine(FadeTransition());
                break;
            case DreamTimelineProcess.RescuePeople:                
                StartCoroutine(ChangeSceneTime());
                break;
        }
    }

    /// <summary>
    /// Plays the fade, waits 1 s, shows the saving canvas for 3 s, and writes the chapter and
    /// progress state before the 3 s wait and the scene load.
    /// </summary>
    private IEnumerator ChangeSceneTime()
    {
        uiManager.SetFade(true);
        yield return new WaitForSeconds(1);
        GameObject canvasSaving = Resources.Load<GameObject>($"Common/UI/CanvasSaving");
        UIFactory.SetUI(canvasSaving, transform).SetLifeTime(3, false, null);
        saveManager.SaveChapter3Process((int)C3_Process.ExitCisterDream);
        saveManager.SaveProgress((int)ProgressState.ChangeScene);
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("C3_4");
    }

    /// <summary>
    /// Waits 2 s after the fade-in, then starts the fade-out. The stage is switched before the
    /// final timeline plays, so its pauses reach timelineFinalDirector.
    /// </summary>
    private IEnumerator FadeTransition()
    {
        uiManager.SetFade(true);
        yield return new WaitForSeconds(2);
        uiManager.SetFade(false, 10, true);
        currentProcess = DreamTimelineProcess.RescuePeople;
        timelineIntroDirector.gameObject.SetActive(false);
        timelineFinalDirector.gameObject.SetActive(true);
        timelineFinalDirector.Play();
        // Switches to the second action canvas with all buttons hidden.
        uiManager.SetActionButton(2, 0, true);
    }
}
