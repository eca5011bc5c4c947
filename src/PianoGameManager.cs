/*
 * Runs one piano minigame session: it reads the current level's settings from XML, plays each
 * wave's melody through KeyManager, lets the player repeat it, and ends with a score and a scene
 * change. Control goes from CloseTutorial to StartWave, then OnSecuenceComplete when the melody
 * ends, then OnPlayedKeys when the player finishes. OnPlayedKeys either starts the next wave or
 * calls GameOver. A correct attempt moves on a wave, while a wrong one replays the same wave and
 * counts a mistake. On level 1 the player is guided key by key with a hand and a shader mask.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class PianoGameManager : MonoBehaviour
{
    private bool tutorial = true;
    private int currentWave = 1;

    private bool oneTimeCloseButton;
    private float speedSecuence;
    private int numberOfWaves;
    private int currentRightKey;
    private int visualTutorialkeyCount;
    private int tutorialCount;
    private int score;
    private int perfectTimeLimit;
    private int wrongCount;
    [SerializeField] private KeyManager keys;
    [SerializeField] private PianoUIManager uiManager;
    [SerializeField] private DemoOptions currentGameState;
    private PianoTimeManager myTimer;
    private PianoXMLManager xMLManager;
    private string[] pianoKeys;

    private UIScore scoreUI;
    private Canvas demoUI;
    private PlayerInputs inputs;
    private void Start()
    {
        inputs = new PlayerInputs();

        xMLManager = new PianoXMLManager();

        VerifyForDemo();

        if(!Constants.IsAudioActive)
        {
            SoundManager.DesactiveAll();
        }
        if (!Constants.IsMusicActive)
        {
            MusicManager.DesactiveAll();
        }
        MusicManager.PlayMusicByName("Latin_Minigame_Theme", true);

        // get time
        myTimer = GetComponent<PianoTimeManager>();

        //set the gray screen that only shows the character
        SetGrayScreen();

        //Set fade effect
        uiManager.SetFade(false, 10, true);

        //Get piano info from this level
        xMLManager.LoadPianoXML();
        string[] pianoInfo = xMLManager.GetPianoInfo(Level1Manager.playerLevel);
        // pianoInfo holds the wave count, melody interval and perfect time limit at indexes 0, 1
        // and 2. The invariant culture makes a value like 0.5 parse the same under locales that
        // use a comma.
        speedSecuence = float.Parse(pianoInfo[1], System.Globalization.CultureInfo.InvariantCulture);

        numberOfWaves = int.Parse(pianoInfo[0]);
        perfectTimeLimit = int.Parse(pianoInfo[2]);

        //sent keys to check player performance
        keys.TouchedKey += OnKeyPlayed;
        keys.RightKey += OnFoundRightKey;

        //Tutorial
        if (currentGameState == DemoOptions.DemoChapter)
        {
            // Only DemoChapter schedules the first wave here. DemoMinigame waits for a right-click
            // set up in VerifyForDemo, and any other state starts nothing from this method.
            Invoke("CloseTutorial", 2);
        }
    }
    private void VerifyForDemo()
    {
        if(currentGameState == DemoOptions.DemoMinigame)
        {
            Level1Manager.playerLevel = 1;
            demoUI = UIFactory.SetDemoScreen(Resources.Load <GameObject>("Chapter1/Prefabs/UI/CanvasDemoPressAnyKey"), uiManager.transform.parent);

            inputs.MouseInputs.Enable();
            inputs.MouseInputs.PressRightClick.started += _ => OnPressRightClick_started(); 
        }
    }
    private void OnPressRightClick_started()
    {
        demoUI.enabled = false;
        inputs.MouseInputs.Disable();
        Invoke("CloseTutorial", 2);
    }

    private void SetGrayScreen(bool activeGrayScreen = false, int showWalkPointTutorial = 0)
    {
        if (activeGrayScreen)
        {
            Shader.SetGlobalFloat("_toggleMask", 1);
        }
        else
        {
            Shader.SetGlobalFloat("_toggleMask", 0);
        }

        // Cases 1 to 3 set the mask's screen position for tutorial steps 1 to 3. Any other value
        // keeps whatever position was set last.
        switch (showWalkPointTutorial)
        {
            case 1:
                Shader.SetGlobalFloat("_screenX", 0.57f);
                Shader.SetGlobalFloat("_screenY", 0.16f);
                break;
            case 2:
                Shader.SetGlobalFloat("_screenX", 0.42f);
                Shader.SetGlobalFloat("_screenY", 0.16f);
                break;
            case 3:
                Shader.SetGlobalFloat("_screenX", 0.515f);
                Shader.SetGlobalFloat("_screenY", 0.22f);
                break;

        }
    }

    public void CloseTutorial()
    {
        StartWave();
        myTimer.StartCount();
    }
    private void StartWave()
    {
        //UI
        uiManager.SetDemoWarning(true);
        uiManager.SetMetronome(false);

        //Get current keys of level 1
        pianoKeys = xMLManager.GetPianoKeys(Level1Manager.playerLevel, currentWave);

        //Play melody
        keys.StartMelody(pianoKeys, speedSecuence);
        // This subscription is added once per wave and removed in OnSecuenceComplete, so the
        // handler runs once for each melody played.
        keys.SecuenceComplete += OnSecuenceComplete;

        //Stop player from playing
        keys.PlayerTime(false);
    }
    private void OnSecuenceComplete()
    {
        //UI
        uiManager.SetDemoWarning(false);
        uiManager.SetCharacterFace(true, false, false);
        uiManager.SetMetronome(true);

        keys.SecuenceComplete -= OnSecuenceComplete;

        //let player play
        keys.PlayedKeys += OnPlayedKeys;
        keys.PlayerTime(true);

        // Only level 1 gets the guided hands. SetThePianoHands starts from visualTutorialkeyCount,
        // which OnPlayedKeys resets to 0 before every new attempt.
        if (Level1Manager.playerLevel == 1)
        {
            SetThePianoHands();
        }
        // CALL UI FOR PLAYER HELP TEXT------------------------------------------
        uiManager.SetplayerAdvice();
    }
    private void SetThePianoHands()
    {
        // While notes remain, the id at the current position is passed to every key with
        // disableOthers set. Past the last note, all keys are enabled again.
        if(visualTutorialkeyCount < pianoKeys.Length)
        {
            keys.GetTheRightKey(int.Parse(pianoKeys[visualTutorialkeyCount]), true); 
        }
        else
        {
            keys.EnableAllKeys();
        }
    }
    private void OnFoundRightKey(KeyController rightKey)
    {
        currentRightKey = rightKey.idKey;

        // The tutorial runs only while it is enabled globally and no wave has yet been passed. The
        // chosen key is re-enabled after all keys are disabled, so it alone can be pressed.
        if (tutorial && Constants.IsTutorialsActive)
        {
            keys.DisableAllKeys();
            //UI HAND!
            uiManager.SetHandTutorial(true, rightKey);

            rightKey.canPress = true;
            rightKey.GetComponent<UnityEngine.UI.Button>().enabled = true;

            tutorialCount += 1;
            // tutorialCount keeps growing across attempts, so the positions in SetGrayScreen cover
            // only the first three guided notes.
            SetGrayScreen(true, tutorialCount);
        }
        
    }
    private void OnKeyPlayed(KeyController currentPlayedKey)
    {
        // Pressing the highlighted key advances the guide to the next note; any other key leaves
        // it in place.
        if(currentRightKey == currentPlayedKey.idKey)
        {
            visualTutorialkeyCount += 1;

            SetThePianoHands();
        }
    }
    private void OnPlayedKeys(bool correct)
    {
        // Unsubscribing first keeps one attempt from being reported twice, since the next wave
        // subscribes again in OnSecuenceComplete.
        keys.PlayedKeys -= OnPlayedKeys;

        if(Level1Manager.playerLevel == 1)
        {
            visualTutorialkeyCount = 0;
            
            //UI
            uiManager.SetHandTutorial(false, null);
        }

        // Random.Range with integers excludes its upper bound, so the praise sound picks among 4
        // clips and the wrong sound below among 3.
        if (correct)
        {
            tutorial = false;
            SetGrayScreen();

            //UI
            uiManager.SetCharacterFace(false, true, false);

            //calling sound manager
            SoundManager.PlaySoundByName("Effect_AudetGood" + UnityEngine.Random.Range(1, 5), false);

            currentWave += 1;
        }
        else
        {
            //UI
            uiManager.SetCharacterFace(false, false, true);

            //calling sound manager
            SoundManager.PlaySoundByName("Effect_AudetWrong" + UnityEngine.Random.Range(1, 4), false);

            wrongCount += 1;
        }

        // currentWave is one past the last wave passed. With 3 waves, the third correct attempt
        // sets it to 4, and 4 - 1 >= 3 ends the game.
        if((currentWave - 1) >= numberOfWaves)
        {
            GameOver();
        }
        else
        {
            StartWave();
        }

    }
    private void GameOver()
    {
        myTimer.PauseCount();

        //SCORE

        score = 300;
        int starCount = 0;

        // Each mistake costs 100 of a 300 bonus, floored at 0. So 1 mistake scores 300 + 200 =
        // 500, and 3 or more score 300.
        int wrongScore = 300 - (wrongCount * 100);

        if(wrongScore <= 0) { wrongScore = 0; }

        score += wrongScore;

        // Stars add up: 0 mistakes give 3, 1 to 2 give 2, 3 to 4 give 1, 5 or more give none
        // except on level 4.
        if(wrongCount == 0 || Level1Manager.playerLevel == 4)
        {
            // On level 4 this star is always given, so, for example, 1 mistake there still earns 3
            // stars.
            starCount += 1;
        }
        if(wrongCount < 3)
        {
            //completar con menos de 3 fallos
            starCount += 1;
        }
        if(wrongCount < 5)
        {
            //completar con menos de 5 fallos
            starCount += 1;
        }

        // calling song sound
        SoundManager.PlaySoundByName("Effect_PaperSheet", false);

        MusicManager.StopAll();
        MusicManager.PlayMusicByName("EffectWin", false);

        scoreUI = UIFactory.SetScore(Resources.Load<GameObject>("Chapter1/Prefabs/UI/CanvasScore"), transform.parent);
        scoreUI.SetScore(starCount, myTimer.currentTime, score);


        // The button returned for true reloads the scene at the same level; the other leaves
        // through BackToHouse.
        scoreUI.GetButtons(true).onClick.AddListener(ResetGame);
        scoreUI.GetButtons(false).onClick.AddListener(BackToHouse);
    }
    public void BackToHouse()
    {
        StartCoroutine(ChangeSceneFade());
    }
    private void Update()
    {
        // Escape works at any time, not only on the score screen, and runs the same path, so it
        // also raises the stored level.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            BackToHouse();
        }
    }
    public void ResetGame()
    {
        // playerLevel is a static member and survives the reload, so the same level is played
        // again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator ChangeSceneFade()
    {
        // The flag turns repeated calls, such as Escape after the score button, into no-ops, so
        // the level is raised only once.
        if(!oneTimeCloseButton)
        {
            oneTimeCloseButton = true;

            Level1Manager.playerLevel += 1;

            print(Level1Manager.playerLevel);

            Level1Manager.playerProcess = 0;

            uiManager.SetFade(true, 2);

            yield return new WaitForSeconds(1.5f);

            uiManager.DisableAllCanvas();
            if (scoreUI != null)
            {
                scoreUI.GetComponent<Canvas>().enabled = false;
            }

            // silence methods
            SoundManager.SilenceAll();
            MusicManager.SilenceAll();

            LoadingBehaviour loadingBehaviour = FactoryComponents.SetLoadingScreen(Resources.Load<GameObject>("Chapter1/Prefabs/Chapter01Loading"), Camera.main.transform);


            // In the chapter flow, the loading screen moves on to the Stealth chapter; otherwise
            // the minigame scene restarts at the raised level.
            if (currentGameState == DemoOptions.DemoChapter)
            {
                loadingBehaviour.LoadSceneByChapter(ChapterID.Stealth, "Stealth");
            }
            else
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        }
    }
}
