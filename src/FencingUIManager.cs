/*
 * Runs the timing prompts of the fencing duel. SetDefenceMeditors and SetAttackMeditors show the
 * marker for each true flag and shrink its ring over the action time. When the tween ends,
 * WaitForPress or CompleteLastHit starts DesactivateAllHitMeditors, which shows the button, raises
 * ActionStart, waits timePlayerPress, restores time, raises ActionOver and then runs SetWinOrLose.
 * That step flashes each active marker green or red from the public correct flag, which is read at
 * that moment, then hides buttons and markers. currentButton and currentMarker carry the last
 * activated slot between these calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FencingUIManager : MonoBehaviour
{
    public UnityAction ActionStart;
    public UnityAction ActionOver;
    [HideInInspector]
    public bool correct;
    [SerializeField]
    private GameObject hands;

    [SerializeField]
    private GameObject defenceButtons;

    [SerializeField]
    private GameObject attackButtons;
    [SerializeField]
    private GameObject[] defenceMeditors;
    [SerializeField]
    private GameObject[] attackMeditors;
    bool inTutorial;
    private float timePlayerPress = 0.5f;
    private bool beenPressed;
    bool firstTime = false;
    GameObject currentMarker;
    GameObject currentButton;
    UIController currentFade;





    private void Awake()
    {
        // All answer buttons start hidden; each Set call re-shows only the one it needs.
        for (int i = 0; i < defenceButtons.transform.childCount; i++)
        {
            defenceButtons.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < attackButtons.transform.childCount; i++)
        {
            attackButtons.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    public void SetTutotrialHands(Transform pointToGo)
    {
        // Enables the first child of hands and moves it onto the given marker; SetWinOrLose hides
        // it again.
        hands.transform.GetChild(0).gameObject.SetActive(true);
        hands.transform.position = pointToGo.position;
    }
    public void SetFade(bool fadeIn, float timeToDestroy = 10, bool destroyWhenAnimationsEnds = false)
    {

        // The fade canvas is created from the Resources prefab on first use, or whenever the field
        // reads null, and is reused afterwards; its lifetime is reset on every call.
        if (currentFade == null)
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), transform);
        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds);
        if (fadeIn)
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_In, false);
        }

        else
        {
            currentFade.DeactiveAnimations();
            currentFade.ChangeAnimation(UIController.FadeAnimations.Fade_Out, false);
        }
    }
    public void SetDefenceMeditors(bool[] hitMeditorsToActivate, float actionTime, bool tutorial = false)
    {
        inTutorial = tutorial;
        DesactivateAllHitMeditors();
        beenPressed = false;
        for (int i = 0; i < hitMeditorsToActivate.Length; i++)
        {

            if (hitMeditorsToActivate[i])
                currentButton = defenceButtons.transform.GetChild(i).gameObject;
            for (int j = 0; j < defenceMeditors[i].transform.childCount; j++)
            {
                defenceMeditors[i].gameObject.SetActive(hitMeditorsToActivate[i]);
                // Only child 1 of a marker is the shrinking ring; it is reset to scale 1 and any
                // running tween on it is cancelled, so a repeated prompt starts fresh.
                if (hitMeditorsToActivate[i] && j == 1)
                {
                    LeanTween.cancel(defenceMeditors[i].transform.GetChild(j).gameObject);
                    defenceMeditors[i].transform.GetChild(j).localScale = Vector2.one;
                    currentMarker = defenceMeditors[i];
                    // In the tutorial the button stays hidden until the tween ends, when
                    // DesactivateAllHitMeditors shows it.
                    if (!inTutorial)
                        currentButton.SetActive(true);
                    LeanTween.scale(defenceMeditors[i].transform.GetChild(j).gameObject, new Vector3(0.062f, 0.062f), actionTime).setOnComplete(WaitForPress);
                }
            }
        }
    }
    public void SetAttackMeditors(bool[] hitMeditorsToActivate, float actionTime, bool lastTime = false, bool tutorial = false)
    {
        inTutorial = tutorial;
        DesactivateAllHitMeditors();
        beenPressed = false;
        // lastTime is ignored until one attack marker has been shown, since firstTime is only set
        // once a marker is tweened.
        if (!firstTime)
            lastTime = false;

        for (int i = 0; i < hitMeditorsToActivate.Length; i++)
        {
            if (hitMeditorsToActivate[i])
                currentButton = attackButtons.transform.GetChild(i).gameObject;
            for (int j = 0; j < attackMeditors[i].transform.childCount; j++)
            {
                attackMeditors[i].gameObject.SetActive(hitMeditorsToActivate[i]);
                if (hitMeditorsToActivate[i] && j == 1)
                {
                    LeanTween.cancel(attackMeditors[i].transform.GetChild(j).gameObject);
                    attackMeditors[i].transform.GetChild(j).localScale = Vector2.one;
                    currentMarker = attackMeditors[i];
                    firstTime = true;
                    if (!inTutorial && !lastTime)
                        currentButton.SetActive(true);




                    // Attack rings shrink over half the action time plus that half divided by 1.4;
                    // with actionTime 2 that is 1 + 0.714 ≈ 1.71 s. On the last hit no button is
                    // shown and the tween ends in CompleteLastHit.
                    if (!lastTime)
                        LeanTween.scale(attackMeditors[i].transform.GetChild(j).gameObject, new Vector3(0.062f, 0.062f), actionTime / 2 + (actionTime / 2) / 1.4f).setOnComplete(WaitForPress);
                    else
                        LeanTween.scale(attackMeditors[i].transform.GetChild(j).gameObject, new Vector3(0.062f, 0.062f), actionTime / 2 + (actionTime / 2) / 1.4f).setOnComplete(CompleteLastHit);
                }
            }
        }
    }

    private void CompleteLastHit()
    {
        // Pauses the game for the final hit; DesactivateAllHitMeditors sets Time.timeScale back to
        // 1.
        Time.timeScale = 0;
        StartCoroutine(DesactivateAllHitMeditors());
    }

    private void WaitForPress()
    {
        // Only an unresolved level 1 tutorial prompt pauses time and shows the hand over the
        // current marker.
        if (!beenPressed && Level1Manager.playerLevel == 1 && inTutorial)
        {
            SetTutotrialHands(currentMarker.transform);
            Time.timeScale = 0;
        }

        StartCoroutine(DesactivateAllHitMeditors());
    }
    public IEnumerator DesactivateAllHitMeditors()
    {
        currentButton.SetActive(true);
        if (ActionStart != null)
        {
            ActionStart();
        }
        yield return new WaitForSeconds(timePlayerPress);
        Time.timeScale = 1;

        if (ActionOver != null)
        {
            ActionOver();
        }
        // Marks the prompt resolved; the next Set call clears it.
        beenPressed = true;
        StartCoroutine(SetWinOrLose());
    }
    public IEnumerator SetWinOrLose()
    {
        // Magenta is always replaced; correct picks green or red.
        Color currentColor = Color.magenta;
        if (correct)
            currentColor = Color.green;
        else
            currentColor = Color.red;
        for (int i = 0; i < defenceMeditors.Length; i++)
        {
            if (defenceMeditors[i].activeInHierarchy)
            {
                // Child 2 of each marker is the result flash: it snaps to full alpha, grows from
                // 0.1 to 0.5 and fades out over 0.3 s.
                GameObject markerToChangeAfterMiss = defenceMeditors[i].transform.GetChild(2).gameObject;

                LeanTween.alphaCanvas(markerToChangeAfterMiss.GetComponent<CanvasGroup>(), 1, 0);
                markerToChangeAfterMiss.transform.localScale = new Vector2(0.1f, 0.1f);
                LeanTween.scale(markerToChangeAfterMiss, new Vector2(0.5f, 0.5f), 0.3f);
                LeanTween.alphaCanvas(markerToChangeAfterMiss.GetComponent<CanvasGroup>(), 0, 0.3f);
                markerToChangeAfterMiss.GetComponent<Image>().color = currentColor;
            }

        }
        for (int i = 0; i < attackMeditors.Length; i++)
        {
            if (attackMeditors[i].activeInHierarchy)
            {
                GameObject markerToChangeAfterMiss = attackMeditors[i].transform.GetChild(2).gameObject;

                LeanTween.alphaCanvas(markerToChangeAfterMiss.GetComponent<CanvasGroup>(), 1, 0);
                markerToChangeAfterMiss.transform.localScale = new Vector2(0.1f, 0.1f);
                LeanTween.scale(markerToChangeAfterMiss, new Vector2(0.5f, 0.5f), 0.3f);
                LeanTween.alphaCanvas(markerToChangeAfterMiss.GetComponent<CanvasGroup>(), 0, 0.3f);
                markerToChangeAfterMiss.GetComponent<Image>().color = currentColor;
            }

        }
        for (int i = 0; i < defenceButtons.transform.childCount; i++)
        {
            defenceButtons.transform.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < attackButtons.transform.childCount; i++)
        {
            attackButtons.transform.GetChild(i).gameObject.SetActive(false);
        }
        // Buttons hide at once, while markers and the tutorial hand stay until the 0.3 s flash
        // ends.
        yield return new WaitForSeconds(0.3f);
        hands.transform.GetChild(0).gameObject.SetActive(false);
        for (int i = 0; i < defenceMeditors.Length; i++)
        {
            defenceMeditors[i].SetActive(false);
        }
        for (int i = 0; i < attackMeditors.Length; i++)
        {
            attackMeditors[i].SetActive(false);
        }
    }
    public void DisableAllCanvas()
    {
        // GetComponentsInChildren also returns a Canvas on this object, but it skips inactive
        // children.
        Canvas[] canvas = GetComponentsInChildren<Canvas>();
        foreach (var item in canvas)
        {
            item.enabled = false;
        }
    }
}
