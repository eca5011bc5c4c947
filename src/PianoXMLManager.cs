/*
 * Reads the piano minigame's level data from the XML/PianoMinigame text resource. LoadPianoXML
 * must run before either getter, and both getters read nodes under /Piano/Level{n}.
 */
using System.Xml;
using UnityEngine;

public class PianoXMLManager : MonoBehaviour
{
    private XmlDocument pianoXML;
    private TextAsset pianoTextAsset;

    public void LoadPianoXML()
    {
        pianoTextAsset = Resources.Load<TextAsset>("XML/PianoMinigame");

        pianoXML = new XmlDocument();
        // With no resolver, external resources such as DTDs are not fetched while parsing.
        pianoXML.XmlResolver = null;

        pianoXML.LoadXml(pianoTextAsset.ToString());
    }
    public string[] GetPianoInfo(int level)
    {
        string[] info = new string[3];
        info[0] = pianoXML.DocumentElement.SelectSingleNode("/Piano/Level" + level + "/NumberOfWaves").InnerText;
        info[1] = pianoXML.DocumentElement.SelectSingleNode("/Piano/Level" + level + "/SpeedToShowSecuence").InnerText;
        info[2] = pianoXML.DocumentElement.SelectSingleNode("/Piano/Level" + level + "/PerfectTimelimit").InnerText;
        return info;

    }
    public string[] GetPianoKeys(int level, int wave)
    {
        // A missing node makes SelectSingleNode return null, and reading InnerText then throws.
        int amountOfKeys = int.Parse(pianoXML.DocumentElement.SelectSingleNode("/Piano/Level" + level + "/Wave" + wave + "/AmountOfKeys").InnerText);

        string[] resolvedKeys = new string[amountOfKeys];

        for (int i = 0; i < amountOfKeys; i++)
        {
            // Keys are read as Key1 through KeyN. For example, AmountOfKeys 4 in Level2/Wave3
            // returns the text of Key1 to Key4 in order.
            resolvedKeys[i] = pianoXML.DocumentElement.SelectSingleNode("/Piano/Level" + level + "/Wave" + wave + "/Key" + (i+1)).InnerText;
        }

        return resolvedKeys;
    }
}
