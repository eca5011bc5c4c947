/*
 * Runs the Latin minigame. Start reads the level's wave count from XML and subscribes to board and
 * paper events. CloseTutorial then starts the timer and the first wave, either two seconds after
 * Start or after a right click in demo mode. Each wave shows a phrase for timeToShowPhrase seconds
 * before Showletters reveals the board and paper letters. OnWordComplete counts wrong answers or
 * advances the wave, and after the last wave it scores the run and shows the score canvas. Level 1
 * adds tutorial hands and a grey mask until the first correct word.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LatinGameManager : MonoBehaviour
{
    [SerializeField] BoardManager myBoard;
    [SerializeField] LatinPaperManager myPaper;
    [SerializeField] GameObject myPhrase;
    [SerializeField] GameObject animationDragTutorial;

    [SerializeField] float timeToShowPhrase;
    [SerializeField] LatinUIManager uiManager;
    [SerializeField] DemoOptions currentGameState ;

    /// <summary>
    /// currentWave is 1-based to match the WaveN node names it is passed to.
    /// </summary>
    int currentWave = 1;
    LatinTimerController myTimer;

    Texture2D mouseCursor;
    LatinXMLManager xmlManager;

    /// <summary>
    /// tutorial stays true until the first correct word and gates the hand hints and the grey mask.
    /// </summary>
    bool tutorial = true;

    int numberOfWaves;
    int score;
    int wrongCount;
    int perfectTimeLimit;
    bool inGame;
    bool inLoading;
    /// <summary>
    /// playAudioOneTime blocks a second feedback voice clip for half a second; DelayForAudio clears
    /// it.
    /// </summary>
    bool playAudioOneTime;

    UIScore scoreUI;
    Canvas demoUI;

    PlayerInputs inputs;  
    void Start()
    {
        inputs = new PlayerInputs();
      
        xmlManager = new LatinXMLManager();
        // VerifyForDemo enables the mouse action map, so it must run after inputs is created.
        VerifyForDemo();
        if (!Constants.IsAudioActive)
        {
            SoundManager.DesactiveAll();
        }
        if (!Constants.IsMusicActive)
        {
            MusicManager.DesactiveAll();
        }

        MusicManager.PlayMusicByName("Latin_Minigame_Theme", true);

        myTimer = GetComponent<LatinTimerController>();      
        
        SetGrayScreen();

        mouseCursor = Resources.Load<Texture2D>("Cursors/Cursor_Normal");
        Cursor.SetCursor(mouseCursor, Vector2.zero, CursorMode.Auto);

        uiManager.SetFade(false, 10, true);

       
        myBoard.WordCompleted += OnWordComplete;
        myBoard.PlaceFound += OnPlaceFound;
        myPaper.OnGrab += OnDragginLetter;

        // Only level 1 subscribes to letter positions, so later levels never show the paper hands.
        if (Level1Manager.playerLevel == 1)
        {
           
            myPaper.CorrecteSelectedletters += OnCorrecteSelectedletters;
        }   
         
        xmlManager.LoadLatinXML();

        // levelInfo[0] is the wave count and levelInfo[1] the perfect time limit; int.Parse throws
        // if either node's text is not an integer.
        var levelInfo = xmlManager.GetLatinLevelInfo(Level1Manager.playerLevel);
        numberOfWaves = int.Parse(levelInfo[0]);
        perfectTimeLimit = int.Parse(levelInfo[1]);

        uiManager.SetTranslationText("");


        if (currentGameState == DemoOptions.Game)
        {
            Invoke("CloseTutorial", 2f);
        }

    }
    void VerifyForDemo()
    {
        if(currentGameState == DemoOptions.DemoMinigame)
        {
            // Demo mode forces level 1, so the level-1 subscriptions and tutorial flow in Start
            // apply.
            Level1Manager.playerLevel = 1;
            demoUI = UIFactory.SetDemoScreen(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasDemoPressAnyKey"), uiManager.transform.parent);
            inputs.MouseInputs.Enable();
            inputs.MouseInputs.PressRightClick.started += ctx => OnPressRightClick_started();
        }

    }
    void OnPressRightClick_started()
    {
        demoUI.enabled = false;
        inputs.MouseInputs.Disable();
        Invoke("CloseTutorial", 2f);
    }
    void SetGrayScreen(bool activeGrayScreen = false, bool showDragTutorial = false, bool showDropTutorial = false)
    {
        Shader.SetGlobalFloat("_dirtLevel", 0);
        Shader.SetGlobalFloat("_maskFalloff", 1.5f);
        Shader.SetGlobalFloat("_aspectRatio", 16f / 9f);
        Shader.SetGlobalFloat("_maskSize", .8f);

        // The mask toggle and its focus point are written only when tutorials are active;
        // otherwise the mask keeps its previous values.
        if (Constants.IsTutorialsActive)
        {
            if (activeGrayScreen)
            {
                Shader.SetGlobalFloat("_toggleMask", 1);
            }
            else
            {
                Shader.SetGlobalFloat("_toggleMask", 0);
            }

            if (showDragTutorial)
            {
                Shader.SetGlobalFloat("_screenX", 0.6f);
                Shader.SetGlobalFloat("_screenY", 0.25f);

            }

            // The drag hint focuses on the paper and the drop hint on the board; if both flags are
            // set, the drop values win because they are written last.
            if (showDropTutorial)
            {
                Shader.SetGlobalFloat("_screenX", 0.43f);
                Shader.SetGlobalFloat("_screenY", 0.76f);

            }
        }
    }
   
    public void CloseTutorial()
    {
        myTimer.StartCount();
        SetLevel();       
    }
    void SetLevel()
    {
        // With 3 waves, currentWave 1 to 3 passes (0, 1, 2 < 3) and wave 4 does nothing.
        if (currentWave - 1 < numberOfWaves)
        {
            var waveInfo = xmlManager.GetLatinWaveInfo(Level1Manager.playerLevel, currentWave);
            myBoard.correctWord = waveInfo[0];
            myBoard.SetWord(waveInfo[1], waveInfo[0]);
            myPhrase.GetComponentInChildren<Text>().text = waveInfo[2];
            // The paper letters receive the same waveInfo as the board, so each letter can work
            // out whether the word still needs it.
            myPaper.SetLetters(xmlManager.GetLatinWaveWords(Level1Manager.playerLevel, currentWave), currentWave, waveInfo);
            myPhrase.SetActive(true);
            // The letters stay at alpha 0 while the phrase is read. Showletters runs after the
            // same delay the reading hand takes to cross the board.
            myBoard.ActivateWords(false);
            myPaper.ActivateWords(false);
            uiManager.SetTranslationText(waveInfo[3]);
            uiManager.SetCharacterFace(false, false, true);
            uiManager.SetReadHand(timeToShowPhrase);
            Invoke("Showletters", timeToShowPhrase);
        }
       
    }
    void Showletters()
    {
        inGame = true;
        myBoard.ActivateWords(true);
        myPaper.ActivateWords(true);

        if (Level1Manager.playerLevel == 1 && Constants.IsTutorialsActive)
        {
            // Asking the letters for their positions leads to OnCorrecteSelectedletters about 0.1
            // s later.
            myPaper.GetCorrectLetters();
            if (tutorial)
            {
                animationDragTutorial.SetActive(true);
            }
        }

        myPhrase.SetActive(false);
        uiManager.SetCharacterFace(false, false, false);
    }
    void OnCorrecteSelectedletters(Vector2[] lettersPositions)
    {
        if (tutorial)
        {
            uiManager.SetPaperHandTutorial(true, lettersPositions);
            SetGrayScreen(true, true);
        }
    }
    void OnDragginLetter(bool dragging, LatinDragController currentLetter)
    {
        if (dragging)
        {
            if (Level1Manager.playerLevel == 1)
            {
                myBoard.GetTheCorrectSpace(currentLetter.myCharacter);
                uiManager.SetPaperHandTutorial(false, null);
            }
        }
        else
        {
            if(Level1Manager.playerLevel == 1)
            {
                uiManager.SetBoardHandTutorial(false, Vector2.zero);
                // After a release the hints are rebuilt 0.3 s later, so letters already claimed by
                // a slot are skipped. inGame stops the rebuild once the word is won.
                StartCoroutine(WaitForGetCorrectLetters());
            }            
        }
    }
    IEnumerator WaitForGetCorrectLetters()
    {        
        yield return new WaitForSeconds(.3f);
        if (inGame)
        {
            myPaper.GetCorrectLetters();
        }
    }

    void OnPlaceFound(Vector2 spacePosition)
    {
        if (tutorial)
        {
            uiManager.SetBoardHandTutorial(true, spacePosition);
            SetGrayScreen(true, false, true);
        }
    }
    void OnWordComplete(bool win)
    {
        
        if (win)
        {
            SetGrayScreen();
            tutorial = false;
            inGame = false;
            // Every paper letter is sent home before the next wave fills the paper again.
            myPaper.ResetAllLetters();
            animationDragTutorial.SetActive(false);
            if (!playAudioOneTime)
            {
                playAudioOneTime = true;
                // Random.Range with ints excludes its upper bound, so win clips 1 to 4 and wrong
                // clips 1 to 3 are picked.
                SoundManager.PlaySoundByName("Effect_AudetGood" + Random.Range(1, 5), false);
                Invoke("DelayForAudio", .5f);
            }

            uiManager.SetCharacterFace(true, false, false);
            if (currentWave + 1 > numberOfWaves)
            {
                myTimer.PauseCount();
                score = 300;
                var stars = 0;
                // The score is 300 plus (300 minus 100 per wrong answer, floored at 0). Stars: one
                // for no mistakes (always granted at level 4), one for fewer than 3 mistakes, and
                // one for fewer than 5. For example, 2 wrong answers give 400 points and 2 stars,
                // and 0 wrong answers give 600 points and 3 stars.
                var scoreTime = 300 - (wrongCount * 100);
                if (scoreTime <= 0)
                {
                    scoreTime = 0;
                }
                score += scoreTime;
                if (wrongCount == 0 || Level1Manager.playerLevel == 4)
                {
                    stars++;
                }
                if (wrongCount < 3)
                {
                    stars++;
                }
                if (wrongCount < 5)
                {
                    stars++;
                }

                SoundManager.PlaySoundByName("Effect_PaperSheet", false);
                MusicManager.StopAll();
                MusicManager.PlayMusicByName("EffectWin", false);
                if (scoreUI == null)
                {
                    scoreUI = UIFactory.SetScore(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasScore"), transform.parent);
                }
                scoreUI.SetScore(stars, myTimer.currentTime, score);
                // The first button reloads this scene; the second leaves through BackToHouse.
                scoreUI.GetButtons(true).onClick.AddListener(ResetGame);
                scoreUI.GetButtons(false).onClick.AddListener(BackToHouse);
                // The main theme resumes 6 seconds after the win music starts.
                Invoke("ActivateMainSound", 6f);
            }

            else
            {
                currentWave++;
                SetLevel();
            }
        }
        else
        {
            if (!playAudioOneTime)
            {
                playAudioOneTime = true;
                SoundManager.PlaySoundByName("Effect_AudetWrong" + Random.Range(1, 4), false);
                Invoke("DelayForAudio", .5f);
            }
            uiManager.SetCharacterFace(false, true, false);
           
            // wrongCount feeds both the score and the star count at the end.
            wrongCount++;
        }
       
    }
    void ActivateMainSound()
    {
        MusicManager.PlayMusicByName("Latin_Minigame_Theme", true);
    }

    void DelayForAudio()
    {
        playAudioOneTime = false;
    }
    public void BackToHouse()
    {
        // inLoading keeps Escape or a repeated click from starting a second scene change.
        if (!inLoading)
        {
            StartCoroutine(ChangeSceneFade());
        }
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToHouse();
        }
    }

    public void ResetGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator ChangeSceneFade()
    {
        inLoading = true;
        uiManager.SetFade(true, 2);
        // The code waits 1.5 s of the 2-second fade before hiding the canvases and silencing
        // audio.
        yield return new WaitForSeconds(1.5f);

        uiManager.DisableAllCanvas();

        SoundManager.SilenceAll();
        MusicManager.SilenceAll();

        if (scoreUI != null)
        {
            scoreUI.GetComponent<Canvas>().enabled = false;
        }
        var loaderController = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>("Chapter1/Prefabs/Chapter01Loading"), Camera.main.transform);

        // Game mode moves on to the Stealth chapter; any other mode reloads this scene.
        if(currentGameState == DemoOptions.Game)
        {
            loaderController.LoadSceneByChapter(ChapterID.Stealth, "Stealth");
        }
        else
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
