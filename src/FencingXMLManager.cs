/*
 * Reads fencing level data from an XML text asset in Resources. LoadFencingXML must run before
 * either getter, since both query nodes by XPath built from the level and movement numbers.
 */
using System.Xml;
using UnityEngine;

public class FencingXMLManager
{
    XmlDocument fencingXML;
    TextAsset fencingTextAsset;
    public void LoadFencingXML()
    {
        fencingTextAsset = Resources.Load<TextAsset>("XML/FencingMinigame");
        fencingXML = new XmlDocument();
        // A null resolver stops the parser from fetching external resources referenced by the
        // document.
        fencingXML.XmlResolver = null;
        fencingXML.LoadXml(fencingTextAsset.ToString());
    }

    public string GetFencinghInfo(int level)
    {
        string movementsAmount = fencingXML.DocumentElement.SelectSingleNode("/Fencing/Level" + level + "/MovementsAmount").InnerText;

        return movementsAmount;
    }
    /// <summary>
    /// Returns the secuence time in string[0] and the type in string[1].
    /// </summary>
    public string[] GetFencingMovementsInfo(int level, int movementID)
    {
        string[] returnString = new string[2];
        // movementID is zero-based: level 2 with movementID 0 reads
        // /Fencing/Level2/Movement1/SecuenceTime. A missing node makes SelectSingleNode return
        // null, so InnerText throws.
        returnString[0] = fencingXML.DocumentElement.SelectSingleNode("/Fencing/Level" + level + "/Movement" + (movementID + 1) + "/SecuenceTime").InnerText;
        returnString[1] = fencingXML.DocumentElement.SelectSingleNode("/Fencing/Level" + level + "/Movement" + (movementID + 1) + "/TypeOfMovement").InnerText;
        return returnString;
    }

}
