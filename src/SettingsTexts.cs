/*
 * Holds the localized settings-panel strings; ConfigBehaviour copies the titles into labels and
 * the four tool strings into toolsObjects.
 */
using UnityEngine;

public class SettingsTexts
{
    public string resolutionTitle;
    public string languageTitle;
    public string musicTitle;
    public string sfxTitle;
    public string showIconsTitle;
    public string tutorialsTitle;
    public string subtitlesTitle;

    public string languageTool1;
    public string languageTool2;
    public string toolOn;
    public string toolOff;

    public string apply;
    public string reset;
    public string cancel;
}
