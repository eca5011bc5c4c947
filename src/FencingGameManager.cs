/*
 * Runs a timed fencing minigame. Each round reads a move row for the current level from the
 * fencing XML, has the opponent (or, from level 4, a dummy) perform it, and opens an input window
 * on the UI manager in which the player picks a direction. Events from the player, the opponent
 * and the UI update shared flags (correctHitTime, inTimeForAction, correct, lastHit, lastHitMade).
 * Those flags decide whether the next row plays, the sequence restarts with a penalty, or the
 * match ends. Start must subscribe the events and load the XML before StartWave runs, and Win or
 * Lose set GameFinish, which stops any further rounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using Random = UnityEngine.Random;

public class FencingGameManager : MonoBehaviour
{
    [SerializeField] private FencingOponentController oponent;
    [SerializeField] private FencingPlayerController player;
    [SerializeField] private int playerPoints, oponentPoints;
    [SerializeField] private GameObject dummy;
    [SerializeField] private GameObject[] correctSignals;
    [SerializeField] private FencingUIManager uiManager;
    [SerializeField] private DemoOptions currentGameState;
    private FencingTimerManager myTimer;
    private FencingXMLManager xmlManager;
    private Texture2D mouseCursor;
    private string[] currentPlayerSecuence;
    private string currentOponentMovement;
    /// <summary>
    /// actionTime counts down in Update from initialTime, which is the window length of the current
    /// row in seconds.
    /// </summary>
    private float actionTime, initialTime;
    /// <summary>
    /// currentFightSecuence is the 1-based index of the current move row and drops back to 0 after
    /// a penalised miss; enemypoints counts those misses.
    /// </summary>
    private int currentFightSecuence, movementAmount, amountOfMovements, tutorialCount, dummyRounds, enemypoints, score;
    /// <summary>
    /// correctHitTime is true only between the UI's ActionStart and the end of the window;
    /// inTimeForAction keeps the Update countdown of actionTime running.
    /// </summary>
    private bool tutorial, inTimeForAction, lastHit, lastHitMade, correct, GameFinish, correctHitTime;
    private UIScore scoreUI;
    private Canvas demoUI;
    private PlayerInputs inputs;

    private void Start()
    {
        // Created before VerifyForDemo, which enables its mouse map in demo mode.
        inputs = new PlayerInputs();
        xmlManager = new FencingXMLManager();
        VerifyForDemo();
        if (!Constants.IsAudioActive)
        {
            SoundManager.DesactiveAll();
        }

        if (!Constants.IsMusicActive)
        {
            MusicManager.DesactiveAll();
        }

        MusicManager.PlayMusicByName("Swordplay_Minigame_Theme", true);

        mouseCursor = Resources.Load<Texture2D>("Cursors/Cursor_Normal");
        Cursor.SetCursor(mouseCursor, Vector2.zero, CursorMode.Auto);
        
        myTimer = GetComponent<FencingTimerManager>();
        uiManager.SetFade(false, 10f, true);
        SetGrayScreen(false, 0);
       
        // Must run before StartWave, because every row and move count is read from this loaded
        // document.
        xmlManager.LoadFencingXML();
        player.ShockSwords += OnShockSwords;
        player.PlayerCompleteAnimation += OnPlayerCompleteAnimation;
        // Below level 4 the animated opponent drives each round through its events; from level 4
        // the dummy raises none, so NewMovement and OnActionOver advance the rounds themselves.
        if (Level1Manager.playerLevel < 4)
        {
            oponent.CharacterCompleteMovement += OnCharacterCompleteMovement;
            oponent.ShockSword += OnEnemyShockSwords;
            oponent.ReadyForAction += OnReadyForAction;
        }
        else
        {
            oponent.gameObject.SetActive(false);
            dummy.gameObject.SetActive(true);
        }

        // Only this state starts the wave after a fixed delay; the demo waits for a right click,
        // and in other states the wave starts when CloseTutorial is called.
        if (currentGameState == DemoOptions.ArgMinigame)
        {
            Invoke("StartWave", 2f);
        }
    }

    private void VerifyForDemo()
    {
        if (currentGameState == DemoOptions.DemoMinigame)
        {
            // Demo forces level 1, so the animated opponent is used and tutorial prompts can
            // appear.
            Level1Manager.playerLevel = 1;
            demoUI = UIFactory.SetDemoScreen(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasDemoPressAnyKey"), uiManager.transform.parent);
            inputs.MouseInputs.Enable();
            inputs.MouseInputs.PressRightClick.started += ctx => OnPressRightClick_started();
        }
    }

    private void OnPressRightClick_started()
    {
        demoUI.enabled = false;
        inputs.MouseInputs.Disable();
        Invoke("StartWave", 2f);
    }

    /// <summary>
    /// Pushes global shader values for a screen mask. activeGrayScreen toggles the mask, and
    /// showWalkPointTutorial 1 to 3 moves its centre to one of three screen points; any other value
    /// leaves the previous centre. With the defaults it only turns the mask off.
    /// </summary>
    private void SetGrayScreen(bool activeGrayScreen = false, int showWalkPointTutorial = 0)
    {
        Shader.SetGlobalFloat("_dirtLevel", 0);
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        Shader.SetGlobalFloat("_aspectRatio", 1.777778f);
        Shader.SetGlobalFloat("_maskSize", 0.8f);
        if (activeGrayScreen)
            Shader.SetGlobalFloat("_toggleMask", 1f);
        else
            Shader.SetGlobalFloat("_toggleMask", 0);
        switch (showWalkPointTutorial)
        {

            case 1:
                Shader.SetGlobalFloat("_screenX", 0.685f);
                Shader.SetGlobalFloat("_screenY", 0.362f);
                break;
            case 2:
                Shader.SetGlobalFloat("_screenX", 0.665f);
                Shader.SetGlobalFloat("_screenY", 0.500f);
                break;
            case 3:
                Shader.SetGlobalFloat("_screenX", 0.575f);
                Shader.SetGlobalFloat("_screenY", 0.611f);
                break;
            default:
                break;
        }
    }

    public void CloseTutorial()
    {
        StartWave();
    }
    
    /// <summary>
    /// Does nothing once GameFinish is set. movementAmount comes from int.Parse of the level's XML
    /// text, so non-numeric text throws FormatException.
    /// </summary>
    private void StartWave()
    {
        if (!GameFinish)
        {
            myTimer.count = true;
            string movementString = xmlManager.GetFencinghInfo(Level1Manager.playerLevel);
            movementAmount = Int32.Parse(movementString);

            if (Level1Manager.playerLevel < 4)
            {
                oponent.Initialized();
            }
            
            NewMovement();
        }
    }
    
    private void NewMovement()
    {
        // Recomputed every round; it stays true only on level 1 while tutorialAmount is above 0,
        // so at most the first three windows show tutorial prompts.
        tutorial = Level1Manager.playerLevel == 1 && tutorialAmount > 0 && Constants.IsTutorialsActive;
        if (!GameFinish)
        {
            // Once the last hit is made, no further row is loaded and OnPlayerCompleteAnimation
            // ends the match.
            if (!lastHitMade)
            {
                if (currentFightSecuence < movementAmount)
                {
                    currentFightSecuence++;
                }

                // Example: with movementAmount 5, rows 1 to 3 leave lastHit false and row 4 sets
                // it true, so a timed selection on row 4 ends the match and row 5 is never
                // reached.
                lastHit = currentFightSecuence >= movementAmount - 1;

                // Rows are read 0-based, hence currentFightSecuence - 1.
                string[] movementArray = xmlManager.GetFencingMovementsInfo(Level1Manager.playerLevel, currentFightSecuence - 1);
                currentPlayerSecuence = null;
                actionTime = float.Parse(movementArray[0]);
                // The XML stores the window in tenths of a second, so 25 becomes 2.5 s.
                actionTime = actionTime / 10f;
                initialTime = actionTime;
                // A first character of 'A' marks an opponent attack, and the second character is a
                // digit that selects the arrow.
                currentOponentMovement = movementArray[1];
                if (Level1Manager.playerLevel < 4)
                {
                    // OnReadyForAction then waits for the opponent's ReadyForAction event, which
                    // Start subscribed.
                    oponent.PlayMovement(currentOponentMovement); 
                }
                else
                {
                    OnReadyForAction();
                }

            }
        }
    }
    
    private void OnReadyForAction()
    {
        // Digits 1 to 3 light exactly one arrow; any other digit leaves all three off, and a
        // non-digit throws FormatException.
        bool[] arrows = new bool[3];

        if (currentOponentMovement[0] == 'A')
        {

            switch (Int32.Parse(currentOponentMovement[1].ToString()))
            {
                case 1:
                    arrows[0] = true;
                    break;
                case 2:
                    arrows[1] = true;
                    break;
                case 3:
                    arrows[2] = true;
                    break;
                            
            }
                
            
            uiManager.SetDefenceMeditors(arrows, actionTime, tutorial);
        }
        else
        {
            switch (Int32.Parse(currentOponentMovement[1].ToString()))
            {
                case 1:
                    arrows[0] = true;
                    break;
                case 2:
                    arrows[1] = true;
                    break;
                case 3:
                    arrows[2] = true;
                    break;
                            
            }

            uiManager.SetAttackMeditors(arrows, actionTime, false, tutorial);
        }

        // Both handlers unsubscribe themselves in OnActionStart and OnActionOver, so each window
        // subscribes them afresh.
        uiManager.ActionOver += OnActionOver;
        uiManager.ActionStart += OnActionStart;
                
        

        // Removing first keeps a single subscription even when a previous window ended without a
        // timed selection.
        player.CompleteSelection -= OnCompleteSelection;
        player.CompleteSelection += OnCompleteSelection;
        player.StartSelectMovements(1);

        // Starts the Update countdown that OnShockSwords compares against initialTime.
        inTimeForAction = true;
    }

    private void OnCompleteSelection(string[] playerSecuence)
    {
        // Puts the time scale back to normal speed before the player's move plays.
        Time.timeScale = 1;
        // A selection counts only inside the window opened by OnActionStart; any other selection
        // shows the UI result screen and leaves this handler subscribed.
        if (correctHitTime)
        {
            if (currentOponentMovement[0] == 'A')
            {
                // A defence starts 0.28 s late through DelayForPlayerDefense, while an attack
                // plays at once.
                StartCoroutine(DelayForPlayerDefense(playerSecuence[0]));
            }
            else
            {
                player.PlayMovement("A" + playerSecuence[0]);
            }

            // On the lastHit row any timed selection sets lastHitMade, which stops NewMovement and
            // lets OnPlayerCompleteAnimation call Win.
            lastHitMade = lastHit;
            currentPlayerSecuence = playerSecuence;
            // Unsubscribing means only the first timed selection of a window is used.
            player.CompleteSelection -= OnCompleteSelection;
        }
        else
        {
            uiManager.correct = false;
            StartCoroutine(uiManager.SetWinOrLose());
        }
        
        
    }

    private void OnActionStart()
    {
        correctHitTime = true;
        if (tutorial)
        {
            // tutorialAmount values 3, 2 and 1 pick the spotlight positions for the first, second
            // and third tutorial windows.
            SetGrayScreen(true, tutorialAmount);
        }

        uiManager.ActionStart -= OnActionStart;
    }

    private void OnActionOver()
    {
        correctHitTime = false;
        // Decrements once per window at every level; it is read by the tutorial test in
        // NewMovement and by the spotlight choice in OnActionStart.
        tutorialAmount--;
        //Cuando se acaba el tiempo
        uiManager.ActionStart -= OnActionStart;
        uiManager.ActionOver -= OnActionOver;

        // Tells the UI whether any selection was stored in this window.
        uiManager.correct = currentPlayerSecuence != null;

        SetGrayScreen();
        oponent.FinishMovement();
        // The dummy raises no completion event, so at level 4 and above the next move is queued
        // here after 0.5 s.
        if (Level1Manager.playerLevel >= 4)
        {
            if (!GameFinish && !lastHitMade)
            {
                Invoke("NewMovement", 0.5f);
                // Random.Range with int bounds excludes the maximum, so the sound suffix runs from
                // 0 to 6.
                int random = Random.Range(0, 7);
                SoundManager.PlaySoundByName("Effect_GrassDummy" + random);
            }
        }
    }

    private IEnumerator DelayForPlayerDefense(string playerSec)
    {
        yield return new WaitForSeconds(.28f);
        player.PlayMovement("D" + playerSec);
    }

    /// <summary>
    /// Acts only after the final row's move was selected in time; other animation endings are
    /// ignored here.
    /// </summary>
    private void OnPlayerCompleteAnimation()
    {
        if (lastHit && lastHitMade)
        {
            // A final push to the right, applied only while the player is left of x 5.
            if (player.transform.position.x < 5 && Level1Manager.playerLevel < 4)
            {
                LeanTween.moveX(player.gameObject, player.transform.position.x + 0.5f, 0.5f);
                LeanTween.moveX(oponent.gameObject, oponent.transform.position.x + 0.8f, 0.5f);
            }
            if (Level1Manager.playerLevel < 4)
            {
                oponent.LastHitMaded();
                Invoke("Win", 2);
            }
            else
            {
                Win();
            }
        }

    }

    /// <summary>
    /// Handles the player's blade contact. During the countdown, only contact in the last fifth of
    /// the window is judged: with initialTime 2.5, actionTime must be at most 0.5, which is 2 s
    /// after the window opened. Against an attack, the result is correct when the player's digit
    /// equals the attack digit, and earlier contact is wrong. Unless this is the final row, both
    /// fighters then slide 0.5 left when defending or right when attacking, within x -5 to 5 and
    /// only with the animated opponent.
    /// </summary>
    private void OnShockSwords()
    {
        if (inTimeForAction)
        {
            if (actionTime <= initialTime/5f)
            {
                if (currentOponentMovement[0].ToString() == "A")
                {
                    if (currentOponentMovement[1].ToString() == currentPlayerSecuence[0])
                    {
                        correct = true;
                    }
                    else
                    {
                        correct = false;
                    }

                } 
                if (correct)
                {
                    if (Level1Manager.playerLevel < 4)
                    {
                        SoundManager.PlaySoundByName("Effect_ShockSwords");
                    }
                    else
                    {
                        int random = Random.Range(0, 7);
                        SoundManager.PlaySoundByName("Effect_GrassDummy" + random);
                    }
                }
            }
            else
            {
                if (currentOponentMovement[0] == 'A')
                {
                    correct = false;
                }
                print("Muy rapido");
            }
        }
        else
        {
            print("Muy lento");
        }
        
        if (!lastHit)
        {
            if (currentOponentMovement[0] == 'A')
            {
                if (player.transform.position.x > -5 && Level1Manager.playerLevel < 4)
                {
                    LeanTween.moveX(player.gameObject, player.transform.position.x - 0.5f, 0.5f);
                    LeanTween.moveX(oponent.gameObject, oponent.transform.position.x - 0.5f, 0.5f);
                }
            }
            else
            {
                if (player.transform.position.x < 5 && Level1Manager.playerLevel < 4)
                {
                    LeanTween.moveX(oponent.gameObject, oponent.transform.position.x + 0.5f, 0.5f);
                    LeanTween.moveX(player.gameObject, player.transform.position.x + 0.5f, 0.5f);
                }
            }           
        }
    }      
    
    /// <summary>
    /// Handles the opponent's blade contact and is subscribed only below level 4. It repeats the
    /// slide from OnShockSwords, where the attack slide also needs a stored selection. It then
    /// judges the player's attack: the result is correct when the digits differ, so opponent digit
    /// 2 against choice "1" is correct and against "2" is wrong. Without a selection, correct keeps
    /// its earlier value until OnCharacterCompleteMovement clears it.
    /// </summary>
    private void OnEnemyShockSwords()
    {
        if (!lastHit)
        {
            if (currentOponentMovement[0] == 'A')
            {
                if (player.transform.position.x > -5 && Level1Manager.playerLevel < 4)
                {
                    LeanTween.moveX(player.gameObject, player.transform.position.x - 0.5f, 0.5f);
                    LeanTween.moveX(oponent.gameObject, oponent.transform.position.x - 0.5f, 0.5f);
                }
            }
            else
            {
                if (player.transform.position.x < 5 && currentPlayerSecuence != null && Level1Manager.playerLevel < 4)
                {
                    LeanTween.moveX(oponent.gameObject, oponent.transform.position.x + 0.5f, 0.5f);
                    LeanTween.moveX(player.gameObject, player.transform.position.x + 0.5f, 0.5f);
                }
            }           
        }
        if (currentOponentMovement[0].ToString() != "A")
        {
            if (currentPlayerSecuence != null)
            {
                if (currentOponentMovement[1].ToString() != currentPlayerSecuence[0])
                {
                    correct = true;
                }
                else
                {
                    correct = false;
                }
            }
        } 
        if (!correct)
        {
            if (Level1Manager.playerLevel < 4)
            {
                SoundManager.PlaySoundByName("Effect_ShockSwords");
            }
            else
            {
                int random = Random.Range(0, 7);
                SoundManager.PlaySoundByName("Effect_GrassDummy" + random);
            }
        }
    }

    /// <summary>
    /// Settles the round when the opponent finishes its move. It closes the window and stops the
    /// countdown, moves to the next row on success, and penalises a failed defence or a missing
    /// selection.
    /// </summary>
    private void OnCharacterCompleteMovement()
    {
        correctHitTime = false;
        if (currentPlayerSecuence == null)
        {
            correct = false;
        }

        inTimeForAction = false;
        if (correct)
        {
            NewMovement();
        }
        else
        {
            // A wrong attack that had a selection moves on without a penalty.
            if (currentOponentMovement[0] == 'A' || currentPlayerSecuence == null)
            {
                if (Level1Manager.playerLevel < 4)
                {
                    // The next row starts from OnCompleteAudetFace when the face reaction ends,
                    // and that handler unsubscribes itself.
                    oponent.AudetFaceComplete += OnCompleteAudetFace;
                    oponent.SetAudetFace(correct);
                    
                    SoundManager.PlaySoundByName("Effect_AudetWrong" + Random.Range(1, 4));
                }

                // A penalty restarts the sequence from the first row.
                currentFightSecuence = 0;
                if (Level1Manager.playerLevel >= 4)
                {
                    if (!GameFinish)
                    {
                        NewMovement();
                        print("Le pego al muñeco");
                    }
                }

                // The first and second misses raise enemypoints to 1 and 2; the third miss, with
                // enemypoints at 2, calls Lose, so Win never sees more than 2.
                if (enemypoints < 2)
                {
                    enemypoints += 1;
                }
                else
                {
                    Lose();
                } 
            }
            else
            {
                NewMovement();
            }

        }
    }
    
    private void OnCompleteAudetFace()
    {
        oponent.AudetFaceComplete -= OnCompleteAudetFace;
        NewMovement();
    }

    /// <summary>
    /// Sets GameFinish so NewMovement and StartWave stop, then shows the score screen with zero
    /// score and stars and the elapsed timer value.
    /// </summary>
    private void Lose()
    {
        GameFinish = true;

        score = 0;

        int starsScore = 0;
        SoundManager.PlaySoundByName("Effect_PaperSheet");
        scoreUI = UIFactory.SetScore(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasScore"), transform.parent);
        scoreUI.SetScore(starsScore, myTimer.currentTime, score);
        scoreUI.GetButtons(true).onClick.AddListener(ResetGame);
        scoreUI.GetButtons().onClick.AddListener(BackToHouse);
    }

    /// <summary>
    /// Score is 300 minus 100 per miss, floored at 0, with one star per full 100: one miss gives
    /// 200 and 2 stars, and no misses give 300 and 3.
    /// </summary>
    private void Win()
    {
         GameFinish = true;

         score = 300;

         int starsScore = 0;
         score -= enemypoints * 100; 
        
        if(score<=0)
        {
            score = 0;
        }

        if (score >= 100)
        {
            starsScore++;
        }

        if (score >= 200)
        {
            starsScore++;
        }

        if (score >= 300)
        {
            starsScore++;
        }
        SoundManager.PlaySoundByName("Effect_PaperSheet");
        MusicManager.StopAll();
        MusicManager.PlayMusicByName("EffectWin", false);
        scoreUI = UIFactory.SetScore(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasScore"), transform.parent);
        scoreUI.SetScore(starsScore, myTimer.currentTime, score);
        scoreUI.GetButtons(true).onClick.AddListener(ResetGame);
        scoreUI.GetButtons().onClick.AddListener(BackToHouse);
        // Restores the minigame theme 6 s after the win music starts.
        Invoke("ActivateMainSound", 6);

    }
    
    private void ActivateMainSound()
    {
        MusicManager.PlayMusicByName("Swordplay_Minigame_Theme", true);
    }

    public void CloseLoseWindow()
    {
        StartWave();
    }

    public void BackToHouse()
    {
        StartCoroutine(ChangeSceneFade());
    }



    public void ResetGame()
    {
        // Reloading the scene rebuilds this manager, so every round field starts again from its
        // default.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Starts at 3 to match the three spotlight positions in SetGrayScreen.
    /// </summary>
    private int tutorialAmount = 3;
   
    private void Update()
    {
        // Escape leaves the minigame at any moment, even in the middle of a round.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToHouse();
        }

        if (inTimeForAction)
        {
            actionTime -= Time.deltaTime;
        }
    }
    
    /// <summary>
    /// Starts a fade, waits 1.5 s, then hides every canvas and silences audio before a loading
    /// screen loads the Stealth chapter. The scene name passed to the loader depends on the game
    /// state.
    /// </summary>
    private IEnumerator ChangeSceneFade()
    {
        uiManager.SetFade(true, 2, false);
        yield return new WaitForSeconds(1.5f);
        uiManager.DisableAllCanvas();
        if (scoreUI != null)
        {
            scoreUI.GetComponent<Canvas>().enabled = false;
        }
        SoundManager.SilenceAll();
        MusicManager.SilenceAll();
        LoadingBehaviour loadingManager = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>("Chapter1/Prefabs/Chapter01Loading"), Camera.main.transform);
        if (currentGameState == DemoOptions.ArgMinigame)
        {
            loadingManager.LoadSceneByChapter(ChapterID.Stealth, "Stealth"); 
        }
        else
        {
            loadingManager.LoadSceneByChapter(ChapterID.Stealth, "Fencing"); 
        }
    }
}
