using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subtitles of the spoken dialogs. PlayDialog plays a clip and reports how far it is each frame;
/// Runtime shows the line of that moment, read from /Localization/CutScenes/{chapter}/Line of
/// the language's localization file: each Line shows from its "start" second until the next.
/// </summary>
public static class ClosedCaption
{
    private static XmlDocument localizationXML;
    private static Language loadedLanguage;
    private static Text subtitle;

    /// <summary>
    /// Calls onUpdate(elapsed, length) every frame while the clip plays, and once more at its end.
    /// </summary>
    public static IEnumerator PlayDialog(AudioSource source, AudioClip clip, Action<float, float> onUpdate)
    {
        source.clip = clip;
        source.Play();

        while (source.isPlaying)
        {
            onUpdate(source.time, clip.length);
            yield return null;
        }

        onUpdate(clip.length, clip.length);
    }

    /// <summary>
    /// The dialog's end clears the subtitle. The subtitle canvas is made on first use in the scene.
    /// </summary>
    public static void Runtime(Language language, ChapterID chapter, float elapsed, float length)
    {
        if (!Constants.IsSubtitlesActive)
            return;

        if (localizationXML == null || loadedLanguage != language)
        {
            localizationXML = new XmlDocument();
            localizationXML.XmlResolver = null;
            localizationXML.LoadXml(Resources.Load<TextAsset>(language == Language.Spanish ? "XML/Localization_ESP" : "XML/Localization_ENG").ToString());
            loadedLanguage = language;
        }

        string line = "";
        if (elapsed < length)
        {
            foreach (XmlNode node in localizationXML.SelectNodes($"/Localization/CutScenes/{chapter}/Line"))
            {
                if (float.Parse(node.Attributes["start"].Value, CultureInfo.InvariantCulture) <= elapsed)
                    line = node.InnerText;
            }
        }

        if (subtitle == null)
        {
            subtitle = new GameObject("ClosedCaption", typeof(Canvas)).AddComponent<Text>();
        }

        subtitle.text = line;
    }
}
