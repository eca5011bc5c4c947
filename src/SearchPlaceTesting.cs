/*
 * Sets up a search-place test scene. It wires mouse input to the player, initializes the player,
 * enables and configures the search places, then passes the player to the SearchPlace on each
 * direct child of the manager.
 */
using UnityEngine;

public class SearchPlaceTesting : MonoBehaviour
{
    [SerializeField] private PlayerAgentMovement playerMove;
    [SerializeField] private MouseInputManager mouse;
    [SerializeField] private SearchPlaceManager searchPlaces;
    [SerializeField] private SearchPlacesConfig searchPlacesConfig;
    // Start is called before the first frame update
    void Start()
    {
        mouse.Initialized(playerMove);
        playerMove.Initialized(0, 0);
        searchPlaces.SetAllSearchPlaces(true);
        searchPlaces.Initialize(searchPlacesConfig, 0, 0);
        for(int element = 0; element < searchPlaces.transform.childCount; element++)
        {
            searchPlaces.transform.GetChild(element).GetComponent<SearchPlace>().Initialized(playerMove);
        }
    }

}
