/*
 * Runs the main menu: on wake it reads the saved chapter number, sets that chapter's shader value,
 * theme music and cursor, applies the stored language and resolution, labels the buttons from
 * localization and shows the continue option only when that chapter has saved progress. Play
 * starts the chapter from its first scene and erases its save, Continue picks a scene from the
 * saved state, and both share one flag so only one load starts. Settings opens a ConfigBehaviour
 * panel and relabels the buttons when it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainManager : MonoBehaviour
{
    #region Campos
    
    [SerializeField] private Canvas mainCanvas;
    [SerializeField] private AudioSource music;
    [SerializeField] private AudioSource sfx;

    private Texture2D mouseCursor;
    
    private Localization localization;

    private string[] toolsObjects;

    /// <summary>
    /// Filled once in Awake in hierarchy order; UpdateButtonLanguage assigns the localized strings
    /// by the same index.
    /// </summary>
    private Text[] mainTexts;

    private ConfigBehaviour settings;

    private SaveManager saveManager;

    /// <summary>
    /// Set by the first Play or Continue that gets past its checks; nothing in this class clears
    /// it.
    /// </summary>
    private bool mainButtonPressed;

    /// <summary>
    /// The chapter number selects the save keys, music track, loading screen and scenes.
    /// </summary>
    private int chapterId;
    #endregion

    #region Mono

    private void Awake()
    {
        localization = new Localization();
        saveManager = new SaveManager();
        mainTexts = mainCanvas.GetComponentsInChildren<Text>();
        // Progress must be loaded before chapterId is taken from Constants.
        saveManager.LoadProgress(1);
        chapterId = Constants.chapterprogress;
        Shader.SetGlobalFloat("Chapter", chapterId);
        MusicManager.LoadState();
        // For chapterId 3 the track name is "Main_chapter3_Theme".
        MusicManager.PlayMusicByName($"Main_chapter{chapterId}_Theme", true);
        mouseCursor = Resources.Load<Texture2D>("Cursors/Cursor_Normal");
        Cursor.SetCursor(mouseCursor, Vector2.zero, CursorMode.Auto);
        LoadPlayerSettings();
        UpdateButtonLanguage();
        // The object holding the second label is hidden when CanLoad finds no saved progress for
        // this chapter.
        mainTexts[1].transform.parent.gameObject.SetActive(CanLoad());
    }

    #endregion

    #region Métodos

    /// <summary>
    /// Each chapter keeps its progress under a different key. Any unlisted id returns false.
    /// </summary>
    private bool CanLoad()
    {
        bool result = false;
        switch (chapterId)
        {
            case 1:
                result = PlayerPrefs.GetInt("LevelCap1") != 0;
                break;
            case 2:
                result = PlayerPrefs.HasKey("SectionChapter2");
                break;
            case 3:
                // Chapter 3 needs both the key and a saved runner stage above zero.
                if (PlayerPrefs.HasKey("Chapter3Process"))
                {
                    result = saveManager.LoadRunnerData() > 0;
                }
                break;
            case 4:
                result = PlayerPrefs.HasKey("C4_CurrentDay");
                break;
            case 5:
                result = PlayerPrefs.HasKey("Chapter5SectionSettings");
                break;
        }
        return result;
    }

    private void LoadPlayerSettings()
    {
        // Only a stored resolution gates this; it maps language and resolution as
        // ConfigBehaviour.Apply does but writes nothing back to PlayerPrefs.
        if (PlayerPrefs.GetString("Language") != null && PlayerPrefs.GetString("Resolution").Length > 0)
        {
            string language = PlayerPrefs.GetString("Language");
            string resolution = PlayerPrefs.GetString("Resolution");
            if (language == "Spanish" || language == "Español")
            { Constants.language = Language.Spanish; }
            else { Constants.language = Language.English; }
            if (resolution == "1920x1080")
            {
                Screen.SetResolution(1920, 1080, Screen.fullScreen);
            }
            else
            {
                Screen.SetResolution(1280, 720, Screen.fullScreen);
            }
        }
    }

    private void UpdateButtonLanguage()
    {
        localization.LoadLocalizationXML();
        string[] buttonTexts = localization.GetButtonsText();
        // buttonTexts needs at least as many entries as mainTexts.
        for(int i = 0; i < mainTexts.Length;i++)
        {
            mainTexts[i].text = buttonTexts[i];
        }
    }

    #endregion

    #region Buttons

    public void PlayButton()
    {
        if(mainButtonPressed)
        {
            return;
        }
        // Set before anything else, so a second click while loading returns at the check above.
        mainButtonPressed = true;
        SoundManager.PlaySoundByName("effectPressButton");
        MusicManager.StopAll();
        LoadingBehaviour loading = FactoryComponents.SetLoadingScreen(chapterId,Camera.main.transform);
        Camera.main.orthographicSize = 5f;
        mainCanvas.enabled = false;
        // Each case starts the load and then erases the chapter's saved data, so CanLoad finds no
        // progress afterwards; unlisted ids show the loading screen but load no scene.
        switch(chapterId)
        {
            case 1:
                loading.LoadSceneByChapter(ChapterID.Stealth,"Introduction");
                saveManager.DeleteChapterData(1);
                Level1Manager.playerLevel = 1;
                Level1Manager.playerProcess = 0;
                break;
            case 2:
                loading.LoadSceneByChapter(ChapterID.Stealth, "C2_1");
                saveManager.DeleteChapterData(2);
                GameManagerChapter2.sectionId = 0;
                break;
            case 3:
                loading.LoadSceneByChapter(ChapterID.Stealth,"C3_1");
                saveManager.DeleteChapterData(3);
                break;
            case 4:
                loading.LoadSceneByChapter(ChapterID.Stealth, "C4_1(Intro)");
                saveManager.DeleteChapterData(4);
                break;
            case 5:
                loading.LoadSceneByChapter(ChapterID.Stealth,"C5_1");
                saveManager.DeleteChapterData(5);
                break;
            default: break;
        }
    }

    public void ContinueButton()
    {
        bool result = CanLoad();
        if (mainButtonPressed || !result)
        {
            return;
        }
        mainButtonPressed = true;
        string sceneToLoad = "";
        SoundManager.PlaySoundByName("effectPressButton");
        MusicManager.StopAll();
        LoadingBehaviour loading = FactoryComponents.SetLoadingScreen(chapterId, Camera.main.transform);
        Camera.main.orthographicSize = 5f;
        mainCanvas.enabled = false;
        // Chapter 3 picks a scene from the saved runner stage: 1 HorseGameplay, 2 RunnerGameplay,
        // 3 Convent, 4 Yomotsu; other stages leave the name empty.
        switch (chapterId)
        {
            case 1:
                sceneToLoad = "Stealth";
                break;
            case 2:
                sceneToLoad = "Chapter2";
                break;
            case 3:
                if (PlayerPrefs.HasKey("Chapter3Process"))
                {
                    switch(saveManager.LoadRunnerData())
                    {
                        case 1:
                            sceneToLoad = "HorseGameplay";
                            break;
                        case 2:
                            sceneToLoad = "RunnerGameplay";
                            break;
                        case 3:
                            sceneToLoad = "Convent";
                            break;
                        case 4:
                            sceneToLoad = "Yomotsu";
                            break;
                    }
                }
                break;
            case 4:
                sceneToLoad = "C4_1(Intro)";
                break;
            case 5:
                sceneToLoad = "C5_1";
                break;
            default: break;
        }

        // An empty name stops here with an error, after the canvas has been hidden and the press
        // flag set.
        if(sceneToLoad == "")
        {
            Debug.LogError(" No se ha encontrado la partida cargada ");
            return;
        }

        loading.LoadSceneByChapter(ChapterID.Stealth, sceneToLoad);
    }

    public void SettingsButton()
    {
        SoundManager.PlaySoundByName("effectPressButton");
        settings = UIFactory.SetConfig(Resources.Load<GameObject>("Common/UI/CanvasSettings"), transform.parent);
        // ConfigBehaviour.CancelOrUpdate invokes this before destroying the panel.
        settings.CloseSettings += OnCloseSettings;
    }

    private void OnCloseSettings()
    {
        // Unsubscribing keeps the handler from piling up across repeated openings; the labels are
        // then reloaded because the language may have changed.
        settings.CloseSettings -= OnCloseSettings;
        UpdateButtonLanguage();
    }

    public void CreditsButton()
    {
        SoundManager.PlaySoundByName("effectPressButton");
    }

    public void ExitButton()
    {
        SoundManager.PlaySoundByName("effectPressButton");
        Application.Quit();
        print("Se salio");
    }
    #endregion
}
