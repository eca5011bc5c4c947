/*
 * Loads a language-specific XML file from Resources according to Constants.language and returns UI
 * strings read from it by absolute XPath. LoadLocalizationXML must run before any getter, because
 * every getter reads localizationXML; calling it again after a language change replaces the
 * document. Each getter returns the InnerText of nodes under /Localization, grouped by screen:
 * pause, main menu buttons, settings, cutscenes and the chapter 2 day texts.
 */
using System.Xml;
using UnityEngine;

public class Localization
{
    /// <summary>
    /// The parsed document shared by all getters; it is null until LoadLocalizationXML runs.
    /// </summary>
    XmlDocument localizationXML;
    TextAsset localizationTextAsset;
    public void LoadLocalizationXML()
    {
        // Spanish and English are the only languages this switch handles.
        switch (Constants.language)
        {
            case Language.Spanish:
                localizationTextAsset = Resources.Load<TextAsset>("XML/Localization_ESP");
                break;
            case Language.English:
                localizationTextAsset = Resources.Load<TextAsset>("XML/Localization_ENG");
                break;
        }
        localizationXML = new XmlDocument();
        // A null XmlResolver stops the parser from resolving external entities or DTDs that the
        // XML refers to.
        localizationXML.XmlResolver = null;
        // TextAsset.ToString returns the asset's text, which LoadXml parses in full.
        localizationXML.LoadXml(localizationTextAsset.ToString());
    }

    /// <summary>
    /// The array is positional: index 0 is the title, 1 the resume text and 2 the back-to-main
    /// text.
    /// </summary>
    public string[] GetPauseTextChapter1()
    {
        // An absolute XPath is evaluated from the document root even when called on
        // DocumentElement; if a node is missing, SelectSingleNode returns null and reading
        // InnerText throws NullReferenceException.
        return new string[] {
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Pause/PauseTitle").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Pause/ResumeText").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Pause/BackToMain").InnerText
        };
    }

    /// <summary>
    /// The array is positional: 0 new game, 1 continue, 2 settings, 3 credits, 4 exit.
    /// </summary>
    public string[] GetButtonsText()
    {
        return new string[] {
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Main/Buttons/NewGameButton").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Main/Buttons/ContinueButton").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Main/Buttons/SettingsButton").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Main/Buttons/CreditsButton").InnerText,
            localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Main/Buttons/ExitButton").InnerText
        };
    }

    /// <summary>
    /// Fills a new SettingsTexts one field at a time from /Localization/Settings: section titles,
    /// the two language tool names, the on and off labels, and the apply, reset and cancel
    /// captions.
    /// </summary>
    public SettingsTexts GetSettingsText()
    {
        SettingsTexts setting = new SettingsTexts();
        Debug.Log("localization XML es " + localizationXML);
        setting.resolutionTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/Resolution").InnerText;
        setting.languageTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/Language").InnerText;
        setting.musicTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/Music").InnerText;
        setting.sfxTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/SFX").InnerText;
        setting.showIconsTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/ShowIcons").InnerText;
        setting.tutorialsTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/Tutorials").InnerText;
        setting.subtitlesTitle = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Titles/Subtitles").InnerText;

        setting.languageTool1 = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Tools/LanguageTool1").InnerText;
        setting.languageTool2 = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Tools/LanguageTool2").InnerText;

        setting.toolOn = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Tools/ToolOn").InnerText;
        setting.toolOff = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Tools/ToolOff").InnerText;

        setting.apply = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Buttons/Apply").InnerText;
        setting.reset = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Buttons/Reset").InnerText;
        setting.cancel = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Settings/Buttons/Cancel").InnerText;

        return setting;
    }

    public string GetSkipText()
    {
        return localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/CutScenes/SkipVideo").InnerText;
    }

    /// <summary>
    /// Returns the text of the CutScenes/BackToMain node.
    /// </summary>
    public string GetSuperParticleText()
    {
        return localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/CutScenes/BackToMain").InnerText;
    }

    /// <summary>
    /// Maps each DayTimes value to its node under Chapter2/DayTexts; any other value falls through
    /// the switch and returns the empty string set below.
    /// </summary>
    public string GetDayText(DayTimes dayTimeToShow)
    {
        string dayText = "";
        switch (dayTimeToShow)
        {
            case DayTimes.Morning:
                dayText = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Chapter2/DayTexts/MorningText").InnerText;
                break;
            case DayTimes.Midday:
                dayText = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Chapter2/DayTexts/MiddayText").InnerText;
                break;
            case DayTimes.Sunset:
                dayText = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Chapter2/DayTexts/SunsetText").InnerText;
                break;
            case DayTimes.Night:
                dayText = localizationXML.DocumentElement.SelectSingleNode(xpath: "/Localization/Chapter2/DayTexts/NightText").InnerText;
                break;
        }
        return dayText;
    }
}
