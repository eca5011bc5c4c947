/*
 * Loads the Stealth XML text asset from Resources and reads per-level guard settings from it.
 * LoadStealthXML must run first, because both getters use the parsed document. A caller reads
 * AmountOfGuards as raw text with GetStealthInfo, parses it, and passes the count to
 * GetStealthGuardInfo. That method then builds one Guard from each numbered Guard element of the
 * level.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;

public class StealthXMLManager : MonoBehaviour
{
    private XmlDocument stealthXML;
    private TextAsset stealthTextAsset;

    public void LoadStealthXML()
    {
        stealthTextAsset = Resources.Load<TextAsset>("XML/Stealth");
        stealthXML = new XmlDocument();
        // ToString on a TextAsset returns its text, which LoadXml parses; malformed XML throws
        // XmlException.
        stealthXML.LoadXml(stealthTextAsset.ToString());
    }

    public string GetStealthInfo(int level)
    {
        // The text is returned unparsed. A missing Level or AmountOfGuards node makes
        // SelectSingleNode return null, and reading InnerText then throws NullReferenceException.
        string levelNum = stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/"+ "AmountOfGuards").InnerText;
        return levelNum;
    }

    public Guard[] GetStealthGuardInfo(int level, int guardAmount)
    {
        // A guardAmount of 0 gives an empty array, and a negative count throws OverflowException
        // here.
        Guard[] guardArray = new Guard[guardAmount];

        for (int i = 0; i < guardAmount; i++)
        {
            guardArray[i] = new Guard();

            // Guard elements are numbered from 1 while the array is 0-based, so guardArray[0]
            // reads Guard1.
            string typeOfGuard = stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/Type").InnerText; 

            string posToSpawnX = stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/PosToSpawnX").InnerText;
            string posToSpawnY = stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/PosToSpawnY").InnerText;
            string posToSpawnZ = stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/PosToSpawnZ").InnerText;
            
            // Decimals are read with a point whatever the current culture, and any non-numeric text
            // throws FormatException.
            float posOneToMove = float.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/PosOneToMove").InnerText, CultureInfo.InvariantCulture);
            float posTwoToMove = float.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/PosTwoToMove").InnerText, CultureInfo.InvariantCulture);

            // Integer fields use the current culture and must be whole numbers; a value such as
            // 1.5 throws FormatException.
            int skin = int.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/Skin").InnerText);
            
            float rotateTimeOne = float.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/RotateTimeOne").InnerText, CultureInfo.InvariantCulture);
            float rotateTimeTwo = float.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/RotateTimeTwo").InnerText, CultureInfo.InvariantCulture);
            float visionRange = float.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/VisionRange").InnerText, CultureInfo.InvariantCulture);
            int work = int.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/Work").InnerText);
            int walkSpeed = int.Parse(stealthXML.DocumentElement.SelectSingleNode("/Stealth/" + "Level" + level + "/Guard" + (i + 1) + "/WalkSpeed").InnerText);
            
            guardArray[i].typeOfGuard = typeOfGuard;
            // The spawn coordinates were kept as text above and are parsed only here, with the
            // same invariant culture as the other decimals.
            guardArray[i].posToSpawn = new Vector3(float.Parse(posToSpawnX, CultureInfo.InvariantCulture), float.Parse(posToSpawnY, CultureInfo.InvariantCulture), float.Parse(posToSpawnZ, CultureInfo.InvariantCulture));
            guardArray[i].posOneToMove = posOneToMove;
            guardArray[i].posTwoToMove = posTwoToMove;
            guardArray[i].skin = skin;
            guardArray[i].rotateTimeOne = rotateTimeOne;
            guardArray[i].rotateTimeTwo = rotateTimeTwo;
            guardArray[i].visonRange= visionRange;
            guardArray[i].work = work;
            guardArray[i].walkSpeed = walkSpeed;
            
        }
        
        return guardArray;
    }

}
