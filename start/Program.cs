// The host's part of the game's start: registers the Main scene and the views its menu loads,
// runs the frame loop, presses the menu's buttons from typed commands and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using UnityStandIn;

public static class Program
{
    /// <summary>
    /// Must stay in the order BuildMain creates the menu's buttons. Press picks a button by its
    /// index here, so "credits" at index 3 presses the fourth Button, whose listener is
    /// MainManager.CreditsButton.
    /// </summary>
    static readonly string[] MenuButtons = { "play", "continue", "settings", "credits", "exit" };

    // The settings screen's buttons, each calling what its OnClick calls in the inspector.
    static readonly Dictionary<string, Action<ConfigBehaviour>> SettingsButtons = new Dictionary<string, Action<ConfigBehaviour>>
    {
        ["difficulty"] = s => s.DificultyArrow(true),
        ["language"] = s => s.LanguageArrow(true),
        ["resolution"] = s => s.ResolutionArrow(),
        ["music"] = s => s.SetMusic(Value(s, "Music")),
        ["sfx"] = s => s.SetSFX(Value(s, "SFX")),
        ["icons"] = s => s.SetShowIcons(Value(s, "ShowIcons")),
        ["tutorials"] = s => s.SetTutorial(Value(s, "Tutorials")),
        ["subtitles"] = s => s.SetSubtitles(Value(s, "Subtitles")),
        ["apply"] = s => s.Apply(),
        ["reset"] = s => s.ResetSettings(),
        ["back"] = s => s.CancelOrUpdate(),
    };

    /// <summary>
    /// Sets up the game, loads Main, then runs frames until the host asks to quit or the "quit"
    /// command arrives. Commands are read on another thread and taken at most one per frame.
    /// </summary>
    public static void Main()
    {
        // Keeps a PlayerPrefs path already set in the environment; otherwise the file sits beside
        // the program.
        if (Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") == null)
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
        Host.Reset();
        Register();
        // Subscribed before LoadScene so that the Main scene's own load is also printed and shown.
        SceneManager.sceneLoaded += (scene, mode) => { Console.WriteLine($"Scene: {scene.name}"); Show(); };
        Console.WriteLine($"Menu: {string.Join(", ", MenuButtons)}. Settings: {string.Join(", ", SettingsButtons.Keys)}. quit ends.");
        SceneManager.LoadScene("Main");
        BlockingCollection<string> commands = new BlockingCollection<string>();
        // Console.ReadLine blocks, so it runs on a background thread that cannot keep the process
        // alive. At the end of input it queues "quit", so piped commands end the program once they
        // are used up.
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line.Trim()); commands.Add("quit"); }) { IsBackground = true }.Start();
        while (!Host.QuitRequested)
        {
            // Steps every frame whether or not a command came, so the game keeps advancing while
            // nothing is typed.
            Host.Step();
            if (commands.TryTake(out string command))
            {
                // Checked before Press, so "quit" is never looked up as a button.
                if (command == "quit") break;
                Press(command);
                // One extra frame lets the click's effects take hold before the screen is printed.
                Host.Step();
                Show();
            }
            // Truncates to whole milliseconds, e.g. a FrameSeconds of 0.0166 sleeps 16 ms. The
            // loop's own work adds to that.
            Thread.Sleep((int)(Host.FrameSeconds * 1000));
        }
    }

    /// <summary>
    /// Registers the Main scene, the chapters' loading screens and the menu's canvases.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Main", BuildMain);
        for (int n = 1; n <= 5; n++)
        {
            // Declared inside the loop so each prefab's builder captures its own name. For
            // example, n = 3 registers "Chapter3/Prefabs/Chapter03Loading", built by
            // BuildLoading("Chapter03Loading").
            string name = $"Chapter0{n}Loading";
            Host.RegisterPrefab($"Chapter{n}/Prefabs/{name}", () => BuildLoading(name));
        }
        // An empty loading canvas: just a Canvas and a UIController, with no children.
        Host.RegisterPrefab("Common/UI/CanvasLoading", () => new GameObject("CanvasLoading", typeof(Canvas), typeof(UIController)));
        Host.RegisterPrefab("Common/UI/CanvasSettings", BuildSettings);
        Chapter1Scenes.Register();
        Chapter2Scenes.Register();
        Chapter3Scenes.Register();
        Chapter4Scenes.Register();
        Chapter5Scenes.Register();
        SharedScenes.Register();
    }

    /// <summary>
    /// Presses the button a command names on the screen shown: the settings screen when open, else the menu.
    /// </summary>
    public static void Press(string command)
    {
        // The settings screen wins: while a ConfigBehaviour exists, only SettingsButtons apply,
        // even if the menu canvas is still enabled, and a menu name falls through to the "no
        // button" message. Menu buttons are fetched with inactive ones included, so a hidden
        // button keeps its index.
        ConfigBehaviour settings = UnityEngine.Object.FindObjectOfType<ConfigBehaviour>();
        Canvas menu = GameObject.Find("MainCanvas")?.GetComponent<Canvas>();
        if (settings != null && SettingsButtons.TryGetValue(command, out Action<ConfigBehaviour> button))
            button(settings);
        else if (settings == null && menu != null && menu.enabled && MenuButtons.Contains(command))
            menu.GetComponentsInChildren<Button>(true)[Array.IndexOf(MenuButtons, command)].OnPointerClick(null);
        else
            Console.WriteLine($"No button '{command}' on this screen.");
    }

    static void Show()
    {
        // Mirrors Press's choice of screen. Each settings row prints its texts joined by ": "
        // (Title before Value; the difficulty row shows only its value). Otherwise it prints the
        // menu's texts with hidden ones marked, else a loading note, else nothing.
        ConfigBehaviour settings = UnityEngine.Object.FindObjectOfType<ConfigBehaviour>();
        Canvas menu = GameObject.Find("MainCanvas")?.GetComponent<Canvas>();
        if (settings != null)
        {
            foreach (Transform row in settings.transform)
                Console.WriteLine("  " + string.Join(": ", row.GetComponentsInChildren<Text>().Select(t => t.text)));
        }
        else if (menu != null && menu.enabled)
            Console.WriteLine("  " + string.Join("  ", menu.GetComponentsInChildren<Text>(true).Select(t => t.gameObject.activeInHierarchy ? $"[{t.text}]" : $"({t.text}: hidden)")));
        else if (UnityEngine.Object.FindObjectOfType<LoadingBehaviour>() != null)
            Console.WriteLine("  Loading...");
    }

    /// <summary>
    /// Finds a row's Value text by path. For example, "SFX" gives "SFX/Value", the Text that
    /// BuildSettings stored in sfxButtonText, so row names must match BuildSettings' rows.
    /// </summary>
    static Text Value(ConfigBehaviour settings, string row) => settings.transform.Find(row + "/Value").GetComponent<Text>();

    static Text AddText(Transform parent, string name)
    {
        GameObject text = new GameObject(name, typeof(Text));
        text.transform.SetParent(parent);
        return text.GetComponent<Text>();
    }

    /// <summary>
    /// The clip carries only a name and a length, e.g. 120 s for each theme and 0.5 s for the
    /// button sound.
    /// </summary>
    static AudioSource AddSource(string name, float seconds)
    {
        AudioSource source = new GameObject(name, typeof(AudioSource)).GetComponent<AudioSource>();
        source.clip = new AudioClip { name = name, length = seconds };
        return source;
    }

    // The camera, the music and sfx sources, the menu's canvas with its five buttons, the event system that takes their
    // clicks, and the managers.
    static void BuildMain()
    {
        new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        GameObject music = new GameObject("Music", typeof(MusicManager));
        // Five chapter themes are placed under the Music object; only the first is handed to
        // MainManager.
        AudioSource[] themes = Enumerable.Range(1, 5).Select(n => AddSource($"Main_chapter{n}_Theme", 120)).ToArray();
        foreach (AudioSource theme in themes) theme.transform.SetParent(music.transform);
        AudioSource sfx = AddSource("effectPressButton", 0.5f);
        GameObject menu = new GameObject("Menu");
        GameObject managers = new GameObject("MainManager", typeof(MainManager), typeof(ChaptersIntrosManager));
        managers.transform.SetParent(menu.transform);
        MainManager main = managers.GetComponent<MainManager>();
        Canvas canvas = new GameObject("MainCanvas", typeof(Canvas)).GetComponent<Canvas>();
        // Same order as MenuButtons. Each button is named after its handler, e.g. "PlayButton",
        // and gets an empty child Text.
        UnityAction[] clicks = { main.PlayButton, main.ContinueButton, main.SettingsButton, main.CreditsButton, main.ExitButton };
        foreach (UnityAction click in clicks)
        {
            GameObject button = new GameObject(click.Method.Name, typeof(Button));
            button.transform.SetParent(canvas.transform);
            button.GetComponent<Button>().onClick.AddListener(click);
            AddText(button.transform, "Text");
        }
        // Empty objects for the chapter intros, parented under Menu beside the managers.
        GameObject[] intros = Enumerable.Range(1, 5).Select(n => new GameObject($"Chapter{n}Intro")).ToArray();
        foreach (GameObject intro in intros) intro.transform.SetParent(menu.transform);
        // Fills the references otherwise set in the inspector, passing each field by its name.
        Host.SetField(main, "mainCanvas", canvas);
        Host.SetField(main, "music", themes[0]);
        Host.SetField(main, "sfx", sfx);
        Host.SetField(managers.GetComponent<ChaptersIntrosManager>(), "chaptersAnimations", intros);
    }

    // A loading screen whose timeline lasts three seconds and signals its end.
    static GameObject BuildLoading(string name)
    {
        GameObject loading = new GameObject(name, typeof(PlayableDirector), typeof(LoadingBehaviour), typeof(LoadingSignal));
        loading.GetComponent<PlayableDirector>().playableAsset = new TimelineAsset { name = name, duration = 3 };
        return loading;
    }

    // One row per setting: its title (the difficulty has none) and the value it shows.
    static GameObject BuildSettings()
    {
        GameObject canvas = new GameObject("CanvasSettings", typeof(Canvas), typeof(ConfigBehaviour));
        ConfigBehaviour settings = canvas.GetComponent<ConfigBehaviour>();
        string[] rows = { "Dificulty", "Resolution", "Language", "Music", "SFX", "ShowIcons", "Tutorials", "Subtitles" };
        // Parallel to rows: fields[i] receives row i's Value text.
        string[] fields = { "dificultyText", "resolutionText", "languageText", "musicButtonText", "sfxButtonText", "showIconsText", "tutorialsText", "subtitlesText" };
        // Seven titles for eight rows: row 0, Dificulty, has none, so row i's title goes to
        // titles[i - 1]. For example, Resolution's title goes to titles[0].
        Text[] titles = new Text[rows.Length - 1];
        for (int i = 0; i < rows.Length; i++)
        {
            Transform row = new GameObject(rows[i]).transform;
            row.SetParent(canvas.transform);
            // Title is added before Value so that Show prints each row as "title: value".
            if (i > 0) titles[i - 1] = AddText(row, "Title");
            Host.SetField(settings, fields[i], AddText(row, "Value"));
        }
        Host.SetField(settings, "titleTexts", titles);
        return canvas;
    }
}
