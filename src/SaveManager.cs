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
    private static readonly string[] chapter3Keys = { "Chapter3Process" };
    #endregion

    #region Chapter 4
    private static readonly string[] chapter4Keys = { "C4_CurrentDay" };
    #endregion

    #region Chapter 5
    private static readonly string[] chapter5Keys = { "Chapter5SectionSettings" };
    #endregion
}
