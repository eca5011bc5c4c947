/*
 * Makes a searchable spot where the player holds a button to find a key or a letter. SetConfig
 * picks the key number for the current level and hides the spot if the player already owns that
 * key. Update does nothing until Initialized runs. While the player is near and pressing,
 * SetPlayerStealth counts down a 2 s progress bar and then records whether anything was found. On
 * later frames Update shows the result and marks the spot for deactivation, which happens on the
 * next IconHide. The base class drives the near state through the IconInfo and IconHide overrides.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class SearchPlace : InteractuableObjectBase
{

    #region Publics
    /// <summary>
    /// Raised from Update, with this spot as argument, after a successful letter search while the
    /// player can move.
    /// </summary>
    public UnityAction<SearchPlace> CollectLetter;
    #endregion

    #region Serialized Fields
    [Header("Keys in This Place")]
    [SerializeField]
    [Tooltip("Aqui se pone el número de llave que se va a obtener si se coloca 0 no habrá nada aqui y si coloca un numero mayor que 10 este objeto no estará mas disponible para buscar")]
    int[] keyInLevel1;
    [SerializeField]
    [Tooltip("Aqui se pone el número de llave que se va a obtener si se coloca 0 no habrá nada aqui y si coloca un numero mayor que 10 este objeto no estará mas disponible para buscar")]
    int[] keyInLevel2;
    [SerializeField]
    [Tooltip("Aqui se pone el número de llave que se va a obtener si se coloca 0 no habrá nada aqui y si coloca un numero mayor que 10 este objeto no estará mas disponible para buscar")]
    int[] keyInLevel3;
    [SerializeField]
    [Tooltip("Aqui se pone el número de llave que se va a obtener si se coloca 0 no habrá nada aqui y si coloca un numero mayor que 10 este objeto no estará mas disponible para buscar")]
    int[] keyInLevel4;

    #endregion

    #region Private Fields
    /// <summary>
    /// Zero means nothing to find. SetConfig clears it before it reads the level's entry.
    /// </summary>
    int keyInThisPlace = 0;
    /// <summary>
    /// Seconds the button must be held. IconHide resets it to 2, SetPlayerStealth counts it down,
    /// and 2 is also the progress bar's maximum.
    /// </summary>
    float timeToSearch = 2f;
    #endregion

    #region Private Variables
    Transform currentPlayer;
    bool initialized = false;
    /// <summary>
    /// True when the last finished search found a key or the letter; it matters only once searched
    /// is set.
    /// </summary>
    bool correct = false;
    bool playSoundOneTime = false;
    bool iHaveTheLetter = false;
    /// <summary>
    /// Set by Update once a result has been shown; the next IconHide then turns this object off.
    /// </summary>
    bool desactive = false;
    bool searching = false;
    /// <summary>
    /// Set when the countdown ends, found or not. It switches Update from the hint sound to the
    /// result UI.
    /// </summary>
    bool searched = false;
    /// <summary>
    /// Set by IconHide when the player leaves after a search, so the found-result branch does not
    /// run again; SetGastonLetter clears it.
    /// </summary>
    bool keyCollected = false;
    #endregion

    #region Publics
    /// <summary>
    /// Set by IconInfo and cleared by IconHide. Both the search and the result UI require it.
    /// </summary>
    public bool isNear = false;
    #endregion

    #region Private Methods

    protected override void Awake()
    {
        base.Awake();
        // Runs after base.Awake, so this value replaces whatever action type the base set.
        actionObject = ActionsObjectsInteractuable.SearchPlace;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Sets initialized before calling the base. With a null playerMove, currentPlayer stays unset.
    /// </summary>
    public override void Initialized(PlayerAgentMovement playerMove = null)
    {
        initialized = true;
        base.Initialized(playerMove);
        if (playerMove)
        {
            currentPlayer = playerMove.transform;
        }

        if (playerMove)
        {
            currentPlayer = playerMove.transform;
        }
    }
    /// <summary>
    /// currentMinigame indexes the array for the level. An index past the end, a zero entry, or a
    /// level outside 1–4 leaves no key here. The key check starts in every case.
    /// </summary>
    public void SetConfig(KeysConfig keysConfig, int currentLevel, int currentMinigame)
    {
        keyInThisPlace = 0;
        switch (currentLevel)
        {
            case 1:
                if (currentMinigame < keysConfig.keysInEasy.Length)
                {
                    if (keysConfig.keysInEasy[currentMinigame] != 0)
                    {
                        keyInThisPlace = keysConfig.keysInEasy[currentMinigame];
                    }
                }
                break;
            // Example: at level 2 with keysInMedium {0, 3}, minigame 1 gives key 3, while minigame
            // 0 or 2 gives none. A negative currentMinigame would throw on indexing.
            case 2:
                if (currentMinigame < keysConfig.keysInMedium.Length)
                {
                    if (keysConfig.keysInMedium[currentMinigame] != 0)
                    {
                        keyInThisPlace = keysConfig.keysInMedium[currentMinigame];
                    }
                }
                break;
            case 3:
                if (currentMinigame < keysConfig.keysInHard.Length)
                {
                    if (keysConfig.keysInHard[currentMinigame] != 0)
                    {
                        keyInThisPlace = keysConfig.keysInHard[currentMinigame];
                    }
                }
                break;
            case 4:
                if (currentMinigame < keysConfig.keysInFinal.Length)
                {
                    if (keysConfig.keysInFinal[currentMinigame] != 0)
                    {
                        keyInThisPlace = keysConfig.keysInFinal[currentMinigame];
                    }
                }
                break;
        }
        // Waits for the end of the frame so a player assigned later in the same frame is seen.
        // Without a player or a key, nothing is hidden.
        StartCoroutine(CheckForPlayerKeys());
    }
    IEnumerator CheckForPlayerKeys()
    {
        yield return new WaitForEndOfFrame();
        if (keyInThisPlace != 0 && playerMove)
        {
            // If the lookup returns this key's number, for example 3 for key 3, the player already
            // owns it and the spot is hidden.
            if (playerMove.GetComponent<PlayerStealthKeys>().GetIfPlayerHaveKey(keyInThisPlace) == keyInThisPlace)
            {
                print("Ya se tiene esa llave, soy " + transform.name);
                gameObject.SetActive(false);
            }
        }
    }
    public void SetGastonLetter(bool iHaveTheLetter)
    {
        // Clears the done flags so the next IconHide won't turn the spot off; searched and correct
        // are left as they are.
        desactive = false;
        keyCollected = false;
        this.iHaveTheLetter = iHaveTheLetter;
    }

    protected override void IconHide()
    {
        base.IconHide();
        // Leaving restarts the full 2 s search next time.
        timeToSearch = 2f;
        if (isNear)
        {
            // Only a finished search marks the result as collected when the player walks away.
            if (searched)
            {
                keyCollected = true;
            }
            searched = false;
            isNear = false;
            playSoundOneTime = false;
            if (playerMove)
            {
                // Resets the player's UI signal and key display.
                playerMove.GetComponent<PlayerUISignals>().HideUISignal(99);
                playerMove.GetComponent<PlayerUISignals>().SetUIKey(0, false);
            }
        }
        // This is checked even when the player is not near, so a spot whose result was shown turns
        // off whenever its icon hides.
        if (desactive)
        {
            print("Desactivado objeto de búsqueda");
            this.gameObject.SetActive(false);
        }
    }
    protected override void IconInfo()
    {
        base.IconInfo();
        isNear = true;
    }
    protected override void ActionActive()
    {
        base.ActionActive();

    }
    protected override void Update()
    {
        base.Update();

        if (!initialized)
        {
            return;
        }
        // Runs every frame; the countdown only advances while the press flag and isNear both hold.
        if (playerMove)
        {
            SetPlayerStealth();
        }
        else
        {
            print("No lo tiene o no se ha inicializado");
        }
        if (isNear)
        {
            if (!searched)
            {
                // Plays one hint sound per approach; IconHide resets the flag.
                if (!playSoundOneTime)
                {
                    SoundManager.PlaySoundByName("Effect_KeyIndication", false);
                    playSoundOneTime = true;
                }
            }
            else
            {
                // Key case: after showing the key UI it calls IconHide at once, which sets
                // keyCollected and clears isNear, so the branch runs once. Letter case: it waits
                // until the player can move.
                if (correct && !keyCollected)
                {
                    if (playerMove && !iHaveTheLetter)
                    {
                        playerMove.GetComponent<PlayerUISignals>().ShowUISignal(10, false);
                        playerMove.GetComponent<PlayerUISignals>().SetUIKey(keyInThisPlace, true);
                        IconHide();
                    }

                    if (playerMove && playerMove.canMove && iHaveTheLetter)
                    {
                        playerMove.GetComponent<PlayerUISignals>().ShowUISignal(12, true);
                        StartCoroutine(playerMove.CollectLetter());
                        CollectLetter?.Invoke(this);
                    }
                }
                else
                {
                    // Nothing was found, so the failure signal is shown on every frame the player
                    // stays near.
                    if (playerMove)
                    {
                        playerMove.GetComponent<PlayerUISignals>().ShowUISignal(10, true);
                    }
                }
               
                // Any finished search marks the spot to turn off on the next IconHide. When the
                // key branch calls IconHide above, this flag is still false, so the spot survives
                // that call.
                desactive = true;
            }
        }
    }
    void SetPlayerStealth()
    {
        // signalPress is owned by PlayerUISignals; it is cleared here once the countdown ends.
        if (playerMove && playerMove.GetComponent<PlayerUISignals>().signalPress && isNear)
        {
            if(IconState != null)
            {
                // searching is set right after and never cleared in this class, so IconState fires
                // only on the first pressed frame.
                if(!searching)
                    IconState(actionObject, this.transform, false);
            }
            searching = true;
            if (playerMove)
            {
                playerMove.GetComponent<PlayerUISignals>().ShowUISignal(9, true);
            }
            // The player is frozen while this counts down. At 60 fps each frame removes about
            // 0.0167, so the bar empties after about 120 pressed frames.
            timeToSearch -= Time.deltaTime;
            playerMove.canMove = false;
            playerMove.GetComponent<PlayerUISignals>().UpdateProgressBar(timeToSearch, 2);
            // The OK or wrong sound depends only on whether anything is here, and it plays on
            // every pressed frame.
            if (keyInThisPlace != 0 || iHaveTheLetter)
            {
                SoundManager.PlaySoundByName("Effect_ProgressBarOK", false);
            }
            else
            {
                SoundManager.PlaySoundByName("Effect_ProgressBarWrong", false);

            }
            if (timeToSearch <= 0)
            {
                playerMove.Movement(new Vector3(playerMove.transform.position.x, playerMove.transform.position.y, playerMove.transform.position.z)); // hace que se detenga
                playerMove.canMove = true;
                if (keyInThisPlace != 0 || iHaveTheLetter)
                {
                    correct = true;
                    searched = true;
                    if (iHaveTheLetter)
                    {
                        SoundManager.PlaySoundByName("UI_JeanneFoundLetter", false);
                    }
                    else
                    {
                        // The key is handed over at the end of the countdown; Update only displays
                        // it afterward.
                        playerMove.GetComponent<PlayerStealthKeys>().CollectKey(keyInThisPlace);
                        
                    }

                }
                else
                {
                    correct = false;
                    searched = true;
                }
                // Clamping to 0 and clearing signalPress stops the countdown. Only IconHide
                // restores the full 2 s.
                timeToSearch = 0f;
                playerMove.GetComponent<PlayerUISignals>().signalPress = false;
            }
        }
    }
    #endregion
}
