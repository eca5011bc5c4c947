/*
 * Drives the settings panel: it copies the global Constants settings into on-screen labels, lets
 * buttons cycle or toggle those labels and their matching flags, and only on Apply writes them
 * back to Constants, PlayerPrefs and the screen resolution. Localized strings arrive through
 * SetSettingsTexts, which fills toolsObjects. The toggles and UpdateInfo compare labels against
 * that array, so it must be built before either runs. Awake builds it, syncs from Constants, then
 * loads stored prefs, which calls Apply. CancelOrUpdate drops edits that were not applied by
 * resyncing from Constants, notifies CloseSettings subscribers and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ConfigBehaviour : MonoBehaviour
{
    #region Variables

    //**PUBLIC -> Variables aka Valores publicos en todo sistema
    #region Public
    public UnityAction CloseSettings;
    #endregion

    //**PRIVATE -> Variables aka Valores disponibles a usar en esta clase
    #region Private

    #region Visual
    
    #region Botones

    [SerializeField] private Text dificultyText;
    [SerializeField] private Text languageText;
    [SerializeField] private Text resolutionText;
    [SerializeField] private Text musicButtonText;
    [SerializeField] private Text sfxButtonText;
    [SerializeField] private Text showIconsText;
    [SerializeField] private Text tutorialsText;
    [SerializeField] private Text subtitlesText;

    #endregion

    #region Titulos
    
    /// <summary>
    /// Filled by index in SetSettingsTexts: 0 resolution, 1 language, 2 music, 3 SFX, 4 icons, 5
    /// tutorials, 6 subtitles, so it needs at least seven entries.
    /// </summary>
    [SerializeField] private Text[] titleTexts;

    #endregion

    #region Botonos Titulos
    [SerializeField] private Text[] buttonTexts;
    #endregion

    #endregion

    #region Booleans
    /// <summary>
    /// Pending values edited by the toggles; they reach Constants only when Apply runs, and
    /// UpdateInfo overwrites them from Constants.
    /// </summary>
    private bool musicBool = true;
    private bool sfxBool = true;
    private bool showIconsBool = true;
    private bool tutorialsBool = true;
    private bool subtitlesBool = true; 
    #endregion

    /// <summary>
    /// Index 0 and 1 hold the two language names, 2 the on label and 3 the off label; each toggle
    /// compares its label with 2 and 3.
    /// </summary>
    private string[] toolsObjects;

    private Localization localization;
    
    #endregion
    #endregion

    private void Awake()
    {
        // Each panel loads its own Localization before SetSettingsTexts reads from it.
        localization = new Localization();
        localization.LoadLocalizationXML();
        if (PlayerPrefs.GetString("Dificulty") == null && PlayerPrefs.GetString("Language") == null && PlayerPrefs.GetString("Resolution") == null)
        {
            PlayerPrefs.SetString("Dificulty", dificultyText.text);
            PlayerPrefs.SetString("Language", languageText.text);
            PlayerPrefs.SetString("Resolution", resolutionText.text);
        }
        // Must run before UpdateInfo, which reads toolsObjects to pick the language and on/off
        // labels.
        SetSettingsTexts();
        UpdateInfo();
        LoadPlayerSettings();
        // LoadPlayerSettings may call Apply, which reloads localization, so the titles are set
        // once more at the end.
        SetSettingsTexts();
    }

    private void SetSettingsTexts()
    {
        SettingsTexts settingsTexts = localization.GetSettingsText();
        print(settingsTexts.resolutionTitle);
        titleTexts[0].text = settingsTexts.resolutionTitle;
        titleTexts[1].text = settingsTexts.languageTitle;
        titleTexts[2].text = settingsTexts.musicTitle;
        titleTexts[3].text = settingsTexts.sfxTitle;
        titleTexts[4].text = settingsTexts.showIconsTitle;
        titleTexts[5].text = settingsTexts.tutorialsTitle;
        titleTexts[6].text = settingsTexts.subtitlesTitle;
        // Rebuilt on every call; Apply calls UpdateInfo right after this so the labels switch to
        // the newly loaded strings and still match them.
        toolsObjects = new string[4];
        toolsObjects[0] = settingsTexts.languageTool1;
        toolsObjects[1] = settingsTexts.languageTool2;
        toolsObjects[2] = settingsTexts.toolOn;
        toolsObjects[3] = settingsTexts.toolOff;
    }

    #region Botones Dificultad
    public void DificultyArrow(bool next)
    {
        // The flag keeps the second check from undoing the first: from "Easy" the first branch
        // sets "Normal", and the second branch, which would match "Normal", is skipped. Each call
        // swaps between the two values, and any other text is left as it is.
        bool minimized = false;
        if (dificultyText.text == "Easy" && !minimized)
        {
            dificultyText.text = "Normal";
            minimized = true;
        }
        if (dificultyText.text == "Normal" && !minimized)
        {
            dificultyText.text = "Easy";
            minimized = true;
        }
    }
    #endregion

    #region Botones Resolución
    public void ResolutionArrow()
    {
        print("Resolucion");
        // Same swap as DificultyArrow: "1920x1080" becomes "1280x720" and back, and any other text
        // is left unchanged; nothing is applied until Apply.
        bool minimized = false;
        if (resolutionText.text == "1920x1080" && !minimized)
        {
            resolutionText.text = "1280x720";
            minimized = true;
        }
        if (resolutionText.text == "1280x720" && !minimized)
        {
            resolutionText.text = "1920x1080";
            minimized = true;
        }
    }
    #endregion

    #region Botones Lenguaje
    public void LanguageArrow(bool next)
    {
        // Swaps between the two localized language names; Constants.language changes only when
        // Apply reads this label.
        bool minimized = false;
        if (languageText.text == toolsObjects[0] && !minimized)
        {
            languageText.text = toolsObjects[1];
            minimized = true;
        }
        if (languageText.text == toolsObjects[1] && !minimized)
        {
            languageText.text = toolsObjects[0];
            minimized = true;
        }
    }
    #endregion

    #region Botones tools
    public void SetMusic(Text musicText)
    {
        // atadddo plays the same role as the flag in DificultyArrow and keeps the second branch
        // from reverting the first. If the label matches neither the on nor the off text,
        // musicBool keeps its value.
        bool atadddo = true;
        if (musicText.text == toolsObjects[2] && atadddo)
        {
            musicText.text = toolsObjects[3];
            musicBool = false;
            atadddo = false;
        }
        if (musicText.text == toolsObjects[3] && atadddo)
        {
            musicText.text = toolsObjects[2];
            musicBool = true;
            atadddo = false;
        }
        // Music takes effect at once through MusicManager, while Constants.IsMusicActive still
        // waits for Apply.
        if(!musicBool)
        {
            MusicManager.DesactiveAll();
        }
        else
        {
            MusicManager.ActiveAll();
        }
    }
    /// <summary>
    /// Same on/off swap as SetMusic, but only the pending flag changes and nothing is applied until
    /// Apply.
    /// </summary>
    public void SetSFX(Text musicText)
    {
        bool atadddo = true;
        if (musicText.text == toolsObjects[2] && atadddo)
        {
            musicText.text = toolsObjects[3];
            sfxBool = false;
            atadddo = false;
        }
        if (musicText.text == toolsObjects[3] && atadddo)
        {
            musicText.text = toolsObjects[2];
            sfxBool = true;
            atadddo = false;
        }
    }
    public void SetShowIcons(Text showIconsText)
    {
        bool atadddo = true;
        if (showIconsText.text == toolsObjects[2] && atadddo)
        {
            showIconsText.text = toolsObjects[3];
            showIconsBool = false;
            atadddo = false;
        }
        if (showIconsText.text == toolsObjects[3] && atadddo)
        {
            showIconsText.text = toolsObjects[2];
            showIconsBool = true;
            atadddo = false;
        }
    }
    public void SetTutorial(Text textToChange)
    {
        bool atadddo = true;
        if (textToChange.text == toolsObjects[2] && atadddo)
        {
            textToChange.text = toolsObjects[3];
            tutorialsBool = false;
            atadddo = false;
        }
        if (textToChange.text == toolsObjects[3] && atadddo)
        {
            textToChange.text = toolsObjects[2];
            tutorialsBool = true;
            atadddo = false;
        }
    }
    public void SetSubtitles(Text textToChange)
    {
        bool atadddo = true;
        if (textToChange.text == toolsObjects[2] && atadddo)
        {
            textToChange.text = toolsObjects[3];
            subtitlesBool = false;
            atadddo = false;
        }
        if (textToChange.text == toolsObjects[3] && atadddo)
        {
            textToChange.text = toolsObjects[2];
            subtitlesBool = true;
            atadddo = false;
        }
    }
    #endregion

    public void LoadPlayerSettings()
    {
        // The three labels come straight from PlayerPrefs, and Apply then turns them into
        // Constants values and the screen size.
        if (PlayerPrefs.GetString("Dificulty") != null && PlayerPrefs.GetString("Language") != null && PlayerPrefs.GetString("Resolution").Length > 0)
        {
            languageText.text = PlayerPrefs.GetString("Language");
            dificultyText.text = PlayerPrefs.GetString("Dificulty");
            resolutionText.text = PlayerPrefs.GetString("Resolution");
            print(resolutionText.text.Length);
            Apply();
        }
    }

    public void Apply()
    {
        Constants.IsMusicActive = musicBool;
        Constants.IsAudioActive = sfxBool;
        Constants.IsIconsActive = showIconsBool;
        Constants.IsTutorialsActive = tutorialsBool;
        Constants.IsSubtitlesActive = subtitlesBool;
        print(string.Format("El sonido va a estar con {0}",musicBool));
        // Either spelling of Spanish maps to Spanish; any other label, including an empty one,
        // falls back to English. The label text itself is what gets stored.
        if (languageText.text == "Spanish" || languageText.text == "Español")
        {   
            Constants.language = Language.Spanish; 
            PlayerPrefs.SetString("Language", languageText.text);
        }
        else
        { 
            Constants.language = Language.English; 
            PlayerPrefs.SetString("Language", languageText.text);
        }
        // Difficulty is stored normalized: any label other than "Easy" is saved as "Normal".
        if (dificultyText.text == "Easy")
        {
            Constants.dificulty = Dificulty.Easy;
            PlayerPrefs.SetString("Dificulty", "Easy");
        }
        else
        {
            Constants.dificulty = Dificulty.Normal; 
            PlayerPrefs.SetString("Dificulty", "Normal");
        }
        // Only the exact "1920x1080" label selects that size; every other value gives 1280x720,
        // keeping the current full-screen mode.
        if (resolutionText.text == "1920x1080")
        {
            Screen.SetResolution(1920, 1080, Screen.fullScreen);
        }
        else
        {
            Screen.SetResolution(1280, 720, Screen.fullScreen);
        }
        PlayerPrefs.SetString("Resolution", resolutionText.text);
        // Reloaded after Constants.language is set, so the titles and labels rebuilt next use the
        // chosen language and the Constants just written.
        localization.LoadLocalizationXML();
        SetSettingsTexts();
        UpdateInfo();
        // The screen size only changes on the next frame, so the label shows the chosen resolution.
        resolutionText.text = PlayerPrefs.GetString("Resolution") == "1920x1080" ? "1920x1080" : "1280x720";
    }

    /// <summary>
    /// Restores the three cycled labels from PlayerPrefs and shows all five toggles as on; only
    /// musicBool and sfxBool are set here, so the icons, tutorials and subtitles flags keep their
    /// current values.
    /// </summary>
    public void ResetSettings()
    {
        dificultyText.text = PlayerPrefs.GetString("Dificulty");
        languageText.text = PlayerPrefs.GetString("Language");
        resolutionText.text = PlayerPrefs.GetString("Resolution");
        musicBool = true;
        sfxBool = true;
        musicButtonText.text = toolsObjects[2];
        sfxButtonText.text = toolsObjects[2];
        showIconsText.text = toolsObjects[2];
        tutorialsText.text = toolsObjects[2];
        subtitlesText.text = toolsObjects[2];
    }
    /// <summary>
    /// Makes labels and pending flags match Constants. The resolution label comes from the current
    /// Screen.width, so any width other than 1920 shows "1280x720".
    /// </summary>
    private void UpdateInfo()
    {
        if (Constants.dificulty == Dificulty.Easy)
        {
            dificultyText.text = "Easy";
        }
        else
        { 
            dificultyText.text = "Normal"; 
        }
        // English shows entry 0 of toolsObjects, and any other language shows entry 1.
        if (Constants.language == Language.English)
        {
            languageText.text = toolsObjects[0];

        }
        else
        { 
            languageText.text = toolsObjects[1];
        }
        if (Screen.width == 1920)
        {
            resolutionText.text = "1920x1080";
            print("Shit");
        }
        else
        { 
            resolutionText.text = "1280x720";
            print("Shit2");
        }
        if (Constants.IsMusicActive)
        {
            musicButtonText.text = toolsObjects[2];
            musicBool = true;
        }
        else
        {
            musicButtonText.text = toolsObjects[3];
            musicBool = false;
        }
        if(Constants.IsAudioActive)
        {
            sfxButtonText.text = toolsObjects[2];
            sfxBool = true;
        }
        else
        {
            sfxButtonText.text = toolsObjects[3];
            sfxBool = false;
        }
        if (Constants.IsIconsActive)
        {
            showIconsText.text = toolsObjects[2];
            showIconsBool= true;
        }
        else
        {
            showIconsText.text = toolsObjects[3];
            showIconsBool = false;
        }
        if (Constants.IsTutorialsActive)
        {
            tutorialsText.text = toolsObjects[2];
            tutorialsBool = true;
        }
        else
        {
            tutorialsText.text = toolsObjects[3];
            tutorialsBool = false;
        }
        if (Constants.IsSubtitlesActive)
        {
            subtitlesText.text = toolsObjects[2];
            subtitlesBool= true;
        }
        else
        {
            subtitlesText.text = toolsObjects[3];
            subtitlesBool = false;
        }
    }

    /// <summary>
    /// Calling UpdateInfo first drops label and flag edits that were not applied, so after Apply
    /// this simply closes the panel and otherwise acts as a cancel.
    /// </summary>
    public void CancelOrUpdate()
    {
        UpdateInfo();
        if (CloseSettings != null)
        {
            CloseSettings();
        }
        // Destroying only after the callback lets subscribers still reach this panel, for example
        // to unsubscribe from CloseSettings.
        Destroy(this.gameObject);
    }
}
