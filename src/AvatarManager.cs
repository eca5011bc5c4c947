/*
 * Keeps the roster of playable characters: each one's PlayerState, which one the user controls,
 * the matching UI buttons and the spawn points. Awake must run first: it hides every character as
 * NotAvailable and hooks its work events. Initialized then forces avatar 0 as the selected
 * character and replays saved states through LoadAvatars, and UpdateDayTime spawns further
 * characters once their day arrives. A character goes from NotAvailable to NotRecluted when
 * spawned, and to Available when recruited through InteractWithCharacter; after that,
 * SelectedAvatar can hand control to it. Work events switch a character to Busy after a delay,
 * update its button's progress bar and return it to Available.
 */
using Cinemachine;
using Helper.CooperativeThreading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;


/// <summary>
/// Saved form of one character: currentState holds a PlayerState cast to int.
/// GetAvatarsConfigToSave writes one entry per avatars index and LoadAvatars reads them back in
/// that order.
/// </summary>
[System.Serializable]
public struct AvatarsConfig
{
    public int currentState;
}

/// <summary>
/// Spawn rule: once the day passed to UpdateDayTime reaches daysToAppear, the character at index
/// avatarId is put in the scene.
/// </summary>
[System.Serializable]
public class AvatarSpawnConfig
{
    public int daysToAppear;
    /// <summary>
    /// Range only limits inspector editing; PutAvatarInScene itself ignores ids at or beyond
    /// avatars.Length.
    /// </summary>
    [Range(0,5)]
    public int avatarId = 0;
}

/// <summary>
/// Serializable so that listeners for the newly selected character's GameObject can be wired in the
/// inspector.
/// </summary>
[System.Serializable]
public class CurrentAvatarEvent : UnityEvent<GameObject> { }

[System.Serializable]
public class CurrentPlayerInfoEvent : UnityEvent<PlayerController> { }


public class AvatarManager : MonoBehaviour
{
    [Header("Window Settings")]
    [SerializeField] private AvatarsUIsSettings[] avatarsButtons;
    /// <summary>
    /// Highlight frame that PlayerSelectionProcess moves under the selected character's button.
    /// </summary>
    [SerializeField] private Transform avatarSelectedWindow;

    [Tooltip("Chicas actualmente activas")]
    public List<PlayerController> charactersAvailable = new();

    [Tooltip("¿Habilitar el cambio automatico de avatar cuando se encuentre ocupado?")]
    [SerializeField] private bool enableAutoChange = false;

    [Space]
    [SerializeField] private CurrentAvatarEvent OnAvatarChange;

    [Space]
    [SerializeField] private CurrentPlayerInfoEvent OnAvatarPlayerInfoChange;

    [Header("Avatar manager")]
    [HideInInspector] public PlayerController[] avatars;
    /// <summary>
    /// The character the user controls; only Initialized and SelectedAvatar assign it.
    /// </summary>
    public PlayerController CurrentPlayerSelected
    {
        get;
        private set;
    }

    [Header("Current State (No need to asign)")]
    [Tooltip("Comportamiento actual de todos los Avatares")]
    [SerializeField] private Behaviour currentAvatarBehaviour;
    [Tooltip("¿Se pude interactuar con los avatares?")]
    public bool canInteract;

    [Header("AvatarSpawnSettings")]
    [Tooltip("¿A los cuantos días deberían de salir las chicas?")]
    [SerializeField] private AvatarSpawnConfig[] avatarSpawnConfigs;

    [Header("Spawn Settings")]
    [Tooltip("Sitios donde se spawnean las chicas la primera vez que las ves")]
    [SerializeField] private Transform[] spawnPoints;

    [Tooltip("Sitios donde se spawnean las chicas después de que las has reclutado")]
    [SerializeField] private Transform[] selectedSpawnPoints;

    public TeacherBehavior[] teachers;

    public int Players { get; private set; }
    /// <summary>
    /// One work time per day index; UpdateDayTime falls back to the last entry for days past the
    /// end.
    /// </summary>
    public float[] WorkTimesPerDay { get; set; }

    AvatarsConfig[] currentAvatarsConfig;

    /// <summary>
    /// Sequencing helpers for the recruitment walk and conversation: one runs a callback once a
    /// condition holds, one after a number of frames, and one after a count.
    /// </summary>
    readonly DelayCallUntil DelayUntil = new();
    readonly DelayCallForFrames WaitForFrames = new();
    readonly DelayCall DelayedCall = new();

    float testingWorkProgress = 0;
    int testingID = 1;

    MouseInputManager inputManager;

    /// <summary>
    /// Raised true when a recruitment conversation starts and false when it ends.
    /// </summary>
    public UnityAction<bool> InteractionWithAvatar;
    public UnityAction<PlayerController> SwitchAvatar; 
    /// <summary>
    /// Raised with 0 when a character starts work and with 1 when it finishes.
    /// </summary>
    public UnityAction<int> AvatarWorking;

    private enum Behaviour
    {
        Normal = 0,
        FollowingJeanne = 1,
    }

    /// <summary>
    /// Sets every character to NotAvailable and hides it before Initialized chooses avatar 0. It
    /// also subscribes to each character's work events exactly once, routing them into the
    /// callbacks below.
    /// </summary>
    private void Awake()
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i].currentWorkState = PlayerState.NotAvailable;
            avatars[i].playerID = i;
            avatars[i].gameObject.SetActive(false);

            avatars[i].PlayerStartWorking += OnPlayerStartWork;
            avatars[i].PlayerUpdateWorking += OnPlayerUpdateWork;
            avatars[i].PlayerFinishWorking += OnPlayerFinishWork;
        }

        Players = avatars.Length; 
    }
    /// <summary>
    /// inputManager is stored only when non-null, so a later null call keeps the earlier one.
    /// Buttons 1 and up are marked NotAvailable before LoadAvatars runs, because PutAvatarInScene
    /// only acts on NotAvailable characters.
    /// </summary>
    public void Initialized(AvatarsConfig[] avatarsConfigs , MouseInputManager inputManager = null)
    {
        //Forzar primer personaje
        CurrentPlayerSelected = avatars[0];
        CurrentPlayerSelected.currentWorkState = PlayerState.Selected;
        CurrentPlayerSelected.gameObject.SetActive(true);
        // Receives the parameter as passed, even when it is null.
        CurrentPlayerSelected.Initialized(inputManager);
        if(inputManager)
        {
            this.inputManager = inputManager;
        }
        // Avatar 0 always sits first in this list; the follow-mode methods treat it as leader by
        // starting their loops at index 1.
        charactersAvailable.Add(CurrentPlayerSelected);
        PlayerSelectionProcess(0);
        avatarsButtons[0].SetPlayerAvailable(true);

        for (int i = 1; i < avatarsButtons.Length; i++)
            SetWorkerNotAvailable(i);

        // Set before LoadAvatars because AddCharacter returns early while canInteract is false.
        canInteract = true;
        if(avatarsConfigs != null)
            LoadAvatars(avatarsConfigs);

        for (int i = 0; i < teachers.Length; i++)
        {
            teachers[i].Initialize();
        }

        // Listeners are notified only after loading and teacher setup, so they see the final
        // selected character.
        SwitchAvatar?.Invoke(CurrentPlayerSelected);
        OnAvatarChange?.Invoke(CurrentPlayerSelected.gameObject);
        OnAvatarPlayerInfoChange?.Invoke(CurrentPlayerSelected);
    }

    /// <summary>
    /// Al llamar esta función el jugador empezará a realizar la accción correspondiente de su estado. Estos pueden ser: 
    /// Trabajar, desplazarse, etc
    /// </summary>
    /// <param name="avatarId">Avatar que quiere mover el usuario</param>
    public void SelectedAvatar(int avatarId)
    {
        if (avatars[avatarId].currentWorkState != PlayerState.Available || !canInteract)
        {
            print("No disponible");
            return;
        }

        CurrentPlayerSelected.transform.TryGetComponent(out PlayerAgentMovement playerAgentMovement);
        if (playerAgentMovement)
        {
            playerAgentMovement.PauseMovement().Start(this);
            playerAgentMovement.ResetMovement();
        }
        else
            return;

        SoundManager.PlaySoundByName("UI_PressAvatar");
        // Demotes every Selected entry in charactersAvailable back to Available before the new one
        // is marked, so at most one recruited character stays Selected.
        for (int i = 0; i < charactersAvailable.Count; i++)
            if (charactersAvailable[i].currentWorkState == PlayerState.Selected)
                charactersAvailable[i].currentWorkState = PlayerState.Available;


        CurrentPlayerSelected = avatars[avatarId];
        CurrentPlayerSelected.currentWorkState = PlayerState.Selected;


        if (CurrentPlayerSelected.currentWorkState == PlayerState.Selected)
        {
            if (CurrentPlayerSelected.transform.TryGetComponent(out TeacherBehavior behavior))
            {
                behavior.IsSelected = true;
                behavior.ActiveLookFor = true;
            }
        }

        // Clears TeacherBehavior selection on the other Available characters. The new character is
        // Selected now, so the loop skips it.
        for (int i = 0; i < avatars.Length; i++)
        {
            if (avatars[i].currentWorkState != PlayerState.Available)
                continue;
            if (avatars[i].transform.TryGetComponent(out TeacherBehavior behavior))
                behavior.IsSelected = false;
        }

        PlayerSelectionProcess(avatarId);
        SwitchAvatar?.Invoke(CurrentPlayerSelected);
        OnAvatarChange?.Invoke(CurrentPlayerSelected.gameObject);
        OnAvatarPlayerInfoChange?.Invoke(CurrentPlayerSelected);
    }
    /// <summary>
    /// Takes the first Available entry in charactersAvailable order and passes its list position to
    /// SelectedAvatar.
    /// </summary>
    public void AutoChange()
    {
        for (var i = 0; i < charactersAvailable.Count; i++)
        {
            if (charactersAvailable[i].currentWorkState == PlayerState.Available)
            {
                SelectedAvatar(i);
                break;
            }

        }
    }
    /// <summary>
    /// Resets every button to 0.6 scale and every agent to avoidance priority 9. The chosen button
    /// is then enlarged and moved to sibling index 0, and its agent gets priority 10. In NavMesh
    /// avoidance a higher value means less important, so the selected character gives way to the
    /// others.
    /// </summary>
    private void PlayerSelectionProcess(int avatarId)
    {
        for (int i = 0; i < avatarsButtons.Length; i++)
        {
            avatarsButtons[i].transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            avatarsButtons[i].imageBase.enabled = true;
            avatarsButtons[i].imageBackgroundWindow.enabled = true;
            avatarsButtons[i].SetIgnoreLayoutActivate(false);
            avatarsButtons[i].imageBarWork.GetComponent<RectTransform>().sizeDelta = new Vector2(190, 190);
            avatars[i].GetComponent<NavMeshAgent>().avoidancePriority = 9;
        }
        avatarsButtons[avatarId].transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(70f, -50f);
        avatarsButtons[avatarId].imageBarWork.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 200);
        avatarsButtons[avatarId].imageBase.enabled = false;
        avatarsButtons[avatarId].imageBackgroundWindow.enabled = false;
        avatarsButtons[avatarId].SetIgnoreLayoutActivate(true);
        avatarsButtons[avatarId].transform.localScale = Vector3.one;
        avatarsButtons[avatarId].transform.SetSiblingIndex(0);
        avatars[avatarId].GetComponent<NavMeshAgent>().avoidancePriority = 10;

        
        // Moves the highlight frame under the chosen button and places it at sibling index 2 among
        // that button's children.
        avatarSelectedWindow.SetParent(avatarsButtons[avatarId].transform);
        avatarSelectedWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 7f);
        avatarSelectedWindow.transform.localScale = Vector3.one;
        avatarSelectedWindow.SetSiblingIndex(2);
    }
    /// <summary>
    /// Hiding hides every button. Showing skips characters still NotAvailable, so unspawned slots
    /// stay hidden. The highlight frame follows the visible flag either way.
    /// </summary>
    public void SetVisibleAllButtons(bool visible)
    {
        for (int i = 0; i < avatarsButtons.Length; i++)
        {
            if(avatars[i].currentWorkState != PlayerState.NotAvailable || !visible)
                avatarsButtons[i].SetVisible(visible);
        }
        avatarSelectedWindow.gameObject.SetActive(visible);
    }
    public void SetVisibleButton(bool visible, int buttonId)
    {
        avatarsButtons[buttonId].SetVisible(visible);
    }
    /// <summary>
    /// Sends each recruited character to a start point chosen by its position in
    /// charactersAvailable. Selected and Available characters use selectedSpawnPoints in the
    /// Chapter5 scene and spawnPoints elsewhere. Busy characters always use spawnPoints, and any
    /// other state leaves the character where it is.
    /// </summary>
    public void ResetPosition()
    {
        Scene scene = SceneManager.GetActiveScene();
        string currentSceneName = scene.name;
        for (int i = 0; i < charactersAvailable.Count; i++)
        {
            if (charactersAvailable[i].currentWorkState == PlayerState.NotAvailable)
                continue;
            if (charactersAvailable[i].currentWorkState == PlayerState.NotRecluted)
                continue;
            if(charactersAvailable[i].currentWorkState == PlayerState.Selected)
            {
                if (currentSceneName == "Chapter5")
                    charactersAvailable[i].SetPlayerInStartPosition(selectedSpawnPoints[i].position);
                else
                    charactersAvailable[i].SetPlayerInStartPosition(spawnPoints[i].position);
                continue;
            }
            if(charactersAvailable[i].currentWorkState == PlayerState.Busy)
            {
                charactersAvailable[i].SetPlayerInStartPosition(spawnPoints[i].position);
                continue;
            }
            if (charactersAvailable[i].currentWorkState != PlayerState.Available)
                continue;

            if (currentSceneName == "Chapter5")
                charactersAvailable[i].SetPlayerInStartPosition(selectedSpawnPoints[i].position);
            else
                charactersAvailable[i].SetPlayerInStartPosition(spawnPoints[i].position);
        }
    }
    /// <summary>
    /// Spawns each configured character whose day has come. PutAvatarInScene ignores characters
    /// already past NotAvailable, so calling this every day does not respawn them.
    /// </summary>
    public void UpdateDayTime(int currentDay)
    {
        for (int i = 0; i < avatarSpawnConfigs.Length; i++)
        {
            if(avatarSpawnConfigs[i].daysToAppear <= currentDay)
            {
                PutAvatarInScene(avatarSpawnConfigs[i].avatarId);
            }
        }
        if (WorkTimesPerDay != null)
        {
            for (int i = 0; i < charactersAvailable.Count; i++)
            {

                // Example: with three entries and currentDay 5, every recruited character gets
                // WorkTimesPerDay[2].
                if(WorkTimesPerDay.Length > currentDay)
                {
                    charactersAvailable[i].SetWorkTimes(WorkTimesPerDay[currentDay]);
                }
                else
                {
                    charactersAvailable[i].SetWorkTimes(WorkTimesPerDay[WorkTimesPerDay.Length - 1]);
                }
               
            }
        }
    }
    /// <summary>
    /// Spawns a character as NotRecluted: it becomes visible with its button but is not yet
    /// recruited. Only an in-range id in NotAvailable state is handled. An empty spawnPoints leaves
    /// the character where it stands.
    /// </summary>
    public void PutAvatarInScene(int workerID)
    {
        if (avatars.Length <= workerID)
            return;
        if (avatars[workerID].currentWorkState != PlayerState.NotAvailable)
            return;
        if (spawnPoints.Length != 0)
            avatars[workerID].transform.position = spawnPoints[workerID].position;
        SetVisibleButton(true, workerID);
        avatars[workerID].gameObject.SetActive(true);
        avatars[workerID].currentWorkState = PlayerState.NotRecluted;

        avatars[workerID].Initialized(inputManager);

    }
    /// <summary>
    /// Hands control to avatar 0, locks interaction, and makes every other recruited character
    /// follow avatar 0's followable component. SelectedAvatar runs before canInteract is cleared,
    /// since it refuses while canInteract is false.
    /// </summary>
    public void SetAllAvatarsFollowingJeanne()
    {
        currentAvatarBehaviour = Behaviour.FollowingJeanne;
        ResetPosition();
        SelectedAvatar(0);

        var leader = avatars[0].GetPlayersComponents().followable;
        canInteract = false;

        for (int i = 1; i < charactersAvailable.Count; i++)
        {
            var followerAvatro = charactersAvailable[i].GetPlayersComponents().follower;
            var playerAgent = charactersAvailable[i].GetPlayersComponents().playerAgentMovement;

            followerAvatro.enabled = true;
            followerAvatro.StartFollow(leader, playerAgent);
            leader.NewFollower(followerAvatro);

            // Priority 11 ranks followers below the leader's 10 in avoidance, and stopping
            // distance 3 keeps them from crowding onto the leader.
            playerAgent.Agent.avoidancePriority = 11;
            charactersAvailable[i].GetPlayersComponents().playerAgentMovement.Agent.stoppingDistance = 3;
        }
    }
    /// <summary>
    /// Undoes the follow setup: it clears avatar 0's followers, re-enables interaction, disables
    /// each follower component, and restores priority 9 and stopping distance 0.
    /// </summary>
    public void SetAllAvatarsAsNormal()
    {
        currentAvatarBehaviour = Behaviour.Normal;
        ResetPosition();
        SelectedAvatar(0);

        avatars[0].GetPlayersComponents().followable.CleanAll();
        canInteract = true;

        for (int i = 1; i < charactersAvailable.Count; i++)
        {
            var followerAvatro = charactersAvailable[i].GetPlayersComponents().follower;
            var playerAgent = charactersAvailable[i].GetPlayersComponents().playerAgentMovement;

            followerAvatro.enabled = false;
            playerAgent.Agent.avoidancePriority = 9;
            charactersAvailable[i].GetPlayersComponents().playerAgentMovement.Agent.stoppingDistance = 0;
        }
    }

    /// <summary>
    /// One entry per avatar in avatars order, holding the PlayerState as an int; LoadAvatars reads
    /// them back by the same index.
    /// </summary>
    public AvatarsConfig[] GetAvatarsConfigToSave()
    {
        AvatarsConfig[] avatarsConfig = new AvatarsConfig[avatars.Length];

        for (int i = 0; i < avatars.Length; i++)
        {
            avatarsConfig[i] = new AvatarsConfig();
            avatarsConfig[i].currentState = (int)avatars[i].currentWorkState;
            print($"Se guarda la config del avatar{i}, y su estado es {avatars[i].currentWorkState} ");
        }



        return avatarsConfig;
    }
    /// <summary>
    /// Each restored recruit goes through PutAvatarInScene and then AddCharacter, moving
    /// NotAvailable to NotRecluted to Available. Saved Busy or Selected recruits therefore come
    /// back Available. NotAvailable and unrecognised values leave the character hidden, and
    /// positions are reset once after all are placed.
    /// </summary>
    public void LoadAvatars(AvatarsConfig[] avatarsConfig)
    {
        for (int i = 0; i < avatarsConfig.Length; i++)
        {
            // Avatar 0 is always restored as Selected. Others saved as Selected, Busy or Available
            // are spawned and re-recruited, and NotRecluted ones are spawned unrecruited.
            switch ((PlayerState)avatarsConfig[i].currentState)
            {
                case PlayerState.Selected:
                    if (i == 0)
                        continue;
                    PutAvatarInScene(i);
                    AddCharacter(i);
                    break;
                case PlayerState.Busy:
                    if (i != 0)
                    {
                        PutAvatarInScene(i);
                        AddCharacter(i);
                    }
                    else
                        avatars[i].currentWorkState = PlayerState.Selected;
                    break;
                case PlayerState.Available:
                    if (i != 0)
                    {
                        PutAvatarInScene(i);
                        AddCharacter(i);
                    }
                    else
                        avatars[i].currentWorkState = PlayerState.Selected;
                    break;
                case PlayerState.NotRecluted:
                    PutAvatarInScene(i);
                    break;
                default:
                    continue;
            }
        }




        ResetPosition();
    }

    /// <summary>
    /// Recruits the character at playerID. If the selected character has a Founder component, the
    /// Founder runs the conversation and OnCompleteInteraction adds the character. Otherwise the
    /// selected character walks over and TalkToHire finishes the job.
    /// </summary>
    public void InteractWithCharacter(int playerID)
    {
        if(CurrentPlayerSelected.TryGetComponent(out Founder founder))
        {
            // Removing the handler before adding it keeps it from being subscribed twice across
            // repeated calls.
            founder.CompleteInteraction -= OnCompleteInteraction;
            founder.PlayerInteractionToFounder(avatars[playerID]);
            founder.CompleteInteraction += OnCompleteInteraction;
            // Integer Random.Range excludes its upper bound, so one of three sounds, numbered 1 to
            // 3, is played.
            SoundManager.PlaySoundByName($"Effect_Talk_Founder{Random.Range(1,4)}");
        }
        else
        {
            PlayerAgentMovement currenPlayer = CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement;
            currenPlayer.Movement(avatars[playerID].transform.position);
            // Waits until the agent has a path before waiting for the walk's end, since the path may
            // not exist right after Movement is called.
            DelayUntil.Start(() => currenPlayer.Agent.hasPath, () => TalkToHire(playerID), this);
            // Stopping distance 3 halts the walker beside the target rather than on its position;
            // TalkToHire sets it back to 0 on both outcomes.
            CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.Agent.stoppingDistance = 3;
        }
    }
    void OnCompleteInteraction(int playerID)
    {
        InteractionWithAvatar?.Invoke(false);
        AddCharacter(playerID);
    }

    /// <summary>
    /// Waits for the walk to end, then checks the distance. Within 3 units, both characters face
    /// each other and speak for a while before the target is recruited and movement is restored.
    /// </summary>
    void TalkToHire(int playerID)
    {
        DelayUntil.Start(() => CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.DestinationReached(), () =>
        {
            // Once the walk ends, gives up if the target is more than 3 units away, matching the
            // stopping distance set in InteractWithCharacter, which is put back.
            if (Vector3.Distance(CurrentPlayerSelected.transform.position, avatars[playerID].transform.position) > 3f)
            {
                CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.Agent.stoppingDistance = 0;
                return;
            }

            InteractionWithAvatar?.Invoke(true);

            // Movement and interaction are switched off for the conversation, so the user can
            // neither steer away nor switch characters mid-talk.
            CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.canMove = false;
            CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.enabled = false;
            canInteract = false;


            WaitForFrames.Start(10, () =>
            {
                // Each character looks at the other's local position, so both face each other
                // while the Speak animations play.
                CurrentPlayerSelected.GetPlayersComponents().playerFlip.LookAt(avatars[playerID].transform.localPosition);
                avatars[playerID].GetPlayersComponents().playerFlip.LookAt(CurrentPlayerSelected.transform.localPosition);
                CurrentPlayerSelected.GetPlayersComponents().playerAnimator.ChangeAnimation("Speak");
                avatars[playerID].GetPlayersComponents().playerAnimator.ChangeAnimation("Speak");

                DelayedCall.Start(5, () =>
                {
                    InteractionWithAvatar?.Invoke(false);

                    // canInteract is restored before AddCharacter, which returns early while it is
                    // false.
                    canInteract = true;
                    AddCharacter(playerID);
                    CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.enabled = true;
                    CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.canMove = true;
                    CurrentPlayerSelected.GetPlayersComponents().playerAgentMovement.Agent.stoppingDistance = 0;
                }, this);
            }, this);
        }, this);
    }

    /// <summary>
    /// Recruits a NotRecluted character: it is appended to charactersAvailable, marked Available,
    /// tagged Player and its button enabled. Any other state, or canInteract being false, makes the
    /// call do nothing, so repeating it for the same character has no effect.
    /// </summary>
    void AddCharacter(int playerID)
    {

        if (!canInteract || avatars[playerID].currentWorkState != PlayerState.NotRecluted)
            return;
        if (playerID > avatars.Length)
        {
            Debug.LogError("Se ha alcanzado el numero maximo de avatares");
            return;
        }
        charactersAvailable.Add(avatars[playerID]);

        avatars[playerID].currentWorkState = PlayerState.Available;
        avatars[playerID].gameObject.SetActive(true);
        avatars[playerID].gameObject.tag = "Player";
        avatars[playerID].Initialized(inputManager);
        avatarsButtons[playerID].SetPlayerAvailable(true);
    }
    /// <summary>
    /// Cambiar estado del personaje hacia ocupado, lo que significa que está realizando una acción única y que no se puede interrumpir, a no ser que tenga un comportamiento adicional.
    /// </summary>
    /// <param name="avatarId"></param>
    public void SetWorkerBusy(int avatarId)
    {
        if (avatarId > avatars.Length)
        {
            Debug.LogError("Se ha alcanzado el numero maximo para colocarlos ocupados");
            return;
        }
        avatars[avatarId].currentWorkState = PlayerState.Busy;
        if (enableAutoChange)
        {
            AutoChange();
        }
    }
    /// <summary>
    /// Forwards work progress to the character's button; called for every work update event.
    /// </summary>
    public void SetPlayerWorkProcess(int avatarId, float currentProgress, float maxProgress)
    {
        avatarsButtons[avatarId].SetWorkProgress(currentProgress, maxProgress);
    }
    /// <summary>
    /// Initialized calls this for every button after the first, hiding their availability until the
    /// characters are spawned.
    /// </summary>
    public void SetWorkerNotAvailable(int workerID)
    {
        if (workerID > avatarsButtons.Length)
        {
            Debug.LogError("Se ha alcanzado el numero maximo para colocarlos no disponibles");
            return;
        }
        avatars[workerID].currentWorkState = PlayerState.NotAvailable;
        avatarsButtons[workerID].SetPlayerAvailable(false);
    }

    /// Cambiar estado del personaje hacia disponible, lo que significa que está libre para realizar cualquier acción o comportamiento.
    public void SetWorkerAvailable(int workerID)
    {
        if(workerID > avatars.Length)
        {
            Debug.LogError("Se ha alcanzado el numero maximo para colocarlos ocupados");
            return;
        }

        if (CurrentPlayerSelected == avatars[workerID])
            avatars[workerID].currentWorkState = PlayerState.Selected;
        else
            avatars[workerID].currentWorkState = PlayerState.Available;
        avatarsButtons[workerID].lockChainImage.enabled = false;
        avatarsButtons[workerID].imageBarWork.fillAmount = 0;
        testingWorkProgress = 0;
    }
    /// <summary>
    /// Applies the chapter 5 speed limits and dresses to every avatar, recruited or not.
    /// </summary>
    public void Update5AllAvatars(float walkLimitSpeed, float runLimitSpeed , Chapter5Dresses chapter5Dresses)
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i].UpdateChapter5Section(walkLimitSpeed,runLimitSpeed, chapter5Dresses);
        }
    }

    /// <summary>
    /// Applies the chapter 4 speed limits to every avatar, recruited or not.
    /// </summary>
    public void Update4AllAvatars(float walkLimitSpeed, float runLimitSpeed)
    {
        for (int i = 0; i < avatars.Length; i++)
        {
            avatars[i].UpdateChapter4Section(walkLimitSpeed, runLimitSpeed);
        }
    }
    public PlayerController[] GetPlayers() { return avatars; }

    #region CLASES
    /// <summary>
    /// Starts at index 1, so teacher 0 is skipped. Teacher i pairs with avatars[i], and only
    /// Available characters are turned.
    /// </summary>
    public void NightClassTeachers(bool active)
    {
        for (int i = 1; i < teachers.Length; i++)
        {
            if (avatars[i].currentWorkState != PlayerState.Available)
                continue;
            teachers[i].TurnBody(active);
        }
    }

    /// <summary>
    /// For each teacher from index 1 that is at Level_2, sets a randomly picked teacher to Level_3.
    /// Integer Random.Range excludes its upper bound, so teacher 0 is never picked.
    /// </summary>
    public void TeachersSlotManagement()
    {
        for (int i = 1; i < teachers.Length; i++)
        {

            if (teachers[i].currentLevel == CurrentLevels.Level_2)
            {
                if ((int)teachers[i].currentLevel < 3)
                {
                    teachers[Random.Range(1, teachers.Length)].currentLevel = CurrentLevels.Level_3;
                    continue;
                }
                continue;
            }
        }
    }
    #endregion
    #region CALLBACKS
    /// <summary>
    /// Waits timeToWait seconds of scaled time, then invokes the action with the id if it is set.
    /// </summary>
    IEnumerator DelayForCallFunction(UnityAction<int> unityAction, int playerId, float timeToWait = 1)
    {
        yield return new WaitForSeconds(timeToWait);
        unityAction?.Invoke(playerId);
    }

    /// <summary>
    /// AvatarWorking(0) fires at once, while the Busy state arrives two seconds later through the
    /// coroutine.
    /// </summary>
    void OnPlayerStartWork(int playerId)
    {
        StartCoroutine( DelayForCallFunction(SetWorkerBusy, playerId, 2));
        AvatarWorking?.Invoke(0);
    }
    void OnPlayerUpdateWork(int playerId, float currentWorkprogress, float maxWorkState)
    {
        SetPlayerWorkProcess(playerId, currentWorkprogress, maxWorkState);
    }
    /// <summary>
    /// Returns the character to Available, or to Selected if it is being controlled, then raises
    /// AvatarWorking(1).
    /// </summary>
    void OnPlayerFinishWork(int playerId)
    {
        SetWorkerAvailable(playerId);
        AvatarWorking?.Invoke(1);
    }
    #endregion
}
