/*
 * Loads the HorseMinigame XML text asset from Resources and answers per-level queries with XPath
 * paths under /Horse/LevelN. LoadHorseXML must run before either getter, and every value is
 * returned as a raw string for the caller to parse.
 */
using UnityEngine;

public class HorseXMLManager
{
    System.Xml.XmlDocument horseXML;
    TextAsset horseTextAsset;

    public void LoadHorseXML()
    {
        horseTextAsset = Resources.Load<TextAsset>(@"XML/HorseMinigame");
        horseXML = new System.Xml.XmlDocument();
        // With no resolver, external resources referenced by the document are not fetched while
        // parsing.
        horseXML.XmlResolver = null;
        horseXML.LoadXml(horseTextAsset.ToString());
    }

    public string[] GetHorseInfo(int level)
    {
        string[] infoHorse = new string[]
        {
            horseXML.DocumentElement.SelectSingleNode("/Horse/Level" + level + "/WalkSpeed").InnerText,
            horseXML.DocumentElement.SelectSingleNode("/Horse/Level" + level + "/ObstaculesAmount").InnerText,
            horseXML.DocumentElement.SelectSingleNode("/Horse/Level" + level + "/PerfectTimelimit").InnerText
        };

        return infoHorse;
    }

    public string[] GetHorseObstaculeInfo(int level, int obstaculeID)
    {
        string[] infoHorse = new string[2];

        infoHorse[0] = horseXML.DocumentElement.SelectSingleNode("/Horse/Level" + level + "/Obstacule" + obstaculeID + "/Type").InnerText;
        // Both values come from the same ObstaculeN node, e.g. level 5 and id 1 read
        // /Horse/Level5/Obstacule1/Type and /PosX.
        infoHorse[1] = horseXML.DocumentElement.SelectSingleNode("/Horse/Level" + level + "/Obstacule" + obstaculeID + "/PosX").InnerText;

        return infoHorse;
    }
}
