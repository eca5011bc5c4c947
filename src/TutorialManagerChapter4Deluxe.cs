/*
 * Runs the chapter 4 tutorial as a step machine: currentSection picks one of the Tutorial*
 * methods, and tutorialStep, cast to that section's step enum, picks which case runs. Initialized
 * stores the scene managers, hides the task UI and runs the current step. From then on, cinematic
 * callbacks, door entries, avatar work and avatar conversations call AdvanceTutorial, which bumps
 * tutorialStep and schedules the section method again by name. When a section reaches Complete,
 * CompleteTutorialSection resets the step and waits for a door entry before ChangeTutorialSection
 * moves Sick to Orphans to Homeless to Recruit. Finishing Recruit schedules TutorialFinish, which
 * hides the guide and deactivates this object.
 */
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;
using static PlacesInsideManager;

/// <summary>
/// guide, cinematic and CompleteTutorial come from TutorialBase. Initialized dereferences guide and
/// cinematic directly, so they have to be assigned before it is called.
/// </summary>
public class TutorialManagerChapter4Deluxe : TutorialBase
{
    [Header("Current state")]
    [Tooltip("Tutorial en ejecución actualmente")]
    [SerializeField] Sections currentSection;
    [Tooltip("Paso actual del tutorial")]
    [SerializeField] int tutorialStep;

    [Header("Cinematics")]
    [Tooltip("Componente que hace que el guia muestre un icono en la cinemática")]
    [SerializeField] private SpriteIndicatorComponent guideIndicatorShowingPlace;

    /// <summary>
    /// Raised with true when a cinematic step begins and with false when the matching StartTask
    /// step hands control back. Recruit raises true in Config and false in StartTask.
    /// </summary>
    public UnityAction<bool> CinematicTime;

    /// <summary>
    /// Set only by Initialized. The step methods dereference these without checks, so Initialized
    /// has to run before any step.
    /// </summary>
    CamerasManager cameras;
    RoomManager rooms;
    AvatarManager avatars;
    /// <summary>
    /// Captured once from avatars.CurrentPlayerSelected in Initialized and not reassigned here.
    /// Every warp, flip and canMove change goes through it.
    /// </summary>
    PlayerController player;
    DoorsManagerDeluxe doors;
    CitizenPoolController citizenPoolController;
    PlacesInsideManager places;
    #region Section references

    /// <summary>
    /// Order matters through ChangeTutorialSection, which steps Sick to Orphans to Homeless to
    /// Recruit. Complete is set when Recruit finishes and has no step method of its own.
    /// </summary>
    public enum Sections
    {
        Sick,
        Orphans,
        Homeless,
        Recruit,
        Food,
        Complete
    }
    /// <summary>
    /// Steps are reached one at a time through AdvanceTutorial. Orphans and Homeless use the same
    /// six-step shape with their own positions and cues.
    /// </summary>
    enum SickTutorial
    {
        Config,
        Cinematic,
        StartTask,
        WaitForCitizen,
        EnterToRoom,
        Complete
    }
    enum OrphansTutorial
    {
        Config,
        Cinematic,
        StartTask,
        WaitForCitizen,
        EnterToRoom,
        Complete
    }
    enum HomelessTutorial
    {
        Config,
        Cinematic,
        StartTask,
        WaitForCitizen,
        EnterToRoom,
        Complete
    }
    /// <summary>
    /// This section has no citizen or door steps. A scripted camera pan and the end of an avatar
    /// conversation drive it instead.
    /// </summary>
    enum RecruitTutorial
    {
        Config,
        Cinematic,
        StartTask,
        GuideMovement,
        Complete
    }
    /// <summary>
    /// A four-step variant with no task panels or door waits.
    /// </summary>
    enum FoodTutorial
    {
        Config,
        Cinematic,
        StartTask,
        Complete
    }
    #endregion

    /// <summary>
    /// Entry point that receives the scene managers. It subscribes OnPlayerWork for the rest of the
    /// tutorial; the subscription is removed only in TutorialFinish. It then prepares the guide,
    /// selects cinematic 0, hides the five chapter UI sections, and runs the step already stored in
    /// tutorialStep for currentSection.
    /// </summary>
    public void Initialized(CamerasManager cameras, RoomManager rooms,AvatarManager avatars ,CitizenPoolController citizenPoolController, DoorsManagerDeluxe doors,PlacesInsideManager places)
    {
        this.cameras = cameras;
        this.rooms = rooms;
        this.doors = doors;
        this.player = avatars.CurrentPlayerSelected;
        this.avatars = avatars;
        avatars.AvatarWorking += OnPlayerWork;
        this.citizenPoolController = citizenPoolController;
        this.places = places;
        this.guide.SetActiveGuide(true);
        // player has to be assigned first, because the guide is initialized with the player's
        // agent movement component.
        this.guide.Initialized(player.GetPlayersComponents().playerAgentMovement);
        this.cinematic.SetCurrentCinematic(0);
        // Hides all three task panels plus Clock and Life. The StartTask steps turn back on only
        // the panels reached so far.
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, false));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, false));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, false));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, false));
        UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, false));
        // Food and Complete start nothing here, so the tutorial stays idle until something calls
        // AdvanceTutorial.
        switch(currentSection)
        {
            case Sections.Sick:
                TutorialSick();
                break;
            case Sections.Orphans:
                TutorialOrphans();
                break;
            case Sections.Homeless:
                TutorialHomeless();
                break;
            case Sections.Recruit:
                TutorialRecruit();
                break;
            case Sections.Food:
                break;
        }
    }

    #region Specific Tutorials
    /// <summary>
    /// Runs one Sick step per call. Config advances at once. Cinematic plays the scene, and its
    /// completion callback advances. StartTask returns control to the player. WaitForCitizen
    /// advances on the next door entry. The moves into EnterToRoom and Complete come from other
    /// AdvanceTutorial callers, such as OnPlayerWork.
    /// </summary>
    void TutorialSick()
    {
        SickTutorial currentStep = (SickTutorial)(tutorialStep);
        print("Tutorial sick " + currentStep);
        switch (currentStep)
        {
            case SickTutorial.Config:
                // The next step is scheduled through Invoke rather than called directly, even with
                // a zero delay.
                AdvanceTutorial(0);
                break;
            case SickTutorial.Cinematic:
                // The main cameras are switched off while the player is made movable, warped and
                // turned, so the cinematic camera covers the setup. Play receives
                // OnCompleteCinematic, which advances to StartTask when the cinematic ends, and
                // ActionEvent feeds OnActionEvent with the cues raised during playback.
                CinematicTime?.Invoke(true);
                player.GetPlayersComponents().playerAgentMovement.canMove = true;
                cinematic.SetCinematicPosition(new Vector3(51.65f, 1.04f, 0));
                cinematic.SetActiveCinematic(true);
                cinematic.currentCinematic.Play(OnCompleteCinematic);
                cinematic.currentCinematic.ActionEvent += OnActionEvent;
                cameras.SetActiveCamera(false);
                player.GetPlayersComponents().playerAgentMovement.WarpNewPosition(new Vector3(49.8f, 0, 0));
                // Read from the player's transform after the warp and shifted 2 units along +x, so
                // LookAt turns the player toward +x.
                Vector3 playerNewLook = player.transform.position;
                playerNewLook.x += 2;
                player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                // Spawns the sick citizen at a fixed point in the scene.
                citizenPoolController.Citizen(CitizenType.Sick, new Vector3(42.5f, 2.8f, 6.4f));
                break;
            case SickTutorial.StartTask:
                // Shows the Sick task panel and the Life panel again, then moves the guide on and
                // restores the main cameras.
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, true));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, true));
                guide.AdvancePosition(new Vector3(56.45f, 0, 0));
                guide.WaitForPlayer(false);
                cameras.SetActiveCamera(true);
                cinematic.SetActiveCinematic(false);
                CinematicTime?.Invoke(false);
                break;
            case SickTutorial.WaitForCitizen:
                // Subscribes to door entries. OnAnyDoorIn unsubscribes on the first entry, so one
                // door event advances exactly one step.
                guide.StartMovement(11);
                doors.AnyDoorIn += OnAnyDoorIn;
                break;
            case SickTutorial.EnterToRoom:
                // The guide waits for the player again, returns to position 0 and starts movement
                // 8. The FeedSick_0 place action is fired.
                guide.WaitForPlayer(true);
                guide.AdvancePosition(0);
                guide.StartMovement(8);
                places.FireAction(PlaceInsideAction.FeedSick_0);
                break;
            case SickTutorial.Complete:
                // CompleteTutorialSection resets the step and waits for a door entry to start the
                // Orphans section.
                guide.StartMovement(1);
                CompleteTutorialSection();
                break;
        }
    }
    /// <summary>
    /// Same step flow as TutorialSick, with orphan positions, cues and guide indices. Config hides
    /// all UI again and waits 2 seconds before the cinematic starts.
    /// </summary>
    void TutorialOrphans()
    {
        OrphansTutorial currentStep = (OrphansTutorial)(tutorialStep);
        print("orphans orphans " + currentStep);
        switch (currentStep)
        {
            case OrphansTutorial.Config:
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, false));
                AdvanceTutorial(2);
                break;
            case OrphansTutorial.Cinematic:
                CinematicTime?.Invoke(true);
                player.GetPlayersComponents().playerAgentMovement.canMove = true;
                cinematic.SetCinematicPosition(new Vector3(-108, 1.04f, 0));
                cinematic.SetActiveCinematic(true);
                cinematic.currentCinematic.Play(OnCompleteCinematic);
                cinematic.currentCinematic.ActionEvent += OnActionEvent;
                cameras.SetActiveCamera(false);
                player.GetPlayersComponents().playerAgentMovement.WarpNewPosition(new Vector3(-109.8f, 0, 0));
                Vector3 playerNewLook = player.transform.position;
                playerNewLook.x += 2;
                player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                citizenPoolController.Citizen(CitizenType.Orphan, new Vector3(-117.1f, 2.8f, 6.4f));
                break;
            case OrphansTutorial.StartTask:
                // The Sick panel is shown again alongside the Orphan panel. Life is not turned
                // back on in this step.
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, true));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, true));
                guide.WaitForPlayer(false);
                guide.AdvancePosition(new Vector3(-103.1f, 0, 0));
                cameras.SetActiveCamera(true);
                cinematic.SetActiveCinematic(false);
                CinematicTime?.Invoke(false);
                break;
            case OrphansTutorial.WaitForCitizen:
                // Guide indices shift per section: waiting uses movement 11, 12 and 13, entering
                // uses 8, 9 and 10, completion uses 1, 3 and 5, and AdvancePosition uses 0, 2 and
                // 4 for Sick, Orphans and Homeless.
                guide.StartMovement(12);
                doors.AnyDoorIn += OnAnyDoorIn;
                break;
            case OrphansTutorial.EnterToRoom:
                guide.WaitForPlayer(true);
                guide.AdvancePosition(2);
                guide.StartMovement(9);
                places.FireAction(PlaceInsideAction.FeedOrphan);
                break;
            case OrphansTutorial.Complete:
                guide.StartMovement(3);
                CompleteTutorialSection();
                break;
        }
    }
    /// <summary>
    /// Same flow on the level at y = 200. Neither StartTask nor EnterToRoom calls
    /// guide.WaitForPlayer here, so the guide keeps the waiting mode set before; after Orphans that
    /// is true.
    /// </summary>
    void TutorialHomeless()
    {
        HomelessTutorial currentStep = (HomelessTutorial)(tutorialStep);
        switch (currentStep)
        {
            case HomelessTutorial.Config:
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, false));
                AdvanceTutorial(2);
                break;
            case HomelessTutorial.Cinematic:
                CinematicTime?.Invoke(true);
                player.GetPlayersComponents().playerAgentMovement.canMove = true;
                // The cinematic, warp and citizen positions all sit around y = 200, where the
                // player is moved for this section.
                cinematic.SetCinematicPosition(new Vector3(-43.4f, 200.92f, 0));
                cinematic.SetActiveCinematic(true);
                cinematic.currentCinematic.Play(OnCompleteCinematic);
                cinematic.currentCinematic.ActionEvent += OnActionEvent;
                cameras.SetActiveCamera(false);
                player.GetPlayersComponents().playerAgentMovement.WarpNewPosition(new Vector3(-42.38f, 200, 0));
                Vector3 playerNewLook = player.transform.position;
                playerNewLook.x += 2;
                player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                citizenPoolController.Citizen(CitizenType.Homeless, new Vector3(-49.68f, 202.8f, 6.4f));
                break;
            case HomelessTutorial.StartTask:

                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, true));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, true));
                // All three task panels are shown from this step on.
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, true));

                guide.AdvancePosition(new Vector3(-35.68f, 200f, 0));
                cameras.SetActiveCamera(true);
                cinematic.SetActiveCinematic(false);
                CinematicTime?.Invoke(false);

                break;
            case HomelessTutorial.WaitForCitizen:
                guide.StartMovement(13);
                doors.AnyDoorIn += OnAnyDoorIn;
                break;
            case HomelessTutorial.EnterToRoom:
                guide.AdvancePosition(4);
                guide.StartMovement(10);
                places.FireAction(PlaceInsideAction.FeedHomeless);
                break;
            case HomelessTutorial.Complete:
                guide.StartMovement(5);              
                CompleteTutorialSection();
                break;
        }
    }
    /// <summary>
    /// Uses no cinematic asset. Config places avatar 1 and pre-positions the guide. Cinematic warps
    /// the player and starts a scripted camera pan after 2 seconds, and the pan's completion
    /// advances to StartTask 1 second later. StartTask restores the cameras and listens for a
    /// conversation to end. GuideMovement runs 1 second after StartTask, and OnPlayerInteract
    /// advances to Complete.
    /// </summary>
    void TutorialRecruit()
    {
        RecruitTutorial currentStep = (RecruitTutorial)(tutorialStep);
        print("Paso " + currentStep);
        switch (currentStep)
        {
            case RecruitTutorial.Config:
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, false));
                // Places avatar 1 and sets CinematicTime to true before the 2-second wait.
                // StartTask is what sends false.
                avatars.PutAvatarInScene(1);
                CinematicTime?.Invoke(true);
                player.GetPlayersComponents().playerAgentMovement.canMove = true;
                guide.AdvancePosition(6);
                AdvanceTutorial(2);
                break;
            case RecruitTutorial.Cinematic:
                // The warp point matches the originPoint in CameraTransition, so the pan starts
                // where the player stands.
                player.GetPlayersComponents().playerAgentMovement.WarpNewPosition(new Vector3(-150, 0, 0));
                Vector3 playerNewLook = player.transform.position;
                playerNewLook.x += 2;
                player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                // Named Invoke. After 2 seconds, CameraTransition reads currentSection, which is
                // still Recruit.
                Invoke("CameraTransition", 2);
                break;
            case RecruitTutorial.StartTask:

                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, true));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, true));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, true));

                // Harbour room 7 is the same room CameraTransition moves to, so the camera stays
                // on it while the player is followed. The target is set before ActivateAllCameras
                // turns off the rooms the player is not in.
                ChangeCameraTarget(player.transform, Places.Harbour, 7);
                rooms.ActivateAllCameras();
                CinematicTime?.Invoke(false);
                
                // Removed again by OnPlayerInteract once a conversation ends.
                avatars.InteractionWithAvatar += OnPlayerInteract;
                // Advances on its own, so GuideMovement runs 1 second later without waiting for
                // player input.
                AdvanceTutorial(1);
                break;

            case RecruitTutorial.GuideMovement:
                guide.StartMovement(7);
                break;
            case RecruitTutorial.Complete:           
                // For Recruit this marks the whole tutorial Complete and schedules TutorialFinish.
                CompleteTutorialSection();

                break;
        }
    }
    /// <summary>
    /// Reuses the Homeless cinematic position, player warp and homeless citizen spawn, and turns on
    /// no task panels. Config advances with no delay.
    /// </summary>
    void TutorialFood()
    {
        FoodTutorial currentStep = (FoodTutorial)(tutorialStep);
        switch (currentStep)
        {
            case FoodTutorial.Config:
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.SickTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.OrphanTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.homelessTask, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Clock, false));
                UIManagerChapter4.Update?.Invoke(UIManagerChapter4.Action.SetActiveSection, new DataWrapper(UIManagerChapter4.Section.Life, false));
                AdvanceTutorial(0);
                break;

            case FoodTutorial.Cinematic:
                CinematicTime?.Invoke(true);
                player.GetPlayersComponents().playerAgentMovement.canMove = true;
                cinematic.SetCinematicPosition(new Vector3(-43.4f, 200.92f, 0));
                cinematic.SetActiveCinematic(true);
                cinematic.currentCinematic.Play(OnCompleteCinematic);
                cinematic.currentCinematic.ActionEvent += OnActionEvent;
                cameras.SetActiveCamera(false);
                player.GetPlayersComponents().playerAgentMovement.WarpNewPosition(new Vector3(-42.38f, 200, 0));
                Vector3 playerNewLook = player.transform.position;
                playerNewLook.x += 2;
                player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                citizenPoolController.Citizen(CitizenType.Homeless, new Vector3(-49.68f, 202.8f, 6.4f));
                break;
            case FoodTutorial.StartTask:
                cameras.SetActiveCamera(true);
                cinematic.SetActiveCinematic(true);
                CinematicTime?.Invoke(false);
                break;
            case FoodTutorial.Complete:
                cinematic.SetActiveCinematic(true);
                CompleteTutorialSection();
                break;
        }
    }
    #endregion
    /// <summary>
    /// Points the main camera at target through the room camera of the given place and id, passing
    /// a (0, 5, 0) offset and the value 4. When time is given, CameraBackToNormal is invoked by
    /// name after that many seconds. The call in Recruit StartTask passes no time, so the new
    /// target stays.
    /// </summary>
    private void ChangeCameraTarget(Transform target, Places currentPlace, int harbourId, float? time = null)
    {
        cameras.SetCameraTarget(rooms.GetCustomRoom(currentPlace, harbourId).myCamera.transform, target, new Vector3(0, 5, 0), 4);
        if (time != null)
            Invoke("CameraBackToNormal", (float)time);
    }
    /// <summary>
    /// Only the Recruit case does anything; every other section makes this a no-op. It builds a
    /// transition onto harbour room 7's virtual camera, turns off all room cameras, retargets the
    /// main camera, and pans it from x = -150 to x = -187. OnCompleteRoomCameraTransition advances
    /// the tutorial once the pan ends.
    /// </summary>
    void CameraTransition()
    {
        switch (currentSection)
        {
            case Sections.Sick:
                break;
            case Sections.Orphans:
                break;
            case Sections.Homeless:
                break;
            case Sections.Recruit:
                RoomController targetRoom = rooms.GetCustomRoom(Places.Harbour, 7);
                CameraTransitionSettings recruitRoomTransitionCamera = new CameraTransitionSettings();
                // Takes the first CinemachineVirtualCamera on or under the room's camera object.
                // The transition drives that camera.
                recruitRoomTransitionCamera.cameraToInteract = targetRoom.myCamera.GetComponentInChildren<CinemachineVirtualCamera>();
                recruitRoomTransitionCamera.CallbackOnComplete = OnCompleteRoomCameraTransition;
                // Room cameras stay off until Recruit StartTask calls ActivateAllCameras.
                rooms.DesactivateAllCameras();
                cameras.SetCameraTarget(targetRoom.myCamera.transform, cameras.targetObject, 4.5f);

                // The pan covers 37 units in 5 seconds, an average of 7.4 units per second.
                recruitRoomTransitionCamera.originPoint = new Vector3(-150, 0, 0);
                recruitRoomTransitionCamera.destinyPoint = new Vector3(-187, 0, 0);
                recruitRoomTransitionCamera.transitionTime = 5f;
                cameras.SetCameraTransition(recruitRoomTransitionCamera);
                break;
            case Sections.Food:
                break;
        }
    }
    /// <summary>
    /// Waits one second, then runs Recruit StartTask.
    /// </summary>
    void OnCompleteRoomCameraTransition()
    {
        AdvanceTutorial(1f);
    }
    /// <summary>
    /// Handles numbered cues raised by the playing cinematic. Cues 0 and 3 show the guide's icon
    /// and play a request or show-place sound plus the section's speech. Cues 1 and 2 turn the
    /// player left or right. Recruit, Food and any other id are ignored.
    /// </summary>
    void OnActionEvent(int id)
    {
        // Read once before the switch. Cues 1 and 2 move the look target 2 units along x; for
        // example, with the player at x = 49.8, cue 1 looks at x = 47.8.
        Vector3 playerNewLook = player.transform.position;
        switch (currentSection)
        {
            case Sections.Sick:
                switch (id)
                {   
                    case 0:
                        guideIndicatorShowingPlace.Show(0);
                        SoundManager.PlaySoundByName("UI_GuideRequest");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Sick1");
                        break;
                    case 1:
                        playerNewLook.x -= 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 2:
                        playerNewLook.x += 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 3:
                        guideIndicatorShowingPlace.Show(1);
                        SoundManager.PlaySoundByName("UI_GuideShowPlace");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Sick2");
                        break;
                }
                break;
            case Sections.Orphans:
                switch (id)
                {
                    case 0:
                        guideIndicatorShowingPlace.Show(2);
                        SoundManager.PlaySoundByName("UI_GuideRequest");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Orphans1");
                        break;
                    case 1:
                        playerNewLook.x -= 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 2:
                        playerNewLook.x += 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 3:
                        guideIndicatorShowingPlace.Show(3);
                        SoundManager.PlaySoundByName("UI_GuideShowPlace");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Orphans2");
                        break;
                }
                break;
            case Sections.Homeless:
                switch (id)
                {
                    case 0:
                        guideIndicatorShowingPlace.Show(4);
                        SoundManager.PlaySoundByName("UI_GuideRequest");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Homeless1");
                        break;
                    case 1:
                        playerNewLook.x -= 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 2:
                        playerNewLook.x += 2;
                        player.GetPlayersComponents().playerFlip.LookAt(playerNewLook);
                        break;
                    case 3:
                        guideIndicatorShowingPlace.Show(5);
                        SoundManager.PlaySoundByName("UI_GuideShowPlace");
                        SoundManager.PlaySoundByName("Effect_Speech_Tutorial_Homeless2");
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// Passed to Play in every cinematic step. It advances into StartTask with no delay.
    /// </summary>
    void OnCompleteCinematic()
    {
        AdvanceTutorial();
    }
    /// <summary>
    /// Listens from Initialized until TutorialFinish, whatever the section or step. Only workState
    /// 1 advances; any other value is ignored.
    /// </summary>
    void OnPlayerWork(int workState)
    {
        if (workState == 1)
            AdvanceTutorial();
    }
    /// <summary>
    /// Only the end of a conversation (false) counts. The handler unsubscribes first, so one
    /// conversation advances one step, 1 second later.
    /// </summary>
    void OnPlayerInteract(bool isTalking)
    {
        if (isTalking == false)
        {
            avatars.InteractionWithAvatar -= OnPlayerInteract;
            AdvanceTutorial(1);
        }
    }
    /// <summary>
    /// Central step advance. While this object is inactive it returns without touching
    /// tutorialStep, so events arriving after TutorialFinish do nothing. Otherwise it increments
    /// the step at once, but the section method runs through a named Invoke after delay seconds and
    /// reads tutorialStep only when it runs. Two advances within one delay therefore both run the
    /// later step. Example: in Recruit StartTask, step 2 becomes 3, and GuideMovement runs 1 second
    /// later.
    /// </summary>
    public void AdvanceTutorial(float delay = 0)
    {
        if (gameObject.activeInHierarchy == false)
            return;

        tutorialStep++;
        string methodToInvoke = "";
        // These strings have to match the method names exactly, because Invoke resolves the method
        // by name. Food and Complete choose no method here.
        switch (currentSection)
        {
            case Sections.Sick:
                methodToInvoke = "TutorialSick";
                break;
            case Sections.Orphans:
                methodToInvoke = "TutorialOrphans";
                break;
            case Sections.Homeless:
                methodToInvoke = "TutorialHomeless";
                break;
            case Sections.Recruit:
                methodToInvoke = "TutorialRecruit";
                break;
            case Sections.Food:
                break;
        }
        Invoke(methodToInvoke, delay);
    }
    /// <summary>
    /// Unsubscribes before advancing, so only the first door entry after WaitForCitizen counts.
    /// Which room was entered is not checked.
    /// </summary>
    void OnAnyDoorIn(Room isRoom)
    {
        doors.AnyDoorIn -= OnAnyDoorIn;
        print("Coño de la madre");
        AdvanceTutorial();
    }
    /// <summary>
    /// Same one-shot pattern. The first door entry after a section completes switches to the next
    /// section.
    /// </summary>
    void OnAnyDoorInToChangeSection(Room isRoom)
    {
        doors.AnyDoorIn -= OnAnyDoorInToChangeSection;
        ChangeTutorialSection();
    }
    /// <summary>
    /// Resets the step to 0 for the next section. Sick, Orphans and Homeless wait for the next door
    /// entry before switching sections. Recruit sets currentSection to Complete and schedules
    /// TutorialFinish after 2 seconds.
    /// </summary>
    void CompleteTutorialSection()
    {
        tutorialStep = 0;

        switch (currentSection)
        {
            case Sections.Sick:
                doors.AnyDoorIn += OnAnyDoorInToChangeSection;
                break;

            case Sections.Orphans:
                doors.AnyDoorIn += OnAnyDoorInToChangeSection;
                break;

            case Sections.Homeless:
                doors.AnyDoorIn += OnAnyDoorInToChangeSection;
                break;

            case Sections.Recruit:
                currentSection = Sections.Complete;
                Invoke("TutorialFinish", 2f);
                break;
            case Sections.Food:
                break;
        }
    }
    /// <summary>
    /// Calls the next section method directly rather than through AdvanceTutorial, so that section
    /// starts at Config (step 0) immediately, and its Config then advances after 2 seconds. Recruit
    /// and later sections have no case here.
    /// </summary>
    void ChangeTutorialSection()
    {
        tutorialStep = 0;
        switch (currentSection)
        {
            case Sections.Sick:
                print("Cambió de sección");
                currentSection = Sections.Orphans;
                TutorialOrphans();
                break;
            case Sections.Orphans:
                currentSection = Sections.Homeless;
                TutorialHomeless();
                break;

            case Sections.Homeless:
                currentSection = Sections.Recruit;
                TutorialRecruit();
                break;
        }
    }
    /// <summary>
    /// Hides the guide, drops the OnPlayerWork subscription, restores movement and reports
    /// completion through CompleteTutorial, then deactivates this object. Once the object is
    /// inactive, AdvanceTutorial returns early.
    /// </summary>
    void TutorialFinish()
    {
        this.guide.gameObject.SetActive(false);
        avatars.AvatarWorking -= OnPlayerWork;
        player.GetPlayersComponents().playerAgentMovement.canMove = true;

        CompleteTutorial();
        this.gameObject.SetActive(false);
    }
}
