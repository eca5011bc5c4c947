/*
 * Gathers the SearchPlace components under this object at Awake and drives them as a group.
 * Initialize gives each one its location's KeysConfig, InitializedAllSearchPlaces passes the
 * player to all, and SetAllSearchPlaces toggles them. Initialize relies on the child order
 * matching its fixed index mapping.
 */
using UnityEngine;

public class SearchPlaceManager : MonoBehaviour
{
    #region Private Fields

    SearchPlace[] searchPlaces; // array that save every component search place

    #endregion

    #region Mono Behaviors

    #region Awake
    void Awake()
    {
        // The no-argument GetComponentsInChildren skips inactive objects and returns them in
        // hierarchy order. So the indices depend on both the ordering and which children are
        // active at Awake.
        searchPlaces = GetComponentsInChildren<SearchPlace>();
    }

    #endregion

    #endregion

    #region Public Methods

    /// <summary>
    /// Needs at least 12 places, or indexing throws. Index i gets the config listed for it, so
    /// reordering the children changes which place gets which keys. currentSection becomes
    /// SetConfig's minigame index, and the default level of 0 matches no SetConfig case, giving no
    /// keys.
    /// </summary>
    public void Initialize(SearchPlacesConfig searchPlacesConfig, int currentLevel = 0, int currentSection = 0)
    {
        // Music
        searchPlaces[0].SetConfig(searchPlacesConfig.musicFurniture, currentLevel, currentSection);

        // Studio
        searchPlaces[1].SetConfig(searchPlacesConfig.studioDesk, currentLevel, currentSection);

        // Fencing
        searchPlaces[2].SetConfig(searchPlacesConfig.fencingLocker, currentLevel, currentSection);

        // Kitchen
        searchPlaces[3].SetConfig(searchPlacesConfig.kitchenShelf, currentLevel, currentSection);

        // Attic
        searchPlaces[4].SetConfig(searchPlacesConfig.AttickBooks, currentLevel, currentSection);
     
        // Living
        searchPlaces[5].SetConfig(searchPlacesConfig.teachersPocket, currentLevel, currentSection);

        // Boys Room
        searchPlaces[6].SetConfig(searchPlacesConfig.boysDrawerLeft, currentLevel, currentSection);

        searchPlaces[7].SetConfig(searchPlacesConfig.boysDrawerRight, currentLevel, currentSection);

        searchPlaces[8].SetConfig(searchPlacesConfig.boysCloset, currentLevel, currentSection);

        // Girls Room
        searchPlaces[9].SetConfig(searchPlacesConfig.girlsReadTable, currentLevel, currentSection);

        searchPlaces[10].SetConfig(searchPlacesConfig.girlsDrawer, currentLevel, currentSection);

        searchPlaces[11].SetConfig(searchPlacesConfig.girlsDesk, currentLevel, currentSection);
    }

    public void InitializedAllSearchPlaces(PlayerAgentMovement player)
    {
        for (int i = 0; i < searchPlaces.Length; i++)
        {
            searchPlaces[i].Initialized(player);
        }
    }

    public void SetAllSearchPlaces(bool enable)
    {
        for (int i = 0; i < searchPlaces.Length; i++)
        {
            // Deactivating whole objects also stops their Update and any coroutines they started.
            searchPlaces[i].gameObject.SetActive(enable);
        }
    }
    #endregion
}
