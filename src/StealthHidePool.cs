/*
 * Spawns the hiding places for the current stage. Level1Manager.playerLevel picks a section and
 * playerProcess picks one of that section's inspector-configured HidePlaces arrays. Initialized
 * stores the brother controller and instantiates every entry of the chosen array under its parent,
 * recording each spawned object. Awake must run first, since it creates the list the spawns are
 * added to.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so arrays of it can be edited in the inspector; each entry describes one hiding
/// place to instantiate.
/// </summary>
[System.Serializable]
public class HidePlaces
{
    [Tooltip("Posicion donde se va a Instanciar este escondite")]
    public Vector3 positionSpawn;
    [Tooltip("Prefab del escondite")]
    public GameObject hidePrefab;
    [Tooltip("Quien va a ser el padre de este escondite?")]
    public Transform parentToSpawn;
}


public class StealthHidePool : MonoBehaviour
{

    [SerializeField, Header("Section 1")] HidePlaces[] section1Fencing;
    [SerializeField] HidePlaces[] section1Horse;
    [SerializeField] HidePlaces[] section1Latin;
    [SerializeField] HidePlaces[] section1Music;

    [SerializeField, Header("Section 2")] HidePlaces[] section2Fencing;
    [SerializeField] HidePlaces[] section2Horse;
    [SerializeField] HidePlaces[] section2Latin;
    [SerializeField] HidePlaces[] section2Music;

    [SerializeField, Header("Section 3")] HidePlaces[] section3Fencing;
    [SerializeField] HidePlaces[] section3Horse;
    [SerializeField] HidePlaces[] section3Latin;
    [SerializeField] HidePlaces[] section3Music;

    [SerializeField, Header("Section 4")] HidePlaces[] section4Fencing;
    [SerializeField] HidePlaces[] section4Window;

    /// <summary>
    /// Set by UpdateHidePlacesInfo to one of the section arrays; it refers to that array, not to a
    /// copy.
    /// </summary>
    HidePlaces[] currentHidePlaces;

    BrotherController audet;

    List<GameObject> objectsSpawned;

    void Awake()
    {
        objectsSpawned = new List<GameObject>();
    }

    public void Initialized(BrotherController brother)
    {
        audet = brother;
        SpawnAllHidePlaces();
    }

    void SpawnAllHidePlaces()
    {
        UpdateHidePlacesInfo();

        // Requires the level and process to match a case in UpdateHidePlacesInfo; otherwise
        // currentHidePlaces keeps whatever it held before.
        for(int i = 0; i < currentHidePlaces.Length; i++)
        {
            // Instantiates under parentToSpawn before setting localPosition, so positionSpawn is
            // relative to that parent.
            GameObject spawnObject = Instantiate(currentHidePlaces[i].hidePrefab, currentHidePlaces[i].parentToSpawn);

            spawnObject.transform.localPosition = currentHidePlaces[i].positionSpawn;

            objectsSpawned.Add(spawnObject);
        }
    }

    void UpdateHidePlacesInfo()
    {
        // Level selects the section (1 to 4) and process selects the activity within it. For
        // example, level 2 with process 1 uses section2Horse.
        switch (Level1Manager.playerLevel)
        {
            case 1:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentHidePlaces = section1Fencing;
                        break;
                    case 1:
                        currentHidePlaces = section1Horse;
                        break;
                    case 2:
                        currentHidePlaces = section1Latin;
                        break;
                    case 3:
                        currentHidePlaces = section1Music;
                        break;
                }
                break;
            case 2:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentHidePlaces = section2Fencing;
                        break;
                    case 1:
                        currentHidePlaces = section2Horse;
                        break;
                    case 2:
                        currentHidePlaces = section2Latin;
                        break;
                    case 3:
                        currentHidePlaces = section2Music;
                        break;
                }
                break;
            case 3:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentHidePlaces = section3Fencing;
                        break;
                    case 1:
                        currentHidePlaces = section3Horse;
                        break;
                    case 2:
                        currentHidePlaces = section3Latin;
                        break;
                    case 3:
                        currentHidePlaces = section3Music;
                        break;
                }
                break;
            // Section 4 has only two choices: process 0 picks fencing and process 1 picks the
            // window. Any other process value leaves the previous selection.
            case 4:
                switch (Level1Manager.playerProcess)
                {
                    case 0:
                        currentHidePlaces = section4Fencing;
                        break;
                    case 1:
                        currentHidePlaces = section4Window;
                        break;
                }
                break;
        }
    }
}
