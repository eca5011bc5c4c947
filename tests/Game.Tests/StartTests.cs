/*
 * Starts the Main scene the way the start program registers it, then checks the main menu through
 * its texts and the commands that Program.Press accepts. OpenMenu rebuilds PlayerPrefs, the
 * language and the audio flags from scratch before loading. This way each test sees only the saves
 * it passes in. Press steps once after each command, so a command's effects settle before the next
 * one is sent.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class StartTests
{
    // Starts the Main scene as the start program registers it, on a fresh PlayerPrefs file holding
    // the chapter reached and the given saves.
    static void OpenMenu(int chapter, Language language, params (string key, int value)[] saves)
    {
        TestKit.Fresh();
        Constants.language = language;
        Constants.IsMusicActive = Constants.IsAudioActive = true;
        // ChapterProcess holds the chapter reached, and no other key is written unless it is
        // passed in saves.
        PlayerPrefs.SetInt("ChapterProcess", chapter);
        foreach ((string key, int value) in saves) PlayerPrefs.SetInt(key, value);
        Program.Register();
        SceneManager.LoadScene("Main");
        Host.Step();
    }

    // The menu's texts, "-" for a hidden button.
    static string[] Menu() => GameObject.Find("MainCanvas").GetComponentsInChildren<Text>(true)
        .Select(t => t.gameObject.activeInHierarchy ? t.text : "-").ToArray();

    static void Press(params string[] commands)
    {
        foreach (string command in commands) { Program.Press(command); Host.Step(); }
    }

    static bool Loads(string scene) => Host.StepUntil(() => SceneManager.GetActiveScene().name == scene, 600);

    [Fact]
    public void MenuShowsLocalizedTextsAndHidesContinueWithoutSave()
    {
        OpenMenu(1, Language.Spanish);
        // The second entry is the Continue button, which is hidden because no save was passed.
        Assert.Equal(new[] { "Jugar", "-", "Opciones", "Créditos", "Salir" }, Menu());
    }

    [Fact]
    public void SettingsChangeTheLanguageAndTheMenuFollowsOnClose()
    {
        OpenMenu(1, Language.Spanish);
        // While settings are open the menu keeps its Spanish text, and it takes on the new
        // language only after back.
        Press("settings", "language", "apply");
        Assert.Equal("Jugar", Menu()[0]);
        Press("back");
        Assert.Equal(new[] { "Play", "-", "Settings", "Credits", "Exit" }, Menu());
    }

    [Fact]
    public void ContinueDoesNothingWithoutASave()
    {
        OpenMenu(3, Language.English);
        // Chapter 3 has been reached but no save is given, so Continue is expected to start no
        // loading and to keep the menu canvas shown.
        UnityEngine.Object.FindObjectOfType<MainManager>().ContinueButton();
        Host.Step();
        Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingBehaviour>());
        Assert.True(GameObject.Find("MainCanvas").GetComponent<Canvas>().enabled);
    }

    [Fact]
    public void ResetShowsTheTogglesInTheScreensLanguage()
    {
        OpenMenu(1, Language.Spanish);
        // After a reset, the SFX toggle is expected to show its value in Spanish, the language the
        // menu was opened in.
        Press("settings", "reset", "sfx");
        Assert.Equal("No", UnityEngine.Object.FindObjectOfType<ConfigBehaviour>().transform.Find("SFX/Value").GetComponent<Text>().text);
    }

    [Fact]
    public void MusicTurnedOffStaysOffAtTheNextStart()
    {
        // The stored IsMusicActive of 0 is expected to win over the flag that OpenMenu sets to
        // true, leaving the chapter 1 theme silent.
        OpenMenu(1, Language.English, ("IsMusicActive", 0));
        Assert.False(GameObject.Find("Main_chapter1_Theme").GetComponent<AudioSource>().isPlaying);
    }
}
