/*
 * Drives the gameplay HUD: it animates a clock hand, trash and spirit sliders, money labels, day
 * icons, a row of stock icons and a map of workers grouped by job. Most of this runs through
 * LeanTween tweens and sprites loaded from Resources by path. Other game code calls the public
 * setters. Between calls it keeps only a little state, such as the clock angle, the last spirit
 * value and the previous stock contents, and this state turns later calls into changes. Awake must
 * run first, because it hides the map, fills the six-slot stock history and starts the flame pulse
 * loop that repeats itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Every serialized reference must be assigned in the inspector. Only map is checked for null (in
/// ResetMap); the other methods use their references directly.
/// </summary>
public class UIGameplay : MonoBehaviour
{
    [Header("Map settings")]
    [SerializeField] private GameObject map; //Mapa de trabajadores que tenemos
    /// <summary>
    /// One entry per map slot for harvest workers. SetMap sets a child named Image_Head to the
    /// worker's head and uses every child except the last as a stock marker.
    /// </summary>
    [SerializeField] private Image[] harvestImages;
    /// <summary>
    /// Same layout as harvestImages, filled with CollectBasket workers.
    /// </summary>
    [SerializeField] private Image[] collectersImages;
    /// <summary>
    /// Filled with SicknessCare workers. The parent of the first entry is also the group that
    /// SetMap hides when sickness care is unavailable.
    /// </summary>
    [SerializeField] private Image[] nursesImages;
    /// <summary>
    /// Same layout as harvestImages, filled with HouseKeeping workers.
    /// </summary>
    [SerializeField] private Image[] houseKeepersImages;
    /// <summary>
    /// Same layout as harvestImages, filled with Selling workers.
    /// </summary>
    [SerializeField] private Image[] sellersImages;
    /// <summary>
    /// Receives the Places value each time SetMap opens the map.
    /// </summary>
    [SerializeField] private JeanneIconFaceMap jeanneFace;


    [Space]
    /// <summary>
    /// Sprites de las cabezas de las mucamas
    /// </summary>
    [Tooltip("Sprites de las cabezas de las mucamas")]
    [SerializeField] private Sprite[] spritesWorkingStates;

    /// <summary>
    /// Parent of the stock icon row. Child i shows stock slot i, and its own first child carries
    /// the flash shown when that slot changes to enum value 0.
    /// </summary>
    [SerializeField] private GameObject stacksImages;

    /// <summary>
    /// Hand of the pass-day clock on clockCanvas. It is separate from the HUD clockHand.
    /// </summary>
    [SerializeField] private GameObject clockHandAnimation;
    /// <summary>
    /// Index 0 is the panel for a trash loss and index 1 is the panel for any other loss, as chosen
    /// by SetLoseCanvas.
    /// </summary>
    [SerializeField] private GameObject[] losetypes;
    [SerializeField] private Canvas loseCanvas;
    [SerializeField] private Canvas clockCanvas;
    [SerializeField] private Canvas dayTimeTextCanvas;
    [SerializeField] private Canvas gastonWorkCanvas;
    /// <summary>
    /// Only index 1 is read, as the flash sprite over a stock slot that just changed to enum value
    /// 0.
    /// </summary>
    [SerializeField] private Sprite[] stockEffect;

    [Header("Hud")]
    [SerializeField] private Button assistantButton;
    [SerializeField] private Image spiritAura;
    /// <summary>
    /// Tinted the same as spiritAura. It also needs a CanvasGroup, which is what fades it in and
    /// out.
    /// </summary>
    [SerializeField] private Image spiritAuraIndicator;
    [SerializeField] private Image spiritJeanne;
    [SerializeField] private Image trashIcon;
    /// <summary>
    /// Switched on and off only by the threshold check in SetTrashSlider.
    /// </summary>
    [SerializeField] private Image trashAlert;
    /// <summary>
    /// Switched on and off only by the check in SetSpiritSlider.
    /// </summary>
    [SerializeField] private Image spiritAlert;

    [SerializeField] private Slider trashSlider;
    [SerializeField] private Slider spiritSlider;
    /// <summary>
    /// The two end colours of the spirit tint, which are blended by the ratio of spirit to its
    /// maximum.
    /// </summary>
    [SerializeField] private Color goodColor;
    [SerializeField] private Color badColor;

    /// <summary>
    /// Rotated around Z by SetClockHand and SetClockHandForTutorial. Its parent is the clock HUD
    /// that ActivateClockHud toggles.
    /// </summary>
    [SerializeField] private GameObject clockHand;
    [Header("Current Followers")]
    [Tooltip("Slots de los trabajadores que te siguen")]
    [SerializeField] private GameObject[] workersSlots;

    [Space]
    [Header("Tutorial")]
    [SerializeField] private Canvas tutorialCanvas;

    [Header("Money settings")]
    [SerializeField] private Text moneyText;
    [SerializeField] private Text addText;
    [SerializeField] private Text restText;
    [SerializeField] private Color normalMoneyColor;
    /// <summary>
    /// Used while the money shown is 100 or less.
    /// </summary>
    [SerializeField] private Color alertMoneyColor;

    /// <summary>
    /// Makes the first SetClockHand call rotate to the starting angle without the 90 degree step.
    /// </summary>
    private bool firstTime = true;
    /// <summary>
    /// Fade canvas that SetFade creates on demand and reuses while it still exists.
    /// </summary>
    private UIController currentFade;
    /// <summary>
    /// Filled by SetStocks with the slots that just received an item, then read by the
    /// SetStocksTransitions coroutine.
    /// </summary>
    private List<TransitionOverScreen> stocksToMove = new List<TransitionOverScreen>();
    /// <summary>
    /// Day icon that SetDaytimeText pops and OnCompleteDayShow then marks finished.
    /// </summary>
    private Image currentDayRepresentation;

    //For players resources
    private Chapter2Resources[] pastPlayerResources;
    /// <summary>
    /// Screen point the stock icons fly from. SetStocks stops early when this is null.
    /// </summary>
    private Vector3? currentOriginPoint;
    private Vector3? currentDestinyPoint;
    /// <summary>
    /// Target Z rotation of clockHand. It starts at 0, drops 90 on each later SetClockHand call and
    /// goes back to 90 once it reaches -270.
    /// </summary>
    private float angle;
    private float spiritAlertAlert;
    private float trashAlertAlert;

    
    #region Base Methods
    private void Awake()
    {
        ResetMap();
        // A duration of 0 hides the indicator at once, so it appears only when SetSpiritSlider
        // fades it in.
        LeanTween.alphaCanvas(spiritAuraIndicator.GetComponent<CanvasGroup>(), 0f, 0f);



        // Six entries, indexed by slot in SetStocks. Starting every slot at Nothing makes the
        // first item placed in any slot count as new.
        pastPlayerResources = new Chapter2Resources[6];
        for (int i = 0; i < pastPlayerResources.Length; i++)
        {
            pastPlayerResources[i] = Chapter2Resources.Nothing;
        }

        // Starts the flame pulse. Each tween schedules the next when it completes, so the pulse
        // never stops on its own.
        SetFireTween();
    }
    #endregion
    #region HUD Methods
    /// <summary>
    /// Pauses or resumes every LeanTween on clockHand, including the day rotation from
    /// SetClockHand, so on resume the hand finishes its remaining time.
    /// </summary>
    public void PauseClock(bool pause)
    {
        if (pause)
        {
            LeanTween.pause(clockHand);
        }
        else
        {
            LeanTween.resume(clockHand);
        }
    }
    public void ActivateClockHud(bool activate)
    {
        clockHand.transform.parent.gameObject.SetActive(activate);
    }

    /// <summary>
    /// Slides the bar to valueToSet over one second. While a slide is still running, the new target
    /// is dropped for the bar, but the alert still follows the new value. For example, with a
    /// threshold of 80, a call with 85 during a slide shows the alert while the bar keeps heading
    /// to its older target.
    /// </summary>
    public void SetTrashSlider(float valueToSet, float amountToShowAlert)
    {
        if(!LeanTween.isTweening(trashSlider.gameObject) )
        {
            LeanTween.value(trashSlider.gameObject, value => 
            {
                trashSlider.value = value;
            }, trashSlider.value, valueToSet, 1);

        }
        trashAlert.enabled = valueToSet >= amountToShowAlert;
    }

    public void SetSpiritSlider(float valueToSet, float maxSpirit, bool showAlertFromNow)
    {
        // Leaves 20 percent headroom above the maximum. A max of 100 gives a bar range of 120, so
        // full spirit fills five sixths of the bar.
        spiritSlider.maxValue = maxSpirit + maxSpirit * 0.2f;
        // The alert shows only once the caller allows it and spirit is below the maximum.
        spiritAlert.enabled = showAlertFromNow && valueToSet < maxSpirit;
        if (!LeanTween.isTweening(spiritSlider.gameObject))
        {
            LeanTween.value(spiritSlider.gameObject, value =>
            {
                spiritSlider.value = value;
            }, spiritSlider.value, valueToSet, 1);
        }
        // Example: 50 of a max of 100 gives a tint halfway between badColor and goodColor.
        // Color.Lerp clamps the ratio, so values above the max stay at goodColor.
        spiritAura.color = Color.Lerp(badColor, goodColor, valueToSet / maxSpirit);
        spiritAuraIndicator.color = Color.Lerp(badColor, goodColor, valueToSet / maxSpirit);

        // Loads every sprite under this path on each call; the branches below pick one by name.
        Sprite[] sprites = Resources.LoadAll<Sprite>("Chapter2/2D/HUD/UI_Spirituality");

        // lastSpiritValue is -1 only before the first call, so the indicator flashes on changes
        // after the first call and not on the initial value.
        if(lastSpiritValue != valueToSet && lastSpiritValue != -1)
        {
            lastSpiritValue = valueToSet;

            // Cancelling a running fade lets a quick second change restart the flash from the
            // indicator's current alpha.
            if(LeanTween.isTweening(spiritAuraIndicator.gameObject))
            {
                LeanTween.cancel(spiritAuraIndicator.gameObject);
            }

            // Fades the indicator in over one second; SetSpiritAuraIndicator then fades it out
            // over two.
            LeanTween.alphaCanvas(spiritAuraIndicator.GetComponent<CanvasGroup>(), 1, 1).setOnComplete(SetSpiritAuraIndicator);
        }

        // With a max of 100, values below 50 pick BadSpirit, 50 to 99.x pick MediumSpirit and 100
        // or more pick HighSpirit. If no sprite has the wanted name, the current sprite stays.
        if (valueToSet < maxSpirit * 0.5f)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if(sprites[i].name == "BadSpirit")
                {
                    spiritJeanne.sprite = sprites[i];
                    break;
                }
            }

            // spiritSize is the smaller end of the flame pulse. The next SetFireTween leg that
            // heads away from 0.5 uses it.
            spiritSize = 0.45f;

        }else if(valueToSet >= maxSpirit)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name == "HighSpirit")
                {
                    spiritJeanne.sprite = sprites[i];
                    break;
                }
            }
            spiritSize = 0.55f;

        }else
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i].name == "MediumSpirit")
                {
                    spiritJeanne.sprite = sprites[i];
                    break;
                }
            }
            spiritSize = 0.55f;
        }

        // Resizes the Image to the chosen sprite's own pixel size.
        spiritJeanne.SetNativeSize();

        // The first value is recorded only here, after the flash check above; that order is what
        // skips the flash on the first call.
        if (lastSpiritValue == -1)
        {
            lastSpiritValue = valueToSet;
        }
        
    }


    /// <summary>
    /// -1 marks that SetSpiritSlider has not run yet.
    /// </summary>
    float lastSpiritValue = -1;
    /// <summary>
    /// The pulse alternates between this scale and 0.5. SetSpiritSlider sets it to 0.45 or 0.55.
    /// </summary>
    float spiritSize = 0.3f;
    /// <summary>
    /// Each leg picks its target by comparing the current x scale exactly with 0.5: at 0.5 it heads
    /// to spiritSize, at any other scale it heads back to 0.5. Each leg takes a random 0.5 to 3
    /// seconds and calls this method again when it completes.
    /// </summary>
    void SetFireTween()
    {

       if(spiritJeanne.transform.localScale.x == 0.5f)
       {
            LeanTween.scale(spiritJeanne.gameObject, new Vector3(spiritSize, spiritSize, spiritSize), Random.Range(0.5f, 3)).setOnComplete(SetFireTween);
       }
        else
        {
            LeanTween.scale(spiritJeanne.gameObject, new Vector3(0.5f, 0.5f, 0.5f), Random.Range(0.5f, 3)).setOnComplete(SetFireTween);
        }
    }

    void SetSpiritAuraIndicator()
    {
        LeanTween.alphaCanvas(spiritAuraIndicator.GetComponent<CanvasGroup>(), 0, 2);
    }
    
    /// <summary>
    /// Turns the hand over one second to a fixed angle for each DayTimes value: 45 for Morning,
    /// then 90 degrees less per step, down to -225 for Night. Any other value turns it to 0. It
    /// leaves angle and firstTime untouched, so SetClockHand keeps counting from its own stored
    /// angle.
    /// </summary>
    public void SetClockHandForTutorial(DayTimes dayToSetClock)
    {
        float angleToRotate = 0;

        switch (dayToSetClock)
        {
            case DayTimes.Morning:
                angleToRotate = 45;
                break;
            case DayTimes.Midday:
                angleToRotate = -45;
                break;
            case DayTimes.Sunset:
                angleToRotate = -135;
                break;
            case DayTimes.Night:
                angleToRotate = -225;
                break;
        }

        LeanTween.rotateLocal(clockHand, new Vector3(0, 0, angleToRotate), 1);
    }
    /// <summary>
    /// The first call rotates to 0. Each later call first steps angle down by 90, so successive
    /// calls target 0, -90, -180 and -270, each over timeToPassDay seconds. CompleteClock then
    /// wraps -270 to 90, and the next step brings the hand back to 0.
    /// </summary>
    public void SetClockHand(float timeToPassDay)
    {

        if (!firstTime)
        {
            angle -= 90;
        }

        LeanTween.rotateLocal(clockHand, new Vector3(0, 0, angle), timeToPassDay).setOnComplete(CompleteClock);

        firstTime = false;
    }

    void CompleteClock()
    {
        if (angle <= -270)
        {
            angle = 90;

            // Snapping to 90 gives the same visible rotation as -270, so the next 90 degree tween
            // to 0 starts from a matching pose.
            clockHand.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }
    }

    /// <summary>
    /// Creates the fade canvas the first time, or again after it has been destroyed, and resets its
    /// lifetime on every call. isEnabled true plays Fade_In and false plays Fade_Out, each after
    /// stopping the running animations.
    /// </summary>
    public void SetFade(bool isEnabled, float timeToDestroy = 10f, bool destroyWhenAnimationsEnds = false)
    {
        if (currentFade == null)
        {
            currentFade = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasFade"), this.transform);
        }

        currentFade.SetLifeTime(timeToDestroy, destroyWhenAnimationsEnds, null);

        // Unity's bool conversion also treats a destroyed controller as false.
        if (currentFade)
        {
            if (isEnabled)
            {
                currentFade.DeactiveAnimations();

                currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_In, false, true);
            }
            else
            {
                currentFade.DeactiveAnimations();
                currentFade.ChangeAnimation<UIController.FadeAnimations>(UIController.FadeAnimations.Fade_Out, false, true);
            }
        }
    }
    #endregion
    #region Change day Methods
    public void SetDaytimeText(bool activate, int currentDay, int maxDays)
    {
        dayTimeTextCanvas.enabled = activate;
        HorizontalLayoutGroup daysImages = dayTimeTextCanvas.GetComponentInChildren<HorizontalLayoutGroup>();

        // Clamps maxDays to the number of icons under the layout group and logs an error when it
        // has to.
        if (maxDays > daysImages.transform.childCount)
        {
            Debug.LogError("Se ha superado el numero de dias maximos");
            maxDays = daysImages.transform.childCount;
        }

        // Example: maxDays 5 and currentDay 2 give daysLeft 3. Icons 0 to 2 are marked finished
        // and icon 3 is the one that pops. currentDay must keep daysLeft between 0 and the icon
        // count minus one.
        int daysLeft = maxDays - currentDay;
        int totalImages = daysImages.transform.childCount;

        if (activate)
        {
            for (int i = 0; i < totalImages; i++)
            {
                // Shows only the first maxDays icons.
                daysImages.transform.GetChild(i).gameObject.SetActive(maxDays > i);
            }

            for (int i = 0; i < daysLeft; i++)
            {
                // Icons before daysLeft are marked finished at once. The icon at daysLeft gets the
                // finished sprite only after its pop.
                daysImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/UI/UI_DaysFinished");
            }

            currentDayRepresentation = daysImages.transform.GetChild(daysLeft).GetComponent<Image>();

            // Pops the current icon to 1.3 over 0.4 seconds. OnCompleteDayShow then swaps its
            // sprite and shrinks it back to 1 over 0.2 seconds.
            LeanTween.scale(currentDayRepresentation.gameObject, new Vector2(1.3f, 1.3f), 0.4f).setOnComplete(OnCompleteDayShow);

        }
        else
        {
            // Hiding resets the first maxDays icons to the days-left sprite, so the next
            // activation starts from unfinished icons.
            for (int i = 0; i < maxDays; i++)
            {
                daysImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load< Sprite>("Chapter2/2D/UI/UI_DaysLeft");
                daysImages.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

    }

    void OnCompleteDayShow()
    {
        currentDayRepresentation.sprite = Resources.Load<Sprite>("Chapter2/2D/UI/UI_DaysFinished");
        LeanTween.scale(currentDayRepresentation.gameObject, Vector2.one, 0.2f);
    }
    /// <summary>
    /// Plays the night clock sound, shows clockCanvas and sweeps its hand from 90 to -990 over six
    /// seconds, which is 1080 degrees or three full turns. DisabledClockAnimation hides the canvas
    /// again.
    /// </summary>
    public void SetPassDayClockAnimation()
    {
        SoundManager.PlaySoundByName("UI_ClockNight", false);
        clockCanvas.enabled = true;
        clockHandAnimation.transform.localRotation = Quaternion.Euler(0, 0, 90);
        LeanTween.rotateLocal(clockHandAnimation, new Vector3(0, 0, -990), 6);
    }

    /// <summary>
    /// Spawns a day-and-night canvas and hands it a lifetime of 1 with destroyWhenAnimationsEnds
    /// set and the callback. With pastDayToNight true it first switches to the NightToDay
    /// animation; otherwise the prefab's default animation plays.
    /// </summary>
    public void SetAnimationChangingDay(bool pastDayToNight = false, UnityEngine.Events.UnityAction CompleteAnimationCallback = null)
    {
        UIController controller = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasDayAndNight"), transform);

        if (pastDayToNight)
        {
            controller.ChangeAnimation<string>("NightToDay", false, true);
        }

        controller.SetLifeTime(1, true, CompleteAnimationCallback);
    }
    #endregion

    /// <summary>
    /// Stores both arguments as given, so an omitted argument clears its point. SetStocks needs a
    /// non-null origin, so this should run before it.
    /// </summary>
    public void UpdateOriginDestiny(Vector3? origin = null, Vector3? destiny = null)
    {
        if (origin != null)
        {
            currentOriginPoint = origin;
        }
        else
        {
            currentOriginPoint = null;
        }


        if(destiny != null)
        {
            currentDestinyPoint = destiny;
        }
        else
        {
            currentDestinyPoint = null;
        }
    }

    /// <summary>
    /// Sets each stock icon from playerStocks. Each slot whose contents changed to an item flies in
    /// from currentOriginPoint, and each slot that changed to enum value 0 flashes. A change is
    /// judged against pastPlayerResources, which is then overwritten with the new contents.
    /// </summary>
    public void SetStocks(Chapter2Resources[] playerStocks)
    {
        for (int i = 0; i < playerStocks.Length; i++)
        {
            switch (playerStocks[i])
            {
                case Chapter2Resources.Nothing:
                    // Nothing hides the slot at once. An item only swaps the sprite; a newly
                    // placed item is made visible again when its flight starts.
                    LeanTween.alphaCanvas(stacksImages.transform.GetChild(i).GetComponent<CanvasGroup>(), 0, 0);
                    break;
                case Chapter2Resources.Grapes:
                    stacksImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_GrapesIcon");
                    break;
                case Chapter2Resources.FoodBasket:
                    stacksImages.transform.GetChild(i).GetComponent<Image>().sprite = Resources.Load<Sprite>("Chapter2/2D/HUD/SP_FoodIcon");
                    break;
            }
        }

        stocksToMove.Clear();
        // Loops over the icon children, so playerStocks and the six-entry history need at least as
        // many entries as stacksImages has children.
        for (int i = 0; i < stacksImages.transform.childCount; i++)
        {
            print($"PlayerStock:{playerStocks[i]} | pastPlayerResources:{pastPlayerResources[i]} | Bool1:{playerStocks[i] == Chapter2Resources.FoodBasket || playerStocks[i] == Chapter2Resources.Grapes} | Bool2:{playerStocks[i] != pastPlayerResources[i]}");
            // Example: a slot going from Nothing to Grapes is queued for a flight, while Grapes to
            // Grapes is not.
            if (playerStocks[i] == Chapter2Resources.FoodBasket || playerStocks[i] == Chapter2Resources.Grapes)
            {
                if (playerStocks[i] != pastPlayerResources[i])
                {

                    Transform stackImage = stacksImages.transform.GetChild(i);

                    stackImage.GetComponent<Image>().enabled = true;

                    // A missing origin logs an error and leaves the whole method. No flights start
                    // and the history keeps the old contents, so the next call sees the same
                    // change again.
                    if (currentOriginPoint == null)
                    {
                        Debug.LogError("No hay un punto de origen valido");
                        return;
                    }

                    // Reuses the slot's TransitionOverScreen, and adds one carrying the slot's
                    // current sprite the first time.
                    if (stackImage.TryGetComponent<TransitionOverScreen>(out TransitionOverScreen moverReference))
                    {
                        stocksToMove.Add(moverReference);
                    }
                    else
                    {
                        TransitionOverScreen mover = stackImage.gameObject.AddComponent<TransitionOverScreen>();
                        mover.spriteToShow = stackImage.GetComponent<Image>().sprite;
                        stocksToMove.Add(mover);
                    }
                }
            }

            // A slot that changed to enum value 0 shows stockEffect[1] on its first child at full
            // alpha, which StockBackToNormal then fades out over one second.
            if ((int)playerStocks[i] == 0)
            {
                if (playerStocks[i] != pastPlayerResources[i])
                {
                    print("1.5f");
                    stacksImages.transform.GetChild(i).GetChild(0).GetComponent<Image>().sprite = stockEffect[1];
                    LeanTween.alphaCanvas(stacksImages.transform.GetChild(i).GetChild(0).GetComponent<CanvasGroup>(), 1, 0);
                    StockBackToNormal(stacksImages.transform.GetChild(i).GetChild(0).GetComponent<CanvasGroup>());
                }
            }

        }

        // The coroutine starts the first flight within this call; the remaining flights follow at
        // half-second intervals.
        StartCoroutine(SetStocksTransitions());

        // Records the new contents so that only later changes count as new.
        for (int i = 0; i < playerStocks.Length; i++)
        {
            if (playerStocks[i] != pastPlayerResources[i])
            {
                pastPlayerResources[i] = playerStocks[i];
            }
        }
    }

    /// <summary>
    /// For each queued slot it sets full alpha, flies the icon from the origin to the slot's own
    /// local position and waits 0.5 seconds. The list is shared, so a SetStocks call during a wait
    /// clears and refills it under the running coroutine.
    /// </summary>
    IEnumerator SetStocksTransitions()
    {
        for (int i = 0; i < stocksToMove.Count; i++)
        {
            LeanTween.alphaCanvas(stocksToMove[i].GetComponent<CanvasGroup>(), 1, 0);
            // The cast to Vector2 drops the origin's z.
            stocksToMove[i].originPoint = (Vector2)currentOriginPoint.Value;
            stocksToMove[i].destinyPoint = (Vector2)stocksToMove[i].transform.localPosition;
            stocksToMove[i].StartDestination(OnCompleteTransition);

            yield return new WaitForSeconds(0.5f);
        }
    }

    void OnCompleteTransition(TransitionOverScreen completedComponent)
    {

    }

    void StockBackToNormal(CanvasGroup stockToSet)
    {
        LeanTween.alphaCanvas(stockToSet, 0, 1);
    }

    /// <summary>
    /// Grows the money text to 2x (z 1.2) over one second and then shrinks it back over one. Calls
    /// made while any tween runs on the text are ignored, so rapid calls do not stack.
    /// </summary>
    public void ShowNoMoneySignal()
    {
        if(!LeanTween.isTweening(moneyText.gameObject))
        {
            LeanTween.scale(moneyText.gameObject, new Vector3(2f, 2f, 1.2f), 1).setOnComplete(SetMoneyTextBackToNormal);
        }
    }

    void SetMoneyTextBackToNormal()
    {
        LeanTween.scale(moneyText.gameObject, Vector3.one, 1);
    }

    #region ResourcesSetters
    /// <summary>
    /// Cancels any running float and shows the label fully opaque. For nonzero money it writes
    /// +money, places the label at (-241, -260), and fades it out over two seconds while it rises
    /// to local y -220. Zero leaves the label visible with its old text.
    /// </summary>
    public void PrintAddResources(int money = 0)
    {
        if(LeanTween.isTweening(addText.gameObject))
        {
            LeanTween.cancel(addText.gameObject);
        }

        LeanTween.alphaText(addText.rectTransform, 1, 0);

        if (money != 0)
        {
            addText.text = "+" + money;
            addText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-241, -260);
            LeanTween.alphaText(addText.rectTransform, 0, 2);
            LeanTween.moveLocalY(addText.gameObject, -220, 2);
        }
        

    }

    /// <summary>
    /// Mirror of PrintAddResources for losses: the -money label starts lower, at y -320, and sinks
    /// to -360.
    /// </summary>
    public void PrintRestResources( int money = 0)
    {
        if (LeanTween.isTweening(restText.gameObject))
        {
            LeanTween.cancel(restText.gameObject);
        }

        LeanTween.alphaText(restText.rectTransform, 1, 0);

        if (money != 0)
        {
            restText.text = "-" + money;
            restText.GetComponent<RectTransform>().anchoredPosition = new Vector2(-241, -320);
            LeanTween.alphaText(restText.rectTransform, 0, 2);
            LeanTween.moveLocalY(restText.gameObject, -360, 2);
        }

    }

    /// <summary>
    /// Example: 100 shows in alertMoneyColor and 101 in normalMoneyColor.
    /// </summary>
    public void UpdateResources( int money = 0)
    {
        moneyText.text = money.ToString();
        if (money <= 100)
        {
            moneyText.color = alertMoneyColor;
        }
        else
        {
            moneyText.color = normalMoneyColor;
        }
    }

    #endregion
    #region Manage Map character

    /// <summary>
    /// Opens the map for a room and sorts workers into five lists by myCurrentWork. Each group's
    /// slots are filled in order: slot i shows the i-th worker of that job, or is hidden when the
    /// job has fewer workers. Workers beyond a group's slot count are not shown, and workers with
    /// any other Works value go to no group.
    /// </summary>
    public void SetMap(List<Worker> workers, bool sicknessCareAble = false, Places places = Places.Attic)
    {
        map.SetActive(true);
        jeanneFace.SetInMap(places);

        print($"Se esta enviando a la habitacion {places}");

        // When sickness care is unavailable the nurses group is hidden as a whole, but its slots
        // are still filled below.
        if (!sicknessCareAble)
        {
            nursesImages[0].transform.parent.gameObject.SetActive(false);
        }
        else
        {
            nursesImages[0].transform.parent.gameObject.SetActive(true);
        }


        List<Worker> harvestWorkers = new List<Worker>();
        List<Worker> collectersWorkers = new List<Worker>();
        List<Worker> sellersWorkers = new List<Worker>();
        List<Worker> houseKeepersWorkers = new List<Worker>();
        List<Worker> sicknessCare = new List<Worker>();

        for (int i = 0; i < workers.Count; i++)
        {
            switch (workers[i].myCurrentWork)
            {
                case Works.Harvest:
                    harvestWorkers.Add(workers[i]);
                    break;
                case Works.CollectBasket:
                    collectersWorkers.Add(workers[i]);
                    break;
                case Works.Selling:
                    sellersWorkers.Add(workers[i]);
                    break;
                case Works.HouseKeeping:
                    houseKeepersWorkers.Add(workers[i]);
                    break;
                case Works.SicknessCare:
                    sicknessCare.Add(workers[i]);
                    break;
            }
        }

        // Example: for a worker whose WorkBase reports 2 stocks, children 0 and 1 are switched on
        // and the others up to the second-to-last are switched off; the last child is never
        // touched.
        for (int i = 0; i < harvestImages.Length; i++)
        {
            if (harvestWorkers.Count > i)
            {
                harvestImages[i].gameObject.SetActive(true);
            
                harvestImages[i].transform.Find("Image_Head").GetComponent<Image>().sprite = spritesWorkingStates[harvestWorkers[i].skin];

                for (int j = 0; j < harvestImages[i].transform.childCount - 1; j++)
                {
                    if (j < harvestWorkers[i].GetComponent<WorkBase>().GetStocks())
                    {
                        harvestImages[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        harvestImages[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // An empty slot also switches its markers off, so a worker shown there earlier
                // leaves no markers behind.
                harvestImages[i].gameObject.SetActive(false);

                for (int j = 0; j < harvestImages[i].transform.childCount - 1; j++)
                {
                    harvestImages[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        // Same fill as the harvest loop, for collectors.
        for (int i = 0; i < collectersImages.Length; i++)
        {
            if (collectersWorkers.Count > i)
            {
                collectersImages[i].gameObject.SetActive(true);

                collectersImages[i].transform.Find("Image_Head").GetComponent<Image>().sprite = spritesWorkingStates[collectersWorkers[i].skin];

                for (int j = 0; j < collectersImages[i].transform.childCount - 1; j++)
                {
                    if (j < collectersWorkers[i].GetComponent<WorkBase>().GetStocks())
                    {
                        collectersImages[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        collectersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                collectersImages[i].gameObject.SetActive(false);

                for (int j = 0; j < collectersImages[i].transform.childCount - 1; j++)
                {
                    collectersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        // Same fill for sellers.
        for (int i = 0; i < sellersImages.Length; i++)
        {
            if (sellersWorkers.Count > i)
            {
                sellersImages[i].gameObject.SetActive(true);

                sellersImages[i].transform.Find("Image_Head").GetComponent<Image>().sprite = spritesWorkingStates[sellersWorkers[i].skin];

                for (int j = 0; j < sellersImages[i].transform.childCount - 1; j++)
                {
                    if (j < sellersWorkers[i].GetComponent<WorkBase>().GetStocks())
                    {
                        sellersImages[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        sellersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                sellersImages[i].gameObject.SetActive(false);

                for (int j = 0; j < sellersImages[i].transform.childCount - 1; j++)
                {
                    sellersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        // Same fill for housekeepers.
        for (int i = 0; i < houseKeepersImages.Length; i++)
        {
            if (houseKeepersWorkers.Count > i)
            {
                houseKeepersImages[i].gameObject.SetActive(true);

                houseKeepersImages[i].transform.Find("Image_Head").GetComponent<Image>().sprite = spritesWorkingStates[houseKeepersWorkers[i].skin];

                for (int j = 0; j < houseKeepersImages[i].transform.childCount - 1; j++)
                {
                    if (j < houseKeepersWorkers[i].GetComponent<WorkBase>().GetStocks())
                    {
                        houseKeepersImages[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        houseKeepersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                houseKeepersImages[i].gameObject.SetActive(false);

                for (int j = 0; j < houseKeepersImages[i].transform.childCount - 1; j++)
                {
                    houseKeepersImages[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

        // Same fill for nurses, which runs even while their group is hidden.
        for (int i = 0; i < nursesImages.Length; i++)
        {
            if (sicknessCare.Count > i)
            {
                nursesImages[i].gameObject.SetActive(true);

                nursesImages[i].transform.Find("Image_Head").GetComponent<Image>().sprite = spritesWorkingStates[sicknessCare[i].skin];

                for (int j = 0; j < nursesImages[i].transform.childCount - 1; j++)
                {
                    if (j < sicknessCare[i].GetComponent<WorkBase>().GetStocks())
                    {
                        nursesImages[i].transform.GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        nursesImages[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                nursesImages[i].gameObject.SetActive(false);

                for (int j = 0; j < nursesImages[i].transform.childCount - 1; j++)
                {
                    nursesImages[i].transform.GetChild(j).gameObject.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Returns early when no map is assigned, because Awake calls this before anything else.
    /// </summary>
    public void ResetMap()
    {
        if(map == null)
        {
            return;
        }

        map.SetActive(false);
    }
    #endregion

    #region TutorialMethods
    /// <summary>
    /// Step 0 hides the assistant button and both bar panels. Steps 1, 2 and 3 each reveal one
    /// element: the spirit bar, the assistant button and the trash bar. Other values change
    /// nothing, and a step only shows its own element, so a skipped step leaves its element hidden.
    /// </summary>
    public void SetForTutorial(int tutorialProgress)
    {

        switch (tutorialProgress)
        {
            case 0:
                assistantButton.gameObject.SetActive(false);
                spiritSlider.transform.parent.gameObject.SetActive(false);
                trashSlider.transform.parent.gameObject.SetActive(false);
                break;
            case 1:
                spiritSlider.transform.parent.gameObject.SetActive(true);
                break;
            case 2:
                assistantButton.gameObject.SetActive(true);
                break;
            case 3:
                trashSlider.transform.parent.gameObject.SetActive(true);
                break;
            default:
                //No es necesario nada mas
                break;
        }
    }

    /// <summary>
    /// Any id other than 0, 1 or 2 returns null, so callers must check the result.
    /// </summary>
    public GameObject GetTutorialButtonReference(int buttonId)
    {
        GameObject outPutButton = null;

        //Button Eutanasia, SpiritBar, TrashBar

        switch (buttonId)
        {
            case 0:
                outPutButton = assistantButton.gameObject;
                break;
            case 1:
                outPutButton = spiritSlider.transform.parent.gameObject;
                break;
            case 2:
                outPutButton = trashSlider.transform.parent.gameObject;
                break;
            default:
                //No es necesario nada mas
                break;
        }

        return outPutButton;
    }

    public void SetTutorialWindow(bool enabled)
    {
        tutorialCanvas.enabled = enabled;
    }

    #endregion
    #region

    /// <summary>
    /// Spawns the clock animation canvas. For Sunset or Night it asks the canvas's
    /// ChangeHourBehaviour to show that hour with the values passed here; for any other day time
    /// the spawned canvas gets no ChangeHour call.
    /// </summary>
    public void SetClockAnimationForTutorial(DayTimes dayTimeToShow)
    {
        UIController clockWindow = UIFactory.SetUI(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasClockAnimation"), transform);

        switch (dayTimeToShow)
        {
            case DayTimes.Sunset:
                clockWindow.GetComponent<ChangeHourBehaviour>().ChangeHour(DayTimes.Sunset, true, 0);
                break;
            case DayTimes.Night:
                clockWindow.GetComponent<ChangeHourBehaviour>().ChangeHour(DayTimes.Night, true, 999);
                break;
            default:
                //No es necesario que este la ventana
                break;
        }
    }
    public void DisabledClockAnimation()
    {
        clockCanvas.enabled = false;
    }
    #endregion

    /// <summary>
    /// Shows or hides the marker on the assistant button's first child, and plays the alert sound
    /// in both cases.
    /// </summary>
    public void SetAssistantAlert(bool activate)
    {
        assistantButton.transform.GetChild(0).gameObject.SetActive(activate);
        SoundManager.PlaySoundByName("A_Assitant_Alert", false);
    }

    /// <summary>
    /// Enables or disables the lose canvas and activates one panel: losetypes[0] for a trash loss,
    /// losetypes[1] otherwise.
    /// </summary>
    public void SetLoseCanvas(bool enabled, bool loseForTrash)
    {
        loseCanvas.enabled = enabled;

        if (loseForTrash)
        {
            losetypes[0].SetActive(true);
        }
        else
        {
            losetypes[1].SetActive(true);
        }
    }

    /// <summary>
    /// Subscribers receive the work id passed to SetOfficeToCheck. With no subscriber the call does
    /// nothing.
    /// </summary>
    public UnityEngine.Events.UnityAction<int> GastonOfficeAssigned;

    public void SetOfficeToCheck(int workID)
    {
        if (GastonOfficeAssigned != null)
        {
            GastonOfficeAssigned.Invoke(workID);
        }
    }
    public void SetGastonWindow(bool enable)
    {
        gastonWorkCanvas.enabled = enable;
    }


    #region Bartender methods
    /// <summary>
    /// Returns the slot at workerID directly, so the id must be within workersSlots.
    /// </summary>
    public GameObject GetCustomWorkerSlot(int workerID)
    {
        return workersSlots[workerID];
    }

    /// <summary>
    /// Returns the array the component itself uses, so any changes a caller makes show up in later
    /// head lookups.
    /// </summary>
    public Sprite[] GetAllHeads()
    {
        return spritesWorkingStates;
    }

    /// <summary>
    /// Keeps only followers that have a Worker component, then fills slots in order: slot i shows
    /// follower i's head and the remaining slots are hidden. Followers beyond the slot count are
    /// not shown.
    /// </summary>
    public void UpdateWorkerSlots(List<FollowAI> currentAIsFollowingYou)
    {
        List<Worker> followersTemp = new List<Worker>();

        for (int i = 0; i < currentAIsFollowingYou.Count; i++)
        {
            if (currentAIsFollowingYou[i].TryGetComponent<Worker>(out Worker workerReference))
            {
                followersTemp.Add(workerReference);
            }
        }


        for (int i = 0; i < workersSlots.Length; i++)
        {
            if (followersTemp.Count > i)
            {
                workersSlots[i].SetActive(true);
                workersSlots[i].transform.GetChild(0).GetComponent<Image>().sprite = spritesWorkingStates[followersTemp[i].skin];
            }
            else
            {
                workersSlots[i].SetActive(false);
            }
        }
    }
    #endregion
}
