/*
 * Loads the Latin minigame data from a Resources text asset into an XmlDocument and answers XPath
 * lookups under /Latin/LevelN and /Latin/LevelN/WaveM. LoadLatinXML must be called before any
 * getter, and a missing node makes its InnerText access throw NullReferenceException.
 */
using UnityEngine;
using System.Xml;
public class LatinXMLManager
{
    XmlDocument latinXML;
    TextAsset latinTextAsset;
    public void LoadLatinXML()
    {
        latinTextAsset = Resources.Load<TextAsset>("XML/LatinMinigame");
        latinXML = new XmlDocument();
        // A null XmlResolver keeps the parser from fetching any external resource the text refers
        // to.
        latinXML.XmlResolver = null;
        latinXML.LoadXml(latinTextAsset.ToString());
    }
    public string[] GetLatinLevelInfo(int level)
    {
        var foldersInfo = new string[] {
            latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/NumberOfWaves").InnerText,
            latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/PerfectTimelimit").InnerText
        };
        return foldersInfo;
    }
    public string[] GetLatinWaveInfo(int level, int wave)
    {
        // Index 0 holds the correct word, 1 the word to complete, 2 the phrase, and 3 the
        // translation. The translation stays null for any language other than Spanish or English.
        var wordsFound = new string[4]{
            latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/CorrectWord").InnerText,
            latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/WordToComplete").InnerText,
            latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/FirstPhrase").InnerText,
            null
        };

        switch (Constants.language)
        {
            case Language.Spanish:
                wordsFound[3] = latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/TranslateSpanish").InnerText;
                break;
            case Language.English:
                wordsFound[3] = latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/TranslateEnglish").InnerText;
                break;
        }



        return wordsFound;

    }
    public string[] GetLatinWaveWords(int level, int wave )
    {
        // Nodes are read as Word1 to WordN, so AnswersAmount 3 yields Word1, Word2 and Word3 in
        // that order; a non-integer count makes int.Parse throw.
        var wordsCount = int.Parse(latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/AnswersAmount").InnerText);
        var foldersInfo = new string[wordsCount];
        for (int i = 0; i < wordsCount; i++)
        {
            foldersInfo[i] = latinXML.DocumentElement.SelectSingleNode("/Latin/Level" + level + "/Wave" + wave + "/Word" + (i + 1)).InnerText;
        }
        return foldersInfo;
    }
   


}
