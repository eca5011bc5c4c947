/*
 * Drives the stealth HUD: the clock-and-keys panel, the pause button, fades, and clock or
 * day-to-night animations spawned from Resources prefabs through UIFactory. Awake caches the key
 * images under keysInHud, hides them and records their local positions. SetClockHud can then show
 * and label those images, and SetNewKey can fly one from the player back to its slot. Clock
 * animations end by raising CompleteAnimationClock, either from the spawned ChangeHourBehaviour or
 * from a timed Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StealthUIManager : MonoBehaviour
{
    [SerializeField] GameObject clockNKeysHud;
    [SerializeField] GameObject clockHand;
    [SerializeField] GameObject keysInHud;
    [SerializeField] Button pauseButton;
    [SerializeField] Sprite[] keySprites;
    private Localization localization;
    /// <summary>
    /// Key images in child order. SetClockHud fills them from index 0 upward, so each image's name,
    /// not its position in this array, tells which key it shows.
    /// </summary>
    private Image[] keys;
    /// <summary>
    /// Local positions captured in Awake, indexed like keys, so a key can be put back on its exact
    /// slot after its tween.
    /// </summary>
    private Vector2[] initialPositions;
    GameObject currentKey;
    int currentIdToSet;

    private UIController currentFade;

    private ChangeHourBehaviour currentClock;

    public UnityAction CompleteAnimationClock;

    void Awake()
    {
        localization = new Localization();

        // GetComponentsInChildren also returns an Image on keysInHud itself, if it has one.
        keys = keysInHud.GetComponentsInChildren<Image>();

        initialPositions = new Vector2[keys.Length];

        for(int key = 0; key < keys.Length; key++)
        {
            keys[key].gameObject.SetActive(false);

            initialPositions[key] = keys[key].transform.localPosition;
        }

        // Initialize the localization
        localization.LoadLocalizationXML();
    }

    public void SetAllUi(bool enabled)
    {
        clockNKeysHud.SetActive(enabled);
    }

    public void SetNewKey(int keyToSet, Transform player)
    {
        print("Llego a la funcion con " + keyToSet);
        for(int key = 0; key < keys.Length; key++)
        {
            // Matches on the name SetClockHud gave the image, which is an index into keysToSet.
            // Only active images reach int.Parse, thanks to the short-circuit.
            if(keys[key].gameObject.activeInHierarchy && int.Parse(keys[key].gameObject.name) == keyToSet)
            {
                currentKey = keys[key].gameObject;
                currentIdToSet = key;
                // The slot's world position is read before the key jumps onto the player, so the
                // move tween can bring it back there. Meanwhile the key starts at double scale and
                // shrinks to 1 over 1.5 seconds.
                Vector2 initialPosition = keys[key].transform.position;
                print(initialPosition.x);
                keys[key].transform.position = player.position;
                keys[key].transform.localScale = new Vector2(2, 2);
                LeanTween.scale(keys[key].gameObject, Vector3.one, 1.5f);

                LeanTween.move(keys[key].gameObject, initialPosition, 1.5f).setOnComplete(OnCompleteKeyTween);
                // currentKey and currentIdToSet hold one key at a time; OnCompleteKeyTween uses
                // whichever was set last.
                StartCoroutine(CheckForAllKeysSize());
            }
        }
    }

    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false)
    {
        // Created on first use, and again after the previous fade is destroyed, since a destroyed
        // UnityEngine.Object compares equal to null.
        if (currentFade == null)
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), transform);

        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds);

        if (fadeIn)
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_In, false, true);
        }
        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_Out, false, true);
        }
    }

    IEnumerator CheckForAllKeysSize()
    {
        // Runs after the 1.5-second tweens have finished and resets every key, not only the moved
        // one, to unit scale.
        yield return new WaitForSeconds(2);

        for (int key = 0; key < keys.Length; key++)
        {
            keys[key].transform.localScale = Vector3.one;
        }
    }

    public void SetAnimationClock(DayTimes dayTimeToPass, bool dayTransitions = false)
    {
        // Without dayTransitions, a clock prefab animates the hand and its canvas is destroyed
        // after 4.3 seconds. With dayTransitions, a day-and-night prefab plays and
        // OnCompleteAnimationClock is called after 5.6 seconds.
        if (!dayTransitions)
        {
            UIController newClock = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasClockAnimation"), transform);
            ChangeHourBehaviour changeHour = newClock.GetComponent<ChangeHourBehaviour>();

            newClock.SetLifeTime(4.3f);

            SoundManager.PlaySoundByName("Effect_ClockSound", false);
            changeHour.ChangeHour(dayTimeToPass, false);
            // Subscribing right after ChangeHour starts is enough, because the tween completes
            // only after 3 seconds.
            changeHour.CompleteAnimationClock += OnCompleteAnimationClock;

            currentClock = changeHour;
        }
        else
        {
            UIController newFeedback = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasDayAndNight"), transform);
            newFeedback.SetLifeTime(1, true);

            SoundManager.PlaySoundByName("Effect_DayToNight", false);
            // Invoke looks the method up by its string name, so renaming OnCompleteAnimationClock
            // stops this call without a compile error.
            Invoke("OnCompleteAnimationClock", 5.6f);
        }
    }

    void OnCompleteAnimationClock()
    {
        // Unsubscribes from the finished clock and clears it, so the next SetAnimationClock starts
        // with no handler attached.
        if (currentClock)
        {
            currentClock.CompleteAnimationClock -= OnCompleteAnimationClock;

            currentClock = null;
        }

        CompleteAnimationClock?.Invoke();
    }

    void OnCompleteKeyTween()
    {
        // Sets the exact local slot position recorded in Awake once the world-space move tween
        // completes.
        currentKey.transform.localPosition = initialPositions[currentIdToSet];
    }

    public void SetPause(bool activateButton = true)
    {
        pauseButton.gameObject.SetActive(activateButton);
    }

    public void SetClockHud(bool activate = true, int[] keysToSet = null, DayTimes dayTime = DayTimes.Morning)
    {
        clockNKeysHud.SetActive(activate);

        int keysActive = 0;

        if(keysToSet != null)
        {
            for (int key = 0; key < keysToSet.Length; key++)
            {
                // Entries equal to 0 are skipped. A non-zero entry at index k fills the next free
                // image, names it k and gives it keySprites[k - 1]. Example: keysToSet {0, 1, 0,
                // 1} shows two images named 1 and 3, using sprites 0 and 2.
                if (keysToSet[key] != 0)
                {
                    keys[keysActive].gameObject.SetActive(true);
                    keys[keysActive].gameObject.name = key.ToString();
                    keys[keysActive].sprite = keySprites[key - 1];
                    keysActive++;
                }
            }
        }

        // Morning, Midday and Sunset use the angles ChangeHourBehaviour ends on for those times.
        // Night uses 135, the angle ChangeHour starts Morning from.
        switch (dayTime)
        {
            case DayTimes.Morning:
                clockHand.transform.localRotation = Quaternion.Euler(0, 0, 45);
                break;
            case DayTimes.Midday:
                clockHand.transform.localRotation = Quaternion.Euler(0, 0, -45);
                break;
            case DayTimes.Sunset:
                clockHand.transform.localRotation = Quaternion.Euler(0, 0, -135);
                break;
            case DayTimes.Night:
                clockHand.transform.localRotation = Quaternion.Euler(0, 0, 135);
                break;
        }
    }

    public void DisableAllCanvas()
    {
        // Disables the Canvas components on this object and all its children without deactivating
        // their game objects.
        Canvas[] allCanvas = GetComponentsInChildren<Canvas>();
        foreach(Canvas canvas in allCanvas)
        {
            canvas.enabled = false;
        }
    }
}
