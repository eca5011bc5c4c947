using UnityEngine;

/// <summary>
/// Keeps the game's progress in PlayerPrefs. Each chapter's region lists the keys that chapter
/// writes, so that starting the chapter again deletes them.
/// </summary>
public class SaveManager
{
    /// <summary>
    /// Whether the chapter 4 day in course has data to resume from.
    /// </summary>
    public static bool HasData { get; set; }

    /// <summary>
    /// Sets Constants.chapterprogress to the chapter reached, or to the given chapter when no
    /// progress has been saved.
    /// </summary>
    public void LoadProgress(int chapter)
    {
        Constants.chapterprogress = PlayerPrefs.HasKey("ChapterProcess") ? PlayerPrefs.GetInt("ChapterProcess") : chapter;
    }

    public void SaveProgress(int chapter)
    {
        PlayerPrefs.SetInt("ChapterProcess", chapter);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deletes every key of the chapter, 1 to 5, so it starts over.
    /// </summary>
    public void DeleteChapterData(int chapter)
    {
        string[][] keys = { chapter1Keys, chapter2Keys, chapter3Keys, chapter4Keys, chapter5Keys };
        foreach (string key in keys[chapter - 1])
        {
            PlayerPrefs.DeleteKey(key);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The chapter 3 stage to resume: 1 horse, 2 runner, 3 convent, 4 dream; 0 with no save.
    /// </summary>
    public int LoadRunnerData()
    {
        return PlayerPrefs.GetInt("Chapter3Process");
    }

    #region Chapter 1
    private static readonly string[] chapter1Keys = { "LevelCap1", "ProcessCap1", "KeysCap1" };

    /// <summary>
    /// The chapter 1 level to resume, from 1; 0 with no save, which also hides continue.
    /// </summary>
    public int LoadLevelChapter1()
    {
        return PlayerPrefs.GetInt("LevelCap1");
    }

    /// <summary>
    /// The next minigame of the level, counted as Level1Manager.playerProcess; 0 with no save.
    /// </summary>
    public int LoadProcessChapter1()
    {
        return PlayerPrefs.GetInt("ProcessCap1");
    }

    public void SavePlayerAdvanceChapter1(int level, int process)
    {
        PlayerPrefs.SetInt("LevelCap1", level);
        PlayerPrefs.SetInt("ProcessCap1", process);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The key in slot index, 0 when it was not collected; the slots are kept joined by commas.
    /// </summary>
    public int LoadKeysChapter1(int index)
    {
        string[] keys = PlayerPrefs.GetString("KeysCap1", "0").Split(',');
        return index < keys.Length ? int.Parse(keys[index]) : 0;
    }

    public void SaveKeysChapter1(int[] keys)
    {
        PlayerPrefs.SetString("KeysCap1", string.Join(",", keys));
        PlayerPrefs.Save();
    }
    #endregion

    #region Chapter 2
    private static readonly string[] chapter2Keys = { "SectionChapter2", "Chapter2Stocks", "Chapter2PlayerInfo", "Chapter2Money", "Chapter2Spirit", "Chapter2Trash" };

    /// <summary>
    /// The chapter 2 section to resume; 0 with no save, so callers test the key too.
    /// </summary>
    public int LoadSectionChapter2()
    {
        return PlayerPrefs.GetInt("SectionChapter2");
    }

    public void SaveSectionChapter2(int section)
    {
        PlayerPrefs.SetInt("SectionChapter2", section);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The player's position as Vector3.ToString wrote it, e.g. "(1.00, 2.50, 0.00)".
    /// </summary>
    public string LoadChapter2PlayerInfo()
    {
        return PlayerPrefs.GetString("Chapter2PlayerInfo");
    }

    public void SaveChapter2PlayerInfo(string position)
    {
        PlayerPrefs.SetString("Chapter2PlayerInfo", position);
        PlayerPrefs.Save();
    }

    public LoadResources LoadChapter2Resources()
    {
        LoadResources load = new LoadResources();
        load.money = PlayerPrefs.GetInt("Chapter2Money");
        load.spirit = PlayerPrefs.GetFloat("Chapter2Spirit");
        load.trash = PlayerPrefs.GetFloat("Chapter2Trash");
        return load;
    }

    public void SaveChapter2Resources(int money, float spirit, float trash)
    {
        PlayerPrefs.SetInt("Chapter2Money", money);
        PlayerPrefs.SetFloat("Chapter2Spirit", spirit);
        PlayerPrefs.SetFloat("Chapter2Trash", trash);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The player's stock slots, kept as their enum numbers joined by commas, e.g. "1,1,0,0,0,0".
    /// </summary>
    public Chapter2Resources[] LoadChapter2Stocks()
    {
        return System.Array.ConvertAll(PlayerPrefs.GetString("Chapter2Stocks").Split(','), s => (Chapter2Resources)int.Parse(s));
    }

    public void SaveChapter2Stocks(Chapter2Resources[] stocks)
    {
        PlayerPrefs.SetString("Chapter2Stocks", string.Join(",", System.Array.ConvertAll(stocks, s => ((int)s).ToString())));
        PlayerPrefs.Save();
    }
    #endregion

    #region Chapter 3
    private static readonly string[] chapter3Keys = { "Chapter3Process", "Chapter3Day" };

    /// <summary>
    /// The stage continue resumes at, as LoadRunnerData reads it.
    /// </summary>
    public void SaveChapter3Process(int process)
    {
        PlayerPrefs.SetInt("Chapter3Process", process);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The convent day to resume, from 0; 0 with no save.
    /// </summary>
    public int LoadChapter3Day()
    {
        return PlayerPrefs.GetInt("Chapter3Day");
    }

    public void SaveChapter3Day(int day)
    {
        PlayerPrefs.SetInt("Chapter3Day", day);
        PlayerPrefs.Save();
    }
    #endregion

    #region Chapter 4
    private static readonly string[] chapter4Keys = { "C4_CurrentDay", "C4_CurrentLife", "C4_CurrentOrphans", "C4_CurrentHomeless" };

    /// <summary>
    /// The chapter 4 day saved at the end of a day; the menu offers continue while it is kept.
    /// </summary>
    public int Chapter4CurrentDay
    {
        get => PlayerPrefs.GetInt("C4_CurrentDay");
        set { PlayerPrefs.SetInt("C4_CurrentDay", value); PlayerPrefs.Save(); }
    }

    public int Chapter4CurrentLife
    {
        get => PlayerPrefs.GetInt("C4_CurrentLife");
        set { PlayerPrefs.SetInt("C4_CurrentLife", value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// The orphanage's occupied slots, kept joined by commas, e.g. "0,2"; empty with no save.
    /// </summary>
    public int[] Chapter4CurrentOrphans
    {
        get => LoadChapter4Slots("C4_CurrentOrphans");
        set => SaveChapter4Slots("C4_CurrentOrphans", value);
    }

    public int[] Chapter4CurrentHomeless
    {
        get => LoadChapter4Slots("C4_CurrentHomeless");
        set => SaveChapter4Slots("C4_CurrentHomeless", value);
    }

    private static int[] LoadChapter4Slots(string key)
    {
        return System.Array.ConvertAll(PlayerPrefs.GetString(key).Split(',', System.StringSplitOptions.RemoveEmptyEntries), int.Parse);
    }

    private static void SaveChapter4Slots(string key, int[] slots)
    {
        PlayerPrefs.SetString(key, string.Join(",", slots));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Keeps a saved day to resume, which only the menu's continue brings (new game deletes it);
    /// without one, clears the chapter's data so it starts from scratch. HasData tells which.
    /// </summary>
    public void CleanChapter4()
    {
        HasData = PlayerPrefs.HasKey("C4_CurrentDay");
        if (!HasData)
            DeleteChapterData(4);
    }
    #endregion

    #region Chapter 5
    private static readonly string[] chapter5Keys = { "Chapter5SectionSettings", "Chapter5Students", "AvatarsConfig" };

    /// <summary>
    /// The chapter 5 day, section and students recruited, as "day|section|students".
    /// </summary>
    public string LoadChapter5SectionSettings()
    {
        return PlayerPrefs.GetString("Chapter5SectionSettings");
    }

    public void SaveChapter5SectionSettings(int day, int section, int students)
    {
        PlayerPrefs.SetString("Chapter5SectionSettings", $"{day}|{section}|{students}");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The student's record, as "id|quantity needed|state name"; a student with none saved is
    /// NotRecluted. The records are kept joined by commas, one for each id.
    /// </summary>
    public string LoadStudents(int studentID)
    {
        return System.Array.Find(PlayerPrefs.GetString("Chapter5Students").Split(','), s => s.StartsWith(studentID + "|")) ?? $"{studentID}|0|{StudentState.NotRecluted}";
    }

    public void SaveStudents(int studentID, int quantityNeed, StudentState state)
    {
        var records = new System.Collections.Generic.List<string>(PlayerPrefs.GetString("Chapter5Students").Split(',', System.StringSplitOptions.RemoveEmptyEntries));
        records.RemoveAll(s => s.StartsWith(studentID + "|"));
        records.Add($"{studentID}|{quantityNeed}|{state}");
        PlayerPrefs.SetString("Chapter5Students", string.Join(",", records));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The avatars' states, kept as PlayerState numbers joined by commas; null when saving is
    /// disabled or nothing is saved, so only avatar 0 starts.
    /// </summary>
    public AvatarsConfig[] LoadAvatarConfig(bool disableSaveAndLoad)
    {
        if (disableSaveAndLoad || !PlayerPrefs.HasKey("AvatarsConfig"))
        {
            return null;
        }
        return System.Array.ConvertAll(PlayerPrefs.GetString("AvatarsConfig").Split(','), s => new AvatarsConfig { currentState = int.Parse(s) });
    }

    public void SaveAvatarConfig(AvatarsConfig[] avatars)
    {
        PlayerPrefs.SetString("AvatarsConfig", string.Join(",", System.Array.ConvertAll(avatars, a => a.currentState.ToString())));
        PlayerPrefs.Save();
    }
    #endregion
}
