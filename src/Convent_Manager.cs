/*
 * Runs a convent chapter's day cycle. On start it loads a day index, either saved or from a
 * testing field, and seeds the health and spirituality bars from that day's checkpoint. It then
 * wires the player, input, door, room and work managers together and subscribes to their events.
 * From then on, events drive everything: works_Manager.endDaySection steps through morning,
 * midday, sunset and night, loading each part's work pack and clock time, while endWork changes
 * the bars and checks for a win or a loss. Each day ends by running SetEndDayTransition twice,
 * once before the wake-up cinematic and once after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.SceneManagement;

public class Convent_Manager : MonoBehaviour
{
    [Header ("Current State")]
    [SerializeField] int actualDay;
    /// <summary>
    /// Names the part of the day that the next OnEndDaySection(false) call will load, not the one
    /// being played; each switch case moves it on to the following part.
    /// </summary>
    [SerializeField] DayTimes timeDay;
    [Header ("References")]
    [SerializeField] PlayerAgentMovement playerMove;
    [SerializeField] Player_Works player_Works;
    [SerializeField] MyCharacterController player_myCharacter;
    [SerializeField] Hud_View hud;
    [SerializeField] Clock clock;
    [SerializeField] InventoryConvent inventory;
    [SerializeField] PoolPositions poolPos;
    [SerializeField] Transform posSpawn;
    [SerializeField] SetEffects managersEffects;
    [SerializeField] Camera UICamera;
    [SerializeField] Convent_Tutorial conventTutorial;
    [SerializeField] NunReciever nun;
    [Header ("Managers")]
    [SerializeField] MouseInputManager inputManager;
    [SerializeField] DoorManager doorManager;
    [SerializeField] Works_Manager works_Manager;
    [SerializeField] RoomManager roomManager;
    [SerializeField] ManagerWorksLocations worksLocationManager;
    [Header ("Cinematics")]
    [SerializeField] GameObject changeDayCinematic;
    [SerializeField] CinemachineVirtualCamera roomVirtualCamera;
    [Header ("Configuration Gameplay")]
    [SerializeField] Day[] days;
    [SerializeField] CheckPointsConvent[] checkPoints;
    [Header ("Bars")]
    [SerializeField] float health;
    float amountHealth;
    [SerializeField] float spirituality;
    float amountSpirituality;
    [Header("Testing")]
    [SerializeField] bool disableSaveAndLoad;
    [SerializeField] int testingDay;

    /// <summary>
    /// Null before the first half of SetEndDayTransition and again after its second half; that null
    /// check is how the coroutine picks which half to run.
    /// </summary>
    CinematicFinished currentChangeDayCinematic;
    SaveManager saveManager;
    PauseScreen currentPauseScreen;
    int maxNumDay;
    /// <summary>
    /// Set once a win or loss fires, so later endWork events neither change the bars nor start
    /// another scene load.
    /// </summary>
    bool isGameOver;

    void Start()
    {
        isGameOver = false;
        saveManager = new SaveManager();
        if(!disableSaveAndLoad) actualDay = saveManager.LoadChapter3Day();
        else actualDay = testingDay;
        amountSpirituality = checkPoints[actualDay].Spirituality;
        amountHealth = checkPoints[actualDay].Health;
        print("Cantidad de vida que me entrega es de " + checkPoints[actualDay].Health);
        maxNumDay = days.Length;

        #region Cosas que se quedan entre dia y dia
        // playerMove is initialized before it is passed to doorManager, player_Works,
        // inputManager, works_Manager and roomManager.
        playerMove.Initialized(0, 0);
        doorManager.Initilized(playerMove);
        player_Works.Initialize(player_myCharacter, inventory, playerMove);
        inputManager.Initialized(playerMove);
        
        works_Manager.Initialize(poolPos, player_Works, clock, playerMove);
        PlayerConfiguration playerConfiguration = new PlayerConfiguration();
        playerMove.UpdateChapter2Section(playerConfiguration, JeanneChapter2States.JeanneState.Normal);
        hud.Inicialize(amountSpirituality, spirituality, amountHealth, health, inventory, managersEffects);
        inputManager.PressingElement += OnPressElement;
        works_Manager.endWork += OnEndWork;
        works_Manager.endDaySection += OnEndDaySection;
        worksLocationManager.SetDay(actualDay);
        #endregion
        
        #region RoomSystem
        doorManager.CrossDoor += ChangeRoom;
        roomManager.Initialized(playerMove);
        roomManager.EnterRoom += OnEnterRoom;

        #endregion
        // Passing true starts the scene with the end-of-day transition, so even the first day
        // opens with the sleep-and-wake sequence before any work pack is loaded.
        OnEndDaySection(true);
    }

    void Update()
    {

    }

    /// <summary>
    /// Success adds amoun to spirituality and checks only the win; failure removes twice amoun from
    /// health and checks only the loss. For example, a failed work worth 5 removes 10 health.
    /// </summary>
    void OnEndWork(float amoun, bool isSuccesful)
    {
        Debug.Log("Entra por que completo todo!");
        if(!isGameOver)
        {
            if(isSuccesful)
            {
                amountSpirituality += amoun;
                hud.SetSpiritSlider(amountSpirituality, spirituality);
                EvaluationWin();
            }
            else
            {
                amountHealth -= amoun * 2f;
                hud.UpdateHealth(amountHealth, health);
                EvaluationLose();
            }
        }
    }

    /// <summary>
    /// Attached per day in SetEndDayTransition or OnEndTutorial, so it runs when that day's tasks
    /// are all complete.
    /// </summary>
    void OnCompleteAllWorks()
    {
        print("Esntro por aca");
        clock.SetSpeedClock(1f);
    }

    void OnPressElement(Transform pressedElement)
    {
        // Only elements tagged PopUp are handled, and the Works_Interactable must sit on the
        // element's grandparent, two levels up.
        if(pressedElement.tag == "PopUp" && pressedElement.parent.parent.TryGetComponent(out Works_Interactable currentWork))
        {
            // The work's button coroutine starts first, then the player walks to the work,
            // player_Works registers it and the work is verified against the player's
            // PlayerController.
            StartCoroutine(currentWork.InteractionButtonPressed());
            playerMove.MoveTowards(currentWork.transform);
            player_Works.NewWork(currentWork);
            currentWork.VerifyWork(player_Works.GetComponent<PlayerController>());
        }
    }

    /// <summary>
    /// true starts the end-of-day transition; false loads the part named by timeDay and advances
    /// it.
    /// </summary>
    void OnEndDaySection(bool inFinalTimeDay)
    {
        if(inFinalTimeDay)
        {
            StartCoroutine(SetEndDayTransition());
        }
        else
        {
            // Once actualDay equals days.Length, no further part is loaded and only a log line is
            // written.
            if(actualDay < maxNumDay)
            {
                switch (timeDay)
                {
                    case DayTimes.Morning:
                        playerMove.WarpNewPosition(posSpawn.position);
                        works_Manager.NewPackWorks(days[actualDay].Morning.Works, false);
                        clock.SetClockHand(days[actualDay].Morning.Time);
                        timeDay = DayTimes.Midday;
                        // The index passed is the part just loaded (0 morning to 3 night), which
                        // OnPartOfDayFinish uses for sound, music and the room day time.
                        OnPartOfDayFinish(0);

                        if(!disableSaveAndLoad)
                        {
                            saveManager.SaveChapter3Day(actualDay);
                        }
                        
                        GameObject savePanel = Resources.Load<GameObject>("Common/UI/CanvasSaving");
                        UIFactory.SetUI(savePanel, transform).SetLifeTime(2);
                    break;

                    case DayTimes.Midday:
                        works_Manager.NewPackWorks(days[actualDay].Midday.Works, false);
                        clock.SetClockHand(days[actualDay].Midday.Time);
                        timeDay = DayTimes.Sunset;
                        OnPartOfDayFinish(1);
                    break;

                    case DayTimes.Sunset:
                        works_Manager.NewPackWorks(days[actualDay].Sunset.Works, false);
                        clock.SetClockHand(days[actualDay].Sunset.Time);
                        timeDay = DayTimes.Night;
                        OnPartOfDayFinish(2);
                    break;

                    case DayTimes.Night:
                        // Night is the only part whose pack is loaded with true.
                        works_Manager.NewPackWorks(days[actualDay].Night.Works, true);
                        clock.SetClockHand(days[actualDay].Night.Time);
                        timeDay = DayTimes.Morning;
                        OnPartOfDayFinish(3);
                        // The day advances as soon as the night pack loads. For example, loading
                        // day 1's night sets actualDay to 2, so the following wake-up switch takes
                        // case 2.
                        actualDay++;
                    break;
                }
            }
            else Debug.Log("no se puede continuar");
        }
    }

    /// <summary>
    /// Every call plays the hour chime. Case 0 also schedules DelayForPlayerReposition five seconds
    /// later through Invoke by method name, so renaming that method breaks the call without a
    /// compile error. Case 2 leaves the afternoon ambience playing.
    /// </summary>
    void OnPartOfDayFinish(int partOfDayToSet)
    {
        SoundManager.PlaySoundByName("UI_HourOclock");
        switch(partOfDayToSet)
        {
            case 0:        
                Invoke("DelayForPlayerReposition", 5f);
                SoundManager.PlaySoundByName("Effect_MorningRooster");
                MusicManager.PlayMusicByName("Ambience_EarlyNature", true);
                MusicManager.StopSoundByName("Ambience_NightNature");
            break;

            case 1:
                MusicManager.StopSoundByName("Ambience_EarlyNature");
                MusicManager.PlayMusicByName("Ambience_AfternoonNature", true);
                roomManager.ChangeDayTime(partOfDayToSet);
            break;

            case 2:
                roomManager.ChangeDayTime(partOfDayToSet);
            break;

            case 3:
                MusicManager.StopSoundByName("Ambience_AfternoonNature");
                MusicManager.PlayMusicByName("Ambience_NightNature", true);
                roomManager.ChangeDayTime(partOfDayToSet);
            break;
        }
    }

    void DelayForPlayerReposition()
    {
        playerMove.BackToStartedPosition(posSpawn.position);
    }

    /// <summary>
    /// First half: fade, lock input, hide the HUD, put the player to sleep at the spawn point and
    /// zoom both cameras to 4 behind cinematic bars, then after 3.5 seconds spawn the cinematic and
    /// wait for its event. Second half, started by OnCompleteWakeUpCinematic: fade back, restore
    /// the HUD, set both cameras to 6, destroy the cinematic and start the new day.
    /// </summary>
    IEnumerator SetEndDayTransition()
    {
        if(currentChangeDayCinematic == null)
        {
            managersEffects.SetFade(false, transform, 10);
            inputManager.cannotInteract = true;
            hud.SetHudCanvas(false);
            playerMove.WarpNewPosition(posSpawn.position);
            playerMove.GetComponent<PlayerController>().GetPlayersComponents().playerAnimator.SetAnimatorParameter("Sleep", true);
            roomVirtualCamera.m_Lens.OrthographicSize = 4;
            UICamera.orthographicSize = 4;
            managersEffects.CinematicBars(true, 0.75f);
            yield return new WaitForSeconds(2f);

            managersEffects.CinematicBars(false, 0.75f);
            managersEffects.SetFade(true, transform, 2);
            yield return new WaitForSeconds(1.5f);

            GameObject fadeObject = Instantiate(changeDayCinematic, Camera.main.transform);
            // A local z of 1 puts the cinematic one unit in front of the main camera it is
            // parented to.
            fadeObject.transform.localPosition = new Vector3(0,0,1);
            currentChangeDayCinematic = fadeObject.GetComponent<CinematicFinished>();
            currentChangeDayCinematic.OnCinematicFinished += OnCompleteWakeUpCinematic;
            roomVirtualCamera.m_Lens.OrthographicSize = 5.4f;
            UICamera.orthographicSize = 5.4f;
        }
        else
        {
            managersEffects.SetFade(true, transform, 2);
            yield return new WaitForSeconds(1.5f);

            hud.SetHudCanvas(true);
            roomVirtualCamera.m_Lens.OrthographicSize = 6;
            UICamera.orthographicSize = 6;
            Destroy(currentChangeDayCinematic.gameObject);
            currentChangeDayCinematic = null;
            playerMove.GetComponent<PlayerController>().GetPlayersComponents().playerAnimator.SetAnimatorParameter("Sleep", false);
            
            // Days 0, 3 and 5 start with Tutorial, which loads the morning itself and leaves
            // OnCompleteAllWorks to OnEndTutorial. Other days attach it here and load the morning
            // through OnEndDaySection(false). Each case first sets CompleteAllTasks to null, so
            // handlers from earlier days are not stacked.
            switch(actualDay)
            {
                case 0:
                Tutorial();
                works_Manager.CompleteAllTasks = null;
                conventTutorial.endTutorial += OnEndTutorial;
                break;
                
                case 1:
                works_Manager.CompleteAllTasks = null;
                works_Manager.CompleteAllTasks += OnCompleteAllWorks;
                OnEndDaySection(false);
                break;

                case 2:
                works_Manager.CompleteAllTasks = null;
                works_Manager.CompleteAllTasks += OnCompleteAllWorks;
                OnEndDaySection(false);
                break;
                
                case 3:
                works_Manager.CompleteAllTasks = null;
                Tutorial();
                conventTutorial.endTutorial += OnEndTutorial;
                break;
                
                case 4:
                works_Manager.CompleteAllTasks = null;
                works_Manager.CompleteAllTasks += OnCompleteAllWorks;
                OnEndDaySection(false);
                break;
                
                case 5:
                works_Manager.CompleteAllTasks = null;
                Tutorial();
                conventTutorial.endTutorial += OnEndTutorial;
                break;

                default:
                works_Manager.CompleteAllTasks = null;
                works_Manager.CompleteAllTasks += OnCompleteAllWorks;
                OnEndDaySection(false);
                break;
            }
            // Input stays locked for three more seconds after the new day starts.
            yield return new WaitForSeconds(3f);
            inputManager.cannotInteract = false;
        }
    }

    /// <summary>
    /// Unsubscribes before restarting the coroutine, since the second half destroys the cinematic
    /// that raised the event.
    /// </summary>
    void OnCompleteWakeUpCinematic()
    {
        currentChangeDayCinematic.OnCinematicFinished -= OnCompleteWakeUpCinematic;
        StartCoroutine(SetEndDayTransition());
    }

    /// <summary>
    /// Uses &gt;=, so reaching exactly the maximum spirituality counts as a win.
    /// </summary>
    void EvaluationWin()
    {
        if(amountSpirituality >= spirituality)
        {
            StartCoroutine(ChangeSceneTime());
            Debug.Log("Acaba");
            isGameOver = true;
        }
    }

    void EvaluationLose()
    {
        // Reaching zero health ends the chapter at the GameOver scene; the day saved that morning is
        // where it resumes.
        if(amountHealth <= 0)
        {
            StartCoroutine(ChangeSceneTime("GameOver"));
            Debug.Log("Has perdido");
            isGameOver = true;
        }
    }

    /// <summary>
    /// The fade runs for one second before saving. Only the default "C3_3" path shows the saving
    /// panel and records chapter process 4. In all, the scene loads about four seconds after the
    /// call.
    /// </summary>
    IEnumerator ChangeSceneTime(string scene = "C3_3")
    {
        managersEffects.SetFade(true, transform, 10);
        yield return new WaitForSeconds(1);
        if(scene == "C3_3")
        {
            GameObject savePanel = Resources.Load<GameObject>("Common/UI/CanvasSaving");
            UIFactory.SetUI(savePanel, transform).SetLifeTime(3);
            saveManager.SaveChapter3Process(4);
        }
        yield return new WaitForSeconds(3f);

        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// Loads the morning pack like the Morning case but advances timeDay to Midday and calls
    /// OnPartOfDayFinish(1). This skips case 0's delayed reposition, rooster and early ambience,
    /// and it saves the day without checking disableSaveAndLoad.
    /// </summary>
    void Tutorial()
    {
        hud.SetTutorialFrame(true);
        playerMove.WarpNewPosition(posSpawn.position);
        works_Manager.NewPackWorks(days[actualDay].Morning.Works, false);
        timeDay = DayTimes.Midday;
        OnPartOfDayFinish(1);
        saveManager.SaveChapter3Day(actualDay);
        GameObject savePanel = Resources.Load<GameObject>("Common/UI/CanvasSaving");
        UIFactory.SetUI(savePanel, transform).SetLifeTime(2);
        conventTutorial.StartTutorial(actualDay);
    }

    /// <summary>
    /// Unsubscribes itself, sets the clock hand to 1 and attaches OnCompleteAllWorks, which
    /// tutorial days left out at wake-up.
    /// </summary>
    void OnEndTutorial()
    {
        hud.SetTutorialFrame(false);
        conventTutorial.endTutorial -= OnEndTutorial;
        clock.SetClockHand(1);
        works_Manager.CompleteAllTasks += OnCompleteAllWorks;
    }

    #region Room Handle
    /// <summary>
    /// Only fades and plays the door sound; the room switch itself reaches this class through
    /// roomManager's EnterRoom event.
    /// </summary>
    void ChangeRoom(DoorBehaviour door)
    {
        managersEffects.SetFade(false, transform, 1f);
        SoundManager.PlaySoundByName("Door_Open");
    }

    void OnEnterRoom(RoomController currentRoom, bool firstTime, Places currentPlace)
    {
        // The UI camera copies the entered room's virtual camera size, so UI scale follows each
        // room.
        UICamera.orthographicSize = currentRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>().m_Lens.OrthographicSize;
        // The nun's basket is hidden in every place except the kitchen.
        if(currentPlace != Places.Kitchen) nun.SetNunBasket(false);
    }

    void DisableRoomsAudios()
    {
    }
    #endregion

    #region Pause Buttons
    /// <summary>
    /// The pause screen is created once while the field holds it, and its listeners are added only
    /// then. A timeScale of 0 also stalls the WaitForSeconds coroutines and the pending Invoke.
    /// </summary>
    public void PauseButton()
    {
        if(currentPauseScreen == null){
            currentPauseScreen = UIFactory.SetUI(Resources.Load<GameObject>("Common/UI/PauseScreen"),transform.parent).GetComponent<PauseScreen>();
            currentPauseScreen.GetPauseButtons(false).onClick.AddListener(ResumeButton);
            currentPauseScreen.GetPauseButtons(true).onClick.AddListener(BackToMainButton);
        }
        playerMove.StopPlayerMovement();
        Time.timeScale = 0;
    }
    
    public void ResumeButton()
    {
        if(currentPauseScreen != null) currentPauseScreen.SetLifeTime(0);
        // Movement is re-enabled here because PauseButton stopped it.
        playerMove.canMove = true;
        Time.timeScale = 1;
    }

    public void BackToMainButton()
    {
        if(currentPauseScreen != null) currentPauseScreen.SetLifeTime(0);       
        // Time.timeScale is global and persists across scene loads, so it is reset before loading
        // Main.
        Time.timeScale = 1;
        SceneManager.LoadScene("Main");
    }
    #endregion
}
