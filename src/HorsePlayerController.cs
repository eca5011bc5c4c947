/*
 * Runs the player for three runner types. In Chapter1Horse and Chapter3Pursuit, holding the jump
 * button grows impulse in Update from 250 at 100 per scaled second, and releasing clamps it to
 * 250–400 and pushes the Rigidbody2D up. In JeannetRunner, taps counted near an obstacle decide
 * whether the collider is disabled and the Dodge animation plays. Obstacle targets come from the
 * obstacle manager's children, taken in index order by SetObstaculesID and then ObstaculePassed.
 * Each target sets the charging window distance, charginStart, and the target impulse, charginEnd.
 * Initialized must come before SetObstaculesID, and for JeannetRunner SetForJeannetRunner too. A
 * tutorial mode slows or freezes Time.timeScale to guide the first two jumps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HorsePlayerController : MonoBehaviour
{
    public System.Action PlayerFall;
    public System.Action<bool> TutorialShowBar;
    [Space]
    [Header("RealTime datas")]
    public float impulse = 250;
    /// <summary>
    /// Recomputed every frame from height in the jumping modes. In JeannetRunner it is set only by
    /// Initialized and the dodge movement.
    /// </summary>
    [SerializeField] bool inGround;
    [Space]
    [Header("PlayersUIs and faces")]
    [SerializeField] Image[] jumpIndicators = null;
    [SerializeField] Slider jumpSlider = null;
    [SerializeField] GameObject[] correctSignals = null;
    [SerializeField] GameObject[] jeanneDifferentFaces = null;
    [SerializeField] GameObject jeanneFace = null;
    [Header("Testing")]
    [Tooltip("El jugador nunca pierde")]
    [SerializeField] bool dontLose = false;
    [Space]
    [Header("Runner Settings")]
    [Tooltip("Velocidad con que va realizar el movimiento de esquivar")]
    [SerializeField] float velocityToDodge = 0;
    [Tooltip("Velocidad con que va quedar en la posicion elegida")]
    [SerializeField] float velocityStayInPosition = 0;
    [Header("ButtonSettings")]
    [SerializeField] Image buttonImage = null;
    [SerializeField] Sprite[] buttonSprites = null;

    [Header("Taps")]
    [SerializeField] int currentNumberOfTaps = 0;
    [SerializeField] int tapAmount = 0;

    [Space]
    [Header("Settings")]
    [SerializeField] float groundDistance = 1;
    [SerializeField] bool withSlowSpeed = true;
    /// <summary>
    /// Time scale used for tutorial slow motion. Update compares Time.timeScale to it exactly, to
    /// tell whether this slow motion is active.
    /// </summary>
    float currentTutorialTime = 0.4f;
    Rigidbody2D myBody;
    /// <summary>
    /// Fills the slider toward charginEnd on its own clock, apart from the impulse the player
    /// charges.
    /// </summary>
    float showImpulse = 250;
    int[] obstaculesID;
    int[] tapsAmounts;
    /// <summary>
    /// Index of the next child of the obstacle manager to take as the target. SetObstaculesID reads
    /// child 0 and leaves it at 1.
    /// </summary>
    int obstaculesCount = 0;
    /// <summary>
    /// Counted in Delay. Tutorial mode ends once this reaches 2.
    /// </summary>
    int obstaclesNeverFailedAmount;

    bool playerFalls = false;
    bool charginSpeed = false;
    bool canJump = false;
    bool canImpulse = false;
    bool charginTutorialBar = false;
    bool stopSlowCamera;
    bool neverFails = false;
    bool buttonIsShaking;
    /// <summary>
    /// Set when the press window opens. It gates presses in the tutorial and tap counting in
    /// JeannetRunner.
    /// </summary>
    [SerializeField ]bool timeToPress;
    /// <summary>
    /// Set in the tutorial when the charge reaches charginEnd. Only then does a release jump.
    /// </summary>
    bool timeToJump;
    HorseObstaculeController currentObstacle;
    RunnerGameManager.TypeOfRunner typeOfRunner;
    Animator animator;

    GameObject obstaculesInGame;
    GameObject currentObstacule;

    float lastJump;
    float charginStart;
    float charginEnd;

    BoxCollider2D horseColllider2D;
    private void Awake()
    {
        myBody = GetComponent<Rigidbody2D>();
        animator = GetComponentInChildren<Animator>();
        animator.SetBool("Quiet", true);
        impulse = 250;
        if (buttonImage)
        {
            buttonImage.enabled = true;
        }
    }
    public void Initialized(bool cameraSlowStopAfterJump, RunnerGameManager.TypeOfRunner typeOfRunner)
    {
        if (Level1Manager.playerLevel == 1 && typeOfRunner == RunnerGameManager.TypeOfRunner.Chapter1Horse)
        {
            SetForTutorial();
        }


        // JeannetRunner starts grounded because Update never recomputes inGround in that mode. The
        // other modes get it from the next Update.
        inGround = typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner;
        if(typeOfRunner == RunnerGameManager.TypeOfRunner.Chapter3Pursuit)
        {
            // Only Chapter3Pursuit reshapes this collider in Update, so only that mode fetches it.
            horseColllider2D = GetComponent<BoxCollider2D>();
        }

        this.typeOfRunner = typeOfRunner;
        stopSlowCamera = cameraSlowStopAfterJump;
        canJump = true;
        canImpulse = true;
        if(animator)
        {
            animator.speed = 1;
            animator.SetBool("Quiet", false);
        }
    }
    public void SetForTutorial()
    {
        print("Comieza tutorial");
        neverFails = true;
    }

    public void SetForJeannetRunner(int[] tapsNumberForObstacles)
    {
        tapsAmounts = tapsNumberForObstacles;
    }
    /// <summary>
    /// Assumes the manager's children are in the same order as obstaculeID. Example: obstaculeID
    /// {2, 1} takes child 0 as the target, sets charginStart 9 and charginEnd 345, shows indicator
    /// 1, and advances obstaculesCount to 1.
    /// </summary>
    public void SetObstaculesID(int[] obstaculeID, HorseObstaculesManager obstacules)
    {
        this.obstaculesID = obstaculeID;
        obstaculesInGame = obstacules.gameObject;
        currentObstacule = obstaculesInGame.transform.GetChild(obstaculesCount).gameObject;
        // The post-increment reads the ID at the current index and then moves to the next one.
        switch (obstaculeID[obstaculesCount++])
        {
            case 1:
                charginStart = 6.5f;
                charginEnd = 310;
                jumpIndicators[0].gameObject.SetActive(true);

                if (typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
                {
                    currentNumberOfTaps = tapsAmounts[0];
                }
                break;
            case 2:
                charginStart = 9;
                charginEnd = 345;
                jumpIndicators[1].gameObject.SetActive(true);
                if (typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
                {
                    currentNumberOfTaps = tapsAmounts[1];
                }
                break;
            case 3:
                charginStart = 13;
                charginEnd = 376;
                jumpIndicators[2].gameObject.SetActive(true);
                if (typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
                {
                    currentNumberOfTaps = tapsAmounts[2];
                }
                break;
            case 4:
                charginStart = 13;
                charginEnd = 376;
                jumpIndicators[2].gameObject.SetActive(true);
                if (typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
                {
                    // ID 4 takes its own tap count, tapsAmounts[3], while sharing ID 3's timings
                    // and indicator.
                    currentNumberOfTaps = tapsAmounts[3];
                }
                break;
        }

    }

    /// <summary>
    /// Replaces the ID at the current index, the one ObstaculePassed loads next. It also stores the
    /// obstacle that the JeannetRunner branch of Impulse checks.
    /// </summary>
    public void SetForCustomForce(int currentCustomObstacle, HorseObstaculeController currentObstacle)
    {
        obstaculesID[obstaculesCount] = currentCustomObstacle;
        this.currentObstacle = currentObstacle;
        
    }


    /// <summary>
    /// Loads the next child as the target, with its timings and indicator. Once all children are
    /// used, the target becomes null, which stops the distance checks in Update and
    /// JeannetRunnerForce.
    /// </summary>
    public void ObstaculePassed()
    {
        if (obstaculesCount < obstaculesInGame.transform.childCount)
        {
            currentObstacule = obstaculesInGame.transform.GetChild(obstaculesCount).gameObject;
            if (typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
            {
                // Tap counts are indexed by ID minus 1. Example: ID 3 reads tapsAmounts[2].
                currentNumberOfTaps = tapsAmounts[obstaculesID[obstaculesCount] - 1];
            }
            // ID 4 reuses the ID 3 values and indicator, as in SetObstaculesID.
            switch (obstaculesID[obstaculesCount])
            {
                case 1:
                    charginStart = 6.5f;
                    charginEnd = 310;
                    jumpIndicators[0].gameObject.SetActive(true);
                    break;
                case 2:
                    charginStart = 9;
                    charginEnd = 345;
                    jumpIndicators[1].gameObject.SetActive(true);
                    break;
                case 3:
                case 4:
                    charginStart = 13;
                    charginEnd = 376;
                    jumpIndicators[2].gameObject.SetActive(true);
                    break;
            }
            obstaculesCount++;
        }
        else
        {
            currentObstacule = null;
        }
        if (neverFails)
        {
            // Jumping stays blocked for 1 second after each tutorial obstacle, then Delay allows
            // it again.
            Invoke("Delay", 1f);
        }
    }

    /// <summary>
    /// Allows jumping again after the tutorial release blocked it. The first call sets the count to
    /// 1 and keeps neverFails true; the second sets it to 2 and turns the tutorial off.
    /// </summary>
    void Delay()
    {

        canJump = true;
        obstaclesNeverFailedAmount++;
        neverFails = obstaclesNeverFailedAmount < 2;
        print(string.Format("Hay {0} obstaculos y never fail esta en {1}", obstaclesNeverFailedAmount, neverFails));
    }

    /// <summary>
    /// Runs 1 second after the player comes within 3 units of the target. It restores normal time,
    /// closes the tutorial bar, scores the jump in Chapter1Horse, and moves to the next target.
    /// </summary>
    void GetCalification()
    {
        Time.timeScale = 1;
        if (charginTutorialBar && TutorialShowBar != null)
        {
            TutorialShowBar.Invoke(false);
            charginTutorialBar = false;
        }

        if (typeOfRunner == RunnerGameManager.TypeOfRunner.Chapter1Horse)
        {
            if (!playerFalls)
            {
                // lastJump is the clamped impulse at release. Example: charginEnd 345 with
                // lastJump 338 gives 7, an OK result. lastJump 320 gives 25, which shows no signal
                // and plays no sound.
                float difference = Mathf.Abs(charginEnd - lastJump);
                if (difference <= 10)
                {
                    correctSignals[1].SetActive(true);
                    StartCoroutine(ChangeFace(true));
                    SoundManager.PlaySoundByName("Effect_AudetOK", false);
                }
                if (difference > 10 && difference <= 20)
                {
                    SoundManager.PlaySoundByName("Effect_AudetOK", false);
                    StartCoroutine(ChangeFace(true));
                    correctSignals[1].SetActive(true);
                }
            }
            else
            {
                correctSignals[0].SetActive(true);
                StartCoroutine(ChangeFace(false));
                SoundManager.PlaySoundByName("Effect_AudetWrong", false);
            }
        }
        // Clears the OK or wrong signal 1 second later.
        Invoke("DesactiveSignals", 1);
        // Cleared so the next obstacle is scored from a clean state.
        playerFalls = false;
        ObstaculePassed();
    }
    /// <summary>
    /// Works only when jeanneFace is assigned. Variant 0 is shown for good and variant 1 for bad.
    /// After 1 scaled second the default face returns and every variant is hidden.
    /// </summary>
    IEnumerator ChangeFace(bool good)
    {
        if(jeanneFace)
        {
            jeanneFace.SetActive(false);
            if (good)
            {
                jeanneDifferentFaces[0].SetActive(true);
            }
            else
            {
                jeanneDifferentFaces[1].SetActive(true);
            }
            yield return new WaitForSeconds(1);
            jeanneFace.SetActive(true);

            for (int i = 0; i < jeanneDifferentFaces.Length; i++)
            {
                jeanneDifferentFaces[i].SetActive(false);
            }
        }
    }
    void DesactiveSignals()
    {
        for (int i = 0; i < correctSignals.Length; i++)
        {
            correctSignals[i].SetActive(false);
        }
    }
    /// <summary>
    /// Outside the tutorial, any press while grounded and able to jump starts charging. In the
    /// tutorial, only a press inside the window charges, and a press before timeToJump also resumes
    /// time that Update froze.
    /// </summary>
    public void OnPressjumpButton()
    {
        if(neverFails)
        {
            if(!timeToJump)
            {
                Time.timeScale = 1;
            }
        }
        if(!neverFails || (neverFails && timeToPress))
        {
            timeToPress = false;
            if (inGround && canJump )
            {
                charginSpeed = true;
            }
        }
        
    }
    /// <summary>
    /// In the tutorial, releasing before timeToJump freezes time until the next press. A release
    /// that is accepted clamps the charge and jumps. Example: held for 1.2 scaled seconds, impulse
    /// is 250 + 120 = 370. The wrap in Update keeps the charge below charginEnd + 20.
    /// </summary>
    public void OnUnpressjumpButton()
    {
        //Chapter1 y Chapter3
        if (typeOfRunner != RunnerGameManager.TypeOfRunner.JeannetRunner)
        {
            
            if (neverFails)
            {
                if (!timeToJump)
                {
                    print("No es el momento");
                    Time.timeScale = 0;
                }
            }
            if(!neverFails || (neverFails && timeToJump))
            {
                Time.timeScale = 1;
                
                if (inGround && canJump)
                {
                    
                    charginSpeed = false;
                    if (impulse < 250)
                    {
                        impulse = 250;
                    }
                    if(impulse > 400)
                    {
                        impulse = 400;
                    }
                    Impulse(impulse);
                    lastJump = impulse;
                    // Reset so the next charge starts from 250.
                    impulse = 250;
                    timeToJump = false;
                    timeToPress = false;
                    if (neverFails)
                    {
                        // Blocks further tutorial jumps until Delay runs after the obstacle is
                        // passed.
                        canJump = false;
                    }
                }
            }
            

        }
        else
        {
            // In JeannetRunner a release counts as a tap only while the window is open.
            if(timeToPress)
            {
                tapAmount++;
            }
        }
        
    }
    /// <summary>
    /// Movimiento del caballo, el eje Y
    /// </summary>
    public void Impulse(float impulseAmount)
    {
        if(inGround && canJump && canImpulse)
        {
            if (stopSlowCamera)
            {
                Time.timeScale = 1;
            }
            canImpulse = false;
            if(typeOfRunner != RunnerGameManager.TypeOfRunner.JeannetRunner)
            {
                animator.SetBool("Jump", true);
                myBody.AddForce(Vector2.up*impulse);
                // canImpulse comes back after 0.5 seconds. The check then repeats every 0.1
                // seconds until grounded, to clear the Jump animation.
                Invoke("CheckForTouchGround", 0.5f);
            }
            else
            {
                if (currentObstacle)
                {
                    // An impulse within 20 of charginEnd disables the obstacle's collider and
                    // plays Dodge, so the obstacle can be passed.
                    if(Mathf.Abs(charginEnd - impulse) <= 20)
                    {
                        currentObstacle.GetComponent<BoxCollider>().enabled = false;
                        animator.SetBool("Dodge", true);
                    }
                    

                    Invoke("DelayForEnabledCollider", 2f);
                }
                else
                {
                    // Random.Range(0, 2) gives 0 or 1 and picks the side. Example: impulse 250
                    // gives a z target of +3.75 or -3.75.
                    float distance = Random.Range(0, 2) == 1 ? (impulse / 100) * 1.5f * -1 : (impulse / 100) * 1.5f;
                    // Cancels running tweens so a return movement already in progress does not
                    // fight the new one.
                    LeanTween.cancel(gameObject);
                    LeanTween.moveLocalZ(gameObject, distance, 2).setSpeed(velocityToDodge).setOnComplete(CompleteMovement);
                    // Blocks more impulses until BackToPosition runs after the return.
                    inGround = false;
                }
            }
            
        }
    }
    /// <summary>
    /// Runs 2 seconds after a dodge. It turns this object's box collider back on and ends Dodge.
    /// </summary>
    void DelayForEnabledCollider()
    {
        GetComponent<BoxCollider>().enabled = true;
        animator.SetBool("Dodge", false);
    }
    public void PassObstacle()
    {
        if (currentObstacle)
        {
            currentObstacle = null;
        }
    }
    /// <summary>
    /// Movimiento del caballo, el eje Z
    /// </summary>
    void CompleteMovement()
    {
        // The player holds the side position for velocityStayInPosition seconds before moving
        // back.
        Invoke("BackMovement", velocityStayInPosition);
    }
    void BackMovement()
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocalZ(gameObject, 0, 2).setSpeed(velocityToDodge).setOnComplete(BackToPosition);
    }
    void BackToPosition()
    {
        // Impulse is allowed again only once the player is back at z 0.
        canImpulse = true;
        inGround = true;
    }
    void CheckForTouchGround()
    {
        canImpulse = true;
        if (inGround)
        {
            animator.SetBool("Jump", false);
        }
        else
        {
            Invoke("CheckForTouchGround", 0.1f);
        }
    }
    private void OnTriggerEnter2D(Collider2D col)
    {
        // In JeannetRunner any 2D trigger only plays Fall. Its hits are handled by OnTriggerEnter.
        if(typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
        {
            animator.SetTrigger("Fall");
            return;
        }

        // dontLose suppresses falls for testing. In Chapter1Horse a hit marks the jump as failed
        // for GetCalification and animates the obstacle, which must have an Animator.
        if(col.GetComponent<HorseObstaculeController>() && !dontLose)
        {
            PlayerFall?.Invoke();
            if (typeOfRunner == RunnerGameManager.TypeOfRunner.Chapter1Horse)
            {
                playerFalls = true;
                SoundManager.PlaySoundByName("Effect_HorseBarrier" + Random.Range(1, 5), false);
                col.GetComponent<Animator>().SetTrigger("Fall");
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
        if (typeOfRunner != RunnerGameManager.TypeOfRunner.JeannetRunner)
            return;
        if(col.GetComponent<HorseObstaculeController>() && !dontLose)
        {
            PlayerFall?.Invoke();
        }
    }

    /// <summary>
    /// Supports either a 2D or a 3D body. A static 2D body no longer moves. JeannetRunner plays
    /// Fall, and the other modes freeze their animation.
    /// </summary>
    public void StopPlayer()
    {        
        if(GetComponent<Rigidbody2D>())
        {
            Rigidbody2D rigiBody = GetComponent<Rigidbody2D>();
            rigiBody.gravityScale = 0;
            rigiBody.velocity = Vector2.zero;
            rigiBody.bodyType = RigidbodyType2D.Static;
        }
        else
        {
            Rigidbody rigiBody = GetComponent<Rigidbody>();
            rigiBody.useGravity = false;
            rigiBody.velocity = Vector3.zero;
        }
        
        if(typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
        {
            animator.SetTrigger("Fall");
        }
        else
        {
            animator.speed = 0;
        }
        
    }
    /// <summary>
    /// The tap window opens 2.5 units before charginStart and closes at 3 units. Example:
    /// charginStart 9 opens at 11.5. On closing it resets the taps, hides the button, schedules
    /// scoring after 1 second and turns the collider back on after 2 seconds.
    /// </summary>
    private void JeannetRunnerForce()
    {
        if(currentObstacule)
        {
            float distance =  Vector2.Distance(transform.position, currentObstacule.transform.position);
            if(distance <= charginStart + 2.5f)
            {
                timeToPress = true;
                if(!buttonIsShaking)
                {
                    StartCoroutine(SetButton());
                }
            }
            if(distance <= 3f)
            {
                tapAmount = 0;
                timeToPress = false;
                buttonImage.enabled = false;
                buttonIsShaking = false;
                currentObstacule = null;
                buttonImage.sprite = buttonSprites[0];
                Invoke("GetCalification", 1f);
                Invoke("DelayForEnabledCollider", 2f);
            }
        }
        // Checked every frame. Example: with 3 taps required, the third counted tap disables the
        // collider and starts Dodge.
        if(currentNumberOfTaps <= tapAmount)
        {
            GetComponent<BoxCollider>().enabled = false;
            animator.SetBool("Dodge", true);
        }
    }
    /// <summary>
    /// Swaps the button sprite every 0.1 seconds and restarts itself while the window is open.
    /// buttonIsShaking stops a second chain from starting.
    /// </summary>
    IEnumerator SetButton()
    {
        buttonImage.enabled = true;
        buttonIsShaking = true;
        yield return new WaitForSeconds(0.1f);
        buttonImage.sprite = buttonSprites[1];
        yield return new WaitForSeconds(0.1f);
        buttonImage.sprite = buttonSprites[0];
        if(timeToPress)
        {

            StartCoroutine(SetButton());
        }
    }
    private void Update()
    {
        if(typeOfRunner == RunnerGameManager.TypeOfRunner.JeannetRunner)
        {
            JeannetRunnerForce();
            return;
        }
        // Grounding comes from local height against groundDistance, not from collisions.
        inGround = transform.localPosition.y <= groundDistance;

        animator.SetBool("InGround", inGround);
        // A fast vertical speed, over 0.5, moves the collider up and shrinks it. Being grounded
        // and nearly still, 0.1 or less, restores it. Speeds in between keep the current shape.
        if(typeOfRunner == RunnerGameManager.TypeOfRunner.Chapter3Pursuit)
        {
            if(inGround && Mathf.Abs(myBody.velocity.y) <= 0.1f)
            {
                horseColllider2D.offset = new Vector2(-0.2f, 0);
                horseColllider2D.size = new Vector2(2, 3);
            }
            if(!inGround && Mathf.Abs(myBody.velocity.y) > 0.5f)
            {
                horseColllider2D.offset = new Vector2(-0.2f, 1);
                horseColllider2D.size = new Vector2(2, 1.2f);
            }
        }

        // Freezes time when a tutorial press is due. The exact compare makes it fire only during
        // this code's own slow motion.
        if (neverFails && timeToPress && !charginSpeed && inGround && canJump && Time.timeScale == currentTutorialTime)
        {
            print("Se pauso por que es hora de oprimir");
            Time.timeScale = 0;
        }
        if (charginSpeed)
        {
            impulse += Time.deltaTime * 100;
            if(impulse >= 400 && impulse < 420)
            {
                print("Fack");
            }
            // An overshoot wraps the charge to 250. Example: charginEnd 310 resets at 330.
            if(impulse >= charginEnd + 20)
            {
                impulse = 250;
            }
            // Slow motion ends once the charge reaches 300.
            if (impulse >= 300)
            {
                Time.timeScale = 1;
            }
            // In the tutorial, reaching the target freezes time and allows the release, which
            // resumes time.
            if (impulse >= charginEnd && neverFails)
            {
                timeToJump = true;
                Time.timeScale = 0;
            }
        }
        if (currentObstacule)
        {
            float distance = Vector2.Distance(transform.position, currentObstacule.transform.position);
            // Inside charginStart the press window opens, the tutorial bar is shown once with
            // optional slow motion, and the slider fills toward charginEnd.
            if (distance <= charginStart)
            {
                if(!charginSpeed)
                {
                    timeToPress = true;
                }
                if (!charginTutorialBar && TutorialShowBar != null)
                {
                    TutorialShowBar.Invoke(true);
                    if (withSlowSpeed)
                    {
                        Time.timeScale = currentTutorialTime;
                    }
                }
                charginTutorialBar = true;
                showImpulse += Time.deltaTime * 100;
                if (showImpulse >= charginEnd)
                {
                    showImpulse = charginEnd;
                }
                jumpSlider.value = showImpulse;
            }
            // At 3 units the target is cleared, the indicators and slider are reset, and scoring
            // runs 1 second later.
            if (distance <= 3)
            {
                currentObstacule = null;
                for (int i = 0; i < jumpIndicators.Length; i++)
                {
                    jumpIndicators[i].gameObject.SetActive(false);
                }
                showImpulse = 250;
                jumpSlider.value = showImpulse;
                Invoke("GetCalification", 1f);
            }
        }
    }

    public void EndGame()
    {
        animator.SetBool("Quiet", true);
    }
    void Lose()
    {
        animator.SetBool("Quiet", true);
    }
}
